/*
 * Holds one daily entry's values for UI binding: an ID, an atlas, pet and item icon names, a
 * status text and a rarity. Every value, the ID included, lives in a read-only Property<T> field
 * exposed both as that Property object and as a plain accessor reading and writing through it.
 */
using EZData;
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class DailyItem : Context
    {
        #region IDProperty
        /// <summary>
        /// Unlike the int ID fields of the other item classes here, this ID is a string held in a
        /// Property, so it can be bound like the displayed values.
        /// </summary>
        private readonly Property<string> _privateIDProperty = new Property<string>();
        public Property<string> IDProperty
        {
            get { return _privateIDProperty; }
        }
        public string ID
        {
            get { return IDProperty.GetValue(); }
            set { IDProperty.SetValue(value); }
        } 
        #endregion

        #region HUDAtlasProperty
        /// <summary>
        /// Holds the atlas object itself, not a name, so the entry keeps a reference to it.
        /// </summary>
        private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();
        public Property<UIAtlas> HUDAtlasProperty
        {
            get { return _privateHUDAtlasProperty; }
        }
        public UIAtlas HUDAtlas
        {
            get { return HUDAtlasProperty.GetValue(); }
            set { HUDAtlasProperty.SetValue(value); }
        } 
        #endregion

        #region PetIconProperty
        private readonly Property<string> _privatePetIconProperty = new Property<string>();
        public Property<string> PetIconProperty
        {
            get { return _privatePetIconProperty; }
        }
        public string PetIcon
        {
            get { return PetIconProperty.GetValue(); }
            set { PetIconProperty.SetValue(value); }
        } 
        #endregion

        #region ItemIconProperty
        private readonly Property<string> _privateItemIconProperty = new Property<string>();
        public Property<string> ItemIconProperty
        {
            get { return _privateItemIconProperty; }
        }
        public string ItemIcon
        {
            get { return ItemIconProperty.GetValue(); }
            set { ItemIconProperty.SetValue(value); }
        } 
        #endregion

        #region ItemStatusProperty
        /// <summary>
        /// Status is kept as free text, so no set of allowed states is enforced here.
        /// </summary>
        private readonly Property<string> _privateItemStatusProperty = new Property<string>();
        public Property<string> ItemStatusProperty
        {
            get { return _privateItemStatusProperty; }
        }
        public string ItemStatus
        {
            get { return ItemStatusProperty.GetValue(); }
            set { ItemStatusProperty.SetValue(value); }
        } 
        #endregion

        #region PetRareProperty
        /// <summary>
        /// An int with no range check, so any value set is stored as given.
        /// </summary>
        private readonly Property<int> _privatePetRareProperty = new Property<int>();
        public Property<int> PetRareProperty
        {
            get { return _privatePetRareProperty; }
        }
        public int PetRare
        {
            get { return PetRareProperty.GetValue(); }
            set { PetRareProperty.SetValue(value); }
        } 
        #endregion
    }
}

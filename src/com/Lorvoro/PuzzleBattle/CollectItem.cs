/*
 * Holds one collect entry's values for UI binding: an atlas, a pet name and texture name, a
 * rarity, an item colour and a have flag. Each value lives in a read-only Property<T> field
 * exposed two ways, as the Property object itself and as a plain accessor that reads and writes
 * through it, so both always see the same value.
 */
using EZData;
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class CollectItem : Context
    {
        /// <summary>
        /// A plain field, not a Property, so it has no Property object to bind to and is simply set
        /// and read.
        /// </summary>
        public int ID;
        #region HUDAtlasProperty
        /// <summary>
        /// Readonly, so HUDAtlasProperty returns the same Property object for the life of this
        /// entry, and anything holding that object keeps seeing values set later.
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

        #region PetNameProperty
        private readonly Property<string> _privatePetNameProperty = new Property<string>();
        public Property<string> PetNameProperty
        {
            get { return _privatePetNameProperty; }
        }
        public string PetName
        {
            get { return PetNameProperty.GetValue(); }
            set { PetNameProperty.SetValue(value); }
        } 
        #endregion

        #region PetTextureNameProperty
        private readonly Property<string> _privatePetTextureNameProperty = new Property<string>();
        public Property<string> PetTextureNameProperty
        {
            get { return _privatePetTextureNameProperty; }
        }
        public string PetTextureName
        {
            get { return PetTextureNameProperty.GetValue(); }
            set { PetTextureNameProperty.SetValue(value); }
        } 
        #endregion

        #region PetRareProperty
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

        #region PetItemColorProperty
        private readonly Property<Color> _privatePetItemColorProperty = new Property<Color>();
        public Property<Color> PetItemColorProperty
        {
            get { return _privatePetItemColorProperty; }
        }
        /// <summary>
        /// Color is a struct returned by value, so assigning one channel through this accessor does
        /// not compile; read the colour, change the copy and assign it back.
        /// </summary>
        public Color PetItemColor
        {
            get { return PetItemColorProperty.GetValue(); }
            set { PetItemColorProperty.SetValue(value); }
        } 
        #endregion

        #region HaveProperty
        private readonly Property<bool> _privateHaveProperty = new Property<bool>();
        public Property<bool> HaveProperty
        {
            get { return _privateHaveProperty; }
        }
        public bool Have
        {
            get { return HaveProperty.GetValue(); }
            set { HaveProperty.SetValue(value); }
        } 
        #endregion
    }
}

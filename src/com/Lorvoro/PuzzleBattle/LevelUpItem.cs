/*
 * Holds one pet entry's values for UI binding and raises _OnClick with this entry when clicked,
 * doing nothing without a subscriber. Atlas, ID, level, texture name, kind name and rarity live in
 * read-only Property<T> fields with plain accessors over them; PetKind, PetID, PetCurrentEXP and
 * UserPetEnhanced are plain ints.
 */
using EZData;
using UnityEngine;
using System;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class LevelUpItem : Context
    {
        public event Action<LevelUpItem> _OnClick;

        public void OnClick()
        {
            if (_OnClick != null)
            {
                _OnClick(this);
            }
        }

        /// <summary>
        /// A plain int, separate from the bound PetKindName; changing one does not update the
        /// other.
        /// </summary>
        public int PetKind;
        /// <summary>
        /// PetID is a plain field while ID below is a bound Property; they are separate values, and
        /// this class keeps neither in step with the other.
        /// </summary>
        public int PetID;

        /// <summary>
        /// A plain int, so its changes are not seen through any Property; the bound PetLV is not
        /// derived from it here.
        /// </summary>
        public int PetCurrentEXP;

        /// <summary>
        /// A plain int with no range check.
        /// </summary>
        public int UserPetEnhanced;
        #region HUDAtlasProperty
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

        #region IDProperty
        /// <summary>
        /// Unlike the plain ID fields of ItemItem and ItemStoreItem, this ID is held in a
        /// Property&lt;int&gt;.
        /// </summary>
        private readonly Property<int> _privateIDProperty = new Property<int>();
        public Property<int> IDProperty
        {
            get { return _privateIDProperty; }
        }
        public int ID
        {
            get { return IDProperty.GetValue(); }
            set { IDProperty.SetValue(value); }
        } 
        #endregion

        #region PetLVProperty
        private readonly Property<int> _privatePetLVProperty = new Property<int>();
        public Property<int> PetLVProperty
        {
            get { return _privatePetLVProperty; }
        }
        public int PetLV
        {
            get { return PetLVProperty.GetValue(); }
            set { PetLVProperty.SetValue(value); }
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

        #region PetKindNameProperty
        private readonly Property<string> _privatePetKindNameProperty = new Property<string>();
        public Property<string> PetKindNameProperty
        {
            get { return _privatePetKindNameProperty; }
        }
        public string PetKindName
        {
            get { return PetKindNameProperty.GetValue(); }
            set { PetKindNameProperty.SetValue(value); }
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
    }
}

/*
 * Holds one pet entry's values in EZData Property wrappers, each read and written through a plain
 * property, and raises a click event that carries the item. Every value here, ID included, is
 * wrapped, so every assignment goes through SetValue. Compared with PartyPetItem, it adds a book
 * name and a selection flag but drops the drag events, attack, frame and background values.
 */
using System;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    public class PartyStageItem : Context
    {
        /// <summary>
        /// The wrapper is readonly and created once per item. A bound reference to it stays valid,
        /// and later sets are seen through it.
        /// </summary>
        readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();

        public Property<UIAtlas> HUDAtlasProperty { get { return _privateHUDAtlasProperty; } }

        public UIAtlas  HUDAtlas
        {
            get { return HUDAtlasProperty.GetValue(); }
            set { HUDAtlasProperty.SetValue(value); }
        }
        /// <summary>
        /// ID is wrapped here, unlike the plain ID field on PartyPetItem. Code bound to IDProperty
        /// therefore sees reassignments.
        /// </summary>
        readonly Property<int> _privateIDProperty = new Property<int>();

        public Property<int> IDProperty { get { return _privateIDProperty; } }

        public int  ID
        {
            get { return IDProperty.GetValue(); }
            set { IDProperty.SetValue(value); }
        }
        readonly Property<int> _privatePetLVProperty = new Property<int>();

        public Property<int> PetLVProperty { get { return _privatePetLVProperty; } }

        public int  PetLV
        {
            get { return PetLVProperty.GetValue(); }
            set { PetLVProperty.SetValue(value); }
        }
    	readonly Property<string> _privatePetNameProperty = new Property<string>();

        public Property<string> PetNameProperty { get { return _privatePetNameProperty; } }

        public string  PetName
        {
            get { return PetNameProperty.GetValue(); }
            set { PetNameProperty.SetValue(value); }
        }
    	readonly Property<string> _privatePetTextureNameProperty = new Property<string>();

        public Property<string> PetTextureNameProperty { get { return _privatePetTextureNameProperty; } }

        public string  PetTextureName
        {
            get { return PetTextureNameProperty.GetValue(); }
            set { PetTextureNameProperty.SetValue(value); }
        }
        readonly Property<int> _privatePetKindProperty = new Property<int>();

        public Property<int> PetKindProperty { get { return _privatePetKindProperty; } }

        public int  PetKind
        {
            get { return PetKindProperty.GetValue(); }
            set { PetKindProperty.SetValue(value); }
        }
        readonly Property<int> _privatePetRareProperty = new Property<int>();

        public Property<int> PetRareProperty { get { return _privatePetRareProperty; } }

        public int  PetRare
        {
            get { return PetRareProperty.GetValue(); }
            set { PetRareProperty.SetValue(value); }
        }
        /// <summary>
        /// PetInParty and PetIsLeader are independent. Nothing here stops an item from being marked
        /// leader while PetInParty is false.
        /// </summary>
        readonly Property<bool> _privatePetInPartyProperty = new Property<bool>();

        public Property<bool> PetInPartyProperty { get { return _privatePetInPartyProperty; } }

        public bool  PetInParty
        {
            get { return PetInPartyProperty.GetValue(); }
            set { PetInPartyProperty.SetValue(value); }
        }
        readonly Property<bool> _privatePetIsLeaderProperty = new Property<bool>();

        public Property<bool> PetIsLeaderProperty { get { return _privatePetIsLeaderProperty; } }

        public bool  PetIsLeader
        {
            get { return PetIsLeaderProperty.GetValue(); }
            set { PetIsLeaderProperty.SetValue(value); }
        }
        readonly Property<string> _privatePetBookNameProperty = new Property<string>();

        public Property<string> PetBookNameProperty { get { return _privatePetBookNameProperty; } }

        public string  PetBookName
        {
            get { return PetBookNameProperty.GetValue(); }
            set { PetBookNameProperty.SetValue(value); }
        }
        /// <summary>
        /// This class never changes PetIsSelect by itself, not even in OnClick. If selection should
        /// follow clicks, a handler must set it, and it must clear the flag on other items if only
        /// one should stay selected.
        /// </summary>
        readonly Property<bool> _privatePetIsSelectProperty = new Property<bool>();

        public Property<bool> PetIsSelectProperty { get { return _privatePetIsSelectProperty; } }

        public bool  PetIsSelect
        {
            get { return PetIsSelectProperty.GetValue(); }
            set { PetIsSelectProperty.SetValue(value); }
        }

        /// <summary>
        /// Each subscriber receives this item, so one handler can serve a whole list of entries. A
        /// handler attached twice runs twice.
        /// </summary>
        public event Action<PartyStageItem> _OnClick;
        /// <summary>
        /// A call with no subscribers does nothing. Otherwise handlers run in subscription order,
        /// and an exception in one skips the rest and reaches the caller.
        /// </summary>
        public void OnClick()
        {
            if(_OnClick != null)
            { _OnClick(this); }
        }
    }
}

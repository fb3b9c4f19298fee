/*
 * Holds one selectable entry that pairs a friend's name and level with that friend's pet. The pet
 * values are its name, texture, level, rarity, frame and background names, and ability text. All
 * are EZData Property wrappers read and written through plain properties. A Checked flag is stored
 * alongside them, and OnClick passes the item to subscribers so a handler can act on it. FriendID
 * and PetKind are plain fields, so no wrapper sees their assignments.
 */
using System;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    public class SelectFriendItem : Context
    {
        /// <summary>
        /// The wrapper is readonly and created once per item, so bound references stay valid. The
        /// same holds for each wrapper below.
        /// </summary>
        readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();

        public Property<UIAtlas> HUDAtlasProperty { get { return _privateHUDAtlasProperty; } }

        public UIAtlas  HUDAtlas
        {
            get { return HUDAtlasProperty.GetValue(); }
            set { HUDAtlasProperty.SetValue(value); }
        }
        /// <summary>
        /// This is a plain field placed between wrapped values. Unlike FriendName and FriendLV,
        /// assigning it bypasses SetValue.
        /// </summary>
        public int FriendID;
    	readonly Property<string> _privateFriendNameProperty = new Property<string>();

        public Property<string> FriendNameProperty { get { return _privateFriendNameProperty; } }

        public string  FriendName
        {
            get { return FriendNameProperty.GetValue(); }
            set { FriendNameProperty.SetValue(value); }
        }
        readonly Property<int> _privateFriendLVProperty = new Property<int>();

        public Property<int> FriendLVProperty { get { return _privateFriendLVProperty; } }

        public int  FriendLV
        {
            get { return FriendLVProperty.GetValue(); }
            set { FriendLVProperty.SetValue(value); }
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
        readonly Property<int> _privatePetLVProperty = new Property<int>();

        public Property<int> PetLVProperty { get { return _privatePetLVProperty; } }

        public int  PetLV
        {
            get { return PetLVProperty.GetValue(); }
            set { PetLVProperty.SetValue(value); }
        }
        readonly Property<int> _privatePetRareProperty = new Property<int>();

        public Property<int> PetRareProperty { get { return _privatePetRareProperty; } }

        public int  PetRare
        {
            get { return PetRareProperty.GetValue(); }
            set { PetRareProperty.SetValue(value); }
        }
    	/// <summary>
    	/// PetFrame, PetFrameBG and PetBG are stored as plain strings. Nothing here checks them
    	/// against HUDAtlas, so a name the atlas lacks goes undetected in this class.
    	/// </summary>
    	readonly Property<string> _privatePetFrameProperty = new Property<string>();

        public Property<string> PetFrameProperty { get { return _privatePetFrameProperty; } }

        public string  PetFrame
        {
            get { return PetFrameProperty.GetValue(); }
            set { PetFrameProperty.SetValue(value); }
        }
    	readonly Property<string> _privatePetFrameBGProperty = new Property<string>();

        public Property<string> PetFrameBGProperty { get { return _privatePetFrameBGProperty; } }

        public string  PetFrameBG
        {
            get { return PetFrameBGProperty.GetValue(); }
            set { PetFrameBGProperty.SetValue(value); }
        }
    	readonly Property<string> _privatePetBGProperty = new Property<string>();

        public Property<string> PetBGProperty { get { return _privatePetBGProperty; } }

        public string  PetBG
        {
            get { return PetBGProperty.GetValue(); }
            set { PetBGProperty.SetValue(value); }
        }
    	/// <summary>
    	/// The ability name and ability info are two independent strings. Setting one does not
    	/// update the other.
    	/// </summary>
    	readonly Property<string> _privatePetAbilityNameProperty = new Property<string>();

        public Property<string> PetAbilityNameProperty { get { return _privatePetAbilityNameProperty; } }

        public string  PetAbilityName
        {
            get { return PetAbilityNameProperty.GetValue(); }
            set { PetAbilityNameProperty.SetValue(value); }
        }
    	readonly Property<string> _privatePetAbilityInfoProperty = new Property<string>();

        public Property<string> PetAbilityInfoProperty { get { return _privatePetAbilityInfoProperty; } }

        public string  PetAbilityInfo
        {
            get { return PetAbilityInfoProperty.GetValue(); }
            set { PetAbilityInfoProperty.SetValue(value); }
        }
        /// <summary>
        /// OnClick does not change Checked. A handler must set it, and must clear it on other items
        /// if only one entry should stay checked.
        /// </summary>
        readonly Property<bool> _privateCheckedProperty = new Property<bool>();

        public Property<bool> CheckedProperty { get { return _privateCheckedProperty; } }

        public bool  Checked
        {
            get { return CheckedProperty.GetValue(); }
            set { CheckedProperty.SetValue(value); }
        }
        /// <summary>
        /// This is a plain int field, unlike the wrapped PetKind on the other pet item classes, so
        /// it has no Property accessor to bind to.
        /// </summary>
        public int  PetKind;

        /// <summary>
        /// Each subscriber receives this item, so one handler can tell which friend entry was
        /// clicked. A handler attached twice runs twice.
        /// </summary>
        public event Action<SelectFriendItem> _OnClick;
        /// <summary>
        /// Does nothing when no handler is attached. An exception in one handler stops later
        /// handlers and propagates to the caller.
        /// </summary>
        public void OnClick()
        {
            if(_OnClick != null)
            { _OnClick(this); }
        }
    }
}

/*
 * Holds one friend entry's values for UI binding and routes its four buttons to listeners.
 * AgreeClick, DisagreeClick, InviteClick and DeleteClick each raise their own event with this
 * entry, and do nothing when that event has no subscriber. The friend's name and level, the pet's
 * name, texture, level, rarity, frame, frame background, background, ability name and text, the
 * last login text and a button type live in read-only Property<T> fields with plain accessors over
 * them; FriendID and PetKind are plain fields.
 */
using EZData;
using UnityEngine;
using System;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class FriendItem : Context
    {
        /// <summary>
        /// Each event passes the entry itself, so one handler attached to many entries can tell
        /// which entry was clicked, for example by reading its FriendID.
        /// </summary>
        public event Action<FriendItem> _AgreeClick;
        public event Action<FriendItem> _DisagreeClick;
        public event Action<FriendItem> _InviteClick;
        public event Action<FriendItem> _DeleteClick;

        /// <summary>
        /// Raising with no subscribers is a no-op, so the buttons can be wired before any handler
        /// is attached.
        /// </summary>
        public void AgreeClick()
        {
            if (_AgreeClick != null)
            {
                _AgreeClick(this);
            }
        }
        public void DisagreeClick()
        {
            if (_DisagreeClick != null)
            {
                _DisagreeClick(this);
            }
        }
        public void InviteClick()
        {
            if (_InviteClick != null)
            {
                _InviteClick(this);
            }
        }
        public void DeleteClick()
        {
            if (_DeleteClick != null)
            {
                _DeleteClick(this);
            }
        }

        /// <summary>
        /// A plain int outside the Property set; reading or writing it touches no Property object.
        /// </summary>
        public int FriendID;
        #region HUDAtlasProperty
        /// <summary>
        /// Readonly, so each Property getter returns one fixed object for the entry's lifetime, and
        /// anything holding it keeps seeing values set later through the plain accessor.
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

        #region FriendNameProperty
        private readonly Property<string> _privateFriendNameProperty = new Property<string>();
        public Property<string> FriendNameProperty
        {
            get { return _privateFriendNameProperty; }
        }
        public string FriendName
        {
            get { return FriendNameProperty.GetValue(); }
            set { FriendNameProperty.SetValue(value); }
        } 
        #endregion

        #region FriendLVProperty
        /// <summary>
        /// Level values are plain ints with no bounds check; any value set is stored as given,
        /// negative ones included.
        /// </summary>
        private readonly Property<int> _privateFriendLVProperty = new Property<int>();
        public Property<int> FriendLVProperty
        {
            get { return _privateFriendLVProperty; }
        }
        public int FriendLV
        {
            get { return FriendLVProperty.GetValue(); }
            set { FriendLVProperty.SetValue(value); }
        } 
        #endregion

        /// <summary>
        /// A plain int kept beside the bound pet values; setting it does not change PetName,
        /// PetTextureName or any other Property.
        /// </summary>
        public int PetKind;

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
        /// <summary>
        /// The pet texture is held by name, as a string, not as a loaded texture.
        /// </summary>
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

        #region PetFrameProperty
        /// <summary>
        /// PetRare and the PetFrame, PetFrameBG and PetBG names are independent Properties;
        /// changing one does not update the others.
        /// </summary>
        private readonly Property<string> _privatePetFrameProperty = new Property<string>();
        public Property<string> PetFrameProperty
        {
            get { return _privatePetFrameProperty; }
        }
        public string PetFrame
        {
            get { return PetFrameProperty.GetValue(); }
            set { PetFrameProperty.SetValue(value); }
        } 
        #endregion

        #region PetFrameBGProperty
        private readonly Property<string> _privatePetFrameBGProperty = new Property<string>();
        public Property<string> PetFrameBGProperty
        {
            get { return _privatePetFrameBGProperty; }
        }
        public string PetFrameBG
        {
            get { return PetFrameBGProperty.GetValue(); }
            set { PetFrameBGProperty.SetValue(value); }
        } 
        #endregion

        #region PetBGProperty
        private readonly Property<string> _privatePetBGProperty = new Property<string>();
        public Property<string> PetBGProperty
        {
            get { return _privatePetBGProperty; }
        }
        public string PetBG
        {
            get { return PetBGProperty.GetValue(); }
            set { PetBGProperty.SetValue(value); }
        } 
        #endregion
 
        #region PetAbilityNameProperty
        /// <summary>
        /// Ability name and ability text are separate strings; setting one leaves the other as it
        /// was.
        /// </summary>
        private readonly Property<string> _privatePetAbilityNameProperty = new Property<string>();
        public Property<string> PetAbilityNameProperty
        {
            get { return _privatePetAbilityNameProperty; }
        }
        public string PetAbilityName
        {
            get { return PetAbilityNameProperty.GetValue(); }
            set { PetAbilityNameProperty.SetValue(value); }
        } 
        #endregion
 
        #region PetAbilityInfoProperty
        private readonly Property<string> _privatePetAbilityInfoProperty = new Property<string>();
        public Property<string> PetAbilityInfoProperty
        {
            get { return _privatePetAbilityInfoProperty; }
        }
        public string PetAbilityInfo
        {
            get { return PetAbilityInfoProperty.GetValue(); }
            set { PetAbilityInfoProperty.SetValue(value); }
        } 
        #endregion

        #region LastLoginTimeProperty
        /// <summary>
        /// Last login is stored as a string, not a DateTime, so the entry keeps whatever text it is
        /// given and does no time arithmetic.
        /// </summary>
        private readonly Property<string> _privateLastLoginTimeProperty = new Property<string>();
        public Property<string> LastLoginTimeProperty
        {
            get { return _privateLastLoginTimeProperty; }
        }
        public string LastLoginTime
        {
            get { return LastLoginTimeProperty.GetValue(); }
            set { LastLoginTimeProperty.SetValue(value); }
        } 
        #endregion

        #region ButtonTypeProperty
        /// <summary>
        /// A bare int with no range or enum check here; each value is stored as given.
        /// </summary>
        private readonly Property<int> _privateButtonTypeProperty = new Property<int>();
        public Property<int> ButtonTypeProperty
        {
            get { return _privateButtonTypeProperty; }
        }
        public int ButtonType
        {
            get { return ButtonTypeProperty.GetValue(); }
            set { ButtonTypeProperty.SetValue(value); }
        } 
        #endregion

    }
}

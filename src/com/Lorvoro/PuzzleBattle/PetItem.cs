/*
 * Holds one pet's stats and state as EZData Property wrappers, each paired with a plain property
 * that reads and writes through it, and raises click and long-click events that carry the item.
 * Every value, ID included, is wrapped, so every assignment goes through SetValue. Level and max
 * level, HP, attack and a fractional experience value are stored side by side with no check
 * between them. The kind is kept both as a number and as a display name, and the two are set
 * separately.
 */
using System;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    public class PetItem : Context
    {
        /// <summary>
        /// The wrapper is readonly, so a reference taken from IDProperty stays attached to this
        /// item and sees every later ID assignment. The same holds for every wrapper below.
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
        /// <summary>
        /// PetMaxLV is not checked against PetLV. Nothing here keeps PetLV at or below this value,
        /// so a caller can set level 12 with max 10 and both are stored as given.
        /// </summary>
        readonly Property<int> _privatePetMaxLVProperty = new Property<int>();

        public Property<int> PetMaxLVProperty { get { return _privatePetMaxLVProperty; } }

        public int  PetMaxLV
        {
            get { return PetMaxLVProperty.GetValue(); }
            set { PetMaxLVProperty.SetValue(value); }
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
    	/// <summary>
    	/// PetKindName is set independently of the numeric PetKind below. If only one is updated,
    	/// the two can disagree.
    	/// </summary>
    	readonly Property<string> _privatePetKindNameProperty = new Property<string>();

        public Property<string> PetKindNameProperty { get { return _privatePetKindNameProperty; } }

        public string  PetKindName
        {
            get { return PetKindNameProperty.GetValue(); }
            set { PetKindNameProperty.SetValue(value); }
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
        readonly Property<int> _privatePetHPProperty = new Property<int>();

        public Property<int> PetHPProperty { get { return _privatePetHPProperty; } }

        public int  PetHP
        {
            get { return PetHPProperty.GetValue(); }
            set { PetHPProperty.SetValue(value); }
        }
        readonly Property<int> _privatePetAtkProperty = new Property<int>();

        public Property<int> PetAtkProperty { get { return _privatePetAtkProperty; } }

        public int  PetAtk
        {
            get { return PetAtkProperty.GetValue(); }
            set { PetAtkProperty.SetValue(value); }
        }
        /// <summary>
        /// PetEXP is a float, unlike the int stats. No scaling or clamping happens here, so its
        /// range is whatever the writer chose.
        /// </summary>
        readonly Property<float> _privatePetEXPProperty = new Property<float>();

        public Property<float> PetEXPProperty { get { return _privatePetEXPProperty; } }

        public float  PetEXP
        {
            get { return PetEXPProperty.GetValue(); }
            set { PetEXPProperty.SetValue(value); }
        }
        /// <summary>
        /// Color is a UnityEngine struct, so reading PetItemColor yields a copy. Changing a channel
        /// on that copy leaves the stored value untouched until it is assigned back through the
        /// setter.
        /// </summary>
        readonly Property<Color> _privatePetItemColorProperty = new Property<Color>();

        public Property<Color> PetItemColorProperty { get { return _privatePetItemColorProperty; } }

        public Color  PetItemColor
        {
            get { return PetItemColorProperty.GetValue(); }
            set { PetItemColorProperty.SetValue(value); }
        }
        /// <summary>
        /// PetInParty and PetIsLeader are separate flags, and this class does not tie one to the
        /// other.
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

        /// <summary>
        /// Each subscriber receives this item, so a single handler can tell which pet in a list was
        /// pressed.
        /// </summary>
        public event Action<PetItem> _OnClick;
        /// <summary>
        /// Does nothing when no handler is attached. An exception in one handler stops later
        /// handlers and propagates to the caller.
        /// </summary>
        public void OnClick()
        {
            if(_OnClick != null)
            { _OnClick(this); }
        }
        /// <summary>
        /// _OnLongClick is separate from _OnClick, and this class does not decide which one a press
        /// produces. If a caller invokes both for one press, both sets of handlers run.
        /// </summary>
        public event Action<PetItem> _OnLongClick;
        public void OnLongClick()
        {
            if(_OnLongClick != null)
            { _OnLongClick(this); }
        }
    }
}

/*
 * Holds the values for one pet entry in a party list. Each value lives in its own EZData Property
 * wrapper, and a plain C# property reads and writes through that wrapper. Outside code can reach
 * the wrapper through the matching Property accessor or use the plain property, and both see the
 * same stored value. Four parameterless methods raise matching events that carry this item, so
 * input forwarded to them reaches every subscriber along with the entry that was touched. ID is
 * the only value kept as an ordinary field.
 */
using System;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    public class PartyPetItem : Context
    {
        /// <summary>
        /// This is a plain field, not a Property wrapper, so assigning it never passes through
        /// SetValue. Code that watches the wrappers will not see it change.
        /// </summary>
        public int  ID;
        /// <summary>
        /// Each wrapper is created once per item and is readonly. A reference taken from
        /// HUDAtlasProperty therefore stays valid for the item's whole life and sees every later
        /// set. The same pattern repeats for each wrapped value below.
        /// </summary>
        readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();

        public Property<UIAtlas> HUDAtlasProperty { get { return _privateHUDAtlasProperty; } }

        /// <summary>
        /// Both accessors delegate to the wrapper instead of a backing field, so HUDAtlas and
        /// HUDAtlasProperty.GetValue() cannot disagree.
        /// </summary>
        public UIAtlas  HUDAtlas
        {
            get { return HUDAtlasProperty.GetValue(); }
            set { HUDAtlasProperty.SetValue(value); }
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
        /// PetInParty and PetIsLeader (further down) are stored as separate flags with no check
        /// between them. Whoever fills the item decides how they relate.
        /// </summary>
        readonly Property<bool> _privatePetInPartyProperty = new Property<bool>();

        public Property<bool> PetInPartyProperty { get { return _privatePetInPartyProperty; } }

        public bool  PetInParty
        {
            get { return PetInPartyProperty.GetValue(); }
            set { PetInPartyProperty.SetValue(value); }
        }
        readonly Property<int> _privatePetLVProperty = new Property<int>();

        public Property<int> PetLVProperty { get { return _privatePetLVProperty; } }

        public int  PetLV
        {
            get { return PetLVProperty.GetValue(); }
            set { PetLVProperty.SetValue(value); }
        }
        readonly Property<int> _privatePetATKProperty = new Property<int>();

        public Property<int> PetATKProperty { get { return _privatePetATKProperty; } }

        public int  PetATK
        {
            get { return PetATKProperty.GetValue(); }
            set { PetATKProperty.SetValue(value); }
        }
        /// <summary>
        /// PetFrame, PetFrameBG and PetBG hold names as plain strings. No lookup against HUDAtlas
        /// happens in this class.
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
        readonly Property<bool> _privatePetIsLeaderProperty = new Property<bool>();

        public Property<bool> PetIsLeaderProperty { get { return _privatePetIsLeaderProperty; } }

        public bool  PetIsLeader
        {
            get { return PetIsLeaderProperty.GetValue(); }
            set { PetIsLeaderProperty.SetValue(value); }
        }

        /// <summary>
        /// This is a multicast event, and each subscriber receives this item. One handler attached
        /// to many items can therefore tell which item fired. Attaching the same handler twice
        /// makes it run twice per call.
        /// </summary>
        public event Action<PartyPetItem> _OnClick;
        /// <summary>
        /// Does nothing when no handler is attached. Otherwise handlers run in subscription order
        /// on the caller's thread. An exception in one handler stops the rest and propagates out of
        /// this call.
        /// </summary>
        public void OnClick()
        {
            if(_OnClick != null)
            { _OnClick(this); }
        }
        /// <summary>
        /// This follows the same null-guarded pattern as OnClick. The three drag events are
        /// independent of each other.
        /// </summary>
        public event Action<PartyPetItem> _DragDropStart;
        /// <summary>
        /// Nothing here checks that DragDropStart comes before DragDropEnd or DragDropTrigged. Any
        /// handler that depends on that order relies on the caller to keep it.
        /// </summary>
        public void DragDropStart()
        {
            if(_DragDropStart != null)
            { _DragDropStart(this); }
        }
        public event Action<PartyPetItem> _DragDropEnd;
        public void DragDropEnd()
        {
            if(_DragDropEnd != null)
            { _DragDropEnd(this); }
        }
        public event Action<PartyPetItem> _DragDropTrigged;
        public void DragDropTrigged()
        {
            if(_DragDropTrigged != null)
            { _DragDropTrigged(this); }
        }
    }
}

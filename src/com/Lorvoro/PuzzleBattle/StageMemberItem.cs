/*
 * EZData context for one stage member entry. Each value lives in an observable Property, so bound
 * NGUI widgets refresh when the value is set. OnClick passes a click to any _OnClick subscriber
 * along with the item itself. Read and write through the plain properties, and use the Property
 * accessors when binding.
 */
using UnityEngine;
using EZData;
using System;

namespace com.Lorvoro.PuzzleBattle
{
    public class StageMemberItem : EZData.Context
    {
        private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();
        public Property<UIAtlas> HUDAtlasProperty
        {
            get {return _privateHUDAtlasProperty;}
        }
        public UIAtlas HUDAtlas
        {
            get {return HUDAtlasProperty.GetValue();}
            // Setting goes through Property.SetValue, which notifies every binding subscribed to
            // it, in the same way the string bindings above reload an image when their property
            // changes.
            set {HUDAtlasProperty.SetValue(value);}
        }
        private readonly Property<int> _privateIDProperty = new Property<int>();
        public Property<int> IDProperty
        {
            get {return _privateIDProperty;}
        }
        public int ID
        {
            get {return IDProperty.GetValue();}
            set {IDProperty.SetValue(value);}
        }
        private readonly Property<string> _privatePetTextureNameProperty = new Property<string>();
        public Property<string> PetTextureNameProperty
        {
            get {return _privatePetTextureNameProperty;}
        }
        public string PetTextureName
        {
            get {return PetTextureNameProperty.GetValue();}
            set {PetTextureNameProperty.SetValue(value);}
        }
        private readonly Property<string> _privatePetFrameProperty = new Property<string>();
        public Property<string> PetFrameProperty
        {
            get {return _privatePetFrameProperty;}
        }
        public string PetFrame
        {
            get {return PetFrameProperty.GetValue();}
            set {PetFrameProperty.SetValue(value);}
        }
        private readonly Property<string> _privatePetFrameBGProperty = new Property<string>();
        public Property<string> PetFrameBGProperty
        {
            get {return _privatePetFrameBGProperty;}
        }
        public string PetFrameBG
        {
            get {return PetFrameBGProperty.GetValue();}
            set {PetFrameBGProperty.SetValue(value);}
        }
        /// <summary>
        /// Raised by OnClick with this item as the argument, so one handler can serve a whole list
        /// of items.
        /// </summary>
        public event System.Action<StageMemberItem> _OnClick;
        public void OnClick()
        {
            // If nothing is subscribed, a click does nothing.
            if (_OnClick != null)
            {
                _OnClick(this);
            }
        }
    }
}

/*
 * Holds one card-draw option's values for UI binding and reports clicks to a listener. The atlas,
 * background, name, description, pay icon, price and new flag live in read-only Property<T> fields
 * with plain accessors over them, while the ID, pay type, draw count and SWF name are ordinary
 * fields. OnClick raises _OnClick with this entry, so one handler can serve many entries.
 */
using EZData;
using UnityEngine;
using System;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class DrawCardItem : Context
    {
        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise every subscriber receives this
        /// same instance.
        /// </summary>
        public void OnClick()
        {
            if (_OnClick != null)
            {
                _OnClick(this);
            }
        }

        /// <summary>
        /// The event holds each handler, keeping its target alive as long as this entry lives, so
        /// handlers need removing when the entry is discarded.
        /// </summary>
        public event Action<DrawCardItem> _OnClick;

        public int ID;    
    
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
    
        #region DrawCardBGProperty
        private readonly Property<string> _privateDrawCardBGProperty = new Property<string>();
        public Property<string> DrawCardBGProperty
        {
          get { return _privateDrawCardBGProperty; }
        }
        public string DrawCardBG
        {
          get { return DrawCardBGProperty.GetValue(); }
          set { DrawCardBGProperty.SetValue(value); }
        } 
        #endregion
    
        #region DrawCardNameProperty
        private readonly Property<string> _privateDrawCardNameProperty = new Property<string>();
        public Property<string> DrawCardNameProperty
        {
          get { return _privateDrawCardNameProperty; }
        }
        public string DrawCardName
        {
          get { return DrawCardNameProperty.GetValue(); }
          set { DrawCardNameProperty.SetValue(value); }
        } 
        #endregion
    
        #region DrawCardDescProperty
        private readonly Property<string> _privateDrawCardDescProperty = new Property<string>();
        public Property<string> DrawCardDescProperty
        {
          get { return _privateDrawCardDescProperty; }
        }
        public string DrawCardDesc
        {
          get { return DrawCardDescProperty.GetValue(); }
          set { DrawCardDescProperty.SetValue(value); }
        } 
        #endregion

        /// <summary>
        /// A plain field beside the bound DrawCardPayIcon: changing it does not touch the icon,
        /// which must be set on its own.
        /// </summary>
        public string DrawCardPayType;
        #region DrawCardPayIconProperty
        private readonly Property<string> _privateDrawCardPayIconProperty = new Property<string>();
        public Property<string> DrawCardPayIconProperty
        {
          get { return _privateDrawCardPayIconProperty; }
        }
        public string DrawCardPayIcon
        {
          get { return DrawCardPayIconProperty.GetValue(); }
          set { DrawCardPayIconProperty.SetValue(value); }
        } 
        #endregion

        /// <summary>
        /// A plain field, separate from the bound DrawCardPay below it; this class does not keep
        /// the two in step.
        /// </summary>
        public int DrawCardNum;
        #region DrawCardPayProperty
        private readonly Property<int> _privateDrawCardPayProperty = new Property<int>();
        public Property<int> DrawCardPayProperty
        {
          get { return _privateDrawCardPayProperty; }
        }
        public int DrawCardPay
        {
          get { return DrawCardPayProperty.GetValue(); }
          set { DrawCardPayProperty.SetValue(value); }
        } 
        #endregion

        /// <summary>
        /// A plain string with no Property, so nothing here reacts when it changes.
        /// </summary>
        public string DrawCardSWFName;
    
        #region IsNewProperty
        private readonly Property<bool> _privateIsNewProperty = new Property<bool>();
        public Property<bool> IsNewProperty
        {
          get { return _privateIsNewProperty; }
        }
        public bool IsNew
        {
          get { return IsNewProperty.GetValue(); }
          set { IsNewProperty.SetValue(value); }
        } 
        #endregion
    }
}

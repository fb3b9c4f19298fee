/*
 * Holds one item's values for UI binding and reports two kinds of click, a use click and a plain
 * click, each through its own event carrying this entry. Name, icon, description, count and type
 * live in read-only Property<T> fields with plain accessors over them; ID and ItemID are plain
 * ints.
 */
using EZData;
using UnityEngine;
using System;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class ItemItem : Context
    {
        public event Action<ItemItem> _OnUseClick;
        public event Action<ItemItem> _OnClick;

        /// <summary>
        /// A no-op without a subscriber; use clicks and plain clicks go to separate events, so
        /// neither reaches the other's handlers.
        /// </summary>
        public void OnUseClick()
        {
            if (_OnUseClick != null)
            {
                _OnUseClick(this);
            }
        }

        public void OnClick()
        {
            if (_OnClick != null)
            {
                _OnClick(this);
            }
        }

        /// <summary>
        /// Two separate plain ints; nothing here keeps ID and ItemID related.
        /// </summary>
        public int ID;
        public int ItemID;

        #region ItemNameProperty
        private readonly Property<string> _privateItemNameProperty = new Property<string>();
        public Property<string> ItemNameProperty
        {
            get { return _privateItemNameProperty; }
        }
        public string ItemName
        {
            get { return ItemNameProperty.GetValue(); }
            set { ItemNameProperty.SetValue(value); }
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
    
        #region ItemDescProperty
        private readonly Property<string> _privateItemDescProperty = new Property<string>();
        public Property<string> ItemDescProperty
        {
            get { return _privateItemDescProperty; }
        }
        public string ItemDesc
        {
            get { return ItemDescProperty.GetValue(); }
            set { ItemDescProperty.SetValue(value); }
        } 
        #endregion
    
        #region ItemNumberProperty
        /// <summary>
        /// The count is a plain int with no lower bound, so decrementing past zero stores a
        /// negative number.
        /// </summary>
        private readonly Property<int> _privateItemNumberProperty = new Property<int>();
        public Property<int> ItemNumberProperty
        {
            get { return _privateItemNumberProperty; }
        }
        public int ItemNumber
        {
            get { return ItemNumberProperty.GetValue(); }
            set { ItemNumberProperty.SetValue(value); }
        } 
        #endregion
    
        #region ItemTypeProperty
        /// <summary>
        /// Built with the argument 2, unlike the other Properties in these classes, which use the
        /// parameterless constructor.
        /// </summary>
        private readonly Property<int> _privateItemTypeProperty = new Property<int>(2);
        public Property<int> ItemTypeProperty
        {
            get { return _privateItemTypeProperty; }
        }
        public int ItemType
        {
            // Reads the private field directly rather than through ItemTypeProperty; both refer to
            // the same object, so this behaves like the other accessors.
            get { return _privateItemTypeProperty.GetValue(); }
            set { _privateItemTypeProperty.SetValue(value); }
        } 
        #endregion
    }
}

/*
 * Holds one store commodity's values for UI binding and raises _OnClick with this entry when
 * clicked, doing nothing without a subscriber. Name, description, icon, count, hot and new flags,
 * sell type, sell icon and price live in read-only Property<T> fields with plain accessors over
 * them; ID and ItemID are plain fields.
 */
using EZData;
using UnityEngine;
using System;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class ItemStoreItem : Context
    {
        /// <summary>
        /// One handler can serve every commodity, since the clicked entry is passed as the
        /// argument.
        /// </summary>
        public event Action<ItemStoreItem> _OnClick;

        public void OnClick()
        {
            if (_OnClick != null)
            {
                _OnClick(this);
            }
        }

        /// <summary>
        /// A plain int, separate from ItemID below; neither is bound.
        /// </summary>
        public int ID;
        /// <summary>
        /// A ushort, so it holds 0 to 65535. An int must be cast to store here, and an unchecked
        /// cast keeps only the low 16 bits; for example, 70000 becomes 4464.
        /// </summary>
        public ushort ItemID;
    
        #region CommodityNameProperty
        /// <summary>
        /// Readonly, so the getter returns one fixed Property object, and anything holding it sees
        /// values set later through CommodityName.
        /// </summary>
        private readonly Property<string> _privateCommodityNameProperty = new Property<string>();
        public Property<string> CommodityNameProperty
        {
          get { return _privateCommodityNameProperty; }
        }
        public string CommodityName
        {
          get { return CommodityNameProperty.GetValue(); }
          set { CommodityNameProperty.SetValue(value); }
        } 
        #endregion
    
        #region CommodityDescProperty
        private readonly Property<string> _privateCommodityDescProperty = new Property<string>();
        public Property<string> CommodityDescProperty
        {
          get { return _privateCommodityDescProperty; }
        }
        public string CommodityDesc
        {
          get { return CommodityDescProperty.GetValue(); }
          set { CommodityDescProperty.SetValue(value); }
        } 
        #endregion
    
        #region CommodityIconProperty
        /// <summary>
        /// The icon is held by name, as a string.
        /// </summary>
        private readonly Property<string> _privateCommodityIconProperty = new Property<string>();
        public Property<string> CommodityIconProperty
        {
          get { return _privateCommodityIconProperty; }
        }
        public string CommodityIcon
        {
          get { return CommodityIconProperty.GetValue(); }
          set { CommodityIconProperty.SetValue(value); }
        } 
        #endregion
    
        #region CommodityNumberProperty
        /// <summary>
        /// The count is a plain int stored without checks.
        /// </summary>
        private readonly Property<int> _privateCommodityNumberProperty = new Property<int>();
        public Property<int> CommodityNumberProperty
        {
          get { return _privateCommodityNumberProperty; }
        }
        public int CommodityNumber
        {
          get { return CommodityNumberProperty.GetValue(); }
          set { CommodityNumberProperty.SetValue(value); }
        } 
        #endregion
    
        #region CommodityIsHotProperty
        /// <summary>
        /// CommodityIsHot and CommodityIsNew are independent flags, so both can be true at once.
        /// </summary>
        private readonly Property<bool> _privateCommodityIsHotProperty = new Property<bool>();
        public Property<bool> CommodityIsHotProperty
        {
          get { return _privateCommodityIsHotProperty; }
        }
        public bool CommodityIsHot
        {
          get { return CommodityIsHotProperty.GetValue(); }
          set { CommodityIsHotProperty.SetValue(value); }
        } 
        #endregion
    
        #region CommodityIsNewProperty
        private readonly Property<bool> _privateCommodityIsNewProperty = new Property<bool>();
        public Property<bool> CommodityIsNewProperty
        {
          get { return _privateCommodityIsNewProperty; }
        }
        public bool CommodityIsNew
        {
          get { return CommodityIsNewProperty.GetValue(); }
          set { CommodityIsNewProperty.SetValue(value); }
        } 
        #endregion
    
        #region CommoditySellTypeProperty
        /// <summary>
        /// Sell type, sell icon and price are three separate Properties; setting the type does not
        /// change the icon or price, so each one must be set.
        /// </summary>
        private readonly Property<int> _privateCommoditySellTypeProperty = new Property<int>();
        public Property<int> CommoditySellTypeProperty
        {
          get { return _privateCommoditySellTypeProperty; }
        }
        public int CommoditySellType
        {
          get { return CommoditySellTypeProperty.GetValue(); }
          set { CommoditySellTypeProperty.SetValue(value); }
        } 
        #endregion
    
        #region CommoditySellIconProperty
        private readonly Property<string> _privateCommoditySellIconProperty = new Property<string>();
        public Property<string> CommoditySellIconProperty
        {
          get { return _privateCommoditySellIconProperty; }
        }
        public string CommoditySellIcon
        {
          get { return CommoditySellIconProperty.GetValue(); }
          set { CommoditySellIconProperty.SetValue(value); }
        } 
        #endregion
    
        #region CommoditySellPriceProperty
        /// <summary>
        /// The price is an int with no bound, so any value, including zero or a negative one, is
        /// stored as given.
        /// </summary>
        private readonly Property<int> _privateCommoditySellPriceProperty = new Property<int>();
        public Property<int> CommoditySellPriceProperty
        {
          get { return _privateCommoditySellPriceProperty; }
        }
        public int CommoditySellPrice
        {
          get { return CommoditySellPriceProperty.GetValue(); }
          set { CommoditySellPriceProperty.SetValue(value); }
        } 
        #endregion
    }
}

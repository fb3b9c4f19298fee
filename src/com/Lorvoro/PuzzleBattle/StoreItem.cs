/*
 * EZData context for one store entry. Icons, counts, price text and visibility flags are
 * observable properties, while ID and ProductID are plain fields. Setting a wrapper property
 * pushes the value through its Property so bindings update. OnClick raises _OnClick with the item,
 * so a handler can tell which entry was tapped.
 */
using System;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class StoreItem : EZData.Context
	{
		/// <summary>
		/// Plain fields raise no change notification, so bound widgets never see edits to them.
		/// </summary>
		public int ID;
		public string ProductID;
		private readonly Property<string> _privateCommodityIconProperty = new Property<string>();
		public Property<string> CommodityIconProperty
        {
            get {return _privateCommodityIconProperty;}
        }
        public string CommodityIcon
        {
            get {return CommodityIconProperty.GetValue();}
            set {CommodityIconProperty.SetValue(value);}
        }
		/// <summary>
		/// Held as an int, while ItemNumber is held as text, so only this count can feed an int
		/// binding.
		/// </summary>
		private readonly Property<int> _privateCommodityNumberProperty = new Property<int>();
		public Property<int> CommodityNumberProperty
        {
            get {return _privateCommodityNumberProperty;}
        }
        public int CommodityNumber
        {
            get {return CommodityNumberProperty.GetValue();}
            set {CommodityNumberProperty.SetValue(value);}
        }
		private readonly Property<string> _privateCommodityPriceProperty = new Property<string>();
		public Property<string> CommodityPriceProperty
        {
            get {return _privateCommodityPriceProperty;}
        }
        public string CommodityPrice
        {
            get {return CommodityPriceProperty.GetValue();}
            set {CommodityPriceProperty.SetValue(value);}
        }
		/// <summary>
		/// Both bool flags start false and stay so until a caller sets them.
		/// </summary>
		private readonly Property<bool> _privateViewItemProperty = new Property<bool>(false);
		public Property<bool> ViewItemProperty
        {
            get {return _privateViewItemProperty;}
        }
        /// <summary>
        /// Reading returns the current Property value; writing notifies every binding subscribed to
        /// ViewItemProperty.
        /// </summary>
        public bool ViewItem
        {
            get {return ViewItemProperty.GetValue();}
            set {ViewItemProperty.SetValue(value);}
        }
		private readonly Property<string> _privatePetIconProperty = new Property<string>();
		public Property<string> PetIconProperty
        {
            get {return _privatePetIconProperty;}
        }
        public string PetIcon
        {
            get {return PetIconProperty.GetValue();}
            set {PetIconProperty.SetValue(value);}
        }
		private readonly Property<string> _privateItemIconProperty = new Property<string>();
		public Property<string> ItemIconProperty
        {
            get {return _privateItemIconProperty;}
        }
        public string ItemIcon
        {
            get {return ItemIconProperty.GetValue();}
            set {ItemIconProperty.SetValue(value);}
        }
		private readonly Property<string> _privateItemNumberProperty = new Property<string>();
		public Property<string> ItemNumberProperty
        {
            get {return _privateItemNumberProperty;}
        }
        public string ItemNumber
        {
            get {return ItemNumberProperty.GetValue();}
            set {ItemNumberProperty.SetValue(value);}
        }
		private readonly Property<bool> _privateViewJPYProperty = new Property<bool>(false);
		public Property<bool> ViewJPYProperty
        {
            get {return _privateViewJPYProperty;}
        }
        public bool ViewJPY
        {
            get {return ViewJPYProperty.GetValue();}
            set {ViewJPYProperty.SetValue(value);}
        }
		private readonly Property<string> _privateCurrencyIconProperty = new Property<string>();
		public Property<string> CurrencyIconProperty
        {
            get {return _privateCurrencyIconProperty;}
        }
        public string CurrencyIcon
        {
            get {return CurrencyIconProperty.GetValue();}
            set {CurrencyIconProperty.SetValue(value);}
        }

        /// <summary>
        /// Subscribers receive the clicked item itself; if nothing is subscribed, a click is
        /// ignored.
        /// </summary>
        public event System.Action<StoreItem> _OnClick;
        public void OnClick()
        {
            if (_OnClick != null)
            {
                _OnClick(this);
            }
        }
	}
}

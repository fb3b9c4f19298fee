/*
 * EZData context for one store list entry: Name is an observable property for bound widgets, ID is
 * a plain field, and OnClick passes the item to any _OnClick subscriber.
 */
using System;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class StoreListItem : EZData.Context
	{
		public int ID;
		private readonly Property<string> _privateNameProperty = new Property<string>();
		public Property<string> NameProperty
        {
            get {return _privateNameProperty;}
        }
        public string Name
        {
            get {return NameProperty.GetValue();}
            set {NameProperty.SetValue(value);}
        }

        public event System.Action<StoreListItem> _OnClick;
        public void OnClick()
        {
            if (_OnClick != null)
            {
                _OnClick(this);
            }
        }
	}
}

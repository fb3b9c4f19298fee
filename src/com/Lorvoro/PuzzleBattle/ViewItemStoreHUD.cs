/*
 * Unity view for the item shop: Awake runs the base setup, logs the shop_item screen and binds a
 * ContextItemStoreHUD, and Start fills its rows after the base Start.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewItemStoreHUD : ViewBase
	{
		public ContextItemStoreHUD Context;

		protected override void Awake()
		{	base.Awake();
			GameOperator.GAv3.LogScreen("shop_item");
			Debug.Log("GA Screen:" + "shop_item");
			Context = new ContextItemStoreHUD(this);
			SetContext(Context);
		}

		protected override void Start()
		{	base.Start();
			if(Context != null)
			{
				Context.UpdateBackpack();
			}
		}

		public override void SetViewData(object[] _data)
		{
			Debug.Log("SetViewData");		
		}
		
		public override void OnActive(bool isActive)
		{
			Debug.Log("OnActive:" + isActive);
		}
	}
}

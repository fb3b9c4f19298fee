/*
 * Unity view for the item screen; Awake hides the cash panel's energy display, binds a
 * ContextItemHUD and fills its default tab at once.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewItemHUD : ViewBase
	{
		public ContextItemHUD Context;
		
		private void Awake()
		{
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD,"ViewEnergy", false );
			Context = new ContextItemHUD(this);
			SetContext(Context);
			if(Context != null)
			{
				Context.UpdateBackpack();
			}
		}

		/// <summary>
		/// Handles only the "UpdateItem" message: _data[1] is a JSON array of item_id/user_item_num
		/// entries, each passed to UpdateItem. A missing field reads as 0, so an entry without
		/// user_item_num removes that row.
		/// </summary>
		public override void SetViewData(object[] _data)
		{
			Debug.Log("SetViewData");	
			if(_data[0].ToString() == "UpdateItem" && Context != null)
			{
				JSONObject json = (JSONObject)(_data[1]);
				foreach(JSONObject userItem in json.list)
				{
					int item_id = 0;
					int user_item_num = 0;
					if (userItem.HasField("item_id"))
					{
						item_id = APIMethod.JSONReturnInt(userItem.GetField("item_id"));
					}
					if (userItem.HasField("user_item_num"))
					{
						user_item_num = APIMethod.JSONReturnInt(userItem.GetField("user_item_num"));
					}
					Context.UpdateItem(item_id, user_item_num);
				}
			}
		}
		
		public override void OnActive(bool isActive)
		{
			Debug.Log("OnActive:" + isActive);
		}
	}
}

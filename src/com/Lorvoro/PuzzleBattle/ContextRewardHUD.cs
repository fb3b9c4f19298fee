/*
 * Backs the reward mailbox screen. It holds the bindable reward list and its count, both filled by
 * ViewRewardHUD.UpdateRewardData. Claiming one reward, or up to ten at once, builds a JSON list of
 * reward IDs and sends it to the reward API with the stored user ID and auth key. On success the
 * view rebuilds the list and a message box is shown.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextRewardHUD : Context
	{
		ViewRewardHUD View;

		//------初始化------//

		public ContextRewardHUD(ViewRewardHUD view)
			: base()
		{
			this.View = view;
		}

		//------資料更新區 - 接收------//

		//------資料更新區 - 上傳------//

		//------固定資料------//

		//------動態變數------//

		private readonly Collection<RewardItem> _privateRewardBackpack = new Collection<RewardItem>(true);
		public Collection<RewardItem> RewardBackpack
		{
			get { return this._privateRewardBackpack; }
		}	

		private readonly Property<int> _privateRewardNumberProperty = new Property<int>();
		public Property<int> RewardNumberProperty
		{
			get { return this._privateRewardNumberProperty; }
		}
		
		public int RewardNumber
		{
			get
			{
				return this.RewardNumberProperty.GetValue();
			}
			set
			{
				this.RewardNumberProperty.SetValue(value);
			}
		}
		
		//------事件------//

		public void CloseClick()
		{
			Debug.Log("CloseClick");

			if(MsgManager.Instance.NotMsgBox == false)  return;

			// Close works only when no message box is showing and the reward screen is the current
			// UI.
			if(UIManager.Instance._NowUseUI != EnumUI.RewardHUD)  return;

			UIManager.Instance.DestroyUI(EnumUI.RewardHUD);
		}

		public void OnClick(RewardItem item)
		{
			Debug.Log("OnClick:" + item.ID);

			//推信箱資料給API
			JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
			// A single ID is sent as a string in a one-element JSON payload, the same shape the
			// bulk claim builds.
			data.Add(item.ID.ToString());
			this.GetUserReward(data);
		}
		
		public void AllReceiveClick()
		{
			Debug.Log("AllReceiveClick");
			// With an empty list no request is sent.
			if(RewardBackpack.Count == 0)
			{
				return;
			}

			//一次最大只能10個
			//推信箱資料給API
			JSONObject data = new JSONObject(JSONObject.Type.OBJECT);

			// Takes the first ten entries at most. With 14 rewards, items 0 to 9 are sent and the
			// remaining 4 need another click.
			int userRewardLen = (RewardBackpack.Count > 10) ? 10 : RewardBackpack.Count;
			for(int i=0; i<userRewardLen; i++)
			{
				RewardItem I = RewardBackpack.GetItem(i);
				data.Add(I.ID.ToString());
			}
			this.GetUserReward(data);
		}

		//------function------//
		
		void GetUserReward(JSONObject data)
		{
			//向API更新玩家的狀態
			APIManager.Instance.Call( APIMethod.GET_USER_REWARD,
				ReceiveAPISucces, 
				new object[] { PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
					PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
					Utility.ToApostrophesJSON(data, 0) });		
		}

		/// <summary>
		/// The reply data is not read. The list is rebuilt by the view from playerData.RewardList,
		/// then a fixed string-table message is shown.
		/// </summary>
		public void ReceiveAPISucces(JSONObject data)
		{
			View.UpdateRewardData();
			MsgManager.Instance.ShowMsgBox( 
					new MsgBoxData() 
					{ 
					Text = DataTableManager.GetString(5017),
				});
		}
	}
}

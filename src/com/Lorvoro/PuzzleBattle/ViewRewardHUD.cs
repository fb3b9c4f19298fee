/*
 * The reward screen view. Awake creates and binds ContextRewardHUD. Start, and each successful
 * claim through the context, call UpdateRewardData, which rebuilds the bindable list from
 * playerData.RewardList.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewRewardHUD : ViewBase 
	{
		public ContextRewardHUD Context;


		//------事件------//

		// Use this for initialization
		protected override void Awake () 
		{
			base.Awake();
			Context = new ContextRewardHUD(this);
			this.SetContext(Context);
		}

		// Use this for initialization
		protected override void Start () 
		{
			base.Start();
			UpdateRewardData();
		}
		
		public override void SetViewData(object[] _data)
		{
			Debug.Log("SetViewData");	
		}

		public override void OnActive(bool isActive)
		{
			Debug.Log("OnActive:" + isActive);	
		}

		public void UpdateRewardData()
		{
			if(Context != null)
			{
				// Cleared first so each call replaces the list instead of adding to it.
				Context.RewardBackpack.Clear();

				List<RewardData> dataList = DatabaseManager.playerData.RewardList;
				for(int i=0; i<dataList.Count; i++)
				{
					RewardItem I = new RewardItem();
					I.ID = dataList[i].user_reward_id;
					// The icon is loaded from the bundle directory and texture name given in the
					// reward's detail.
					I.RewardIcon = AssetBundleManager.Instance.GetAssetBundleMainAsset(dataList[i].rewardDetial.DirectoryName, dataList[i].rewardDetial.TextureName, typeof(Texture2D)) as Texture2D;
					I.RewardNumber = dataList[i].rewardDetial.RewardNumber;
					I.RewardTitle = DataTableManager.GetString((ushort)dataList[i].user_reward_title);
					// Shows the friend's name when one is present; otherwise the source text comes
					// from the string table.
					if(dataList[i].user_reward_friend_name == string.Empty)
					{
						I.RewardSource = DataTableManager.GetString((ushort)dataList[i].user_reward_source);
					}
					else
					{
						I.RewardSource = dataList[i].user_reward_friend_name;
					}		
					I.RewardDesc = DataTableManager.GetString((ushort)dataList[i].user_reward_desc);
					// A click on an entry goes to Context.OnClick, which claims that single
					// reward.
					I._OnClick += this.Context.OnClick;

					Context.RewardBackpack.Add(I);
				}

				// The count is taken after the rebuild, so it matches the entries shown.
				Context.RewardNumber = Context.RewardBackpack.Count;
			}
		}
	}
}

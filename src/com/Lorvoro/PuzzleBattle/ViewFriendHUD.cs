/*
 * Unity view for the friends screen: Awake hides the energy display on the cash panel and binds a
 * new ContextFriendHUD, then Start opens the friend-list tab.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewFriendHUD : ViewBase
	{
		public ContextFriendHUD Context;
		
		private void Awake()
		{
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD,"ViewEnergy", false );
			Context = new ContextFriendHUD(this);
			SetContext(Context);
		}

		private void Start()
		{
			if(Context != null)
			{
				Context.FriendListClick();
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

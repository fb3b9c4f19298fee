/*
 * Drives the main menu screen. The constructor loads its atlas and three background textures from
 * asset bundles, and the class exposes a bindable party list, an experience text and toggles.
 * Button clicks become screen changes. The friends, collection book and mail buttons first call a
 * server API and store the target screen in _GoUI; the shared APISuccess callback then opens that
 * screen and resets _GoUI. The other buttons open their screens directly. The friends button
 * chains two calls, friend list then invite list, before its screen opens.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextPrimaryHUD : Context
	{
		ViewPrimaryHUD View;

		//------初始化------//

		public ContextPrimaryHUD(ViewPrimaryHUD view)
			: base()
		{
			this.View = view;

			// Each asset is fetched by bundle and asset name; the `as` cast leaves null if the
			// loaded asset is not of the requested type.
			HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "PrimaryHUDAtlas", typeof(UIAtlas)) as UIAtlas;

			BackgroundFront = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "ground0001", typeof(Texture2D)) as Texture2D;

			BackgroundCastle = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "castle0001", typeof(Texture2D)) as Texture2D;

			BackgroundSky = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "skyday0001", typeof(Texture2D)) as Texture2D;
		}

		//------資料更新區 - 接收------//

		//------資料更新區 - 上傳------//

		//------固定資料------//

		//------動態變數------//

		private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();
		public Property<UIAtlas> HUDAtlasProperty
		{
			get { return this._privateHUDAtlasProperty; }
		}
		
		public UIAtlas HUDAtlas
		{
			get
			{
				return this.HUDAtlasProperty.GetValue();
			}
			set
			{
				this.HUDAtlasProperty.SetValue(value);
			}
		}

		/// <summary>
		/// Party pet entries, filled by ViewPrimaryHUD.UpdateUsePartyData and re-flagged by the
		/// "LEADER" case of its SetViewData.
		/// </summary>
		private readonly Collection<PetItem> _privateBackpack = new Collection<PetItem>(true);
		public Collection<PetItem> Backpack
		{
			get { return this._privateBackpack; }
		}	

		private readonly Property<string> _privateExpDataProperty = new Property<string>();
		public Property<string> ExpDataProperty
		{
			get { return this._privateExpDataProperty; }
		}
		
		public string ExpData
		{
			get
			{
				return this.ExpDataProperty.GetValue();
			}
			set
			{
				this.ExpDataProperty.SetValue(value);
			}
		}

		/// <summary>
		/// Starts false. It is set by EnableViewExpData and DisableViewExpData and by the view's
		/// "ViewExpData" command; TestView is set alongside it as 1 or 0 by the first two.
		/// </summary>
		private readonly Property<bool> _privateViewExpDataProperty = new Property<bool>(false);
		public Property<bool> ViewExpDataProperty
		{
			get { return this._privateViewExpDataProperty; }
		}
		
		public bool ViewExpData
		{
			get
			{
				return this.ViewExpDataProperty.GetValue();
			}
			set
			{
				this.ViewExpDataProperty.SetValue(value);
			}
		}	
		
		private readonly Property<int> _privateTestViewProperty = new Property<int>();
		public Property<int> TestViewProperty
		{
			get { return this._privateTestViewProperty; }
		}
		
		public int TestView
		{
			get
			{
				return this.TestViewProperty.GetValue();
			}
			set
			{
				this.TestViewProperty.SetValue(value);
			}
		}	

		private readonly Property<Texture2D> _privateBackgroundFrontProperty = new Property<Texture2D>();
		public Property<Texture2D> BackgroundFrontProperty
		{
			get { return this._privateBackgroundFrontProperty; }
		}
		
		public Texture2D BackgroundFront
		{
			get
			{
				return this.BackgroundFrontProperty.GetValue();
			}
			set
			{
				this.BackgroundFrontProperty.SetValue(value);
			}
		}

		private readonly Property<Texture2D> _privateBackgroundCastleProperty = new Property<Texture2D>();
		public Property<Texture2D> BackgroundCastleProperty
		{
			get { return this._privateBackgroundCastleProperty; }
		}
		
		public Texture2D BackgroundCastle
		{
			get
			{
				return this.BackgroundCastleProperty.GetValue();
			}
			set
			{
				this.BackgroundCastleProperty.SetValue(value);
			}
		}

		private readonly Property<Texture2D> _privateBackgroundSkyProperty = new Property<Texture2D>();
		public Property<Texture2D> BackgroundSkyProperty
		{
			get { return this._privateBackgroundSkyProperty; }
		}
		
		public Texture2D BackgroundSky
		{
			get
			{
				return this.BackgroundSkyProperty.GetValue();
			}
			set
			{
				this.BackgroundSkyProperty.SetValue(value);
			}
		}

		/// <summary>
		/// The screen to open when the pending API reply arrives, or None. Only one target is kept.
		/// If a second API button is clicked before a reply, the first reply opens the later target
		/// and resets to None, and the second reply opens nothing.
		/// </summary>
		EnumUI _GoUI = EnumUI.None;

		//------事件------//

		public void ReturnClick()
		{
			Debug.Log("ReturnClick");

			// Return does nothing while any of the three MsgManager overlays is up, or when the
			// main screen is not the current UI.
			if(MsgManager.Instance.NotMsgBox == false)  return;

			if(MsgManager.Instance.NotWebView == false)  return;

			if(MsgManager.Instance.NotPontaMsg == false)  return;

			if(UIManager.Instance._NowUseUI != EnumUI.PrimaryHUD)  return;

			// Shows an OK/Cancel box with text from the string table, with ApplicationQuit passed
			// as its ButtonDefine handler.
			MsgManager.Instance.ShowMsgBox( 
			new MsgBoxData() 
			{ 
				Text = DataTableManager.GetString(5041),
				Type = (int)MsgBoxData.TYPE.OKCANCEL,
				ButtonDefine = ApplicationQuit,
			});
		}

		void ApplicationQuit()
		{
			Application.Quit();
		}

		public void PartyClick()
		{
			Debug.Log("PartyClick");
			// The party screen receives an "UPDATE" argument. The second ShowUI argument is true
			// here but false for the option, menu, post and mail screens.
			UIManager.Instance.ShowUI(EnumUI.PartyHUD, true, new object[] {"UPDATE"} );
		}

		public void FriendsClick()
		{
			Debug.Log("FriendsClick");
			// _GoUI is set before the call so that APISuccess knows which screen to open once the
			// chain finishes.
			_GoUI = EnumUI.FriendHUD;

			//向API要求取得朋友列表 - 成功後再呼叫API要求取得邀請列表
			APIManager.Instance.Call( APIMethod.GET_USER_FRIEND_LIST, GetUserFriendListSuccess, 
				new object[] { PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
					PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) } );
		}

		//向API要求取得朋友列表 - 之後再要求取得邀請列表
		void GetUserFriendListSuccess(JSONObject data)
		{
			// The friend-list reply is not read here; it only starts the invite-list call, whose
			// reply reaches APISuccess while _GoUI is still FriendHUD.
			APIManager.Instance.Call( APIMethod.GET_USER_FRIEND_LIST_AGREE,
				APISuccess, 
				new object[] { PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
					PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) } );
		}

		public void CollectBookClick()
		{
			Debug.Log("CollectBookClick");
			_GoUI = EnumUI.CollectBookHUD;

			APIManager.Instance.Call( APIMethod.GET_USER_COLLECTION_BOOK,
				APISuccess, 
				new object[] { PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
					PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) } );
		}

		public void MailClick()
		{
			Debug.Log("MailClick");
			_GoUI = EnumUI.RewardHUD;

			APIManager.Instance.Call( APIMethod.GET_USER_REWARD_BOX_LIST,
				APISuccess, 
				new object[] { PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
					PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) } );
		}

		public void OptionClick()
		{
			Debug.Log("OptionClick");
			UIManager.Instance.ShowUI(EnumUI.OptionHUD, false);
		}

		public void MenuClick()
		{
			Debug.Log("MenuClick");
			UIManager.Instance.ShowUI(EnumUI.MenuHUD, false);
		}

		public void DrawCardClick()
		{
			Debug.Log("DrawCradClick");
			// Passes PrimaryHUD as the draw-card screen's argument.
			UIManager.Instance.ShowUI(EnumUI.DrawCardHUD, true, new object[] { EnumUI.PrimaryHUD } );
		}

		public void ItemClick()
		{
			Debug.Log("ItemClick");
			UIManager.Instance.ShowUI(EnumUI.ItemHUD, true);
		}

		public void StoreListClick()
		{
			Debug.Log("StoreListClick");
			UIManager.Instance.ShowUI(EnumUI.StoreListHUD, true);
		}

		public void PostClick()
		{
			Debug.Log("PostClick");
			UIManager.Instance.ShowUI(EnumUI.PostHUD, false);
		}

		public void QuestClick()
		{
			Debug.Log("QuestClick");
			UIManager.Instance.ShowUI(EnumUI.StageMapHUD, true);
		}

		/// <summary>
		/// Showing the experience panel also tells the cash panel to hide its buff tips.
		/// </summary>
		public void EnableViewExpData()
		{
			ViewExpData = true;
			TestView = 1;
			UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ShowBuffTips", false } );
		}

		public void DisableViewExpData()
		{
			ViewExpData = false;
			TestView = 0;
		}

		/// <summary>
		/// Reads through to the shared DatabaseManager.Instance.UserInfo on each access; nothing is
		/// stored in this context.
		/// </summary>
		public ContextUserInfo UserInfo
		{
			get 
			{
				return DatabaseManager.Instance.UserInfo;
			}
		}
		
		//------function------//

		public void GetUserFriendList()
		{
			// An empty success callback: these only refresh cached data when the main screen opens
			// (APIManager syncs a reply only for a callback), without opening a screen.
			APIManager.Instance.Call( APIMethod.GET_USER_FRIEND_LIST, (JSONObject data) => {}, 
				new object[] { PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
					PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) } );
		}

		public void GetUserInviteList()
		{
			// Uses the same pattern as GetUserFriendList, for the invite list.
			// ViewPrimaryHUD.Awake calls both.
			APIManager.Instance.Call( APIMethod.GET_USER_FRIEND_LIST_AGREE, (JSONObject data) => {}, 
				new object[] { PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
					PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) } );
		}

		void APISuccess(JSONObject data)
		{
			// Any other _GoUI value, None included, opens nothing. RewardHUD is opened with false,
			// unlike the other two.
			switch(_GoUI)
			{
				case EnumUI.FriendHUD:
					UIManager.Instance.ShowUI(EnumUI.FriendHUD, true);
				break;

				case EnumUI.CollectBookHUD:
					UIManager.Instance.ShowUI(EnumUI.CollectBookHUD, true);
				break;

				case EnumUI.RewardHUD:
					UIManager.Instance.ShowUI(EnumUI.RewardHUD, false);
				break;
			}
			// Reset so that a later reply with no pending target opens no screen.
			_GoUI = EnumUI.None;
		}
	}
}

/*
 * Drives the friends screen: bindable properties feed the view, and three tabs (friend list,
 * account search, pending invites) each fill the Backpack collection of FriendItem rows from
 * player data or a server reply. Row buttons store the chosen friend in FriendID and the request
 * kind in ApiType, then open an OK/Cancel box. The box's OK callback sends the matching API call.
 * Every reply returns to APISuccess, which reads ApiType to decide how to update local data,
 * counts and rows, so both fields must be set before the box is shown.
 */
using UnityEngine;
using EZData;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextFriendHUD : Context
	{
		/// <summary>
		/// Friend targeted by the pending confirmation; set by the row click handlers and read by
		/// the Define callbacks once OK is pressed.
		/// </summary>
		private int FriendID;
		private ViewFriendHUD View;
		private readonly Property<Texture2D> _privateBackgroundProperty = new Property<Texture2D>();
		private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();
		private readonly Collection<FriendItem> _privateBackpack = new Collection<FriendItem>(true);
		private readonly Property<int> _privateHUDFlagProperty = new Property<int>();
		private readonly Property<bool> _privateViewSearchPanelProperty = new Property<bool>(false);
		private readonly Property<string> _privateUserAccountProperty = new Property<string>();
		private readonly Property<string> _privateSearchAccountProperty = new Property<string>();
		private readonly Property<int> _privateInviteNumberProperty = new Property<int>();
		private readonly Property<int> _privateFriendNumberProperty = new Property<int>();
		/// <summary>
		/// Kind of request in flight, read by APISuccess: 0 search, 1 invite, 2 delete, 3 accept, 4
		/// decline. The initial -1 matches no case.
		/// </summary>
		private int ApiType = -1;
		/// <summary>
		/// Holds the list last used to fill Backpack from player data.
		/// </summary>
		public List<Friend> FriendList = new List<Friend>();
		
		/// <summary>
		/// Loads the background and atlas from asset bundles and seeds the account and counts from
		/// saved prefs and player data; rows are filled later by a tab click.
		/// </summary>
		public ContextFriendHUD(ViewFriendHUD view)
		{
			View = view;
			Background = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "ui_friend_bg_01", typeof(Texture2D)) as Texture2D;
			HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "FriendHUDAtlas", typeof(UIAtlas)) as UIAtlas;
			UserAccount = PlayerPrefs.GetString( PlayerPrefsMethod.USER_ACCOUNT);
			FriendNumber = DatabaseManager.playerData.FriendList.Count;
			InviteNumber = DatabaseManager.playerData.InviteList.Count;
		}
		
		public Property<Texture2D> BackgroundProperty
		{
			get { return _privateBackgroundProperty; }
		}
		
		public Texture2D Background
		{
			get { return BackgroundProperty.GetValue(); }
			set { BackgroundProperty.SetValue(value); }
		}
		
		public Property<UIAtlas> HUDAtlasProperty
		{
			get { return _privateHUDAtlasProperty; }
		}
		
		public UIAtlas HUDAtlas
		{
			get { return HUDAtlasProperty.GetValue(); }
			set { HUDAtlasProperty.SetValue(value); }
		}
		
		public Collection<FriendItem> Backpack
		{
			get { return _privateBackpack; }
		}
		
		public Property<int> HUDFlagProperty
		{
			get { return _privateHUDFlagProperty; }
		}
		
		/// <summary>
		/// Current tab: 0 friend list, 1 search, 2 invites. The setter stores the value and then
		/// logs a screen name through GameOperator.GAv3; other values are stored without logging.
		/// </summary>
		public int HUDFlag
		{
			get { return HUDFlagProperty.GetValue(); }
			set 
			{
				HUDFlagProperty.SetValue(value);
				switch(value)
				{
				case 0:
					GameOperator.GAv3.LogScreen("friend_list");
					Debug.Log("GA Screen:" + "friend_list");
					break;
				case 1:
					GameOperator.GAv3.LogScreen("friend_search");
					Debug.Log("GA Screen:" + "friend_search");
					break;
				case 2:
					GameOperator.GAv3.LogScreen("friend_apply");
					Debug.Log("GA Screen:" + "friend_apply");
					break;
				}
			}
		}
		
		public Property<bool> ViewSearchPanelProperty
		{
			get { return _privateViewSearchPanelProperty; }
		}
		
		public bool ViewSearchPanel
		{
			get { return ViewSearchPanelProperty.GetValue(); }
			set { ViewSearchPanelProperty.SetValue(value); }
		}
		
		public Property<string> UserAccountProperty
		{
			get { return _privateUserAccountProperty; }
		}
		
		public string UserAccount
		{
			get { return UserAccountProperty.GetValue(); }
			set { UserAccountProperty.SetValue(value); }
		}
		
		public Property<string> SearchAccountProperty
		{
			get { return _privateSearchAccountProperty; }
		}
		
		public string SearchAccount
		{
			get { return SearchAccountProperty.GetValue(); }
			set { SearchAccountProperty.SetValue(value); }
		}
		
		public Property<int> InviteNumberProperty
		{
			get { return _privateInviteNumberProperty; }
		}
		
		public int InviteNumber
		{
			get { return InviteNumberProperty.GetValue(); }
			set { InviteNumberProperty.SetValue(value); }
		}
		
		public Property<int> FriendNumberProperty
		{
			get { return _privateFriendNumberProperty; }
		}
		
		public int FriendNumber
		{
			get { return FriendNumberProperty.GetValue(); }
			set { FriendNumberProperty.SetValue(value); }
		}
		
		/// <summary>
		/// Back is ignored while a message box is open or when another UI is current. On the search
		/// tab with a result showing (search panel hidden), it returns to an empty search box;
		/// otherwise it goes to the primary HUD.
		/// </summary>
		public void ReturnClick()
		{
			Debug.Log("ReturnClick");
			if(MsgManager.Instance.NotMsgBox == false)
				return;
			if(UIManager.Instance._NowUseUI != EnumUI.FriendHUD)
				return;
			if(HUDFlag == 1 && ViewSearchPanel == false)
			{
				Backpack.Clear();
				ViewSearchPanel = true;
				SearchAccount = string.Empty;
			}
			else
				UIManager.Instance.ShowUI(EnumUI.PrimaryHUD, true);
		}

		/// <summary>
		/// Turns a last-online timestamp into localized "time ago" text, estimating now as the
		/// stored login time plus real seconds since the stored startup mark. Example: a gap of 2
		/// days 5 hours gives Friends_12 with 2; 3 hours 10 minutes gives Friends_13 with 3; 20
		/// minutes gives Friends_14 with 20; under a minute gives Friends_15 with 1.
		/// </summary>
		public string ReturnLastTime(string S)
		{
			string str = string.Empty;
			DateTime now_time = DatabaseManager.playerData.user_last_login_time.AddSeconds(Time.realtimeSinceStartup - DatabaseManager.lastRealtimeSinceStartup);
			// DateTime.Parse throws FormatException if the string is not a date.
			DateTime friend_time = DateTime.Parse(S);
			TimeSpan result = now_time.Subtract(friend_time);
			// Gaps of a year or more are capped at 365 days.
			if(result.Days >= 365)
			{
				str = string.Format(Localization.Get("Friends_12"), 365);
			}
			else if(result.Days < 365 && result.Days > 0)
			{
				str = string.Format(Localization.Get("Friends_12"), Mathf.Floor((float)result.TotalDays));
			}
			else if(result.Days < 1 && result.Hours > 0)
			{
				str = string.Format(Localization.Get("Friends_13"), Mathf.Floor((float)result.TotalHours));
			}
			else if(result.Hours < 1 && result.Minutes > 0)
			{
				str = string.Format(Localization.Get("Friends_14"), Mathf.Floor((float)result.TotalMinutes));
			}
			else
			{
				str = string.Format(Localization.Get("Friends_15"), 1);
			}

			return str;
		}

		/// <summary>
		/// Appends one row per friend and never clears, so callers clear Backpack first for a fresh
		/// list. ButtonType picks the row buttons: 0 accept/decline, 1 invite, 2 delete.
		/// </summary>
		private void UpdateBackpack(List<Friend> list, int ButtonType)
		{		
			for (int i = 0; i < list.Count; i++)
			{
				int PetID = list[i].PetID;
				// Pet name, art, kind and rarity come from the pet table, keyed by the friend's
				// lead pet ID.
				PetData petData = DataTableManager.GetPetData((ushort)PetID);
				FriendItem item = new FriendItem();
				item.HUDAtlas = HUDAtlas;
				item.FriendID = list[i].FriendID;
				item.FriendName = list[i].FriendName;
				item.FriendLV = list[i].FriendLevel;
				item.PetName = DataTableManager.GetString(petData.PetNAME);
				item.PetTextureName = petData.PetTextureName;
				item.PetLV = list[i].PetLevel;
				item.PetKind = petData.PetKind;
				item.PetRare = petData.PetRare;
				// A pet with no leader skill shows string 2153 and no description.
				if(petData.LeaderSkill == 0)
				{
					item.PetAbilityName = DataTableManager.GetString(2153);
					item.PetAbilityInfo = string.Empty;
				}
				else
				{
					Skill Skill = DataTableManager.GetSkillData(petData.LeaderSkill);
					if(Skill != null)
					{
						item.PetAbilityName = DataTableManager.GetString(Skill.SkillName);
						item.PetAbilityInfo = DataTableManager.GetString(Skill.SkillInfo);
					}
				}
				// Rarity above 3 uses the high frame set; both sets are indexed by PetKind.
				if(item.PetRare > 3)
				{
					item.PetFrame = SpriteNameConst.ElementsFrameHigh[item.PetKind];
					item.PetFrameBG = SpriteNameConst.ElementsFrameHighBack[item.PetKind];
				}
				else
				{
					item.PetFrame = SpriteNameConst.ElementsFrameLow[item.PetKind];
					item.PetFrameBG = SpriteNameConst.ElementsFrameLowBack[item.PetKind];
				}
				if(ButtonType == 2)
					item.PetBG = "ui_pic_book";
				else
					item.PetBG = "ui_pic_book2";
				item.LastLoginTime = ReturnLastTime(list[i].LastOnlineTime);
				item.ButtonType = ButtonType;
				// Each handler receives its row back, which is how the click handlers learn the
				// FriendID.
				switch(ButtonType)
				{
				case 0:
					item._AgreeClick += AgreeClick;
					item._DisagreeClick += DisagreeClick;
					break;
				case 1:
					item._InviteClick += InviteFriendClick;
					break;
				case 2:
					item._DeleteClick += DelectFriendClick;
					break;
				}
				Backpack.Add(item);
			}
		}
		
		public void FriendListClick()
		{
			Debug.Log("FriendListClick");
			Backpack.Clear();
			ViewSearchPanel = false;
			HUDFlag = 0;
			FriendList = DatabaseManager.playerData.GetFriendList();
			UpdateBackpack(FriendList, 2);
		}
		
		/// <summary>
		/// The search tab opens with no rows and an empty input; rows appear only after a search
		/// reply.
		/// </summary>
		public void IDSearchClick()
		{
			Debug.Log("IDSearchClick");
			Backpack.Clear();
			ViewSearchPanel = true;
			SearchAccount = string.Empty;
			HUDFlag = 1;
		}
		
		public void InviteListClick()
		{
			Debug.Log("InviteListClick");
			Backpack.Clear();
			ViewSearchPanel = false;
			HUDFlag = 2;
			FriendList = DatabaseManager.playerData.GetInviteList();
			UpdateBackpack(FriendList, 0);
		}
		
		/// <summary>
		/// Accounts shorter than 10 characters get message 5010 and no request. Otherwise ApiType 0
		/// marks the reply as a search result, the lookup is sent with the saved user ID and auth
		/// key, and the input panel is hidden so the result row can show.
		/// </summary>
		public void SearchClick()
		{
			Debug.Log("SearchClick");
			ApiType = 0;
			if(SearchAccount.Length < 10)
				MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = DataTableManager.GetString(5010) });
			else
			{
				APIManager.Instance.Call(APIMethod.SEARCH_USER_FRIEND_LIST, APISuccess, 
				                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
				                         SearchAccount,
				                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) );
				ViewSearchPanel = false;
			}
		}

		/// <summary>
		/// Someone already a friend gets message 5008 and nothing is sent. Otherwise the target and
		/// ApiType 1 are stored and OK sends the add request.
		/// </summary>
		private void InviteFriendClick(FriendItem item)
		{
			Debug.Log("InviteFriendClick");
			if(DatabaseManager.playerData.IsFriend(item.FriendID) == true)
			{
				MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = DataTableManager.GetString(5008) });
			}
			else
			{
				ApiType = 1;
				FriendID = item.FriendID;
				MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = DataTableManager.GetString(5007), Type = (int)MsgBoxData.TYPE.OKCANCEL, ButtonDefine = DefineInviteFriend });
			}
		}

		/// <summary>
		/// Stores the target and ApiType 2; OK runs DefineDelectFriend.
		/// </summary>
		private void DelectFriendClick(FriendItem item)
		{
			Debug.Log("DelectFriendClick");
			ApiType = 2;
			FriendID = item.FriendID;
			MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = DataTableManager.GetString(5005), Type = (int)MsgBoxData.TYPE.OKCANCEL, ButtonDefine = DefineDelectFriend });
		}

		/// <summary>
		/// ApiType 3 for accept and 4 for decline below; OK runs DefineAgree or DefineDisagree.
		/// </summary>
		private void AgreeClick(FriendItem item)
		{
			Debug.Log("AgreeClick");
			ApiType = 3;
			FriendID = item.FriendID;
			MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = DataTableManager.GetString(5007), Type = (int)MsgBoxData.TYPE.OKCANCEL, ButtonDefine = DefineAgree });
		}
		
		private void DisagreeClick(FriendItem item)
		{
			Debug.Log("DisAgreeClick");
			ApiType = 4;
			FriendID = item.FriendID;
			MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = DataTableManager.GetString(5032), Type = (int)MsgBoxData.TYPE.OKCANCEL, ButtonDefine = DefineDisagree });
		}

		/// <summary>
		/// Each Define method runs from a confirm box's OK and sends the FriendID stored when that
		/// box opened.
		/// </summary>
		private void DefineAgree()
		{
			APIManager.Instance.Call(APIMethod.AGREE_USER_FRIEND_LIST, APISuccess, 
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
			                         FriendID,
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) );
		}

		private void DefineDisagree()
		{
			APIManager.Instance.Call(APIMethod.DISAGREE_USER_FRIEND_LIST, APISuccess, 
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
			                         FriendID,
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) );
		}
		
		private void DefineInviteFriend()
		{
			APIManager.Instance.Call(APIMethod.ADD_USER_FRIEND_LIST, APISuccess, 
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
			                         FriendID,
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) );
		}
		
		private void DefineDelectFriend()
		{
			APIManager.Instance.Call(APIMethod.DISAGREE_USER_FRIEND_LIST, APISuccess, 
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
			                         FriendID,
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) );
		}

		/// <summary>
		/// Dispatches on ApiType, so the reply is handled as whichever request kind was last
		/// stored.
		/// </summary>
		private void APISuccess(JSONObject data)
		{
			switch(ApiType)
			{
			// A search reply carries one user object under friend_list; it becomes a single row
			// with an invite button.
			case 0:
				JSONObject json = data.GetField("friend_list");
				List<Friend> list = new List<Friend>();
				Friend item = new Friend();
				item.FriendID = APIMethod.JSONReturnInt(json.GetField("friend_user_id"));
				// Regex.Unescape turns escape sequences in the name into characters.
				item.FriendName = Regex.Unescape(APIMethod.JSONReturnString(json.GetField("friend_user_name")));
				item.FriendLevel = APIMethod.JSONReturnInt(json.GetField("friend_user_level"));
				item.LastOnlineTime = APIMethod.JSONReturnString(json.GetField("friend_last_login_time"));
				item.PetID = APIMethod.JSONReturnInt(json.GetField("friend_master_pet_id"));
				item.PetLevel = APIMethod.JSONReturnInt(json.GetField("friend_master_level"));
				list.Add(item);
				UpdateBackpack(list, 1);
				break;
			// Invite sent: back to an empty search box.
			case 1:
				Backpack.Clear();
				ViewSearchPanel = true;
				SearchAccount = string.Empty;
				break;
			// Deletion confirmed: drop the friend locally, rebuild the list, refresh the count and
			// show message 5040.
			case 2:
				Backpack.Clear();
				DatabaseManager.playerData.DelFriend(FriendID);
				FriendList = DatabaseManager.playerData.GetFriendList();
				UpdateBackpack(FriendList, 2);
				FriendNumber = DatabaseManager.playerData.FriendList.Count;
				MsgManager.Instance.ShowMsgBox(new MsgBoxData{ Text = DataTableManager.GetString(5040) });
				break;
			// Accept and decline update locally the same way: remove the invite, rebuild the
			// invite tab and reread both counts from player data.
			case 3:
				Backpack.Clear();
				DatabaseManager.playerData.DelInvite(FriendID);
				FriendList = DatabaseManager.playerData.GetInviteList();
				UpdateBackpack(FriendList, 0);
				FriendNumber = DatabaseManager.playerData.FriendList.Count;
				InviteNumber = DatabaseManager.playerData.InviteList.Count;
				break;
			case 4:
				Backpack.Clear();
				DatabaseManager.playerData.DelInvite(FriendID);
				FriendList = DatabaseManager.playerData.GetInviteList();
				UpdateBackpack(FriendList, 0);
				FriendNumber = DatabaseManager.playerData.FriendList.Count;
				InviteNumber = DatabaseManager.playerData.InviteList.Count;
				break;
			}
		}
	}
}

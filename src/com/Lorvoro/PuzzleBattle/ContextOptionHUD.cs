/*
 * Holds the bindable state of the options screen and handles its buttons. The constructor seeds
 * the music and sound toggles from PlayerPrefs, and the account, name and diamond counts from
 * DatabaseManager.playerData. ViewOptionHUD then sets ViewTitle and HUDFlag to choose which panel
 * shows. The audio buttons change the category volume and save the choice, and the FAQ button
 * opens a browser URL built from account and device data. The nickname edit is a small state
 * machine over ViewInputName: ModifyClick, then a confirm box whose OK path calls the
 * SET_USER_NAME API and whose Cancel path restores the old name.
 */
using UnityEngine;
using System;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextOptionHUD : Context  
	{
		private ViewOptionHUD View;
		private readonly Property<bool> _privateMusicOnOffProperty = new Property<bool>();

		private readonly Property<bool> _privateSoundOnOffProperty = new Property<bool>();

		/// <summary>
		/// ViewOptionHUD.SetViewData sets this to 0, 1, 2 or 3 for the UserInfo, Inherit, FAQ and
		/// DiamondInfo flags respectively.
		/// </summary>
		private readonly Property<int> _privateHUDFlagProperty = new Property<int>();

		private readonly Property<string> _privateUserAccountProperty = new Property<string>();

		private readonly Property<string> _privateUserNameProperty = new Property<string>();

		private readonly Property<string> _privateUserPasswordProperty = new Property<string>();

		private readonly Property<string> _privateNPwdProperty = new Property<string>();

		private readonly Property<string> _privateCPwdProperty = new Property<string>();

		private readonly Property<string> _privateViewTitleProperty = new Property<string>();

		private readonly Property<int> _privateDiamondProperty = new Property<int>();

		private readonly Property<int> _privatediamond_freeProperty = new Property<int>();

		/// <summary>
		/// True while the nickname input is in edit mode. The first press of ModifyClick turns it
		/// on. CancelModify, APISucces and a ModifyClick with an unchanged name turn it off.
		/// </summary>
		private readonly Property<bool> _privateViewInputNameProperty = new Property<bool>();

		/// <summary>
		/// Holds the nickname text being edited. ModifyClick compares it against UserName to decide
		/// whether a rename is needed.
		/// </summary>
		private readonly Property<string> _privateInputNameProperty = new Property<string>();
		/// <summary>
		/// Modelä¸­MusicOnOffçš„Property
		/// </summary>
		public Property<bool> MusicOnOffProperty
		{
			get
			{
				return this._privateMusicOnOffProperty;
			}
		}
		/// <summary>
		/// MusicOnOffçš„Data
		/// </summary>
		public bool MusicOnOff
		{
			get
			{
				return this.MusicOnOffProperty.GetValue();
			}
			set
			{
				this.MusicOnOffProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­SoundOnOffçš„Property
		/// </summary>
		public Property<bool> SoundOnOffProperty
		{
			get
			{
				return this._privateSoundOnOffProperty;
			}
		}
		/// <summary>
		/// SoundOnOffçš„Data
		/// </summary>
		public bool SoundOnOff
		{
			get
			{
				return this.SoundOnOffProperty.GetValue();
			}
			set
			{
				this.SoundOnOffProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­HUDFlagçš„Property
		/// </summary>
		public Property<int> HUDFlagProperty
		{
			get
			{
				return this._privateHUDFlagProperty;
			}
		}
		/// <summary>
		/// HUDFlagçš„Data
		/// </summary>
		public int HUDFlag
		{
			get
			{
				return this.HUDFlagProperty.GetValue();
			}
			set
			{
				this.HUDFlagProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­UserAccountçš„Property
		/// </summary>
		public Property<string> UserAccountProperty
		{
			get
			{
				return this._privateUserAccountProperty;
			}
		}
		/// <summary>
		/// UserAccountçš„Data
		/// </summary>
		public string UserAccount
		{
			get
			{
				return this.UserAccountProperty.GetValue();
			}
			set
			{
				this.UserAccountProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­UserNameçš„Property
		/// </summary>
		public Property<string> UserNameProperty
		{
			get
			{
				return this._privateUserNameProperty;
			}
		}
		/// <summary>
		/// UserNameçš„Data
		/// </summary>
		public string UserName
		{
			get
			{
				return this.UserNameProperty.GetValue();
			}
			set
			{
				this.UserNameProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­UserPasswordçš„Property
		/// </summary>
		public Property<string> UserPasswordProperty
		{
			get
			{
				return this._privateUserPasswordProperty;
			}
		}
		/// <summary>
		/// UserPasswordçš„Data
		/// </summary>
		public string UserPassword
		{
			get
			{
				return this.UserPasswordProperty.GetValue();
			}
			set
			{
				this.UserPasswordProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­NPwdçš„Property
		/// </summary>
		public Property<string> NPwdProperty
		{
			get
			{
				return this._privateNPwdProperty;
			}
		}
		/// <summary>
		/// NPwdçš„Data
		/// </summary>
		public string NPwd
		{
			get
			{
				return this.NPwdProperty.GetValue();
			}
			set
			{
				this.NPwdProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­CPwdçš„Property
		/// </summary>
		public Property<string> CPwdProperty
		{
			get
			{
				return this._privateCPwdProperty;
			}
		}
		/// <summary>
		/// CPwdçš„Data
		/// </summary>
		public string CPwd
		{
			get
			{
				return this.CPwdProperty.GetValue();
			}
			set
			{
				this.CPwdProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­ViewTitleçš„Property
		/// </summary>
		public Property<string> ViewTitleProperty
		{
			get
			{
				return this._privateViewTitleProperty;
			}
		}
		/// <summary>
		/// ViewTitleçš„Data
		/// </summary>
		public string ViewTitle
		{
			get
			{
				return this._privateViewTitleProperty.GetValue();
			}
			set
			{
				this._privateViewTitleProperty.SetValue(value);
			}
		}

		/// <summary>
		/// Modelä¸­Diamondçš„Property
		/// </summary>
		public Property<int> diamondProperty
		{
			get
			{
				return this._privateDiamondProperty;
			}
		}
		/// <summary>
		/// Diamondçš„Data
		/// </summary>
		public int diamond
		{
			get
			{
				return this.diamondProperty.GetValue();
			}
			set
			{
				this.diamondProperty.SetValue(value);
			}
		}

		/// <summary>
		/// Modelä¸­diamond_freeçš„Property
		/// </summary>
		public Property<int> diamond_freeProperty
		{
			get
			{
				return this._privatediamond_freeProperty;
			}
		}
		/// <summary>
		/// diamond_freeçš„Data
		/// </summary>
		public int diamond_free
		{
			get
			{
				return this.diamond_freeProperty.GetValue();
			}
			set
			{
				this.diamond_freeProperty.SetValue(value);
			}
		}

		/// <summary>
		/// Modelä¸­ViewInputNameçš„Property
		/// </summary>
		public Property<bool> ViewInputNameProperty
		{
			get
			{
				return this._privateViewInputNameProperty;
			}
		}
		/// <summary>
		/// ViewInputNameçš„Data
		/// </summary>
		public bool ViewInputName
		{
			get
			{
				return this._privateViewInputNameProperty.GetValue();
			}
			set
			{
				this._privateViewInputNameProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Modelä¸­InputNameçš„Property
		/// </summary>
		public Property<string> InputNameProperty
		{
			get
			{
				return this._privateInputNameProperty;
			}
		}
		/// <summary>
		/// InputNameçš„Data
		/// </summary>
		public string InputName
		{
			get
			{
				return this._privateInputNameProperty.GetValue();
			}
			set
			{
				this._privateInputNameProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Constructorå»ºæ§‹å­ï¼Œä¹Ÿå°±æ˜¯ç›®å‰ScriptéŠæˆ²ç‰©ä»¶çš„åˆå§‹åŒ–æº–å‚™ï¼Œç›®å‰èª¿æ•´Dataçš„åˆå§‹å€¼
		/// </summary>
		public ContextOptionHUD(ViewOptionHUD view)
		{
			View = view;

			// Unity's GetFloat returns 0 for a missing key, so a fresh install starts with music
			// off. Any stored value other than exactly 1 also counts as off. The click handlers
			// below only ever write 1 or 0.
			if(PlayerPrefs.GetFloat(PlayerPrefsMethod.MUSIC) == 1)
			{
				MusicOnOff = true;
			}
			else
			{
				MusicOnOff = false;
			}
			if(PlayerPrefs.GetFloat(PlayerPrefsMethod.SOUND) == 1)
			{
				SoundOnOff = true;
			}
			else
			{
				SoundOnOff = false;
			}
			UserAccount = PlayerPrefs.GetString(PlayerPrefsMethod.USER_ACCOUNT);
			UserPassword = PlayerPrefs.GetString(PlayerPrefsMethod.USER_PASSWORD);
			// The name and diamond counts are read once at construction. APISucces reads UserName
			// again after a rename.
			UserName = DatabaseManager.playerData.user_name;
			diamond = DatabaseManager.playerData.user_diamond;
			diamond_free = DatabaseManager.playerData.user_diamond_free;
		}

		public void CloseClick()
		{
			Debug.Log("CloseClick");
			// Unlike the menu's close, only an open message box blocks this close. Webviews and
			// other popups do not.
			if(!MsgManager.Instance.NotMsgBox)
			{
				return;
			}
		
			if(UIManager.Instance._NowUseUI != EnumUI.OptionHUD)
			{
				return;
			}
			
			UIManager.Instance.DestroyUI(EnumUI.OptionHUD);
			// Marks the menu as current again. ContextMenuHUD.CloseClick requires this before it
			// will close the menu.
			UIManager.Instance._NowUseUI = EnumUI.MenuHUD;
		}

		public void MusicOnClick()
		{
			Debug.Log("MusicOnClick");
			// The volume is applied immediately, and the 1 or 0 is saved so the constructor
			// restores the same toggle next time. The three handlers below follow the same
			// pattern.
			AudioController.SetCategoryVolume(PlayerPrefsMethod.MUSIC, 1f); 
			
			PlayerPrefs.SetFloat(PlayerPrefsMethod.MUSIC, 1);
		}
		
		public void MusicOffClick()
		{
			Debug.Log("MusicOffClick");
			AudioController.SetCategoryVolume(PlayerPrefsMethod.MUSIC, 0f); 
			
			PlayerPrefs.SetFloat(PlayerPrefsMethod.MUSIC, 0);
		}
		
		public void SoundOnClick()
		{
			Debug.Log("SoundOnClick");
			AudioController.SetCategoryVolume(PlayerPrefsMethod.SOUND, 1f);
			
			PlayerPrefs.SetFloat(PlayerPrefsMethod.SOUND, 1);
		}
		
		public void SoundOffClick()
		{
			Debug.Log("SoundOffClick");
			AudioController.SetCategoryVolume(PlayerPrefsMethod.SOUND, 0f);
			
			PlayerPrefs.SetFloat(PlayerPrefsMethod.SOUND, 0);
		}
		public void OnUpdateNickNameClick()
		{
			Debug.Log("OnUpdateNickNameClick");
		}
		public void OnOpenFAQURLClick()
		{
			Debug.Log("OnOpenFAQURLClick");
			// The query values are the stored account, the user name, the device model and the
			// config's game version, filling {0} to {3} in that order.
			string Url = string.Format("http://faq.example/category/show/681?biz_user_no={0}&biz_user_name={1}&biz_terminal_info={2}&biz_app_version={3}"
			                           ,PlayerPrefs.GetString(PlayerPrefsMethod.USER_ACCOUNT)
			                           ,DatabaseManager.playerData.user_name
			                           ,SystemInfo.deviceModel
			                           ,ConfigControllerSingleton.instance.GetConfigData<ConfigDef>("config").game.version);
			
			Url = Url.Trim();
			
			Application.OpenURL(Url);
		}

		public void ModifyClick()
		{
			Debug.Log("ModifyClick");

			// A press while already editing: an unchanged name just leaves edit mode, while a
			// changed name asks for confirmation.
			if(ViewInputName)
			{
				if(InputName != UserName)
				{
					if(View != null)
					{
						// Deselecting the input before the dialog opens takes focus off the field
						// while the confirm box is up.
						View.input.isSelected = false;
					}

					// OK runs DefineModify and Cancel runs CancelModify. ViewInputName stays true
					// until CancelModify or the success callback clears it.
					MsgManager.Instance.ShowMsgBox(new MsgBoxData()
					                               {
						Text = DataTableManager.GetString(5079),
						Type = (int)MsgBoxData.TYPE.OKCANCEL,
						ButtonDefine = DefineModify,
						ButtonCancel = CancelModify,
					});


				}
				else
				{
					ViewInputName = false;
				}
			}
			else
			{
				// The first press selects the field, prefills it with the current name and shows
				// the input.
				if(View != null)
				{
					View.input.isSelected = true;
				}
				InputName = UserName;
				ViewInputName = true;
			}

		}
		void DefineModify()
		{
			Debug.Log("DefineModify");

			// Sends the stored user ID, the auth key and the edited name, with APISucces as the
			// callback.
			APIManager.Instance.Call(APIMethod.SET_USER_NAME, APISucces, 
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), 
			                         PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
			                         InputName
			                         );
		}
		void CancelModify()
		{
			Debug.Log("CancelModify");
			// Puts the saved name back into the edit text and leaves edit mode.
			InputName = UserName;
			ViewInputName = false;
		}

		void APISucces(JSONObject data)
		{
			// The displayed name is taken from playerData, not from InputName.
			UserName = DatabaseManager.playerData.user_name;
			
			ViewInputName = false;
			
			MsgManager.Instance.ShowMsgBox(new MsgBoxData()
			                               {
				Text = DataTableManager.GetString(5056),
			});
		}
	}
}

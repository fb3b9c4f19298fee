/*
 * Backs the menu HUD with EZData properties and routes its buttons to other screens. The
 * constructor loads the menu atlas and font from asset bundles into bindable properties. The
 * option entries open OptionHUD with a string flag, and the legal entries open a webview through
 * MsgManager. CloseClick destroys the menu only when no message box, webview or other popup is
 * showing and the menu is the current UI.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextMenuHUD : Context  
	{
		private ViewMenuHUD View;
		private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();

		private readonly Property<UIFont> _privateHUDFontProperty = new Property<UIFont>();
		/// <summary>
		/// Modelä¸­HUDAtlasçš„Property
		/// </summary>
		public Property<UIAtlas> HUDAtlasProperty
		{
			get
			{
				return this._privateHUDAtlasProperty;
			}
		}
		/// <summary>
		/// HUDAtlasçš„Data
		/// </summary>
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
		/// Modelä¸­HUDFontçš„Property
		/// </summary>
		public Property<UIFont> HUDFontProperty
		{
			get
			{
				return this._privateHUDFontProperty;
			}
		}
		/// <summary>
		/// HUDFontçš„Data
		/// </summary>
		public UIFont HUDFont
		{
			get
			{
				return this.HUDFontProperty.GetValue();
			}
			set
			{
				this.HUDFontProperty.SetValue(value);
			}
		}
		/// <summary>
		/// Constructorå»ºæ§‹å­ï¼Œä¹Ÿå°±æ˜¯ç›®å‰ScriptéŠæˆ²ç‰©ä»¶çš„åˆå§‹åŒ–æº–å‚™ï¼Œç›®å‰èª¿æ•´Dataçš„åˆå§‹å€¼
		/// </summary>
		public ContextMenuHUD(ViewMenuHUD view)
		{
			View = view;
			// Because of the `as` cast, a loaded asset that is not a UIAtlas becomes null instead
			// of throwing. The font line below works the same way.
			HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "MenuHUDAtlas", typeof(UIAtlas)) as UIAtlas;
			HUDFont = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_font", "PontaFont32", typeof(UIFont)) as UIFont;
		}

		public void CloseClick()
		{
			Debug.Log("CloseClick");
			// Each guard ignores the close while a popup is up or while another screen is current,
			// so a click made behind a popup cannot tear down the menu.
			if(!MsgManager.Instance.NotMsgBox)
			{
				return;
			}

			if(!MsgManager.Instance.NotWebView)
			{
				return;
			}
			
			if(!MsgManager.Instance.NotPontaMsg)
			{
				return;
			}

			if(UIManager.Instance._NowUseUI != EnumUI.MenuHUD)
			{
				return;
			}

			UIManager.Instance.DestroyUI(EnumUI.MenuHUD);
		}
		public void OnUserInfoClick()
		{
			Debug.Log("OnUserInfoClick");
			// The string matches a case in ViewOptionHUD.SetViewData, which picks the title and
			// HUDFlag for the panel. The other option handlers pass Inherit, FAQ and DiamondInfo
			// in the same way.
			UIManager.Instance.ShowUI(EnumUI.OptionHUD, false, "UserInfo");
		}
		public void OnAwardClick()
		{
			Debug.Log("OnAwardClick");
			UIManager.Instance.ShowUI(EnumUI.OptionHUD, false, "DiamondInfo");
		}
		public void OnInheritClick()
		{
			Debug.Log("OnInheritClick");
			UIManager.Instance.ShowUI(EnumUI.OptionHUD, false, "Inherit");
		}
		public void OnFAQClick()
		{
			Debug.Log("OnFAQClick");
			UIManager.Instance.ShowUI(EnumUI.OptionHUD, false, "FAQ");
		}
		public void OnTermsofServiceClick()
		{
			Debug.Log("OnTermsofServiceClick");
			MsgManager.Instance.ShowWebview(new WebviewObject()
			{
				webviewEnum = WebviewEnum.TermsofService,
			});
		}
		public void OnPrivacyPolicyClick()
		{
			Debug.Log("OnPrivacyPolicyClick");
			MsgManager.Instance.ShowWebview(new WebviewObject()
			{
				webviewEnum = WebviewEnum.PrivacyPolicy,
			});
		}
		public void OnPontaClick()
		{
			Debug.Log ("OnPontaClick");

			//check if has account, need login or not
			if(PlayerPrefs.HasKey(PlayerPrefsMethod.USER_PONTA_ID))
			{
				UIManager.Instance.ShowUI (EnumUI.PontaInfoHUD, false, "LastUI", UIManager.Instance._NowUseUI);
			}
			else
			{
				UIManager.Instance.ShowUI (EnumUI.PontaLoginHUD, false, "LastUI", UIManager.Instance._NowUseUI);
			}
		}
	}
}

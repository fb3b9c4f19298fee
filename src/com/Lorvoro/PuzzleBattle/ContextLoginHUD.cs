/*
 * Holds the bindable state and button handlers of the login screen; ViewLoginHUD creates it and
 * passes it to SetContext. HUDFlag is the step marker that the handlers set to -1, 1, 2, 3 or 4
 * and test, moving through terms of service, registration, account inheritance and ID entry.
 * Server calls go through APIManager with a success callback, and each reply leads to a message
 * box, another step or loading MainScene. Account, password, user id and other player data are
 * read from, and reset in, PlayerPrefs.
 */
using System;
using UnityEngine;
using EZData;
using LitJson;
using System.Collections.Generic;

using com.Lorvoro.Ponta;
using com.Lorvoro.Ponta.GNP;

namespace com.Lorvoro.PuzzleBattle
{
	public class ContextLoginHUD : EZData.Context
	{
		private ViewLoginHUD View;


		/// <summary>
		/// These readonly Property objects are created once and only their values change, so a
		/// reference to any of them stays valid for the life of the context.
		/// </summary>
		private readonly EZData.Property<UnityEngine.Texture2D>	_privateBackgroundProperty = new EZData.Property<UnityEngine.Texture2D>();
		private readonly EZData.Property<string>	_privateUserNameProperty = new EZData.Property<string>(); 
		/// <summary>
		/// They start empty, not null, because InheritClick reads their Length directly.
		/// </summary>
		private readonly EZData.Property<string>	_privateUserAccountProperty = new EZData.Property<string>(string.Empty);  
		private readonly EZData.Property<string>	_privateUserPasswordProperty = new EZData.Property<string>(string.Empty);  
		/// <summary>
		/// -1 is the starting step; ViewLoginHUD.Update later sets it to 0 or opens the terms of
		/// service once the data tables have loaded.
		/// </summary>
		private readonly EZData.Property<int>	_privateHUDFlagProperty = new EZData.Property<int>(-1);
		private readonly EZData.Property<string>	_privateBundleVersionProperty = new EZData.Property<string>();  
		
		private readonly EZData.Property<UIAtlas>	_privateLoginHUDAtlasProperty = new EZData.Property<UIAtlas>();
		private readonly EZData.Property<UIAtlas>	_privateHUDAtlasProperty = new EZData.Property<UIAtlas>();
		private readonly EZData.Property<UIFont>	_privateHUDFontProperty = new EZData.Property<UIFont>();
		private readonly EZData.Property<UIFont>	_privateHUDFontNumberProperty = new EZData.Property<UIFont>();
		
		private readonly EZData.Property<bool>	_privateerrorProperty = new EZData.Property<bool>(false);
		
		private readonly EZData.Property<string>	_privatePontaIdProperty = new EZData.Property<string>();
		private readonly EZData.Property<string>	_privatePontaPointProperty = new EZData.Property<string>();
		
		
		public ContextLoginHUD(ViewLoginHUD view)
		{	
			this.View = view;
			
			// The version text and the background, atlas and font assets are filled up front; the
			// as casts turn a result of the wrong type into null.
			BundleVersion = ConfigControllerSingleton.instance.GetConfigData<ConfigDef>("config").game.version;
			Background = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "login_bg_01", typeof(Texture2D)) 
				as Texture2D; 

			LoginHUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "LoginHUDAtlas", typeof(UIAtlas)) 
				as UIAtlas;
			HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "PontaHUDAtlas", typeof(UIAtlas))
				as UIAtlas;
			HUDFont = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_font", "PontaFont32", typeof(UIFont)) 
				as UIFont;
			HUDFontNumber = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_font", "PontaFontNumber120", typeof(UIFont))
				as UIFont;

		}
		
		
		/// <summary>
		/// Each member pair follows one pattern: XProperty returns the Property object, and X reads
		/// or writes its value through GetValue and SetValue.
		/// </summary>
		public Property<UnityEngine.Texture2D> BackgroundProperty
		{
			get
			{
				return this._privateBackgroundProperty;
			}
		}
		
		public UnityEngine.Texture2D Background
		{
			get
			{
				return this.BackgroundProperty.GetValue();
			}
			set
			{
				this.BackgroundProperty.SetValue(value);
			}
		}  
		
		public Property<string> UserNameProperty
		{
			get
			{
				return this._privateUserNameProperty;
			}
		}
		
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

		public Property<string> UserAccountProperty
		{
			get
			{
				return this._privateUserAccountProperty;
			}
		}
		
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
		
		public Property<string> UserPasswordProperty
		{
			get
			{
				return this._privateUserPasswordProperty;
			}
		}
		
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
		
		public Property<int> HUDFlagProperty
		{
			get
			{
				return this._privateHUDFlagProperty;
			}
		}
		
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
		
		public Property<string> BundleVersionProperty
		{
			get
			{
				return this._privateBundleVersionProperty;
			}
		}
		
		public string BundleVersion
		{
			get
			{
				return this.BundleVersionProperty.GetValue();
			}
			set
			{
				this.BundleVersionProperty.SetValue(value);
			}
		}   
		
		public Property<UIAtlas> LoginHUDAtlasProperty
		{
			get
			{
				return this._privateLoginHUDAtlasProperty;
			}
		}
		
		public UIAtlas LoginHUDAtlas
		{
			get
			{
				return this.LoginHUDAtlasProperty.GetValue();
			}
			set
			{
				this.LoginHUDAtlasProperty.SetValue(value);
			}
		}
		
		public Property<UIAtlas> HUDAtlasProperty
		{
			get
			{
				return this._privateHUDAtlasProperty;
			}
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
		
		public Property<UIFont> HUDFontProperty
		{
			get
			{
				return this._privateHUDFontProperty;
			}
		}
		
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
		
		public Property<UIFont> HUDFontNumberProperty
		{
			get
			{
				return this._privateHUDFontNumberProperty;
			}
		}
		
		public UIFont HUDFontNumber
		{
			get
			{
				return this.HUDFontNumberProperty.GetValue();
			}
			set
			{
				this.HUDFontNumberProperty.SetValue(value);
			}
		} 
		
		public Property<bool> errorProperty
		{
			get
			{
				return this._privateerrorProperty;
			}
		}
		
		public bool error
		{
			get
			{
				return this.errorProperty.GetValue();
			}
			set
			{
				this.errorProperty.SetValue(value);
			}
		}  
		
		public Property<string> PontaIdProperty
		{
			get
			{
				return this._privatePontaIdProperty;
			}
		}
		
		public string PontaId
		{
			get
			{
				return this.PontaIdProperty.GetValue();
			}
			set
			{
				this.PontaIdProperty.SetValue(value);
			}
		}  
		
		public Property<string> PontaPointProperty
		{
			get
			{
				return this._privatePontaPointProperty;
			}
		}
		
		public string PontaPoint
		{
			get
			{
				return this.PontaPointProperty.GetValue();
			}
			set
			{
				this.PontaPointProperty.SetValue(value);
			}
		} 
		
		
		/// <summary>
		/// Accept handler of the terms webview; it sets step 1, the same step OnGoRegisterClick
		/// sets.
		/// </summary>
		public void DefineTermsofService(){
			
			Debug.Log("DefineTermsofService");
			
			HUDFlag = 1;
			
		}
		
		/// <summary>
		/// Cancel or close on the terms webview shows message 5064, and both of its buttons reopen
		/// ShowTermsofService, so this loop is left only through DefineTermsofService.
		/// </summary>
		public void CancelTermsofService(){
			
			Debug.Log("DefineTermsofService");
			
			MsgManager.Instance.ShowMsgBox(
				new MsgBoxData(){
					Text = DataTableManager.GetString(5064),
					ButtonDefine = ShowTermsofService,
					ButtonClose = ShowTermsofService
				});
			
			
		}
		
		/// <summary>
		/// Style 2 makes ViewWebViewHUD.SetViewData show both the OK and cancel buttons; accept
		/// goes to DefineTermsofService, and cancel and close go to CancelTermsofService.
		/// </summary>
		public void ShowTermsofService(){
			
			Debug.Log("ShowTermsofService");
			MsgManager.Instance.ShowWebview(
			new WebviewObject(){
				webviewEnum = WebviewEnum.TermsofService,
				ButtonDefine = DefineTermsofService,
				ButtonCancel = CancelTermsofService,
				ButtonClose = CancelTermsofService,
				style = 2
			});
		}
		
		/// <summary>
		/// Moves to step 2 with UserName cleared, the field that RegisterClick checks.
		/// </summary>
		public void OnGoInheritClick(){
			Debug.Log("GoInherit");
			
			UserName  = string.Empty;
			
			HUDFlag = 2;
		}
		
		/// <summary>
		/// Moves to step 1 with account and password cleared, the fields that InheritClick checks.
		/// </summary>
		public void OnGoRegisterClick(){
			
			Debug.Log("GoRegister");
			
			UserAccount  = string.Empty;
			UserPassword  = string.Empty;
			
			HUDFlag = 1;
		}
		
		/// <summary>
		/// Logs in with the account and password stored in PlayerPrefs, not the bound fields, and
		/// sends the device id and "0" with them; CallAPISucces handles the reply.
		/// </summary>
		public void LoginClick(){
			
			Debug.Log("LoginClick");
			
			APIManager.Instance.Call(APIMethod.LOGIN, 
				CallAPISucces, 
				PlayerPrefs.GetString(PlayerPrefsMethod.USER_ACCOUNT), //user_account
				PlayerPrefs.GetString(PlayerPrefsMethod.USER_PASSWORD), //password
				SystemInfo.deviceUniqueIdentifier.ToString() //udid
				,"0"
				);
		}
		
		
		public void RegisterClick(){
			
			Debug.Log("RegisterClick");
			
			Debug.Log("UserName:" + UserName);
			
			// A null or empty name stops here with message 5078, and no server call is made.
			if(UserName == null || UserName == string.Empty){
				
				MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
					Text = DataTableManager.GetString(5078)
				});
				
				return;
			}
			
			// Both mission ids are reset to -1 before registering; DefineInherit does the same
			// reset.
			PlayerPrefs.SetInt(PlayerPrefsMethod.NOW_COMPLETE_MISSION_ID, -1);
			PlayerPrefs.SetInt(PlayerPrefsMethod.COMPLETE_MISSION_ID, -1);
			
			
			APIManager.Instance.Call(APIMethod.REGISTER, 
				CallAPISucces, 
				SystemInfo.deviceUniqueIdentifier.ToString(), //udid
				UserName, //name
				LorvoroNotificationManager.PushId, //PushId
				LorvoroNotificationManager.Platform.ToString()//Platform
				);
		}
		
		/// <summary>
		/// Checks run in order, and the first failure shows its message: an account under 10 chars
		/// gives 5048, an empty password 5049 and a password of 1 to 3 chars 5050. For example,
		/// account "abcdefghij" with password "abc" fails the third check. Only input that passes
		/// all three reaches the confirm box, whose OK runs DefineInherit.
		/// </summary>
		public void InheritClick(){
			
			Debug.Log("InheritClick");
			
			if(UserAccount.Length < 10){
				
				MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
					Text = DataTableManager.GetString(5048)
				});
				return;
				
			}else if(UserPassword.Length == 0){
				
				MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
					Text = DataTableManager.GetString(5049)
				});
				return;
				
			}else if(UserPassword.Length < 4){
				
				MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
					Text = DataTableManager.GetString(5050)
				});
				return;
				
				
			}else{	
				
				MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
					Text = DataTableManager.GetString(5063),
					Type = (int)MsgBoxData.TYPE.OKCANCEL,
					ButtonDefine = DefineInherit
				});
			}
		}
		
		private void DefineInherit(){
			
			Debug.Log("DefineInherit");
			
			// The step is cleared before the call, and the login then sends the typed credentials,
			// "2" as iv_flag, and the push id and platform; InheritAPISucces handles the reply.
			HUDFlag = -1;
			
			PlayerPrefs.SetInt(PlayerPrefsMethod.NOW_COMPLETE_MISSION_ID , -1);
			PlayerPrefs.SetInt(PlayerPrefsMethod.COMPLETE_MISSION_ID , -1);
			
			APIManager.Instance.Call(APIMethod.LOGIN, 
				InheritAPISucces, 
				UserAccount, //user_account
				UserPassword, //password
				SystemInfo.deviceUniqueIdentifier.ToString(), //udid,
				"2",//iv_flag
				LorvoroNotificationManager.PushId, //PushId
				LorvoroNotificationManager.Platform.ToString()//Platform
				);
			
		}
		
		/// <summary>
		/// Shows message 5052, whose OK continues to CheckPontaId.
		/// </summary>
		public void InheritAPISucces(JSONObject data){
			
			MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
				Text = DataTableManager.GetString(5052) ,
				ButtonDefine = CheckPontaId
			});
		}
		
		/// <summary>
		/// A result_id of 1 loads MainScene. Any of the three listed error strings wipes all
		/// PlayerPrefs, writes the defaults below and reopens the terms of service. Any other reply
		/// changes nothing on this screen.
		/// </summary>
		private void CallAPISucces(JSONObject data){
			
			if(data.HasField("result_id") && data.GetField("result_id").n == 1)
			{
				
				GoMainScene();
					
			}else if(
				(data.HasField("error") && data.GetField("error").str == "ERROR_1003") ||
				(data.HasField("error") && data.GetField("error").str == "ERROR_0051") ||
				(data.HasField("error") && data.GetField("error").str == "ERROR_0086")
				){
				
				HUDFlag = -1;
				
				//刪除所有紀錄
				PlayerPrefs.DeleteAll();
				
				// DeleteAll also removed the settings, so language, music and sound volume, the
				// item flags and both PONTA_ROULETTE_SPECIAL keys are written back to fixed
				// starting values.
				PlayerPrefs.SetString(PlayerPrefsMethod.LANGUAGE, "Japanese");
				
				PlayerPrefs.SetFloat(PlayerPrefsMethod.MUSIC, 1 );
				PlayerPrefs.SetFloat(PlayerPrefsMethod.SOUND, 1 );
				
				PlayerPrefs.SetString(PlayerPrefsMethod.USER_USE_ITEM, "1,True;2,True;3,True;22,True");
				
				PlayerPrefs.SetInt(PlayerPrefsMethod.PONTA_ROULETTE_SPECIAL_MAIN, 0);
				PlayerPrefs.SetInt(PlayerPrefsMethod.PONTA_ROULETTE_SPECIAL_SUB, 0);
				
				ShowTermsofService();	
			}
		}
		
		/// <summary>
		/// With a stored USER_PONTA_ID it asks with message 5065: OK opens the ID entry step, while
		/// cancel or close removes the id on the server first. With none stored it goes straight to
		/// MainScene.
		/// </summary>
		private void CheckPontaId(){
			
			Debug.Log("CheckPontaId");
			
			if(PlayerPrefs.HasKey(PlayerPrefsMethod.USER_PONTA_ID)){
				MsgManager.Instance.ShowMsgBox(
					new MsgBoxData(){
						Text = DataTableManager.GetString(5065),
						Type = (int)MsgBoxData.TYPE.OKCANCEL,
						ButtonDefine = DefinePontaLogin,
						ButtonCancel = RemovePonta,
						ButtonClose = RemovePonta
					});
			}else{
				GoMainScene();
			}
		}
		
		private void RemovePonta(){
			
			Debug.Log("DefineRemovePonta");
			
			APIManager.Instance.Call(APIMethod.DEL_USER_PONTA_ID, 
				RemovePontaSucces, 
				PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), //user_id
				PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY) //authkey
				);
			
			
		}
		
		private void RemovePontaSucces(JSONObject data){
			
			Debug.Log("APISucces");
			// The local key is deleted only after the server call succeeds, and then MainScene
			// loads.
			PlayerPrefs.DeleteKey(PlayerPrefsMethod.USER_PONTA_ID);
			
			GoMainScene();
		}
		
		private void DefinePontaLogin(){
			
			Debug.Log("DefinePontaLogin");
			
			// Step 3 and the tween only happen when the view and tsPontaLogin are present;
			// otherwise this does nothing.
			if(View != null && View.tsPontaLogin != null)
			{	
				// Rewinding first makes Play start from the tween's beginning.
				View.tsPontaLogin.ResetToBeginning();
				HUDFlag = 3;
				
				View.tsPontaLogin.Play();
			}
		}
		
		private void GoMainScene(){
			
			Debug.Log("GoMainScene");
			
			Application.LoadLevel("MainScene");
		}
		
		public void PontaLoginCloseClick(){
			
			Debug.Log("CloseClick");
			
			// This acts only in step 3: it resets the step, rewinds the login tween and returns to
			// CheckPontaId, which asks again.
			if(HUDFlag == 3){
				HUDFlag = -1;
				
				if(View != null && View.tsPontaLogin != null)
				{
					View.tsPontaLogin.ResetToBeginning();
				}
				
				CheckPontaId();
			}
		}
		
		public void PontaInfoCloseClick(){
			
			Debug.Log("CloseClick");
			
			// Only step 4, the info step set by PontaLoginSucces, leads on to MainScene.
			if(HUDFlag == 4){
				GoMainScene();
			}
		}
		
		
		//button press
		public void OnPontaLoginClick(){
			
			Debug.Log("OnPontaLoginClick");
			
			// number stays null when no input is wired, and VerifyPontaId then rejects it.
			string number = null; 
			
			if(View._UiInput != null){
				number = View._UiInput.value;
			}	
			
			// A rejected id sets error and sends nothing to the server.
			if(!VerifyPontaId(number)){
				error = true;
				return;
			}
			
			// Sends the stored user id and authkey with the typed number; PontaLoginSucces handles
			// the reply.
			APIManager.Instance.Call(APIMethod.SET_USER_PONTA_ID, 
				PontaLoginSucces, 
				PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), //user_id
				PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
				number
				);
			
			
		}
		
		
		private void PontaLoginSucces(JSONObject data){
			
			Debug.Log("APISucces");
			
			// PontaId is read back from PlayerPrefs, not taken from the typed number.
			PontaId = PlayerPrefs.GetString(PlayerPrefsMethod.USER_PONTA_ID);
			// N0 adds group separators and no decimals, so 12345 becomes "12,345P" under a culture
			// that uses commas.
			PontaPoint = string.Format("{0:N0}P",DatabaseManager.playerData.user_ponta);
			
			
			// The two tweens are checked separately; with both present the step goes to -1 and
			// then to 4, ending on the info step with its tween playing.
			if(View != null){
				
				if(View.tsPontaLogin != null )
				{
					HUDFlag = -1;
					View.tsPontaLogin.ResetToBeginning();
				}
				
				if(View.tsPontaInfo != null )
				{
					View.tsPontaInfo.ResetToBeginning();
					
					HUDFlag = 4;
					View.tsPontaInfo.Play();
				}
			}
		}
		
		
		/// <summary>
		/// Accepts an id of at least 15 chars whose last char is a digit equal to the rest of the
		/// id, read as a ulong, modulo 7.
		/// </summary>
		private bool VerifyPontaId(string PontaId){
			
			//驗證長度
			if(string.IsNullOrEmpty(PontaId) || PontaId.Length < 15){
				return false;
			}
			
			int pontaCheck;
			ulong pontaBody;
			
			// This fails when the last char is not a digit, or when the rest is not numeric or is
			// too large for ulong.
			if(!int.TryParse(PontaId.Substring(PontaId.Length-1), out pontaCheck) ||
				!ulong.TryParse(PontaId.Remove(PontaId.Length-1), out pontaBody)){
				return false;
			}
			
			// pontaBody % 7 lies between 0 and 6, so a last digit of 7, 8 or 9 never passes. For
			// example, "123456789012340" has body 12345678901234, which is 0 mod 7 and matches
			// check digit 0; ending in 5 instead fails.
			if((int)(pontaBody  % 7) == pontaCheck){
				return true;
			}else{
				return false;
			}
			
		}
		
	}
	
}

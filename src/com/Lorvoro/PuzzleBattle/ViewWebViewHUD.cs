/*
 * Shows a web page in a native webview placed over an NGUI frame. Awake binds the context and
 * reads the page list from JSON. SetViewData takes a WebviewObject, picks the page name and URL by
 * stored language and lays out the buttons. Start sizes the webview to the frame, keeps it hidden
 * and shows the URL half a second later.
 */
using EZData;
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using com.Lorvoro.Ponta;
using com.Lorvoro.Ponta.GNP;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewWebViewHUD : ViewBase 
	{
		public ContextWebViewHUD Context;
		
		public Transform OKButton;
		public Transform CancelButton;
		
		Camera uiCamera;
		
		public enum PIVOT{
			
			TopLeft,
			BottomRight
		}
		List<WebviewData> WebviewDatas;
		
		/// <summary>
		/// magines[0] marks the frame's top-left corner and magines[1] its bottom-right, indexed
		/// through PIVOT.
		/// </summary>
		public Transform[] magines;
		
		public void ShowURL(){
			
			
			SPluginMng.Instance.WebView._ChangeVisibility(false);
			SPluginMng.Instance.WebView._RequestURL(Context.Webview_URL);
			
			SPluginMng.Instance.WebView._ChangeVisibility(true);
			
		}
		
		
		protected override void Awake ()
		{
			base.Awake ();
			
			Context = new ContextWebViewHUD(this); 
			SetContext(Context);
			
			LoadDataTable();
		}
		
		void LoadDataTable(){
				
			WebviewDatas = new List<WebviewData>();
			
			TextAsset webviewTextAsset = AssetBundleManager.Instance.GetAssetBundleMainAsset("json", "Webview_C", typeof(TextAsset)) 
				as TextAsset;
			if(webviewTextAsset != null)
			{
				WebviewDatas = JsonMapper.ToObject<List<WebviewData>>(webviewTextAsset.text);
			}
		}
		
		void InitWebView(){
			
			
			
			Vector3 TopLeftPoint = uiCamera.WorldToScreenPoint(magines[(int)PIVOT.TopLeft].position) ;
			Vector3 BottomRightPoint = uiCamera.WorldToScreenPoint(magines[(int)PIVOT.BottomRight].position) ;
			
			// Margins are distances from each screen edge, and screen y grows upward, so top is
			// Screen.height minus the top-left y. On a 1080x1920 screen with corners at (40,1800)
			// and (1040,100), the margins are left 40, top 120, right 40 and bottom 100.
			SPluginMng.Instance.WebView._ChangeMarginAmounts((int)TopLeftPoint.x, (int)(Screen.height - TopLeftPoint.y) , (int)(Screen.width - BottomRightPoint.x), (int)BottomRightPoint.y );
			SPluginMng.Instance.WebView._ChangeVisibility(false);
		}
		
		protected override void Start ()
		{
			base.Start();
			
			GameObject uiCamObj = GameObject.FindGameObjectWithTag("TopCamera");
			
			if(uiCamObj != null){
				
				uiCamera = uiCamObj.GetComponent<Camera>();
			}
			
			InitWebView();
			
			Invoke("ShowURL", 0.5f);
		}
		
		public override void SetViewData(object[] _data){
			
			Debug.Log("SetViewData");
			
			int MaxIndex = Enum.GetNames(typeof(WebviewEnum)).Length;
			WebviewObject webviewObj = (WebviewObject)_data[0];
			
			int index = (int)webviewObj.webviewEnum;
			int style = webviewObj.style;
			
			// The callbacks are added on every call, so calling this twice makes each button run
			// its callback twice.
			Context._DefineClick += webviewObj.ButtonDefine;
			Context._CancelClick += webviewObj.ButtonCancel;
			Context._CloseClick += webviewObj.ButtonClose;
			
			if(index < 0 || index >= MaxIndex)
				return;
			
			if(Context != null && WebviewDatas != null){
				// Name and URL are filled only when the table has exactly one row per WebviewEnum
				// value; with no stored LANGUAGE the method returns before the buttons are set.
				if(MaxIndex == WebviewDatas.Count){
					
					string Language  = string.Empty;
					
					if(PlayerPrefs.HasKey(PlayerPrefsMethod.LANGUAGE))
						Language = PlayerPrefs.GetString(PlayerPrefsMethod.LANGUAGE);
					else
						return;
					
					if(Language.CompareTo("Japanese") == 0){
						
						Context.WebviewName = WebviewDatas[index].JapaneseName;
						Context.Webview_URL = WebviewDatas[index].JapaneseURL;
					}
					
					if(Language.CompareTo("Chinese") == 0){
						
						Context.WebviewName = WebviewDatas[index].ChineseName;
						Context.Webview_URL = WebviewDatas[index].ChineseURL;
						
					}else if(Language.CompareTo("English") == 0){
						Context.WebviewName = WebviewDatas[index].EnglishName;
						Context.Webview_URL = WebviewDatas[index].EnglishURL;
					}
				}
			}
			
			// Style 0 hides both buttons, 1 shows only OK centred at x 0, and 2 shows both; any
			// other value leaves the buttons as they were.
			if(style == 0){
				
				OKButton.gameObject.SetActive(false);
				CancelButton.gameObject.SetActive(false);
				
			}else if(style == 1){
				
				OKButton.gameObject.SetActive(true);
				Vector3 Pos = OKButton.localPosition;
				Pos.x = 0;
				OKButton.localPosition = Pos;
				CancelButton.gameObject.SetActive(false);
				
			}else if(style == 2){
				
				OKButton.gameObject.SetActive(true);
				CancelButton.gameObject.SetActive(true);
				
			}
			
		}
		
		public void CloseWebView(){
			
			SPluginMng.Reset();
			
		}
		
		public void Destroy(){
			
			// Removes this view's object and then tells MsgManager that the webview is closed.
			UnityEngine.Object.Destroy(gameObject);
			MsgManager.Instance.WebViewClose();
		}
	}
}

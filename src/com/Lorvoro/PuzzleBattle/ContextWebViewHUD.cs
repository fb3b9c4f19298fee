/*
 * Holds a web view popup's name and address as EZData Properties, with the address preset to a
 * fixed page in the constructor, and relays three button clicks. Each click method runs its
 * subscribed handlers, then calls View.Destroy followed by View.CloseWebView.
 */
using UnityEngine;
using EZData;
using System;

namespace com.Lorvoro.PuzzleBattle {
	public class ContextWebViewHUD : Context
	{
		private ViewWebViewHUD View;

		private readonly Property<string> _privateWebviewNameProperty = new Property<string>();
		private readonly Property<string> _privateWebview_URLProperty = new Property<string>();
		public event System.Action _DefineClick;
		public event System.Action _CancelClick;
		public event System.Action _CloseClick;

		public ContextWebViewHUD(ViewWebViewHUD view) {
			View = view;
			// Setting the default through the wrapper puts it in the Property from construction
			// onward; callers can overwrite Webview_URL afterwards.
			Webview_URL = "http://static.payment.example/notice.html";
		}

		public Property<string> WebviewNameProperty { get { return _privateWebviewNameProperty; } }
		public string WebviewName {
			get {
				return WebviewNameProperty.GetValue();
			}
			set {
				WebviewNameProperty.SetValue(value);
			}
		}

		public Property<string> Webview_URLProperty { get { return _privateWebview_URLProperty; } }
		public string Webview_URL {
			get {
				return Webview_URLProperty.GetValue();
			}
			set {
				Webview_URLProperty.SetValue(value);
			}
		}

		//Defineボタンが押されたら登録されたコマンドを実行して、ウィンドウを閉じる
		public void DefineClick()
		{
			Debug.Log("DefineClick");
			// As with the message box, a handler that throws stops both View.Destroy and
			// View.CloseWebView from running.
			if (_DefineClick != null) {
				_DefineClick();
			}
			View.Destroy();
			View.CloseWebView ();
		}

		//Cancelボタンが押されたら登録されたコマンドを実行して、ウィンドウを閉じる
		public void CancelClick()
		{
			Debug.Log("CancelClick");
			if (_CancelClick != null) {
				_CancelClick();
			}
			View.Destroy();
			View.CloseWebView ();
		}

		public void CloseClick()
		{
			Debug.Log("CloseClick");
			if (_CloseClick != null) {
				_CloseClick();
			}
			View.Destroy();
			View.CloseWebView ();
		}
	}
}

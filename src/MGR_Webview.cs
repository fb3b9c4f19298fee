/*
 * Wraps a webview plugin component, chosen by runtime platform, behind one fixed handle name.
 * Awake adds the Android, iOS or base plugin to this object, initializes it, creates the instance,
 * then keeps the object across scene loads. Each public call forwards to the plugin with the
 * shared handle and returns -1 when no plugin is attached. OnDestroy closes all handles.
 */
using UnityEngine;

public class MGR_Webview : MonoBehaviour


{
	/// <summary>
	/// Every forwarded call passes this same name, so all calls act on the one instance created in
	/// Awake.
	/// </summary>
	private static readonly string handle = "PonPonWebview";

	Plugin_Webview _PluginWebView;

	void Awake()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			_PluginWebView = gameObject.AddComponent<Plugin_Webview_Android>();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_PluginWebView = gameObject.AddComponent<Plugin_Webview_iOS>();
		}
		else
		{
			_PluginWebView = gameObject.AddComponent<Plugin_Webview>();
		}

		// _Init has to run before _CreateInstance; neither return code is checked here.
		_Init();
		_CreateInstance();
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy()
	{
		_CloseAllHandle();
	}

	//////////////////////////////////////////////////////////////////////

	#region Plugin Function 

	public int _Init()
	{
		if (_PluginWebView == null)
			return -1;
		return _PluginWebView._Init();
	}

	public int _CreateInstance()
	{
		if (_PluginWebView == null)
			return -1;

		return  _PluginWebView._CreateInstance(handle);
	}

	public int _ChangeMarginAmounts(int nLeftMargin, int nTopMargin, int nRightMargin, int nBottomMargin)
	{
		if (_PluginWebView == null)
			return -1;

		return _PluginWebView._ChangeMarginAmounts(handle, nLeftMargin, nTopMargin, nRightMargin, nBottomMargin);
	
	}

	public int _ChangeVisibility(bool bShow)
	{
		if (_PluginWebView == null)
			return -1;

		return _PluginWebView._ChangeVisibility(handle, bShow);
	
	}

	public int _RequestURL(string strURL)
	{
		if (_PluginWebView == null)
			return -1;

		return _PluginWebView._RequestURL(handle, strURL);
	}

	public int _CloseAllHandle()
	{
		if (_PluginWebView == null)
			return -1;

		_PluginWebView._CloseAllHandle();
		// The plugin's close method returns nothing, so 0 is reported whenever a plugin exists.
		return 0;
	}

	#endregion 
	

}

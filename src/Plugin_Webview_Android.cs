#if UNITY_ANDROID

using UnityEngine;


public class Plugin_Webview_Android : Plugin_Webview
{

	AndroidJavaObject _AndroidpluginObj;


	string _lstrCallFunc;

	#region function





	void Start()
	{

	}


	void Destroy()
	{
		if(_AndroidpluginObj != null)
		{
			_AndroidpluginObj.Dispose();
		}
	}

	/// <summary>
	/// 初始化。
	/// </summary>
	/// <returns></returns>
	public override int _Init()
	{

		Plugins_Android_Init.LiveInstance();
		AndroidJavaClass jcPluginClass = new AndroidJavaClass("com.BELMEVEX.customwebview.Plugin_Custom_WebView");
		Debug.Log("[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[[_androdiJC]]]]]]]]]]]]]]]]]]]]]]]]]]]]]]]]]]]]]="+jcPluginClass);
		if (jcPluginClass != null)
		{
			_AndroidpluginObj = jcPluginClass.CallStatic<AndroidJavaObject>("_Create");
			if (_AndroidpluginObj == null)
			{
				jcPluginClass.Dispose();
				Debug.Log("Fail ! CreatePlugin ");
				return -19999;
			}

			int nRtn = 0;

			_lstrCallFunc = "_Initialize";
			nRtn = _AndroidpluginObj.Call<int>(_lstrCallFunc);

			jcPluginClass.Dispose();

			if (nRtn < 0)
			{
				Debug.Log("Fail _Initialize!");
				return nRtn - 10000;
			}

			Debug.Log("Success _Initialize!");
			return 0;

		}

		Debug.Log("Fail ! new AndroidJavaClass(\"com.BELMEVEX.customwebview.Plugin_Custom_WebView\"); ");
		return -1;
	}
	#endregion

	#region created webview 관련 

	public override int _CreateInstance(string strHandleName)
	{

		if (_AndroidpluginObj == null)
			return -1;

		_lstrCallFunc = "_CreateWebViewInstance";
		return _AndroidpluginObj.Call<int>(_lstrCallFunc , strHandleName);
	
	}

	public override int _ChangeVisibility(string strHandleName,bool bView)
	{
		if (_AndroidpluginObj == null)
			return -1;

		_lstrCallFunc = "_ChangeVisibility";
		int nRtn = _AndroidpluginObj.Call<int>(_lstrCallFunc , strHandleName , bView);

		if (bView == false)
		{
			_RequestURL(strHandleName , "about:blank");
		}
		
		return nRtn;
	}


	public override int _ChangeMarginAmounts(string strHandleName, int nLeftMargin, int nTopMargin, int nRightMargin, int nBottomMargin)
	{
		if (_AndroidpluginObj == null)
			return -1;

		_lstrCallFunc = "_ChangeMarginAmounts";
		return _AndroidpluginObj.Call<int>(_lstrCallFunc, strHandleName, nLeftMargin, nTopMargin, nRightMargin, nBottomMargin);
	}

	public override int _RequestURL(string strHandleName, string strRequestURL)
	{

		if (_AndroidpluginObj == null){
			return -1;
		}
		_lstrCallFunc = "_RequestURL";
		return _AndroidpluginObj.Call<int>(_lstrCallFunc, strHandleName, strRequestURL);	
	}

	public override void _CloseHandle(string strHandleName)
	{

		if (_AndroidpluginObj == null)
			return ;

		_lstrCallFunc = "_CloseHandle";
		_AndroidpluginObj.Call(_lstrCallFunc, strHandleName);

	
	}

	public override void _CloseAllHandle()
	{

		if (_AndroidpluginObj == null)
			return ;

		_lstrCallFunc = "_CloseAllHandle";
		_AndroidpluginObj.Call(_lstrCallFunc);
		
	}


	public override int _makeTransparentWebViewBackground(string strHandleName)
	{
		if (_AndroidpluginObj == null)
			return -1;

		_lstrCallFunc = "_makeTransparentWebViewBackground";
		_AndroidpluginObj.Call(_lstrCallFunc, strHandleName);
		return 0;
	}


	#endregion

}

#endif

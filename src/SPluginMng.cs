/*
 * Keeps one lazily created shared instance. Its getter instantiates the WebView prefab whenever
 * the MGR_Webview reference is null. Reset destroys that object and clears the reference, so the
 * next Instance access re-creates it.
 */
using UnityEngine;


public class SPluginMng 
{
	static SPluginMng s_instance;

	public static SPluginMng Instance
	{
		get {
			if( s_instance == null ){
				s_instance = new SPluginMng();
			}
			if( s_instance.WebView == null )
			{
				s_instance._Init();
			}
			return s_instance;
		}
	}

	public MGR_Webview WebView;

	void _Init()
	{
		Debug.Log("Plugin Init");
		GameObject go = GameObject.Instantiate( Resources.Load("Prefabs/Common/WebView")) as GameObject;
		WebView = go.GetComponent<MGR_Webview>();
	}

	public static void Reset()
	{
		GameObject.Destroy(s_instance.WebView.gameObject);
		s_instance.WebView = null;
	}
}

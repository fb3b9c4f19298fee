/*
 * Drives the login screen. Awake loads the localization text, sets the language to Japanese,
 * switches the main camera to depth-only clearing and binds a new ContextLoginHUD. Start begins
 * loading the data tables, and Update waits for that load before choosing the first step.
 * OnDestroy switches the camera back to solid-color clearing.
 */
using System;
using System.IO;
using UnityEngine;
using EZData;
using LitJson;

namespace com.Lorvoro.PuzzleBattle
{
	public class ViewLoginHUD : ViewBase 
	{
		public ContextLoginHUD Context;
		
		public UIInput _UiInput;
		
		public TweenScale tsPontaLogin;
		public TweenScale tsPontaInfo;
		
		void Awake(){
			
			LoadLocalizationFile();
			
			Localization.language = "Japanese";
			LocalGameSetting.Language = Localization.language;
			
			
			//init camera
			 
			Camera camObj = GameObject.Find("Main Camera").camera;
			
			if(camObj != null){
				camObj.clearFlags = CameraClearFlags.Depth;
			}
			
			Context = new ContextLoginHUD(this); 
			SetContext(Context);
		}
		
		void Start () {
			
			StartCoroutine(DataTableManager.Instance.ILoadTable());
		}
		
		
		void Update () {
			
			if(DataTableManager.Instance.LoadComplete == true)
			{
				
			
				// LoadComplete is cleared right away, so this branch runs once per finished load;
				// a stored USER_ACCOUNT leads to step 0, and otherwise the terms of service open.
				DataTableManager.Instance.LoadComplete = false;
					
				if(Context != null){
					
					if(PlayerPrefs.HasKey(PlayerPrefsMethod.USER_ACCOUNT) ){
						
						Context.HUDFlag = 0;
						
					}else{
						
						Context.ShowTermsofService();
					}
				}
			}
		}
		
		public override void SetViewData(object[] _data){
			
			Debug.Log("SetViewData");
		}
		
		
		void OnDestroy(){
			
			//init camera
			GameObject mainCamera  = GameObject.Find("Main Camera");
			
			if(mainCamera != null){
				
				Camera MainCamera = mainCamera.GetComponent<Camera>();
					
				if(MainCamera != null){
					MainCamera.clearFlags = CameraClearFlags.SolidColor;
					
				}
			}
			
			
		}
		
		//返回Stream
		Stream ToStream(string str)
		{
			// Flush pushes the writer's buffered text into the stream, and resetting Position lets
			// the caller read from the start; without it Read would return no bytes.
			MemoryStream stream = new MemoryStream();
			StreamWriter writer = new StreamWriter(stream);
			writer.Write(str);
			writer.Flush();
			
			stream.Position = 0;
			
			return stream;
		}
		
		void LoadLocalizationFile(){
			
			Debug.Log("LoadLocalization");
			
			String str =  string.Empty;
			
			TextAsset guiTextAsset = AssetBundleManager.Instance.GetAssetBundleMainAsset("json", "GUI_C", typeof(TextAsset)) 
				as TextAsset;
			if(guiTextAsset != null)
			{
				JsonData localizationRows = JsonMapper.ToObject(guiTextAsset.text);
			
				// Builds a CSV with one header line and one line per JSON row; for example, a row
				// with KEY a, Chinese b, Japanese c and English d becomes "a,b,c,d".
				str += "KEY,Chinese,Japanese,English\n";
				
				for(int i = 0 ; i < localizationRows.Count ; i++)
				{
					str +=  
						string.Format(@"{0},{1},{2},{3}" + "\n", 
						              localizationRows[i]["KEY"].ToString(),
						              localizationRows[i]["Chinese"].ToString(),
						              localizationRows[i]["Japanese"].ToString(),
						              localizationRows[i]["English"].ToString() );
				                                                                           
				}
				
				Stream writerReader = ToStream(str);
				byte[] datatable  = new byte[writerReader.Length];
				writerReader.Read(datatable, 0, datatable.Length);
				
				writerReader.Seek(0, SeekOrigin.Begin);
				Localization.LoadCSV(datatable, false);
				
			}
		}
	}
}

/*
 * Data context for the patch download screen. It exposes bindable EZData properties for progress,
 * a downloading label and a rotating tips panel, and its handlers react to AssetBundleManager
 * events. When the first patch file completes, the patch bundle download starts. When that
 * completes, tips are loaded from "patch_tips", shown, and the main bundle download starts, which
 * ends by loading "LoginScene". Each error handler records the failed step in ErrorState and shows
 * a message box whose buttons call OnMessageDefine to restart that step.
 */
using EZData;
using UnityEngine;
using com.Lorvoro.PuzzleBattle.Network;
using SmoothMoves;
using System;
using System.Collections.Generic;
using LitJson;
namespace com.Lorvoro.PuzzleBattle
{
	public class ContextPatchHUD : EZData.Context
	{
		/// <summary>
		/// Progress is Now over Max; Max is read once from TotalBundle when the context is
		/// constructed.
		/// </summary>
		private int Now = 0;
		private int Max = 1;
		private readonly EZData.Property<float> _privateProgressProperty = new EZData.Property<float>(0f);
		private readonly EZData.Property<string> _privateDownLoadingProperty = new  EZData.Property<string>();

		private List<PatchTipsData> TipsList = new List<PatchTipsData>();
		/// <summary>
		/// Index into TipsList of the tip on display; PreviousTips and NextTips wrap it at both
		/// ends.
		/// </summary>
		private int TipsNum = 0;
		private ERROR_STATE ErrorState;

		private readonly EZData.Property<UIAtlas> _privatePatchTipsAtlasProperty = new EZData.Property<UIAtlas>();
		private readonly EZData.Property<string> _privateTipsTextureProperty = new EZData.Property<string>();
		private readonly EZData.Property<string> _privateTipsPetNameProperty = new EZData.Property<string>();
		private readonly EZData.Property<string> _privateTipsTextProperty = new EZData.Property<string>();
		
		private readonly EZData.Property<bool> _privateViewPatchTipsProperty = new EZData.Property<bool>(false);
		private readonly EZData.Property<int> _privatePatchTipsTypeProperty = new EZData.Property<int>(0);
		
		private ViewPatchHUD View;
		public ContextPatchHUD (ViewPatchHUD view)
		{
			View = view;
			Max = AssetBundleManager.Instance.TotalBundle;
		}

		/// <summary>
		/// Each Property getter returns the EZData object a view binds to, and the plain property
		/// of the same name reads or writes its value.
		/// </summary>
		public EZData.Property<UIAtlas> PatchTipsAtlasProperty
		{
			get{return _privatePatchTipsAtlasProperty;}
		}

		public UIAtlas PatchTipsAtlas
		{
			get{ return PatchTipsAtlasProperty.GetValue(); }
			set{ PatchTipsAtlasProperty.SetValue(value); }
		}
		
		public EZData.Property<float> ProgressProperty
		{
			get{return _privateProgressProperty;}
		}

		public float Progress
		{
			get{ return _privateProgressProperty.GetValue(); }
			set{ _privateProgressProperty.SetValue(value); }
		}
		
		public EZData.Property<string> DownLoadingProperty
		{
			get{return _privateDownLoadingProperty;}
		}
		
		public string DownLoading
		{
			get{ return _privateDownLoadingProperty.GetValue() ; }
			set{ _privateDownLoadingProperty.SetValue(value); }
		}

		public EZData.Property<string> TipsTextureProperty
		{
			get{return _privateTipsTextureProperty;}
		}
		
		public string TipsTexture
		{
			get{ return TipsTextureProperty.GetValue(); }
			set{ TipsTextureProperty.SetValue(value); }
		}
		
		public EZData.Property<string> TipsPetNameProperty
		{
			get{return _privateTipsPetNameProperty;}
		}
		
		public string TipsPetName
		{
			get{ return TipsPetNameProperty.GetValue(); }
			set{ TipsPetNameProperty.SetValue(value); }
		}
		
		public EZData.Property<string> TipsTextProperty
		{
			get{return _privateTipsTextProperty;}
		}
		
		public string TipsText
		{
			get{ return TipsTextProperty.GetValue(); }
			set{ TipsTextProperty.SetValue(value); }
		}

		public EZData.Property<bool> ViewPatchTipsProperty
		{
			get{return _privateViewPatchTipsProperty;}
		}

		public bool ViewPatchTips
		{
			get{ return ViewPatchTipsProperty.GetValue(); }
			set{ ViewPatchTipsProperty.SetValue(value); }
		}

		public EZData.Property<int> PatchTipsTypeProperty
		{
			get{return _privatePatchTipsTypeProperty;}
		}

		public int PatchTipsType
		{
			get{ return PatchTipsTypeProperty.GetValue(); }
			set{ PatchTipsTypeProperty.SetValue(value); }
		}

		#region AssetBundle Listener
		/// <summary>
		/// 更新TIPS文字与资源
		/// </summary>
		public void PreviousTips()
		{
			Debug.Log ("PreviousTips");
			// Wraps backward; with 3 tips, index 0 goes to -1 and then to 2.
			TipsNum --;
			if(TipsNum < 0)
			{
				TipsNum = TipsList.Count - 1;
			}
			UpdateTips(TipsNum);
		}

		public void NextTips()
		{
			Debug.Log ("NextTips");
			// Wraps forward; with 3 tips, index 2 goes to 3 and then to 0.
			TipsNum ++;
			if(TipsNum > (TipsList.Count - 1))
			{
				TipsNum = 0;
			}
			UpdateTips(TipsNum);
		}

		/// <summary>
		/// 更新TIPS文字与资源
		/// </summary>
		public void UpdateTips(int x)
		{
			if(View != null)
			{
				// Cancels the pending auto-advance before the tip changes, so only the timer
				// started at the end of this method runs.
				View.StopTipsAnim();

				// A language other than the three handled leaves the text and pet name from the
				// previous tip while type and texture still change; the pet name is only set for
				// type 1.
				string LanguageType = PlayerPrefs.GetString(PlayerPrefsMethod.LANGUAGE);
                PatchTipsType = TipsList[x].Type;
				TipsTexture = TipsList[x].TextureName;
				switch(LanguageType)
				{
					case "Chinese" :
						if(PatchTipsType == 1)
						{
							TipsPetName = TipsList[x].Chinese_PetName;
						}
						TipsText = TipsList[x].Chinese_Tips;
						break;
					case "Japanese" :
						if(PatchTipsType == 1)
						{
							TipsPetName = TipsList[x].Japanese_PetName;
						}
						TipsText = TipsList[x].Japanese_Tips;
						break;
					case "English" :
						if(PatchTipsType == 1)
						{
							TipsPetName = TipsList[x].English_PetName;
						}
						TipsText = TipsList[x].English_Tips;
						break;
				}
				
				// Schedules NextTips after five seconds, so NextTips, UpdateTips and StartTipsAnim
				// keep tips rotating.
				View.StartTipsAnim();
			}
		}

		/// <summary>
		/// 更新进度显示
		/// </summary>
		/// <param name="progress">Progress.</param>
		public void OnDownloadListProgress(int progress)
		{			
			Debug.Log("OnDownloadListProgress");

			Now = progress;
			
			// A Max of 0 shows the progress as complete; otherwise, 3 of 12 bundles gives 0.25.
			Progress = ((float)Max) == 0 ? 1 : ( ((float)Now) / ((float)Max) );
		}

		#region Error Handling
		/// <summary>
		/// ASSETBUNDLE 下载错误提示
		/// </summary>
		public void OnDownloadAssetBundleError()
		{
			// Records the step so the message box callback can retry it.
			ErrorState = ERROR_STATE.DOWNLOAD_ASSETBUNDLE;
			Debug.Log("OnDownloadAssetBundleError");
			// Both the button and the close action call OnMessageDefine, so dismissing the box
			// also retries.
			MsgManager.Instance.ShowMsgBox(new MsgBoxData
			{
				Text = "通信エラー｡通信状態を確認してください｡",
				Type = (int)MsgBoxData.TYPE.OK,
				DefineLabelText = "OK",
				CancelLabelText = "キャンセル",
				ButtonDefine = OnMessageDefine,
				ButtonClose = OnMessageDefine
			});
			
		}
		
		/// <summary>
		/// 补丁文件下载完成
		/// </summary>
		public void OnDownloadAssetBundlesCompleted()
		{
			Debug.Log("OnDownloadAssetBundlesCompleted");
			Application.LoadLevel("LoginScene");
		}
		
		/// <summary>
		/// 补丁第一阶段：补丁文件下载错误提示
		/// </summary>
		public void OnDownloadFirstPatchFileError()
		{
			ErrorState = ERROR_STATE.FIRST_PATCH_FILE;
			Debug.Log("OnDownloadFirstPatchFileError");
			MsgManager.Instance.ShowMsgBox(new MsgBoxData
			{
				Text = "通信エラー｡通信状態を確認してください｡",
				Type = (int)MsgBoxData.TYPE.OK,
				DefineLabelText = "OK",
				CancelLabelText = "キャンセル",
				ButtonDefine = OnMessageDefine,
				ButtonClose = OnMessageDefine
			});
		}
		
		/// <summary>
		/// 补丁第一阶段：补丁文件下载完成
		/// </summary>
		public void OnDownloadFirstPatchFileCompleted(int total)
		{ 
			Debug.Log("OnDownloadFirstPatchFileCompleted:" + total);
			// The first step is done, so this starts the second step; total is only logged.
			AssetBundleManager.Instance.StartDownloadFirstPatchABFile(false);
		}
		
		/// <summary>
		/// 补丁第二阶段：补丁AB档下载错误提示
		/// </summary>
		public void OnDownloadFirstPatchABError()
		{ 
			ErrorState = ERROR_STATE.FIRST_PATCH_AB;
			Debug.Log("OnDownloadFirstPatchABError");
			MsgManager.Instance.ShowMsgBox(new MsgBoxData
			{
				Text = "通信エラー｡通信状態を確認してください｡",
				Type = (int)MsgBoxData.TYPE.OK,
				DefineLabelText = "OK",
				CancelLabelText = "キャンセル",
				ButtonDefine = OnMessageDefine,
				ButtonClose = OnMessageDefine
			});
		}
		
		/// <summary>
		/// 补丁第二阶段：补丁AB档下载完成
		/// </summary>
		public void OnDownloadFirstPatchABCompleted()
		{ 
			Debug.Log("OnDownloadFirstPatchABCompleted");

			// Both the atlas and the tips data come from the "patch_tips" bundle fetched in the
			// second step.
			PatchTipsAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("patch_tips", "PatchTipsAtlas", typeof(UIAtlas)) as UIAtlas;

			TextAsset tipsDB = AssetBundleManager.Instance.GetAssetBundleMainAsset("patch_tips", "PatchTips_C", typeof(TextAsset)) as TextAsset;
            
			// If the tips data is missing, no tips are shown, but the main bundle download still starts.
			if(tipsDB != null)
			{
                TipsList = JsonMapper.ToObject<List<PatchTipsData>>(tipsDB.text);
				// Setting -1 makes the following NextTips show the first tip, at index 0.
				TipsNum = -1;
				ViewPatchTips = true;
				NextTips();
			}
			AssetBundleManager.Instance.StartDownloadAssetBundleFile(false);
		}
		#endregion
		
		/// <summary>
		/// 游戏画面启动：补丁文件下载出错讯息对话框回呼
		/// </summary>
		private void OnMessageDefine()
		{
			Debug.Log("OnMessageDefine");
			// Restarts only the step that failed; states other than these three trigger nothing.
			switch(ErrorState)
			{
				case ERROR_STATE.FIRST_PATCH_FILE:
					AssetBundleManager.Instance.StartDownloadFirstPatchFile(false, false);
					break;
				
				case ERROR_STATE.FIRST_PATCH_AB:
					AssetBundleManager.Instance.StartDownloadFirstPatchABFile(false);
					break;
					
				case ERROR_STATE.DOWNLOAD_ASSETBUNDLE:
					AssetBundleManager.Instance.StartDownloadAssetBundleFile(false);
					break;
			}
		}
		#endregion
	}
}

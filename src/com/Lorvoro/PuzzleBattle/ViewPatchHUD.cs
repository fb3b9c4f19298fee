/*
 * Unity view for the patch screen. It creates a ContextPatchHUD tied to itself, connects the
 * context's handlers to AssetBundleManager events, and starts the first patch step in Start, which
 * sets off the rest of the download chain. It also animates the downloading label every half
 * second. It runs the five-second timer that advances tips, which the context starts and stops
 * through StartTipsAnim and StopTipsAnim whenever it changes tips. Every handler is removed in
 * OnDestroy, along with the label animation.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
	// patch hud
	public class ViewPatchHUD : ViewBase{	
		/// <summary>
		/// Created in Awake; the handlers subscribed to the manager are methods of this object.
		/// </summary>
		public ContextPatchHUD Context;

		public ViewPatchHUD():base()
		{
			
		}

		#region UNITY_FUNCTIONS
		/// <summary>
		/// Handlers are attached in Awake, before Start begins the first download, so no early
		/// callback is missed. They are removed in OnDestroy, so the manager keeps no references
		/// to this context.
		/// </summary>
		void Awake()
		{
			Context = new ContextPatchHUD (this);
			SetContext (Context);

			#region AssetBundle Listener
			/// 进度显示
			AssetBundleManager.Instance.OnDownloadListProgress += Context.OnDownloadListProgress;

			#region ASSETBUNDLE ERROR CALLBACK
			/// 补丁文件下载错误提示
			AssetBundleManager.Instance.OnDownloadAssetBundleError += Context.OnDownloadAssetBundleError;
			
			/// 补丁文件下载完成
			AssetBundleManager.Instance.OnDownloadAssetBundlesCompleted += Context.OnDownloadAssetBundlesCompleted;
			#endregion

			#region PATCH FIRST StEP (IDX & MAP)
			/// 补丁第一阶段：补丁文件下载错误提示
			AssetBundleManager.Instance.OnDownloadFirstPatchFileError += Context.OnDownloadFirstPatchFileError;
			
			/// 补丁第一阶段：补丁文件下载完成
			AssetBundleManager.Instance.OnDownloadFirstPatchFileCompleted += Context.OnDownloadFirstPatchFileCompleted;
			#endregion

			#region PATCH SECOND StEP (MAIN AB)
			/// 补丁第二阶段：补丁AB档下载错误提示
			AssetBundleManager.Instance.OnDownloadFirstPatchABError += Context.OnDownloadFirstPatchABError;
			
			/// 补丁第二阶段：补丁AB档下载完成
			AssetBundleManager.Instance.OnDownloadFirstPatchABCompleted += Context.OnDownloadFirstPatchABCompleted;
			#endregion
			#endregion
			// Starts the label animation immediately and repeats it every 0.5 seconds until
			// CancelInvoke in OnDestroy.
			InvokeRepeating("RunDownloadingAnim", 0f, 0.5f);
		}
		
		void Start()
		{
			#region CHECK PATCH FIRST STEP
			// Only the first step is started here; each later step is started by the previous
			// step's completion handler in the context.
			AssetBundleManager.Instance.StartDownloadFirstPatchFile(false, false);
			#endregion
		}
		
		void OnDestroy()
		{
            CancelInvoke();
			// Each removal matches a subscription in Awake; a new event needs both lines.
			AssetBundleManager.Instance.OnDownloadListProgress -= Context.OnDownloadListProgress;
			AssetBundleManager.Instance.OnDownloadAssetBundleError -= Context.OnDownloadAssetBundleError;
			AssetBundleManager.Instance.OnDownloadAssetBundlesCompleted -= Context.OnDownloadAssetBundlesCompleted;
			AssetBundleManager.Instance.OnDownloadFirstPatchFileError -= Context.OnDownloadFirstPatchFileError;
			AssetBundleManager.Instance.OnDownloadFirstPatchFileCompleted -= Context.OnDownloadFirstPatchFileCompleted;
			AssetBundleManager.Instance.OnDownloadFirstPatchABError -= Context.OnDownloadFirstPatchABError;
			AssetBundleManager.Instance.OnDownloadFirstPatchABCompleted -= Context.OnDownloadFirstPatchABCompleted;
		}
        
        void RunDownloadingAnim()
        {
			if(Context != null)
			{
				// An empty or unknown label becomes one dot, then two, then three, then back to
				// one, so a full cycle takes 1.5 seconds.
				switch(Context.DownLoading)
				{
					case "DOWNLOADING ." :
						Context.DownLoading = "DOWNLOADING ..";
						break;
					case "DOWNLOADING .." :
						Context.DownLoading = "DOWNLOADING ...";
						break;
					case "DOWNLOADING ..." :
						Context.DownLoading = "DOWNLOADING .";
						break;
					default :
						Context.DownLoading = "DOWNLOADING .";
						break;
				}
			}
        }

		public void StartTipsAnim()
		{
			StartCoroutine(TipsAnim());
		}

		public void StopTipsAnim()
		{
			// Stops every coroutine on this component, which here is only the tips timer.
			StopAllCoroutines();
		}

		private IEnumerator TipsAnim()
		{
			// Advances one tip per run; NextTips ends in StartTipsAnim, which starts the next
			// wait.
			yield return new WaitForSeconds(5.0f);
			if(Context != null)
			{
				Context.NextTips();
			}
		}
		#endregion

		#region VIEW_BASE
		
		/// <summary>
		/// The ViewBase overrides only log.
		/// </summary>
		public override void SetViewData(object[] _data){
			Debug.Log ("SetViewData");
		}
		public override void OnActive(bool isActive){
			Debug.Log("OnActive:"+isActive);
		}
		
		#endregion
	}
}

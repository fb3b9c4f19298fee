/*
 * Drives the patch-check screen. On start it asks the asset bundle manager to download the bundle
 * info file, and the context reacts to the result. A completed download with a total of 0 goes to
 * the login scene, and any other total goes to the patch scene. An error shows an OK dialog, and
 * both of its buttons retry the same download. The view subscribes the context's handlers to the
 * manager's events in Awake and unsubscribes them in OnDestroy, so the context reacts only while
 * this view exists.
 */
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// Receives the manager's download callbacks through the subscriptions the view makes in Awake.
    /// </summary>
    public class ContextCheckPatchHUD : EZData.Context
    {
        private ViewCheckPatchHUD View;

        public ContextCheckPatchHUD(ViewCheckPatchHUD view)
        {
            View = view;
        }

        public void OnDownloadBundleInfoFileError()
        {
            Debug.Log("DownloadBundleInfoFileError");

            // Both the define and close buttons call OnDefine, so closing the dialog either way
            // starts another attempt. The handler stays subscribed, so each further error shows
            // the dialog again.
            MsgManager.Instance.ShowMsgBox(new MsgBoxData()
            {
                Text = "通信エラー｡通信状態を確認してください｡",
                Type = (int)MsgBoxData.TYPE.OK,
                DefineLabelText = "OK",
                CancelLabelText = "キャンセル",
                ButtonDefine = OnDefine,
                ButtonClose = OnDefine
            });
        }

        private void OnDefine()
        {
            // Uses the same three false flags as Start, so a retry repeats the first request.
            AssetBundleManager.Instance.StartDownloadBundleInfoFile(false, false, false);
        }

        public void OnDownloadBundleInfoFileCompleted(int total)
        {
            Debug.Log("DownloadBundleInfoFileCompleted");

            // A total of 0 skips patching and loads LoginScene. Any other value, such as 3, loads
            // PatchScene.
            if (total == 0)
            {
                Application.LoadLevel("LoginScene");
                return;
            }
            else
            {
                Application.LoadLevel("PatchScene");
            }
        }
    }

    public class ViewCheckPatchHUD : ViewBase
    {
        public ContextCheckPatchHUD Context;

        public ViewCheckPatchHUD()
        {
        }

        void Awake()
        {
            Context = new ContextCheckPatchHUD(this);
            SetContext(Context);

            // Handlers are attached in Awake, before Start begins the download, so no result is
            // missed. They are detached in OnDestroy.
            AssetBundleManager.Instance.OnDownloadBundleInfoFileError += Context.OnDownloadBundleInfoFileError;
            AssetBundleManager.Instance.OnDownloadBundleInfoFileCompleted += Context.OnDownloadBundleInfoFileCompleted;
        }

        void Start()
        {
            AssetBundleManager.Instance.StartDownloadBundleInfoFile(false,false,false);
        }

        void OnDestroy()
        {
            AssetBundleManager.Instance.OnDownloadBundleInfoFileError -= Context.OnDownloadBundleInfoFileError;
            AssetBundleManager.Instance.OnDownloadBundleInfoFileCompleted -= Context.OnDownloadBundleInfoFileCompleted;
        }

        public override void SetViewData(object[] _data)
        {
            Debug.Log("SetViewData");
        }

        public override void OnActive(bool isActive)
        {
            Debug.Log("OnActive:" + isActive);
        }
    }
}

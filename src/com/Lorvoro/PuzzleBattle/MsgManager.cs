/*
 * Shows three kinds of popup — message boxes, web views and Ponta messages — one at a time per
 * kind, and queues the rest. A Show method enqueues the data. If no view of that kind is open, it
 * instantiates the matching prefab from Resources under this object and passes the data in through
 * SetViewData. A kind stays marked open until its Close method is called, which opens the next
 * queued item in arrival order. The kinds are independent, so one of each can be open at the same
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security;
using System;

namespace com.Lorvoro.PuzzleBattle
{
    public class MsgManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the instance that woke last; callers reach the manager through it.
        /// </summary>
        public static MsgManager Instance = null;
        //message box
        private Queue<MsgBoxData> MsgList = new Queue<MsgBoxData>();

        //webview
        private Queue<WebviewObject> WebViewList = new Queue<WebviewObject>();

        //ponta message
        private Queue<PontaMsgData> PontaMsgList = new Queue<PontaMsgData>();

        /// <summary>
        /// Each flag is true while no view of its kind is open. Each Create method clears its flag,
        /// and each Close method sets it again.
        /// </summary>
        public bool NotMsgBox = true;
        public bool NotWebView = true;
        public bool NotPontaMsg = true;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// CreateMsgBox
        /// </summary>
        private void CreateMsgBox(MsgBoxData _data)
        {
            ViewBase toView = null;
            // Loading with typeof(ViewBase) returns the component, so Instantiate returns the
            // ViewBase on the clone.
            ViewBase prefabResource = (ViewBase)Resources.Load("Prefabs/Common/MessageBoxHUD", typeof(ViewBase));
            if (prefabResource != null)
            {
                toView = UnityEngine.Object.Instantiate(prefabResource) as ViewBase;
                // Parented to the manager with zero local position and unit scale, so the view
                // sits at the manager's origin whatever transform the prefab was saved with.
                toView.transform.parent = this.transform;
                toView.transform.localPosition = Vector3.zero;
                toView.transform.localScale = Vector3.one;
            }
            prefabResource = null;
            Resources.UnloadUnusedAssets();
            GC.Collect();

            // The view receives the data as the only element of an Object array.
            toView.SetViewData(new UnityEngine.Object[] { _data });

            NotMsgBox = false;
        }

        /// <summary>
        /// CreateWebview
        /// </summary>
        private void CreateWebview(WebviewObject webviewObject)
        {
            ViewBase toView = null;
            ViewBase prefabResource = (ViewBase)Resources.Load("Prefabs/Common/WebviewHUD", typeof(ViewBase));
            if (prefabResource != null)
            {
                toView = UnityEngine.Object.Instantiate(prefabResource) as ViewBase;
                toView.transform.parent = this.transform;
                toView.transform.localPosition = Vector3.zero;
                toView.transform.localScale = Vector3.one;
            }
            prefabResource = null;
            Resources.UnloadUnusedAssets();
            GC.Collect();

            toView.SetViewData(new UnityEngine.Object[] { webviewObject });

            NotWebView = false;
        }

        /// <summary>
        /// CreatePontaMsg
        /// </summary>
        private void CreatePontaMsg(PontaMsgData _data)
        {
            ViewBase toView = null;
            ViewBase prefabResource = (ViewBase)Resources.Load("Prefabs/Common/PontaMessageHUD", typeof(ViewBase));
            if (prefabResource != null)
            {
                toView = UnityEngine.Object.Instantiate(prefabResource) as ViewBase;
                toView.transform.parent = this.transform;
                toView.transform.localPosition = Vector3.zero;
                toView.transform.localScale = Vector3.one;
            }
            prefabResource = null;
            Resources.UnloadUnusedAssets();
            GC.Collect();

            toView.SetViewData(new UnityEngine.Object[] { _data });

            NotPontaMsg = false;
        }

        //show msg view
        public void ShowMsgBox(MsgBoxData _data)
        {
            MsgList.Enqueue(_data);
            // The queue cannot be empty right after Enqueue, so this test depends only on
            // NotMsgBox. While a box is open, the new data waits in the queue.
            if (NotMsgBox && MsgList.Count > 0)
            {
                CreateMsgBox(MsgList.Dequeue());
            }
        }

        //show webview
        public void ShowWebview(WebviewObject _data)
        {
            WebViewList.Enqueue(_data);
            if (NotWebView && WebViewList.Count > 0)
            {
                CreateWebview(WebViewList.Dequeue());
            }
        }

        //show PontaMsg view
        public void ShowPontaMsg(PontaMsgData _data)
        {
            PontaMsgList.Enqueue(_data);
            if (NotPontaMsg && PontaMsgList.Count > 0)
            {
                CreatePontaMsg(PontaMsgList.Dequeue());
            }
        }

        //view close
        public void MsgBoxClose()
        {
            // Opens the next queued box at once, so closing one box shows the following item in
            // the order of the Show calls.
            NotMsgBox = true;
            if (NotMsgBox && MsgList.Count > 0)
            {
                CreateMsgBox(MsgList.Dequeue());
            }
        }

        //view close
        public void WebViewClose()
        {
            NotWebView = true;
            if (NotWebView && WebViewList.Count > 0)
            {
                CreateWebview(WebViewList.Dequeue());
            }
        }

        //view close
        public void PontaMsgClose()
        {
            NotPontaMsg = true;
            if (NotPontaMsg && PontaMsgList.Count > 0)
            {
                CreatePontaMsg(PontaMsgList.Dequeue());
            }
        }

        /// <summary>
        /// Drops any message boxes still waiting in the queue.
        /// </summary>
        void OnDestroy()
        {
            MsgList.Clear();
        }
    }
}

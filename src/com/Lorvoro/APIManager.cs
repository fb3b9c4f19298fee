/*
 * Sends JSON requests over WWW to the configured server as coroutines and routes the replies to
 * callbacks or message boxes. Call stores the method name, callback and arguments as the last
 * request so ReConnect can resend them after a failure; it also shows a loading overlay if
 * ShowLoading is set, then starts send. send wraps the arguments in a JSON body with the service
 * and method names, posts it, and branches on result_id, specific error strings, message ids or
 * transport errors. Afterwards it sets ShowLoading back to true and destroys the overlay.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro
{
    public class APIManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the last instance to wake is the one used.
        /// </summary>
        public static APIManager Instance;
        
        public string LoadingPath = string.Empty;
        
        /// <summary>
        /// Static; a caller can set it to false to skip the overlay for one request, because send
        /// sets it back to true when it finishes.
        /// </summary>
        public static bool ShowLoading = true;
        
        /// <summary>
        /// Static, so all instances share one overlay; ShowLoadingHUD creates it only when none
        /// exists.
        /// </summary>
        public static GameObject LoadingPrefabs;
        
        /// <summary>
        /// Only the most recent call is kept; a second Call before the first finishes changes what
        /// ReConnect resends.
        /// </summary>
        private string LastMethodName;
        
        private Action<JSONObject> LastCallback;
        
        private object[] LastValues;
        
        void Awake()
        {
            Instance = this;
        }
        
        public void Call(string methodName, Action<JSONObject> callback, params object[] values)
        {
            LastMethodName = methodName;
            LastCallback = callback;
            LastValues = values;
            
            if(ShowLoading) { ShowLoadingHUD (); }
            // The coroutine runs on the static Instance, which may be a different component from
            // this one.
            APIManager.Instance.StartCoroutine(this.send(LastMethodName, LastCallback, LastValues));
        }
        
        private IEnumerator send(string methodName, Action<JSONObject> callback, params object[] values)
        {
            // Each argument is converted by Utility.ToJSONObject and added to the array in order.
            JSONObject parameters = new JSONObject(JSONObject.Type.ARRAY);
            
            foreach (var value in values)
            {
                parameters.Add(Utility.ToJSONObject(value));
            }

            JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
            obj.AddField("serviceName", ConfigControllerSingleton.instance.GetConfigData<ConfigDef>("config").serivce.name);
            obj.AddField("methodName", methodName);
            obj.AddField("parameters", parameters);
            string rawData = obj.print(false);
            
            Hashtable header = new Hashtable();
            header.Add("Content-Type", "text/json");
            header.Add("Content-Encoding", "UTF-8");
            // Content-Length is added on every platform except Android; it counts the UTF-8 bytes
            // of the same text that is sent as the body.
            if (Application.platform != RuntimePlatform.Android)
            {
                header.Add("Content-Length", Encoding.UTF8.GetByteCount(rawData));
            }
            UTF8Encoding utf8 = new UTF8Encoding();
            
            // Passing a body makes WWW send a POST to the configured server URL.
            WWW request = new WWW(ConfigControllerSingleton.instance.GetConfigData<ConfigDef>("config").server.url, utf8.GetBytes(rawData), header);
            
            Debug.Log("APIManager Request: " + methodName);
            yield return request;

            // Only a null error counts as success; any non-null error string, even an empty one,
            // takes the failure branch.
            if (object.ReferenceEquals(request.error, null))
            {
                // With no callback, a successful response is never parsed, so no user data sync or
                // message box happens.
                if (callback != null)
                {
                    Debug.Log("APIManager Response: " + request.text);
                    
                    JSONObject data = new JSONObject(request.text,false);
                    
                    // Success requires result_id to be exactly 1. User data is synced before the
                    // callback runs, and each receives its own freshly parsed copy of the response
                    // text.
                    if(data.HasField("result_id") && data.GetField("result_id").n == 1)
                    {
                        DatabaseManager.Instance.SyncUserData(new JSONObject(request.text,false));
                        callback(new JSONObject(request.text,false));
                        
                        // A successful reply may still carry a message id; it is shown after the
                        // callback.
                        if(data.HasField("message") && data.GetField("message").str != string.Empty)
                        {
                            MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
                                Text = DataTableManager.GetString((ushort)APIMethod.JSONReturnInt(data.GetField("message")))
                            });
                        }
                    }
                    else if(data.HasField("error") && data.GetField("error").str == "ERROR_1003" ||
                            data.HasField("error") && data.GetField("error").str == "ERROR_0051" ||
                            data.HasField("error") && data.GetField("error").str == "ERROR_0086")
                    {
                        // These three error strings go to the callback with no message box; every
                        // other non-success reply never reaches the callback.
                        callback(new JSONObject(request.text,false));
                    }
                    else if(data.HasField("message") && data.GetField("message").str != string.Empty)
                    {
                        // The message may be a string or a number; JSONReturnInt reads either, and
                        // a string that is not an integer throws there, ending the coroutine
                        // before the overlay is removed.
                        ushort MessageId = (ushort)APIMethod.JSONReturnInt(data.GetField("message"));
                        
                        // Message id 5003 gets an OK/Cancel box whose define button calls
                        // GoEnergyStore.
                        if(MessageId == 5003)
                        {
                            MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
                                Text = DataTableManager.GetString(MessageId),
                                Type = (int)MsgBoxData.TYPE.OKCANCEL,
                                ButtonDefine = GoEnergyStore,
                                DefineLabelText = Localization.Get("Common_2")
                            });
                        }
                        else
                        {
                            MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
                                Text = DataTableManager.GetString(MessageId)
                            });
                        }
                    }
                    else if(data.HasField("error"))
                    {
                        // An error with no message shows the raw error text in a box of type
                        // ERROR_RECONNECT.
                        MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
                            Text = data.GetField("error").str,
                            Type = (int)MsgBoxData.TYPE.ERROR_RECONNECT
                        });
                    }
                }
            }
            else
            {
                Debug.LogError("APIManager Send Error: " + request.error);
                // Both the button and closing the box resend the last request through ReConnect.
                MsgManager.Instance.ShowMsgBox(new MsgBoxData(){
                    Text = "通信エラー｡通信状態を確認してください｡",
                    DefineLabelText = "OK",
                    ButtonDefine = ReConnect,
                    ButtonClose = ReConnect
                });
            }
            // Runs after every outcome that reaches this point, so a suppressed overlay only
            // applies to one request.
            ShowLoading = true;
            if (LoadingPrefabs != null){Destroy(LoadingPrefabs);}
        }

        public void ReConnect()
         {
            if(ShowLoading) { ShowLoadingHUD (); }
            // Resends the stored request; if it fails again, another box appears, so retries
            // continue until a request succeeds.
            APIManager.Instance.StartCoroutine(this.send(LastMethodName, LastCallback, LastValues));
        }
        
        public void GoEnergyStore()
        {
            // Opens the StoreHUD screen with the single argument 2.
            UIManager.Instance.ShowUI(EnumUI.StoreHUD,false,new object[]{2});
        }

		public void ShowLoadingHUD()
        {
            GameObject loadingBody = Resources.Load(LoadingPath, typeof(GameObject)) as GameObject;

            if(loadingBody != null)
            {
                // An existing overlay is reused instead of stacking a second one.
                if(LoadingPrefabs == null)
                {
                    LoadingPrefabs = Instantiate(loadingBody) as GameObject;
                    LoadingPrefabs.transform.parent = this.transform;
                    LoadingPrefabs.transform.localPosition = Vector3.zero;
                    LoadingPrefabs.transform.localScale = Vector3.one;
                }
                loadingBody = null;
                // Runs after every successful load of the overlay prefab, including when an
                // overlay already existed.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }
    }
}

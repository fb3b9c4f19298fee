using UnityEngine;
using System.Security.Cryptography;
using System.Security;
using System;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// These carriers derive from UnityEngine.Object so they fit the UnityEngine.Object[] that
    /// ViewBase.SetViewData takes.
    /// </summary>
    public class MsgBoxData : UnityEngine.Object
    {
        public string Text = string.Empty;
        public int Type = 1;
        public string ItemTitle = string.Empty;
        public string ItemText = string.Empty;
        public string ItemIcon = string.Empty;
        public float Time;
        public System.Action ButtonDefine;
        public System.Action ButtonCancel;
        public System.Action ButtonClose;
        public string DefineLabelText = string.Empty;
        public string CancelLabelText = string.Empty;
        public bool ShowItem = false;

        /// <summary>
        /// Values for Type, as ViewMessageBoxHUD reads them: 1 shows an OK button, 2 OK and Cancel,
        /// above 2 no button. A server error is shown in the OK box.
        /// </summary>
        public enum TYPE
        {
            OK = 1,
            OKCANCEL = 2,
            ERROR_RECONNECT = OK,
        }
    }

    /// <summary>
    /// Holds only text and two callbacks; unlike MsgBoxData it has no cancel action.
    /// </summary>
    public class PontaMsgData : UnityEngine.Object
    {
        public string Text = string.Empty;
        public System.Action ButtonDefine;
        public System.Action ButtonClose;
    }

    public class WebviewObject : UnityEngine.Object
    {
        public WebviewEnum webviewEnum;
        public int style;
        public System.Action ButtonDefine;
        public System.Action ButtonCancel;
        public System.Action ButtonClose;
    }
}

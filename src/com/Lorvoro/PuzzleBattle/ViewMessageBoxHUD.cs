/*
 * Drives a message box popup. Awake builds its ContextMessageBoxHUD and registers it with
 * SetContext, so SetViewData must come after Awake. SetViewData copies a MsgBoxData into that
 * context, subscribes its button callbacks and sizes the text label. Boxes whose type shows no
 * buttons close themselves through a timed coroutine. Every close goes through Destroy, which
 * removes the GameObject and tells MsgManager.
 */
using UnityEngine;
using System.Collections;
using System;
using EZData;

namespace com.Lorvoro.PuzzleBattle {

    public class ViewMessageBoxHUD : ViewBase
 {

        public ContextMessageBoxHUD Context;
        public UILabel UIText; //UIFlowStartItemHUDPrefabの表示されたラベル

        private float time;       //MessageBoxが開いている時間

        protected override void Awake()
 {
            base.Awake();

            Context = new ContextMessageBoxHUD(this);
            SetContext(Context);
        }

        protected override void Start()
 {
            base.Start();
        }

        //コンテクストを更新する
		public override void SetViewData(object[] _data)
 {
            // Only an exact MsgBoxData in the first slot is used; any other type leaves the box
            // untouched, and an empty array or a null first entry throws.
            if (_data[0].GetType() == typeof(MsgBoxData))
 {
                MsgBoxData msgBoxData = (MsgBoxData)_data[0];
                Context.MessageText = msgBoxData.Text;
                Context.MessageType = msgBoxData.Type;
                // Handlers are added with +=, so calling SetViewData twice on one box runs each
                // button's handler twice.
                Context._DefineClick += msgBoxData.ButtonDefine;
                Context._CancelClick += msgBoxData.ButtonCancel;
                Context._CloseClick += msgBoxData.ButtonClose;
                time = msgBoxData.Time;		//表示する時間を受け取る
				Context.ShowItem = msgBoxData.ShowItem;
				Context.ItemTitle = msgBoxData.ItemTitle;
				Context.ItemText = msgBoxData.ItemText;
				Context.ItemIcon = msgBoxData.ItemIcon;

				// Only an empty string picks the localized default; a null label is copied through
				// as null.
				Context.DefineLabelText = (msgBoxData.DefineLabelText != string.Empty)? msgBoxData.DefineLabelText:Localization.Get ("Common_3");
				Context.CancelLabelText = (msgBoxData.CancelLabelText != string.Empty)? msgBoxData.CancelLabelText:Localization.Get ("Common_4");

				//ラベルの表示位置を移動する
				if (UIText != null)
 {
					if (Context.ShowItem) {
						// With an item shown, the label moves 80 up and shrinks from 320 to 140
						// high.
						UIText.transform.localPosition = new Vector3 (0f, 80f, 0f);
						UIText.height = 140;
					} else {
						UIText.transform.localPosition = new Vector3 (0f, 0f, 0f);
						UIText.height = 320;
					}
				}

				//3以上だったらなにもボタンを表示しないので、ｎ秒後に自分で閉じる
				if (msgBoxData.Type > 2)
 {
                    StartTimeOutCoroutine();
                }

            }

        }

        //タイムアウト
        public void StartTimeOutCoroutine()
 {
            // A time of zero or below starts no coroutine, so such a box stays open until Destroy
            // is called some other way.
            if (time > 0.0f)
 {
                StartCoroutine(TimeOutCoroutine(this.time));
            }
        }

        private IEnumerator TimeOutCoroutine(float time)
 {
            yield return new WaitForSeconds(time);
            Destroy();
        }

        //このMessageBoxを閉じて、msgBoxManagerの表示状態をfalseにする
        public void Destroy()
 {
            GameObject.Destroy(this.gameObject);
            MsgManager.Instance.MsgBoxClose();
        }

    }

}

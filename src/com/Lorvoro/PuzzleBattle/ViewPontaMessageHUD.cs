/*
 * Unity component for the Ponta message popup: SetViewData copies a PontaMsgData's text and button
 * handlers into the context, and Destroy, called by the context after either button, removes the
 * popup and notifies MsgManager.
 */
using UnityEngine;
using System;
namespace com.Lorvoro.PuzzleBattle
{
    public class ViewPontaMessageHUD : ViewBase
    {
        public ContextPontaMessageHUD Context;

        protected override void Awake()
        {
            base.Awake();
            Context = new ContextPontaMessageHUD(this);
            base.SetContext(Context);
        }

        protected override void Start()
        {
            base.Start();
        }


        public override void SetViewData(System.Object[] _data)
        {
            // A payload of any other type is ignored.
            if (_data[0].GetType() == typeof (PontaMsgData))
            {
                PontaMsgData Data = (PontaMsgData) _data[0];
                Context.PontaPoint = Data.Text;
                Context._DefineClick += Data.ButtonDefine;
                Context._CloseClick += Data.ButtonClose;
            }
        }

        public void Destroy()
        {
            Destroy(gameObject);
            MsgManager.Instance.PontaMsgClose();
        }
    }
}

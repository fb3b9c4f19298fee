/*
 * Unity component for the Ponta login HUD: Awake creates its ContextPontaLoginHUD and binds it,
 * the context reads the typed ID from _UiInput, and SetViewData handles only "LastUI", storing the
 * UI to restore on close.
 */
using UnityEngine;
namespace com.Lorvoro.PuzzleBattle
{
    public class ViewPontaLoginHUD : ViewBase
    {
        public ContextPontaLoginHUD Context;
        /// <summary>
        /// If left unassigned, the context sends a null ID, which fails verification.
        /// </summary>
        public UIInput _UiInput;
        protected override void Awake()
        {
            base.Awake();
            Context = new ContextPontaLoginHUD(this);
            base.SetContext(Context);
        }

        protected override void Start()
        {
            base.Start();
        }

        public override void SetViewData(System.Object[] _data)
        {
            Debug.Log("SetViewData");
            string command = _data[0].ToString();
            if (Context != null)
            {
                switch (command)
                {
                    case "LastUI":
                        Context._LastUI = (EnumUI) (int) _data[1];
                        break;
                }
            }
        }

        public override void OnActive(bool isActive)
        {
            Debug.Log("OnActive:" + isActive);
        }

        private void OnDestroy()
        {
        }
    }
}

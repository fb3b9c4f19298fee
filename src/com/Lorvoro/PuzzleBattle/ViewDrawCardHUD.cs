using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// Card-draw screen. It is opened with the EnumUI to return to, and plays the draw's LWF
    /// movie before the drawn cards are shown.
    /// </summary>
    public class ViewDrawCardHUD : ViewBase
    {
        public ContextDrawCardHUD Context;

        public DrawCardLWF DrawCardLWF;

        protected override void Awake()
        {
            base.Awake();
            Context = new ContextDrawCardHUD(this);
            SetContext(Context);

            DrawCardLWF._EndCallBack += Context.DrawCardEnd;
        }

        protected override void Start()
        {
            base.Start();
            Context.UpdateBackpack();
        }

        /// <summary>
        /// _data[0] is the EnumUI that the return button opens.
        /// </summary>
        public override void SetViewData(object[] _data)
        {
            Debug.Log("SetViewData");
            Context.ReturnUI = (EnumUI)_data[0];
        }

        /// <summary>
        /// DrawCardLWF loads the movie of its own name from the lwf_diamand bundle, so it takes the
        /// name of the draw's movie first.
        /// </summary>
        public void PlayDrawCard(string swfName)
        {
            DrawCardLWF.name = swfName;
            DrawCardLWF.Play();
        }
    }
}

/*
 * Sets up the collection book screen and its ContextCollectBookHUD. Awake hides the receive button
 * and the cash panel's energy and coin, starts on page 1 of the table's page count and adds six
 * empty slot items. Start then fills them through UpdateCollectData, so the slots exist before the
 * first refresh.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// ViewCollectBookHUD
    /// </summary>
    public class ViewCollectBookHUD : ViewBase
    {
        public ContextCollectBookHUD Context;
        public NguiVisibilityBinding ButtonNext;
        public UIButton ReceiveButton;
        public TweenScale tsComplete;

        void Awake()
        {
            if(ReceiveButton != null)
            {
                ReceiveButton.isEnabled = false;
                NGUITools.SetActive(ReceiveButton.gameObject, false);
            }

            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, "ViewEnergy", false);
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, "ViewCoin", false);

            Context = new ContextCollectBookHUD(this);
            SetContext(Context);

            if (Context != null)
            {
                Context.PageIndex = 1;
                Context.PageCount = DataTableManager.Instance._collectBookData.Count;

                // ButtonNext gets the page count as the reference value for its visibility
                // binding.
                if(ButtonNext != null)
                    ButtonNext.Reference = Context.PageCount;

                Context.CollectBackpack.Clear();
                // Adds exactly six items, matching the six pet slots UpdateCollectData reads by
                // index.
                for (int i = 0; i < 6; i++)
                {
                    CollectItem item = new CollectItem();
                    Context.CollectBackpack.Add(item);
                }
            }
        }

        void Start()
        {
            Context.UpdateCollectData();
        }

        public override void SetViewData(params object[] _data)
        {
            Debug.Log("SetViewData");
        }

        public override void OnActive(bool isActive)
        {
            Debug.Log("OnActive:" + isActive);
        }
    }
}

/*
 * Serves the store menu that leads to the separate shelves. Awake logs the screen view and hides
 * the energy, coin and diamond counters on the cash panel. The context loads the background
 * texture and atlas from asset bundles. The coin, energy, item and draw-card buttons open their
 * screens directly. The diamond button first shows an age dialog while the player's over20 value
 * is still 0, sends the answer to the server, and opens the diamond shelf once that call succeeds.
 */
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class ContextStoreListHUD : EZData.Context
    {
        /// <summary>
        /// Holds the dialog answer until CallSetOver20API sends it. Only the two dialog handlers
        /// set it.
        /// </summary>
        private int over20;
        private readonly EZData.Property<Texture2D> _privateBackgroundProperty = new EZData.Property<Texture2D>(); // BackgroundProperty
        private readonly EZData.Property<UIAtlas> _privateHUDAtlasProperty = new EZData.Property<UIAtlas>(); // HUDAtlasProperty

        private ViewStoreListHUD View;

        public ContextStoreListHUD(ViewStoreListHUD view)
        {
            View = view;

            // Loads the named assets from the ui_bg and ui_atlas bundles. The as-cast yields null
            // if an asset has a different type.
            Background = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "ui_friend_bg_01", typeof(Texture2D)) as Texture2D;
            HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "StoreListHUDAtlas", typeof(UIAtlas)) as UIAtlas;
        }

        public EZData.Property<Texture2D> BackgroundProperty
        {
            get { return this._privateBackgroundProperty; }
        }

        public Texture2D Background
        {
            get { return this.BackgroundProperty.GetValue(); }
            set { this.BackgroundProperty.SetValue(value); }
        }

        public EZData.Property<UIAtlas> HUDAtlasProperty
        {
            get { return _privateHUDAtlasProperty; }
        }

        public UIAtlas HUDAtlas
        {
            get { return this.HUDAtlasProperty.GetValue(); }
            set { this._privateHUDAtlasProperty.SetValue(value); }
        }

        public void ReturnClick()
        {
            Debug.Log("ReturnClick");
            // 如果顯示彈出框，則略過
            if (!MsgManager.Instance.NotMsgBox) return;

            // 如果顯示Webview，則略過
            if (!MsgManager.Instance.NotWebView) return;

            // 如果顯示彈出框，則略過
            if (!MsgManager.Instance.NotPontaMsg) return;

            // Returns to PrimaryHUD only when this menu is the UI in use.
            if (UIManager.Instance._NowUseUI != EnumUI.StoreListHUD) return;
            UIManager.Instance.ShowUI(EnumUI.PrimaryHUD, true);           
        }

        public void BuyDiamondClick()
        {
            Debug.Log("BuyDiamondClick");
            
            // over20 0：為詢問 2：20歳以上 1：20歳未満
            if (DatabaseManager.playerData.over20 == 0)
            {
                            // Define records the over-20 answer and calls the API at once. Cancel
                            // records the under-20 answer and shows message 5061 first.
                            MsgManager.Instance.ShowMsgBox(new MsgBoxData()
                            {
                                Text = DataTableManager.GetString(5060),
                                Type = 2,
                                DefineLabelText = Localization.Get("Store_6"),
                                CancelLabelText = Localization.Get("Store_7"),
                                ButtonDefine = OverTwentyClick,
                                ButtonCancel = UnderTwentyClick,
                            });
            }
            else
            {
                // Index 0 opens the diamond shelf, matching the 1 and 2 that the coin and energy
                // buttons pass.
                UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, 0); 
            }
        }

        private void OverTwentyClick() 
        {
            Debug.Log("OverTwentyClick");
            over20 = 2;
            CallSetOver20API();
        }

        private void UnderTwentyClick() 
        {
            Debug.Log("UnderTwentyClick");
            over20 = 1;
            // The under-20 answer is sent only when this notice's define button is pressed.
            MsgManager.Instance.ShowMsgBox(new MsgBoxData()
            {
                Text = DataTableManager.GetString(5061),
                ButtonDefine = CallSetOver20API,
            });
        }

        private void CallSetOver20API()
        {
            // Sends over20 with the stored user ID and auth key. On success, SetOver20Succes opens
            // the diamond shelf.
            APIManager.Instance.Call(APIMethod.SET_OVER20, SetOver20Succes,
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
                over20);
        }

        private void SetOver20Succes(JSONObject data)
        {
            // Opens the same diamond shelf as the direct path in BuyDiamondClick, after the answer
            // has been saved.
            UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, 0);   
        }

        public void BuyCoinClick()
        {
            Debug.Log("BuyDiamondClick");
            UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, 1);     
        }

        public void BuyEnergyClick()
        {
            Debug.Log("BuyDiamondClick");
            UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, 2);
        }

        public void BuyItemClick()
        {
            Debug.Log("BuyDiamondClick");
            UIManager.Instance.ShowUI(EnumUI.ItemStoreHUD, false);  
        }

        public void DrawCardClick()
        {
            Debug.Log("BuyDiamondClick");

            // Unlike the other buttons, this one passes StoreListHUD as an extra argument.
            UIManager.Instance.ShowUI(EnumUI.DrawCardHUD, true, EnumUI.StoreListHUD); 
        }
    }

    public class ViewStoreListHUD : ViewBase 
    {
        public ContextStoreListHUD Context;

        public ViewStoreListHUD()
        {
        }

        void Awake()
        {
            GameOperator.GAv3.LogScreen("shop_main");
            Debug.Log("GA Screen:shop_main");

            // Turns off all three cash counters while the menu is shown.
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewEnergy", false });
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewCoin", false });
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewDiamond", false });

            Context = new ContextStoreListHUD(this);
            SetContext(Context);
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

/*
 * Backs the cash panel HUD with bindable values and click handlers. Each visible value is an
 * EZData Property, exposed both as the Property object for binding and as a plain get/set wrapper.
 * ViewCashPanelHUD writes into it each frame or tick: the energy text, the buff icon, the buff
 * flags and the four timers. The click handlers send the player to other screens through
 * UIManager, passing a tab number or the screen to return to. The diamond button first checks
 * DatabaseManager.playerData.over20. While that value is 0, it runs a message-box sequence that
 * stores a choice in the private over20 field and sends it to the server before the store opens.
 */
using System;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// ContextCashPanelHUD
    /// </summary>
    public class ContextCashPanelHUD:Context
    {
        #region Init

        /// <summary>
        /// The value CallSetOver20API sends. The define button sets it to 2 and the cancel button
        /// sets it to 1; it stays 0 until one of them runs. It is separate from
        /// DatabaseManager.playerData.over20, which is the value DiamondStoreClick checks.
        /// </summary>
        private int over20;
        /// <summary>
        /// Hours, minutes and seconds left on each of the four buffs.
        /// ViewCashPanelHUD.UpdateBuffTips fills a timer only while its buff is active; otherwise
        /// the timer keeps its last values.
        /// </summary>
        public TimeData ExpTimer = new TimeData();
        public TimeData CoinTimer = new TimeData();
        public TimeData AtkTimer = new TimeData();
        public TimeData HpTimer = new TimeData();

        public ContextCashPanelHUD()
        {
            // The font comes from the ui_font asset bundle; the as-cast leaves HUDFont null if the
            // asset is missing or is not a UIFont.
            this.HUDFont = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_font", "PontaFont32", typeof(UIFont)) as UIFont;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Each value below follows one pattern: a readonly Property that bindings attach to, a
        /// getter that returns that Property, and a plain wrapper whose setter goes through
        /// SetValue so bound widgets see the change. The four View flags start as true, so those
        /// parts show until a caller turns them off through ViewCashPanelHUD.SetViewData.
        /// </summary>
        private readonly Property<bool> _privateViewEnergyProperty =
            new Property<bool>(true);

        public Property<bool> ViewEnergyProperty
        {
            get { return _privateViewEnergyProperty; }
        }

        public bool ViewEnergy
        {
            get { return this.ViewEnergyProperty.GetValue(); }
            set { this.ViewEnergyProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateViewCoinProperty =
            new Property<bool>(true);

        public Property<bool> ViewCoinProperty
        {
            get { return _privateViewCoinProperty; }
        }

        public bool ViewCoin
        {
            get { return this.ViewCoinProperty.GetValue(); }
            set { this.ViewCoinProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateViewDiamondProperty =
            new Property<bool>(true);

        public Property<bool> ViewDiamondProperty
        {
            get { return _privateViewDiamondProperty; }
        }

        public bool ViewDiamond
        {
            get { return this.ViewDiamondProperty.GetValue(); }
            set { this.ViewDiamondProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateViewPontaProperty =
            new Property<bool>(true);

        public Property<bool> ViewPontaProperty
        {
            get { return _privateViewPontaProperty; }
        }

        public bool ViewPonta
        {
            get { return this.ViewPontaProperty.GetValue(); }
            set { this.ViewPontaProperty.SetValue(value); }
        }

        /// <summary>
        /// Text shown beside energy. ViewCashPanelHUD.Update rewrites it every frame as "+N",
        /// "Full" or a minutes:seconds countdown.
        /// </summary>
        private readonly Property<string> _privateEnergyRecoveryTimeProperty =
            new Property<string>();

        public Property<string> EnergyRecoveryTimeProperty
        {
            get { return _privateEnergyRecoveryTimeProperty; }
        }

        public string EnergyRecoveryTime
        {
            get { return this.EnergyRecoveryTimeProperty.GetValue(); }
            set { this.EnergyRecoveryTimeProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateViewBuffProperty =
            new Property<bool>(true);

        public Property<bool> ViewBuffProperty
        {
            get { return _privateViewBuffProperty; }
        }

        public bool ViewBuff
        {
            get { return this.ViewBuffProperty.GetValue(); }
            set { this.ViewBuffProperty.SetValue(value); }
        }

        /// <summary>
        /// Starts false. Once a second, ViewCashPanelHUD.ChangeBuff sets it to whether any buff is
        /// active and sets BuffIcon to the buff currently shown.
        /// </summary>
        private readonly Property<bool> _privateShowBuffProperty =
            new Property<bool>();

        public Property<bool> ShowBuffProperty
        {
            get { return _privateShowBuffProperty; }
        }

        public bool ShowBuff
        {
            get { return this.ShowBuffProperty.GetValue(); }
            set { this.ShowBuffProperty.SetValue(value); }
        }

        private readonly Property<string> _privateBuffIconProperty =
            new Property<string>();

        public Property<string> BuffIconProperty
        {
            get { return _privateBuffIconProperty; }
        }

        public string BuffIcon
        {
            get { return this.BuffIconProperty.GetValue(); }
            set { this.BuffIconProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateViewBuffTipsProperty =
            new Property<bool>(true);

        public Property<bool> ViewBuffTipsProperty
        {
            get { return _privateViewBuffTipsProperty; }
        }

        public bool ViewBuffTips
        {
            get { return this.ViewBuffTipsProperty.GetValue(); }
            set { this.ViewBuffTipsProperty.SetValue(value); }
        }

        /// <summary>
        /// Starts false; ShowBuffTipsClick turns it on, as does the ShowBuffTips key of
        /// ViewCashPanelHUD.SetViewData.
        /// </summary>
        private readonly Property<bool> _privateShowBuffTipsProperty =
            new Property<bool>();

        public Property<bool> ShowBuffTipsProperty
        {
            get { return _privateShowBuffTipsProperty; }
        }

        public bool ShowBuffTips
        {
            get { return this.ShowBuffTipsProperty.GetValue(); }
            set { this.ShowBuffTipsProperty.SetValue(value); }
        }

        private readonly Property<UIFont> _privateHUDFontProperty =
            new Property<UIFont>();

        public Property<UIFont> HUDFontProperty
        {
            get { return _privateHUDFontProperty; }
        }

        public UIFont HUDFont
        {
            get { return this.HUDFontProperty.GetValue(); }
            set { this.HUDFontProperty.SetValue(value); }
        }

        /// <summary>
        /// Not stored here: every read goes to DatabaseManager.Instance.UserCash, so it reflects
        /// whatever that object holds at the time.
        /// </summary>
        public ContextUserCash UserCash
        {
            get { return DatabaseManager.Instance.UserCash; }
        }
        #endregion
        #region Function
        /// <summary>
        /// Opens the store on tab 0. While playerData.over20 is 0 it shows a two-button box
        /// instead, whose define button leads to OverTwentyClick and cancel button to
        /// UnderTwentyClick. On that path the store opens only from SetOver20Succes, after the
        /// server call returns.
        /// </summary>
        public void DiamondStoreClick()
        {
            Debug.Log("DiamondStoreClick");
            if (DatabaseManager.playerData.over20 == 0)
            {
                MsgManager.Instance.ShowMsgBox(new MsgBoxData()
                {
                    Text = DataTableManager.GetString(5060),
                    Type = (int)MsgBoxData.TYPE.OKCANCEL,
                    DefineLabelText = Localization.Get("Store_6"),
                    CancelLabelText = Localization.Get("Store_7"),
                    ButtonDefine = OverTwentyClick,
                    ButtonCancel = UnderTwentyClick
                });
            }
            else
            {
                UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, 0);
            }
        }

        private void OverTwentyClick()
        {
            Debug.Log("OverTwentyClick");

            // Sets the value 2, which the server call sends for this button; the call is made at
            // once, with no second box.
            over20 = 2;
            CallSetOver20API();
        }

        private void UnderTwentyClick()
        {
            Debug.Log("UnderTwentyClick");

            // Stores 1 before the second box opens, so the value is already set when that box's
            // define button triggers the server call.
            over20 = 1;
            MsgManager.Instance.ShowMsgBox(new MsgBoxData()
            {
                Text = DataTableManager.GetString(5061),
                ButtonDefine = CallSetOver20API
            });
        }

        private void CallSetOver20API()
        {
            // Sends the user id and auth key from PlayerPrefs together with the current over20
            // field; SetOver20Succes runs when the call succeeds.
            APIManager.Instance.Call(APIMethod.SET_OVER20, SetOver20Succes, PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY), over20);
        }

        private void SetOver20Succes(JSONObject data)
        {
            // Opens the store with the same arguments DiamondStoreClick uses on its direct path;
            // the response data is not read.
            UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, 0);
        }

        public void CoinStoreClick()
        {
            Debug.Log("CoinStoreClick");
            // Opens the same store screen as the diamond button with 1 as the third argument
            // instead of 0; the energy button passes 2.
            UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, 1);
        }

        public void EnergyStoreClick()
        {
            Debug.Log("EnergyStoreClick");
            UIManager.Instance.ShowUI(EnumUI.StoreHUD, false, 2);
        }

        public void ShowPontaClick()
        {
            Debug.Log("ShowPontaClick");
            // Which screen opens depends only on whether a Ponta id is saved in PlayerPrefs. Both
            // screens receive "LastUI" and the current UI.
            if (PlayerPrefs.HasKey(PlayerPrefsMethod.USER_PONTA_ID))
            {
                UIManager.Instance.ShowUI(EnumUI.PontaInfoHUD, false, "LastUI", UIManager.Instance._NowUseUI);
            }
            else
            {
                UIManager.Instance.ShowUI(EnumUI.PontaLoginHUD, false, "LastUI", UIManager.Instance._NowUseUI);
            }
  
        }

        public void ShowBuffTipsClick()
        {
            // Hides the ViewExpData part of PrimaryHUD before the buff tips are shown.
            UIManager.Instance.SetViewData(EnumUI.PrimaryHUD, "ViewExpData", false);
            ShowBuffTips = true;
        }

        public void PontaRouletteClick()
        {
            Debug.Log("PontaRouletteClick");
            UIManager.Instance.ShowUI(EnumUI.PontaSelectUI, false, 0);
        }
        #endregion
    }
}

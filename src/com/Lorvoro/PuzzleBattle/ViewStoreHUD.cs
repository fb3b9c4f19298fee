/*
 * Runs the purchase screen for one of three shelves chosen by ViewFlag: 0 lists in-app diamond
 * packages, 1 coin goods and 2 energy goods. The view passes the shelf index through SetViewData,
 * which sets the title and the flag (logging the matching screen view) and then rebuilds the
 * Backpack collection of StoreItem entries, each wired back to StoreClick. Diamond items go
 * through the platform purchase flow and then a server verification call. Coin and energy items
 * ask for confirmation and then call the store-buy API with the remembered commodity ID. Each
 * successful server call refreshes UserCash from the player data.
 */
using UnityEngine;
using System.Collections.Generic;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class ContextStoreHUD : EZData.Context
    {
        /// <summary>
        /// Set by StoreClick and read later by BuyDefine, so it holds the item whose confirmation
        /// dialog is open.
        /// </summary>
        private int commodity_id;


        private readonly EZData.Collection<StoreItem> _privateBackpack = new EZData.Collection<StoreItem>(true); // backpack
        private readonly EZData.Property<string> _privateViewTitleProperty = new EZData.Property<string>(); // ViewTitleProperty
        private readonly EZData.Property<int> _privateViewFlagProperty = new EZData.Property<int>(); // ViewFlagProperty
        private readonly EZData.Property<bool> _privateViewEnergyProperty = new EZData.Property<bool>(true); // ViewEnergyProperty，是否顯示體力
        private readonly EZData.Property<bool> _privateViewCoinProperty = new EZData.Property<bool>(true); // ViewCoinProperty，是否顯示金幣
        private readonly EZData.Property<bool> _privateViewDiamondProperty = new EZData.Property<bool>(true); // ViewDiamondProperty，是否顯示鑽石

        private ViewStoreHUD View;

        /// <summary>
        /// Cash counters bound to the screen. The diamond counter shows paid and free diamonds
        /// together.
        /// </summary>
        public ContextUserCash UserCash = new ContextUserCash();


        public ContextStoreHUD(ViewStoreHUD view)
        {
            View = view;
            UserCash.coin = DatabaseManager.playerData.user_coin;
            UserCash.energy = DatabaseManager.playerData.user_energy;
            UserCash.max_energy = DatabaseManager.playerData.user_max_energy;
            // For example, 120 paid and 30 free diamonds show as 150.
            UserCash.diamond = DatabaseManager.playerData.user_diamond + DatabaseManager.playerData.user_diamond_free;
        }

        public EZData.Collection<StoreItem> Backpack
        {
            get { return _privateBackpack; }
        }

        public EZData.Property<string> ViewTitleProperty
        {
            get { return this._privateViewTitleProperty; }
        }

        public string ViewTitle
        {
            get { return this._privateViewTitleProperty.GetValue(); }
            set { this._privateViewTitleProperty.SetValue(value); }
        }

        public EZData.Property<int> ViewFlagProperty
        {
            get { return this._privateViewFlagProperty; }
        }

        /// <summary>
        /// Each set stores the value and logs a screen view for 0, 1 or 2, even if the value is
        /// unchanged. Other values are stored without logging.
        /// </summary>
        public int ViewFlag
        {
            get { return this._privateViewFlagProperty.GetValue(); }
            set 
            {
                _privateViewFlagProperty.SetValue(value);
                switch(value)
                {
                    case 0:
                        GameOperator.GAv3.LogScreen("shop_diamond");
                        Debug.Log("GA Screen:shop_diamond");
                        break;
                    case 1:
                        GameOperator.GAv3.LogScreen("shop_gold");
                        Debug.Log("GA Screen:shop_gold");
                        break;
                    case 2:
                        GameOperator.GAv3.LogScreen("shop_energy");
                        Debug.Log("GA Screen:shop_energy");
                        break;
                }
            }
        }

        // ViewEnergyProperty，是否顯示體力
        public EZData.Property<bool> ViewEnergyProperty
        {
            get { return this._privateViewEnergyProperty; }
        }

        public bool ViewEnergy
        {
            get { return this.ViewEnergyProperty.GetValue(); }
            set { this.ViewEnergyProperty.SetValue(value); }
        }

        // ViewCoinProperty，是否顯示金幣
        public EZData.Property<bool> ViewCoinProperty
        {
            get { return this._privateViewCoinProperty; }
        }

        public bool ViewCoin
        {
            get { return this.ViewCoinProperty.GetValue(); }
            set { this.ViewCoinProperty.SetValue(value); }
        }

        // ViewDiamondProperty，是否顯示鑽石
        public EZData.Property<bool> ViewDiamondProperty
        {
            get { return this._privateViewDiamondProperty; }
        }

        public bool ViewDiamond
        {
            get { return this.ViewDiamondProperty.GetValue(); }
            set { this.ViewDiamondProperty.SetValue(value); }
        }

        /// <summary>
        /// 關閉点击
        /// </summary>
        public void CloseClick() 
        {
            Debug.Log("CloseClick");

            // 如果顯示彈出框，則略過
            if (!MsgManager.Instance.NotMsgBox) return;

            // 如果顯示Webview，則略過
            if (!MsgManager.Instance.NotWebView) return;

            // 如果顯示彈出框，則略過
            if (!MsgManager.Instance.NotPontaMsg) return;

            // Destroys the store only when it is the UI in use, so a click that arrives while
            // another UI is current does nothing.
            if (UIManager.Instance._NowUseUI != EnumUI.StoreHUD) return;
            UIManager.Instance.DestroyUI(EnumUI.StoreHUD);            
        }

        /// <summary>
        /// 更新背包
        /// </summary>
        public void UpdateBackpack()
        {
            // Clearing first makes a repeated call replace the list instead of appending to it.
            Backpack.Clear();

            string icon = string.Empty;

            // Hides the counters that don't fit the shelf: diamonds hide energy and coin, coin
            // hides energy, and energy hides coin. Nothing here sets them back to true.
            switch (ViewFlag)
            {
                case 0:
                    icon = "icon_cystal";
                    ViewEnergy = false;
                    ViewCoin = false;
                    break;
                case 1:
                    icon = "icon_coin";
                    ViewEnergy = false;
                    break;
                case 2:
                    icon = "pic_energy_1";
                    ViewCoin = false;
                    break;
            }

            // Diamond packages come from the in-app purchase table keyed by ID, and every entry is
            // listed without a type filter.
            if (ViewFlag == 0)
            {
                foreach (KeyValuePair<ushort, InAppPurchaseData> pair in DataTableManager.Instance._inAppPurchaseDatas)
                {
                    StoreItem itemData = new StoreItem();
                    itemData.ID = pair.Key;
                    itemData.CommodityIcon = icon;
                    // Paid plus free diamonds, so 100 + 20 shows 120.
                    itemData.CommodityNumber = pair.Value.diamond + pair.Value.diamond_free;
                    itemData.CommodityPrice = string.Format("{0}", pair.Value.sell_price);

                    if (pair.Value.pet != string.Empty)
                    {
                        // The pet field is read as "id,count". The id looks up the pet data, the
                        // count is shown after "x ", and a count of "0" hides the bonus. For
                        // example, "12,1" shows pet 12's texture with "x 1".
                        string[] petData = pair.Value.pet.Split(',');
                        PetData pd = DataTableManager.GetPetData(ushort.Parse(petData[0]));
                        itemData.PetIcon = pd.PetTextureName;
                        itemData.ItemNumber = string.Format("x {0}", petData[1]);
                        itemData.ViewItem = petData[1] == "0" ? false : true;
                    }
                    
                    if (pair.Value.item != string.Empty)
                    {
                        // The item field uses the same "id,count" form without the "x " prefix.
                        // When both pet and item are set, the item's number and visibility
                        // overwrite the pet's.
                        string[] itemArray = pair.Value.item.Split(',');
                        ItemData itemRow = DataTableManager.GetItemData(ushort.Parse(itemArray[0]));
                        itemData.ItemIcon = itemRow.ItemTextureName;
                        itemData.ItemNumber = string.Format("{0}", itemArray[1]);
                        itemData.ViewItem = itemData.ItemNumber == "0" ? false : true;
                    }
                    itemData.CurrencyIcon = "moneyIcon";
                    itemData.ViewJPY = true;
                    // This product ID is what StoreClick later passes to the purchase manager.
                    itemData.ProductID = pair.Value.product_id;
                    itemData._OnClick += StoreClick;
                    Backpack.Add(itemData);
                }
            }
            else
            {
                foreach (KeyValuePair<ushort, StoreData> pair in DataTableManager.Instance._storeData)
                {
                    // Only store rows whose commodity_type equals the shelf index (1 or 2) are
                    // listed.
                    if (pair.Value.commodity_type != ViewFlag) continue;

                    StoreItem itemData = new StoreItem();
                    itemData.ID = pair.Value.commodity_id;
                    itemData.CommodityIcon = icon;

                    switch(ViewFlag)
                    {
                        case 1:
                            // commodity_goods_num is stored as text, and int.Parse throws if it is
                            // not numeric.
                            itemData.CommodityNumber = int.Parse(pair.Value.commodity_goods_num);
                            break;
                        case 2:
                            itemData.CommodityNumber = int.Parse(pair.Value.commodity_goods_num);
                            break;
                    }

                    // Coin and energy goods use, as their price icon, the same icon the diamond
                    // shelf uses for its commodity.
                    itemData.CurrencyIcon = "icon_cystal";
                    itemData.ViewJPY = true;
                    itemData.CommodityPrice = pair.Value.commodity_sell_price.ToString();
                    itemData._OnClick += StoreClick;
                    Backpack.Add(itemData);
                }
            }
        }

        /// <summary>
        /// 商品点击
        /// </summary>
        /// <param name="item">Item.</param>
        public void StoreClick(StoreItem item)
        {
            Debug.Log("ItemClick:"+item.ID);
            // Remembered for BuyDefine, which runs later from the confirmation dialog.
            commodity_id = item.ID;
            string confirmText = string.Empty;

            if(ViewFlag == 0)
            {
                // Diamonds skip the confirmation dialog and start the platform purchase at once.
                // The result arrives in BuyItemCallBack.
                LorvoroIAPManager.instance.buyItem(item.ProductID, BuyItemCallBack);
            }
            else
            {
                switch (ViewFlag)
                {
                    case 1:
                        // The confirmation text is string ID 5032 + ViewFlag, so 5033 for coin and
                        // 5034 for energy. It is filled with the price and then the quantity.
                        confirmText = string.Format(DataTableManager.GetString((ushort)(5032+ViewFlag)), item.CommodityPrice, item.CommodityNumber);
                        break;
                    case 2:
                        confirmText = string.Format(DataTableManager.GetString((ushort)(5032 + ViewFlag)), item.CommodityPrice, item.CommodityNumber);
                        break;
                }

                // Only the define button is wired, so closing the dialog any other way buys
                // nothing.
                MsgManager.Instance.ShowMsgBox(new MsgBoxData()

                {
                    Text = confirmText,
                    Type = 2,
                    ButtonDefine = BuyDefine,
                });
            }
        }

        private void BuyDefine() 
        {
            Debug.Log("BuyDefine");

            // Sends the user ID, the auth key and the commodity ID that StoreClick saved. Only the
            // success callback is supplied.
            APIManager.Instance.Call(APIMethod.COMMODITY_STORE_BUY, StoreAPISucces,
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY), commodity_id);
        }

        private void StoreAPISucces(JSONObject data) 
        { 
            // Balances are read from the player data, not from the JSON reply.
            UserCash.energy = DatabaseManager.playerData.user_energy;
            UserCash.coin = DatabaseManager.playerData.user_coin;
            UserCash.diamond = DatabaseManager.playerData.user_diamond + DatabaseManager.playerData.user_diamond_free;
        }

        public void BuyItemCallBack(Purchase purchase)
        {
            Debug.Log("BuyItemCallBack");

            if (purchase.isAndroid)
            {
                // Tracking runs before the state check, for every Android callback. The price is
                // given in micros and divided by one million, so 1200000000 becomes 1200.
                if (purchase.isAndroid) TapjoyUnity.Tapjoy.TrackPurchase(purchase.GoogleProduct.SKU, purchase.GoogleProduct.priceCurrencyCode, double.Parse(purchase.GoogleProduct.priceAmountMicros) / 1000000, null);

                // Only a PURCHASED state sends the package name, SKU and token to the server for
                // verification. Other states stop here.
                if (purchase.GooglePurchase.state == GooglePurchaseState.PURCHASED)
                {
                    APIManager.Instance.Call(APIMethod.VERIFY_GOOGLE_PLAY_SHOP, VerifySucces,
                            PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
                            PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
                            purchase.GooglePurchase.packageName,
                            purchase.GooglePurchase.SKU,
                            purchase.GooglePurchase.token);
                }
            }
            if (purchase.isIos)
            {
                // On iOS the price string is parsed directly, and double.Parse uses the current
                // culture's number format.
                if (purchase.isIos) TapjoyUnity.Tapjoy.TrackPurchase(purchase.IOSProduct.id, purchase.IOSProduct.currencyCode, double.Parse(purchase.IOSProduct.price), null);

                // Only the Purchased state sends the receipt for verification.
                if (purchase.IOSPurchase.state == IOSPurchaseState.Purchased)
                {
                    APIManager.Instance.Call(APIMethod.VERIFY_IOS_PLAY_SHOP, VerifySucces,
                            PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
                            PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
                            purchase.IOSPurchase.receipt);
                }
            }
            
        }
        /// <summary>
        /// Runs after either verification call succeeds. It refreshes the counters from the player
        /// data and then shows message 5021.
        /// </summary>
        private void VerifySucces(JSONObject data)
        {
            UserCash.energy = DatabaseManager.playerData.user_energy;
            UserCash.coin = DatabaseManager.playerData.user_coin;
            UserCash.diamond = DatabaseManager.playerData.user_diamond + DatabaseManager.playerData.user_diamond_free;
            MsgManager.Instance.ShowMsgBox(new MsgBoxData()
            {
                Text = DataTableManager.GetString(5021)
            });
        }

        /// <summary>
        /// Both link handlers open a web view chosen only by its WebviewEnum value.
        /// </summary>
        public void OnEconomicLawClick()
        {
            Debug.Log("OnURL_1Click");
            MsgManager.Instance.ShowWebview(new WebviewObject()
            {
                webviewEnum = WebviewEnum.EconomicLaw
            });
        }

        public void OnSpecificBusinessAndAttractingClick()
        {
            Debug.Log("OnURL_2Click");
            MsgManager.Instance.ShowWebview(new WebviewObject()
            {
                webviewEnum = WebviewEnum.SpecificBusinessAndAttracting
            });
        }
    }

    public class ViewStoreHUD : ViewBase
    {
        public ContextStoreHUD Context;

        public ViewStoreHUD()
        {
        }

        protected override void Awake()
        {
            // base.Awake runs before the context is created and bound.
            base.Awake();

            Context = new ContextStoreHUD(this);
            SetContext(Context);
        }

        protected override void Start()
        {
            base.Start();
        }

        public override void SetViewData(object[] _data)
        {
            Debug.Log("SetViewData");
            if (Context != null)
            {
                // _data[0] must be a boxed int shelf index. It picks localization key
                // Store_<index+1>, so 1 gives Store_2. ViewFlag must be set before UpdateBackpack,
                // which reads it.
                Context.ViewTitle = Localization.Get("Store_" + ((int)_data[0] + 1));
                Context.ViewFlag = (int)_data[0];
                Context.UpdateBackpack();
            }
        }


        public override void OnActive(bool isActive)
        {
            Debug.Log("OnActive:" + isActive);
        }
    }
}

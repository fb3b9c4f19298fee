/*
 * Drives the collection book screen. It pages through book entries from DataTableManager, fills
 * six pet slots and the page reward for the current page, and claims a page's reward from the
 * server. ViewCollectBookHUD creates it with itself as View, sets PageIndex and PageCount, adds
 * the six CollectItem objects, then calls UpdateCollectData. PreviousClick and NextClick keep
 * PageIndex within 1..PageCount and refresh the page. UpdateCollectData uses the player's
 * CollectPetList and CollectPageList to decide whether the page is complete and whether the
 * receive button shows.
 */
using System;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// ContextCollectBookHUD
    /// </summary>
    public class ContextCollectBookHUD:Context
    {
        /// <summary>
        /// The view that owns this context, used to reach ReceiveButton and tsComplete.
        /// </summary>
        private ViewCollectBookHUD View;
        public ContextCollectBookHUD(ViewCollectBookHUD view)
        {
            View = view;
            // Background and atlas load from the ui_bg and ui_atlas bundles; each is null if its
            // asset is missing or of another type.
            this.Background = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_bg", "collection_bg_01", typeof(Texture2D)) as Texture2D;
            this.HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "CollectBookHUDAtlas", typeof(UIAtlas)) as UIAtlas;
        }
        #region Properties

        private readonly Property<Texture2D> _privateBackgroundProperty =
            new Property<Texture2D>();

        public Property<Texture2D> BackgroundProperty
        {
            get { return _privateBackgroundProperty; }
        }

        public Texture2D Background
        {
            get { return this.BackgroundProperty.GetValue(); }
            set { this.BackgroundProperty.SetValue(value); }
        }

        private readonly Property<UIAtlas> _privateHUDAtlasProperty =
            new Property<UIAtlas>();

        public Property<UIAtlas> HUDAtlasProperty
        {
            get { return _privateHUDAtlasProperty; }
        }

        public UIAtlas HUDAtlas
        {
            get { return this.HUDAtlasProperty.GetValue(); }
            set { this.HUDAtlasProperty.SetValue(value); }
        }

        /// <summary>
        /// Holds the six slot items that ViewCollectBookHUD.Awake adds. UpdateCollectData fetches
        /// them by index 0 to 5 and changes their fields in place rather than replacing them.
        /// </summary>
        private readonly Collection<CollectItem> _privateCollectBackpack =
            new Collection<CollectItem>(true);

        public Collection<CollectItem> CollectBackpack
        {
            get { return _privateCollectBackpack; }
        }

        private readonly Property<string> _privatePageNameProperty =
            new Property<string>();

        public Property<string> PageNameProperty
        {
            get { return _privatePageNameProperty; }
        }

        public string PageName
        {
            get { return _privatePageNameProperty.GetValue(); }
            set { _privatePageNameProperty.SetValue(value); }
        }

        private readonly Property<string> _privatePageDescProperty =
            new Property<string>();

        public Property<string> PageDescProperty
        {
            get { return _privatePageDescProperty; }
        }

        public string PageDesc
        {
            get { return _privatePageDescProperty.GetValue(); }
            set { _privatePageDescProperty.SetValue(value); }
        }

        /// <summary>
        /// Set true for a page whose reward was already claimed or has just been claimed;
        /// AddCollectSucces sets it before playing the completion tween.
        /// </summary>
        private readonly Property<bool> _privateIsCompleteProperty =
            new Property<bool>(false);

        public Property<bool> IsCompleteProperty
        {
            get { return _privateIsCompleteProperty; }
        }

        public bool IsComplete
        {
            get { return _privateIsCompleteProperty.GetValue(); }
            set { _privateIsCompleteProperty.SetValue(value); }
        }

        private readonly Property<int> _privatePageIndexProperty =
            new Property<int>();

        public Property<int> PageIndexProperty
        {
            get { return _privatePageIndexProperty; }
        }

        /// <summary>
        /// Setting the page also logs a screen named "collect_" plus the index, for example
        /// "collect_3" for page 3. Every page change through PreviousClick, NextClick or the view's
        /// Awake therefore sends one log.
        /// </summary>
        public int PageIndex
        {
            get { return _privatePageIndexProperty.GetValue(); }
            set 
            { 
                _privatePageIndexProperty.SetValue(value);
                GameOperator.GAv3.LogScreen("collect_" + value.ToString());
                Debug.Log("GA Screen:collect_" + value.ToString());
            }
        }

        private readonly Property<int> _privatePageCountProperty =
            new Property<int>();

        public Property<int> PageCountProperty
        {
            get { return _privatePageCountProperty; }
        }

        public int PageCount
        {
            get { return _privatePageCountProperty.GetValue(); }
            set { _privatePageCountProperty.SetValue(value); }
        }

        /// <summary>
        /// RewardIconPath, RewardIcon and RewardNumber describe the page reward; the reward switch
        /// in UpdateCollectData sets all three.
        /// </summary>
        private readonly Property<string> _privateRewardIconProperty =
            new Property<string>();

        public Property<string> RewardIconProperty
        {
            get { return _privateRewardIconProperty; }
        }

        public string RewardIcon
        {
            get { return _privateRewardIconProperty.GetValue(); }
            set { _privateRewardIconProperty.SetValue(value); }
        }

        private readonly Property<string> _privateRewardIconPathProperty =
            new Property<string>();

        public Property<string> RewardIconPathProperty
        {
            get { return _privateRewardIconPathProperty; }
        }

        public string RewardIconPath
        {
            get { return _privateRewardIconPathProperty.GetValue(); }
            set { _privateRewardIconPathProperty.SetValue(value); }
        }

        private readonly Property<int> _privateRewardNumberProperty =
            new Property<int>();

        public Property<int> RewardNumberProperty
        {
            get { return _privateRewardNumberProperty; }
        }

        public int RewardNumber
        {
            get { return _privateRewardNumberProperty.GetValue(); }
            set { _privateRewardNumberProperty.SetValue(value); }
        }
        #endregion

        public void ReturnClick()
        {
            Debug.Log("ReturnClick");

            // Does nothing while a message box is open or when another screen is the current UI,
            // so the return only works from this screen with no box on top.
            if (!MsgManager.Instance.NotMsgBox) return;
            if (UIManager.Instance._NowUseUI != EnumUI.CollectBookHUD) return;

            UIManager.Instance.ShowUI(EnumUI.PrimaryHUD, true);
        }

        public void PreviousClick()
        {
            // Stops at page 1. Pages are numbered from 1, the same index ReceiveClick sends to the
            // server.
            if (PageIndex == 1) return;

            PageIndex--;
            UpdateCollectData();
        }

        public void NextClick()
        {
            // Stops at PageCount, which ViewCollectBookHUD sets from the number of collection book
            // rows.
            if (PageIndex == PageCount) return;
            
            PageIndex++;
            UpdateCollectData();
        }

        public void ReceiveClick()
        {
            Debug.Log("ReceiveClick");
         
            // Disabling the button before the call stops a second tap from sending a duplicate
            // request; AddCollectSucces enables it again.
            if (View != null && View.ReceiveButton != null)
                View.ReceiveButton.isEnabled = false;

            string id = PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID);
            string authkey = PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY);
            // Sends the current PageIndex as the page to claim, between the user id and the auth
            // key.
            APIManager.Instance.Call(APIMethod.ADD_USER_COLLECTION_BOOK, AddCollectSucces, id, PageIndex, authkey);
        }

        private void AddCollectSucces(JSONObject data)
        {
            if (View != null)
            {
                // After a claim the button is hidden, not just disabled, which matches how
                // UpdateCollectData treats pages already in CollectPageList.
                if (View.ReceiveButton != null)
                    NGUITools.SetActive(View.ReceiveButton.gameObject, false);

                if (View.tsComplete != null)
                {
                    // Restarts the tween from its beginning so it plays in full even if it ran
                    // before on another page.
                    View.tsComplete.ResetToBeginning();
                    IsComplete = true;
                    View.tsComplete.Play();
                }
            }

            if (View != null && View.ReceiveButton != null)
                View.ReceiveButton.isEnabled = true;
        }

        public void UpdateCollectData()
        {
            int Count = 0;
            // Loads the table row for the current page, with PageIndex cast to ushort for the
            // lookup.
            CollectBookData collectData = DataTableManager.GetCollectBookData((ushort)PageIndex);
            PageName = DataTableManager.GetString(collectData.collection_page_name);
            PageDesc = DataTableManager.GetString(collectData.collection_page_desc);

            // Count reaches 6 only when each of the six slots is either empty (pet id 0) or holds
            // a pet the player owns. Example: ids 5, 8, 0, 0, 12, 3 with pets 5, 8, 12 and 3 owned
            // gives 2 for the empty slots plus 4 owned, so 6.
            for (int i = 0; i < 6; i++)
            {
                // Slot i reads the row member named collection_pet_id_1 through
                // collection_pet_id_6, looked up by name.
                ushort PetID = (ushort)Utility.GetPropValue(collectData, "collection_pet_id_" + (i + 1));
                if (PetID == 0) Count++;
                PetData pet = DataTableManager.GetPetData(PetID);

                if (pet != null)
                {
                    CollectItem item = CollectBackpack.GetItem(i);
                    if (item != null)
                    {
                        item.HUDAtlas = HUDAtlas;
                        item.PetName = DataTableManager.GetString(pet.PetNAME);
                        item.PetTextureName = pet.PetTextureName;
                        item.PetRare = pet.PetRare;
                        // Ownership is true when PetID appears in CollectPetList. Owned pets get a
                        // white tint and unowned ones a black tint.
                        item.Have = DatabaseManager.playerData.CollectPetList.FindIndex(x => x == PetID) > -1 ? true : false;
                        item.PetItemColor = item.Have ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 1f);

                        if (item.Have) Count++;
                    }
                }
            }

            // The reward text is "type:value". For example, "coin:500" gives the coin icon and
            // 500, and "pet:12,1" uses pet 12's texture path with the HEAD icon and 1 as the
            // number. Any other type leaves the previous page's reward fields unchanged.
            string[] reward = collectData.collection_book_reward.Split(':');
            switch(reward[0])
            {
                case "diamond":
                    RewardIconPath = "Common/Common Atlas";
                    RewardIcon = "icon_cystal";
                    RewardNumber = System.Int32.Parse(reward[1]);
                    break;
                case "coin":
                    RewardIconPath = "Common/Common Atlas";
                    RewardIcon = "icon_coin";
                    RewardNumber = System.Int32.Parse(reward[1]);
                    break;
                case "pet":
                    string[] pet = reward[1].Split(',');
                    PetData petData = DataTableManager.GetPetData(System.UInt16.Parse(pet[0]));
                    RewardIconPath = "PET/" + petData.PetTextureName;
                    RewardIcon = "HEAD";
                    RewardNumber = System.Int32.Parse(pet[1]);
                    break;
            }


            // Completion state and the button are set only when a view is present.
            if (View != null)
            {
                if (Count == 6)
                {
                    // A full page counts as complete only once its index is in CollectPageList.
                    // Until then the receive button is shown and enabled so the reward can be
                    // claimed.
                    IsComplete = DatabaseManager.playerData.CollectPageList.FindIndex(x => x == PageIndex) > -1 ? true : false;
                    NGUITools.SetActive(View.ReceiveButton.gameObject, DatabaseManager.playerData.CollectPageList.FindIndex(x => x == PageIndex) > -1 ? false : true);
                    View.ReceiveButton.isEnabled = true;
                }
                else
                {
                    // An unfinished page is never complete and never shows the receive button.
                    IsComplete = false; 
                    NGUITools.SetActive(View.ReceiveButton.gameObject, false);
                }
            }
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// Data context of the card-draw screen: one DrawCardItem for each row of the DrawCardData
    /// table, and one ShowCardItem for each pet of the last draw. HUDFlag is 0 for the list and 1
    /// for the drawn cards.
    /// </summary>
    public class ContextDrawCardHUD : Context
    {
        private ViewDrawCardHUD View;

        /// <summary>
        /// The screen the return button opens: the one that opened this screen.
        /// </summary>
        public EnumUI ReturnUI = EnumUI.PrimaryHUD;

        private DrawCardItem drawCardItem;

        public ContextDrawCardHUD(ViewDrawCardHUD view)
        {
            View = view;
            HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "DrawCardHUDAtlas", typeof(UIAtlas)) as UIAtlas;
        }

        #region HUDAtlasProperty
        private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();
        public Property<UIAtlas> HUDAtlasProperty
        {
            get { return _privateHUDAtlasProperty; }
        }
        public UIAtlas HUDAtlas
        {
            get { return HUDAtlasProperty.GetValue(); }
            set { HUDAtlasProperty.SetValue(value); }
        }
        #endregion

        #region HUDFlagProperty
        private readonly Property<int> _privateHUDFlagProperty = new Property<int>(0);
        public Property<int> HUDFlagProperty
        {
            get { return _privateHUDFlagProperty; }
        }
        public int HUDFlag
        {
            get { return HUDFlagProperty.GetValue(); }
            set { HUDFlagProperty.SetValue(value); }
        }
        #endregion

        private readonly Collection<DrawCardItem> _privateBackpack = new Collection<DrawCardItem>(true);
        public Collection<DrawCardItem> Backpack
        {
            get { return _privateBackpack; }
        }

        private readonly Collection<ShowCardItem> _privateShowCardBackpack = new Collection<ShowCardItem>(true);
        public Collection<ShowCardItem> ShowCardBackpack
        {
            get { return _privateShowCardBackpack; }
        }

        /// <summary>
        /// Diamond draws show the crystal icon, coin draws the coin icon.
        /// </summary>
        public void UpdateBackpack()
        {
            Backpack.Clear();
            foreach (KeyValuePair<ushort, DrawCardData> kvp in DataTableManager.Instance._drawCardData)
            {
                DrawCardData data = kvp.Value;
                DrawCardItem item = new DrawCardItem();
                item.ID = data.draw_card_id;
                item.HUDAtlas = HUDAtlas;
                item.DrawCardName = DataTableManager.GetString(data.draw_card_name);
                item.DrawCardDesc = DataTableManager.GetString(data.draw_card_desc);
                item.DrawCardPayType = data.draw_card_pay_type;
                item.DrawCardPayIcon = data.draw_card_pay_type == "diamond" ? "icon_cystal" : "icon_coin";
                item.DrawCardPay = data.draw_card_pay;
                item.DrawCardNum = data.draw_card_num;
                item.DrawCardSWFName = data.draw_card_swf_name;
                item._OnClick += DrawCardClick;
                Backpack.Add(item);
            }
        }

        /// <summary>
        /// The server charges the draw and answers "not enough" itself; APIManager shows that
        /// message and the draw stops there.
        /// </summary>
        public void DrawCardClick(DrawCardItem item)
        {
            Debug.Log("DrawCardClick");
            drawCardItem = item;
            APIManager.Instance.Call(APIMethod.DRAW_CARD, DrawCardSuccess,
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
                item.ID);
        }

        /// <summary>
        /// The drawn pets are already in the player's pets (SyncUserData runs first);
        /// draw_card_result names them by user_pet_id. The cards show once the movie ends.
        /// </summary>
        private void DrawCardSuccess(JSONObject data)
        {
            ShowCardBackpack.Clear();
            JSONObject result = data.GetField("draw_card_result");
            foreach (JSONObject record in result.list)
            {
                Pet pet = DatabaseManager.playerData.GetPet(APIMethod.JSONReturnInt(record.GetField("user_pet_id")));
                ShowCardItem card = new ShowCardItem();
                card.DrawcardID = pet.PetID;
                card.Rare = pet.Rare;
                card.CardName = pet.PetName;
                card.DrawcardAttackValue = (ushort)pet.AttackPower;
                Skill skill = DataTableManager.GetSkillData(pet.SkillID);
                card.DrawcardSkillName = DataTableManager.GetString(skill.SkillName);
                card.DrawcardSkillDesc = DataTableManager.GetString(skill.SkillInfo);
                // A pet with no leader skill (ability 0) shows the same "none" text as the pet
                // info popup.
                if (pet.AbilityID == 0)
                {
                    card.DrawcardLDSkillName = DataTableManager.GetString(2153);
                    card.DrawcardLDSkillDesc = string.Empty;
                }
                else
                {
                    Skill leaderSkill = DataTableManager.GetSkillData(pet.AbilityID);
                    card.DrawcardLDSkillName = DataTableManager.GetString(leaderSkill.SkillName);
                    card.DrawcardLDSkillDesc = DataTableManager.GetString(leaderSkill.SkillInfo);
                }
                ShowCardBackpack.Add(card);
            }

            View.PlayDrawCard(drawCardItem.DrawCardSWFName);
        }

        public void DrawCardEnd()
        {
            HUDFlag = 1;
        }

        public void CloseShowCardClick()
        {
            HUDFlag = 0;
        }

        public void ReturnClick()
        {
            Debug.Log("ReturnClick");
            if (!MsgManager.Instance.NotMsgBox)
            {
                return;
            }
            if (UIManager.Instance._NowUseUI != EnumUI.DrawCardHUD)
            {
                return;
            }
            UIManager.Instance.ShowUI(ReturnUI, true);
        }
    }
}

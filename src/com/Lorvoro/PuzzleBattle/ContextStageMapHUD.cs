using System.Collections.Generic;
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// Data context of the stage map. It lists the open stage points from the stage table and the
    /// player's completed missions, plays the opening of a newly opened point (after the banner of
    /// a change of the special roulette), and starts the battle of a clicked point.
    /// </summary>
    public class ContextStageMapHUD : Context
    {
        private ViewStageMapHUD View;

        /// <summary>
        /// The mission whose opened stage was last shown (PlayerPrefs now_complete_mission_id, -1
        /// for a new account) and the last mission the server has completed. While they differ,
        /// the stage that the completed mission opens plays its opening.
        /// </summary>
        public int NowCompleteMissionID;
        public int NextCompleteMissionID;

        /// <summary>
        /// Main type of the special roulette before this visit updated it; the lucky time shows
        /// only once it is above 0.
        /// </summary>
        public int OldMainType;

        /// <summary>
        /// The point that is opened on this visit, or null.
        /// </summary>
        public StageMapItem NewStageMapItem;

        private int ClickStageID;

        public ContextStageMapHUD(ViewStageMapHUD view)
        {
            View = view;
            HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "StageMapHUDAtlas", typeof(UIAtlas)) as UIAtlas;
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

        private readonly Collection<StageMapItem> _privateBackpack = new Collection<StageMapItem>(true);
        public Collection<StageMapItem> Backpack
        {
            get { return _privateBackpack; }
        }

        #region ViewLuckyTimeProperty
        private readonly Property<bool> _privateViewLuckyTimeProperty = new Property<bool>();
        public Property<bool> ViewLuckyTimeProperty
        {
            get { return _privateViewLuckyTimeProperty; }
        }
        public bool ViewLuckyTime
        {
            get { return ViewLuckyTimeProperty.GetValue(); }
            set { ViewLuckyTimeProperty.SetValue(value); }
        }
        #endregion

        #region LuckyTimeProperty
        private readonly Property<string> _privateLuckyTimeProperty = new Property<string>();
        public Property<string> LuckyTimeProperty
        {
            get { return _privateLuckyTimeProperty; }
        }
        public string LuckyTime
        {
            get { return LuckyTimeProperty.GetValue(); }
            set { LuckyTimeProperty.SetValue(value); }
        }
        #endregion

        #region OpenStageNumberProperty
        private readonly Property<int> _privateOpenStageNumberProperty = new Property<int>();
        public Property<int> OpenStageNumberProperty
        {
            get { return _privateOpenStageNumberProperty; }
        }
        public int OpenStageNumber
        {
            get { return OpenStageNumberProperty.GetValue(); }
            set { OpenStageNumberProperty.SetValue(value); }
        }
        #endregion

        #region DisableTextureNameProperty
        private readonly Property<string> _privateDisableTextureNameProperty = new Property<string>();
        public Property<string> DisableTextureNameProperty
        {
            get { return _privateDisableTextureNameProperty; }
        }
        public string DisableTextureName
        {
            get { return DisableTextureNameProperty.GetValue(); }
            set { DisableTextureNameProperty.SetValue(value); }
        }
        #endregion

        #region NormalTextureNameProperty
        private readonly Property<string> _privateNormalTextureNameProperty = new Property<string>();
        public Property<string> NormalTextureNameProperty
        {
            get { return _privateNormalTextureNameProperty; }
        }
        public string NormalTextureName
        {
            get { return NormalTextureNameProperty.GetValue(); }
            set { NormalTextureNameProperty.SetValue(value); }
        }
        #endregion

        public void GetMissionList()
        {
            APIManager.Instance.Call(APIMethod.GET_USER_MISSION_COMPLETE_LIST_ALL, GetMissionListSuccess,
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY));
        }

        /// <summary>
        /// A point is open when it needs no earlier point, or its earlier point is completed, and
        /// the player has its level. SyncUserData has saved the last completed mission before
        /// this runs.
        /// </summary>
        private void GetMissionListSuccess(JSONObject data)
        {
            List<int> completeList = new List<int>();
            JSONObject missions = data.GetField("user_mission_complete_list_all");
            if (missions != null)
            {
                foreach (JSONObject record in missions.list)
                {
                    completeList.Add(APIMethod.JSONReturnInt(record.GetField("mission_id")));
                }
            }

            NowCompleteMissionID = PlayerPrefs.GetInt(PlayerPrefsMethod.NOW_COMPLETE_MISSION_ID);
            NextCompleteMissionID = PlayerPrefs.GetInt(PlayerPrefsMethod.COMPLETE_MISSION_ID);
            NewStageMapItem = null;
            StageMapItem lastItem = null;

            Backpack.Clear();
            foreach (KeyValuePair<ushort, StagePoint> kvp in DataTableManager.Instance._stageDatas)
            {
                StagePoint stage = kvp.Value;
                if (stage.PrePoint != 0 && !completeList.Contains(stage.PrePoint))
                {
                    continue;
                }
                if (DatabaseManager.playerData.Level < stage.PreLevel)
                {
                    continue;
                }

                StageMapItem item = new StageMapItem();
                item.HUDAtlas = HUDAtlas;
                item.ID = stage.ID;
                item.PointType = stage.PointType;
                item.PrePoint = stage.PrePoint;
                item.PreLevel = stage.PreLevel;
                // PointPosition is "x,y" in the map's local space.
                string[] position = stage.PointPosition.Split(',');
                item.position = new Vector3(float.Parse(position[0]), float.Parse(position[1]), 0f);
                item.PointTextureName = stage.PointType == 1 ? "map_normal" : "map_boss";
                item.DisplayPointNumber = true;
                item.IsView = true;

                foreach (Friend friend in DatabaseManager.playerData.GetPointFriendList(stage.ID))
                {
                    PetData pet = DataTableManager.GetPetData((ushort)friend.PetID);
                    StageMemberItem member = new StageMemberItem();
                    member.HUDAtlas = HUDAtlas;
                    member.ID = friend.FriendID;
                    member.PetTextureName = pet != null ? pet.PetTextureName : string.Empty;
                    item.MemberList.Add(member);
                }

                item._OnClick += StageClick;
                Backpack.Add(item);

                if (NowCompleteMissionID != NextCompleteMissionID && stage.PrePoint == NextCompleteMissionID && NewStageMapItem == null)
                {
                    NewStageMapItem = item;
                }
                if (lastItem == null || item.ID > lastItem.ID)
                {
                    lastItem = item;
                }
            }

            // A change of the special roulette shows its banner first; the point's opening follows
            // when the banner is closed.
            string banner = UpdateRoulette();
            if (banner != null)
            {
                UIManager.Instance.ShowUI(EnumUI.RouletteOpenHUD, false, banner, (System.Action)OpenNewStage);
            }
            else
            {
                OpenNewStage();
            }

            // The player's leader stands on the furthest point; a point being opened gets it when
            // its opening ends (ViewStageMapHUD "StageOpenFinish").
            if (NewStageMapItem == null && lastItem != null)
            {
                lastItem.IsLastPoint = true;
                StageMemberItem leader = new StageMemberItem();
                leader.HUDAtlas = HUDAtlas;
                leader.ID = int.Parse(PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID));
                leader.PetTextureName = DatabaseManager.playerData.GetPartyLeader().PetTextureName;
                leader.PetFrame = "ui_map_player_a";
                leader.PetFrameBG = "ui_map_player_b";
                lastItem.MemberList.Insert(0, leader);
            }
        }

        /// <summary>
        /// Back to the main screen, as the other full screens go back.
        /// </summary>
        public void ReturnClick()
        {
            Debug.Log("ReturnClick");
            if (!MsgManager.Instance.NotMsgBox)
            {
                return;
            }
            if (UIManager.Instance._NowUseUI != EnumUI.StageMapHUD)
            {
                return;
            }
            UIManager.Instance.ShowUI(EnumUI.PrimaryHUD, true);
        }

        private void OpenNewStage()
        {
            if (NewStageMapItem != null)
            {
                View.OpenNewStage();
            }
        }

        /// <summary>
        /// The roulette button, shown once a new point has opened, opens the Ponta roulette as the
        /// cash panel's does.
        /// </summary>
        public void RouletteClick()
        {
            Debug.Log("RouletteClick");
            UIManager.Instance.ShowUI(EnumUI.PontaSelectUI, false, 0);
        }

        /// <summary>
        /// The roulettes' prize tables follow the completed missions; ViewPontaRouletteHUD reads
        /// them from these keys. Returns the banner of RouletteOpenHUD that a change of the special
        /// roulette calls for ("RouletteOpen" when it opens, "RouletteLevelUp" when its sub type
        /// rises), or null.
        /// </summary>
        private string UpdateRoulette()
        {
            ushort mainType;
            ushort subType;
            DataTableManager.GetNormalPontaRouletteSetupData(NextCompleteMissionID, out mainType, out subType);
            PlayerPrefs.SetInt(PlayerPrefsMethod.PONTA_ROULETTE_NORMAL_MAIN, mainType);
            PlayerPrefs.SetInt(PlayerPrefsMethod.PONTA_ROULETTE_NORMAL_SUB, subType);

            OldMainType = PlayerPrefs.GetInt(PlayerPrefsMethod.PONTA_ROULETTE_SPECIAL_MAIN);
            int oldSubType = PlayerPrefs.GetInt(PlayerPrefsMethod.PONTA_ROULETTE_SPECIAL_SUB);
            DataTableManager.GetSpecialPontaRouletteSetupData(NextCompleteMissionID, out mainType, out subType);
            PlayerPrefs.SetInt(PlayerPrefsMethod.PONTA_ROULETTE_SPECIAL_MAIN, mainType);
            PlayerPrefs.SetInt(PlayerPrefsMethod.PONTA_ROULETTE_SPECIAL_SUB, subType);

            if (OldMainType == 0 && mainType == 1)
            {
                return "RouletteOpen";
            }
            return subType > oldSubType ? "RouletteLevelUp" : null;
        }

        /// <summary>
        /// The server takes the point's energy first (mission_check_energy); when it is short,
        /// APIManager offers the energy store and the battle does not start.
        /// </summary>
        private void StageClick(StageMapItem item)
        {
            if (!MsgManager.Instance.NotMsgBox)
            {
                return;
            }
            if (UIManager.Instance._NowUseUI != EnumUI.StageMapHUD)
            {
                return;
            }

            ClickStageID = item.ID;
            APIManager.Instance.Call(APIMethod.MISSION_CHECK_ENERGY, MissionCheckEnergySuccess,
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
                ClickStageID);
        }

        /// <summary>
        /// ClickBattleManager reads the battle from CurrentBattleInfo, and sends last_mission_id
        /// back with the result. The items are those the player chose to bring (user_use_item).
        /// The helper is the first of those the server offers (friend_list, synced with the
        /// mission list), as no screen in the game picks one.
        /// </summary>
        private void MissionCheckEnergySuccess(JSONObject data)
        {
            PlayerPrefs.SetInt(PlayerPrefsMethod.LAST_MISSION_ID, ClickStageID);
            DatabaseManager.playerData.BattleFriend = DatabaseManager.playerData.GetRandomList()[0];

            BattleInfo battleInfo = new BattleInfo((ushort)ClickStageID, DatabaseManager.playerData.GetParty(), DatabaseManager.playerData.BattleFriend);
            battleInfo.SetBattleItem(PlayerPrefs.GetString(PlayerPrefsMethod.USER_USE_ITEM));
            DatabaseManager.playerData.CurrentBattleInfo = battleInfo;

            LoadScene.Instance.LoadLevelByName(GLOBALCONST.SceneID.ClickBattle);
        }
    }
}

/*
 * Holds the player's account state on the client and keeps it in step with server responses.
 * DatabaseManager is a scene singleton. In Awake it creates the bindable currency context, the
 * buff timer holder and the shared static PlayerData. SyncUserData then sends each section of a
 * server JSON payload to a Sync method, which copies values into PlayerData, mirrors the visible
 * ones into the UserInfo and UserCash contexts and writes login details to PlayerPrefs. Every
 * frame, Update turns the stored buff start and end times into remaining durations and 2x or 1x
 * multipliers. GameFormula is a static set of level, experience and price calculations read from
 * the level and pet rarity tables of DataTableManager.
 */
using UnityEngine;
using System;
using EZData;
using com.Lorvoro.PuzzleBattle;
using TapjoyUnity;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// Bindable currency values shown to the player. Each value sits in a readonly EZData.Property,
    /// and the plain accessor reads and writes through it, so the Property object returned by the
    /// matching ...Property getter holds the same value the accessor sets. DatabaseManager fills
    /// these from synced PlayerData. diamond holds paid plus free diamonds, and ponta holds
    /// preformatted text rather than a number.
    /// </summary>
    public class ContextUserCash : Context
    {
        /// <summary>
        /// readonly keeps the same Property instance for the object's whole lifetime, so anything
        /// holding it never sees it swapped out.
        /// </summary>
        readonly EZData.Property<int> _privateEnergyProperty = new EZData.Property<int>();
        public EZData.Property<int> energyProperty
        {
            get { return _privateEnergyProperty; }
        }
        public int energy
        {
            get { return energyProperty.GetValue(); }
            set { energyProperty.SetValue(value); }
        }

        readonly EZData.Property<int> _privateMax_energyProperty = new EZData.Property<int>();
        public EZData.Property<int> max_energyProperty
        {
            get { return _privateMax_energyProperty; }
        }
        public int max_energy
        {
            get { return max_energyProperty.GetValue(); }
            set { max_energyProperty.SetValue(value); }
        }

        readonly EZData.Property<int> _privateDiamondProperty = new EZData.Property<int>();
        public EZData.Property<int> diamondProperty
        {
            get { return _privateDiamondProperty; }
        }
        public int diamond
        {
            get { return diamondProperty.GetValue(); }
            set { diamondProperty.SetValue(value); }
        }

        readonly EZData.Property<int> _privateCoinProperty = new EZData.Property<int>();
        public EZData.Property<int> coinProperty
        {
            get { return _privateCoinProperty; }
        }
        public int coin
        {
            get { return coinProperty.GetValue(); }
            set { coinProperty.SetValue(value); }
        }

        readonly EZData.Property<string> _privatepontaProperty = new EZData.Property<string>();
        public EZData.Property<string> pontaProperty
        {
            get { return _privatepontaProperty; }
        }
        public string ponta
        {
            get { return pontaProperty.GetValue(); }
            set { pontaProperty.SetValue(value); }
        }
    }

    /// <summary>
    /// Remaining time for each timed buff, recomputed every frame by DatabaseManager.Update. The
    /// setters clamp negative durations to zero, so an expired buff reads as TimeSpan.Zero rather
    /// than a negative span. That is what lets Update test Ticks &gt; 0 to decide whether a buff is
    /// active.
    /// </summary>
    public class UserBuffInfo
    {
        private TimeSpan _exptime;
        private TimeSpan _cointime;
        private TimeSpan _atktime;
        private TimeSpan _hptime;
        private TimeSpan _luckytime;
        /// <summary>
        /// Invoked once per Update after all five durations are refreshed. It starts as an empty
        /// lambda rather than null, so Update can call it without a null check.
        /// </summary>
        public System.Action UpdateBuffTips = () =>
        {

        };
        public TimeSpan ExpTime
        {
            get { return _exptime; }
            // For example, a computed value of minus five seconds is stored as zero, while ninety
            // seconds is stored as is.
            set { _exptime = System.TimeSpan.FromTicks(value.Ticks >= 0 ? value.Ticks : 0); }
        }
        public TimeSpan CoinTime
        {
            get { return _cointime; }
            set { _cointime = System.TimeSpan.FromTicks(value.Ticks >= 0 ? value.Ticks : 0); }
        }
        public TimeSpan AtkTime
        {
            get { return _atktime; }
            set { _atktime = System.TimeSpan.FromTicks(value.Ticks >= 0 ? value.Ticks : 0); }
        }
        public TimeSpan HpTime
        {
            get { return _hptime; }
            set { _hptime = System.TimeSpan.FromTicks(value.Ticks >= 0 ? value.Ticks : 0); }
        }
        public TimeSpan LuckyTime
        {
            get { return _luckytime; }
            set { _luckytime = System.TimeSpan.FromTicks(value.Ticks >= 0 ? value.Ticks : 0); }
        }
    }

    /// <summary>
    /// Single scene object that owns the player's synced state. Awake must run before any Sync call
    /// or Update, because it creates the contexts and the static playerData that they write into. A
    /// second instance's Awake replaces both Instance and playerData with fresh objects.
    /// </summary>
    public class DatabaseManager : MonoBehaviour
    {
        public static DatabaseManager Instance = null;
        public ContextUserInfo UserInfo;
        public ContextUserCash UserCash;
        public UserBuffInfo UserBuff;
        /// <summary>
        /// Static, so it is shared across the app rather than tied to this component. OnDestroy
        /// does not clear it, so its data outlives the component.
        /// </summary>
        public static PlayerData playerData;
        /// <summary>
        /// Realtime clock reading taken when the server last sent user_last_login_time.
        /// CalculateBuffTime measures elapsed local time from this point.
        /// </summary>
        public static float lastRealtimeSinceStartup;

        void Awake()
        {
            Instance = this;
            UserInfo = new ContextUserInfo();
            UserCash = new ContextUserCash();
            UserBuff = new UserBuffInfo();
            playerData = new PlayerData();
        }

        /// <summary>
        /// Runs every frame. Each buff's remaining time is derived from its start and end times,
        /// and the matching multiplier in playerData is 2.0 while any time remains and 1.0
        /// otherwise. Because the setters clamp at zero, a buff whose end has passed, or whose
        /// times were reset to the zero date, gets 1.0. The lucky buff stores its duration instead
        /// of a multiplier, and UpdateBuffTips runs last so it sees all five refreshed values.
        /// </summary>
        void Update()
        {
            UserBuff.ExpTime = CalculateBuffTime(playerData.user_exp_add_start_time, playerData.user_exp_add_end_time);
            playerData.user_exp_add = UserBuff.ExpTime.Ticks > 0 ? 2.0f : 1.0f;

            UserBuff.CoinTime = CalculateBuffTime(playerData.user_coin_add_start_time, playerData.user_coin_add_end_time);
            playerData.user_coin_add = UserBuff.CoinTime.Ticks > 0 ? 2.0f : 1.0f;

            UserBuff.AtkTime = CalculateBuffTime(playerData.user_atk_add_start_time, playerData.user_atk_add_end_time);
            playerData.user_atk_add = UserBuff.AtkTime.Ticks > 0 ? 2.0f : 1.0f;

            UserBuff.HpTime = CalculateBuffTime(playerData.user_hp_add_start_time, playerData.user_hp_add_end_time);
            playerData.user_hp_add = UserBuff.HpTime.Ticks > 0 ? 2.0f : 1.0f;

            UserBuff.LuckyTime = CalculateBuffTime(playerData.ponta_lucky_start, playerData.ponta_lucky_end);
            playerData.user_luckytime = UserBuff.LuckyTime;
            UserBuff.UpdateBuffTips();
        }

        /// <summary>
        /// Drops the per-instance objects only. Instance, the static playerData and
        /// lastRealtimeSinceStartup keep their values.
        /// </summary>
        void OnDestroy()
        {
            UserInfo = null;
            UserCash = null;
            UserBuff = null;
        }

        /// <summary>
        /// Remaining buff time, measured against the server's login time and advanced by local
        /// realtime since that time arrived. The two bracketed differences cancel StartTime, so the
        /// result is EndTime minus user_last_login_time minus elapsed realtime. For example, a buff
        /// ending at 12:30 with login time 12:00 and 600 seconds elapsed gives 30 minutes minus 10,
        /// so 20 minutes. StartTime does not change the outcome, and a negative result is left for
        /// the UserBuffInfo setter to clamp.
        /// </summary>
        public TimeSpan CalculateBuffTime(DateTime StartTime, DateTime EndTime)
        {
            // Time.realtimeSinceStartup is not affected by Time.timeScale, so the countdown
            // follows real time rather than game time.
            TimeSpan time = System.TimeSpan.FromSeconds(Time.realtimeSinceStartup - lastRealtimeSinceStartup);
            return System.TimeSpan.FromTicks((EndTime.Ticks - StartTime.Ticks) + (StartTime.Ticks - playerData.user_last_login_time.Ticks) - time.Ticks);
        }

        /// <summary>
        /// Sends one server payload to the per-section Sync methods in a fixed order, with
        /// user_info first. Every section handler returns early when handed null, so a payload may
        /// carry only some sections. The Sync methods never clear a list themselves; each record is
        /// added, updated or deleted through PlayerData. What happens to records absent from the
        /// payload therefore depends on PlayerData.
        /// </summary>
        public void SyncUserData(JSONObject data)
        {
            SyncUserInfo(data.GetField("user_info"));
            SyncUserParty(data.GetField("user_party"));
            SyncUserPet(data.GetField("user_pet"));
            SyncUserRewardBox(data.GetField("user_reward_box"));
            SyncUserCollectBookPage(data.GetField("user_collection_book"));
            SyncUserCollectBookPet(data.GetField("user_pet_list"));
            SyncUserFriend(data.GetField("user_friend_list"));
            SyncUserInvite(data.GetField("user_friend_list_wait_agree"));
            SyncUserAward(data.GetField("user_award"));
            SyncUserMissionCompleteList(data.GetField("user_mission_complete_list_all"));
            SyncUserItem(data.GetField("user_item"));
            SyncPost(data.GetField("member_post"));
            SyncRamdomFriend(data.GetField("friend_list"));
        }

        /// <summary>
        /// Copies each field present in the user_info object. Absent fields leave the previous
        /// value untouched, so the server can send partial updates. Login identifiers go to
        /// PlayerPrefs, game values go to playerData, and values shown on screen are mirrored into
        /// UserInfo and UserCash. Some blocks read values set by earlier blocks, so the order of
        /// the if blocks matters (see the diamond pair and energy_base).
        /// </summary>
        public void SyncUserInfo(JSONObject data)
        {
            if (data == null)
            {
                return;
            }
            Debug.Log("SyncUserInfo");
            if (data.HasField("user_account"))
            {
                string userAccount = APIMethod.JSONReturnString(data.GetField("user_account"));
                PlayerPrefs.SetString(PlayerPrefsMethod.USER_ACCOUNT, userAccount);
                // The account is also passed to Tapjoy as the user ID, but only while the SDK
                // reports it is connected. Otherwise the account is only saved locally.
                if (Tapjoy.IsConnected)
                    Tapjoy.SetUserID(userAccount);
            }

            if (data.HasField("user_password"))
            {
                PlayerPrefs.SetString(PlayerPrefsMethod.USER_PASSWORD, APIMethod.JSONReturnString(data.GetField("user_password")));
            }

            if (data.HasField("user_authkey"))
            {
                PlayerPrefs.SetString(PlayerPrefsMethod.USER_AUTHKEY, APIMethod.JSONReturnString(data.GetField("user_authkey")));
            }

            if (data.HasField("user_id"))
            {
                PlayerPrefs.SetString(PlayerPrefsMethod.USER_ID, APIMethod.JSONReturnString(data.GetField("user_id")));
            }

            if (data.HasField("user_name"))
            {
                string userName = System.Text.RegularExpressions.Regex.Unescape(APIMethod.JSONReturnString(data.GetField("user_name")));
                playerData.user_name = userName;
                UserInfo.name = userName;
            }

            if (data.HasField("user_invite_no"))
            {
                playerData.user_invite_no = APIMethod.JSONReturnString(data.GetField("user_invite_no"));
            }

            if (data.HasField("user_level"))
            {
                playerData.user_level = APIMethod.JSONReturnInt(data.GetField("user_level"));
                UserInfo.level = playerData.user_level;
                // As with the account, the level reaches Tapjoy only while it is connected.
                if (Tapjoy.IsConnected)
                    Tapjoy.SetUserLevel(UserInfo.level);
            }

            if (data.HasField("user_experience"))
            {
                playerData.user_experience = APIMethod.JSONReturnInt(data.GetField("user_experience"));
                UserInfo.experience = playerData.user_experience;
                // EXP is the fraction of the current level already earned, from 0 to 1, computed
                // from the level table by UserExpRatioValue.
                UserInfo.EXP = GameFormula.UserExpRatioValue(UserInfo.experience);
            }

            if (data.HasField("user_max_energy"))
            {
                playerData.user_max_energy = APIMethod.JSONReturnInt(data.GetField("user_max_energy"));
                UserCash.max_energy = playerData.user_max_energy;

            }
            if (data.HasField("user_energy_addition"))
            {
                playerData.user_energy_addition = APIMethod.JSONReturnInt(data.GetField("user_energy_addition"));
            }

            if (data.HasField("user_coin"))
            {
                playerData.user_coin = APIMethod.JSONReturnInt(data.GetField("user_coin"));
                UserCash.coin = playerData.user_coin;
            }

            if (data.HasField("user_diamond"))
            {
                playerData.user_diamond = APIMethod.JSONReturnInt(data.GetField("user_diamond"));
                // Diamonds shown are paid plus free. Both this block and the next recompute the
                // sum, so the displayed total is right whichever of the two fields a payload
                // carries. The stored value is used for the field it omits.
                UserCash.diamond = playerData.user_diamond + playerData.user_diamond_free;
            }

            if (data.HasField("user_diamond_free"))
            {
                playerData.user_diamond_free = APIMethod.JSONReturnInt(data.GetField("user_diamond_free"));
                UserCash.diamond = playerData.user_diamond + playerData.user_diamond_free;
            }

            if (data.HasField("user_item_bag"))
            {
                playerData.user_item_bag = APIMethod.JSONReturnInt(data.GetField("user_item_bag"));
            }

            if (data.HasField("user_item_bag_buy"))
            {
                playerData.user_item_bag_buy = APIMethod.JSONReturnInt(data.GetField("user_item_bag_buy"));
            }

            if (data.HasField("user_item_bag_used"))
            {
                playerData.user_item_bag_used = APIMethod.JSONReturnInt(data.GetField("user_item_bag_used"));
            }

            if (data.HasField("user_pet_bag"))
            {
                playerData.user_pet_bag = APIMethod.JSONReturnInt(data.GetField("user_pet_bag"));
            }

            if (data.HasField("user_pet_bag_buy"))
            {
                playerData.user_pet_bag_buy = APIMethod.JSONReturnInt(data.GetField("user_pet_bag_buy"));
            }

            if (data.HasField("user_pet_bag_used"))
            {
                playerData.user_pet_bag_used = APIMethod.JSONReturnInt(data.GetField("user_pet_bag_used"));
            }

            if (data.HasField("energy_base"))
            {
                playerData.energy_base = APIMethod.JSONReturnInt(data.GetField("energy_base"));
            }

            if (data.HasField("user_energy_recovery_time"))
            {
                // DateTime.Parse throws on text it cannot read, which would stop the rest of this
                // method.
                playerData.user_energy_recovery_time = DateTime.Parse(APIMethod.JSONReturnString(data.GetField("user_energy_recovery_time")));
                playerData.user_energy_next_recovery_time = DateTime.Parse(APIMethod.JSONReturnString(data.GetField("user_energy_recovery_time")));
                // Next recovery is the recovery time plus energy_base seconds; for example,
                // 10:00:00 with energy_base 300 gives 10:05:00. energy_base is parsed earlier in
                // this method, so a payload carrying both uses its new value, and a payload
                // without energy_base falls back to the previous one.
                playerData.user_energy_next_recovery_time = playerData.user_energy_next_recovery_time.Add(new TimeSpan(0, 0, playerData.energy_base));
            }

            if (data.HasField("user_last_login_time"))
            {
                playerData.user_last_login_time = DateTime.Parse(APIMethod.JSONReturnString(data.GetField("user_last_login_time")));
                // The realtime snapshot is taken in the same step as the login time, so
                // CalculateBuffTime's elapsed term starts from zero at the moment the server's
                // time arrived.
                lastRealtimeSinceStartup = Time.realtimeSinceStartup;
            }

            if (data.HasField("user_energy"))
            {
                playerData.user_energy = APIMethod.JSONReturnInt(data.GetField("user_energy"));
                UserCash.energy = playerData.user_energy;
            }

            if (data.HasField("user_exp_add_start_time"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("user_exp_add_start_time"));
                // The all-zero date string marks an unset time and becomes new DateTime(), which
                // is DateTime.MinValue; any other text goes to DateTime.Parse. A minimum end time
                // makes CalculateBuffTime negative, so that buff reads as inactive. Every start
                // and end field below follows the same rule.
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.user_exp_add_start_time = new DateTime();
                }
                else
                {
                    playerData.user_exp_add_start_time = DateTime.Parse(time);
                }
            }

            if (data.HasField("user_exp_add_end_time"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("user_exp_add_end_time"));
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.user_exp_add_end_time = new DateTime();
                }
                else
                {
                    playerData.user_exp_add_end_time = DateTime.Parse(time);
                }
            }

            if (data.HasField("user_coin_add_start_time"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("user_coin_add_start_time"));
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.user_coin_add_start_time = new DateTime();
                }
                else
                {
                    playerData.user_coin_add_start_time = DateTime.Parse(time);
                }
            }

            if (data.HasField("user_coin_add_end_time"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("user_coin_add_end_time"));
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.user_coin_add_end_time = new DateTime();
                }
                else
                {
                    playerData.user_coin_add_end_time = DateTime.Parse(time);
                }

            }

            if (data.HasField("user_atk_add_start_time"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("user_atk_add_start_time"));
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.user_atk_add_start_time = new DateTime();
                }
                else
                {
                    playerData.user_atk_add_start_time = DateTime.Parse(time);
                }
            }

            if (data.HasField("user_atk_add_end_time"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("user_atk_add_end_time"));
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.user_atk_add_end_time = new DateTime();
                }
                else
                {
                    playerData.user_atk_add_end_time = DateTime.Parse(time);
                }
            }

            if (data.HasField("user_hp_add_start_time"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("user_hp_add_start_time"));
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.user_hp_add_start_time = new DateTime();
                }
                else
                {
                    playerData.user_hp_add_start_time = DateTime.Parse(time);
                }
            }

            if (data.HasField("user_hp_add_end_time"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("user_hp_add_end_time"));
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.user_hp_add_end_time = new DateTime();
                }
                else
                {
                    playerData.user_hp_add_end_time = DateTime.Parse(time);
                }
            }

            // The lucky start and end feed LuckyTime in Update and are parsed with the same
            // zero-date rule as the buffs above.
            if (data.HasField("ponta_lucky_start"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("ponta_lucky_start"));
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.ponta_lucky_start = new DateTime();
                }
                else
                {
                    playerData.ponta_lucky_start = DateTime.Parse(time);
                }
            }

            if (data.HasField("ponta_lucky_end"))
            {
                string time = APIMethod.JSONReturnString(data.GetField("ponta_lucky_end"));
                if (time == "0000-00-00 00:00:00")
                {
                    playerData.ponta_lucky_end = new DateTime();
                }
                else
                {
                    playerData.ponta_lucky_end = DateTime.Parse(time);
                }
            }
            // Stored as plain integers in playerData; nothing in this file reads them back.
            if (data.HasField("ponta_roulette_normal_first"))
            {
                playerData.ponta_roulette_normal_first = APIMethod.JSONReturnInt(data.GetField("ponta_roulette_normal_first"));
            }
            if (data.HasField("ponta_roulette_special_first"))
            {
                playerData.ponta_roulette_special_first = APIMethod.JSONReturnInt(data.GetField("ponta_roulette_special_first"));
            }

            if (data.HasField("user_continuous_login_num"))
            {
                playerData.user_continuous_login_num = APIMethod.JSONReturnInt(data.GetField("user_continuous_login_num"));
            }

            if (data.HasField("user_ponta_id"))
            {
                string ponta_id = APIMethod.JSONReturnString(data.GetField("user_ponta_id"));
                // An empty or null ID is skipped, so it cannot overwrite an ID already saved.
                if (!string.IsNullOrEmpty(ponta_id))
                {
                    PlayerPrefs.SetString(PlayerPrefsMethod.USER_PONTA_ID, ponta_id);
                }
            }

            if (data.HasField("user_ponta"))
            {
                // The server's total is not applied at once. The shown total is the last value
                // saved locally by AddPontaPoint, or 0 if none was saved, and the difference from
                // the server total is kept as pending in user_add_ponta. For example, a saved 100
                // and a server 150 show 100P with 50 pending until AddPontaPoint runs.
                playerData.user_ponta = PlayerPrefs.HasKey(PlayerPrefsMethod.USER_PONTA) ? PlayerPrefs.GetInt(PlayerPrefsMethod.USER_PONTA) : 0;
                playerData.user_add_ponta = APIMethod.JSONReturnInt(data.GetField("user_ponta")) - playerData.user_ponta;
                // {0:N0} adds the current culture's group separators and no decimals, so 1500
                // becomes 1,500P under an English culture.
                UserCash.ponta = string.Format("{0:N0}P", playerData.user_ponta);
            }

            if (data.HasField("over20"))
            {
                playerData.over20 = APIMethod.JSONReturnInt(data.GetField("over20"));
            }
        }

        /// <summary>
        /// data.list holds the section's array entries, and each one is passed unchanged to
        /// PlayerData.AddParty in payload order.
        /// </summary>
        public void SyncUserParty(JSONObject data)
        {
            Debug.Log("SyncUserParty");
            if (data == null)
            {
                return;
            }
            foreach(JSONObject record in data.list)
            {
                playerData.AddParty(record);
            }
        }

        /// <summary>
        /// A record whose user_pet_existence is 2 is removed through DelPet. Any other value, or a
        /// record without the field (treated as 0), is passed to AddPet.
        /// </summary>
        public void SyncUserPet(JSONObject data)
        {
            Debug.Log("SyncUserPet");
            if (data == null)
            {
                return;
            }
            foreach(JSONObject record in data.list)
            {
                int existence = 0;
                if(record.HasField("user_pet_existence")){
                    existence = APIMethod.JSONReturnInt(record.GetField("user_pet_existence"));
                }
                if(existence == 2)
                {
                    playerData.DelPet (record);
                }
                else
                {
                    playerData.AddPet (record);
                }
            }
        }

        /// <summary>
        /// Same existence rule as SyncUserPet, using user_reward_existence. The reward count in
        /// UserInfo is refreshed after the loop from the resulting RewardList, so it also reflects
        /// deletions.
        /// </summary>
        public void SyncUserRewardBox(JSONObject data)
        {
            Debug.Log("SyncUserRewardBox");
            if (data == null)
            {
                return;
            }
            foreach (JSONObject record in data.list)
            {
                int existence = 0;
                if (record.HasField("user_reward_existence"))
                {
                    existence = APIMethod.JSONReturnInt(record.GetField("user_reward_existence"));
                }
                if (existence == 2)
                {
                    playerData.DelReward(record);
                }
                else
                {
                    playerData.AddReward(record);
                }
            }
            // The guard skips the count once OnDestroy has cleared UserInfo.
            if (UserInfo != null)
            {
                UserInfo.RewardNumber = playerData.RewardList.Count;
            }
        }

        /// <summary>
        /// Each collection book page record goes to UpdateCollectPageList; the next method does the
        /// same for pet entries through UpdateCollectPetList.
        /// </summary>
        public void SyncUserCollectBookPage(JSONObject data)
        {
            Debug.Log("SyncUserCollectBookPage");
            if (data == null)
            {
                return;
            }
            foreach(JSONObject record in data.list)
            {
                playerData.UpdateCollectPageList(record);
            }
        }

        public void SyncUserCollectBookPet(JSONObject data)
        {
            Debug.Log("SyncUserCollectBookPet");
            if (data == null)
            {
                return;
            }
            foreach(JSONObject record in data.list)
            {
                playerData.UpdateCollectPetList(record);
            }
        }

        public void SyncUserFriend(JSONObject data)
        {
            Debug.Log("SyncUserFriend");
            if (data == null)
            {
                return;
            }
            foreach(JSONObject record in data.list)
            {
                playerData.AddFriend(record);
            }
        }

        /// <summary>
        /// Fills the random friend list from friend_list. It is kept apart from the player's own
        /// friends, which SyncUserFriend adds through AddFriend.
        /// </summary>
        public void SyncRamdomFriend(JSONObject data)
        {
            Debug.Log("SyncRamdomFriend");
            if (data == null)
            {
                return;
            }
            foreach(JSONObject record in data.list)
            {
                playerData.AddRandomFriend(record);
            }
        }

        /// <summary>
        /// Pending friend requests come from user_friend_list_wait_agree. After the loop, the
        /// invite count in UserInfo is set from the resulting InviteList.
        /// </summary>
        public void SyncUserInvite(JSONObject data)
        {
            Debug.Log("SyncUserInvite");
            if (data == null)
            {
                return;
            }
            foreach(JSONObject record in data.list)
            {
                playerData.AddInvite(record);
            }
            if (UserInfo != null)
            {
                UserInfo.InviteNumber = playerData.InviteList.Count;
            }
        }

        public void SyncUserAward(JSONObject data)
        {
            Debug.Log("SyncUserAward");
            if (data == null)
            {
                return;
            }
            foreach(JSONObject record in data.list)
            {
                playerData.AddAward(record);
            }
        }

        /// <summary>
        /// Only the last entry of the completed mission list counts, and its mission_id is saved to
        /// PlayerPrefs. An empty list saves 0. A last entry without mission_id leaves the saved
        /// value as it was.
        /// </summary>
        public void SyncUserMissionCompleteList(JSONObject data)
        {
            Debug.Log("SyncUserMissionCompleteList");
            if (data == null)
            {
                return;
            }
            if(data.list.Count == 0)
            {
                PlayerPrefs.SetInt(PlayerPrefsMethod.COMPLETE_MISSION_ID, 0);
                return;
            }
            JSONObject record = data.list[data.list.Count-1];
            if(record.HasField("mission_id"))
            {
                int mission_id = APIMethod.JSONReturnInt(record.GetField("mission_id"));
                PlayerPrefs.SetInt(PlayerPrefsMethod.COMPLETE_MISSION_ID, mission_id);
            }
        }

        /// <summary>
        /// The item count decides the action. A record with user_item_num 0, or without the field,
        /// is removed with DelItem; any other count goes to AddItem.
        /// </summary>
        public void SyncUserItem(JSONObject data)
        {
            Debug.Log("SyncUserItem");
            if (data == null)
            {
                return;
            }
            foreach (JSONObject record in data.list)
            {
                int Num = 0;
                if (record.HasField("user_item_num"))
                {
                    Num = APIMethod.JSONReturnInt(record.GetField("user_item_num"));
                }
                if (Num == 0)
                {
                    playerData.DelItem(record);
                }
                else
                {
                    playerData.AddItem(record);
                }
            }
        }

        public void SyncPost(JSONObject data)
        {
            Debug.Log("SyncPost");
            if (data == null)
            {
                return;
            }
            foreach (JSONObject record in data.list)
            {
                playerData.AddPost (record);
            }
        }

        public bool IsFriend(int id)
        {
            return playerData.IsFriend(id);
        }

        /// <summary>
        /// Applies the pending difference computed in SyncUserInfo. It adds the difference to the
        /// total and zeroes it, so a second call adds nothing. It then saves the new total to
        /// PlayerPrefs, where the next sync compares against it, and refreshes the displayed text.
        /// </summary>
        public void AddPontaPoint ()
        {
            Debug.Log("AddPontaPoint");
            playerData.user_ponta += playerData.user_add_ponta;
            playerData.user_add_ponta = 0;
            PlayerPrefs.SetInt(PlayerPrefsMethod.USER_PONTA, playerData.user_ponta);
            UserCash.ponta = string.Format("{0:N0}P", playerData.user_ponta);
        }
    }

    /// <summary>
    /// Level, experience and price formulas. Level lookups walk DataTableManager.Instance._lvDatas
    /// by key 1, 2, 3 and so on up to the table's count, so they rely on consecutive level keys
    /// starting at 1. Each row carries a Player threshold for the player and rare1 to rare5
    /// thresholds for pets of each rarity.
    /// </summary>
    public static class GameFormula
    {
        /// <summary>
        /// Fraction of the way from the current level's threshold to the next. With thresholds 0,
        /// 100 and 250 for levels 1 to 3 and Exp 150, the current row is level 2 (100) and the next
        /// is level 3 (250), giving (150 - 100) / 150, about 0.33. Past the last threshold, both
        /// lookups return the final row, the levels match, and the result is 1.
        /// </summary>
        public static float UserExpRatioValue(int Exp)
        {
            LVData lv_1 = GetUserBasicEXPValue(Exp);
            LVData lv_2 = GetUserRequireEXPValue(Exp);
            if (lv_1.lv == lv_2.lv)
            {
                return 1;
            }
            else
            {
                return (Exp - lv_1.Player) / (float)(lv_2.Player - lv_1.Player);
            }

        }

        /// <summary>
        /// Returns the row of the level the player is in. The loop stops at the first row whose
        /// Player threshold is above Exp and then steps back one key. When Exp passes every
        /// threshold, the loop ends on the last row.
        /// </summary>
        public static LVData GetUserBasicEXPValue(int Exp)
        {
            LVData lv = null;
            for (int i = 0; i < DataTableManager.Instance._lvDatas.Count; i++)
            {
                DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i + 1), out lv);
                if (Exp < lv.Player)
                {
                    DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i), out lv);
                    break;
                }
            }
            return lv;
        }

        /// <summary>
        /// Returns the next level's row, which is the first row whose Player threshold is above
        /// Exp, or the last row once Exp passes all of them. UserExpRatioValue uses it as the upper
        /// bound.
        /// </summary>
        public static LVData GetUserRequireEXPValue(int Exp)
        {
            LVData lv = null;
            for (int i = 0; i < DataTableManager.Instance._lvDatas.Count; i++)
            {
                DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i + 1), out lv);
                if (Exp < lv.Player)
                {
                    break;
                }
            }
            return lv;
        }

        /// <summary>
        /// Sell price is the rarity's base SellPrice plus 10 per level; for example, SellPrice 200
        /// at level 5 gives 250.
        /// </summary>
        public static uint PetSellValue(int Rare, int Level)
        {
            PetRareData data = DataTableManager.GetPetRareData((ushort)Rare);
            return (uint)(data.SellPrice + Level * 10);
        }

        /// <summary>
        /// Same ratio as UserExpRatioValue, but it reads the threshold column for the pet's rarity
        /// and respects the pet's level cap. A rarity outside 1 to 5 matches no case and returns 0,
        /// unless the two rows are equal, which gives 1.
        /// </summary>
        public static float PetExpRatioValue(int Rare, int Exp, int Enhanced)
        {
            float ratio = 0.0f;
            LVData lv_1 = GetPetBasicEXPValue(Rare, Exp, Enhanced);
            LVData lv_2 = GetPetRequireEXPValue(Rare, Exp, Enhanced);
            if (lv_1.lv == lv_2.lv)
            {
                ratio = 1;
            }
            else
            {
                switch (Rare)
                {
                    case 1:
                        ratio = (Exp - lv_1.rare1) / (float)(lv_2.rare1 - lv_1.rare1);
                        break;
                    case 2:
                        ratio = (Exp - lv_1.rare2) / (float)(lv_2.rare2 - lv_1.rare2);
                        break;
                    case 3:
                        ratio = (Exp - lv_1.rare3) / (float)(lv_2.rare3 - lv_1.rare3);
                        break;
                    case 4:
                        ratio = (Exp - lv_1.rare4) / (float)(lv_2.rare4 - lv_1.rare4);
                        break;
                    case 5:
                        ratio = (Exp - lv_1.rare5) / (float)(lv_2.rare5 - lv_1.rare5);
                        break;
                }
            }
            return ratio;
        }

        /// <summary>
        /// Current level row for a pet, limited by its cap of MaxLevel plus 5 per enhancement; for
        /// example, MaxLevel 30 with Enhanced 2 gives 40. Below the cap, it works like
        /// GetUserBasicEXPValue on the rarity's column, stepping back one key from the first
        /// threshold above Exp. When no row below the cap has a threshold above Exp, the walk stops
        /// at the first row whose level reaches the cap and returns it unchanged. This and
        /// GetPetRequireEXPValue then return the same row, and callers report 1 or MAX.
        /// </summary>
        public static LVData GetPetBasicEXPValue(int Rare, int Exp, int Enhanced)
        {
            LVData lv = null;
            PetRareData data = DataTableManager.GetPetRareData((ushort)Rare);
            int max_level = data.MaxLevel + Enhanced * 5;
            for (int i = 0; i < DataTableManager.Instance._lvDatas.Count; i++)
            {
                DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i + 1), out lv);
                if (lv.lv >= max_level)
                {
                    break;
                }
                else
                {
                    if (Rare == 1 && Exp < lv.rare1)
                    {
                        DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i), out lv);
                        break;
                    }
                    else if (Rare == 2 && Exp < lv.rare2)
                    {
                        DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i), out lv);
                        break;
                    }
                    else if (Rare == 3 && Exp < lv.rare3)
                    {
                        DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i), out lv);
                        break;
                    }
                    else if (Rare == 4 && Exp < lv.rare4)
                    {
                        DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i), out lv);
                        break;
                    }
                    else if (Rare == 5 && Exp < lv.rare5)
                    {
                        DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i), out lv);
                        break;
                    }
                }

            }
            return lv;
        }

        /// <summary>
        /// Next level row for a pet: the first row below the cap whose rarity threshold is above
        /// Exp, otherwise the cap row. It differs from GetPetBasicEXPValue only in not stepping
        /// back one key.
        /// </summary>
        public static LVData GetPetRequireEXPValue(int Rare, int Exp, int Enhanced)
        {
            LVData lv = null;
            PetRareData data = DataTableManager.GetPetRareData((ushort)Rare);
            int max_level = data.MaxLevel + Enhanced * 5;
            for (int i = 0; i < DataTableManager.Instance._lvDatas.Count; i++)
            {
                DataTableManager.Instance._lvDatas.TryGetValue((UInt16)(i + 1), out lv);
                if (lv.lv >= max_level)
                {
                    break;
                }
                else
                {
                    if (Rare == 1 && Exp < lv.rare1)
                    {
                        break;
                    }
                    else if (Rare == 2 && Exp < lv.rare2)
                    {
                        break;
                    }
                    else if (Rare == 3 && Exp < lv.rare3)
                    {
                        break;
                    }
                    else if (Rare == 4 && Exp < lv.rare4)
                    {
                        break;
                    }
                    else if (Rare == 5 && Exp < lv.rare5)
                    {
                        break;
                    }
                }

            }
            return lv;
        }

        /// <summary>
        /// Progress text in the form Exp/next threshold; for example, "150/250" for a rarity 2 pet
        /// whose next rare2 threshold is 250. It is "MAX" when both lookups return the same row,
        /// and a rarity outside 1 to 5 otherwise leaves the empty string.
        /// </summary>
        public static string GetPetExpString(int Rare, int Exp, int Enhanced)
        {
            string exp_string = string.Empty;
            LVData lv_1 = GetPetBasicEXPValue(Rare, Exp, Enhanced);
            LVData lv_2 = GetPetRequireEXPValue(Rare, Exp, Enhanced);
            if (lv_1.lv == lv_2.lv)
            {
                exp_string = "MAX";
            }
            else
            {
                switch (Rare)
                {
                    case 1:
                        exp_string = string.Format("{0}/{1}", Exp, lv_2.rare1);
                        break;
                    case 2:
                        exp_string = string.Format("{0}/{1}", Exp, lv_2.rare2);
                        break;
                    case 3:
                        exp_string = string.Format("{0}/{1}", Exp, lv_2.rare3);
                        break;
                    case 4:
                        exp_string = string.Format("{0}/{1}", Exp, lv_2.rare4);
                        break;
                    case 5:
                        exp_string = string.Format("{0}/{1}", Exp, lv_2.rare5);
                        break;
                }
            }
            return exp_string;
        }

        /// <summary>
        /// Experience a pet gives as enhancement material: the rarity's EnhancExp plus a tenth of
        /// the pet's own Exp, rounded, then multiplied by 1.5 and rounded again when IsSame is
        /// true. For example, EnhancExp 100 and Exp 250 give 125, or 188 with IsSame, since
        /// Mathf.RoundToInt rounds 187.5 to the even 188.
        /// </summary>
        public static int GetPetFertilizerEXPValue(int Rare, int Exp, bool IsSame)
        {
            int exp = 0;
            PetRareData data = DataTableManager.GetPetRareData((ushort)Rare);
            exp = Mathf.RoundToInt(data.EnhancExp + Exp*0.1f);
            if(IsSame)
            {
                exp = Mathf.RoundToInt(exp*1.5f);
            }
            return exp;
        }

        /// <summary>
        /// Coin cost is rarity A's EnhancePrice times Level_A plus rarity B's RarePrice times
        /// Level_B. For example, prices of 10 and 20 with levels 5 and 3 give 10 x 5 + 20 x 3 =
        /// 110.
        /// </summary>
        public static int GetPetLevelUpNeedCoinValue(int Rare_A, int Level_A, int Rare_B, int Level_B)
        {
            PetRareData data_A = DataTableManager.GetPetRareData((ushort)Rare_A);
            PetRareData data_B = DataTableManager.GetPetRareData((ushort)Rare_B);
            return data_A.EnhancePrice * Level_A + data_B.RarePrice * Level_B;
        }

        /// <summary>
        /// Threshold of the given level in the column for the rarity, cast to int. A rarity outside
        /// 1 to 5 returns 0.
        /// </summary>
        public static int GetLVExp(int Rare, int Level)
        {
            LVData data = DataTableManager.GetLVData((ushort)Level);
            switch (Rare)
            {
                case 1:
                    return (int)data.rare1;
                case 2:
                    return (int)data.rare2;
                case 3:
                    return (int)data.rare3;
                case 4:
                    return (int)data.rare4;
                case 5:
                    return (int)data.rare5;
                default:
                    return 0;
            }
        }
    }
}

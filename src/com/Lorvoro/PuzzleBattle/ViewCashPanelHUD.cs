/*
 * Runs the cash panel on screen: it creates ContextCashPanelHUD in Awake and keeps its values
 * current. Each frame, Update turns the player's energy into the panel's text; while energy is
 * below 5 it counts down to the next recovery and adds one energy when that time passes. A
 * one-second repeating call to ChangeBuff rotates the buff icon through the active buffs.
 * UpdateBuffTips, subscribed to UserBuff.UpdateBuffTips while the panel is enabled, lays out timer
 * rows for the active buffs. Other screens change what the panel shows through SetViewData with a
 * key and a value.
 */
using UnityEngine;
using System;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// ViewCashPanelHUD
    /// </summary>
    public class ViewCashPanelHUD : ViewBase
    {
        public ContextCashPanelHUD Context;
        /// <summary>
        /// Four rows matched by their object names Exp, Coin, Atk and Hp; UpdateBuffTips does
        /// nothing unless exactly four are assigned.
        /// </summary>
        public GameObject[] BuffTimer;
        public UIWidget BuffTipBG;
        private DateTime RecoveryTime;
        /// <summary>
        /// Icon names in the same order as BuffStatus: exp, coin, atk, hp.
        /// </summary>
        string[] BuffIcon = { "buff_exp", "buff_coin", "buff_atk", "buff_hp" };
        bool[] BuffStatus = new bool[4];
        /// <summary>
        /// Index of the icon shown last, where -1 means none is shown; ChangeBuff starts its search
        /// from here.
        /// </summary>
        private int BuffIndex = -1;

        void Awake()
        {
            Context = new ContextCashPanelHUD();
            SetContext(Context);
            // ChangeBuff runs at once and then every second until OnDestroy cancels it.
            InvokeRepeating("ChangeBuff", 0f, 1f);
        }

        void OnEnable()
        {
            DatabaseManager.Instance.UserBuff.UpdateBuffTips += new Action(UpdateBuffTips);
        }

        void OnDisable()
        {
            // Sets the delegate to an empty action, so UpdateBuffTips stops firing here until
            // OnEnable adds it again.
            if (DatabaseManager.Instance != null)
                DatabaseManager.Instance.UserBuff.UpdateBuffTips = () => { };
        }

        void OnDestroy()
        {
            CancelInvoke();
        }

        // Update is called once per frame
        void Update()
        {
            // Energy above 5 is shown as the surplus, for example 7 as "+2"; exactly 5 shows
            // "Full".
            if (Context.UserCash.energy > 5)
            {
                Context.EnergyRecoveryTime = "+" + (Context.UserCash.energy - 5);
            }
            else if (Context.UserCash.energy == 5)
            {
                Context.EnergyRecoveryTime = "Full";
            }
            else
            {
                // Time left is the gap between the next recovery time and the last login time,
                // both from player data, minus the real time since DatabaseManager's last sync.
                TimeSpan sinceLastSync = TimeSpan.FromSeconds(Time.realtimeSinceStartup - DatabaseManager.lastRealtimeSinceStartup);
                TimeSpan result = TimeSpan.FromTicks((DatabaseManager.playerData.user_energy_next_recovery_time.Ticks - DatabaseManager.playerData.user_last_login_time.Ticks) - sinceLastSync.Ticks);

                // Once the countdown passes zero, one energy is added to both copies and both
                // recovery times move forward by energy_base seconds. Example: a result of -2 s
                // with energy_base 300 becomes 298 s and shows "4:58". Only one energy is added
                // per frame; a larger gap is made up over later frames while energy stays below 5.
                if (result.Ticks < 0)
                {
                    DatabaseManager.playerData.user_energy++;
                    DatabaseManager.Instance.UserCash.energy++;

                    DatabaseManager.playerData.user_energy_next_recovery_time =
                        DatabaseManager.playerData.user_energy_next_recovery_time.Add(new TimeSpan(0, 0, DatabaseManager.playerData.energy_base));
                    DatabaseManager.playerData.user_energy_recovery_time =
                        DatabaseManager.playerData.user_energy_recovery_time.Add(new TimeSpan(0, 0, DatabaseManager.playerData.energy_base));

                    result = result.Add(new TimeSpan(0, 0, DatabaseManager.playerData.energy_base));
                }

                // Only Minutes and Seconds are shown, so any whole hours are dropped from the
                // text.
                Context.EnergyRecoveryTime = string.Format("{0}:{1:00}", result.Minutes, result.Seconds);
            }
        }

        public override void SetViewData(params object[] _data)
        {
            // The first argument is the key and the second is its value. The casts expect a bool
            // for the View keys and ShowBuffTips, an int for SetLayer and a date string for
            // UpdateTime. Unknown keys are ignored.
            string key = _data[0].ToString();

            if (Context != null)
            {
                switch (key)
                {
                    case "ViewEnergy":
                        Context.ViewEnergy = (bool)_data[1];
                        break;

                    case "ViewCoin":
                        Context.ViewCoin = (bool)_data[1];
                        break;

                    case "ViewDiamond":
                        Context.ViewDiamond = (bool)_data[1];
                        break;

                    case "ViewPonta":
                        Context.ViewPonta = (bool)_data[1];
                        break;

                    case "UpdateTime":
                        RecoveryTime = DateTime.Parse(_data[1].ToString());
                        break;

                    case "SetLayer":
                        int layer = (int)_data[1];
                        NGUITools.SetLayer(gameObject, layer);
                        break;

                    case "ViewBuff":
                        Context.ViewBuff = (bool)_data[1];
                        break;

                    case "ViewBuffTips":
                        Context.ViewBuffTips = (bool)_data[1];
                        break;

                    case "ShowBuffTips":
                        Context.ShowBuffTips = (bool)_data[1];
                        break;
                }
            }
        }

        void UpdateBuffTips()
        {
            if (BuffTimer.Length == 4 && Context != null)
            {
                int index = 0;
                for (int i = 0; i < BuffTimer.Length; i++)
                {
                    bool IsActive = false;
                    // The row's name decides which buff it shows. A buff counts as active when its
                    // player-data flag equals 2, and its timer is copied from UserBuff only then.
                    switch (BuffTimer[i].name)
                    {
                        case "Exp":
                            IsActive = DatabaseManager.playerData.user_exp_add == 2 ? true : false;
                            if (IsActive)
                            {
                                Context.ExpTimer.TotalHours = (int)DatabaseManager.Instance.UserBuff.ExpTime.TotalHours;
                                Context.ExpTimer.Minutes = DatabaseManager.Instance.UserBuff.ExpTime.Minutes;
                                Context.ExpTimer.Seconds = DatabaseManager.Instance.UserBuff.ExpTime.Seconds;
                            }
                            break;
                        case "Coin":
                            IsActive = DatabaseManager.playerData.user_coin_add == 2 ? true : false;
                            if (IsActive)
                            {
                                Context.CoinTimer.TotalHours = (int)DatabaseManager.Instance.UserBuff.CoinTime.TotalHours;
                                Context.CoinTimer.Minutes = DatabaseManager.Instance.UserBuff.CoinTime.Minutes;
                                Context.CoinTimer.Seconds = DatabaseManager.Instance.UserBuff.CoinTime.Seconds;
                            }
                            break;
                        case "Atk":
                            IsActive = DatabaseManager.playerData.user_atk_add == 2 ? true : false;
                            if (IsActive)
                            {
                                Context.AtkTimer.TotalHours = (int)DatabaseManager.Instance.UserBuff.AtkTime.TotalHours;
                                Context.AtkTimer.Minutes = DatabaseManager.Instance.UserBuff.AtkTime.Minutes;
                                Context.AtkTimer.Seconds = DatabaseManager.Instance.UserBuff.AtkTime.Seconds;
                            }
                            break;
                        case "Hp":
                            IsActive = DatabaseManager.playerData.user_hp_add == 2 ? true : false;
                            if (IsActive)
                            {
                                Context.HpTimer.TotalHours = (int)DatabaseManager.Instance.UserBuff.HpTime.TotalHours;
                                Context.HpTimer.Minutes = DatabaseManager.Instance.UserBuff.HpTime.Minutes;
                                Context.HpTimer.Seconds = DatabaseManager.Instance.UserBuff.HpTime.Seconds;
                            }
                            break;
                    }

                    NGUITools.SetActive(BuffTimer[i], IsActive);
                    if (IsActive)
                    {
                        // Active rows stack downward 50 units apart starting at y = -25: the first
                        // at -25, the second at -75, and so on. Inactive rows are hidden and take
                        // no slot.
                        index++;
                        BuffTimer[i].transform.localPosition = new Vector3(-2, -25f + -50 * (index - 1), 0);
                    }
                }

                if (BuffTipBG != null)
                {
                    if (index == 0)
                    {
                        NGUITools.SetActive(BuffTipBG.gameObject, false);
                    }
                    else
                    {
                        // The background is 50 units tall per active row plus 10, for example 110
                        // for two rows, and is hidden when no row is active.
                        BuffTipBG.height = (index * 50) + 10;
                        NGUITools.SetActive(BuffTipBG.gameObject, true);
                    }
                }
            }
        }

        void ChangeBuff()
        {
            if (Context != null)
            {
                BuffStatus[0] = DatabaseManager.playerData.user_exp_add == 2 ? true : false;
                BuffStatus[1] = DatabaseManager.playerData.user_coin_add == 2 ? true : false;
                BuffStatus[2] = DatabaseManager.playerData.user_atk_add == 2 ? true : false;
                BuffStatus[3] = DatabaseManager.playerData.user_hp_add == 2 ? true : false;

                // Steps BuffIndex forward from the last shown icon to the next active buff,
                // treating -1 as a slot between index 3 and index 0. Five steps cover the four
                // buffs and -1, so if none is active the sixth pass leaves -1. Example with exp
                // and atk active: from 0 it stops at 2, then from 2 it passes 3 and -1 and stops
                // at 0.
                for (int i = 0; i < 6; i++)
                {
                    if (i == 5)
                    {
                        BuffIndex = -1;
                        break;
                    }

                    BuffIndex += 1;
                    if (BuffIndex == 4)
                    {
                        BuffIndex = -1;
                    }

                    if (BuffIndex != -1 && BuffStatus[BuffIndex])
                    {
                        break;
                    }
                }

                if (BuffIndex != -1)
                {
                    Context.BuffIcon = BuffIcon[BuffIndex];
                }

                // ShowBuff is false exactly when no buff is active; BuffIcon then keeps its last
                // name.
                Context.ShowBuff =  BuffIndex != -1 ? true :false;
            }
        }
    }
}

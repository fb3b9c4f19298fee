/*
 * Key names for values kept in Unity's PlayerPrefs: account and login data, language and audio
 * settings, mission progress, stage offsets, item use, daily reward time and Ponta data. Stored
 * values persist between runs, so changing a key string means values saved under the old key are
 * no longer found.
 */
using System;
using UnityEngine;

namespace com.Lorvoro.PuzzleBattle
{
    public static class PlayerPrefsMethod
    {
        /// <summary>
        /// These are plain static fields, not const or readonly, so any assignment changes the key
        /// for every later read and write.
        /// </summary>
        public static String USER_ACCOUNT = "user_account";
        public static String USER_AUTHKEY = "user_authkey";
        public static String USER_ID = "user_id";
        public static String USER_PASSWORD = "user_password";
        
        public static String LANGUAGE = "Language";
        public static String MUSIC = "Music";
        public static String SOUND = "Sound";

        public static String LAST_MISSION_ID = "last_mission_id";
        public static String NOW_COMPLETE_MISSION_ID = "now_complete_mission_id";
        
        public static String COMPLETE_MISSION_ID = "complete_mission_id";

        public static String STAGE_OFFSET_X = "stage_offset_x";
        public static String STAGE_OFFSET_Y = "stage_offset_y";

        public static String USER_USE_ITEM = "user_use_item";
        public static String DAILY_REWARD_TIME = "daily_reward_time";

        public static String USER_PONTA_ID = "user_ponta_id";
        public static String USER_PONTA = "user_ponta";

        public static String PONTA_ROULETTE_NORMAL_MAIN = "ponta_roulette_normal_main";
        public static String PONTA_ROULETTE_NORMAL_SUB = "ponta_roulette_normal_sub";
        public static String PONTA_ROULETTE_SPECIAL_MAIN = "ponta_roulette_special_main";
        public static String PONTA_ROULETTE_SPECIAL_SUB = "ponta_roulette_special_sub";
    }
}

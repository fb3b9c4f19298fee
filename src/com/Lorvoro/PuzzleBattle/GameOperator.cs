/*
 * Boots the game. A single object, kept across scene loads, sets global options, restores audio
 * volumes from saved preferences, seeds default preferences, points analytics and the asset bundle
 * manager at values from the loaded config, then loads LogoScene. A static Instance gives other
 * code access to it, and GachaInfoOpened stores a flag on that instance.
 */
using EZData;
using UnityEngine;
using System.Collections.Generic;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class GameOperator : MonoBehaviour
    {
        public EnumUI GoToUI = EnumUI.None;

        void Awake()
        {
            // Set first, so the static GachaInfoOpened works from here on; the Awake of any later
            // GameOperator would replace it.
            Instance = this;
            DontDestroyOnLoad(this);
            // Clears Unity's asset bundle cache on every launch, so bundles cached by earlier runs
            // are fetched again.
            Caching.CleanCache();
            AnimUnit.DefaultSetting = BattleSetting.AnimationSetting;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Written on every launch, so any stored language is overwritten before it is logged
            // below.
            PlayerPrefs.SetString(PlayerPrefsMethod.LANGUAGE, "Japanese");

            // When no volume is saved, full volume 1 is used and also saved, so the next launch
            // takes the first branch.
            if (PlayerPrefs.HasKey(PlayerPrefsMethod.MUSIC))
            {
                AudioController.SetCategoryVolume("Music", PlayerPrefs.GetFloat(PlayerPrefsMethod.MUSIC));
            }
            else
            {
                AudioController.SetCategoryVolume("Music", 1);
                PlayerPrefs.SetFloat(PlayerPrefsMethod.MUSIC, 1);
            }
            if (PlayerPrefs.HasKey(PlayerPrefsMethod.SOUND))
            {
                AudioController.SetCategoryVolume("Sound", PlayerPrefs.GetFloat(PlayerPrefsMethod.SOUND));
            }
            else
            {
                AudioController.SetCategoryVolume("Sound", 1);
                PlayerPrefs.SetFloat(PlayerPrefsMethod.SOUND, 1);
            }

            // Seeded only when absent, so an existing saved value is left alone.
            if (!PlayerPrefs.HasKey(PlayerPrefsMethod.USER_USE_ITEM))
            {
                PlayerPrefs.SetString(PlayerPrefsMethod.USER_USE_ITEM, "1,True;2,True;3,True;22,True");
            }

            Debug.Log("Language=" + PlayerPrefs.GetString(PlayerPrefsMethod.LANGUAGE));
            Debug.Log("Music=" + PlayerPrefs.GetFloat(PlayerPrefsMethod.MUSIC));
            Debug.Log("Sound=" + PlayerPrefs.GetFloat(PlayerPrefsMethod.SOUND));

            GAv3 = GetComponentInChildren<GoogleAnalyticsV3>();
            if (GAv3 != null)
            {
                GAv3.bundleVersion = ConfigControllerSingleton.instance.GetConfigData<ConfigDef>("config").game.version;
            }
            AssetBundleManager.Instance.ServerUrl = ConfigControllerSingleton.instance.GetConfigData<ConfigDef>("config").patch.url;
        }

        void Start()
        {
            Application.LoadLevel("LogoScene");
        }
        public static readonly List<string> Elements = new List<string> { "stageGround", "stageWater", "stageFire", "stageWind" };
        public static readonly List<string> Hexagons = new List<string> { "HexagonYellow", "HexagonBlue", "HexagonRed", "HexagonGreen" };


        public static GameOperator Instance = null;
        public static GoogleAnalyticsV3 GAv3 = null;

        /// <summary>
        /// Reads false and ignores writes while no GameOperator has woken.
        /// </summary>
        public static bool GachaInfoOpened
        {
            get
            {
                if (Instance != null)
                {
                    return Instance._bShowGachaInfo;
                }
                return false;
            }
            set
            {
                if (Instance != null)
                {
                    Instance._bShowGachaInfo = value;
                }
            }
        }
        private bool _bShowGachaInfo { get; set; }

        void OnDestroy()
        {
            AudioController.StopAll();
        }
    }
}

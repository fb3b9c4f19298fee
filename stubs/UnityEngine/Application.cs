// Part of the stand-in for the Unity engine: Application, Time, Screen, Input, SystemInfo, Debug and Caching.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Japanese = 22,
        Korean = 23
    }

    public static class Application
    {
        public static bool runInBackground;

        public static string persistentDataPath { get; internal set; }
        public static bool isLoadingLevel { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static string bundleIdentifier { get { return "com.Lorvoro.PuzzleBattle"; } }
        /// <summary>
        /// Always Android, whatever machine this runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }

        /// <summary>
        /// Only Japanese, Chinese and Korean are told apart from the UI culture; every other
        /// language gives English, unlike Unity, which reports many more.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "zh": return SystemLanguage.Chinese;
                    case "ko": return SystemLanguage.Korean;
                    default: return SystemLanguage.English;
                }
            }
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(Engine.Scenes.FindIndex(s => s.Key == name), name);
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(index, null);
        }

        /// <summary>
        /// Only logs the URL; Unity would open it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Host.Log.WriteLine("[Application.OpenURL] " + url);
        }

        /// <summary>
        /// Only logs; the program keeps running, unlike Unity, where Quit closes the player.
        /// </summary>
        public static void Quit()
        {
            Host.Log.WriteLine("[Application.Quit]");
        }
    }

    public static class Time
    {
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static double s_RealTime;
        internal static double s_LevelLoadTime;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)s_RealTime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
        public static int frameCount { get { return s_FrameCount; } }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_RealTime = s_LevelLoadTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 800, not the real display size as in Unity.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 800; } }
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public static class SystemInfo
    {
        static string deviceId;

        // Stable for this machine: a hash of its name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                    deviceId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return deviceId;
            }
        }

        public static string deviceModel { get { return "Stand-in Android device (" + Environment.MachineName + ")"; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Log.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Host.Log.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Host.Log.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Host.Exceptions.Add(exception);
            Host.Log.WriteLine("Exception: " + exception);
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }

        /// <summary>
        /// Deletes nothing and reports success.
        /// </summary>
        public static bool CleanCache()
        {
            return true;
        }
    }
}

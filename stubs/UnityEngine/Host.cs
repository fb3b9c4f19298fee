// Part of the stand-in for the Unity engine: the host's side (scenes, assets and the frame loop), used by the example and the tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameTime = 0.02f;
        public static TextWriter Log = Console.Out;

        // Exceptions thrown by scripts: logged, and the frame goes on, as in Unity.
        public static List<Exception> Exceptions = new List<Exception>();

        // A fresh world: no objects, scenes, assets, coroutines or invokes; time at 0.
        public static void Reset(string dataFolder)
        {
            Engine.Reset();
            Scheduler.Reset();
            Physics2D.Reset();
            Resources.Reset();
            AssetBundle.Builders.Clear();
            Time.Reset();
            Exceptions.Clear();
            Input.mousePosition = Vector3.zero;
            Application.isLoadingLevel = false;
            Application.loadedLevel = -1;
            Application.loadedLevelName = "";
            Application.persistentDataPath = dataFolder;
            Directory.CreateDirectory(dataFolder);
            PlayerPrefs.Open(Path.Combine(dataFolder, "PlayerPrefs.txt"));
        }

        // Build order is registration order: index 0 is the boot scene.
        public static void RegisterScene(string name, Action build)
        {
            Engine.Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void RegisterAsset(string path, Func<Object> build)
        {
            Resources.Builders[path] = build;
        }

        public static void RegisterBundleAsset(string assetName, Func<Object> build)
        {
            AssetBundle.Builders[assetName.ToLowerInvariant()] = build;
        }

        public static void LoadFirstScene()
        {
            Engine.LoadNow(0);
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Ceiling(maxSeconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Engine.Frame();
            }
            return condition();
        }

        // The live root objects of the scene, in creation order.
        public static GameObject[] Roots()
        {
            return Engine.SceneObjects().FindAll(go => (object)go.transform.parent == null).ToArray();
        }
    }
}

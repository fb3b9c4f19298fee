// Part of the stand-in for the Unity engine: the object registry, script messages, destruction and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        internal static GameObject ConstructingFor;
        internal static int PendingLevel = -1;

        static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static List<MonoBehaviour> pendingBuild = new List<MonoBehaviour>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int sceneDepth;
        static int assetDepth;

        internal static bool BuildingAsset { get { return assetDepth > 0; } }

        internal static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            Scenes.Clear();
            destroyQueue.Clear();
            pendingBuild.Clear();
            sceneDepth = 0;
            assetDepth = 0;
            PendingLevel = -1;
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            return Objects.FindAll(go => !go.m_Destroyed && !go.m_IsAsset);
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject previous = ConstructingFor;
            ConstructingFor = go;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            finally
            {
                ConstructingFor = previous;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Behaviours.Add(mb);
            }
            return c;
        }

        // A script just added: awake now, or once the scene being built is complete.
        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.m_GameObject.m_IsAsset)
            {
                return;
            }
            if (sceneDepth > 0)
            {
                mb.m_PendingBuild = true;
                pendingBuild.Add(mb);
            }
            else
            {
                Refresh(mb);
            }
        }

        // Sends Awake, OnEnable and OnDisable as the script's state now asks.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_PendingBuild || mb.m_GameObject.m_IsAsset)
            {
                return;
            }
            bool active = mb.m_GameObject.activeInHierarchy;
            if (!active && mb.m_Awoken)
            {
                Scheduler.Stop(mb, null);
            }
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
                active = !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy;
            }
            bool on = active && mb.m_Enabled && mb.m_Awoken;
            if (on && !mb.m_On)
            {
                mb.m_On = true;
                Call(mb, "OnEnable");
            }
            else if (!on && mb.m_On)
            {
                mb.m_On = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (GameObject g in Tree(go))
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        Refresh(mb);
                    }
                }
            }
        }

        static List<GameObject> Tree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            AddTree(go.transform, list);
            return list;
        }

        static void AddTree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children.ToArray())
            {
                AddTree(child, list);
            }
        }

        internal static void BuildScene(Action build)
        {
            sceneDepth++;
            try
            {
                build();
            }
            finally
            {
                sceneDepth--;
            }
            if (sceneDepth == 0)
            {
                MonoBehaviour[] list = pendingBuild.ToArray();
                pendingBuild.Clear();
                foreach (MonoBehaviour mb in list)
                {
                    mb.m_PendingBuild = false;
                }
                foreach (MonoBehaviour mb in list)
                {
                    Refresh(mb);
                }
            }
        }

        internal static Object BuildAsset(Func<Object> build)
        {
            assetDepth++;
            try
            {
                return build();
            }
            finally
            {
                assetDepth--;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static object Run(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Calls a script message; one that returns IEnumerator runs as a coroutine, as Start may.
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null)
            {
                return false;
            }
            // Any message that returns IEnumerator starts a coroutine here, Update included; Unity
            // accepts this only for some messages, Start among them, and rejects a coroutine
            // Update.
            IEnumerator routine = Run(m, mb, args.Length == 0 ? null : args) as IEnumerator;
            if (routine != null && !mb.m_Destroyed)
            {
                Scheduler.Start(mb, routine, null);
            }
            return true;
        }

        // Calls a method by name with the argument if it takes one (StartCoroutine(string), Invoke).
        internal static object Invoke(MonoBehaviour mb, string name, object value, bool logMissing)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
            if (m == null)
            {
                if (logMissing)
                {
                    Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                }
                return null;
            }
            return Run(m, mb, m.GetParameters().Length == 1 ? new object[] { value } : null);
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed)
                {
                    continue;
                }
                Type t = c.GetType();
                MethodInfo m = value != null ? FindMethod(t, name, 1) ?? FindMethod(t, name, 0) : FindMethod(t, name, 0) ?? FindMethod(t, name, 1);
                if (m != null)
                {
                    received = true;
                    Run(m, c, m.GetParameters().Length == 1 ? new object[] { value } : null);
                }
            }
            return received;
        }

        internal static void Broadcast(string name)
        {
            // Scripts get the message in the order they were created; there is no script execution
            // order setting as in Unity.
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.m_On && !mb.m_Destroyed)
                {
                    EnsureStarted(mb);
                    if (mb.m_On && !mb.m_Destroyed)
                    {
                        Call(mb, name);
                    }
                }
            }
        }

        static void EnsureStarted(MonoBehaviour mb)
        {
            if (!mb.m_Started)
            {
                mb.m_Started = true;
                Call(mb, "Start");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = Tree(go);
                foreach (GameObject g in tree)
                {
                    foreach (Component comp in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = comp as MonoBehaviour;
                        if (mb != null && mb.m_On)
                        {
                            mb.m_On = false;
                            Call(mb, "OnDisable");
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component comp in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = comp as MonoBehaviour;
                        if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
                        {
                            Call(mb, "OnDestroy");
                        }
                    }
                }
                Transform parent = go.transform.m_Parent;
                if ((object)parent != null)
                {
                    parent.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                }
                foreach (GameObject g in tree)
                {
                    g.m_Destroyed = true;
                    foreach (Component comp in g.m_Components)
                    {
                        comp.m_Destroyed = true;
                    }
                }
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_On)
                {
                    mb.m_On = false;
                    Call(mb, "OnDisable");
                }
                if (mb != null && mb.m_Awoken)
                {
                    Call(mb, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        internal static void RequestLoad(int index, string name)
        {
            if (index < 0 || index >= Scenes.Count)
            {
                Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            PendingLevel = index;
            Application.isLoadingLevel = true;
        }

        internal static void LoadNow(int index)
        {
            PendingLevel = -1;
            foreach (GameObject go in SceneObjects())
            {
                if ((object)go.transform.m_Parent == null && !go.m_KeepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            Application.loadedLevel = index;
            Application.loadedLevelName = Scenes[index].Key;
            Time.s_LevelLoadTime = Time.s_Time;
            Application.isLoadingLevel = true;
            try
            {
                BuildScene(Scenes[index].Value);
            }
            finally
            {
                Application.isLoadingLevel = false;
            }
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.m_On && !mb.m_Destroyed)
                {
                    Call(mb, "OnLevelWasLoaded", index);
                }
            }
        }

        internal static void Frame()
        {
            double dt = Host.FrameTime;
            Time.s_FrameCount++;
            Time.s_RealTime += dt;
            Time.s_DeltaTime = (float)(dt * Time.timeScale);
            Time.s_Time += Time.s_DeltaTime;
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.m_On && !mb.m_Destroyed)
                {
                    EnsureStarted(mb);
                }
            }
            float frameDelta = Time.s_DeltaTime;
            // No cap on catch-up: a 1 s frame with fixedDeltaTime 0.02 runs 50 FixedUpdates,
            // unlike Unity, where maximumDeltaTime limits how much time one frame may add.
            while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-7)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_DeltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Scheduler.FixedStep++;
                Scheduler.Pass(true);
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.s_DeltaTime = frameDelta;
            Broadcast("Update");
            Scheduler.Pass(false);
            Scheduler.InvokePass();
            Broadcast("LateUpdate");
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            for (int round = 0; round < 10; round++)
            {
                List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(p => p.Value <= Time.s_Time + 1e-7);
                if (due.Count == 0)
                {
                    break;
                }
                destroyQueue.RemoveAll(p => p.Value <= Time.s_Time + 1e-7);
                foreach (KeyValuePair<Object, double> p in due)
                {
                    DestroyNow(p.Key);
                }
            }
            if (PendingLevel >= 0)
            {
                LoadNow(PendingLevel);
            }
            Objects.RemoveAll(go => go.m_Destroyed);
            Behaviours.RemoveAll(mb => mb.m_Destroyed);
            destroyQueue.RemoveAll(p => p.Key.m_Destroyed);
        }
    }
}

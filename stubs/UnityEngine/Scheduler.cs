// Part of the stand-in for the Unity engine: running coroutines and Invoke calls on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Repeat;
            public bool Done;
        }

        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Invocation> invocations = new List<Invocation>();
        internal static int FixedStep;

        internal static void Reset()
        {
            coroutines.Clear();
            invocations.Clear();
            FixedStep = 0;
        }

        // The first step runs now, as in Unity.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (owner.m_Destroyed || owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            co.m_MethodName = methodName;
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            object current;
            try
            {
                if (!co.m_Routine.MoveNext())
                {
                    Finish(co);
                    return;
                }
                current = co.m_Routine.Current;
            }
            catch (Exception e)
            {
                co.m_Done = true;
                Debug.LogException(e);
                return;
            }
            co.m_Wait = current;
            co.m_Child = null;
            co.m_Frame = Time.s_FrameCount;
            co.m_FixedStep = FixedStep;
            if (current is WaitForSeconds)
            {
                co.m_ResumeTime = Time.s_Time + ((WaitForSeconds)current).m_Seconds;
            }
            else if (current is IEnumerator)
            {
                co.m_Child = Start(co.m_Owner, (IEnumerator)current, null);
                co.m_Wait = co.m_Child;
            }
        }

        // A coroutine waiting for this one goes on at once.
        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            foreach (Coroutine waiting in coroutines.ToArray())
            {
                if (!waiting.m_Done && waiting.m_Wait == co && !waiting.m_Owner.m_Destroyed && waiting.m_Owner.m_GameObject.activeInHierarchy)
                {
                    Step(waiting);
                }
            }
        }

        static bool Ready(Coroutine co, bool fixedPass)
        {
            object w = co.m_Wait;
            if (w is WaitForFixedUpdate)
            {
                return fixedPass && FixedStep > co.m_FixedStep;
            }
            if (fixedPass)
            {
                return false;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).m_Done;
            }
            if (w is WaitForSeconds)
            {
                return Time.s_Time >= co.m_ResumeTime - 1e-7 && Time.s_FrameCount > co.m_Frame;
            }
            if (w is WWW)
            {
                return ((WWW)w).isDone && Time.s_FrameCount > co.m_Frame;
            }
            return Time.s_FrameCount > co.m_Frame;
        }

        // Coroutines stop with their script or when its object is deactivated.
        internal static void Pass(bool fixedPass)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                }
                else if (Ready(co, fixedPass))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
            {
                if ((object)co.m_Owner == owner && !co.m_Done && (methodName == null || co.m_MethodName == methodName))
                {
                    Kill(co);
                }
            }
        }

        static void Kill(Coroutine co)
        {
            co.m_Done = true;
            if (co.m_Child != null && co.m_Child.m_MethodName == null && co.m_Wait == co.m_Child)
            {
                Kill(co.m_Child);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            Invocation i = new Invocation();
            i.Owner = owner;
            i.Method = method;
            i.Time = Time.s_Time + delay;
            i.Repeat = repeat;
            invocations.Add(i);
        }

        internal static void InvokePass()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.Done || i.Time > Time.s_Time + 1e-7)
                {
                    continue;
                }
                if (i.Owner.m_Destroyed)
                {
                    i.Done = true;
                    continue;
                }
                if (i.Repeat > 0f)
                {
                    i.Time += i.Repeat;
                }
                else
                {
                    i.Done = true;
                }
                MethodInfo m = Engine.FindMethod(i.Owner.GetType(), i.Method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
                }
                else
                {
                    Engine.Run(m, i.Owner, null);
                }
            }
            invocations.RemoveAll(i => i.Done);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in invocations)
            {
                if ((object)i.Owner == owner && (method == null || i.Method == method))
                {
                    i.Done = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invocations.Exists(i => !i.Done && (object)i.Owner == owner && (method == null || i.Method == method));
        }
    }
}

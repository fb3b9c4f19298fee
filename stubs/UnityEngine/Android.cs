// Part of the stand-in for the Unity engine: the Java bridge, which logs each call and answers defaults (there is no Java side).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Report("new", args);
        }

        protected void Report(string method, object[] args)
        {
            Host.Log.WriteLine("[Android] " + m_ClassName + "." + method + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => Convert.ToString(a))) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Report(methodName, args);
        }

        /// <summary>
        /// Returns default(T) without reaching Java, unlike Unity, which calls the Java method and
        /// returns its result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Report(methodName, args);
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Report(methodName, args);
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            Host.Log.WriteLine("[Android] AndroidJNI.AttachCurrentThread()");
            return 0;
        }
    }
}

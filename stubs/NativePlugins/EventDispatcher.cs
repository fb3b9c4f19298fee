// Stand-in for the native plug-ins' event machinery: CEvent, a listener registry that answers on the next frame, and the plug-ins' singleton base.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

public class CEvent
{
    public string name;
    public object data;

    public CEvent(string name, object data)
    {
        this.name = name;
        this.data = data;
    }
}

namespace UnionAssets.FLE
{
    public class EventDispatcher : MonoBehaviour
    {
        private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();
        private readonly Queue<CEvent> pending = new Queue<CEvent>();

        public void addEventListener(string eventName, EventHandlerFunction handler)
        {
            Listen(eventName, handler);
        }

        public void addEventListener(string eventName, DataEventHandlerFunction handler)
        {
            Listen(eventName, handler);
        }

        public void removeEventListener(string eventName, EventHandlerFunction handler)
        {
            Unlisten(eventName, handler);
        }

        public void removeEventListener(string eventName, DataEventHandlerFunction handler)
        {
            Unlisten(eventName, handler);
        }

        public void dispatch(string eventName, object data = null)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(eventName, out list))
            {
                return;
            }
            CEvent e = new CEvent(eventName, data);
            foreach (Delegate handler in list.ToArray())
            {
                if (handler is EventHandlerFunction)
                {
                    ((EventHandlerFunction)handler)();
                }
                else
                {
                    ((DataEventHandlerFunction)handler)(e);
                }
            }
        }

        // The native side answers asynchronously: the event goes out on the next frame.
        protected void dispatchNextFrame(string eventName, object data = null)
        {
            pending.Enqueue(new CEvent(eventName, data));
        }

        void Update()
        {
            for (int count = pending.Count; count > 0; count--)
            {
                CEvent e = pending.Dequeue();
                dispatch(e.name, e.data);
            }
        }

        private void Listen(string eventName, Delegate handler)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(eventName, out list))
            {
                list = new List<Delegate>();
                listeners[eventName] = list;
            }
            list.Add(handler);
        }

        private void Unlisten(string eventName, Delegate handler)
        {
            List<Delegate> list;
            if (listeners.TryGetValue(eventName, out list))
            {
                list.Remove(handler);
            }
        }
    }
}

// One lasting instance of each plug-in, made on first use.
public abstract class ISN_Singleton<T> : EventDispatcher where T : EventDispatcher
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }
}

/*
 * Relays Unity animation event calls to C# delegates, with one delegate per argument type. The
 * four public one-argument methods take int, float, string and Object, the argument kinds an
 * animation event can pass. Each forwards its value to the handlers added through the matching
 * RegisterEvent overload. With no handlers, a call does nothing.
 */
using UnityEngine;
using System;

public class Animation_EventReceiver : MonoBehaviour
{
    /// <summary>
    /// Each delegate starts null and holds only the handlers added by the RegisterEvent overload
    /// for its type.
    /// </summary>
    Action<int> intEvent;

    Action<float> floatEvent;

    Action<string> stringEvent;

    Action<UnityEngine.Object> objEvent;

    public void StringParameter(string parameter)
    {
        if (stringEvent != null)
        {
            stringEvent(parameter);
        }
    }

    public void IntParameter(int parameter)
    {
        if (intEvent != null)
        {
            intEvent(parameter);
        }
    }

    public void FloatParameter(float parameter)
    {
        if (floatEvent != null)
        {
            floatEvent(parameter);
        }
    }

    public void ObjectParameter(UnityEngine.Object parameter)
    {
        if (objEvent != null)
        {
            objEvent(parameter);
        }
    }

    #region 增减delegate事件
    /// <summary>
    /// Removing before adding keeps a handler from being subscribed twice. Registering the same
    /// delegate twice still leaves one copy, so it runs once per event.
    /// </summary>
    public void RegisterEvent(System.Action<int> action)
    {
        intEvent -= action;
        intEvent += action;
    }

    public void UnregisterEvent(System.Action<int> action)
    {
        intEvent -= action;
    }

    public void RegisterEvent(System.Action<float> action)
    {
        floatEvent -= action;
        floatEvent += action;
    }

    public void UnregisterEvent(System.Action<float> action)
    {
        floatEvent -= action;
    }

    public void RegisterEvent(System.Action<string> action)
    {
        stringEvent -= action;
        stringEvent += action;
    }

    public void UnregisterEvent(System.Action<string> action)
    {
        stringEvent -= action;
    }

    public void RegisterEvent(System.Action<UnityEngine.Object> action)
    {
        objEvent -= action;
        objEvent += action;
    }

    public void UnregisterEvent(System.Action<UnityEngine.Object> action)
    {
        objEvent -= action;
    }
    #endregion
}

using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Small helpers shared by the table loader and the downloader: enum attributes, logging and float
/// comparison.
/// </summary>
public static class CommonFunction
{
    /// <summary>
    /// Reads the first attribute of type T on the enum member, or null when it has none.
    /// </summary>
    public static T RetrieveEnum<T>(Enum value) where T : Attribute
    {
        FieldInfo field = value.GetType().GetField(value.ToString());
        T[] attributes = field.GetCustomAttributes(typeof(T), false) as T[];
        return attributes.Length > 0 ? attributes[0] : null;
    }

    public static void DebugMsg(string msg)
    {
        Debug.Log(msg);
    }

    public static void DebugError(string msg)
    {
        Debug.LogError(msg);
    }

    public static void DebugWarning(string msg)
    {
        Debug.LogWarning(msg);
    }

    /// <summary>
    /// True when the two values differ by less than float.Epsilon.
    /// </summary>
    public static bool ValueEqual(float a, float b)
    {
        return Mathf.Abs(a - b) < float.Epsilon;
    }
}

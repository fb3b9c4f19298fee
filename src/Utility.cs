using System;
using System.Reflection;

/// <summary>
/// Reflection access to named properties, and JSON forms of the values sent to the server.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Reads a public property by name, e.g. "user_party_member_seat1" of a PartyData.
    /// </summary>
    public static object GetPropValue(object obj, string propName)
    {
        return obj.GetType().GetProperty(propName).GetValue(obj, null);
    }

    public static void SetPropValue(object obj, string propName, object value)
    {
        obj.GetType().GetProperty(propName).SetValue(obj, value, null);
    }

    /// <summary>
    /// Wraps one API parameter: numbers and booleans keep their JSON type, a JSONObject is sent as
    /// it is, anything else is sent as its text.
    /// </summary>
    public static JSONObject ToJSONObject(object value)
    {
        if (value is JSONObject)
        {
            return (JSONObject)value;
        }
        if (value is bool)
        {
            return new JSONObject((bool)value);
        }
        if (value is int || value is uint || value is short || value is ushort || value is byte || value is long || value is float || value is double)
        {
            return new JSONObject(Convert.ToDouble(value));
        }
        return JSONObject.CreateStringObject(value.ToString());
    }

    /// <summary>
    /// Prints the JSON on one line with its double quotes turned into apostrophes, so it can
    /// travel inside one string parameter of a request: {"a":"1"} becomes {'a':'1'}. The whole
    /// object is printed at any depth given.
    /// </summary>
    public static string ToApostrophesJSON(JSONObject json, int depth = 0)
    {
        return json.print(false).Replace('"', '\'');
    }
}

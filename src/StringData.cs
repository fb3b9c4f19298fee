/*
 * Turns string-table JSON into StringData rows, each an ID followed by its text values.
 * DeserializeStringDatas parses the JSON with MiniJSON and hands every JSON object to
 * DeserializeStringData. That method takes the first value as the ID and the remaining values, in
 * the dictionary's enumeration order, as the strings.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class StringData
{
    public UInt16 NO;
    public string[] stringValuses = new string[0];

    public static StringData DeserializeStringData(Dictionary<string, object> dict)
    {

        if (dict == null)
            return new StringData();
        StringData stringData = new StringData();
        // One slot fewer than the value count, since the first value is the ID. Example:
        // {"NO":12,"a":"x","b":"y"} gives NO 12 and the values x and y.
        stringData.stringValuses = new string[dict.Values.Count - 1];
        int i = -1;
        foreach (object value in dict.Values)
        {
                
            // i starts at -1, so the first value goes to NO. A failed ID conversion leaves NO at
            // 0, and a failed text conversion stores an empty string.
            if (i < 0)
            {
                try
                {
                    stringData.NO = Convert.ToUInt16(value);
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    stringData.stringValuses[i] = Convert.ToString(value);
                }
                catch
                {
                    stringData.stringValuses[i] = string.Empty;
                }

            }
            i++;
        }


        return stringData;

    }

    public static List<StringData> DeserializeStringDatas(string jsonString)
    {

        try
        {
            System.Object jsonObj = MiniJSON.Json.Deserialize(jsonString);
            List<StringData> stringDatas = new List<StringData>();

            // An array yields one row per object element and skips any other element. A single
            // object yields one row. Any other JSON, or an exception while parsing, yields an
            // empty list.
            if (jsonObj is IList)
            {
                foreach (var json in jsonObj as IList)
                {
                    if (json is Dictionary<string, System.Object>)
                    {
                        StringData stringData = StringData.DeserializeStringData(json as Dictionary<string, System.Object>);
                        if (stringData != null)
                        {
                            stringDatas.Add(stringData);
                        }
                    }
                }
                return stringDatas;

            }
            else if (jsonObj is Dictionary<string, System.Object>)
            {
                StringData stringData = StringData.DeserializeStringData(jsonObj as Dictionary<string, System.Object>);
                stringDatas.Add(stringData);
                return stringDatas;
            }
        }
        catch (Exception)
        {
            return new List<StringData>();
        }
        return new List<StringData>();
    }
}

/*
 * Fills objects from loosely typed data, such as dictionaries keyed by string and lists of
 * objects, through reflection. The toObject overloads look up each public property and field of
 * the target by its exact name and pass the matching value through convertObject. convertObject
 * returns a value unchanged when the types match, parses or maps enums, builds nested objects from
 * dictionaries by recursing into toObject, builds arrays from lists, and otherwise uses
 * Convert.ChangeType. A failure for one member is logged and that member is skipped, so the rest
 * still get filled.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


public class Util
{
    /// <summary>
    /// 数据类型转换
    /// </summary>
    /// <param name="value">值</param>
    /// <param name="t">目标类型</param>
    /// <returns></returns>
    public static object convertObject(object value, Type t)
    {
        // A null value throws a NullReferenceException here; toObject's catch blocks log this for
        // properties, while fields skip nulls before calling.
        Type tt = value.GetType();
        if (t.Equals(tt))
        {
            return value;
        }
        else if (t.IsEnum)
        {
            if (value is string)
            {
                // Parsing ignores case, so "red" and "Red" give the same member; non-string values
                // such as an int map to the member with that number.
                return Enum.Parse(t, value as string, true);
            }
            return Enum.ToObject(t, value);
        }
        else if (value is Dictionary<string, object>)
        {
            // t needs a public parameterless constructor; with an object argument, this call binds
            // to the non-generic toObject overload.
            value = toObject(Activator.CreateInstance(t), value as Dictionary<string, object>);
        }
        else if (value is List<object>)
        {
            if (t.IsArray == false)
                throw new InvalidCastException();

            List<object> list = value as List<object>;
            // An empty list yields null rather than a zero-length array.
            if (list == null || list.Count == 0)
            {
                value = null;
            }
            else
            {
                //NOTE!! 注意:外层的list元素个数会一样
                value = Activator.CreateInstance(t, new object[] { list.Count });
                Type et = t.GetElementType();

                // Class-typed elements given as dictionaries become new et instances first;
                // strings, value types and other items pass through unchanged to the loop below.
                if (et.IsClass && !et.Equals(typeof(string)))
                {
                    List<object> tmp = new List<object>();
                    foreach (object o in list)
                    {
                        if (o is Dictionary<string, object>)
                        {
                            tmp.Add(toObject(Activator.CreateInstance(et), o as Dictionary<string, object>));
                        }
                        else
                        {
                            tmp.Add(o);
                        }
                    }
                    list = tmp;
                }

                for (int i = 0; i < list.Count; i++)
                {
                    object obj = null;
                    // The finally writes obj into slot i on every path. After continue, a null
                    // element of a string array becomes string.Empty. When ChangeType throws, the
                    // slot gets null before the exception leaves the method. Example: 3L and null
                    // into string[] gives {"3", ""}.
                    try
                    {
                        object o = list[i];
                        if (o == null)//? list元素类型为null的情况
                        {
                            if (et == typeof(string))
                            {
                                obj = string.Empty;//Note!!这里主要是为了处理string类型元素值为null时的情况
                            }
                            else
                            {
                                obj = null;
                            }
                            continue;
                        }
                        Type tto = o.GetType();
                        if (et.Equals(tto))
                        {
                            obj = o;
                        }
                        else
                        {
                            // Example: a long 5 becomes an int 5 for an int[] target; a value with
                            // no IConvertible route throws instead.
                            obj = Convert.ChangeType(o, et);
                        }
                    }
                    finally
                    {
                        ((Array)value).SetValue(obj, i);
                    }
                }
            }
        }
        else
        {
            value = Convert.ChangeType(value, t);
        }
        return value;
    }

    /// <summary>
    /// 将字典数据对象化输出
    /// </summary>
    /// <param name="target">对象</param>
    /// <param name="dict">字典对象</param>
    /// <returns></returns>
    public static T toObject<T>(T target, Dictionary<string, object> dict) where T : class
    {
        if (dict == null)
            return null;
        // The runtime type of target is used, so members of a derived instance are filled even
        // when T is a base type.
        Type t = target.GetType();
        PropertyInfo[] properties = t.GetProperties();
        foreach (PropertyInfo pi in properties)
        {
            string key = pi.Name;
            object v;
            if (dict.TryGetValue(key, out v))
            {
                try
                {
                    // A null entry fails inside convertObject and is logged, which leaves the
                    // property unchanged.
                    v = convertObject(v, pi.PropertyType);
                    pi.SetValue(target, v, null);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        FieldInfo[] fields = t.GetFields();

        foreach (FieldInfo fi in fields)
        {
            string key = fi.Name;
            object v;
            if (dict.TryGetValue(key, out v))
            {
                try
                {
                    // Null entries are skipped, so the field keeps its current value.
                    if (v == null)
                        continue;

                    v = convertObject(v, fi.FieldType);
                    fi.SetValue(target, v);
                }
                catch (Exception e)
                {
                    Debug.LogError(typeof(T));
                    Debug.LogError(v);
                    Debug.LogError(fi.Name);
                    Debug.LogError(fi.FieldType);
                    Debug.LogError(key + " : " + e);
                    Debug.LogError(e.StackTrace);
                }
            }
        }
        return target;
    }

    /// <summary>
    /// 将字典数据对象化输出
    /// </summary>
    /// <param name="target">对象</param>
    /// <param name="dict">字典对象</param>
    /// <returns></returns>
    public static System.Object toObject(System.Object target, Dictionary<string, object> dict)
    {
        if (dict == null)
            return null;
        // Matching works the same as in the generic overload; convertObject uses this overload for
        // nested dictionaries, and on field failures it logs only the key, the exception and the
        // stack trace.
        Type t = target.GetType();
        PropertyInfo[] properties = t.GetProperties();
        foreach (PropertyInfo pi in properties)
        {
            string key = pi.Name;
            object v;
            if (dict.TryGetValue(key, out v))
            {
                try
                {
                    v = convertObject(v, pi.PropertyType);
                    pi.SetValue(target, v, null);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        FieldInfo[] fields = t.GetFields();

        foreach (FieldInfo fi in fields)
        {
            string key = fi.Name;
            object v;
            if (dict.TryGetValue(key, out v))
            {
                try
                {
                    if (v == null)
                    {
                        Debug.Log(null);
                        continue;
                    }

                    v = convertObject(v, fi.FieldType);
                    fi.SetValue(target, v);
                }
                catch (Exception e)
                {
                    Debug.LogError(key + " : " + e);
                    Debug.LogError(e.StackTrace);
                }
            }
        }
        return target;
    }
}

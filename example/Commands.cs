// The host's input: the stdin commands (tap, set, show, wait) that stand in for the player's touches and for what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using EZData;
using UnityEngine;

public static class Commands
{
    // Simulated seconds run after the first scene loads, and after each tap or set.
    public const float StartTime = 10f;
    public const float Settle = 2f;

    // One command line: echoed, then done; a tap or set is followed by the settle time.
    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        output.WriteLine("> " + line.Trim());
        float seconds;
        if (words[0] == "show" && words.Length == 1)
        {
            output.Write(Show());
        }
        else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Run(seconds);
        }
        else if (words[0] == "tap" && words.Length == 2 || words[0] == "set" && words.Length >= 2)
        {
            if (!(words[0] == "tap" ? Tap(words[1]) : Set(words[1], words.Length == 3 ? words[2] : "")))
            {
                output.WriteLine("? nothing named " + words[1] + " on the screen (see show)");
            }
            Run(Settle);
        }
        else
        {
            output.WriteLine("? commands: tap NAME, set PATH VALUE, show, wait SECONDS");
        }
    }

    /// <summary>
    /// Runs frames until the condition holds or the simulated seconds pass. A frame takes at least a
    /// millisecond of real time, so that the game's own worker threads (the patch check) end within a few
    /// frames, as at a device's frame rate.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame * Host.FrameTime < seconds - 1e-4f; frame++)
        {
            if (condition())
            {
                return true;
            }
            Host.Frame();
            Thread.Sleep(1);
        }
        return condition();
    }

    public static void Run(float seconds)
    {
        RunUntil(() => false, seconds);
    }

    /// <summary>
    /// Calls the command at path on the newest live screen context that has it (a bound button), else
    /// sends OnClick to the live object of that name (an NGUI button).
    /// </summary>
    public static bool Tap(string path)
    {
        foreach (NguiRootContext screen in Screens())
        {
            Command command = screen.GetContext().FindCommand(path);
            if (command != null)
            {
                try
                {
                    command();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                return true;
            }
        }
        GameObject go = GameObject.Find(path);
        if (go != null)
        {
            go.SendMessage("OnClick");
        }
        return go != null;
    }

    /// <summary>
    /// Writes the bound property at path on the newest live screen that has it (an input field bound to
    /// it), else the text of the UIInput on the live object of that name.
    /// </summary>
    public static bool Set(string path, string value)
    {
        foreach (NguiRootContext screen in Screens())
        {
            Property property = screen.GetContext().FindProperty(path);
            if (property != null)
            {
                Type type = property.GetType().GetGenericArguments()[0];
                property.GetType().GetMethod("SetValue").Invoke(property, new object[] { Convert.ChangeType(value, type, CultureInfo.InvariantCulture) });
                return true;
            }
        }
        GameObject go = GameObject.Find(path);
        UIInput input = go != null ? go.GetComponent<UIInput>() : null;
        if (input != null)
        {
            input.value = value;
        }
        return input != null;
    }

    /// <summary>
    /// The loaded scene and the bound values of each live screen, oldest first.
    /// </summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
        List<NguiRootContext> screens = Screens();
        screens.Reverse();
        foreach (NguiRootContext screen in screens)
        {
            sb.Append("[").Append(screen.name).Append("]\n");
            Dump(screen.GetContext(), "  ", sb, 0);
        }
        // The screens with no bound values (the battle's, the settle screen): the texts of their labels.
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
        {
            string path = label.name;
            Transform parent = label.transform.parent;
            for (; parent != null && parent.GetComponent<NguiRootContext>() == null; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            if (parent == null && label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
            {
                sb.Append(path).Append(" = ").Append(label.text).Append('\n');
            }
        }
        return sb.ToString();
    }

    // Live screens with a context, newest first.
    static List<NguiRootContext> Screens()
    {
        List<NguiRootContext> list = new List<NguiRootContext>();
        foreach (NguiRootContext screen in UnityEngine.Object.FindObjectsOfType(typeof(NguiRootContext)))
        {
            if (screen.GetContext() != null)
            {
                list.Insert(0, screen);
            }
        }
        return list;
    }

    static void Dump(object node, string prefix, StringBuilder sb, int depth)
    {
        foreach (MemberInfo member in node.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
        {
            PropertyInfo p = member as PropertyInfo;
            FieldInfo f = member as FieldInfo;
            Type type = p != null && p.GetIndexParameters().Length == 0 ? p.PropertyType : f != null ? f.FieldType : null;
            if (type == null || !(typeof(Property).IsAssignableFrom(type) || typeof(Context).IsAssignableFrom(type) || typeof(Collection).IsAssignableFrom(type)))
            {
                continue;
            }
            object value;
            try
            {
                value = p != null ? p.GetValue(node, null) : f.GetValue(node);
            }
            catch (Exception)
            {
                continue;
            }
            if (value is Property && member.Name.EndsWith("Property"))
            {
                sb.Append(prefix).Append(member.Name.Substring(0, member.Name.Length - 8)).Append(" = ").Append(Text(((Property)value).GetValueAsObject())).Append('\n');
            }
            else if (value is Context && depth < 2)
            {
                Dump(value, prefix + member.Name + ".", sb, depth + 1);
            }
            else if (value is Collection && depth < 2)
            {
                Collection rows = (Collection)value;
                sb.Append(prefix).Append(member.Name).Append(": ").Append(rows.Count).Append(" rows\n");
                for (int i = 0; i < rows.Count; i++)
                {
                    Dump(rows.GetBaseItem(i), prefix + member.Name + "." + i + ".", sb, depth + 1);
                }
            }
        }
    }

    static string Text(object value)
    {
        UnityEngine.Object o = value as UnityEngine.Object;
        if (value == null || (object)o != null)
        {
            return o == null ? "" : o.name;
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture).Replace("\n", "\\n");
    }
}

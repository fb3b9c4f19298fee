// Stand-in for the JSONObject plug-in: a JSON tree that parses through System.Text.Json and prints itself.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<string> keys = new List<string>();
    public List<JSONObject> list = new List<JSONObject>();
    public string str;
    public double n;
    public bool b;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
    }

    public JSONObject(bool value)
    {
        type = Type.BOOL;
        b = value;
    }

    public JSONObject(int value)
    {
        type = Type.NUMBER;
        n = value;
    }

    public JSONObject(double value)
    {
        type = Type.NUMBER;
        n = value;
    }

    // Parses the text; text that is not JSON gives a NULL object.
    public JSONObject(string json, bool strict)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json ?? string.Empty, new JsonDocumentOptions { AllowTrailingCommas = !strict }))
            {
                Read(doc.RootElement);
            }
        }
        catch (JsonException e)
        {
            Debug.LogWarning("JSONObject: not JSON: " + e.Message);
        }
    }

    public static JSONObject CreateStringObject(string value)
    {
        return new JSONObject(Type.STRING) { str = value };
    }

    public bool IsString { get { return type == Type.STRING; } }

    // An OBJECT or NULL that receives Add becomes an ARRAY.
    public void Add(JSONObject obj)
    {
        if (type == Type.OBJECT || type == Type.NULL)
        {
            type = Type.ARRAY;
            keys.Clear();
        }
        list.Add(obj);
    }

    public void Add(string value)
    {
        Add(CreateStringObject(value));
    }

    // A NULL that receives a field becomes an OBJECT.
    public void AddField(string name, JSONObject obj)
    {
        // Unlike the JSONObject plug-in, which turns any non-OBJECT into an OBJECT (giving an
        // ARRAY's items their index as keys) and skips a null child, this stub converts only a
        // NULL: AddField on an ARRAY or a value keeps its type, and a null child is stored and
        // later printed as null.
        if (type == Type.NULL)
        {
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    public void AddField(string name, string value)
    {
        AddField(name, CreateStringObject(value));
    }

    public void AddField(string name, int value)
    {
        AddField(name, new JSONObject(value));
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys.Contains(name);
    }

    public JSONObject GetField(string name)
    {
        int index = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return index < 0 ? null : list[index];
    }

    public string print(bool pretty = false)
    {
        StringBuilder sb = new StringBuilder();
        Print(sb, pretty, 0);
        return sb.ToString();
    }

    public override string ToString()
    {
        return print(false);
    }

    private void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    JSONObject child = new JSONObject();
                    child.Read(p.Value);
                    keys.Add(p.Name);
                    list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    child.Read(item);
                    list.Add(child);
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                // Unlike the plug-in, which keeps a string's escape sequences in str as they were
                // written and prints str between quotes unchanged, this stub stores the unescaped
                // text, and Quote escapes it again when printing.
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = e.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = e.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    private void Print(StringBuilder sb, bool pretty, int depth)
    {
        switch (type)
        {
            case Type.STRING:
                Quote(sb, str);
                break;
            case Type.NUMBER:
                sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                sb.Append(b ? "true" : "false");
                break;
            case Type.OBJECT:
            case Type.ARRAY:
                bool isObject = type == Type.OBJECT;
                sb.Append(isObject ? '{' : '[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    if (pretty)
                    {
                        sb.Append('\n').Append('\t', depth + 1);
                    }
                    if (isObject)
                    {
                        Quote(sb, keys[i]);
                        sb.Append(pretty ? ": " : ":");
                    }
                    if (list[i] == null)
                    {
                        sb.Append("null");
                    }
                    else
                    {
                        list[i].Print(sb, pretty, depth + 1);
                    }
                }
                if (pretty && list.Count > 0)
                {
                    sb.Append('\n').Append('\t', depth);
                }
                sb.Append(isObject ? '}' : ']');
                break;
            default:
                sb.Append("null");
                break;
        }
    }

    private static void Quote(StringBuilder sb, string s)
    {
        sb.Append(JsonSerializer.Serialize(s ?? string.Empty, PrintOptions));
    }

    private static readonly JsonSerializerOptions PrintOptions = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
}

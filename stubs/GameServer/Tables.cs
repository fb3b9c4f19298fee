// Stand-in server's view of the game tables: the same JSON files the client reads from its json bundles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Tables
    {
        readonly string folder;
        readonly Dictionary<string, List<JsonObject>> tables = new Dictionary<string, List<JsonObject>>();

        public Tables(string jsonFolder)
        {
            folder = jsonFolder;
        }

        /// <summary>
        /// The rows of data/bundles/json/Name/Name.txt in file order; a missing or unreadable table has none.
        /// </summary>
        public List<JsonObject> Rows(string name)
        {
            List<JsonObject> rows;
            if (!tables.TryGetValue(name, out rows))
            {
                rows = new List<JsonObject>();
                string path = Path.Combine(folder, name, name + ".txt");
                if (File.Exists(path))
                {
                    try
                    {
                        JsonNode node = JsonNode.Parse(File.ReadAllText(path), null, new JsonDocumentOptions { AllowTrailingCommas = true });
                        if (node is JsonArray)
                        {
                            rows.AddRange(node.AsArray().OfType<JsonObject>());
                        }
                        else if (node is JsonObject)
                        {
                            rows.Add(node.AsObject());
                        }
                    }
                    catch (JsonException e)
                    {
                        Console.Error.WriteLine("GameServer: " + name + ": " + e.Message);
                    }
                }
                tables[name] = rows;
            }
            return rows;
        }

        /// <summary>
        /// The first row whose key field equals id, as the client's LoadData keeps the first of duplicates.
        /// </summary>
        public JsonObject Row(string name, string key, int id)
        {
            return Rows(name).FirstOrDefault(r => I(r, key) == id);
        }

        public static int I(JsonNode row, string field)
        {
            JsonNode node = row == null ? null : row[field];
            if (node == null)
            {
                return 0;
            }
            JsonValue value = node.AsValue();
            if (value.GetValueKind() == JsonValueKind.Number)
            {
                return (int)value.GetValue<double>();
            }
            double d;
            return double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
        }

        public static float F(JsonNode row, string field)
        {
            JsonNode node = row == null ? null : row[field];
            double d;
            return node != null && double.TryParse(node.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (float)d : 0f;
        }

        public static string S(JsonNode row, string field)
        {
            JsonNode node = row == null ? null : row[field];
            return node == null ? string.Empty : node.ToString();
        }
    }
}

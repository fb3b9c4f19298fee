// Stand-in for the game's API server and its patch server: one HttpListener on 127.0.0.1 serving POST /api and GET /patch/android/...
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        const string Target = "android";
        const string Extension = ".unity3d";

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Game game;
        readonly Thread thread;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
            string data = args.Length > 1 ? args[1] : FindData();
            using (Start(port, data))
            {
                Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/ with data " + data);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Builds the bundles, loads the tables and listens on 127.0.0.1:port until disposed.
        /// </summary>
        public static IDisposable Start(int port, string dataFolder)
        {
            return new Server(port, dataFolder);
        }

        Server(int port, string dataFolder)
        {
            game = new Game(new Tables(Path.Combine(dataFolder, "bundles", "json")));
            BuildPatch(Path.Combine(dataFolder, "bundles"));
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
                listener.Close();
            }
        }

        static string FindData()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string data = Path.Combine(d.FullName, "data");
                    if (Directory.Exists(Path.Combine(data, "bundles")))
                    {
                        return data;
                    }
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimEnd('/');
                byte[] body;
                if (context.Request.HttpMethod == "POST" && path == "/api")
                {
                    string text;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        text = reader.ReadToEnd();
                    }
                    body = Encoding.UTF8.GetBytes(game.Call(text));
                    response.ContentType = "application/json; charset=utf-8";
                }
                else if (path.StartsWith("/patch/") && files.TryGetValue(path.Substring("/patch/".Length), out body))
                {
                    response.ContentType = path.EndsWith(".txt") ? "text/plain; charset=utf-8" : "application/octet-stream";
                }
                else
                {
                    response.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e.Message);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// Each folder data/bundles/Dir/File/ becomes the zip android/Dir/android_dir_file.unity3d.
        /// Entries are sorted and stamped with one fixed time, so the bytes and their MD5 stay the same between runs.
        /// </summary>
        void BuildPatch(string bundles)
        {
            JsonArray all = new JsonArray();
            JsonArray first = new JsonArray();
            if (Directory.Exists(bundles))
            {
                foreach (string dir in Directory.GetDirectories(bundles).OrderBy(d => d, StringComparer.Ordinal))
                {
                    foreach (string folder in Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal))
                    {
                        string directoryName = Path.GetFileName(dir);
                        string fileName = Path.GetFileName(folder);
                        string bundleName = (Target + "_" + directoryName + "_" + fileName).ToLowerInvariant();
                        byte[] zip = Zip(folder);
                        files[Target + "/" + directoryName + "/" + bundleName + Extension] = zip;
                        JsonObject info = new JsonObject
                        {
                            ["BundleName"] = bundleName,
                            ["DirectoryName"] = directoryName,
                            ["BundleExtension"] = Extension,
                            ["FileName"] = fileName,
                            ["MD5"] = Convert.ToHexString(MD5.HashData(zip)),
                            ["Size"] = zip.Length
                        };
                        all.Add(info);
                        if (directoryName == "patch_tips")
                        {
                            first.Add(info.DeepClone());
                        }
                    }
                }
            }
            files[Target + "/BundleInfoFile.txt"] = Encoding.UTF8.GetBytes(all.ToJsonString());
            files[Target + "/FirstPatchFile.txt"] = Encoding.UTF8.GetBytes(first.ToJsonString());
        }

        static byte[] Zip(string folder)
        {
            DateTimeOffset stamp = new DateTimeOffset(2014, 1, 1, 0, 0, 0, TimeSpan.Zero);
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZipArchive archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    IEnumerable<string> entries = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                        .Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/'))
                        .OrderBy(f => f, StringComparer.Ordinal);
                    foreach (string name in entries)
                    {
                        ZipArchiveEntry entry = archive.CreateEntry(name, CompressionLevel.Optimal);
                        entry.LastWriteTime = stamp;
                        using (Stream s = entry.Open())
                        {
                            byte[] bytes = File.ReadAllBytes(Path.Combine(folder, name));
                            s.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                return ms.ToArray();
            }
        }
    }
}

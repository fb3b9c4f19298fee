using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The game as the example starts it, for tests: the server stand-in in-process on a free loopback port, the
// config pointing at that port, the example's registrations and commands, a temp player folder.
public sealed class GameHarness : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
    public readonly StringWriter Log = new StringWriter();
    readonly string config;
    readonly IDisposable server;

    public GameHarness(string data = null)
    {
        data = data ?? Registrations.DataFolder();
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        config = File.ReadAllText(Path.Combine(data, "config.xml")).Replace(":8642/", ":" + port + "/");
        server = GameServer.Server.Start(port, data);
    }

    // One start of the game in the player's folder (the example run with Folder); Log holds its output.
    public void Start()
    {
        Host.Reset(Folder);
        Log.GetStringBuilder().Clear();
        Host.Log = TextWriter.Synchronized(Log);
        Registrations.Register(config);
        Host.LoadFirstScene();
    }

    // A new player as far as the main menu: terms accepted, registered under the name.
    public void StartRegistered(string name = "Momo")
    {
        Start();
        Assert.True(InScene("LoginScene"));
        Assert.True(RunUntil(() => Live<com.Lorvoro.PuzzleBattle.ViewWebViewHUD>() != null));
        Tap("DefineClick");
        Set("UserName", name);
        Tap("RegisterClick");
        Assert.True(RunUntil(() => Live<com.Lorvoro.PuzzleBattle.ViewPrimaryHUD>() != null));
    }

    public bool RunUntil(Func<bool> condition, float seconds = 30f)
    {
        return Commands.RunUntil(condition, seconds);
    }

    public bool InScene(string name)
    {
        return RunUntil(() => Application.loadedLevelName == name);
    }

    public void Tap(string path)
    {
        Assert.True(Commands.Tap(path), "tap " + path);
        Commands.Run(Commands.Settle);
    }

    public void Set(string path, string value)
    {
        Assert.True(Commands.Set(path, value), "set " + path);
    }

    public static T Live<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public void Dispose()
    {
        server.Dispose();
        Host.Log = Console.Out;
        try
        {
            Directory.Delete(Folder, true);
        }
        catch (IOException)
        {
        }
    }
}

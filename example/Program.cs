// The host program: plays Unity's part for the game and takes the player's commands on stdin (README, "Start").
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    // args: the player's folder (PlayerPrefs, downloaded bundles), default save/ in the working folder.
    public static void Main(string[] args)
    {
        Host.Reset(Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
        Registrations.Register(File.ReadAllText(Path.Combine(Registrations.DataFolder(), "config.xml")));
        Host.LoadFirstScene();
        Commands.Run(Commands.StartTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Commands.Run(line, Console.Out);
        }
    }
}

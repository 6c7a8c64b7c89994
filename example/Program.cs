// The start: `dotnet run --project example [-- [--prefs FILE] [--seed N] [--online] [--scene NAME]]`
// opens the menu (or the scene named) and reads a player's commands from standard input, one a
// line, until quit or the end.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = "PlayerPrefs.txt";
        int seed = Environment.TickCount;
        bool online = false;
        string scene = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
            else if (args[i] == "--online") online = true;
            else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
            else { Console.Error.WriteLine("usage: example [--prefs FILE] [--seed N] [--online] [--scene NAME]"); return 2; }
        }
        Scenes.Start(prefs, seed, online, scene);
        var commands = new Commands(Console.Out);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            if (!commands.Execute(line)) break;
        EngineHost.ApplicationQuit();
        return 0;
    }
}

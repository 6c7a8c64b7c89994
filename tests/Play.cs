// Test helpers: each test starts the game as the start does (example/'s scenes, its commands),
// with prefs of its own kept in a temporary file, and reads the engine's log.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static readonly Commands commands = new Commands(TextWriter.Null);

    /// <summary>Starts on the menu (or the scene named) with these int prefs, as `example --prefs FILE --seed N` does.</summary>
    public static void Start(int seed = 1, bool online = false, string scene = null, params (string key, int value)[] prefs)
    {
        Globals.gameMode = GAME_MODE.DUNGEON;
        Globals.musicOn = Globals.sfxOn = true;
        Profile.currentArmor = 0;
        Billing.PaysForTests = false;
        EngineHost.Output = null;
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, prefs.Select(p => "int " + p.key + "=" + p.value));
        Scenes.Start(file, seed, online, scene);
        PlayerPrefs.FilePath = null;
        File.Delete(file);
    }

    /// <summary>Starts and goes into the dungeon through the first level button.</summary>
    public static void Dungeon(int seed = 1, params (string key, int value)[] prefs)
    {
        Start(seed, prefs: prefs);
        Run("send Menu LoadLevel @01level", "wait 0.2");
    }

    /// <summary>Types the lines at the start.</summary>
    public static void Run(params string[] lines)
    {
        foreach (string line in lines) commands.Execute(line);
    }

    /// <summary>The first room GenerateLevel laid out, at the world's origin.</summary>
    public static GameObject FirstRoom => EngineHost.Objects.First(o => o.name.StartsWith("100_"));

    /// <summary>Spawns an enemy of the dungeon's group at a point, as a room's spawn point does.</summary>
    public static enemy01 Spawn(int group, Vector3 at)
    {
        Assert.True(Globals.ActivateEnemy(at, Vector3.one, new List<int> { group }, (EnemySpawnPoint)FirstRoom.GetComponentInChildren(typeof(EnemySpawnPoint))));
        return Globals.enemies.First(e => e != null && e.activeSelf && (e.transform.position - at).magnitude < 1).GetComponent<enemy01>();
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    public static IEnumerable<string> Errors => EngineHost.Log.Where(line => line.Contains("Error:"));

    public static void NoErrors() => Assert.False(Errors.Any(), string.Join("\n", Errors));

    /// <summary>Runs frames until the condition holds or the time is up.</summary>
    public static bool Until(System.Func<bool> condition, float seconds = 10)
    {
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            if (condition()) return true;
            EngineHost.Frame();
        }
        return condition();
    }
}

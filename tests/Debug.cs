using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class DebugTests
{
    readonly ITestOutputHelper o;
    public DebugTests(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Trace()
    {
        Play.Dungeon();
        EnemySpawnPoint room = EngineHost.Objects.First(x => x.name.StartsWith("100_")).GetComponentInChildren<EnemySpawnPoint>();
        global::Globals.paused = true;
        Play.Find("Player").transform.position = room.transform.position;
        for (int i = 0; i < 360; i++) { if (i == 180) global::Globals.paused = false; EngineHost.Frame(); if (i % 20 == 0) o.WriteLine($"{i} qt={room.enemyQt} inRange={room.inRange} active={string.Join(",", global::Globals.enemies.Where(e => e != null && e.activeSelf).Select(e => e.name + e.GetComponent<enemy01>().enemySpawnPoint.transform.parent.name))}"); }
        foreach (var l in EngineHost.Log.Where(l => l.Contains("Error"))) o.WriteLine(l);
    }
}

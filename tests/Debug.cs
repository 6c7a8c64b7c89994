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
        var p = Play.Get<PlayerController>("Player");
        Play.Run("stick 0 0.5", "wait 0.3", "stick 0 1", "wait 0.3", "stick 0 0", "wait 0.3");
        EnemySpawnPoint point = EngineHost.Objects.First(x => x.name.StartsWith("100_")).GetComponentInChildren<EnemySpawnPoint>();
        Vector3 at = p.transform.position + new Vector3(0, 0, 1.2f);
        Globals.ActivateEnemy(at, Vector3.one, new List<int> { 4 }, point);
        var e = Globals.enemies.First(x => x != null && x.activeSelf).GetComponent<enemy01>();
        Play.Run("send AttackButton OnPress true");
        var hand = Play.Find("Hand").transform;
        for (int i = 0; i < 180; i++) { EngineHost.Frame(); if (i % 3 == 0) o.WriteLine($"{i} t={Time.time:F2} {e.state} life={e.life:F1} epos={e.transform.position} ppos={p.transform.position} pst={p.state} at={p.attackType} q={p.queuedAttacks} hand={hand.localPosition}"); }
        foreach (var l in EngineHost.Log.Where(l => l.Contains("Error"))) o.WriteLine(l);
    }
}

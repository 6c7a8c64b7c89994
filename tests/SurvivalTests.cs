// The survival arena, which the tournament modes share.
using System.Linq;
using UnityEngine;
using Xunit;

public class SurvivalTests
{
    [Fact]
    public void SurvivalBringsEnemiesCountsTheKillsAndEndsWhenThePlayerDies()
    {
        Play.Start(prefs: new[] { ("totalStars", 3), ("FirstGame", 1) });
        Play.Run("send Menu Survival", "wait 1");
        Survival arena = Play.Get<Survival>("Survival");
        PlayerController player = Play.Get<PlayerController>("Player");
        Assert.True(arena.running);
        Assert.True((player.transform.position - Scenes.ArenaPosition).magnitude < 8);
        // The pool holds inactive objects too, so the count looks only at active ones and waits up
        // to 4 s for two.
        Assert.True(Play.Until(() => arena.pool.Count(e => e.activeSelf) == 2, 4));
        Play.Run("wait 0.1");
        enemy01 enemy = arena.pool.First(e => e.activeSelf).GetComponent<enemy01>();
        // 500 damage kills the enemy outright, and the kill count rises at once rather than after
        // the enemy disappears.
        enemy.SendMessage("Hit", new DamageInfo(500, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(1, arena.kills);
        Assert.True(Play.Until(() => !enemy.gameObject.activeSelf, 3));
        // A defeated enemy must be deactivated and also leave the global enemy list.
        Assert.DoesNotContain(enemy.gameObject, Globals.enemies);
        // The player's death must show the defeat panel with the kill total, stop the arena, and
        // deactivate every pooled enemy.
        player.ApplyDamage(new DamageInfo(500, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.True(Play.Until(() => Play.Find("DefeatPanel") != null, 3));
        Assert.Equal("1", Play.Get<UILabel>("KillsLabel").text);
        Assert.False(arena.running);
        Assert.DoesNotContain(arena.pool, e => e.activeSelf);
        Play.NoErrors();
    }
}

// Combat: moving, melee, the shield, enemies, damage, death and revive, pickups.
using UnityEngine;
using Xunit;

public class CombatTests
{
    static PlayerController Player => Play.Get<PlayerController>("Player");

    [Fact]
    public void DamageIsReducedByArmourButNeverBelowTheMinimumAndDeathOpensTheReviveScreen()
    {
        Play.Dungeon();
        PlayerController player = Player;
        player.ApplyDamage(new DamageInfo(10, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(92, player.life.CurrentValue, 3);
        Play.Run("wait 1");
        player.ApplyDamage(new DamageInfo(1, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(91.8f, player.life.CurrentValue, 3);
        player.ApplyDamage(new DamageInfo(500, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(0, player.life.CurrentValue);
        Assert.Equal(STATE.DYING, player.state);
        Assert.True(Play.Until(() => Play.Find("ReviveScreen") != null, 3));
        Assert.Equal(0, Time.timeScale);
        Play.NoErrors();
    }
}

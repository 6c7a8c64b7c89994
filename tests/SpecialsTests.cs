// Specials: the Magic spells cast from the special buttons, and the older spell components.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpecialsTests
{
    /// <summary>
    /// Resolved on every access rather than cached, so each test reads whatever Play.Get returns
    /// after that test's own Play.Dungeon call.
    /// </summary>
    static PlayerController Player => Play.Get<PlayerController>("Player");

    /// <summary>
    /// Places two type-3 enemies in front of the player start: one 3 units along z, and one at
    /// offset (2, 0, 1.6), about 2.6 units away.
    /// </summary>
    static List<enemy01> SpawnTwo() =>
        new List<enemy01> { Play.Spawn(3, Scenes.PlayerStart + new Vector3(0, 0, 3)), Play.Spawn(3, Scenes.PlayerStart + new Vector3(2, 0, 1.6f)) };

    /// <summary>
    /// Each row pairs a special button with its mana cost; button 1 costs 10, and buttons 2 to 5
    /// cost 30 to 60 in steps of 10.
    /// </summary>
    [Theory]
    [InlineData(1, 10)]
    [InlineData(2, 30)]
    [InlineData(3, 40)]
    [InlineData(4, 50)]
    [InlineData(5, 60)]
    public void EachSpecialButtonCastsItsSpellSpendingItsManaAndHurtingEnemiesInReach(int special, int cost)
    {
        Play.Dungeon();
        List<enemy01> enemies = SpawnTwo();
        // Setting both the maximum and current mana to 200 makes the bar fraction (200 - cost) /
        // 200; for button 3 that is 160 / 200 = 0.8.
        Player.mana.CurrentMaxValue = Player.mana.CurrentValue = 200;
        Play.Run("wait 0.6", "send SpecialButton" + special + " OnClick");
        Assert.Equal(STATE.SKILL, Player.state);
        Assert.Equal(200 - cost, Player.mana.CurrentValue);
        Assert.Equal((200f - cost) / 200, Play.Get<UISlider>("PlayerManaBar").sliderValue, 3);
        // This gives the spell time to reach the enemies and end, so the player has left the SKILL
        // state.
        Play.Run("wait 2.2");
        Assert.Contains(enemies, e => e.life < e.maxLife);
        Assert.NotEqual(STATE.SKILL, Player.state);
        Play.NoErrors();
    }

    [Fact]
    public void TooLittleManaDisablesTheButtonsAndCastsNothing()
    {
        Play.Dungeon();
        Player.mana.CurrentValue = 20;
        // With 20 mana, button 1 (cost 10) stays usable, while button 2 (cost 30) and special 3
        // (cost 40) must do nothing.
        Play.Run("wait 0.6", "send SpecialButton2 OnClick", "send Player CastSpecial 3");
        Assert.True(Play.Get<SpecialButton>("SpecialButton1").isEnabled);
        Assert.False(Play.Get<SpecialButton>("SpecialButton2").isEnabled);
        Transform at = Player.transform;
        foreach (Magic spell in Play.Get<PlayerSkills>("Player").specials)
            Assert.False(spell.GetManaCost() > 20 && spell.Init(at.position, at.rotation, Player, Player.statController));
        Assert.Equal(20, Player.mana.CurrentValue);
        Assert.Null(Play.Find("MagicExplosion"));
        Assert.Null(Play.Find("MagicBlueTornado"));
        Play.NoErrors();
    }

    [Fact]
    public void TheFireballCostsAndHitsMoreByLevelAndASecondCastWaitsForTheFirst()
    {
        Play.Dungeon();
        enemy01 first = SpawnTwo()[0];
        Magic fireball = Play.Get<PlayerSkills>("Player").specials[0];
        // At level 2 the hit becomes 20 + 2 * 7 + 5 = 39.
        fireball.magicLevel = 2;
        Play.Run("wait 0.6", "send SpecialButton1 OnClick", "wait 0.5", "send SpecialButton1 OnClick");
        // The test below shows the player starts with 100 mana (special 4 costs 50 and leaves 50),
        // so both clicks together spend only 20.
        Assert.Equal(80, Player.mana.CurrentValue);
        Assert.Equal(20 + 2 * 7 + 5, fireball.GetMagicHit());
        Play.Run("wait 1");
        Assert.Equal(STATE.DYING, first.state);
        Play.NoErrors();
    }

    [Fact]
    public void TheFourthSpecialIsChosenDirectly()
    {
        Play.Dungeon();
        // ChangeSpecial4 selects the fourth spell, and CastSpecial with no argument casts
        // whichever spell is selected.
        Play.Run("send Player ChangeSpecial4", "send Player CastSpecial");
        Assert.True(((MagicBolts)Play.Get<PlayerSkills>("Player").specials[3]).on);
        Assert.Equal(50, Player.mana.CurrentValue);
        Play.NoErrors();
    }

    /// <summary>
    /// Finds the scene object named exactly like the component type; First throws if no such object
    /// exists.
    /// </summary>
    static T Spell<T>() where T : Component => EngineHost.Objects.First(o => o.name == typeof(T).Name).GetComponent<T>();

    [Fact]
    public void TheOlderSpellsFlyOrSpreadHitEnemiesAndEnd()
    {
        Play.Dungeon();
        Transform player = Play.Find("Player").transform;
        // Each cast spawns an enemy at reach along world z and waits up to lasts for it to die. It
        // then waits up to lasts again until no older-spell component remains, and pauses 1.5 s so
        // the next cast starts clean.
        void Cast(System.Func<bool> init, float reach, float lasts)
        {
            enemy01 enemy = Play.Spawn(3, player.position + new Vector3(0, 0, reach));
            Play.Run("wait 0.1");
            Assert.True(init());
            Assert.True(Play.Until(() => enemy.state == STATE.DYING, lasts));
            Assert.True(Play.Until(() => Object.FindObjectsOfType(typeof(Component)).All(c => !(c is Fireball1 || c is Magic01 || c is Magic04 || c is Magic05 || c is Magic05_old)), lasts));
            Play.Run("wait 1.5");
        }
        Cast(() => Spell<Fireball1>().Init(player.position, player.rotation), 3, 1);
        Cast(() => Spell<Magic01>().Init(player.position, player.rotation), 3, 1.5f);
        Cast(() => Spell<Magic04>().Init(player.position, player.rotation), 4, 3.5f);
        // The Magic05 variants are initialised from the player object, not from a position and
        // rotation.
        Cast(() => Spell<Magic05>().Init(player.gameObject), 3, 2);
        Cast(() => Spell<Magic05_old>().Init(player.gameObject), 1.2f, 3);
        Play.NoErrors();
    }
}

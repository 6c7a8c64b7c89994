// Combat: moving, melee, the shield, enemies, damage, death and revive, pickups.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a dungeon through Play.Dungeon, some with prefs, then drives it with frames,
/// Play.Run commands, spawned enemies or direct calls such as ApplyDamage and OnTriggerEnter. It
/// then asserts on life, states, the pools in Globals, prefs and the UI, and each test ends with
/// Play.NoErrors. The first argument of Play.Spawn picks an enemy group, which the theory ties to a
/// behaviour: 0 normal, 2 offensive and 4 defensive.
/// </summary>
public class CombatTests
{
    static PlayerController Player => Play.Get<PlayerController>("Player");

    [Fact]
    public void DamageIsReducedByArmourButNeverBelowTheMinimumAndDeathOpensTheReviveScreen()
    {
        Play.Dungeon();
        PlayerController player = Player;
        // The asserted lives fit armour of 2 with a floor of 0.2 a blow: 10 costs 8 (100 to 92), 1
        // costs only 0.2 (to 91.8), and 62 costs 60 (to 31.8).
        player.ApplyDamage(new DamageInfo(10, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(92, player.life.CurrentValue, 3);
        player.ApplyDamage(new DamageInfo(1, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(91.8f, player.life.CurrentValue, 3);
        player.ApplyDamage(new DamageInfo(62, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        // After 0.6 s the bar shows 31.8 / 100 = 0.318, and the damage overlay's alpha is 1 - 2 ×
        // 0.318 = 0.364.
        Play.Run("wait 0.6");
        Assert.Equal(0.318f, Play.Get<UISlider>("PlayerLifeBar").sliderValue, 3);
        Assert.Equal(1 - 0.318f * 2, Play.Get<UISprite>("DamageScreenEffect").alpha, 3);
        // A blow larger than the remaining life leaves 0, not a negative life, and starts dying;
        // the revive screen then pauses the game with a time scale of 0.
        player.ApplyDamage(new DamageInfo(500, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(0, player.life.CurrentValue);
        Assert.Equal(STATE.DYING, player.state);
        Assert.True(Play.Until(() => Play.Find("ReviveScreen") != null, 3));
        Assert.Equal(0, Time.timeScale);
        Play.NoErrors();
    }

    // After its swing (its clip's FinishedAttack), a normal enemy walks at the player again, an
    // offensive one idles first, and a defensive one flees, then comes back to attack.
    [Theory]
    [InlineData(0, ENEMY_BEHAVIOUR_TYPE.NORMAL, new[] { STATE.WALK, STATE.ATTACK_IDLE })]
    [InlineData(2, ENEMY_BEHAVIOUR_TYPE.OFENSIVE, new[] { STATE.IDLE, STATE.WALK, STATE.ATTACK_IDLE })]
    [InlineData(4, ENEMY_BEHAVIOUR_TYPE.DEFENSIVE, new[] { STATE.FLEE, STATE.WALK, STATE.ATTACK_IDLE })]
    public void AnEnemyWalksToThePlayerItsBlowLandsInTheAttackWindowAndItsBehaviourFollows(int group, ENEMY_BEHAVIOUR_TYPE behaviour, STATE[] afterBlow)
    {
        Play.Dungeon();
        enemy01 enemy = Play.Spawn(group, Scenes.PlayerStart + new Vector3(0, 0, 6));
        Assert.Equal(behaviour, enemy.behaviour.behaviourType);
        float farthest = 0;
        var states = new List<STATE>();
        // Steps 8 s at 60 frames a second and logs a state only when it changes, so the list reads
        // as the enemy's sequence of states.
        for (float t = 0; t < 8; t += 1f / 60f)
        {
            EngineHost.Frame();
            if (states.Count == 0 || states[states.Count - 1] != enemy.state) states.Add(enemy.state);
            // Distance is tracked only once a fifth state is logged, after the blow, so only the
            // defensive enemy that flees gets farther than 3 from the player.
            if (states.Count > 4) farthest = Mathf.Max(farthest, enemy.playerDistance);
        }
        Assert.Equal(new[] { STATE.SPAWN2, STATE.IDLE, STATE.WALK, STATE.ATTACK_IDLE }.Concat(afterBlow), states.Take(4 + afterBlow.Length));
        Assert.True(Player.life.CurrentValue < 100);
        Assert.Equal(behaviour == ENEMY_BEHAVIOUR_TYPE.DEFENSIVE, farthest > 3);
        Play.NoErrors();
    }

    // Spawned touching, side by side, a normal (blow of 6 through the armour) and an offensive
    // enemy (8) slide along each other to the standing player, and both strike in the same swing.
    [Fact]
    public void TwoEnemiesSpawnedTouchingBothReachThePlayerAndBothBlowsLand()
    {
        Play.Dungeon();
        // Half a unit left and right of centre, 6 ahead of the player start, so the two enemies
        // start touching.
        Play.Spawn(0, Scenes.PlayerStart + new Vector3(-0.5f, 0, 6));
        Play.Spawn(2, Scenes.PlayerStart + new Vector3(0.5f, 0, 6));
        Assert.True(Play.Until(() => Player.life.CurrentValue < 100, 8));
        // Once the first blow lands, 0.3 s more lets the second land too: 100 - 6 - 8 = 86.
        Play.Run("wait 0.3");
        Assert.Equal(100 - 6 - 8, Player.life.CurrentValue);
        Play.NoErrors();
    }

    [Fact]
    public void ArchersShootPooledArrowsThatHitThePlayer()
    {
        // These prefs and the two sends pick dungeon 12 and leave the store; there, group 2 spawns
        // a goblin archer.
        Play.Dungeon(prefs: new[] { ("FirstGame", 1), ("Level12", 1) });
        Play.Run("send Dungeon SelectDungeon 12", "send StoreNextButton Send");
        enemy01 archer = Play.Spawn(2, Scenes.PlayerStart + new Vector3(0, 0, 6));
        Assert.Equal(ENEMY_TYPE.GOBLIN_ARCHER, archer.enemyType);
        Assert.True(Play.Until(() => Globals.arrows.Any(a => a.activeSelf), 5));
        // Only one pooled arrow is active, and the test keeps it to watch its state after the hit.
        Arrow arrow = Globals.arrows.Single(a => a.activeSelf).GetComponent<Arrow>();
        // One arrow takes the player from 100 to 96.
        Assert.True(Play.Until(() => Player.life.CurrentValue == 96, 2));
        Assert.Equal(FIREBALL_STATE.HIT, arrow.state);
        float hit = Time.time;
        // Either the arrow goes back to the pool, or it is fired again later, which shows as a
        // timeStart after the hit.
        Assert.True(Play.Until(() => !arrow.gameObject.activeSelf || arrow.timeStart > hit, 3));
        Play.NoErrors();
    }

    [Fact]
    public void AnEnemyBlowCountsOnlyInsideTheAttackWindowAndOnceASwing()
    {
        Play.Dungeon();
        enemy01 enemy = Play.Spawn(0, Scenes.PlayerStart + new Vector3(0, 0, 6));
        EnemyWeaponCollision weapon = (EnemyWeaponCollision)enemy.GetComponentInChildren(typeof(EnemyWeaponCollision));
        Collider body = Play.Get<CharacterController>("Player");
        Play.Run("wait 0.1");
        // With attackStart 0.2 s back, the contact falls before the window and costs nothing.
        enemy.attackStart = Time.time - 0.2f;
        weapon.AllowWeaponHit(1);
        weapon.OnTriggerEnter(body);
        Assert.Equal(100, Player.life.CurrentValue);
        // At 0.5 s into the swing, two contacts cost only one blow of 6 (100 to 94).
        enemy.attackStart = Time.time - 0.5f;
        weapon.OnTriggerEnter(body);
        weapon.OnTriggerEnter(body);
        Assert.Equal(94, Player.life.CurrentValue);
        // 1.1 s later the same contact lands nothing more.
        Play.Run("wait 1.1");
        weapon.OnTriggerEnter(body);
        Assert.Equal(94, Player.life.CurrentValue);
        Play.NoErrors();
    }

    [Fact]
    public void EnemyArmourTakesWeakHitsAndADeathCountsDropsAChestAndFreesTheEnemy()
    {
        Play.Dungeon();
        enemy01 enemy = Play.Spawn(0, Scenes.PlayerStart + new Vector3(0, 0, 6));
        EnemySpawnPoint room = enemy.enemySpawnPoint;
        // The enemy's armour takes a blow of 2 whole and cuts 12 down to 10; no minimum loss shows
        // here, unlike the player's.
        enemy.SendMessage("Hit", new DamageInfo(2, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(enemy.maxLife, enemy.life);
        enemy.SendMessage("Hit", new DamageInfo(12, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(enemy.maxLife - 10, enemy.life, 3);
        EnemyLifeBar bar = Object.FindObjectsOfType(typeof(EnemyLifeBar)).Cast<EnemyLifeBar>().Single();
        Assert.True(bar.lifeBar.enabled);
        // The bar is 50 pixels wide at full life and scales by life / maxLife.
        Assert.Equal(50 * enemy.life / enemy.maxLife, bar.lifeBar.pixelInset.width, 3);
        enemy.SendMessage("Hit", new DamageInfo(100, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(STATE.DYING, enemy.state);
        // One death adds one to the level's kills, to both kill prefs and to the room's count.
        Assert.Equal((1, 1, 1, 1), (Globals.levelKills, PlayerPrefs.GetInt("MonsterKillCount"), PlayerPrefs.GetInt("ChallengeCount"), room.killedEnemyQt));
        Pickup chest = Globals.chests.Single(c => c.activeSelf).GetComponent<Pickup>();
        Assert.Equal(4, chest.m_amount);
        // Within 3 s the enemy is deactivated and dropped from Globals.enemies, and its life bar
        // is gone.
        Assert.True(Play.Until(() => !enemy.gameObject.activeSelf, 3));
        Assert.DoesNotContain(enemy.gameObject, Globals.enemies);
        Assert.Empty(Object.FindObjectsOfType(typeof(EnemyLifeBar)));
        Play.NoErrors();
    }

    [Fact]
    public void TheStickWalksAndRunsAndTheSwordHitsEachEnemyOnceASwingUntilItDies()
    {
        Play.Dungeon();
        PlayerController player = Player;
        // A stick of 0.5 forward walks, 1 runs and 0 stands, and each setting gets 0.3 s to take
        // effect.
        Play.Run("stick 0 0.5", "wait 0.3");
        Assert.Equal(STATE.WALK, player.state);
        Play.Run("stick 0 1", "wait 0.3");
        Assert.Equal(STATE.RUN, player.state);
        Play.Run("stick 0 0", "wait 0.3");
        Assert.Equal(STATE.IDLE, player.state);
        // The camera sits exactly 10 above and 10 behind the player.
        Assert.Equal(player.transform.position + new Vector3(0, 10, -10), Play.Find("_Main Camera").transform.position);

        enemy01 enemy = Play.Spawn(4, player.transform.position + new Vector3(0, 0, 6));
        Assert.True(Play.Until(() => enemy.state == STATE.ATTACK_IDLE, 5));
        // Mana is set to 50, so the end value of 65 shows what the fight added.
        player.mana.CurrentValue = 50;
        Play.Run("send AttackButton OnPress true");
        Assert.True(Play.Until(() => enemy.life < enemy.maxLife, 1));
        Play.Run("wait 0.1");
        // The first sword blow takes 12 off this enemy and starts a camera shake that is still
        // running.
        Assert.Equal(enemy.maxLife - 12, enemy.life, 3);
        Assert.True(CameraShake.instance.shakeEnd > Time.time);
        var swings = new HashSet<int>();
        // Records the attack type every frame until the enemy dies; attack types 1, 2 and 3 must
        // each have been swung.
        Assert.True(Play.Until(() => { swings.Add(player.attackType); return enemy.state == STATE.DYING; }, 4));
        Play.Run("send AttackButton OnPress false", "wait 1");
        Assert.Superset(new HashSet<int> { 1, 2, 3 }, swings);
        Assert.Equal(65, player.mana.CurrentValue);
        // One kill scores 1.
        Assert.Equal((1, 1), (Globals.levelKills, Globals.score));
        Play.NoErrors();
    }

    [Fact]
    public void ARaisedShieldDefendsTheEnemysBlow()
    {
        Play.Dungeon();
        PlayerController player = Player;
        // Holding the defence button enables the first shield collider.
        Play.Run("send DefenceButton OnPress true", "wait 0.1");
        Assert.Equal(STATE.DEFEND, player.state);
        Assert.True(player.shieldCollider[0].enabled);
        enemy01 enemy = Play.Spawn(0, Scenes.PlayerStart + new Vector3(0, 0, 6));
        // The enemy's blow meets the shield, which plays the defended sound, and after 1.5 s more
        // the player still has all 100 life.
        Assert.True(Play.Until(() => player.state == STATE.ATTACK_DEFENDED, 6));
        Assert.Equal("defended", Play.Get<AudioSource>("Player").lastOneShot);
        Play.Run("wait 1.5");
        Assert.Equal(100, player.life.CurrentValue);
        Play.Run("send DefenceButton OnPress false", "wait 0.1");
        Assert.False(player.shieldCollider[0].enabled);
        Play.NoErrors();
    }

    [Fact]
    public void ABlowOnTheShieldOutsideTheEnemysSwingMakesItRecoilAndAttackAgain()
    {
        Play.Dungeon();
        PlayerController player = Player;
        Play.Run("send DefenceButton OnPress true");
        enemy01 enemy = Play.Spawn(0, Scenes.PlayerStart + new Vector3(0, 0, 6));
        Assert.True(Play.Until(() => enemy.state == STATE.WALK, 3));
        EnemyWeaponCollision weapon = (EnemyWeaponCollision)enemy.GetComponentInChildren(typeof(EnemyWeaponCollision));
        // A blow on the shield while the enemy only walks, outside its swing.
        weapon.AllowWeaponHit(1);
        weapon.OnTriggerEnter(player.shieldCollider[0]);
        Assert.Equal((STATE.ATTACK_DEFENDED, STATE.ATTACK_DEFENDED), (enemy.state, player.state));
        // The recoil plays attack1 backwards at -1.5; once back in ATTACK_IDLE, the clip plays
        // forward at 1.5, once.
        Assert.Equal(-1.5f, enemy.myAnimation["attack1"].speed);
        Assert.True(Play.Until(() => enemy.state == STATE.ATTACK_IDLE, 1.5f));
        Assert.Equal((1.5f, WrapMode.Once), (enemy.myAnimation["attack1"].speed, enemy.myAnimation["attack1"].wrapMode));
        Play.NoErrors();
    }

    [Fact]
    public void ReviveChargesItsCostOrStaysOpenAndDieEndsTheGameInDefeat()
    {
        Play.Dungeon(prefs: new[] { ("gem", 8) });
        PlayerController player = Player;
        // Revived while its death still plays, the player is not taken for dead after it.
        player.ApplyDamage(new DamageInfo(500, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        // The first revive takes the respawn cost from 8 gems and leaves the 3 asserted later, so
        // the cost is 5.
        Assert.True(player.Revive(player.respawnCost));
        Play.Run("wait 3");
        Assert.True(Play.Find("ReviveScreen") == null && Time.timeScale == 1 && player.state == STATE.IDLE);
        player.ApplyDamage(new DamageInfo(500, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.True(Play.Until(() => Play.Find("ReviveScreen") != null, 3));
        // With 3 gems the revive fails and the screen stays; the gem purchase also fails unpaid,
        // and that is logged.
        Play.Run("wait 0.1", "send ReviveScreen ReviveButton", "send ReviveScreen BuyButton");
        Assert.NotNull(Play.Find("ReviveScreen"));
        Assert.Equal(3, Profile.gem);
        Assert.Contains(EngineHost.Log, l => l.Contains("Purchase of gems_pack_1 failed: not paid"));
        // With 10 gems the revive costs 5 and closes the screen, restoring full life and a time
        // scale of 1; the label pads the gems to five digits.
        Profile.gem = 10;
        Play.Run("send ReviveScreen ReviveButton");
        Assert.Null(Play.Find("ReviveScreen"));
        Assert.Equal((5, 100f, 1f, STATE.RESPAWN), (Profile.gem, player.life.CurrentValue, Time.timeScale, player.state));
        Assert.Equal("00005", Play.Get<UILabel>("GemsLabel").text);
        // Special button 1 stays off during the respawn and is back on after 2.2 s.
        Assert.False(Play.Get<SpecialButton>("SpecialButton1").isEnabled);
        Play.Run("wait 2.2");
        Assert.Equal(STATE.IDLE, player.state);
        Assert.True(Play.Get<SpecialButton>("SpecialButton1").isEnabled);
        EnemySpawnPoint room = (EnemySpawnPoint)Play.FirstRoom.GetComponentInChildren(typeof(EnemySpawnPoint));
        // Standing on the first room's spawn point puts the player in its range before the last
        // death.
        player.transform.position = room.transform.position;
        Play.Run("wait 0.1");
        Assert.True(room.inRange);

        player.ApplyDamage(new DamageInfo(500, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.True(Play.Until(() => Play.Find("ReviveScreen") != null, 3));
        // Choosing to die shows the defeat panel, plays the defeat clip on the camera and stores 2
        // as the last level result.
        Play.Run("send ReviveScreen DieButton");
        Assert.NotNull(Play.Find("DefeatPanel"));
        Assert.Equal("defeat", Play.Get<AudioSource>("_Main Camera").clip.name);
        Assert.Equal(2, PlayerPrefs.GetInt("lastLevelResult"));
        Play.NoErrors();
    }

    [Fact]
    public void ChestsPayTheirGoldAndPotionsDroppedToTheFloorHeal()
    {
        Play.Dungeon();
        Transform player = Play.Find("Player").transform;
        enemy01 enemy = Play.Spawn(0, Scenes.PlayerStart + new Vector3(0, 0, 6));
        enemy.SendMessage("Hit", new DamageInfo(100, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Rigidbody chest = Globals.chests.Single(c => c.activeSelf).GetComponent<Rigidbody>();
        // The chest falls onto the ground plane and comes to rest at y = 0 with zero velocity.
        Assert.True(Play.Until(() => chest.transform.position.y == 0 && chest.velocity == Vector3.zero, 3));
        // Stepping 3 away first and then back gives the pickup's trigger a fresh entry, since a
        // trigger reports enter only for a pair that was not touching the step before.
        player.position = chest.transform.position + new Vector3(3, 0, 0);
        Play.Run("wait 0.1");
        player.position = chest.transform.position;
        Play.Run("wait 0.1");
        Assert.False(chest.gameObject.activeSelf);
        // The chest pays its 4 gold, shown as 00004.
        Assert.Equal(4, Profile.gold);
        Assert.Equal("00004", Play.Get<Globals>("_Main Camera").balanceLabel.text);

        Transform potion = Play.FirstRoom.transform.Find("HealthPotion");
        // The potion lies in the first room, between 0.75 and 0.8 high.
        Assert.InRange(potion.position.y, 0.75f, 0.8f);
        // By the first test's numbers, a blow of 32 costs 30 and leaves 70, so the potion heals 25
        // to reach 95.
        Player.ApplyDamage(new DamageInfo(32, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        player.position = potion.position;
        Play.Run("wait 0.1");
        Assert.Equal(95, Player.life.CurrentValue);
        Assert.False(potion.gameObject.activeSelf);
        Play.NoErrors();
    }
}

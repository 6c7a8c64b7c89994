// Dungeon mode: the game start, choosing a dungeon, the level's layout, room spawns, the level's end.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the layout built for seed 7 by reading only the scene's root objects, so layout pieces
/// must be unparented and named with a leading digit.
/// </summary>
public class DungeonTests
{
    [Fact]
    public void GenerateLevelJoinsRoomsCorridorsAndTurnsAtTheirConnections()
    {
        Play.Dungeon(seed: 7);
        // Root objects whose name starts with a digit are the layout pieces; children and other
        // roots, such as the camera or the player, are skipped.
        var pieces = EngineHost.Objects.Where(go => go.transform.parent == null && char.IsDigit(go.name[0])).ToList();
        // Single fails on zero or on two pieces with the 100_room prefix, so exactly one first
        // room must exist, and it must sit at the world origin.
        GameObject first = pieces.Single(p => p.name.StartsWith("100_room"));
        Assert.Equal(Vector3.zero, first.transform.position);
        Assert.Contains(pieces, p => p.name.Contains("_corridor"));
        Assert.Contains(pieces, p => p != first && p.name.Contains("_room"));
        // Enumerating a Transform yields only its direct children, so a _connection marker nested
        // deeper in a piece is not collected; each marker keeps its owning piece and world
        // position.
        var connections = pieces.SelectMany(p => p.transform.Cast<Transform>().Where(t => t.name.StartsWith("_connection"))
            .Select(t => (piece: p, at: t.position))).ToList();
        // Every piece but the first must own a marker within 0.01 units of a marker on a different
        // piece, a tolerance for float error; the first room only serves as a partner.
        foreach (GameObject piece in pieces.Where(p => p != first))
            Assert.Contains(connections, c => c.piece != piece && connections.Any(o => o.piece == piece && (o.at - c.at).magnitude < 0.01f));
        // Fails with every logged line containing "Error:" joined into the message.
        Play.NoErrors();
    }
}

/// <summary>
/// Enters the dungeon through the menu and checks spawning, the exit room and the portal through
/// the Globals component on _Main Camera and the static Globals fields.
/// </summary>
public class DungeonFlowTests
{
    /// <summary>
    /// Instance fields such as store or enemiesPool are read through this property, while static
    /// fields such as arrows, chests or enemies are reached with global::Globals.
    /// </summary>
    static Globals Globals => Play.Get<Globals>("_Main Camera");
    /// <summary>
    /// Sets the transform directly, so the player jumps there without any movement code running.
    /// </summary>
    static void MovePlayer(Vector3 to) => Play.Find("Player").transform.position = to;

    [Fact]
    public void FirstGameKeepsTheCharacterPoolsArrowsAndChestsAndStartsPlaying()
    {
        // No FirstGame pref is set, so unlike the later-games test the level goes straight into
        // play; gold 42 must show zero-padded to five digits as 00042.
        Play.Dungeon(prefs: new[] { ("gold", 42) });
        Play.Run("wait 0.2");
        Assert.Null(Play.Find("girl_warrior"));
        Assert.NotNull(Play.Find("warrior_opt"));
        Assert.Equal(4, global::Globals.arrows.Count(a => a != null && !a.activeSelf));
        Assert.Equal(9, global::Globals.chests.Length);
        Assert.Equal(5, Globals.enemiesPool.Count);
        Assert.False(Globals.store.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("00042", Globals.balanceLabel.text);
        Assert.Equal("000/108", Globals.starsLabel.text);
        Assert.True(Play.Get<AudioSource>("_Main Camera").isPlaying);
        Assert.True(Globals.pauseMenuMainMenuButton.activeSelf && !Globals.pauseMenuQuitButton.activeSelf);
        Assert.Equal(Play.Get<Tutorial>("Tutorial").steps[1], Play.Get<UILabel>("OverlayText").text);
        Play.NoErrors();
    }

    [Fact]
    public void LaterGamesChooseAnUnlockedDungeonInTheWorldSelectAndStartFromTheStore()
    {
        // FirstGame marks a returning player and Level2 unlocks a further dungeon, so the level
        // opens on the world select with time stopped and the enemy pool still empty.
        Play.Dungeon(prefs: new[] { ("FirstGame", 1), ("Level2", 1) });
        Assert.True(Globals.worldSelect.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Empty(Globals.enemiesPool);
        // Index 5 is not unlocked by these prefs, so the world select stays open; index 2 is, and
        // moves on to the store's items page.
        Play.Run("send Dungeon SelectDungeon 5");
        Assert.True(Globals.worldSelect.activeSelf);
        Play.Run("send Dungeon SelectDungeon 2");
        Assert.False(Globals.worldSelect.activeSelf);
        Assert.True(Globals.store.activeSelf && Play.Find("ItemsPage") != null);
        Assert.Equal(5, Globals.enemiesPool.Count);
        Assert.Equal("ogre_boss(Clone)", Globals.bossPool.name);
        Assert.True(((EnemySpawnPoint)Play.Find("ExitRoom").GetComponentInChildren(typeof(EnemySpawnPoint))).bossAvailable);
        Assert.Equal(9, global::Globals.chests.Count(c => c != null));
        // Leaving the store restarts time; the portal door sits at local y 0, its closed height
        // while a boss lives, and stands at 3 when open.
        Play.Run("send StoreNextButton Send", "wait 1");
        Assert.Equal(0, Play.Find("PortalDoor").transform.localPosition.y);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Globals.store.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void EnteringARoomSpawnsItsEnemiesFromThePools()
    {
        Play.Dungeon();
        EnemySpawnPoint room = (EnemySpawnPoint)Play.FirstRoom.GetComponentInChildren(typeof(EnemySpawnPoint));
        int inRoom = room.enemyQt;
        // A second of forward stick walks the player into the first room's trigger, and three more
        // seconds let it spawn everything, bringing enemyQt to 0.
        Play.Run("stick 0 0.5", "wait 1", "stick 0 0", "wait 3");
        Assert.True(room.inRange);
        Assert.Equal(0, room.enemyQt);
        var spawned = global::Globals.enemies.Where(e => e != null && e.activeSelf).ToList();
        Assert.Equal(inRoom, spawned.Count);
        Assert.All(spawned, e => Assert.Equal(room, e.GetComponent<enemy01>().enemySpawnPoint));
        // With the player on the WayPoint of the first piece named 10_corridor, every enemy of the
        // room must head for the waypoint.
        MovePlayer(EngineHost.Objects.First(o => o.name.StartsWith("10_corridor")).transform.Find("WayPoint").position);
        Play.Run("wait 0.1");
        Assert.All(spawned, e => Assert.True(e.GetComponent<enemy01>().goingToWayPoint));

        // A room with no spawn points spawns at its trigger's centre, wherever the room lies.
        EnemySpawnPoint bare = EngineHost.Objects.Where(o => o.name.Contains("_room") && o != Play.FirstRoom)
            .Select(o => (EnemySpawnPoint)o.GetComponentInChildren(typeof(EnemySpawnPoint))).First(p => p.enemyQt > 0);
        // An empty array, not null, so the room takes its no-spawn-point path.
        bare.spawnPoints = new GameObject[0];
        MovePlayer(bare.transform.position);
        Play.Run("wait 3");
        var inBare = global::Globals.enemies.Where(e => e != null && e.activeSelf && e.GetComponent<enemy01>().enemySpawnPoint == bare).ToList();
        Assert.NotEmpty(inBare);
        // Scaling by (1, 0, 1) drops the height, so only horizontal distance counts: an offset of
        // (1, 5, 1) becomes (1, 0, 1), about 1.41, inside the 0 to 2 range.
        Assert.All(inBare, e => Assert.InRange(Vector3.Scale(e.transform.position - bare.transform.position, new Vector3(1, 0, 1)).magnitude, 0, 2));
        Play.NoErrors();
    }

    // Kills enemies through their own death: those about first, then ones spawned as a room does.
    static void KillUntil(int kills)
    {
        // The loop below ends only once levelKills reaches the target, so each blow of 1000 must
        // count as a kill.
        var blow = new DamageInfo(1000, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero);
        foreach (GameObject enemy in global::Globals.enemies.Where(e => e != null && e.activeSelf).ToList())
            enemy.SendMessage("Hit", blow);
        for (int i = 0; global::Globals.levelKills < kills; i++)
        {
            // X positions repeat every ten spawns and Spawn returns the first active enemy within
            // 1 unit of the point, so each batch of ten gets 2.5 seconds first.
            if (i > 0 && i % 10 == 0) Play.Run("wait 2.5");
            // Groups cycle 1 to 4 and x runs from -9 to 9 in steps of 2: i = 0 gives group 1 at x
            // -9, i = 5 group 2 at x 1, i = 10 group 3 back at x -9.
            Play.Spawn(i % 4 + 1, new Vector3(i % 10 * 2 - 9, 0, 0)).SendMessage("Hit", blow);
        }
    }

    static float PlayerZ => Play.Find("Player").transform.position.z;

    [Fact]
    public void TheClosedStairsDoorStopsThePlayerUntilEnoughKillsAndThePortalGivesStarsUnlocksAndShowsVictory()
    {
        Play.Dungeon();
        Play.Run("wait 0.5");
        int total = global::Globals.levelTotalEnemies;
        float door = Scenes.ExitRoomPosition.z + 4;
        // Starting 12 units past the exit room's origin, the player walks toward the door at
        // origin + 4 and must stop 2 to 2.5 units short of it.
        MovePlayer(Scenes.ExitRoomPosition + new Vector3(0, 0, 12));
        Play.Run("stick 0 -1", "wait 1.5");
        Assert.InRange(PlayerZ, door + 2, door + 2.5f);
        // With no kills yet the text asks for a third of the level's enemies: 30 enemies gives
        // "Kill 10 more enemies to open the door.".
        Assert.Equal(string.Format("Kill {0} more enemies to open the door.", total / 3), Play.Get<UILabel>("OverlayText").text);
        // Kills 40 percent, above the third needed; integer division rounds down, so 30 enemies
        // gives 12 kills.
        KillUntil(total * 40 / 100);
        Play.Run("stick 0 1", "wait 0.2", "stick 0 -1", "wait 1.5");
        Assert.Equal(3, Play.Find("Panel").transform.localPosition.y);
        Assert.True(Play.Until(() => Play.Find("VictoryPanel") != null, 2));
        // Star2 without Star3 is a two-star result, which also sets Stars0 and totalStars to 2 and
        // writes Level1, enabling the 02level button later.
        Assert.True(Play.Find("Star2") != null && Play.Find("Star3") == null);
        Assert.Equal((2, 2, 1), (PlayerPrefs.GetInt("Stars0"), PlayerPrefs.GetInt("totalStars"), PlayerPrefs.GetInt("Level1")));
        Play.Run("send \"_Main Camera\" MainMenu", "wait 0.5");
        Assert.True(Play.Get<UIButtonState>("02level").isEnabled);
        Play.NoErrors();
    }

    [Fact]
    public void TheBossRoomPlaysBossMusicAndItsClosedPortalOpensWhenTheBossDies()
    {
        Play.Dungeon(prefs: new[] { ("FirstGame", 1), ("Level2", 1) });
        Play.Run("send Dungeon SelectDungeon 2", "send StoreNextButton Send");
        MovePlayer(Scenes.ExitRoomPosition + new Vector3(0, 0, -1));
        Assert.True(Play.Until(() => Globals.bossPool.activeSelf, 3));
        Assert.Equal("boss music", Play.Get<AudioSource>("_Main Camera").clip.name);
        Assert.Equal("The boss awaits! Defeat it to open the portal.", Play.Get<UILabel>("OverlayText").text);
        Assert.Same(Globals.bossPool, Play.Get<PlayerSkills>("Player").boss);
        // With the portal at local y 0 the player stops between 4 units before the exit room's
        // origin and the origin, and no victory panel appears.
        Play.Run("stick 0 -1", "wait 1.5");
        Assert.Equal(0, Play.Find("PortalDoor").transform.localPosition.y);
        Assert.InRange(PlayerZ, Scenes.ExitRoomPosition.z - 6 + 2, Scenes.ExitRoomPosition.z);
        Assert.Null(Play.Find("VictoryPanel"));
        Play.Run("stick 0 0");
        // Each Hit must lower life or this loop does not end.
        while (Globals.bossPool.GetComponent<enemy01>().life > 0)
            Globals.bossPool.SendMessage("Hit", new DamageInfo(100, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.True(global::Globals.bossChest.activeSelf);
        Assert.True(Play.Until(() => global::Globals.chests.Count(c => c.activeSelf) >= 6, 3));
        Assert.True(Play.Until(() => !Globals.bossPool.activeSelf, 3));
        Assert.Equal(3, Play.Find("PortalDoor").transform.localPosition.y);
        Assert.Null(Play.Get<PlayerSkills>("Player").boss);
        Play.Run("stick 0 -1");
        Assert.True(Play.Until(() => Play.Find("VictoryPanel") != null, 2));
        Play.NoErrors();
    }

    [Fact]
    public void ADungeonWithoutABossChosenAfterOneWithABossKeepsTheExitRoomsEnemiesAndOpenPortal()
    {
        Play.Dungeon(prefs: new[] { ("FirstGame", 1), ("Level2", 1) });
        // Choosing the boss dungeon, backing out of the store and choosing index 0 must undo the
        // boss setup: two ordinary enemies spawn and the portal stands open.
        Play.Run("send Dungeon SelectDungeon 2", "send \"_Main Camera\" StoreBackButton", "send Dungeon SelectDungeon 0", "send StoreNextButton Send");
        EnemySpawnPoint exit = (EnemySpawnPoint)Play.Find("ExitRoom").GetComponentInChildren(typeof(EnemySpawnPoint));
        Assert.False(exit.bossAvailable);
        MovePlayer(Scenes.ExitRoomPosition + new Vector3(0, 0, 2));
        Assert.True(Play.Until(() => exit.enemyQt == 0, 3));
        Assert.Equal(2, global::Globals.enemies.Count(e => e != null && e.activeSelf && e.GetComponent<enemy01>().enemySpawnPoint == exit));
        Assert.Equal(3, Play.Find("PortalDoor").transform.localPosition.y);
        Play.NoErrors();
    }

    [Fact]
    public void ASpawnThatFailsKeepsTheRoomsEnemyForLater()
    {
        Play.Dungeon();
        EnemySpawnPoint room = (EnemySpawnPoint)Play.FirstRoom.GetComponentInChildren(typeof(EnemySpawnPoint));
        int inRoom = room.enemyQt;
        // With Globals.paused set, spawning fails and enemyQt must keep its starting count instead
        // of being used up.
        global::Globals.paused = true;
        MovePlayer(room.transform.position);
        Play.Run("wait 3");
        Assert.Equal(inRoom, room.enemyQt);
        global::Globals.paused = false;
        Play.Run("wait 3");
        Assert.Equal(0, room.enemyQt);
        Assert.Equal(inRoom, global::Globals.enemies.Count(e => e != null && e.activeSelf && e.GetComponent<enemy01>().enemySpawnPoint == room));
        Play.NoErrors();
    }

    [Fact]
    public void EveryPrefabOfAnEnemyGroupSpawns()
    {
        Play.Dungeon();
        for (int i = 0; i < 4; i++)
            Play.Spawn(1, Scenes.PlayerStart + new Vector3(i, 0, 6));
        var names = global::Globals.enemies.Where(e => e != null && e.activeSelf).Select(e => e.name).Distinct();
        // Ordinal order puts "skeleton(Clone)" first because '(' sorts before '_'.
        Assert.Equal(new[] { "skeleton(Clone)", "skeleton_offensive(Clone)" }, names.OrderBy(n => n, System.StringComparer.Ordinal));
        Play.NoErrors();
    }
}

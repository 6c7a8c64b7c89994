// Pause and options, the store and economy, the HUD and the effects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test enters the dungeon and calls _Main Camera's handlers by name through Camera, checking
/// time scale, panels and prefs after each.
/// </summary>
public class EconomyTests
{
    static Globals Globals => Play.Get<Globals>("_Main Camera");
    /// <summary>
    /// The quotes keep _Main Camera, whose name contains a space, as one argument.
    /// </summary>
    static void Camera(string command) => Play.Run("send \"_Main Camera\" " + command);

    [Fact]
    public void PauseResumeAndThePauseMenusMusicAndSoundToggles()
    {
        Play.Dungeon();
        Camera("PauseGame");
        Assert.True(global::Globals.paused && Time.timeScale == 0 && Globals.pauseMenu.activeSelf);
        // Play.Start turns music and sound on, so one call of each toggles them off: the music
        // stops and the listener volume drops to 0.
        Camera("PauseMusicOptions");
        Camera("PauseSFXOptions");
        Assert.Equal(("Music Off", "Sound Off"), (Globals.MusicButtonLabel.text, Globals.SFXButtonLabel.text));
        Assert.False(Play.Get<AudioSource>("_Main Camera").isPlaying);
        Assert.Equal(0, AudioListener.volume);
        Camera("UnpauseGame");
        Assert.True(!global::Globals.paused && Time.timeScale == 1 && !Globals.pauseMenu.activeSelf);
        // SimplePause stops time and sets paused without showing the pause menu.
        Camera("SimplePause");
        Assert.True(global::Globals.paused && Time.timeScale == 0 && !Globals.pauseMenu.activeSelf);
        Camera("SimpleResume");
        // An application pause after SimpleResume still brings up the pause menu.
        Camera("OnApplicationPause true");
        Assert.True(Globals.pauseMenu.activeSelf);
        Camera("ShowItemSlots false");
        Camera("ResumeGame");
        Assert.True(Time.timeScale == 1 && !Globals.pauseMenu.activeSelf && Play.Find("Slots") != null);
        Play.NoErrors();
    }

    [Theory]
    [InlineData("MainMenu", "menu_new")]
    [InlineData("LoadMainMenu", "menu_new")]
    [InlineData("ReloadDungeon1", "dungeon 1")]
    [InlineData("NextLevel", "dungeon 1")]
    public void LeavingTheLevelLoadsItsScene(string command, string scene)
    {
        Play.Dungeon(prefs: new[] { ("gold", 7) });
        Camera("SimplePause");
        Camera(command);
        Play.Run("wait 1");
        Assert.Equal(scene, Application.loadedLevelName);
        // Counts every scene load since Play.Start, this command's included; gold 7 must survive
        // leaving.
        Assert.Equal(4, EngineHost.Log.Count(l => l.Contains("Scene loaded: ")));
        Assert.Equal(7, PlayerPrefs.GetInt("gold"));
        Play.NoErrors();
    }

    [Fact]
    public void APauseOrStoreRequestOnAStoppedClockOpensTheStoresGoldPage()
    {
        // Tutorial 5 sends pause and store requests made while time is stopped to the gold page,
        // and the pause menu stays hidden.
        Play.Dungeon(prefs: new[] { ("Tutorial", 5) });
        Camera("SimplePause");
        Camera("PauseGame");
        Assert.True(Globals.store.activeSelf && Play.Find("GoldPage") != null && Play.Find("ItemsPage") == null);
        Assert.False(Globals.pauseMenu.activeSelf);
        Camera("ResumeGame");
        Camera("SimplePause");
        Camera("ShowStoreFromGame");
        Assert.NotNull(Play.Find("GoldPage"));
        // At Tutorial 4 the same request opens the items page instead, and the store records that
        // it was opened from the game.
        PlayerPrefs.SetInt("Tutorial", 4);
        Camera("ResumeGame");
        Camera("SimplePause");
        Camera("ShowStoreFromGame");
        Assert.NotNull(Play.Find("ItemsPage"));
        Assert.True(Play.Get<Store>("Store").openedFromGame);
        Play.NoErrors();
    }

    [Fact]
    public void TheStoreWorldSelectUpgradeForgeAndSlotsOpenAndClose()
    {
        // Two stat points enable the warrior button with its glow and appear in the upgrade
        // panel's points label.
        Play.Dungeon(prefs: new[] { ("statPoints", 2) });
        Assert.True(Play.Get<UIButtonState>("WarriorButton").isEnabled && Play.Find("Glow") != null);
        Camera("ShowStoreFromGame");
        Assert.True(Time.timeScale == 0 && Globals.store.activeSelf && Play.Find("Slots") == null);
        // Backing out of the store goes to the world select and empties the enemy pool.
        Camera("StoreBackButton");
        Assert.True(Globals.worldSelect.activeSelf && !Globals.store.activeSelf && Globals.enemiesPool.Count == 0);
        Camera("ShowStore");
        Assert.True(Globals.store.activeSelf && !Globals.worldSelect.activeSelf);
        // ActivateStore false restarts time and true stops it again.
        Camera("ActivateStore false");
        Assert.True(!Globals.store.activeSelf && Time.timeScale == 1);
        Camera("ActivateStore true");
        Assert.True(Globals.store.activeSelf && Time.timeScale == 0);
        Camera("ResumeGame");
        Camera("WarriorButton");
        Assert.True(Globals.statUpgrade.activeSelf && Time.timeScale == 0);
        Assert.Equal("2", Play.Get<UILabel>("PointsLabel").text);
        Camera("ShowUpgrade true");
        Assert.True(Play.Get<StatUpgrade>("StatUpgrade").endLevel);
        Camera("ResumeGame");
        Camera("ShowStore");
        Camera("ShowForge @ItemsPage");
        Assert.Equal("ItemsPage", Play.Get<UILabel>("ItemLabel").text);
        Play.NoErrors();
    }

    [Fact]
    public void AGoldPackThatIsNotPaidGrantsNothingAndAPaidOneGrantsItsGold()
    {
        Play.Dungeon();
        // PaysForTests is false after Play.Start, so this purchase fails, logs "not paid" and
        // leaves gold at 0.
        Camera("PurchasePack1");
        Assert.Equal(0, Profile.gold);
        Assert.Contains(EngineHost.Log, l => l.Contains("Purchase of gold_pack_1 failed: not paid"));
        // Neither a PurchasedItemPack call nor a success message for gold_pack_3 adds gold.
        Camera("PurchasedItemPack 2");
        Play.Run("send IABAndroidManager PurchaseSucceeded gold_pack_3");
        Assert.Equal(0, Profile.gold);
        // Once payment is on, pack 2 grants 3000 gold, shown padded as 03000.
        Billing.PaysForTests = true;
        Camera("PurchasePack2");
        Assert.Equal(3000, Profile.gold);
        Assert.Equal("03000", Globals.balanceLabel.text);
        Play.NoErrors();
    }

    [Fact]
    public void ChangedEquipmentIsKeptInThePrefsInDungeonModeOnlyAndItsStatModsApply()
    {
        Play.Dungeon();
        PlayerController player = Play.Get<PlayerController>("Player");
        // Armor index 1 shows Armor2 and writes 1 to the armor pref; with its stat mods armor
        // reads 4, and a 10-point blow leaves 94 life.
        Play.Run("send Player ChangeArmor 1", "send Player ActivateArmorStatMods 2");
        Assert.True(Play.Find("Armor2") != null && Play.Find("Armor") == null);
        Assert.Equal(1, PlayerPrefs.GetInt(Profile.PLAYERPREF_ARMOR));
        Assert.Equal(4, player.armor.CurrentValue);
        player.ApplyDamage(new DamageInfo(10, DamageInfo.ATTACK_TYPE.MELEE, Vector2.zero));
        Assert.Equal(94, player.life.CurrentValue);
        player.ChangeWeapon(new ItemInfo { itemIndex = 1 });
        Play.Run("send Player ActivateWeaponStatMods 1");
        Assert.Equal(("Sword2", 1, 17f), (player.activeWeapon.name, PlayerPrefs.GetInt(Profile.PLAYERPREF_WEAPON), player.statController.GetStatValue(StatType.STRENGTH)));
        // Outside dungeon mode a change of armor is not written, so the pref keeps 1.
        global::Globals.gameMode = GAME_MODE.SURVIVAL;
        player.ChangeArmor(0);
        Assert.Equal(1, PlayerPrefs.GetInt(Profile.PLAYERPREF_ARMOR));
        Play.NoErrors();
    }

    [Fact]
    public void TheEffectsChangeOverTime()
    {
        Play.Dungeon();
        Transform player = Play.Find("Player").transform;
        Renderer fence = Play.Get<Renderer>("Fence");
        Transform ring = Play.Find("PortalRing").transform, orbit = Play.Find("OrbitingLight").transform;
        Material torch = EngineHost.Objects.First(o => o.name == "Torch").GetComponent<Renderer>().material;
        // Starting values are kept so motion shows as a change after three quarters of a second.
        Vector2 fenceOffset = fence.material.mainTextureOffset, torchOffset = torch.mainTextureOffset;
        Quaternion ringTurn = ring.rotation;
        Vector3 orbitAt = orbit.position;
        global::Globals.ShowOverlayText("Hello", 0.5f);
        UILabel overlay = Play.Get<UILabel>("OverlayText");
        Assert.Equal(("Hello", 1f), (overlay.text, overlay.color.a));
        Play.Run("wait 0.75");
        Assert.NotEqual(fenceOffset, fence.material.mainTextureOffset);
        Assert.NotEqual(torchOffset, torch.mainTextureOffset);
        // Played backwards, the flame starts on its last frame and shows every frame down to 0.
        SimpleSpriteAnimator flame = EngineHost.Objects.First(o => o.name == "Torch").GetComponent<SimpleSpriteAnimator>();
        flame.playReverse = true;
        flame.Activate();
        Play.Run("wait 0.02");
        // Played in reverse, the flame starts on its last frame with no loop completed; with 4
        // frames it starts at 3.
        Assert.Equal((flame.totalFrames - 1, 0), (flame.index, flame.times));
        var frames = new HashSet<int>();
        // Frames are collected until one loop completes; they must cover 0 to totalFrames - 1 with
        // none missing.
        Assert.True(Play.Until(() => { frames.Add(flame.index); return flame.times == 1; }, 2));
        Assert.Equal(Enumerable.Range(0, flame.totalFrames), frames.OrderBy(f => f));
        Assert.NotEqual(ringTurn.eulerAngles, ring.rotation.eulerAngles);
        Assert.NotEqual(orbitAt, orbit.position);
        // The light orbits the player, so its distance to the player stays the same to two
        // decimals while its position changes.
        Assert.Equal((orbitAt - player.position).magnitude, (orbit.position - player.position).magnitude, 2);
        Transform glow = Play.Find("PortalGlow").transform;
        // A dot product of 1 between the glow's forward and the direction to the camera means the
        // glow faces the camera.
        Assert.Equal(1, Vector3.Dot(glow.forward, (Play.Find("_Main Camera").transform.position - glow.position).normalized), 2);
        global::Globals.RemoveOverlayText();
        Assert.Equal(0, overlay.color.a);

        Transform pillar = Play.FirstRoom.transform.Find("Pillar");
        Renderer top = pillar.Find("PillarTop").GetComponent<Renderer>();
        // Standing at the pillar makes its top transparent; 8 units toward negative z it goes back
        // to the atlas material.
        player.position = pillar.position;
        Play.Run("wait 0.1");
        Assert.Equal("atlas transparent", top.sharedMaterial.name);
        player.position = pillar.position + new Vector3(0, 0, -8);
        Play.Run("wait 0.1");
        Assert.Equal("atlas", top.sharedMaterial.name);
        // No loading cover is left in the scene.
        Assert.Null(Play.Find("LoadingCover"));
        Play.NoErrors();
    }
}

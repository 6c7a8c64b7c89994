// The menu scene and the small scenes: labels, settings, panels, modes, outside links.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts on the menu scene or a named small scene with chosen prefs and checks labels, buttons,
/// panels and which scene is loaded.
/// </summary>
public class MenuTests
{
    static Menu Menu => Play.Get<Menu>("Menu");

    [Fact]
    public void MenuOpensWithLabelsUnlockedLevelsLockedSurvivalAndMusic()
    {
        // Level1 and Level11 unlock 02level and 012level, while 03level stays locked without
        // Level2; NOTIFICATIONS_ON 0 shows Notifications Off.
        Play.Start(prefs: new[] { ("Level1", 1), ("Level11", 1), ("totalStars", 1), ("NOTIFICATIONS_ON", 0) });
        Play.Run("wait 0.5");
        Assert.Equal("Music On", Menu.musicBtnTxt.text);
        Assert.Equal("Sound On", Menu.sfxBtnTxt.text);
        Assert.Equal("Notifications Off", Menu.notificationTxt.text);
        Assert.Equal("Center on press Off", Menu.controlTxt.text);
        Assert.True(Play.Get<UIButtonState>("02level").isEnabled);
        Assert.False(Play.Get<UIButtonState>("03level").isEnabled);
        Assert.True(Play.Get<UIButtonState>("012level").isEnabled);
        Assert.False(Menu.survivalButton.isEnabled);
        // Survival needs 3 stars: with 1 collected, 3 - 1 = 2 remain.
        Assert.Equal("2 more stars to unlock", Menu.survivalLockedLabel.text);
        Assert.True(Play.Get<AudioSource>("Menu").isPlaying);
        Play.NoErrors();
    }

    [Fact]
    public void SettingsToggleThePrefsAndLabelsAndThePanelsSwitch()
    {
        Play.Start();
        // Each setter toggles once from the defaults, so music, sound and notifications end off
        // and centre-on-press ends on.
        Play.Run("wait 0.5", "send Menu Settings", "send Menu SetMusic", "send Menu SetSFX", "send Menu SetNotifications", "send Menu SetControl");
        Assert.True(Menu.panelSettings.activeSelf);
        Assert.Equal("Music Off", Menu.musicBtnTxt.text);
        Assert.False(Play.Get<AudioSource>("Menu").isPlaying);
        Assert.Equal("Sound Off", Menu.sfxBtnTxt.text);
        Assert.Equal(0, AudioListener.volume);
        // GetInt falls back to 1 for a missing key, so reading 0 shows the pref was written.
        Assert.Equal(0, PlayerPrefs.GetInt("NOTIFICATIONS_ON", 1));
        Assert.Equal("Notifications Off", Menu.notificationTxt.text);
        Assert.Equal("Center on press On", Menu.controlTxt.text);
        Play.Run("send Menu About");
        Assert.True(Menu.panelAbout.activeSelf);
        Assert.Contains(EngineHost.Log, l => l.Contains("Analytics event: MainMenu/AboutButton"));
        Play.Run("send Menu BackToMain");
        Assert.False(Menu.panelAbout.activeSelf || Menu.panelSettings.activeSelf);
        Play.Run("send Menu Help");
        // Help hides the main panel and the splash, and BackToMain brings both back.
        Assert.True(Menu.panelHelp.activeSelf && !Menu.panelMainMenu.activeSelf && !Menu.splash.activeSelf);
        Play.Run("send Menu BackToMain");
        Assert.True(!Menu.panelHelp.activeSelf && Menu.panelMainMenu.activeSelf && Menu.splash.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void ALevelButtonGoesThroughTheLoadingSceneToTheMainScene()
    {
        Play.Start();
        // On fresh prefs 02level is locked, so the menu stays loaded; 01level goes through loading
        // to dungeon 1 and writes NextLevel 4.
        Play.Run("send Menu LoadLevel @02level", "wait 0.1");
        Assert.Equal("menu_new", Application.loadedLevelName);
        Play.Run("send Menu LoadLevel @01level", "wait 0.1");
        Assert.Contains(EngineHost.Log, l => l.Contains("Scene loaded: loading"));
        Assert.Equal("dungeon 1", Application.loadedLevelName);
        Assert.Equal(4, PlayerPrefs.GetInt("NextLevel"));
        Play.NoErrors();
    }

    [Fact]
    public void CharacterSelectionWithNoSavedGameStartsTheFirstDungeon()
    {
        Play.Start();
        Play.Run("send Menu ChooseLevel");
        Assert.True(Menu.panelSelectChar.activeSelf);
        Play.Run("send Menu BackToMain");
        Assert.True(!Menu.panelSelectChar.activeSelf && !Menu.panelSelectLevel.activeSelf && Menu.splash.activeSelf);
        // SelectFemale leaves the menu loaded, while SelectMale starts dungeon 1 and writes
        // character 1, MainScene 3 and NextLevel 4.
        Play.Run("send Menu ChooseLevel", "send Menu SelectFemale");
        Assert.Equal("menu_new", Application.loadedLevelName);
        Play.Run("send Menu SelectMale", "wait 0.1");
        Assert.Equal("dungeon 1", Application.loadedLevelName);
        Assert.Equal((1, 3, 4), (PlayerPrefs.GetInt("character"), PlayerPrefs.GetInt("MainScene"), PlayerPrefs.GetInt("NextLevel")));
        Play.NoErrors();
    }

    /// <summary>
    /// Survival loads with 3 stars but not 2, CashTournament with 6, Tournament not with 5;
    /// Continue with FirstGame loads dungeon 1, and Multiplayer loads only when online.
    /// </summary>
    [Theory]
    [InlineData("Survival", 2, false, "menu_new")]
    [InlineData("Survival", 3, false, "dungeon 1")]
    [InlineData("Tournament", 5, false, "menu_new")]
    [InlineData("CashTournament", 6, false, "dungeon 1")]
    [InlineData("Continue", 0, false, "dungeon 1")]
    [InlineData("Multiplayer", 0, false, "menu_new")]
    [InlineData("Multiplayer", 0, true, "multiplayer")]
    public void ModesNeedTheirStarsAndMultiplayerANetwork(string mode, int stars, bool online, string scene)
    {
        Play.Start(online: online, prefs: new[] { ("totalStars", stars), ("FirstGame", 1) });
        Play.Run("send Menu " + mode, "wait 1");
        Assert.Equal(scene, Application.loadedLevelName);
        if (mode == "Multiplayer" && !online)
            Assert.Equal("No connection", PopUpManager.GetInstance().title);
        // Lines about the missing connection are allowed; any other error fails the test.
        Assert.DoesNotContain(Play.Errors, l => !l.Contains("Connection not available"));
    }

    [Fact]
    public void OutsideLinksOpenTheirPagesPaysFreeGoldAndShowTheChallenge()
    {
        Play.Start();
        Play.Run("send Menu RateApp", "send Menu Facebook", "send Menu Share", "send Menu OfferWall",
            "send Menu FreeGoldReceived 100", "send Menu CheckChallenge");
        // Of the link commands two open http pages, OfferWall logs ShowOfferWall and Share shows
        // the share sheet once.
        Assert.Equal(2, EngineHost.Log.Count(l => l.Contains("OpenURL: http")));
        Assert.Contains(EngineHost.Log, l => l.EndsWith("ShowOfferWall"));
        Assert.Equal(1, Play.Get<ShareSheet>("Share").timesShown);
        // FreeGoldReceived 100 adds 100 gold to an empty profile, and the challenge popup shows 0
        // of 20 kills.
        Assert.Equal(100, Profile.gold);
        Assert.Equal("Challenge", PopUpManager.GetInstance().title);
        Assert.Equal("Kill 20 enemies: 0/20", PopUpManager.GetInstance().text);
        Play.Run("send Menu Quit");
        Assert.True(EngineHost.QuitRequested);
        Play.NoErrors();
    }

    [Fact]
    public void LoadingSceneJumpsToTheMenuWhenAskedElseToTheMainScene()
    {
        // LoadMenu 1 sends loading to the menu; without it, MainScene 3 leads to dungeon 1.
        Play.Start(scene: "loading", prefs: new[] { ("MainScene", 3), ("LoadMenu", 1) });
        Play.Run("wait 0.1");
        Assert.Equal("menu_new", Application.loadedLevelName);
        Play.Start(scene: "loading", prefs: new[] { ("MainScene", 3) });
        Play.Run("wait 0.1");
        Assert.Equal("dungeon 1", Application.loadedLevelName);
        Play.NoErrors();
    }

    [Fact]
    public void EndSceneRestartsTheMusicOnItsOwnSource()
    {
        Play.Start(scene: "menu_end");
        // The menu_end scene plays its music from the MenuEnd object's own source.
        Assert.True(Play.Get<AudioSource>("MenuEnd").isPlaying);
        Play.NoErrors();
    }
}

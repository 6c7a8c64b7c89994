/*
 * Runs the game scene: one instance publishes itself through the static m_instance in Awake, and
 * many static fields act as shared game state for other scripts (player, pools, pause flags,
 * score, per-level counters, audio switches, string constants). Start finds the player, loads
 * saved prefs, hands setup by SendMessage to the Dungeon, Survival or Tournament object according
 * to gameMode, builds the arrow and chest pools and picks the first screen to show. During play,
 * spawn points call ActivateEnemy and ActivateBoss to draw from pools built by PreloadEnemies and
 * PreloadBoss, and kills and coins flow through AddScore and AddGold. LevelCleared, LostGame and
 * ShowWorldSelect tear the pools down again, while the store, upgrade, forge and pause screens
 * switch the paused flag and Time.timeScale together.
 */
using SimpleJSON;
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public class Globals : MonoBehaviour
{
    public GameObject pauseMenuMainMenuButton,pauseMenuQuitButton;
    public GUISkin mySkin;
    public GUISkin mySkinBack;
    public GameObject pauseMenu;
    public UILabel SFXButtonLabel;
    public UILabel MusicButtonLabel;
    public GameObject storeButton;
    public UIGrid pauseMenuGrid;
    [System.NonSerialized]
    public static GameObject achievementMsg;
    [System.NonSerialized]
    public static AudioListener audioListener;
    [System.NonSerialized]
    public static AudioSource audioSource;
    /// <summary>
    /// Static, so the mode chosen before the scene loads survives the scene change and decides
    /// which branch Start takes; it starts as DUNGEON.
    /// </summary>
    [System.NonSerialized]
    public static GAME_MODE gameMode = GAME_MODE.DUNGEON;
    public AudioClip[] dungeonMusics;
    public AudioClip bossRoomMusic;
    public AudioClip victoryAudio;
    public AudioClip defeatAudio;
    [System.NonSerialized]
    public static bool[] weaponsUnlocked;
    [System.NonSerialized]
    public static int score;
    [System.NonSerialized]
    public static GameObject PointsText;
    [System.NonSerialized]
    public static GameObject thePlayer;
    [System.NonSerialized]
    public static PlayerController thePlayerController;
    [System.NonSerialized]
    public static int levelKills;
    [System.NonSerialized]
    public static int levelGold;
    [System.NonSerialized]
    public static int levelTotalEnemies;
    /// <summary>
    /// Pool of MAX_ARROWS projectiles built in Start; an inactive arrow is free, and ActivateArrow
    /// takes the first free one.
    /// </summary>
    [System.NonSerialized]
    public static GameObject[] arrows;
    [System.NonSerialized]
    public static GameObject arrowTarget;
    /// <summary>
    /// Dungeon-mode count of live enemies: ActivateEnemy increments it and DeactivateEnemy
    /// decrements it.
    /// </summary>
    [System.NonSerialized]
    public static int enemiesActive;
    /// <summary>
    /// Nine reusable chests plus one boss chest, created only in dungeon mode by InitChests and
    /// handed out by GetChest.
    /// </summary>
    [System.NonSerialized]
    public static GameObject[] chests;
    [System.NonSerialized]
    public static GameObject bossChest;
    /// <summary>
    /// Fixed array of MAX_ENEMIES_ON_SCREEN slots; a null or inactive entry is a free slot, and the
    /// whole array is sent to the player through EnemiesReceiver after changes.
    /// </summary>
    [System.NonSerialized]
    public static GameObject[] enemies;
    [System.NonSerialized]
    public static EnemyConfig[] ogreTypes;
    [System.NonSerialized]
    public static GameObject portal;
    [System.NonSerialized]
    public static GameObject spawnEffect;
    /// <summary>
    /// Gameplay pause flag kept alongside Time.timeScale; ActivateEnemy refuses to spawn while it
    /// is set, and OnApplicationPause reads it.
    /// </summary>
    [System.NonSerialized]
    public static bool paused;
    [System.NonSerialized]
    public static bool lost;
    [System.NonSerialized]
    public static int currentAchievement;
    [System.NonSerialized]
    public static int currentAchievementScore;
    [System.NonSerialized]
    public static bool achievementUnlocked;
    [System.NonSerialized]
    public static IAP iap;
    public GameObject weaponsMenu;
    [System.NonSerialized]
    public static bool weaponsMenuActive;
    [System.NonSerialized]
    public static string WEAPONS_PREF_NAME = "Weapon";
    public GUIText balanceTxt;
    public UILabel balanceLabel;
    public UILabel killsLabel, starsLabel, tournamentGoldLabel, tournamentGemsLabel;
    [System.NonSerialized]
    public static string OPENFEINT_LD_KILLS = "205853";
    [System.NonSerialized]
    public static string OPENFEINT_LD_GOLD_COLLECTED = "335823";
    [System.NonSerialized]
    public static string[] OPENFEINT_ACHIEVEMENTS = new String[] { "333434", "333474", "333444", "333464", "333494", "333504" };
    // array of OpenFeint achievement requirements:
    [System.NonSerialized]
    public static int[] OPENFEINT_ACHIEVEMENTS_KILLS = new int[] { 10, 20, 60, 150, 1000, 4000 };
    /// <summary>
    /// Popup texts for unlocks, paired by index with the achievement id array above it.
    /// </summary>
    [System.NonSerialized]
    public static string[] OPENFEINT_ACHIEVEMENTS_MESSAGE = new string[] { "Blue wave explosion unlocked!\n\n Use it to damage enemies near you.", "", "Pink whirlwind unlocked!\n\n It is similar to blue wave, but causes bigger damage.", "Lightning bolts unlocked!\n\n Bolts will hit all enemies, regardless where they are." };
    [System.NonSerialized]
    public static string OPENFEINT_ACHIEVEMENTS_FEMALE = "352714";
    [System.NonSerialized]
    public static int EXTRA_FEMALE_PRICE = 4000; // female knight extra price in coins
    /// <summary>
    /// Coin price per weapon index; weapon 0 costs nothing.
    /// </summary>
    [System.NonSerialized]
    public static int[] WEAPONS_PRICE = new int[] { 0, 400, 600, 800 };
    [System.NonSerialized]
    public static string OPENFEINT_ACHIEVEMENTS_END_1 = "374874"; // achievement for completing first dungeon level
    [System.NonSerialized]
    public static string BTN_MUSIC_ON = "Music On";
    [System.NonSerialized]
    public static string BTN_MUSIC_OFF = "Music Off";
    [System.NonSerialized]
    public static string BTN_SFX_ON = "SFx On";
    [System.NonSerialized]
    public static string BTN_SFX_OFF = "SFx Off";
    /// <summary>
    /// Static initializers run in textual order, so EXTRA_FEMALE_PRICE is already 4000 here and the
    /// text becomes "Unlock  @ 4000"; changing the price later at runtime does not update this
    /// string.
    /// </summary>
    [System.NonSerialized]
    public static string BTN_FEMALE_UNLOCK = "Unlock  @ " + EXTRA_FEMALE_PRICE;
    [System.NonSerialized]
    public static string BTN_FEMALE = "Female Warrior";
    [System.NonSerialized]
    public static string TXT_BALANCE = "Your Balance: @ ";
    /// <summary>
    /// Default button texts; SetMusic and SetSfx replace them with localized text built from the
    /// current state.
    /// </summary>
    [System.NonSerialized]
    public static string musicBtnTxt = BTN_MUSIC_ON;
    [System.NonSerialized]
    public static string sfxBtnTxt = BTN_SFX_ON;
    [System.NonSerialized]
    public static bool musicOn = true;
    [System.NonSerialized]
    public static bool sfxOn = true;
    [System.NonSerialized]
    public static int level = 1;

    [System.NonSerialized]
    public static string ANIM_WALK = "walk";
    [System.NonSerialized]
    public static string ANIM_RUN = "run";
    [System.NonSerialized]
    public static string ANIM_JUMP = "jump";
    [System.NonSerialized]
    public static string ANIM_ATTACK1 = "attack1";
    [System.NonSerialized]
    public static string ANIM_ATTACK2 = "attack2";
    [System.NonSerialized]
    public static string ANIM_ATTACK3 = "attack3";
    [System.NonSerialized]
    public static string ANIM_ATTACK4 = "attack4";
    [System.NonSerialized]
    public static string ANIM_ATTACK5 = "attack3";
    [System.NonSerialized]
    public static string ANIM_ATTACK6 = "attack6";
    [System.NonSerialized]
    public static string ANIM_ATTACK7 = "attack7";
    [System.NonSerialized]
    public static string ANIM_IDLE = "idle";
    [System.NonSerialized]
    public static string ANIM_IDLE1 = "idle1";
    [System.NonSerialized]
    public static string ANIM_IDLE2 = "idle2";
    [System.NonSerialized]
    public static string ANIM_DEFENCE1 = "defence1";
    [System.NonSerialized]
    public static string ANIM_HIT1 = "hit1";
    [System.NonSerialized]
    public static string ANIM_HIT2 = "hit2";
    [System.NonSerialized]
    public static string ANIM_HIT3 = "hit3";
    [System.NonSerialized]
    public static string ANIM_DEATH1 = "death1";
    [System.NonSerialized]
    public static string ANIM_MAGIC = "magic";
    [System.NonSerialized]
    public static string TAG_FLOOR_COLLIDER = "Floor collider";
    [System.NonSerialized]
    public static string TAG_PLAYER = "Player";
    [System.NonSerialized]
    public static string PREFAB_ARROW = "Prefabs/arrow";
    [System.NonSerialized]
    public static string PREFAB_CHEST = "Prefabs/chest";
    [System.NonSerialized]
    public static string PREFAB_BOSS_CHEST = "Prefabs/chest_Boss";
    [System.NonSerialized]
    public static string PREFAB_WARRIOR = "Prefabs/warrior_opt";
    [System.NonSerialized]
    public static string PREFAB_WARRIOR_FEMALE = "Prefabs/girl_warrior";
    [System.NonSerialized]
    public static int LEVELS_TOTAL = 12;
    [System.NonSerialized]
    public static string LEVELS_PREF_NAME = "Level";
    [System.NonSerialized]
    public static int MAX_ARROWS = 4;
    [System.NonSerialized]
    public static int MAX_ENEMIES_ON_SCREEN = 12;
    [System.NonSerialized]
    public static int MAX_OGRES_ON_SCREEN = 2;
    [System.NonSerialized]
    public static int MAX_GOBLIN_ARCHERS_ON_SCREEN = 2;
    /// <summary>
    /// Copied from MAX_ENEMIES_ON_SCREEN once at static initialization (12); later changes to that
    /// field do not carry over.
    /// </summary>
    [System.NonSerialized]
    public static int MAX_SKELETONS_ON_SCREEN = MAX_ENEMIES_ON_SCREEN;
    [System.NonSerialized]
    public static int TOTAL_SKELETON_TYPES = 14;
    [System.NonSerialized]
    public static int WEAPONS_TOTAL = 4;

    public GameObject loadingUI;
    public GameObject fakeLoadingUI;
    public GameObject storeNextButton;
    public int[] lastEnemyIndexPerLevel;
    /// <summary>
    /// Cleared by DungeonSetEnemiesPrefabs; PreloadEnemies reads the prefab lists from
    /// DungeonLevelInfo.enemiesPrefabs instead.
    /// </summary>
    public List<GameObject[]> enemiesPrefabs = new List<GameObject[]>();
    /// <summary>
    /// PreloadEnemies creates maxTotalEnemies copies of each prefab, while ActivateEnemy scans only
    /// the first maxTotalEnemiesScreen of them, so the screen value must not exceed the total.
    /// </summary>
    public int maxTotalEnemies;
    public int maxTotalEnemiesScreen;
    public GameObject bossPool;
    /// <summary>
    /// Indexed as [enemy group][prefab variant][copy]; built by PreloadEnemies and emptied by
    /// UnloadEnemies.
    /// </summary>
    public List<List<GameObject[]>> enemiesPool = new List<List<GameObject[]>>();
    public int worldIndex;
    public int dungeonIndex;
    public GameObject dungeonGO, survivalGO, tournamentGO, mapCamera;

    public GameObject store, worldSelect, tournamentStore, statUpgrade, warriorButton, endLevel, reviveScreen, itemSlots, itemForge, textOverlay, tutorial;
    [System.NonSerialized]
    public static ButtonAction actionOK, actionCancel;
    /// <summary>
    /// Assigned in Awake; every static helper that reaches instance fields, coroutines or UI goes
    /// through it, so they cannot be used before Awake has run.
    /// </summary>
    [System.NonSerialized]
    public static Globals m_instance;

    public bool cameraShaking;

    public virtual void ActivateStore(bool flag)
    {
        store.SetActive(flag);
        // Opening the store pauses the game and closing it resumes; ResumeGame also hides the
        // store.
        if (flag)
            PauseGame();
        else
            ResumeGame();
    }

    /// <summary>
    /// Only the transition into background is handled: the game is paused unless it already is or
    /// the tournament store is showing; coming back does not resume by itself.
    /// </summary>
    public virtual void OnApplicationPause(bool status)
    {
        if (status)
        {
            if(!paused && !tournamentStore.activeSelf)
                PauseGame();
            return;
        }
    }

    public virtual void CheckTapJoy(){}

    public virtual void FreeGold()
    {
        CheckTapJoy();
    }
    /// <summary>
    /// Saves the profile gold and shows a popup whose text is the received-points constant followed
    /// by the amount; it does not add the amount itself.
    /// </summary>
    public virtual void FreeGoldReceived(int gold)
    {
        Profile.SaveGold();
        PopUpManager.GetInstance().Show(string.Empty, Constants.TAPJOY_RECEIVEDPOINTS + gold);
    }

    /// <summary>
    /// Looks up the purchase component once on the "IABAndroidManager" object and caches it in the
    /// static field, so each Purchase method can call it without a lookup.
    /// </summary>
    public virtual void InitIAP()
    {
        if (iap == null)
            iap = (IAP)GameObject.Find("IABAndroidManager").GetComponent(typeof(IAP));
    }

    public virtual void PurchasePack1() 
    {
        Debug.Log("PurchasePack1");
        InitIAP(); iap.BuyProduct(Constants.IAP_GOLD_PACK1); 
    }
    public virtual void PurchasePack2() { Debug.Log("PurchasePack2"); InitIAP(); iap.BuyProduct(Constants.IAP_GOLD_PACK2); }
    public virtual void PurchasePack3() { Debug.Log("PurchasePack3"); InitIAP(); iap.BuyProduct(Constants.IAP_GOLD_PACK3); }
    /// <summary>
    /// pack is 1-based: pack 1 reads IAP_GOLD_PACK_VALUE[0]. The gold goes through AddGold, so it
    /// also updates the UI and counts toward levelGold, then is saved.
    /// </summary>
    public virtual void PurchasedItemPack(int pack)
    {
        AddGold(Constants.IAP_GOLD_PACK_VALUE[pack-1],false);
        Profile.SaveGold();
    }

    /// <summary>
    /// Loads the achievement progress, score, level and weapon unlocks into the statics.
    /// currentAchievementScore is set only while currentAchievement is still a valid index, so
    /// after the last achievement it keeps its previous value.
    /// </summary>
    public static void LoadPlayerPrefs()
    {
        currentAchievement = PlayerPrefs.GetInt("Current Achievement", 0);
        if (currentAchievement < OPENFEINT_ACHIEVEMENTS.Length)
        {
            currentAchievementScore = OPENFEINT_ACHIEVEMENTS_KILLS[currentAchievement];
        }
        score = PlayerPrefs.GetInt("score", 0);
        level = PlayerPrefs.GetInt("level", 1);
        weaponsUnlocked = new bool[WEAPONS_TOTAL];
        for (int i = 0; i < WEAPONS_TOTAL; i++)
        {
            weaponsUnlocked[i] = PlayerPrefs.GetInt(WEAPONS_PREF_NAME + i, 0) != 0;
        }
    }

    /// <summary>
    /// Resets score and achievement progress in both prefs and memory; level is reset in memory
    /// only and weapon unlocks are left as they are.
    /// </summary>
    public static void ResetPlayerPrefs()
    {
        PlayerPrefs.SetInt("score", 0);
        score = 0;
        level = 1;
        PlayerPrefs.SetInt("Current Achievement", 0);
        currentAchievement = 0;
    }

    /// <summary>
    /// Writes only score and profile gold; level and achievement progress are not written here.
    /// </summary>
    public static void SavePlayerPrefs()
    {
        PlayerPrefs.SetInt("score", score);
        PlayerPrefs.SetInt("gold", Profile.gold);
    }

    /// <summary>
    /// Same writes as SavePlayerPrefs, plus clearing the "post_facebook" flag.
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("score", score);
        PlayerPrefs.SetInt("gold", Profile.gold);
        PlayerPrefs.SetInt("post_facebook", 0);
    }

    /// <summary>
    /// Returns at once when every achievement index has been used; nothing else runs.
    /// </summary>
    public static void CheckAchievement()
    {
        if (currentAchievement >= OPENFEINT_ACHIEVEMENTS.Length)
        {
            return;
        }

        
    }

    public virtual void ShowOverlayTextReceiver(string text)
    {
        ShowOverlayText(text, Constants.TEXT_OVERLAY_DEFAULT_DURATION);
    }

    public static void ShowOverlayText(string text)
    {
        ShowOverlayText(text, Constants.TEXT_OVERLAY_DEFAULT_DURATION);
    }

    /// <summary>
    /// A static method cannot start a coroutine, so the overlay's ShowText enumerator is started on
    /// m_instance.
    /// </summary>
    public static void ShowOverlayText(string text, float duration)
    {
        m_instance.StartCoroutine(((TextOverlay)m_instance.textOverlay.GetComponent(typeof(TextOverlay))).ShowText(text, duration));
    }

    public static void RemoveOverlayText()
    {
        ((TextOverlay)m_instance.textOverlay.GetComponent(typeof(TextOverlay))).StopText();
    }

    /// <summary>
    /// Numbers are zero-padded to five digits, e.g. gold 42 shows "00042". killsLabel and
    /// tournamentGemsLabel show gems, not kills. The stars text pads the saved total with "000/"
    /// and appends the maximum, e.g. 7 stars with 3 worlds, 12 levels and 3 stars each would read
    /// "007/108".
    /// </summary>
    public virtual void UpdateGoldUI()
    {
        balanceTxt.GetComponent<GUIText>().text = "Your Balance: " + Profile.gold.ToString("00000") + " chests";
        balanceLabel.text = Profile.gold.ToString("00000");
        tournamentGoldLabel.text = Profile.gold.ToString("00000");
        killsLabel.text = Profile.gem.ToString("00000");
        tournamentGemsLabel.text = Profile.gem.ToString("00000");
        starsLabel.text = PlayerPrefs.GetInt("totalStars").ToString("000/") + (Constants.MAX_LEVELS*Constants.MAX_STARS*Constants.MAX_WORLDS).ToString("000");
    }

    /// <summary>
    /// Besides the profile, the amount is added to levelGold so the end-of-level totals include it;
    /// source is passed through to Profile.AddGold.
    /// </summary>
    public static void AddGold(int x, bool source)
    {
        Profile.AddGold(x, source);
        m_instance.UpdateGoldUI();
        levelGold += x;
    }

	/// <summary>
	/// Unlike AddGold, gems are not counted in any per-level total.
	/// </summary>
	public static void AddGem(int x, bool source)
	{
        Profile.AddGem(x, source);
        m_instance.UpdateGoldUI();
	}
	
	public virtual void AddFreeGold(int x)
	{
        print("Free GOLD");
	}

    /// <summary>
    /// Adds x to the score but counts exactly one kill per call, whatever x is. The portal object
    /// is cached the first time it is found.
    /// </summary>
    public static void AddScore(int x)
    {
        score += x;
        m_instance.UpdateGoldUI();
        CheckAchievement();
        levelKills++;
        if (Constants.DEBUG)
        {
            string counter = levelKills + "/" + levelTotalEnemies;
            GameObject.Find("LabelEnemyDebugger").SendMessage("Init", counter, SendMessageOptions.DontRequireReceiver);
        }
        if (portal == null)
        {
            portal = GameObject.Find("_portal");
        }
        
    }

    // Use this for initialization
    public virtual void Awake()
    {
        // Set first so that other scripts' Start methods, which run after every Awake, can use the
        // static helpers.
        m_instance = this;
        int characterIndex = PlayerPrefs.GetInt("character", 1);
        GameObject otherCharacter = null;
        // The character not chosen in the pref is destroyed. Index 1 (the warrior) removes
        // girl_warrior, and any other value removes warrior_opt.
        if (characterIndex == 1)
        {
            otherCharacter = GameObject.Find("girl_warrior");
        }
        else
        {
            otherCharacter = GameObject.Find("warrior_opt");
        }
        Destroy(otherCharacter);
    }
    /// <summary>
    /// The order matters: the player is found and prefs loaded before the mode setup, pools and UI
    /// that depend on them, and the world-select screen shown at the end of the dungeon branch sets
    /// Time.timeScale back to 0 after it was set to 1 here.
    /// </summary>
    public virtual void Start()
    {
        ShowLoading(loadingUI, false);
        thePlayer = GameObject.FindWithTag("Player");
        thePlayerController = (PlayerController)thePlayer.GetComponent(typeof(PlayerController));
        arrowTarget = GameObject.FindWithTag("ArrowTarget");
        LoadPlayerPrefs();

        //检查相机显示大小
        // Narrow screens get the follow camera moved 5 units farther back and 5 units higher.
        if (GetComponent<Camera>().aspect <= Constants.ASPECT_RATIO_3_4)
        {
            SmoothFollow.instance.distance += 5;
            SmoothFollow.instance.height += 5;
        }

        dungeonGO = GameObject.Find("Dungeon");
        survivalGO = GameObject.Find("Survival");
        tournamentGO = GameObject.Find("Tournament");
        // Each mode's setup object gets its own message; with RequireReceiver, a missing handler
        // is logged as an error. Only dungeon mode keeps the store button.
        if (gameMode == GAME_MODE.DUNGEON)
        {
            dungeonGO.SendMessage("LoadWorldsXML");
            dungeonGO.SendMessage("Initialize");
            DungeonSetEnemiesPrefabs();
        }
        else if (gameMode == GAME_MODE.SURVIVAL)
        {
            survivalGO.SendMessage("PrepareSurvival", SendMessageOptions.RequireReceiver);
            StoreButton(false);
        }
        else if (gameMode == GAME_MODE.TOURNAMENT)
        {
            tournamentGO.SendMessage("Init", SendMessageOptions.RequireReceiver);
            StoreButton(false);
        }
        else if (gameMode == GAME_MODE.CASH_TOURNAMENT)
        {
            tournamentGO.SendMessage("Init", SendMessageOptions.RequireReceiver);
            StoreButton(false);
        }
        enemies = new GameObject[Globals.MAX_ENEMIES_ON_SCREEN];
        GameObject arrowPrefab = (GameObject)Resources.Load(PREFAB_ARROW, typeof(GameObject));
        arrows = new GameObject[MAX_ARROWS];
        // Each arrow is created from the prefab and immediately disabled through DisableFireball,
        // so all of them start free.
        for (int i = 0; i < MAX_ARROWS; i++)
        {
            arrows[i] = GameObject.Instantiate(arrowPrefab);
            arrows[i].SendMessage("DisableFireball");
        }
        InitChests();
        PointsText = GameObject.Find("_points");
        achievementMsg = GameObject.Find("_achievementMsg");
        // The achievement message object is found while active, then hidden; Find would not locate
        // it once inactive.
        achievementMsg.SetActive(false);
        paused = false;
        Time.timeScale = 1f;
        lost = false;
        ResetLevelMetrics();
        audioListener = (AudioListener)GetComponent(typeof(AudioListener));
        audioSource = (AudioSource)GetComponent(typeof(AudioSource));
        SetSfx(sfxOn);
        mapCamera = GameObject.Find("_MapCamera");
        StartMusic();
        UpdateGoldUI();
        statUpgrade.SetActive(false);
        itemForge.SetActive(false);
        
        // A first game shows the fake loading screen, which presses the store's next button, and
        // hides world select; later games choose the first screen by mode.
        if (PlayerPrefs.GetInt(Constants.FIRST_GAME_KEY, 0) == 0)
        {
            StartCoroutine(FirstPlayFakeLoading());
            NGUITools.SetActive(worldSelect, false);
            tournamentStore.SetActive(false);
        }
        else
        {
            fakeLoadingUI.SetActive(false);
            if (gameMode == GAME_MODE.DUNGEON)
            {
                tournamentStore.SetActive(false);
                store.SetActive(false);
                ShowWorldSelect();
            }
            else if (gameMode == GAME_MODE.SURVIVAL)
            {
                NGUITools.SetActive(worldSelect, false);
                store.SetActive(false);
            }
            else if (gameMode == GAME_MODE.TOURNAMENT)
            {
                NGUITools.SetActive(worldSelect, false);
                store.SetActive(false);
            }
            else if (gameMode == GAME_MODE.CASH_TOURNAMENT)
            {
                NGUITools.SetActive(worldSelect, false);
                store.SetActive(false);
            }
        }
        UpdateWarriorFaceDraw();
        // During the first game, the store button stays hidden until the tutorial step reaches 9.
        if (PlayerPrefs.GetInt(Constants.FIRST_GAME_KEY, 0) == 0 && PlayerPrefs.GetInt(Constants.TUTORIAL_KEY, 0) < 9)
        {
            StoreButton(false);
        }
        // Dungeon and survival offer a main-menu button in the pause menu, the tournament modes a
        // quit button; the grid is repositioned after the change of visible children.
        if (gameMode == GAME_MODE.DUNGEON || gameMode == GAME_MODE.SURVIVAL)
        {
            pauseMenuMainMenuButton.SetActive(true);
            pauseMenuQuitButton.SetActive(false);
        }
        else
        {
            pauseMenuMainMenuButton.SetActive(false);
            pauseMenuQuitButton.SetActive(true);
        }
        pauseMenuGrid.Reposition();

        if (Constants.DEBUG)
        {
            string counter = levelKills + "/" + levelTotalEnemies;
            GameObject.Find("LabelEnemyDebugger").SendMessage("Init", counter, SendMessageOptions.DontRequireReceiver);
        }
        

    }

    public virtual void StoreButton(bool active)
    {
        storeButton.SetActive(active);
    }

    public virtual void ResetLevelMetrics()
    {
        enemiesActive = 0;
        levelKills = 0;
        levelGold = 0;
        levelTotalEnemies = 0;
    }

    /// <summary>
    /// Does nothing without a preloaded boss. Otherwise every spawn point under the exit room may
    /// now spawn the boss, and the room's children are told to close the portal.
    /// </summary>
    public virtual void SetBossAvailable(GameObject exitRoom)
    {
        if (bossPool == null)
            return;
        Component[] spawnPoints = exitRoom.GetComponentsInChildren(typeof(EnemySpawnPoint));
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            ((EnemySpawnPoint)spawnPoints[i]).bossAvailable = true;
        }
        exitRoom.BroadcastMessage("SetPortalClosed");
    }

    /// <summary>
    /// An empty name clears the boss pool, which makes SetBossAvailable and ActivateBoss do
    /// nothing. A named boss is loaded from Resources under "Prefabs/", created inactive and
    /// flagged as a boss.
    /// </summary>
    public virtual void PreloadBoss(String bossName)
    {
        if (!bossName.Equals(string.Empty))
        {
            bossPool = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/" + bossName, typeof(GameObject)));
            bossPool.SetActive(false);
            (bossPool.GetComponent(typeof(enemy01)) as enemy01).isBoss = true;
        }
        else
            bossPool = null;
    }

    public virtual void BossRoomEnter()
    {
        ShowOverlayText(Localization.Get("STR_BOSS_ROOM_ENTER"), Constants.TEXT_OVERLAY_DEFAULT_DURATION + 2);
        ChangeMusic(MUSIC_TYPE.BOSSROOM);
    }

    /// <summary>
    /// RequireReceiver makes a missing SetEnemiesPrefabs2 handler on the Dungeon object show up as
    /// an error.
    /// </summary>
    public virtual void DungeonSetEnemiesPrefabs()
    {
        enemiesPrefabs.Clear();
        dungeonGO.SendMessage("SetEnemiesPrefabs2", null, SendMessageOptions.RequireReceiver);
    }


    /// <summary>
    /// For each group and each prefab variant, creates maxTotalEnemies inactive copies parked at y
    /// = -10000. A null prefab leaves its whole array full of nulls, but the array is still added
    /// so variant indexes stay aligned.
    /// </summary>
    public virtual void PreloadEnemies()
    {
        for (int i = 0; i < DungeonLevelInfo.enemiesPrefabs.Count; i++)
        {
            List<GameObject[]> groupPool = new List<GameObject[]>();
            for (int t = 0; t < DungeonLevelInfo.enemiesPrefabs[i].Length; t++)
            {
                GameObject[] list = new GameObject[maxTotalEnemies];
                for (int j = 0; j < list.Length; j++)
                {
                    if (DungeonLevelInfo.enemiesPrefabs[i][t] == null)
                    {
                        continue;
                    }
                    list[j] = GameObject.Instantiate(DungeonLevelInfo.enemiesPrefabs[i][t]);
                    list[j].SetActive(false);
                    list[j].transform.position = new Vector3(list[j].transform.position.x, -10000, list[j].transform.position.z);
                }
                groupPool.Add(list);
            }
            enemiesPool.Add(groupPool);
        }
    }

    /// <summary>
    /// Destroys every pooled copy and empties the outer list; PreloadEnemies must run again before
    /// ActivateEnemy can use the pool.
    /// </summary>
    public virtual void UnloadEnemies()
    {
        for (int i = 0; i < enemiesPool.Count; i++)
        {
            for (int t = 0; t < enemiesPool[i].Count; t++)
            {
                for (int j = 0; j < enemiesPool[i][t].Length; j++)
                    Destroy(enemiesPool[i][t][j].gameObject);
            }
        }

        enemiesPool.Clear();
    }

    public virtual void UnloadBoss()
    {
        if (bossPool != null)
            Destroy(bossPool.gameObject);
    }

    public virtual void StartMusic()
    {
        ChangeMusic(MUSIC_TYPE.DUNGEON);
    }

    /// <summary>
    /// Outside dungeon mode no chests are made and chests stays null; RemoveChests allows for that.
    /// </summary>
    public virtual void InitChests()
    {
        if (gameMode == GAME_MODE.DUNGEON)
        {
            GameObject chestsParent = new GameObject("_chestsPool");
            GameObject chestPrefab = (GameObject)Resources.Load(PREFAB_CHEST, typeof(GameObject));
            chests = new GameObject[9];
            for (int i = 0; i < chests.Length; i++)
            {
                GameObject chest = GameObject.Instantiate(chestPrefab);
                chest.transform.parent = chestsParent.transform;
                chest.SetActive(false);
                chests[i] = chest;
            }
            bossChest = GameObject.Instantiate((GameObject)Resources.Load(PREFAB_BOSS_CHEST, typeof(GameObject)));
            bossChest.SetActive(false);
            bossChest.transform.parent = chestsParent.transform;
        }
    }

    /// <summary>
    /// Normal chests: the first inactive one, else an active one whose Pickup is not visible
    /// (reused out of sight), else null. The boss chest is returned only while inactive.
    /// </summary>
    public static GameObject GetChest(bool isBoss)
    {
        GameObject chest = null;
        if (!isBoss)
        {
            for (int i = 0; i < chests.Length; i++)
                if (!chests[i].activeSelf)
                {
                    chest = chests[i];
                    break;
                }

            if (chest == null)
            {
                for (int i = 0; i < chests.Length; i++)
                    if (chests[i].activeSelf && !((Pickup)chests[i].GetComponent(typeof(Pickup))).IsVisible())
                    {
                        chest = chests[i];
                        break;
                    }
            }
        }
        else if (!bossChest.activeSelf)
            chest = bossChest;

        return chest;
    }


    public static void RemoveChests()
    {
        if (chests != null)
        {
            for (int i = 0; i < chests.Length; i++)
                Destroy(chests[i].gameObject);
        }

        if (bossChest != null)
            Destroy(bossChest);
        
    }

    public static void SetAudioSource(AudioSource source)
    {
        audioSource = source;
    }
	
    /// <summary>
    /// Play restarts the current clip from the beginning. The button label is written only when no
    /// "MenuFlag" object is in the scene.
    /// </summary>
    public static void SetMusic(bool newState)
    {
        musicOn = newState;
        if (musicOn)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Stop();
        }
        musicBtnTxt = Localization.Get("STR_MUSIC") + " " + Localization.Get(!musicOn ? "STR_OFF" : "STR_ON");
        if (!GameObject.Find("MenuFlag"))
        {
            m_instance.SetLabel(m_instance.MusicButtonLabel, musicBtnTxt);
        }
    }

    /// <summary>
    /// The clip, loop and volume are set, then SetMusic plays or stops according to musicOn, so
    /// with music off the new clip is only loaded. Looping tracks use volume 0.3, victory and
    /// defeat play once at full volume.
    /// </summary>
    public static void ChangeMusic(MUSIC_TYPE type)
    {
        AudioClip audio = null;
        bool loop = true;
        float volume = 0.3f;
        switch (type)
        {
            case MUSIC_TYPE.DUNGEON:
                // Random.Range with ints excludes the upper bound, and index/5 picks the clip:
                // with 3 clips, index runs 0 to 13, so clips 0 and 1 get five values each and clip
                // 2 gets four.
                int index = UnityEngine.Random.Range(0, m_instance.dungeonMusics.Length*5 - 1);
                audio = m_instance.dungeonMusics[index/5];
                break;
            case MUSIC_TYPE.BOSSROOM:
                audio = m_instance.bossRoomMusic;
                break;
            case MUSIC_TYPE.VICTORY:
                loop = false;
                audio = m_instance.victoryAudio;
                volume = 1f;
                break;
            case MUSIC_TYPE.DEFEAT:
                loop = false;
                audio = m_instance.defeatAudio;
                volume = 1f;
                break;
        }
        audioSource.loop = loop;
        audioSource.clip = audio;
        audioSource.volume = volume;
        SetMusic(musicOn);
    }

    /// <summary>
    /// AudioListener.volume is the global listener volume, so switching sound off also silences the
    /// music source.
    /// </summary>
    public static void SetSfx(bool newState)
    {
        sfxOn = newState;
        if (sfxOn)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0f;
        }
        sfxBtnTxt = Localization.Get("STR_SOUND") + " " + Localization.Get(!sfxOn ? "STR_OFF" : "STR_ON");
        if (!GameObject.Find("MenuFlag"))
        {
            m_instance.SetLabel(m_instance.SFXButtonLabel, sfxBtnTxt);
        }
    }

    public virtual void SetLabel(UILabel label, String text)
    {
        if (label != null)
            label.text = "" + text;
    }

    /// <summary>
    /// In dungeon mode the counter goes down by one per call, and each slot holding this enemy is
    /// cleared and reported to the player. Other modes delegate to the Survival object.
    /// </summary>
    public static void DeactivateEnemy(GameObject enemy)
    {
        if (gameMode == GAME_MODE.DUNGEON)
        {
            enemiesActive--;
            for (int i = 0; i < MAX_ENEMIES_ON_SCREEN; i++)
                if (enemies[i] == enemy)
                {
                    enemies[i] = null;
                    thePlayer.SendMessage("EnemiesReceiver", enemies);
                }
        }
        else if (gameMode == GAME_MODE.SURVIVAL || gameMode == GAME_MODE.TOURNAMENT || gameMode == GAME_MODE.CASH_TOURNAMENT)
        {
            m_instance.survivalGO.SendMessage("DeactivateEnemy", enemy);
        }
    }

    /// <summary>
    /// Takes the first inactive arrow; if all MAX_ARROWS are in flight the shot is dropped.
    /// Collision between the shooter and the arrow is ignored so it does not hit its own launcher.
    /// </summary>
    public static void ActivateArrow(LaunchPoint launchPoint, CharacterController enemyController, DamageInfo damageInfo, AudioClip audio)
    {
        for (int i = 0; i < MAX_ARROWS; i++)
            if (!arrows[i].activeSelf)
            {
                arrows[i].SetActive(true);
                Physics.IgnoreCollision(enemyController.GetComponent<Collider>(), arrows[i].GetComponent<Collider>());
                ((Arrow)arrows[i].GetComponent(typeof(Arrow))).Init(launchPoint, damageInfo, audio);
                break;
            }
    }

    /// <summary>
    /// Returns false and spawns nothing while a "MenuFlag" object exists, while paused, or when the
    /// type list is empty.
    /// </summary>
    public static bool ActivateEnemy(Vector3 pos, Vector3 spawnSize, List<int> enemyType, EnemySpawnPoint enemySpawnPoint)
    {
        if (!GameObject.Find("MenuFlag"))
        {
            GameObject enemy = null;
            int i, j;

            if (enemyType.Count <= 0 || paused) return false;

            // Slots are scanned in order; each active enemy met before the first free slot gets
            // EnemyReuse with this spawn point. At the first free slot a random group from
            // enemyType and a random variant are chosen.
            for (i = 0; i < MAX_ENEMIES_ON_SCREEN; i++)
            {
                // ENEMY IS NULL or ENEMY IS NOT ACTIVE
                if (enemies[i] == null || !enemies[i].activeSelf)
                {
                    int rand = UnityEngine.Random.Range(0, enemyType.Count);
                    int t = enemyType[rand];
                    // The upper bound is exclusive, so every prefab variant of the pool group can
                    // be picked.
                    int type = UnityEngine.Random.Range(0, m_instance.enemiesPool[t].Count);
                    for (j = 0; j < m_instance.maxTotalEnemiesScreen; j++)
                        if (!m_instance.enemiesPool[t][type][j].activeSelf)
                        {
                            enemy = m_instance.enemiesPool[t][type][j];
                            break;
                        }

                    // No free copy of that variant: the call fails without notifying the player.
                    if (enemy == null)
                        return false;

                    enemies[i] = enemy;
                    enemies[i].transform.position = pos;
                    // Raised 0.4 above the spawn point, then activated and given its spawn point
                    // before Init.
                    enemies[i].transform.position = new Vector3(enemies[i].transform.position.x, enemies[i].transform.position.y + 0.4f, enemies[i].transform.position.z);
                    enemies[i].SetActive(true);
                    enemies[i].SendMessage("SetSpawnPoint", enemySpawnPoint);
                    enemies[i].SendMessage("Init");
                    // The player's position in the enemy's local space gives the yaw to the player
                    // via atan2(x, z); the enemy turns by that plus 180 degrees. Player straight
                    // ahead (x = 0, z > 0) gives angle 0, so the turn is 180.
                    Vector3 relativePos = enemies[i].transform.InverseTransformPoint(thePlayer.transform.position);
                    float angle = Mathf.Atan2(relativePos.x, relativePos.z) * Mathf.Rad2Deg;
                    enemies[i].transform.Rotate(0, 180 + angle, 0);
                    enemiesActive++;
                    break;
                }
                else
                    if (enemies[i].activeSelf)
                        enemies[i].SendMessage("EnemyReuse", enemySpawnPoint);
            }

            thePlayer.SendMessage("EnemiesReceiver", enemies);

            // True only when a pooled enemy was placed; a full set of occupied slots also returns
            // false, after the player has been sent the array.
            return (enemy != null);
        }
        else
            return false;

    }

    /// <summary>
    /// Places the single preloaded boss with the same height offset and facing rule as
    /// ActivateEnemy and passes it to the player through BossReceiver.
    /// </summary>
    public static bool ActivateBoss(Vector3 pos, EnemySpawnPoint enemySpawnPoint)
    {
        GameObject boss = m_instance.bossPool;
        if (boss == null)
            return false;

        boss.transform.position = pos;
        boss.transform.position = new Vector3(boss.transform.position.x, boss.transform.position.y + 0.4f, boss.transform.position.z);
        boss.SetActive(true);
        boss.SendMessage("SetSpawnPoint", enemySpawnPoint);
        boss.SendMessage("Init");
        Vector3 relativePos = boss.transform.InverseTransformPoint(thePlayer.transform.position);
        float angle = Mathf.Atan2(relativePos.x, relativePos.z) * Mathf.Rad2Deg;
        boss.transform.Rotate(0, 180 + angle, 0);
        thePlayer.SendMessage("BossReceiver", boss);
        return (boss != null);
    }

    public static void TestAllSkeletons()
    {
    }


    /// <summary>
    /// Broadcast to each active enemy and all its children; objects without a PlayerWayPoint
    /// handler are skipped silently.
    /// </summary>
    public static void NotifyWayPoint(Transform pos)
    {
        for (int i = 0; i < MAX_ENEMIES_ON_SCREEN; i++)
            if (enemies[i] != null && enemies[i].activeSelf)
                enemies[i].BroadcastMessage("PlayerWayPoint", pos, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// timeScale is set to 1 before waiting because WaitForSeconds uses scaled time and would never
    /// finish while the game is frozen. The "LoadMenu" pref is left for the menu scene to read.
    /// </summary>
    public virtual IEnumerator LoadMainMenu()
    {
        FinishCurrentGame();
        PlayerPrefs.SetInt("LoadMenu", 1);
        ShowLoading(loadingUI, true);
        Time.timeScale = 1f;
        yield return new WaitForSeconds(0.6f);
        Application.LoadLevel("menu_new");
    }

    public virtual IEnumerator ReloadDungeon1()
    {
        FinishCurrentGame();
        ShowLoading(loadingUI, true);
        Time.timeScale = 1f;
        yield return new WaitForSeconds(0.6f);
        Application.LoadLevel("dungeon 1");
    }

    public virtual void FinishCurrentGame()
    {
        SavePlayerPrefs();
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||: the full store opens when the game is running, or when it
    /// is frozen and the tutorial step is at most 4. Otherwise the already-open store is told to
    /// jump to its gold section.
    /// </summary>
    public virtual void ShowStoreFromGame()
    {
        if (Time.timeScale != 0 || Time.timeScale == 0 && PlayerPrefs.GetInt(Constants.TUTORIAL_KEY, 0) <= 4)
        {
            PlayerPrefs.SetInt("paused", 1);
            ShowStore();
        }
        else
        {
            GameObject.Find("Store").GetComponent("Store").SendMessage("ShowItemStoreAndSnapToGold");
        }
    }

    /// <summary>
    /// Freezes time, hides world select and the item slots, and tells the store whether it was
    /// opened from the pause flag stored in prefs.
    /// </summary>
    public virtual void ShowStore()
    {
        UpdateGoldUI();
        Time.timeScale = 0;
        store.SetActive(true);
        NGUITools.SetActive(worldSelect, false);
        GameObject.Find("Store").GetComponent("Store").SendMessage("ShowItemStore", PlayerPrefs.GetInt("paused") == 1);
        ShowItemSlots(false);
        RemoveOverlayText();
		CheckTapJoy();
    }

    /// <summary>
    /// Besides switching screens, tears down the current level's enemy pool, boss and chests, so a
    /// fresh level must preload them again.
    /// </summary>
    public virtual void ShowWorldSelect()
    {
        UpdateGoldUI();
        Time.timeScale = 0;
        store.SetActive(false);
        NGUITools.SetActive(worldSelect, true);
        PlayerPrefs.SetInt("showWorlds", 0);
        ShowItemSlots(false);
        CheckTapJoy();
        UnloadEnemies();
        UnloadBoss();
        RemoveChests();
    }

    /// <summary>
    /// Opens the upgrade screen only while time is running and the mode is not survival or either
    /// tournament mode.
    /// </summary>
    public virtual void WarriorButton()
    {
        if ((Time.timeScale != 0) && gameMode != GAME_MODE.SURVIVAL && gameMode != GAME_MODE.TOURNAMENT && gameMode != GAME_MODE.CASH_TOURNAMENT)
            ShowUpgrade();
    }

    public virtual void ShowUpgrade()
    {
        Time.timeScale = 0;
        RemoveOverlayText();
        statUpgrade.SetActive(true);
    }

    /// <summary>
    /// After the normal upgrade screen, tells it that it is shown at the end of a level.
    /// </summary>
    public virtual void ShowUpgrade(bool isEndLevel)
    {
        ShowUpgrade();
        statUpgrade.SendMessage("IsEndLevel", SendMessageOptions.RequireReceiver);
    }

    public virtual void ShowForge(GameObject storeItem)
    {
        itemForge.SetActive(true);
        itemForge.SendMessage("Init", storeItem, SendMessageOptions.RequireReceiver);
    }

    public virtual void ShowItemSlots(bool show)
    {
        itemSlots.SendMessage("ShowSlots", show, SendMessageOptions.RequireReceiver);
        CheckTapJoy();
    }

    public virtual void SimplePause()
    {
        paused = true; Time.timeScale = 0;
        RemoveOverlayText();
    }

    public virtual void SimpleResume()
    {
        paused = false;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// When time is already frozen, another screen such as the store is assumed open, so the store
    /// is sent to its gold section instead of showing the pause menu; that lookup requires a
    /// "Store" object in the scene.
    /// </summary>
    public virtual void PauseGame()
    {
        if (Time.timeScale == 0)
        {
            Debug.Log(GameObject.Find("Store") != null);
            Debug.Log(GameObject.Find("Store").GetComponent("Store") != null);
            GameObject.Find("Store").GetComponent("Store").SendMessage("ShowItemStoreAndSnapToGold");
            return;
        }
        else
        {
            paused = true; Time.timeScale = 0;
            RemoveOverlayText();
            pauseMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Closes every overlay screen that pausing or the store can open, restores item slots,
    /// refreshes the warrior button and sends tutorial step 1.
    /// </summary>
    public virtual void ResumeGame()
    {
        paused = false;
        Time.timeScale = 1f;
        store.SetActive(false);
        statUpgrade.SetActive(false);
        itemForge.SetActive(false);
        UpdateWarriorFaceDraw();
        CheckTapJoy();
        pauseMenu.SetActive(false);
        ShowItemSlots(true);
        tutorial.SendMessage("ShowTutorial",1);
        Profile.PlayEventsInventory(false);
    }

    /// <summary>
    /// Same scene reload as ReloadDungeon1; timeScale must be 1 for the wait to finish.
    /// </summary>
    public virtual IEnumerator NextLevel()
    {
        SavePlayerPrefs();
        ShowLoading(loadingUI, true);
        Time.timeScale = 1f;
        yield return new WaitForSeconds(0.6f);
        Application.LoadLevel("dungeon 1");
    }

    public static void ShowLoading(GameObject loadingGO, bool show)
    {
        loadingGO.SetActive(show);
    }


    public virtual void MainMenu()
    {
        SavePlayerPrefs();
        Application.LoadLevel("menu_new");
    }

    public virtual void PauseSFXOptions()
    {
        SetSfx(!sfxOn);
    }

    public virtual void PauseMusicOptions()
    {
        SetMusic(!musicOn);
    }

    /// <summary>
    /// Stops play but leaves Time.timeScale unchanged, disables flying arrows, frees the level's
    /// pools and shows the victory screen. The first-game flag is set here, so the first-run path
    /// in Start happens until a level is cleared.
    /// </summary>
    public static void LevelCleared(int levelStars)
    {
        paused = true;
        for (int i = 0; i < arrows.Length; i++)
            if(arrows[i].activeSelf)
                arrows[i].SendMessage("DisableFireball");
        m_instance.UnloadEnemies();
        m_instance.UnloadBoss();
        RemoveChests();

        RemoveOverlayText();

        m_instance.endLevel.SetActive(true);
        ((EndLevelScreen)m_instance.endLevel.GetComponent(typeof(EndLevelScreen))).ShowVictory(levelStars);
        if (PlayerPrefs.GetInt(Constants.FIRST_GAME_KEY) == 0)
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);

        // 1 records a win; LostGame writes 2 for a loss.
        PlayerPrefs.SetInt("lastLevelResult", 1);
    }

    /// <summary>
    /// Freezes the game and offers a revive; pools stay loaded so play can continue.
    /// </summary>
    public static void PlayerDied()
    {
        paused = true;
        Time.timeScale = 0;
        m_instance.reviveScreen.SetActive(true);
    }

	/// <summary>
	/// Like LevelCleared but marks lost, shows defeat and leaves the first-game flag untouched.
	/// </summary>
	public static void LostGame()
    {
        lost = true;
        paused = true;
        for (int i = 0; i < arrows.Length; i++)
            if(arrows[i].activeSelf)
                arrows[i].SendMessage("DisableFireball");
        m_instance.UnloadEnemies();
        m_instance.UnloadBoss();
        RemoveChests();
        m_instance.endLevel.SetActive(true);
        ((EndLevelScreen)m_instance.endLevel.GetComponent(typeof(EndLevelScreen))).ShowDefeat();
        PlayerPrefs.SetInt("lastLevelResult", 2);
    }


    public virtual void UnpauseGame()
    {
        paused = false;
        Time.timeScale = 1f;
        pauseMenu.SetActive(false);
    }

    public virtual void OnGUI()
    {
    }


    public virtual void OnLevelWasLoaded(int level)
    {
    }

    /// <summary>
    /// The warrior button glows and animates only while unspent stat points exist in dungeon mode;
    /// otherwise it is disabled and the glow hidden.
    /// </summary>
    public virtual void UpdateWarriorFaceDraw()
    {
        if (Profile.statPoints > 0 && gameMode == GAME_MODE.DUNGEON)
        {
            ((UIButtonState)warriorButton.GetComponent(typeof(UIButtonState))).SetEnable(true);
            warriorButton.transform.Find("Glow").gameObject.SetActive(true);
            ((Animation)warriorButton.GetComponent(typeof(Animation))).Play();
        }
        else
        {
            ((UIButtonState)warriorButton.GetComponent(typeof(UIButtonState))).SetEnable(false);
            warriorButton.transform.Find("Glow").gameObject.SetActive(false);
        }

    }


    /// <summary>
    /// Keeps the fake loading screen up for one physics step, then presses the store's next button
    /// and hides it.
    /// </summary>
    public virtual IEnumerator FirstPlayFakeLoading()
    {
        fakeLoadingUI.SetActive(true);
        yield return new WaitForFixedUpdate();
        storeNextButton.SendMessage("Send");
        fakeLoadingUI.SetActive(false);
    }

    /// <summary>
    /// Dungeon returns to world select and survival loads the main menu; in the tournament modes
    /// the button does nothing.
    /// </summary>
    public virtual void StoreBackButton()
    {
        if (gameMode == GAME_MODE.DUNGEON)
            ShowWorldSelect();
        else if (gameMode == GAME_MODE.SURVIVAL)
            StartCoroutine(LoadMainMenu());

    }

    public virtual void Main()
    {
    }
}

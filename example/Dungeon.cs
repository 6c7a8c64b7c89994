// The scene "dungeon 1": camera and Globals, the player, the HUD and panels Globals drives, the
// dungeon, survival and tournament parts, the level (laid out by GenerateLevel) with its exit
// room, the specials and the effects. Placeholders stand in for art and sound.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Where the player starts: at the first room's edge, outside its spawn trigger.</summary>
    public static readonly Vector3 PlayerStart = new Vector3(0, 0, -9.5f);
    /// <summary>The exit room, beyond the farthest piece GenerateLevel can lay out.</summary>
    public static readonly Vector3 ExitRoomPosition = new Vector3(0, 0, -200);
    /// <summary>
    /// The Survival arena's origin lies 200 units along x, apart from the level pieces and the exit
    /// room; its four spawn points are placed around it.
    /// </summary>
    public static readonly Vector3 ArenaPosition = new Vector3(200, 0, 0);

    /// <summary>
    /// Builds the scene in the order its lookups need. The HUD comes before the player, because
    /// BuildPlayer finds the attack, defence and special buttons by name. The panels come before
    /// the revive screen gets its IAP, and the player comes before BuildSpecials reads its
    /// PlayerSkills. Level pieces load from Resources, so RegisterPrefabs must already have
    /// registered them.
    /// </summary>
    static void BuildDungeon()
    {
        GameObject cam = Obj("_Main Camera", null, 0, 10, -20);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<AudioSource>(cam);
        Add<AudioListener>(cam);
        SmoothFollow follow = Add<SmoothFollow>(cam);
        Add<CameraShake>(cam);
        // Globals sits on the camera, which is also the object the store's next button sends
        // ResumeGame to.
        Globals g = Add<Globals>(cam);
        g.mySkin = new GUISkin();
        g.mySkinBack = new GUISkin();
        g.dungeonMusics = new[] { Sound("dungeon music 1"), Sound("dungeon music 2") };
        g.bossRoomMusic = Sound("boss music");
        g.victoryAudio = Sound("victory");
        g.defeatAudio = Sound("defeat");
        g.maxTotalEnemies = 4;
        g.maxTotalEnemiesScreen = 4;

        BuildHud(g, cam);
        BuildPanels(g, cam);
        GameObject player = BuildPlayer(cam);
        // The camera can follow the player only once the player exists, so this assignment waits
        // for BuildPlayer.
        follow.target = player.transform;

        // The billing object keeps the IABAndroidManager name and offers a single gem product;
        // Commands.Send refuses to send its purchase replies by hand.
        IAP iap = Add<IAP>(Obj("IABAndroidManager"));
        iap.productsGemRegular = new[] { "gems_pack_1" };
        // BuildPanels sets reviveScreen, so this step needs BuildPanels to have run first.
        g.reviveScreen.GetComponent<ReviveScreen>().iap = iap;
        g.tutorial = Obj("Tutorial");
        Add<Tutorial>(g.tutorial);
        DungeonManager dungeon = Add<DungeonManager>(Obj("Dungeon"));
        // The exit room is built apart, at ExitRoomPosition, and handed to the dungeon manager
        // rather than laid out by GenerateLevel.
        dungeon.exitRoom = BuildExitRoom();
        GameObject arena = Obj("Survival", null, ArenaPosition.x, ArenaPosition.y, ArenaPosition.z);
        Survival survival = Add<Survival>(arena);
        // Four spawn points at ±8 on x and z with the arena as parent, at height 0.4, the height
        // enemies stand at.
        survival.spawnPoints = new[]
        {
            Obj("ArenaSpawn1", arena, -8, 0.4f, 8).transform, Obj("ArenaSpawn2", arena, 8, 0.4f, 8).transform,
            Obj("ArenaSpawn3", arena, -8, 0.4f, -8).transform, Obj("ArenaSpawn4", arena, 8, 0.4f, -8).transform,
        };
        Add<Tournament>(Obj("Tournament"));

        GenerateLevel level = Add<GenerateLevel>(Obj("Level"));
        // Each prefab is looked up under Prefabs/ by the name RegisterPrefabs gave it; left and
        // right turns have three variants each, up and down turns two each.
        level.rooms = new[] { Prefab("room0"), Prefab("room1"), Prefab("room2"), Prefab("room3") };
        level.corridorsHorizontal = new[] { Prefab("corridorH") };
        level.corridorsVertical = new[] { Prefab("corridorV0"), Prefab("corridorV1") };
        level.corridorsLinkUp = new[] { Prefab("turnU0"), Prefab("turnU1") };
        level.corridorsLinkDown = new[] { Prefab("turnD0"), Prefab("turnD1") };
        level.corridorsLinkLeft = new[] { Prefab("turnL0"), Prefab("turnL1"), Prefab("turnL2") };
        level.corridorsLinkRight = new[] { Prefab("turnR0"), Prefab("turnR1"), Prefab("turnR2") };

        Add<ParticleSystem>(Obj("Enemies_HitEffect"));
        Add<ParticleEmitter>(Obj("healthCollectedParticle"));
        Add<ParticleEmitter>(Obj("chestCollectedParticle"));
        Add<Magic02>(Obj("OrbitingLight")).target = player.transform;
        Add<HideAfterLoad>(Obj("LoadingCover"));
        // The sparkle sits 2 units to the side of PlayerStart and 1.5 ahead of it; its collected
        // effect is the SparkleCollected prefab, which RegisterPrefabs registers.
        GameObject sparkle = Obj("Sparkle", null, 2, 1, -8);
        ParticlePickup pickup = Add<ParticlePickup>(sparkle);
        pickup.emitter = Add<ParticleEmitter>(sparkle);
        pickup.collectedParticle = Prefab("SparkleCollected");
        BuildSpecials(player);
    }

    /// <summary>
    /// Resources.Load returns null for a path nothing was registered under, and the cast passes
    /// that null on, so a misspelt name shows up as a null slot in the piece arrays.
    /// </summary>
    static GameObject Prefab(string name) => (GameObject)Resources.Load("Prefabs/" + name, typeof(GameObject));

    static void BuildHud(Globals g, GameObject cam)
    {
        GameObject hud = Obj("HUD");
        Add<UISlider>(Obj("PlayerLifeBar", hud));
        Add<UISlider>(Obj("PlayerManaBar", hud));
        Add<UISprite>(Obj("DamageScreenEffect", hud)).alpha = 0;
        Add<TouchButton>(Obj("AttackButton", hud));
        Add<TouchButton>(Obj("DefenceButton", hud));
        // Buttons are numbered 1 to 5 both in their name and in special; BuildPlayer relies on
        // those names when it finds SpecialButton1 to SpecialButton5.
        for (int i = 1; i <= 5; i++)
            Add<SpecialButton>(Obj("SpecialButton" + i, hud)).special = i;
        g.storeButton = Obj("StoreButton", hud);
        g.warriorButton = Obj("WarriorButton", hud);
        Add<UIButtonState>(g.warriorButton);
        Clips(g.warriorButton, ("glow", 1, WrapMode.Loop));
        Obj("Glow", g.warriorButton);
        Label("_points", hud);
        Obj("_achievementMsg", hud);
        g.balanceLabel = Label("BalanceLabel", hud);
        g.killsLabel = Label("GemsLabel", hud);
        g.starsLabel = Label("StarsLabel", hud);
        g.balanceTxt = Add<GUIText>(Obj("BalanceText", hud));
        g.itemSlots = Obj("ItemSlots", hud);
        // The ItemSlots component gets the Slots child built under its own object.
        Add<ItemSlots>(g.itemSlots).slots = Obj("Slots", g.itemSlots);
        g.loadingUI = Obj("LoadingUI", hud);
        g.fakeLoadingUI = Obj("FakeLoadingUI", hud);
        GameObject overlay = Obj("TextOverlay", hud);
        GameObject text = Obj("OverlayText", overlay);
        Add<UILabel>(text);
        Add<UITweener>(text);
        // The overlay's text child carries both the label and its tween, and TextOverlay reaches
        // it through mainText.
        Add<TextOverlay>(overlay).mainText = text;
        g.textOverlay = overlay;
    }

    /// <summary>
    /// Each panel is filled with its children first and only then made inactive, since hiding the
    /// parent hides the whole subtree, including from GameObject.Find.
    /// </summary>
    static void BuildPanels(Globals g, GameObject cam)
    {
        g.pauseMenu = Obj("PauseMenu");
        GameObject grid = Obj("PauseGrid", g.pauseMenu);
        g.pauseMenuGrid = Add<UIGrid>(grid);
        g.pauseMenuMainMenuButton = Obj("MainMenuButton", grid);
        g.pauseMenuQuitButton = Obj("QuitButton", grid);
        g.MusicButtonLabel = Label("MusicLabel", grid);
        g.SFXButtonLabel = Label("SFXLabel", grid);
        Inactive(g.pauseMenu);

        // The store object stays active; its panel is shown and hidden. The panel starts shown, as
        // the first game presses its next button at once.
        GameObject storeObject = Obj("Store");
        Store store = Add<Store>(storeObject);
        // panel and g.store are one StorePanel object, so Store and Globals show and hide the same
        // thing.
        store.panel = g.store = Obj("StorePanel", storeObject);
        store.itemsPage = Obj("ItemsPage", g.store);
        store.goldPage = Obj("GoldPage", g.store);
        g.storeNextButton = Obj("StoreNextButton", g.store);
        // Pressing next sends ResumeGame to the camera, where Globals and the other camera
        // components sit.
        UIButtonMessage next = Add<UIButtonMessage>(g.storeNextButton);
        next.target = cam;
        next.functionName = "ResumeGame";

        g.worldSelect = Obj("WorldSelect");
        g.tournamentStore = Obj("TournamentStore");
        g.tournamentGoldLabel = Label("TournamentGoldLabel", g.tournamentStore);
        g.tournamentGemsLabel = Label("TournamentGemsLabel", g.tournamentStore);

        g.statUpgrade = Obj("StatUpgrade");
        Add<StatUpgrade>(g.statUpgrade).pointsLabel = Label("PointsLabel", g.statUpgrade);
        g.itemForge = Obj("ItemForge");
        Add<ItemForge>(g.itemForge).itemLabel = Label("ItemLabel", g.itemForge);

        g.endLevel = Obj("EndLevel");
        EndLevelScreen end = Add<EndLevelScreen>(g.endLevel);
        end.victoryPanel = Obj("VictoryPanel", g.endLevel);
        end.defeatPanel = Obj("DefeatPanel", g.endLevel);
        // Three stars under the victory panel, for the end screen to show.
        end.stars = new[] { Obj("Star1", end.victoryPanel), Obj("Star2", end.victoryPanel), Obj("Star3", end.victoryPanel) };
        end.killsLabel = Label("KillsLabel", g.endLevel);
        end.goldLabel = Label("GoldLabel", g.endLevel);
        Inactive(g.endLevel);

        g.reviveScreen = Obj("ReviveScreen");
        Add<ReviveScreen>(g.reviveScreen).costLabel = Label("CostLabel", g.reviveScreen);
        Inactive(g.reviveScreen);
    }

    static GameObject BuildPlayer(GameObject cam)
    {
        GameObject player = Obj("Player", null, PlayerStart.x, PlayerStart.y, PlayerStart.z);
        player.tag = "Player";
        CharacterController body = Add<CharacterController>(player);
        // With the controller's default height of 2, raising its centre by 1 puts its bottom at
        // the player's origin rather than one unit below it.
        body.center = new Vector3(0, 1, 0);
        Add<AudioSource>(player).clip = Sound("swing");
        Animation anim = Clips(player, ("idle", 1, WrapMode.Loop), ("walk", 1, WrapMode.Loop), ("run", 0.8f, WrapMode.Loop),
            ("attack4", 0.6f, WrapMode.Default), ("attack6", 0.6f, WrapMode.Default), ("defence1", 0.5f, WrapMode.Default),
            ("hit1", 0.5f, WrapMode.Default), ("magic", 1, WrapMode.Default), ("death1", 1.5f, WrapMode.Default));
        // Each swing brings the sword hand from behind the warrior to in front of it.
        foreach (string swing in new[] { "attack1", "attack2", "attack3" })
            AddClip(anim, swing, new AnimationClip(0.6f, "Hand", new Vector3(0, 1, -0.5f), new Vector3(0, 1, 1.2f)), WrapMode.Default);

        StatController stats = Add<StatController>(player);
        // Each stat starts full, because Stat sets the current and maximum values to the same
        // number.
        stats.stats = new[]
        {
            Stat(StatType.HEALTH, 100), Stat(StatType.MANA, 100), Stat(StatType.DEFENSE, 2),
            Stat(StatType.STRENGTH, 15), Stat(StatType.MAGIC_INT, 5),
        };

        Mesh(Obj("warrior_opt", player), Mat("warrior"));
        Mesh(Obj("girl_warrior", player), Mat("girl warrior"));
        Obj("ArrowTarget", player, 0, 1.2f, 0).tag = "ArrowTarget";
        Obj("SkillEffectTarget", player, 0, 1.2f, 0);
        // The hand starts at (0, 1, -0.5), the first key of each swing clip, so a swing begins
        // from the hand's resting place.
        GameObject hand = Obj("Hand", player, 0, 1, -0.5f);
        Add<AudioSource>(hand).clip = Sound("sword hit");
        // Two weapons and two armors are built, and only the first of each stays active;
        // PlayerController is given both sets.
        GameObject[] weapons = { Weapon("Sword", hand), Inactive(Weapon("Sword2", hand)) };
        GameObject[] armors = { Armor("Armor", player), Inactive(Armor("Armor2", player)) };
        GameObject shield = Obj("Shield", player, 0, 0, 0.7f);
        shield.tag = "PlayerShield";
        // The shield's trigger sphere of radius 0.5 sits 0.7 ahead of the player and starts
        // disabled.
        SphereCollider shieldCollider = Sphere(shield, 0.5f, true, 1);
        shieldCollider.enabled = false;

        PlayerController pc = Add<PlayerController>(player);
        pc.myAnimation = anim;
        pc.respawnCost = new ItemCost { cost = 5 };
        pc.respawnDelay = 1;
        pc.audioAttack = new[] { Sound("attack 1"), Sound("attack 2") };
        pc.audioDefended = Sound("defended");
        pc.audioHit = Sound("player hit");
        pc.audioDeath = Sound("player death");
        pc.trail = Add<TrailRenderer>(Obj("Trail", hand));
        pc.trail.enabled = false;
        pc.shield = shield;
        pc.shieldCollider = new Collider[] { shieldCollider };
        pc.Shields = new[] { shield };
        pc.shieldSparksLaunch = Obj("ShieldSparks", shield);
        Add<ParticleEmitter>(pc.shieldSparksLaunch);
        pc.hitEffect = Obj("HitEffect", player);
        pc.getHitEffect = Add<ParticleSystem>(pc.hitEffect);
        pc.specialButtons = new GameObject[5];
        // The buttons are found by name, so BuildHud must already have run and the HUD must still
        // be active.
        for (int i = 0; i < 5; i++) pc.specialButtons[i] = GameObject.Find("SpecialButton" + (i + 1));
        // Mana costs in button order; they equal the initialManaCost values BuildSpecials gives
        // the five specials, in the same order.
        pc.specialsManaRequired = new[] { 10, 30, 40, 50, 60 };
        pc.Body = player;
        pc.Weapons = weapons;
        pc.Armors = armors;

        CameraRelativeControl control = Add<CameraRelativeControl>(player);
        // The touch buttons are likewise found by name and must exist and be active by now.
        control.btnAttack = GameObject.Find("AttackButton").GetComponent<TouchButton>();
        control.btnDefence = GameObject.Find("DefenceButton").GetComponent<TouchButton>();
        control.cameraTransform = cam.transform;
        Add<PlayerSkills>(player);
        return player;
    }

    /// <summary>
    /// The entry's current and maximum values are both set to value, so 100 health starts as 100 of
    /// 100.
    /// </summary>
    static StatController.StatEntry Stat(StatType type, float value) =>
        new StatController.StatEntry { type = type, CurrentValue = value, CurrentMaxValue = value };

    static GameObject Weapon(string name, GameObject hand)
    {
        GameObject sword = Obj(name, hand);
        sword.tag = "PlayerSword";
        // The sword's trigger sphere of radius 0.6 is its hit area, and each equipment level adds
        // 2 strength.
        Sphere(sword, 0.6f, true);
        Add<Weapon>(sword);
        Equipment item = Add<Equipment>(sword);
        item.statType = StatType.STRENGTH;
        item.statPerLevel = 2;
        return sword;
    }

    /// <summary>
    /// Looks up two materials, name and name + " hit", and renders with the plain one;
    /// flashRenderer is that same renderer, and each level adds 1 defense.
    /// </summary>
    static GameObject Armor(string name, GameObject player)
    {
        GameObject armor = Obj(name, player);
        Equipment item = Add<Equipment>(armor);
        item.mainMat = Mat(name);
        item.hitMat = Mat(name + " hit");
        item.flashRenderer = Mesh(armor, item.mainMat);
        item.statType = StatType.DEFENSE;
        item.statPerLevel = 1;
        return armor;
    }

    static GameObject BuildExitRoom()
    {
        GameObject exit = Obj("ExitRoom", null, ExitRoomPosition.x, ExitRoomPosition.y, ExitRoomPosition.z);
        // The exit room gets a room's spawn trigger and map: 2 enemies from group 0.
        RoomSpawn(exit, Mat("map"), 2, 0);
        GameObject bossArea = Obj("BossArea", exit);
        bossArea.tag = "LogicCollider";
        // A trigger of radius 8 around the exit room's centre marks the boss area.
        Sphere(bossArea, 8, true, 1);
        Add<BossRoom>(bossArea);

        // The stairs lie 4 units from the room's centre with a trigger of radius 2; the portal
        // lies 6 units the other way.
        GameObject stairs = Obj("Stairs", exit, 0, 0, 4);
        stairs.tag = "LogicCollider";
        Sphere(stairs, 2, true, 1);
        // The doors' clips raise (Open) or lower (Close) their panel. A panel is solid: closed, it
        // stops the player (inside the stairs' trigger, short of the portal's); raised, it is over
        // the player's head.
        GameObject stairsDoor = Obj("StairsDoor", stairs);
        Sphere(Obj("Panel", stairsDoor), 1.5f, false, 1);
        Animation stairsAnimation = Add<Animation>(stairsDoor);
        // Raises Panel 3 units over one clip length; ClampForever holds the last pose, so an
        // opened door stays open.
        AddClip(stairsAnimation, "Open", new AnimationClip(1, "Panel", Vector3.zero, Vector3.up * 3), WrapMode.ClampForever);
        Add<StairsExit>(stairs).door = stairsAnimation;

        GameObject portal = Obj("_portal", exit, 0, 0, -6);
        portal.tag = "LogicCollider";
        Sphere(portal, 1.5f, true, 1);
        Add<ParticleRenderer>(portal);
        Add<LevelInfo>(portal);
        // The portal door starts 3 units up, the pose Open ends at and Close starts from.
        Sphere(Obj("PortalDoor", portal, 0, 3, 0), 2, false, 1);
        Animation portalAnimation = Add<Animation>(portal);
        AddClip(portalAnimation, "Open", new AnimationClip(1, "PortalDoor", Vector3.zero, Vector3.up * 3), WrapMode.ClampForever);
        AddClip(portalAnimation, "Close", new AnimationClip(1, "PortalDoor", Vector3.up * 3, Vector3.zero), WrapMode.ClampForever);
        Add<NextLevel>(portal).door = portalAnimation;
        Add<ObjectRotator>(Obj("PortalRing", portal, 0, 1, 0));
        GameObject glow = Obj("PortalGlow", portal, 0, 2, 0);
        Mesh(glow, Mat("glow"));
        Add<FuelCellGlowLookAt>(glow);
        // The fence stands 6 units to the side, with a scrolling-offset component on its mesh.
        GameObject fence = Obj("Fence", exit, 6, 0, 0);
        Mesh(fence, Mat("fence"));
        Add<FenceTextureOffset>(fence);
        return exit;
    }

    /// <summary>
    /// Magic takes hit, mana cost and duration in turn, so the explosion hits for 30, costs 30 and
    /// lasts 1, while every other special here gets duration 0.
    /// </summary>
    static void BuildSpecials(GameObject player)
    {
        PlayerSkills skills = player.GetComponent<PlayerSkills>();
        GameObject fireball = Spell("MagicFireball", 0.5f);
        MagicFireball f = Add<MagicFireball>(fireball);
        f.core = Emitter("Core", fireball);
        f.smoke = Emitter("Smoke", fireball);
        f.sparks = Emitter("Sparks", fireball, "sparks");
        Magic(f, 20, 10, 0);

        MagicExplosion explosion = Add<MagicExplosion>(Spell("MagicExplosion", 1));
        Magic(explosion, 30, 30, 1);
        MagicBlueTornado tornado = Add<MagicBlueTornado>(Spell("MagicBlueTornado", 1.5f));
        tornado.sound = Sound("tornado");
        Magic(tornado, 15, 40, 0);
        GameObject boltsObject = Spell("MagicBolts", 3.5f);
        MagicBolts bolts = Add<MagicBolts>(boltsObject);
        bolts.sparks = Emitter("Sparks", boltsObject, "bolt");
        Magic(bolts, 25, 50, 0);
        GameObject implosionObject = Spell("MagicImplosion", 1.5f);
        MagicImplosion implosion = Add<MagicImplosion>(implosionObject);
        implosion.sparks = Emitter("Sparks", implosionObject, "implosion");
        Magic(implosion, 35, 60, 0);
        // The order here matches specialsManaRequired: the mana costs set above are 10, 30, 40, 50
        // and 60 in turn.
        skills.specials = new Magic[] { f, explosion, tornado, bolts, implosion };

        // The older spell components, cast by a caller of their Init.
        GameObject old = Spell("Fireball1", 0.5f);
        Fireball1 fireball1 = Add<Fireball1>(old);
        fireball1.core = Emitter("Core", old);
        fireball1.smoke = Emitter("Smoke", old);
        fireball1.sparks = Emitter("Sparks", old, "sparks");
        // Magic01 and Fireball1 stay active; Magic04, Magic05 and Magic05_old are made inactive
        // once their parts are built.
        Add<Magic01>(Spell("Magic01", 1)).magicDuration = 1;
        GameObject magic04 = Spell("Magic04", 1.5f);
        Magic04 m4 = Add<Magic04>(magic04);
        m4.magicFloor = Emitter("Floor", magic04);
        m4.magicSpawn = Emitter("Spawn", magic04);
        m4.magicImpact = Emitter("Impact", magic04);
        Inactive(magic04);
        GameObject magic05 = Spell("Magic05", 3.5f);
        Add<Magic05>(magic05).sparks = Emitter("Sparks", magic05, "bolt");
        Inactive(magic05);
        GameObject magic05old = Spell("Magic05_old", 1.5f);
        Magic05_old m5old = Add<Magic05_old>(magic05old);
        m5old.sparks = Emitter("Sparks", magic05old);
        m5old.totalBolts = 6;
        Inactive(magic05old);
    }

    /// <summary>
    /// A spell object has a trigger sphere of the given radius, a particle emitter, and a sound
    /// clip named after the spell itself.
    /// </summary>
    static GameObject Spell(string name, float radius)
    {
        GameObject spell = Obj(name);
        Sphere(spell, radius, true, 1);
        Add<ParticleEmitter>(spell);
        Add<AudioSource>(spell).clip = Sound(name);
        return spell;
    }

    /// <summary>
    /// A child particle emitter, with an audio source only when a sound name is given.
    /// </summary>
    static GameObject Emitter(string name, GameObject parent, string sound = null)
    {
        GameObject go = Obj(name, parent);
        Add<ParticleEmitter>(go);
        if (sound != null) Add<AudioSource>(go).clip = Sound(sound);
        return go;
    }

    /// <summary>
    /// Sets only the spell's starting hit, mana cost and duration.
    /// </summary>
    static void Magic(Magic magic, float hit, float manaCost, float duration)
    {
        magic.initialMagicHit = hit;
        magic.initialManaCost = manaCost;
        magic.initialMagicDuration = duration;
    }
}

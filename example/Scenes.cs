// The host's part of the game's scenes: each scene holds only the objects and inspector fields
// that the game's code looks up or reads, with blank placeholders for art and sound. Scene
// indices and names: 0 "menu_new", 1 "menu_end", 2 "loading", 3 "dungeon 1", 4 "multiplayer".
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A fresh engine with the scenes and prefabs registered, on the menu or the scene named.</summary>
    public static void Start(string prefsFile, int seed, bool online, string scene = null)
    {
        EngineHost.Reset();
        // A null prefsFile skips loading; Program passes PlayerPrefs.txt unless --prefs names
        // another file.
        if (prefsFile != null) PlayerPrefs.Load(prefsFile);
        // Seeding Unity's Random here means the same --seed gives the same sequence of Random
        // values.
        Random.InitState(seed);
        // Without --online the game sees NotReachable; with it, a local-network connection.
        Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        // Registration must come before LoadScene, which looks the scene up by index or name.
        Register();
        // A null scene loads index 0, menu_new; boxing the int to object lets an index and a name
        // share one argument.
        EngineHost.LoadScene(scene ?? (object)0);
        // One frame runs before Start returns, so the first command Program reads meets a scene
        // that has already had a frame.
        EngineHost.Frame();
    }

    public static void Register()
    {
        // Each scene is registered under both an index and a name, matching the list at the top of
        // the file, so either can be passed to LoadScene.
        EngineHost.RegisterScene(0, "menu_new", BuildMenu);
        EngineHost.RegisterScene(1, "menu_end", BuildMenuEnd);
        EngineHost.RegisterScene(2, "loading", BuildLoading);
        EngineHost.RegisterScene(3, "dungeon 1", BuildDungeon);
        EngineHost.RegisterScene(4, "multiplayer", BuildMultiplayer);
        RegisterPrefabs();
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so the position set next is relative to the parent; with no
        // parent, x, y and z are world coordinates.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The constraint keeps T a Component, so the untyped AddComponent result is cast to the type
    /// just added.
    /// </summary>
    static T Add<T>(GameObject go) where T : Component => (T)go.AddComponent(typeof(T));

    static GameObject Inactive(GameObject go)
    {
        // Returning the object lets a call wrap Obj inline, as the help and character panels below
        // do.
        go.SetActive(false);
        return go;
    }

    static UILabel Label(string name, GameObject parent, string text = "")
    {
        // The text defaults to an empty string rather than null.
        UILabel label = Add<UILabel>(Obj(name, parent));
        label.text = text;
        return label;
    }

    static AudioClip Sound(string name) => new AudioClip(name, 1);

    /// <summary>
    /// Every material made here gets its own 64 by 64 texture, so its mainTexture is not null.
    /// </summary>
    static Material Mat(string name) => new Material(name) { mainTexture = new Texture2D(64, 64) };

    static SphereCollider Sphere(GameObject go, float radius, bool trigger, float centerY = 0)
    {
        SphereCollider c = Add<SphereCollider>(go);
        c.radius = radius;
        c.isTrigger = trigger;
        // centerY moves the collider's centre along local Y only.
        c.center = new Vector3(0, centerY, 0);
        return c;
    }

    static MeshRenderer Mesh(GameObject go, Material material)
    {
        MeshRenderer r = Add<MeshRenderer>(go);
        r.sharedMaterial = material;
        return r;
    }

    static Animation Clips(GameObject go, params (string name, float length, WrapMode mode)[] clips)
    {
        Animation a = Add<Animation>(go);
        // Each tuple becomes a clip of the given length, stored under its name with its wrap mode.
        foreach (var (name, length, mode) in clips) AddClip(a, name, new AnimationClip(length), mode);
        return a;
    }

    static void AddClip(Animation a, string name, AnimationClip clip, WrapMode mode)
    {
        a.AddClip(clip, name);
        // a[name] finds the state that AddClip just created, so the clip must be added before its
        // wrap mode is set.
        a[name].wrapMode = mode;
    }

    // ---------------------------------------------------------------- menu_new

    static void BuildMenu()
    {
        // MenuFlag is a bare named object with no components; the end menu makes one too.
        Obj("MenuFlag");
        Add<ShareSheet>(Obj("Share"));
        GameObject menuObject = Obj("Menu");
        Menu menu = Add<Menu>(menuObject);
        Add<AudioSource>(menuObject).clip = Sound("menu music");
        menu.mySkin = new GUISkin();

        GameObject ui = Obj("UI");
        menu.splash = Obj("Splash", ui);
        menu.loadingUI = Obj("LoadingUI", ui);

        menu.panelMainMenu = Obj("PanelMainMenu", ui);
        menu.mainMenuGrid = Obj("MainMenuGrid", menu.panelMainMenu);
        Add<UIGrid>(menu.mainMenuGrid);
        GameObject survival = Obj("SurvivalButton", menu.mainMenuGrid);
        menu.survivalButton = Add<UIButtonState>(survival);
        // The locked panel and its label are children of the survival button, so they move and
        // hide with it.
        menu.survivalLockedPanel = Obj("SurvivalLocked", survival);
        menu.survivalLockedLabel = Label("SurvivalLockedLabel", menu.survivalLockedPanel);
        menu.tournamentButton = Obj("TournamentButton", menu.mainMenuGrid);
        menu.skillzButton = Obj("SkillzButton", menu.mainMenuGrid);
        menu.rateButton = Obj("RateButton", menu.mainMenuGrid);
        menu.shareButton = Obj("ShareButton", menu.mainMenuGrid);
        menu.starterButton = Obj("StarterButton", menu.mainMenuGrid);
        menu.facebookButton = Obj("FacebookButton", menu.mainMenuGrid);

        menu.panelSettings = Obj("PanelSettings", ui);
        menu.musicBtnTxt = Label("MusicLabel", menu.panelSettings);
        menu.sfxBtnTxt = Label("SoundLabel", menu.panelSettings);
        menu.notificationTxt = Label("NotificationsLabel", menu.panelSettings);
        menu.controlTxt = Label("ControlLabel", menu.panelSettings);
        menu.panelAbout = Obj("PanelAbout", ui);
        menu.panelHelp = Inactive(Obj("PanelHelp", ui));
        menu.panelSelectChar = Inactive(Obj("PanelSelectChar", ui));

        // The level buttons are found by name when the menu starts, so their panel is active.
        menu.panelSelectLevel = Obj("PanelSelectLevel", ui);
        // Names are "0" plus the 1-based number plus "level": i = 0 gives "01level" and i = 9
        // gives "010level".
        for (int i = 0; i < Globals.LEVELS_TOTAL; i++)
        {
            UIButtonState button = Add<UIButtonState>(Obj("0" + (i + 1) + "level", menu.panelSelectLevel));
            button.paramInt = i + 1;
            // Only the first level's button starts enabled; paramInt carries the 1-based level
            // number.
            button.isEnabled = i == 0;
        }
    }

    // ---------------------------------------------------------------- small scenes

    static void BuildLoading()
    {
        Add<LoadLevel>(Obj("LoadLevel"));
    }

    static void BuildMenuEnd()
    {
        Obj("MenuFlag");
        GameObject end = Obj("MenuEnd");
        Add<MenuEnd>(end).mySkin = new GUISkin();
        Add<AudioSource>(end).clip = Sound("end music");
    }

    static void BuildMultiplayer()
    {
        GameObject player = Obj("PlayerMP");
        Add<PlayerControllerMP>(player);
        // The weapon is a child of PlayerMP, so it follows the player's transform.
        Add<WeaponMP>(Obj("WeaponMP", player));
    }
}

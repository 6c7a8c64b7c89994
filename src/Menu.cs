/*
 * Runs the main menu scene. Start reads saved progress and settings from PlayerPrefs, hides
 * buttons the build flags exclude, resets the layout statics from the screen height and starts the
 * music. Button handlers either flip a setting and rewrite its label, or call ChangeState, which
 * shows and hides panels for the chosen MENU_STATE and may load a scene. The mode coroutines check
 * the saved totalStars, set the game mode in both Globals and Constants, show the loading UI and
 * load a scene after a short wait. PlayerPrefs is the shared store, and keys such as MainScene and
 * NextLevel are written here before a scene load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Yoonity;

[System.SerializableAttribute]
public class Menu: MonoBehaviour
{
	/// <summary>
	/// Set true just before a scene load is requested, by LoadLevel and by the LEVEL_SELECT branch
	/// of ChangeState; Start resets it to false.
	/// </summary>
	public bool loading;
	public GameObject loadingText;


	/// <summary>
	/// Current menu screen; only Start and ChangeState assign it.
	/// </summary>
	public MENU_STATE state;
	
	/// <summary>
	/// Read from the "totalStars" pref in Start; UpdateButtons compares it with survivalReqStars to
	/// show or hide the survival lock panel.
	/// </summary>
	public int totalStars;

	public GameObject mainMenuGrid;

	public GameObject playButton;
	public GameObject rateButton;
	public GameObject shareButton;
	public GameObject starterButton;

	/// <summary>
	/// The initializers here are overwritten in Start, which also recomputes the values that depend
	/// on screen height.
	/// </summary>
	public static int MENU_MAIN_LEFT = 6;
	/// <summary>
	/// Has no initializer; Start sets it to 50 pixels above the bottom of the screen.
	/// </summary>
	public static int MENU_MAIN_TOP;
	public static int MENU_TOP = 70;
	public static int MENU_BACK_TOP = 250;
	public static int MENU_SPACE = 40;
	public static int MENU_BTN_SIZE = 151;
	public static int MENU_BTN_SIZE_SMALL = 100;
	public static int menuPos = MENU_TOP;
	public static int menuPosLeft = MENU_TOP;


	
	/// <summary>
	/// Both this initializer and Start take the value from Constants, so a value set in the
	/// Inspector is replaced when Start runs.
	/// </summary>
	public int survivalReqStars = Constants.SurvivalReqStars;
	public GameObject survivalLockedPanel;
	public UILabel survivalLockedLabel;
	
	public GameObject tournamentButton;
	/// <summary>
	/// Star threshold checked by Tournament and CashTournament; unlike survivalReqStars, Start does
	/// not reset it.
	/// </summary>
	public int tournamentReqStars = 6;
	public GameObject tournamentLockedPanel;
	public UILabel tournamentLockedLabel;
	public UIButton DailyQuestButton;

	public GameObject skillzButton;
	public GameObject facebookButton;


	
	
	/// <summary>
	/// SelectFemale goes on only when this equals 1.
	/// </summary>
	public int femaleUnlocked;
	
	public GUISkin mySkin;
	public GUISkin mySkinDisabled;
	public GUISkin mySkinBack;
	public GUISkin mySkinOpenFeint;
	
	
	public int score;
	public int gold;

	public GameObject unlockText;

	
	public GameObject warrior;
	public GameObject female;

	public float soundStartTime;
	
	
	public GameObject splash;
	public GameObject help;
	
	/// <summary>
	/// One entry per level, filled in Start from prefs keyed by LEVELS_PREF_NAME plus the
	/// zero-based level index.
	/// </summary>
	public bool[] levelsUnlocked;
	
	public GameObject panelSelectChar;
	public GameObject panelMainMenu;
	public GameObject panelSelectLevel;
	public GameObject panelSettings;
	public GameObject panelAbout;
	public GameObject panelHelp;

	public UILabel musicBtnTxt;
	public UILabel sfxBtnTxt;
	public UILabel controlTxt;
	public UILabel notificationTxt;
	public UILabel info;
	public UILabel femaleBtnTxt;

	public UIButtonState survivalButton;


	
	public GameObject playPhone;

	/// <summary>
	/// Start sets this to 100 on screens 320 pixels high or less and to 200 otherwise.
	/// </summary>
	public int MENU_CHAR_SELECT_OFFSETX = 100;

	public string FACEBOOK_POST_TEXT = "is slashing enemies in Deadly Dungeon for iPhone and iPod Touch!";
	
	public GameObject loadingUI;
	public GameObject loadingBackground;
	public GameObject loadingTextLabel;
	public UILabel debugLabel;		


	public void OfferWall()
	{
		Debug.Log("ShowOfferWall");
	}

	public void MoreGames()
	{
		if(DebugU.enabled)
			Debug.Log("IMPLEMENT ADS");
	}
	
	/// <summary>
	/// Adds the amount to gold, saves it under "gold" and shows a popup with the amount appended to
	/// a fixed message.
	/// </summary>
	public void FreeGoldReceived(int amount)
	{
		gold += amount;
		PlayerPrefs.SetInt("gold", gold);
		UpdateInfo();

		PopUpManager.GetInstance().Show("", Constants.TAPJOY_RECEIVEDPOINTS + amount);

	}

	
	// Use this for initialization
	public void Start()
	{
		survivalReqStars = Constants.SurvivalReqStars;

		// Hides the loading overlay that Continue and the mode coroutines show.
		Globals.ShowLoading(loadingUI, false);

		// In these builds the rate and starter buttons are destroyed outright.
		if(Constants.OI_VERSION || Constants.IAP_VERSION == Constants.IAP_VERSIONS.AMAZON)
		{
			Destroy(rateButton);
			Destroy(starterButton);
		}
		
		rateButton.SetActive(Constants.USE_RATE);
		
		if(!Constants.USE_SHAREAPP)
			shareButton.SetActive(false);
	
		
		// Flips the stored flag on every menu start: a stored 1 becomes 0 and any other value
		// becomes 1, so visits alternate 1, 0, 1.
		int interstitialChartBoost = PlayerPrefs.GetInt("interstitialChartBoost", 0);
		if(interstitialChartBoost == 1)
			interstitialChartBoost = 0; //do not show
		else
			interstitialChartBoost = 1; //show
		PlayerPrefs.SetInt("interstitialChartBoost", interstitialChartBoost);
		


    	// Static fields keep their values across scene loads, so the layout values are reset on
    	// each start of the menu.
    	MENU_MAIN_TOP = Screen.height - 50;
		MENU_MAIN_LEFT = 6;
		MENU_TOP = 70;
		// For example, a height of 320 gives 250 and a height of 720 gives 500.
		MENU_BACK_TOP = Screen.height <= 320 ? 250:500;
		MENU_SPACE = 40;
		MENU_BTN_SIZE = 151;
		MENU_BTN_SIZE_SMALL = 100;
		menuPos = MENU_TOP;
		menuPosLeft = MENU_TOP;
		MENU_CHAR_SELECT_OFFSETX = Screen.height <= 320 ? 100 : 200;

		
		loading = false;
		
		
		// Hands this object's AudioSource to Globals before the saved sfx setting is applied to
		// it.
		Globals.SetAudioSource(GetComponent(typeof(AudioSource)) as AudioSource);
		Globals.SetSfx(Globals.sfxOn);
		
		PlayerPrefs.SetInt("female_unlocked",0);
		
		
		state=MENU_STATE.MAIN;
		panelAbout.SetActive(false);
		panelSettings.SetActive(false);

		femaleUnlocked = PlayerPrefs.GetInt("female_unlocked",0);
		score = PlayerPrefs.GetInt("score",0);
		gold = PlayerPrefs.GetInt("gold",0);
		UpdateInfo();
		// GetInt with no default returns 0 when the key has never been saved.
		totalStars = PlayerPrefs.GetInt("totalStars");
		UpdateButtons();
		
		// WaitForSeconds in the coroutines here runs on scaled time, so a time scale of 0 left by
		// another scene would stall them.
		Time.timeScale = 1.0f;
		
		// StartMusic waits until this time, 0.2 seconds from now, unless the LoadMenu pref is set.
		soundStartTime = Time.time + 0.2f;
		StartCoroutine(StartMusic());
		
		
		levelsUnlocked= new bool[ Globals.LEVELS_TOTAL ];

		for(int i = 0; i < Globals.LEVELS_TOTAL; i++)
		{
			levelsUnlocked[i] = PlayerPrefs.GetInt(Globals.LEVELS_PREF_NAME + i, 0)!=0;

		
			if(levelsUnlocked[i])
			{
				// The name is "0", the one-based level number and "level": index 0 gives "01level"
				// and index 9 gives "010level".
				string buttonName = ("0" + (i+1)) + "level";
				GameObject btn = GameObject.Find(buttonName);
				if(btn != null)
				{
					// GetComponentInChildren also searches the button object itself.
					UIButtonState btnState = (UIButtonState)btn.GetComponentInChildren( typeof( UIButtonState ) );
					btnState.SetEnable(true);
				}
			}
		}
		Globals.paused = false;
		Globals.lost = false;
		
		
		// With cheats on, the star check is skipped.
		if(!Constants.CHEATS_ON && PlayerPrefs.GetInt("totalStars") < survivalReqStars)
		{
			survivalButton.SetEnable(false);
		}


		if(musicBtnTxt != null)
			musicBtnTxt.text = Localization.Get("STR_MUSIC") + " " + Localization.Get(Globals.musicOn==false ? "STR_OFF":"STR_ON");
		sfxBtnTxt.text = Localization.Get("STR_SOUND") + " " + Localization.Get(Globals.sfxOn==false ? "STR_OFF":"STR_ON");
		// Notifications default to on (1), and any other stored value shows STR_OFF.
		notificationTxt.text = Localization.Get("STR_NOTIFICATIONS") + " " + Localization.Get(PlayerPrefs.GetInt("NOTIFICATIONS_ON", 1) != 1 ? "STR_OFF":"STR_ON");
		// This label is inverted: a stored 1, which is also the default, shows STR_OFF, and any
		// other value shows STR_ON.
		controlTxt.text = Localization.Get("STR_CONTROL") + " " + Localization.Get(PlayerPrefs.GetInt("CenterOnPress", 1) != 1 ? "STR_ON":"STR_OFF");


		StartCoroutine(FacebookPost());

	}
	
	public void UpdateInfo()
	{
	}
	
	/// <summary>
	/// After two seconds, sets the post_facebook pref to 1 if it is 0; OnApplicationQuit sets it
	/// back to 0.
	/// </summary>
	public IEnumerator FacebookPost()
	{
		yield return new WaitForSeconds(2.0f);

		if(PlayerPrefs.GetInt("post_facebook", 0) == 0)
		{
			PlayerPrefs.SetInt("post_facebook", 1);
		}
	}
	
	public void OnApplicationQuit()
	{
		PlayerPrefs.SetInt("post_facebook", 0);
	}

	/// <summary>
	/// Unless LoadMenu is nonzero, yields one frame at a time until soundStartTime; it then clears
	/// LoadMenu and applies the music setting.
	/// </summary>
	public IEnumerator StartMusic()
	{
		if (PlayerPrefs.GetInt("LoadMenu", 0) == 0)
			while (Time.time < soundStartTime) yield return 0;
		
		PlayerPrefs.SetInt("LoadMenu",0);
		
		Globals.SetMusic(Globals.musicOn);
	}
	
	
	/// <summary>
	/// Does nothing for a disabled button; otherwise paramInt 2, for example, gives main scene 3
	/// and next level 5.
	/// </summary>
	public void LoadLevel(GameObject obj)
	{
		
		UIButtonState btnState = (UIButtonState)obj.GetComponent( typeof( UIButtonState ) );
		
		if(btnState.isEnabled)
			LoadLevel(3, 3 + btnState.paramInt);
	}
	
	
	/// <summary>
	/// Saves MainScene and NextLevel to prefs, then loads the scene at build index 2.
	/// </summary>
	public void LoadLevel(int mainScene, int nextLevel)
	{
		loading = true;
		PlayerPrefs.SetInt("MainScene", mainScene);
		PlayerPrefs.SetInt("NextLevel", nextLevel);

		Application.LoadLevel(2);
	}
	
	public void OnGUI()
	{
		GUI.skin = mySkin;
	}
	
	public void SelectMale()
	{
		// The chosen character is stored as 1 here and as 2 in SelectFemale.
		PlayerPrefs.SetInt("character", 1);
		ChangeState(MENU_STATE.LEVEL_SELECT);
	}
	
	public void SelectFemale()
	{
		if(femaleUnlocked == 1)
		{
			PlayerPrefs.SetInt("character", 2);
			ChangeState(MENU_STATE.LEVEL_SELECT);
		}
	}
	
	/// <summary>
	/// Toggles music through Globals, then copies the label texts that Globals keeps.
	/// </summary>
	public void SetMusic()
	{
		Globals.SetMusic(!Globals.musicOn);
		musicBtnTxt.text = Globals.musicBtnTxt;
		if(musicBtnTxt != null)
			sfxBtnTxt.text = Globals.sfxBtnTxt;
	}
	
	public void SetSFX()
	{
		Globals.SetSfx(!Globals.sfxOn);
		sfxBtnTxt.text = Globals.sfxBtnTxt;
		if(musicBtnTxt != null)
			musicBtnTxt.text = Globals.musicBtnTxt;
	}
	
	public void SetNotifications()
	{
		// A stored 1 becomes 0 and any other value becomes 1, so with the default of 1 the first
		// press turns notifications off.
		var notificationsOn = PlayerPrefs.GetInt("NOTIFICATIONS_ON", 1) == 1 ? 0 : 1;
		PlayerPrefs.SetInt("NOTIFICATIONS_ON", notificationsOn);
		notificationTxt.text = Localization.Get("STR_NOTIFICATIONS") + " " + Localization.Get(notificationsOn != 1 ? "STR_OFF":"STR_ON");
	}
	
	public void SetControl()
	{
		// Same flip as notifications, but the label is inverted, so a new value of 0 shows STR_ON.
		var controlType = PlayerPrefs.GetInt("CenterOnPress", 1) == 1 ? 0 : 1;
		PlayerPrefs.SetInt("CenterOnPress", controlType);
		controlTxt.text = Localization.Get("STR_CONTROL") + " " + Localization.Get(controlType!=1 ? "STR_ON":"STR_OFF");
	}
	
	public void BackToMain()
	{
		// Writes the pref changes made in the settings panel to disk before returning to the main
		// screen.
		PlayerPrefs.Save();
		ChangeState(MENU_STATE.MAIN);
	}
	
	public void Quit()
	{
		Debug.Log("Quit");
		
		// When a "StartApp" object exists, the device reports a network and PERIODIC_ADS is on,
		// quitting is passed to that object by message; otherwise the app quits at once.
		GameObject startApp = GameObject.Find("StartApp");
		
		bool connectionAvailable = ( Application.internetReachability != NetworkReachability.NotReachable);

		
		if(startApp!=null && connectionAvailable && Constants.PERIODIC_ADS)
		{
			startApp.SendMessage("StartAppQuit");
		}else{
			Application.Quit();
		}
	}
	
	public void RateApp()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.calvonia.deadlyd");
	}
	
	/// <summary>
	/// Shows the loading UI, sets dungeon mode in both Globals and Constants, waits 0.6 seconds,
	/// then loads "dungeon 1"; the mode coroutines below follow the same steps.
	/// </summary>
	public IEnumerator Continue()
	{
		Globals.ShowLoading(loadingUI, true);
		Globals.gameMode = GAME_MODE.DUNGEON;
		Constants.gameMode = Constants.GAME_MODE.DUNGEON;
		yield return new WaitForSeconds(0.6f);
		
		Application.LoadLevel("dungeon 1");
	}
	
	public IEnumerator Survival()
	{
		// Ends without doing anything when the saved stars are below survivalReqStars and cheats
		// are off.
		if(!Constants.CHEATS_ON && PlayerPrefs.GetInt("totalStars") < survivalReqStars)
			yield break;

		Globals.ShowLoading(loadingUI, true);
		Globals.gameMode = GAME_MODE.SURVIVAL;
		Constants.gameMode = Constants.GAME_MODE.SURVIVAL;
		yield return new WaitForSeconds(0.6f);
		
		Application.LoadLevel("dungeon 1");
	}

	
	public IEnumerator Tournament()
	{
		// With the default of 6, a player with 5 saved stars gets no response unless cheats are
		// on.
		if(PlayerPrefs.GetInt("totalStars") < tournamentReqStars && !Constants.CHEATS_ON)
			yield break;


		Globals.ShowLoading(loadingUI, true);
		Globals.gameMode = GAME_MODE.TOURNAMENT;
		Constants.gameMode = Constants.GAME_MODE.TOURNAMENT;
		yield return new WaitForSeconds(0.6f);
		
		
		Application.LoadLevel("dungeon 1");
	}
	
	public IEnumerator CashTournament()
	{
		// Uses the same star threshold as Tournament.
		if(PlayerPrefs.GetInt("totalStars") < tournamentReqStars && !Constants.CHEATS_ON)
			yield break;

		Globals.ShowLoading(loadingUI, true);
		Globals.gameMode = GAME_MODE.CASH_TOURNAMENT;
		Constants.gameMode = Constants.GAME_MODE.CASH_TOURNAMENT;
		yield return new WaitForSeconds(0.6f);
		
		Application.LoadLevel("dungeon 1");

	}
	
	/// <summary>
	/// Checks only device reachability; when it reports a network, the "multiplayer" scene loads,
	/// and otherwise a no-internet popup appears.
	/// </summary>
	public IEnumerator Multiplayer()
	{
		// only for online mode
		bool connectionAvailable = (Application.internetReachability != NetworkReachability.NotReachable);
		
		if(connectionAvailable)
		{
			Globals.ShowLoading(loadingUI, true);
			Globals.gameMode = GAME_MODE.MULTIPLAYER;
			Constants.gameMode = Constants.GAME_MODE.MULTIPLAYER;
			yield return new WaitForSeconds(0.6f);
			
			Application.LoadLevel("multiplayer");
		}
		else
		{
			Debug.LogError("Connection not available.");
			PopUpManager.GetInstance().Show(Localization.Get("STR_NO_INTERNET_TITLE"), Localization.Get("STR_NO_INTERNET"));
		}
	}
	
	public void SessionMButton()
	{
	}
	
	/// <summary>
	/// Runs from Start and on every return to MAIN. The lock label uses the singular string only
	/// when exactly one star is missing, so 5 required with 4 saved gives diff 1 and
	/// STR_LOCKED_STAR_SHORT.
	/// </summary>
	public void UpdateButtons()
	{		
		if(Constants.OI_VERSION)
		{
			facebookButton.SetActive(false);
		}


		if(totalStars >= survivalReqStars)
			survivalLockedPanel.SetActive(false);
		else
		{
			var diff = survivalReqStars - totalStars;
			survivalLockedLabel.text = string.Format(Localization.Get(diff != 1 ? "STR_LOCKED_STARS_SHORT" : "STR_LOCKED_STAR_SHORT"), diff);
			survivalLockedPanel.SetActive(true);
		}

		
		// These two buttons are hidden on every call, before the grid is repositioned, so the grid
		// lays out the final set of buttons.
		tournamentButton.SetActive(false);
		skillzButton.SetActive(false);
		
		//refresh menu grid
		mainMenuGrid.SendMessage("Reposition");
		
	}
	
	public void ChooseLevel()
	{
		ChangeState(MENU_STATE.CHAR_SELECT);
	}
	
	public void Settings()
	{
		ChangeState(MENU_STATE.SETTINGS);
	}
	
	/// <summary>
	/// Shows the current challenge only when CheckProgress returns false.
	/// </summary>
	public void CheckChallenge()
	{
		if(!ChallengeManager.instance.CheckProgress())
			ChallengeManager.instance.ShowCurrent();
	}

	public void Help()
	{
		ChangeState(MENU_STATE.HELP);
	}
	
	public void Facebook()
	{
		
		// With cheats on, this button adds 10000 gold and 100 gems instead of opening the page.
		if(Constants.CHEATS_ON)
		{
			Profile.AddGold(10000);
			Profile.AddGem(100);
		}
		else
		{
			Application.OpenURL("http://www.facebook.com/example-game");
		}
	}
	
	public void About()
	{

		// The duration is a fixed one second, cast to long for the event call.
		float ACTION_DURATION = 1.0f; // how long the action took in seconds
		EasyAnalytics.Instance.sendEventWith("MainMenu", "AboutButton",null,(long)ACTION_DURATION,true);

		ChangeState(MENU_STATE.ABOUT);
	}
	
	public void Share()
	{
		GameObject.Find("Share").SendMessage("ShowShare");
	}
	
	/// <summary>
	/// MAIN hides every other panel and shows the splash and main menu. SETTINGS and ABOUT only
	/// activate their own panel on top of the current one, so a later change to MAIN is what hides
	/// them.
	/// </summary>
	public void ChangeState(MENU_STATE newState)
	{
		state = newState;
		switch(newState)
		{
		case MENU_STATE.MAIN:

			panelAbout.SetActive(false);
			panelSettings.SetActive(false);
			panelHelp.SetActive(false);
			panelSelectChar.SetActive(false);
			panelSelectLevel.SetActive(false);
			splash.SetActive(true);
			panelMainMenu.SetActive(true);
			UpdateButtons();
			break;
		case MENU_STATE.LEVEL_SELECT:
		{
			// When NewGame is 0, the default, level selection is skipped: a missing MainScene is
			// set to 3 with NextLevel 4, and "dungeon 1" loads at once.
			int newGame = PlayerPrefs.GetInt("NewGame", 0);
			if(newGame == 0)
			{
				loading = true;

				if(PlayerPrefs.GetInt("MainScene", 0) == 0)
				{
					PlayerPrefs.SetInt("MainScene", 3);
					PlayerPrefs.SetInt("NextLevel", 4);
				}
			
				Application.LoadLevel("dungeon 1");
			}else{
				panelSelectChar.SetActive(false);
				panelSelectLevel.SetActive(true);
			}
			break;
		}
		case MENU_STATE.CHAR_SELECT:
			panelMainMenu.SetActive(false);
			splash.SetActive(false);
			panelSelectChar.SetActive(true);
			break;
			
		case MENU_STATE.SETTINGS:
			panelSettings.SetActive(true);
			break;
			
		case MENU_STATE.HELP:
			panelMainMenu.SetActive(false);
			splash.SetActive(false);
			panelHelp.SetActive(true);
			break;
		case MENU_STATE.ABOUT:
			panelAbout.SetActive(true);
			break;
		}
	}
	
	
	public void Main()
	{
	}
}

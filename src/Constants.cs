using UnityEngine;

/// <summary>
/// Build settings and tuning values shared by the scenes. The switches that turn paths off in a
/// shipped build (cheats, ads, ragdolls, the debug label) stay off.
/// </summary>
public class Constants
{
	public enum GAME_MODE
	{
		DUNGEON,
		SURVIVAL,
		TOURNAMENT,
		CASH_TOURNAMENT,
		MULTIPLAYER
	}

	public enum IAP_VERSIONS
	{
		GOOGLE,
		AMAZON
	}

	public static GAME_MODE gameMode = GAME_MODE.DUNGEON;
	public static IAP_VERSIONS IAP_VERSION = IAP_VERSIONS.GOOGLE;

	public static bool OI_VERSION = false;
	public static bool USE_RATE = true;
	public static bool USE_SHAREAPP = true;
	public static bool CHEATS_ON = false;
	public static bool PERIODIC_ADS = false;
	public static bool DEBUG = false;
	public static bool useRag = false;
	public static bool tutorialItemEquiped = false;

	public static int SurvivalReqStars = 3;
	public static int MAX_ENEMIES_ON_SCREEN = 12;
	// 12 dungeons in each of 3 worlds, up to 3 stars each: 108 stars in all.
	public static int MAX_LEVELS = 12;
	public static int MAX_STARS = 3;
	public static int MAX_WORLDS = 3;
	public static int OI_VERSION_AQUIRED_GOLD_MULTIPLIER = 2;
	public static int OI_VERSION_AQUIRED_GEM_MULTIPLIER = 2;
	public static int[] IAP_GOLD_PACK_VALUE = new int[] { 1000, 3000, 10000 };

	public static float TEXT_OVERLAY_DEFAULT_DURATION = 2f;
	// Width over height of a 4:3 screen; narrower screens move the follow camera back.
	public static float ASPECT_RATIO_3_4 = 4f / 3f;
	public static float HIT_FLASH_DURATION = 0.1f;

	public static string TAPJOY_RECEIVEDPOINTS = "Free gold received: ";
	public static string IAP_GOLD_PACK1 = "gold_pack_1";
	public static string IAP_GOLD_PACK2 = "gold_pack_2";
	public static string IAP_GOLD_PACK3 = "gold_pack_3";
	public static string FIRST_GAME_KEY = "FirstGame";
	public static string TUTORIAL_KEY = "Tutorial";
}

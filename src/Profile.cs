using UnityEngine;

/// <summary>
/// The player's purse and equipment. Gold, gems and stat points live in the prefs "gold", "gem"
/// and "statPoints", the same ones Globals and Menu read and write.
/// </summary>
public class Profile
{
	public static string PLAYERPREF_WEAPON = "Current Weapon";
	public static string PLAYERPREF_ARMOR = "Current Armor";

	public static int currentWeapon;
	public static int currentArmor;

	static int reportedGold;

	public static int gold
	{
		get { return PlayerPrefs.GetInt("gold", 0); }
		set { PlayerPrefs.SetInt("gold", value); }
	}

	public static int gem
	{
		get { return PlayerPrefs.GetInt("gem", 0); }
		set { PlayerPrefs.SetInt("gem", value); }
	}

	public static int statPoints
	{
		get { return PlayerPrefs.GetInt("statPoints", 0); }
		set { PlayerPrefs.SetInt("statPoints", value); }
	}

	public static void SaveGold()
	{
		PlayerPrefs.Save();
	}

	public static void AddGold(int x, bool inGame = false)
	{
		gold += x;
	}

	public static void AddGem(int x, bool inGame = false)
	{
		gem += x;
	}

	/// <summary>
	/// Takes the cost in gems when the player has enough; otherwise nothing changes.
	/// </summary>
	public static bool Charge(ItemCost cost)
	{
		if (gem < cost.cost)
			return false;
		gem -= cost.cost;
		Globals.m_instance.UpdateGoldUI();
		PlayerPrefs.Save();
		return true;
	}

	/// <summary>
	/// Reports the gold gained since the last report to the Play Games events, as bought or as
	/// earned.
	/// </summary>
	public static void PlayEventsInventory(bool purchased)
	{
		int gained = gold - reportedGold;
		if (gained > 0)
			PlayEvents.IncrementEvent(purchased ? "GOLD_PURCHASED_EVENT_ID" : "GOLD_EARNED_EVENT_ID", gained);
		reportedGold = gold;
	}
}

using UnityEngine;

/// <summary>
/// Running totals behind the achievements, one pref per key.
/// </summary>
public class AchievementsManager
{
	public static AchievementsManager instance = new AchievementsManager();

	/// <summary>
	/// Adds value to the key's total, or sets it when replace is true; save writes the prefs now.
	/// </summary>
	public void AddToKey(string key, int value, bool replace, bool save)
	{
		PlayerPrefs.SetInt(key, replace ? value : PlayerPrefs.GetInt(key, 0) + value);
		if (save)
			PlayerPrefs.Save();
	}
}

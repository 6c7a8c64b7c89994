using UnityEngine;

/// <summary>
/// The player's stats (health, mana, defense, strength, magic), one entry each, set in the
/// inspector. A value is kept between 0 and its maximum.
/// </summary>
[System.Serializable]
public class StatController : MonoBehaviour
{
	[System.Serializable]
	public class StatEntry
	{
		public StatType type;
		public float CurrentValue;
		public float CurrentMaxValue;
	}

	public StatEntry[] stats;

	public StatEntry GetStatEntry(StatType type)
	{
		for (int i = 0; i < stats.Length; i++)
			if (stats[i].type == type)
				return stats[i];
		return null;
	}

	public void AddStatValue(StatEntry entry, float amount)
	{
		entry.CurrentValue = Mathf.Clamp(entry.CurrentValue + amount, 0, entry.CurrentMaxValue);
	}

	public float GetStatMaxValue(StatType type)
	{
		return GetStatEntry(type).CurrentMaxValue;
	}

	public float GetStatValue(StatType type)
	{
		return GetStatEntry(type).CurrentValue;
	}
}

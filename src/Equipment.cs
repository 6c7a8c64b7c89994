using System.Collections;
using UnityEngine;

/// <summary>
/// A piece of the player's equipment, a weapon or an armour: the stat it raises for each level of
/// the item, and for an armour the flash of its material when the player is hit.
/// </summary>
[System.Serializable]
public class Equipment : MonoBehaviour
{
	public Renderer flashRenderer;
	public Material mainMat;
	public Material hitMat;
	public StatType statType;
	public float statPerLevel;

	public IEnumerator HitFlash()
	{
		if (flashRenderer == null)
			yield break;
		flashRenderer.material = hitMat;
		yield return new WaitForSeconds(Constants.HIT_FLASH_DURATION);
		flashRenderer.material = mainMat;
	}

	public void ActivateStatMods(int level)
	{
		ChangeStat(statPerLevel * level);
	}

	public void DeactivateStatMods(int level)
	{
		ChangeStat(-statPerLevel * level);
	}

	void ChangeStat(float amount)
	{
		StatController stats = (StatController)transform.root.GetComponent(typeof(StatController));
		StatController.StatEntry entry = stats.GetStatEntry(statType);
		entry.CurrentMaxValue += amount;
		stats.AddStatValue(entry, amount);
	}
}

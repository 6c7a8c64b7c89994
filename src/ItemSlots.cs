using UnityEngine;

/// <summary>
/// The HUD's equipped item slots; the object stays active and shows or hides its slots.
/// </summary>
[System.Serializable]
public class ItemSlots : MonoBehaviour
{
	public GameObject slots;

	public void ShowSlots(bool show)
	{
		slots.SetActive(show);
	}
}

using UnityEngine;

/// <summary>
/// A special's button on the HUD: pressed while enabled, it casts its special on the player.
/// </summary>
[System.Serializable]
public class SpecialButton : MonoBehaviour
{
	public int special;
	public bool locked;
	public bool isEnabled;

	public void Unlock()
	{
		locked = false;
	}

	public void Enable(bool enable)
	{
		isEnabled = enable && !locked;
	}

	public void OnClick()
	{
		if (isEnabled)
			Globals.thePlayer.SendMessage("CastSpecial", special);
	}
}

using UnityEngine;

/// <summary>
/// Shows each tutorial step's text once, on the overlay; the last step shown is kept in the
/// TUTORIAL_KEY pref.
/// </summary>
[System.Serializable]
public class Tutorial : MonoBehaviour
{
	public string[] steps = new string[]
	{
		"",
		"Move with the stick and press attack to swing your sword.",
		"",
		"Hold the shield button to block the enemy's blows.",
	};

	public void ShowTutorial(int step)
	{
		if (step <= PlayerPrefs.GetInt(Constants.TUTORIAL_KEY, 0) || step >= steps.Length)
			return;
		PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, step);
		Globals.ShowOverlayText(steps[step]);
	}
}

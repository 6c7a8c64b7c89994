using UnityEngine;

/// <summary>
/// One challenge at a time, each a number of kills of a kind (1 any enemy, 2 a boss). The current
/// challenge and its count live in the prefs "Challenge" and "ChallengeCount".
/// </summary>
public class ChallengeManager
{
	public static ChallengeManager instance = new ChallengeManager();

	public int[] kinds = new int[] { 1, 2, 1, 2, 1 };
	public int[] targets = new int[] { 20, 1, 100, 3, 500 };

	public int Current
	{
		get { return PlayerPrefs.GetInt("Challenge", 0); }
	}

	public void AddCount(int amount, int kind)
	{
		if (Current < kinds.Length && kinds[Current] == kind)
			PlayerPrefs.SetInt("ChallengeCount", PlayerPrefs.GetInt("ChallengeCount", 0) + amount);
	}

	/// <summary>
	/// Completes the current challenge when its count is reached, and moves on to the next.
	/// </summary>
	public bool CheckProgress()
	{
		if (Current >= kinds.Length || PlayerPrefs.GetInt("ChallengeCount", 0) < targets[Current])
			return false;
		PopUpManager.GetInstance().Show("Challenge complete", Describe(Current));
		PlayerPrefs.SetInt("Challenge", Current + 1);
		PlayerPrefs.SetInt("ChallengeCount", 0);
		PlayerPrefs.Save();
		return true;
	}

	public void ShowCurrent()
	{
		if (Current >= kinds.Length)
			PopUpManager.GetInstance().Show("Challenges", "Every challenge is complete");
		else
			PopUpManager.GetInstance().Show("Challenge", Describe(Current) + ": " + PlayerPrefs.GetInt("ChallengeCount", 0) + "/" + targets[Current]);
	}

	string Describe(int challenge)
	{
		return "Kill " + targets[challenge] + (kinds[challenge] == 2 ? " bosses" : " enemies");
	}
}

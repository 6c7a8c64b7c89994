using UnityEngine;

/// <summary>
/// The screen at a level's end: victory with its stars, or defeat, each with its music. Its
/// buttons send NextLevel and MainMenu to Globals.
/// </summary>
[System.Serializable]
public class EndLevelScreen : MonoBehaviour
{
	public GameObject victoryPanel;
	public GameObject defeatPanel;
	public GameObject[] stars;
	public UILabel killsLabel;
	public UILabel goldLabel;

	public void ShowVictory(int levelStars)
	{
		victoryPanel.SetActive(true);
		defeatPanel.SetActive(false);
		for (int i = 0; i < stars.Length; i++)
			stars[i].SetActive(i < levelStars);
		ShowTotals();
		Globals.ChangeMusic(MUSIC_TYPE.VICTORY);
	}

	public void ShowDefeat()
	{
		victoryPanel.SetActive(false);
		defeatPanel.SetActive(true);
		ShowTotals();
		Globals.ChangeMusic(MUSIC_TYPE.DEFEAT);
	}

	void ShowTotals()
	{
		killsLabel.text = Globals.levelKills.ToString();
		goldLabel.text = Globals.levelGold.ToString();
	}
}

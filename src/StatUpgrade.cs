using UnityEngine;

/// <summary>
/// The warrior's upgrade screen: shows the unspent stat points; IsEndLevel marks that it was
/// opened at a level's end.
/// </summary>
[System.Serializable]
public class StatUpgrade : MonoBehaviour
{
	public UILabel pointsLabel;
	public bool endLevel;

	public void OnEnable()
	{
		endLevel = false;
		pointsLabel.text = Profile.statPoints.ToString();
	}

	public void IsEndLevel()
	{
		endLevel = true;
	}
}

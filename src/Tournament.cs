using UnityEngine;

/// <summary>
/// The tournament and cash tournament modes, on the object "Tournament": they run the survival
/// arena offline.
/// </summary>
[System.Serializable]
public class Tournament : MonoBehaviour
{
	public void Init()
	{
		GameObject.Find("Survival").SendMessage("PrepareSurvival");
	}
}

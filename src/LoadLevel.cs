/*
 * Whenever a scene finishes loading, loads another: scene 0 if the LoadMenu preference is 1,
 * otherwise the index stored under MainScene.
 */
using System;
using UnityEngine;


[Serializable]
public class LoadLevel : MonoBehaviour
{
	public virtual void OnLevelWasLoaded(int level)
	{
		if (PlayerPrefs.GetInt("LoadMenu", 0) == 1)
		{
			Application.LoadLevel(0);
		}
		else
		{
			Application.LoadLevel(PlayerPrefs.GetInt("MainScene"));
		}
	}

	public LoadLevel()
	{
	}
}

/*
 * Registers its own object as Globals.portal when the scene starts.
 */
using System;
using UnityEngine;


[Serializable]
public class LevelInfo : MonoBehaviour
{
	public int totalChests;

	public virtual void Start()
	{
		Globals.portal = base.gameObject;
	}
}

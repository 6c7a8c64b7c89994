/*
 * Holds an itemsNeeded count, 20 by default and set per object; Awake does nothing.
 */
using System;
using UnityEngine;


[Serializable]
public class LevelStatus : MonoBehaviour
{
	public int itemsNeeded;

	public LevelStatus()
	{
		this.itemsNeeded = 20;
	}

	public virtual void Awake()
	{
	}
}

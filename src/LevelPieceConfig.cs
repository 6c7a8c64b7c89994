/*
 * Defines a component with no fields, callbacks or behaviour of its own.
 */
using System;
using UnityEngine;


[Serializable]
public class LevelPieceConfig : MonoBehaviour
{
	public LevelPieceConfig()
	{
	}
}

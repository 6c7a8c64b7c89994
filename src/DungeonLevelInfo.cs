using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current dungeon's enemy prefabs, one group per enemy type of the rooms' spawn points.
/// DungeonManager fills it and Globals.PreloadEnemies pools from it.
/// </summary>
public class DungeonLevelInfo
{
	public static List<GameObject[]> enemiesPrefabs = new List<GameObject[]>();
}

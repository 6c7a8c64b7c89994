using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The dungeon mode's own part, on the object "Dungeon": reads the worlds data, knows the current
/// dungeon (from the NextLevel pref the menu writes, or from the world select), fills the enemy
/// pools for it, answers the portal's questions, keeps the stars won and opens the boss room's
/// portal when the boss dies.
/// </summary>
[System.Serializable]
public class DungeonManager : MonoBehaviour
{
	public class Dungeon
	{
		public string[][] enemies;
		public string boss;
		public int completionTime;
		public int killPercent;
	}

	public GameObject exitRoom;
	public int currentDungeon;
	public List<Dungeon> dungeons = new List<Dungeon>();

	Globals globals;

	public void LoadWorldsXML()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(((TextAsset)Resources.Load("Worlds", typeof(TextAsset))).text);
		dungeons.Clear();
		foreach (XmlElement node in doc.SelectNodes("worlds/world/dungeon"))
		{
			Dungeon dungeon = new Dungeon();
			string[] groups = node.GetAttribute("enemies").Split(';');
			dungeon.enemies = new string[groups.Length][];
			for (int i = 0; i < groups.Length; i++)
				dungeon.enemies[i] = groups[i].Split(',');
			dungeon.boss = node.GetAttribute("boss");
			dungeon.completionTime = int.Parse(node.GetAttribute("time"));
			dungeon.killPercent = int.Parse(node.GetAttribute("kill"));
			dungeons.Add(dungeon);
		}
	}

	/// <summary>
	/// Takes the dungeon the menu chose and readies the level's placed pickups.
	/// </summary>
	public void Initialize()
	{
		globals = Globals.m_instance;
		SetDungeon(PlayerPrefs.GetInt("NextLevel", 4) - 4);
		foreach (Pickup pickup in FindObjectsOfType(typeof(Pickup)))
		{
			pickup.Init(pickup.m_amount);
			DroppableMover mover = pickup.GetComponent(typeof(DroppableMover)) as DroppableMover;
			if (mover != null)
				mover.Bounce(Vector3.zero);
		}
	}

	void SetDungeon(int index)
	{
		currentDungeon = Mathf.Clamp(index, 0, dungeons.Count - 1);
		globals.worldIndex = currentDungeon / Constants.MAX_LEVELS;
		globals.dungeonIndex = currentDungeon % Constants.MAX_LEVELS;
	}

	/// <summary>
	/// Fills DungeonLevelInfo with the current dungeon's enemy prefabs and pools them, with its
	/// boss in the exit room.
	/// </summary>
	public void SetEnemiesPrefabs2()
	{
		Dungeon dungeon = dungeons[currentDungeon];
		DungeonLevelInfo.enemiesPrefabs.Clear();
		foreach (string[] group in dungeon.enemies)
		{
			GameObject[] prefabs = new GameObject[group.Length];
			for (int i = 0; i < group.Length; i++)
				prefabs[i] = (GameObject)Resources.Load("Prefabs/" + group[i], typeof(GameObject));
			DungeonLevelInfo.enemiesPrefabs.Add(prefabs);
		}
		globals.PreloadEnemies();
		globals.PreloadBoss(dungeon.boss);
		globals.SetBossAvailable(exitRoom);
	}

	/// <summary>
	/// The world select's choice: an unlocked dungeon is pooled again and the store is shown; the
	/// store's next button starts play.
	/// </summary>
	public void SelectDungeon(int index)
	{
		if (index < 0 || index >= dungeons.Count || (index > 0 && PlayerPrefs.GetInt(Globals.LEVELS_PREF_NAME + index, 0) == 0))
			return;
		SetDungeon(index);
		// Each choice starts from the exit room as the scene holds it: no boss, its portal open.
		foreach (EnemySpawnPoint point in exitRoom.GetComponentsInChildren(typeof(EnemySpawnPoint)))
			point.bossAvailable = false;
		exitRoom.BroadcastMessage("SetPortalOpen");
		SetEnemiesPrefabs2();
		globals.InitChests();
		GetLevelCompletionTime();
		AnswerEnemiesToKill();
		PlayerPrefs.SetInt("paused", 0);
		globals.ShowStore();
	}

	public void GetLevelCompletionTime()
	{
		GameObject.Find("_portal").SendMessage("LevelCompletionTimeReceiver", dungeons[currentDungeon].completionTime);
	}

	public void GetLevelEnemiesToKill()
	{
		StartCoroutine(AnswerEnemiesToKillNextFrame());
	}

	// The rooms count their enemies in their Start, so the kill target is answered once they have.
	IEnumerator AnswerEnemiesToKillNextFrame()
	{
		yield return null;
		AnswerEnemiesToKill();
	}

	void AnswerEnemiesToKill()
	{
		GameObject.Find("_portal").SendMessage("LevelEnemiesToKillReceiver", dungeons[currentDungeon].killPercent);
	}

	/// <summary>
	/// Keeps the dungeon's best stars, the total the menu reads, and unlocks the next dungeon.
	/// </summary>
	public void SaveLevelStars(int stars)
	{
		string key = "Stars" + currentDungeon;
		int best = PlayerPrefs.GetInt(key, 0);
		if (stars > best)
		{
			PlayerPrefs.SetInt(key, stars);
			PlayerPrefs.SetInt("totalStars", PlayerPrefs.GetInt("totalStars", 0) + stars - best);
		}
		PlayerPrefs.SetInt(Globals.LEVELS_PREF_NAME + (currentDungeon + 1), 1);
		PlayerPrefs.Save();
	}

	public void UnlockPortalExitRoom()
	{
		exitRoom.BroadcastMessage("SetPortalOpen");
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The survival arena, on the object "Survival", also used by the tournament modes: enemies of
/// the worlds data come in at the arena's spawn points while the run lasts, a killed enemy is
/// counted and freed for reuse, and the player's death ends the run on the end-level screen.
/// </summary>
[System.Serializable]
public class Survival : MonoBehaviour
{
	public Transform[] spawnPoints;
	public int copiesPerEnemy = 3;
	public int maxActive = 4;
	public float spawnInterval = 2;
	public int kills;
	public bool running;
	public List<GameObject> pool = new List<GameObject>();

	public void PrepareSurvival()
	{
		DungeonManager dungeon = (DungeonManager)GameObject.Find("Dungeon").GetComponent(typeof(DungeonManager));
		dungeon.LoadWorldsXML();
		List<string> names = new List<string>();
		foreach (DungeonManager.Dungeon d in dungeon.dungeons)
			foreach (string[] group in d.enemies)
				foreach (string enemyName in group)
					if (!names.Contains(enemyName))
						names.Add(enemyName);
		pool.Clear();
		foreach (string enemyName in names)
			for (int i = 0; i < copiesPerEnemy; i++)
			{
				GameObject enemy = (GameObject)Instantiate(Resources.Load("Prefabs/" + enemyName, typeof(GameObject)));
				enemy.SetActive(false);
				pool.Add(enemy);
			}
		Globals.thePlayer.transform.position = transform.position;
		kills = 0;
		running = true;
		StartCoroutine(SpawnEnemies());
	}

	IEnumerator SpawnEnemies()
	{
		while (running)
		{
			yield return new WaitForSeconds(spawnInterval);
			int active = pool.FindAll(e => e.activeSelf).Count;
			List<GameObject> free = pool.FindAll(e => !e.activeSelf);
			if (!running || active >= maxActive || free.Count == 0)
				continue;
			GameObject enemy = free[Random.Range(0, free.Count)];
			enemy.transform.position = spawnPoints[Random.Range(0, spawnPoints.Length)].position;
			enemy.SetActive(true);
			enemy.SendMessage("Init");
			for (int i = 0; i < Globals.MAX_ENEMIES_ON_SCREEN; i++)
				if (Globals.enemies[i] == null || !Globals.enemies[i].activeSelf)
				{
					Globals.enemies[i] = enemy;
					break;
				}
			Globals.thePlayer.SendMessage("EnemiesReceiver", Globals.enemies);
		}
	}

	public void EnemyKilled(bool isBoss)
	{
		kills++;
	}

	public void DeactivateEnemy(GameObject enemy)
	{
		for (int i = 0; i < Globals.MAX_ENEMIES_ON_SCREEN; i++)
			if (Globals.enemies[i] == enemy)
				Globals.enemies[i] = null;
		Globals.thePlayer.SendMessage("EnemiesReceiver", Globals.enemies);
	}

	public void PlayerKilled()
	{
		running = false;
		foreach (GameObject enemy in pool)
			enemy.SetActive(false);
		Globals.LostGame();
	}
}

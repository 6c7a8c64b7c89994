/*
 * Manages a level exit. Start finds the player and asks the Dungeon object for its time limit and
 * kill percentage, which arrive through the two Receiver methods. Update then counts the time
 * spent in the level. When the player enters the trigger, the exit scores one to three stars,
 * saves them and reports the level cleared.
 */
using System;
using UnityEngine;


[Serializable]
public class NextLevel : MonoBehaviour
{
	[NonSerialized]
	public static GameObject thePlayer;

	public bool loading;
	public Collider myCollider;
	public ParticleRenderer particle;
	public Animation door;
	public float currentLevelTime;
	public float finalCompletionTime;
	public float levelCompletionTime;
	public int enemiesToKill;
	public int enemiesKilled;

	public virtual void Start()
	{
		NextLevel.thePlayer = GameObject.FindWithTag("Player");
		this.loading = false;
		if (this.myCollider == null)
		{
			this.myCollider = (Collider)base.GetComponent(typeof(Collider));
		}
		if (this.particle == null)
		{
			this.particle = (ParticleRenderer)base.GetComponent(typeof(ParticleRenderer));
		}
		GameObject.Find("Dungeon").SendMessage("GetLevelCompletionTime");
		GameObject.Find("Dungeon").SendMessage("GetLevelEnemiesToKill");
		this.currentLevelTime = 0;
	}

	public virtual void LevelCompletionTimeReceiver(int time)
	{
		this.levelCompletionTime = time;
	}

	public virtual void LevelEnemiesToKillReceiver(int enemiesPct)
	{
		// Integer division rounds down: 30 percent of 17 enemies is 510 / 100 = 5 kills.
		this.enemiesToKill = Globals.levelTotalEnemies * enemiesPct / 100;
	}

	public virtual void Update()
	{
		this.currentLevelTime += Time.deltaTime;
	}

	public virtual void SetPortalClosed()
	{
		this.door.Play("Close");
	}

	public virtual void SetPortalOpen()
	{
		this.door.Play("Open");
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == NextLevel.thePlayer && !this.loading)
		{
			// Set before scoring so that further entries before the scene changes do not score
			// again.
			this.loading = true;
			this.finalCompletionTime = this.currentLevelTime;
			int stars = 1;
			this.enemiesKilled = Globals.levelKills;
			if (this.enemiesKilled >= this.enemiesToKill)
			{
				stars++;
				// The third star needs every enemy killed and a time no greater than the limit; an
				// equal time still counts.
				if (this.enemiesKilled >= Globals.levelTotalEnemies && !(this.finalCompletionTime > this.levelCompletionTime))
				{
					stars++;
				}
			}
			GameObject.Find("Dungeon").GetComponent("DungeonManager").BroadcastMessage("SaveLevelStars", stars);
			Globals.SavePlayerPrefs();
			Globals.LevelCleared(stars);
		}
	}
}

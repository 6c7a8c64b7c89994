/*
 * Spawns a room's enemies while the player is inside its trigger and tracks when the room is
 * cleared. Start adds the room's enemy count to Globals.levelTotalEnemies and builds the list of
 * allowed enemy type indices. Entering the trigger starts SpawnEnemies, which places enemies at
 * random intervals, cycling through spawnPoints, until the player leaves or the count runs out.
 * EnemyKilled switches the map indicator to the cleared material once kills reach the total, and
 * EnemyReused resets the remaining count to the enemies not yet killed.
 */
#pragma warning disable 109
	
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnemySpawnPoint : MonoBehaviour {

	[NonSerialized]
	public static string ALTERNATE_MATERIAL = "Artwork/dungeon/Materials/_map_cleared";

	/// <summary>
	/// These statics are shared by every spawn point, and each Start reassigns them from the object
	/// tagged Player.
	/// </summary>
	[NonSerialized]
	public static GameObject thePlayer;
	[NonSerialized]
	public static PlayerController playerController;
	public bool inRange = false;

	private SphereCollider objColliderSphere;
	public GameObject mapIndicator;
	[NonSerialized]
	public static Material alternateMaterial;

	// Enemy Config
	public GameObject[] spawnPoints;
	/// <summary>
	/// Index of the next entry in spawnPoints to use; it wraps back to 0 after the last entry.
	/// </summary>
	public int currentSpawnPoint;

	public bool bossAvailable = false;
	public ROOM_TYPE roomType;
	public int enemyQt = 0;
	private int maxRoomEnemies;
	public int totalEnemyQt = 0;
	public int killedEnemyQt = 0;
	private List<int> enemyType;

	public bool enemyType1 = false;
	public bool enemyType2 = false;
	public bool enemyType3 = false;
	public bool enemyType4 = false;
	public bool enemyType5 = false;
	
	// Methods
	public virtual void OnDrawGizmos() {
	}

	public virtual void Start() {
		// Start needs an object tagged Player and a sibling named _map under this object's parent.
		EnemySpawnPoint.thePlayer = GameObject.FindWithTag("Player");
		EnemySpawnPoint.playerController = (PlayerController)EnemySpawnPoint.thePlayer.GetComponent(typeof(PlayerController));
		
		this.objColliderSphere = (SphereCollider)this.GetComponent(typeof(SphereCollider));

		Transform objTransform = this.transform.parent.Find("_map");
		this.mapIndicator = objTransform.gameObject;
		this.mapIndicator.SetActive(true);
		
		EnemySpawnPoint.alternateMaterial = (Material)Resources.Load(EnemySpawnPoint.ALTERNATE_MATERIAL, typeof(Material));

		this.killedEnemyQt = 0;
		this.maxRoomEnemies = this.enemyQt * 4;
		if (this.enemyQt > this.maxRoomEnemies) {
			this.enemyQt = this.maxRoomEnemies;
		}

		// Every spawn point adds its own count here, so the global holds the total for the whole
		// level.
		Globals.levelTotalEnemies += this.enemyQt;
		this.totalEnemyQt = this.enemyQt;
		
		// Each enabled flag adds its index, from 0 to 4, so enabling enemyType1 and enemyType3
		// gives the list [0, 2].
		this.enemyType = new List<int>();
		if (this.enemyType1) this.enemyType.Add(0);
		if (this.enemyType2) this.enemyType.Add(1);
		if (this.enemyType3) this.enemyType.Add(2);
		if (this.enemyType4) this.enemyType.Add(3);
		if (this.enemyType5) this.enemyType.Add(4);
	}

	/// <summary>
	/// Starts spawning enemies when the player enters the room.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject == EnemySpawnPoint.thePlayer) {
			this.inRange = true;
			this.StartCoroutine(SpawnEnemies());
		}
	}

	public virtual void OnTriggerExit(Collider other) {
		if (other.gameObject == EnemySpawnPoint.thePlayer) {
			this.inRange = false;
		}
	}

	public virtual IEnumerator SpawnEnemies() {
		Vector3 pos = new Vector3();
		while (this.inRange && this.enemyQt > 0) {
			// The integer Range excludes its maximum, so the wait falls between 0.125 and 1.249
			// seconds.
			int r = UnityEngine.Random.Range(125, 1250);
			yield return (new WaitForSeconds(r / 1000f));
			if (this.enemyQt <= 0) {
				yield break;
			}
			if (this.spawnPoints.Length == 0) {
				// When there are no spawn points, enemies appear at the trigger sphere's centre in
				// world space.
				pos = this.transform.TransformPoint(this.objColliderSphere.center);
			} else {
				pos = this.spawnPoints[this.currentSpawnPoint].transform.position;
				this.currentSpawnPoint++;
				if (this.currentSpawnPoint >= this.spawnPoints.Length) {
					this.currentSpawnPoint = 0;
				}
			}
			// The flag is cleared once the boss is placed, so each SetBoss yields at most one
			// boss; while the boss pool is active, the flag stays set and the next pass tries
			// again.
			if (this.bossAvailable) {
				if (!Globals.m_instance.bossPool.active) {
					this.bossAvailable = false;
					Globals.ActivateBoss(pos, this);
				}
			}
			// The count drops only when an enemy came, so a failed spawn retries on the next pass.
			// The spawn area is the sphere radius scaled by X and Z.
			if (Globals.ActivateEnemy(pos, 
			                          new Vector3(this.objColliderSphere.radius * this.transform.localScale.x, 1, 
			            this.objColliderSphere.radius * this.transform.localScale.z), this.enemyType, this)) {
				this.enemyQt--;
			}
		}

		// A room set up with no enemies gets the cleared material without needing any kills.
		if (this.totalEnemyQt < 1) {
			this.mapIndicator.GetComponent<Renderer>().sharedMaterial = EnemySpawnPoint.alternateMaterial;
		}
	}

	public virtual void EnemyKilled() {
		this.killedEnemyQt++;
		if (this.killedEnemyQt >= this.totalEnemyQt) {
			this.mapIndicator.GetComponent<Renderer>().sharedMaterial = EnemySpawnPoint.alternateMaterial;
		}
	}

	public virtual void EnemyReused() {
		// For example, with a total of 8 and 3 killed, the count goes back to 5, so the next entry
		// spawns those 5 again.
		this.enemyQt = this.totalEnemyQt - this.killedEnemyQt;
	}

	public virtual void SetBoss() {
		this.bossAvailable = true;
	}
}

/*
 * Opens the stairs door the first time the player enters the trigger with at least a third of the
 * level's enemies killed, or with cheats on. Until then it shows how many kills are still needed.
 * Opening and refusing each send SendEventStairs, which may have no receiver, and later entries
 * with the door open do nothing.
 */
using System;
using UnityEngine;


[Serializable]
public class StairsExit : MonoBehaviour
{
	public GameObject playerTarget;
	public Collider myCollider;
	public Animation door;
	public int enemiesTotal;
	public int enemiesKilled;
	public bool doorOpen;

	public virtual void Start()
	{
		this.playerTarget = GameObject.FindWithTag("Player");
		if (this.myCollider == null)
		{
			this.myCollider = (Collider)base.GetComponent(typeof(Collider));
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == this.playerTarget)
		{
			this.enemiesTotal = Globals.levelTotalEnemies;
			this.enemiesKilled = Globals.levelKills;
			// The third rounds down: 10 enemies need 3 kills, while fewer than 3 enemies need
			// none.
			if (this.enemiesKilled >= this.enemiesTotal / 3 || Constants.CHEATS_ON)
			{
				if (!this.doorOpen)
				{
					this.door.Play("Open");
					this.doorOpen = true;
					base.gameObject.SendMessage("SendEventStairs", true, SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				// The count shown is what the door still needs: total/3 minus kills. For example,
				// 10 total with 2 killed shows 1.
				Globals.ShowOverlayText(string.Format(Localization.Get("STR_KILL_TO_OPEN"), this.enemiesTotal / 3 - this.enemiesKilled));
				base.gameObject.SendMessage("SendEventStairs", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

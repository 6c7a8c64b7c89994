#pragma warning disable 109

using System;
using UnityEngine;

public enum PickupType {
	Health = 0,
	Gold = 1,
	Gem = 2
}

#pragma warning restore 109

/// <summary>
/// Collectible that pays out health, gold or gems when the player touches it at rest. Collected
/// pickups are parked and deactivated, not destroyed, so Init can reuse them.
/// </summary>
[Serializable]
public class Pickup : MonoBehaviour {

	// Fields
	public PickupType pickupType = PickupType.Health;
	public int m_amount = 1;

	public GameObject pickupParticlesFx;
	public GameObject pickupParticlesFxPos;
	public AudioClip sound;
	public float soundVolume = 2F;
	public GameObject thePlayer;
	public float initTime;

	public MeshRenderer meshRenderer;
	
	private bool used = false;
	
	private DroppableMover mover;
	
	private Quaternion originalRot;

	// Methods
	public virtual void Awake() {
		// Kept so each reuse in Init starts from the same rotation before the random turn, instead
		// of adding turns up.
		this.originalRot = this.transform.rotation;
	}

	/// <summary>
	/// Resets the pickup for another use. amount is stored only for gold and gems; health keeps its
	/// inspector m_amount.
	/// </summary>
	public virtual void Init(int amount) {
		this.thePlayer = GameObject.FindWithTag("Player");
		this.used = false;

		this.initTime = Time.time;

		switch (this.pickupType) {
			case PickupType.Health:
				this.pickupParticlesFx = GameObject.Find("healthCollectedParticle");
				this.gameObject.SetActiveRecursively(true);

				this.gameObject.GetComponent<ParticleEmitter>().emit = false;
				this.gameObject.GetComponent<ParticleEmitter>().ClearParticles();
				this.gameObject.GetComponent<ParticleEmitter>().Emit();
				break;
			case PickupType.Gold:
				this.pickupParticlesFx = GameObject.Find("chestCollectedParticle");

				this.m_amount = amount;

				this.gameObject.SetActive(true);
				// we need to enable it here because mover was unable to access meshRenderer.isVisible 
				// and had a nasty bug where money pickups were destroyed before they even hit the ground.

				this.transform.rotation = this.originalRot;
				// Random turn of 0 to 89 degrees about Y; the integer Range excludes 90.
				this.transform.Rotate(0, UnityEngine.Random.Range(0, 90), 0);
				break;
			case PickupType.Gem:
				this.pickupParticlesFx = GameObject.Find("chestCollectedParticle");
				
				this.m_amount = amount;

				this.gameObject.SetActive(true);
				// we need to enable it here because mover was unable to access meshRenderer.isVisible 
				// and had a nasty bug where money pickups were destroyed before they even hit the ground.

				this.transform.rotation = this.originalRot;
				this.transform.Rotate(0, UnityEngine.Random.Range(0, 90), 0);
				break;
		}
	}

	// generally you would call the ApplyPickup function from an OnTriggerEnter function
	public virtual bool ApplyPickup() {
		// Gold and gem payouts are scaled only when Constants.OI_VERSION is set. Otherwise the
		// multiplier stays 1, so 5 gold adds 5.
		int multiplier = 1;
		switch (this.pickupType) {
			case PickupType.Health:
				this.thePlayer.SendMessage("AddHealth", this.m_amount);
				break;
			case PickupType.Gold:
				if (Constants.OI_VERSION) {
					multiplier = Constants.OI_VERSION_AQUIRED_GOLD_MULTIPLIER;
				}
				Globals.AddGold(this.m_amount * multiplier, true);
				break;
			case PickupType.Gem:
				if (Constants.OI_VERSION) {
					multiplier = Constants.OI_VERSION_AQUIRED_GEM_MULTIPLIER;
				}
				Globals.AddGem(this.m_amount * multiplier, true);
				break;
		}
		return true;
	}

	public virtual bool IsVisible() {
		return this.meshRenderer.isVisible;
	}

	public virtual void OnTriggerEnter(Collider col) {
		// Only the tagged player found in Init can collect.
		if (col.gameObject != this.thePlayer) return;
	
		// used blocks a second payout before deactivation. The speed check means a dropped pickup
		// counts only once it has nearly stopped (under 0.1 units per second).
		if (this.used || !(this.GetComponent<Rigidbody>().velocity.magnitude < 0.1f)) return;
		if (!this.ApplyPickup()) return;
	
		this.used = true;
	
		if (this.sound) {
			AudioSource.PlayClipAtPoint(this.sound, Camera.main.transform.position, this.soundVolume);
		}
	
		// The collected effect is a shared scene object found by name in Init. It is moved here
		// and emitted, not spawned per pickup.
		this.pickupParticlesFx.transform.position = this.pickupParticlesFxPos.transform.position;
		this.pickupParticlesFx.GetComponent<ParticleEmitter>().Emit();

		switch (this.pickupType) {
			case PickupType.Health: {
				// Moved far below the level before deactivation, so it stays out of the way until
				// reused.
				int offHeight = -1000;
				Vector3 pos = this.gameObject.transform.position;
				pos.y = offHeight;
				this.gameObject.transform.position = pos;
				this.gameObject.active = false;
				break;
			}
			case PickupType.Gold: {
				int offHeight = -1000;
				Vector3 pos = this.gameObject.transform.position;
				pos.y = offHeight;
				this.gameObject.transform.position = pos;
				this.gameObject.SetActive(false);

				// doing this instead so we can reuse coins later on
				break;
			}
			case PickupType.Gem: {
				int offHeight = -1000;
				Vector3 pos = this.gameObject.transform.position;
				pos.y = offHeight;
				this.gameObject.transform.position = pos;
				this.gameObject.SetActive(false);
			
				// doing this instead so we can reuse coins later on
				break;
			}
		}
	}
}

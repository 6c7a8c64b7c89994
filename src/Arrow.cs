using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled arrow: Init launches it, a trigger hit plays its sparks and sound, and DisableFireball
/// returns it to IDLE for reuse.
/// </summary>
public class Arrow : MonoBehaviour 
{
	#region INITIALIZATION

	/* Touchboard! Set all of that later on inspector */
	public int fireballHit = 10;

	/* Core effects, different for each lvl arrow */
	public GameObject core;
	public GameObject sparks;
	public GameObject dragonCoreR;
	public GameObject dragonSparksR;
	public GameObject dragonCoreG;
	public GameObject dragonSparksG;
	public GameObject dragonCoreB;
	public GameObject dragonSparksB;
	public GameObject dragonCoreY;
	public GameObject dragonSparksY;

	/* Lifetime counters - might not be needed, but we keep them just in case*/
	public FIREBALL_STATE state;	// Arrow State
	/// <summary>
	/// Set by Init; Update disables the arrow once more than 3 seconds have passed since this time.
	/// </summary>
	public float timeStart;			// Arrows Lifetime
	
	public DamageInfo damageInfo;	// New Damage system - Stores multiple values related to the attack

	// Attack Type 
	public DamageInfo.ATTACK_TYPE attackType;

	// Hit Sound
	public AudioClip hitSound;

	public void Start() 
	{
		#region START
		#endregion
	}
	
	#endregion
	
	public void Update () 
	{
		#region UPDATE
		if (state == FIREBALL_STATE.RUN) 
		{
			// Moves 10 units per second along its own forward axis, so the range is about 30 units
			// before it is recycled.
			if (Time.time - timeStart > 3) DisableFireball();
			else transform.Translate(Vector3.forward * 10 * Time.deltaTime);
		}
		#endregion
	}

	/* Initialize a fireball */
	public bool Init (LaunchPoint launchPoint, DamageInfo damageInfo, AudioClip audio) 
	{	
		// Only an IDLE arrow can be launched; one still flying or playing its hit effect returns
		// false and keeps its state.
		if (state != FIREBALL_STATE.RUN && state != FIREBALL_STATE.HIT)
		{
			// Clears every effect left over from the previous shot before the new attack type
			// switches one back on.
			DisableFireball(); // Set everything to false

			/* New Damage System - Lots of variables from the caller  */
			this.damageInfo = damageInfo;
			hitSound = audio;
			this.transform.position = launchPoint.pos;
			this.transform.rotation = launchPoint.rot;

			// New Arrow Affects
			switch (this.damageInfo.attackType) 
			{
				// Simple
				case DamageInfo.ATTACK_TYPE.ARROW:
					// Only the core matching the attack type is turned on; an attack type not
					// listed here launches with no visible core.
					core.SetActiveRecursively(true);	// enables the arrow's core
					break;

				// Dragon Skill Levels
				case DamageInfo.ATTACK_TYPE.RED_DRAGON:
					dragonCoreR.SetActiveRecursively(true);
					((ParticleSystem) dragonCoreR.GetComponent(typeof(ParticleSystem))).Play();
					break;
				case DamageInfo.ATTACK_TYPE.GREEN_DRAGON:
					dragonCoreG.SetActiveRecursively(true);
					((ParticleSystem) dragonCoreG.GetComponent(typeof(ParticleSystem))).Play();
					break;
				case DamageInfo.ATTACK_TYPE.BLUE_DRAGON:
					dragonCoreB.SetActiveRecursively(true);
					((ParticleSystem) dragonCoreB.GetComponent(typeof(ParticleSystem))).Play();
					break;
				case DamageInfo.ATTACK_TYPE.YELLOW_DRAGON:
					dragonCoreY.SetActiveRecursively(true);
					((ParticleSystem) dragonCoreY.GetComponent(typeof(ParticleSystem))).Play();
					break;
			}

			// Activation must happen before the LookAt and state change, since an inactive object
			// gets no Update or trigger calls.
			gameObject.active = true; // Complete activation of the game "object" (this entire script should only be attached to an object)
			timeStart =  Time.time; 
			transform.Translate(Vector3.zero);	// Set lifeTime and Translate to the warrior's position
	
			/* ARROW TARGET - Prepares the arrow for the Arrow Targeter*/
			transform.LookAt(Globals.arrowTarget.transform);
	
			// RUN is set last, so a trigger during setup is ignored by the state check in
			// OnTriggerEnter.
			state = FIREBALL_STATE.RUN; // Set true for movement, and collision;
	 
			return true;
		}
		return false;
	}

	/* -------------------------------------Enter and Idle ---------------------------------- */
	 
	public IEnumerator OnTriggerEnter (Collider other) 
	{
		// Check if arrow is active
		if (state != FIREBALL_STATE.RUN) yield break;
		
		// LogicCollider objects are passed through without ending the flight.
		if (other.gameObject.tag != "LogicCollider")
		{
			// HIT is set before any yield, so further triggers during the effect wait are ignored
			// and Init refuses to relaunch.
			state = FIREBALL_STATE.HIT;
		
			// DontRequireReceiver lets arrows strike walls or props that have no ApplyDamage
			// handler.
			other.SendMessage("ApplyDamage", damageInfo, SendMessageOptions.DontRequireReceiver);
			
			if (hitSound != null)
				gameObject.GetComponent<AudioSource>().PlayOneShot(hitSound);
			
			// Leveling affects
			switch (damageInfo.attackType) 
			{	// Simple & Secondary Skill
				case DamageInfo.ATTACK_TYPE.ARROW:
					((ParticleSystem) core.GetComponent(typeof(ParticleSystem))).Stop();
					((ParticleSystem) core.GetComponent(typeof(ParticleSystem))).Clear();
					sparks.SetActiveRecursively(true);
					((ParticleSystem) sparks.GetComponent(typeof(ParticleSystem))).Play();
					
					// The sparks play for half a second before stopping; the sound wait below
					// comes after this.
					yield return new WaitForSeconds(0.5f);
					((ParticleSystem) sparks.GetComponent(typeof(ParticleSystem))).Stop();
					break;

				case DamageInfo.ATTACK_TYPE.RED_DRAGON:
					((ParticleSystem) dragonCoreR.GetComponent(typeof(ParticleSystem))).Stop();
					dragonSparksR.SetActiveRecursively(true);
					((ParticleSystem) dragonSparksR.GetComponent(typeof(ParticleSystem))).Play();
					
					yield return new WaitForSeconds(0.5f);
					((ParticleSystem) dragonSparksR.GetComponent(typeof(ParticleSystem))).Stop();
					break;
				case DamageInfo.ATTACK_TYPE.GREEN_DRAGON:
					((ParticleSystem) dragonCoreG.GetComponent(typeof(ParticleSystem))).Stop();
					dragonSparksG.SetActiveRecursively(true);
					((ParticleSystem) dragonSparksG.GetComponent(typeof(ParticleSystem))).Play();
					
					yield return new WaitForSeconds(0.5f);
					((ParticleSystem) dragonSparksG.GetComponent(typeof(ParticleSystem))).Stop();
					break;
				case DamageInfo.ATTACK_TYPE.BLUE_DRAGON:
					((ParticleSystem) dragonCoreB.GetComponent(typeof(ParticleSystem))).Stop();
					dragonSparksB.SetActiveRecursively(true);
					((ParticleSystem) dragonSparksB.GetComponent(typeof(ParticleSystem))).Play();
					
					yield return new WaitForSeconds(0.5f);
					((ParticleSystem) dragonSparksB.GetComponent(typeof(ParticleSystem))).Stop();
					break;
				case DamageInfo.ATTACK_TYPE.YELLOW_DRAGON:
					((ParticleSystem) dragonCoreY.GetComponent(typeof(ParticleSystem))).Stop();
					dragonSparksY.SetActiveRecursively(true);
					((ParticleSystem) dragonSparksY.GetComponent(typeof(ParticleSystem))).Play();
					
					yield return new WaitForSeconds(0.5f);
					((ParticleSystem) dragonSparksY.GetComponent(typeof(ParticleSystem))).Stop();
					break;
			}

			// Wait time till sound ends
			if (hitSound != null)
				yield return new WaitForSeconds(hitSound.length);
			
			// Recycles the arrow only after both the spark delay and the full hit sound, about 0.5
			// seconds plus the clip length.
			DisableFireball();	
			}
	}

	/* -------------------------------------End and Disactivate Arrow ---------------------------------- */
	
	// Disable emitters, audio, and activation (play them next time you use it)
	public void DisableFireball()
	{
		// Turns off every effect whatever type was fired, so the next Init starts from a blank
		// state.
		core.SetActiveRecursively(false);	// disables the arrow's core
		sparks.SetActiveRecursively(false);

		gameObject.active = false; 

		// IDLE is the only state Init accepts, so leaving this out would make the arrow unusable
		// after one shot.
		state = FIREBALL_STATE.IDLE; // Set to IDLE so that you can use it again once it's not active

		dragonCoreR.SetActiveRecursively(false);
		dragonSparksR.SetActiveRecursively(false);
		dragonCoreG.SetActiveRecursively(false);
		dragonSparksG.SetActiveRecursively(false);
		dragonCoreB.SetActiveRecursively(false);
		dragonSparksB.SetActiveRecursively(false);
		dragonCoreY.SetActiveRecursively(false);
		dragonSparksY.SetActiveRecursively(false);
	}
}

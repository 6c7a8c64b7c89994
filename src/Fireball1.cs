using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled fireball with legacy particle emitters: Init launches it, a hit shows sparks, and after
/// 1.4 seconds or a hit it goes back to IDLE.
/// </summary>
public class Fireball1 : MonoBehaviour {

	/* Touchboard! Set all of that later on inspector */
	public int fireballHit = 100;
	public int manaCost = 33;

	 /* Particle Effects */
	public GameObject core; // Orangered core
	public GameObject smoke; // Transparent gray
	public GameObject sparks;

	 /* Lifetime counters */
	public FIREBALL_STATE state = FIREBALL_STATE.HIT;	// Cannot be activated with fireball state RUN, HIT
	public float timeStart;
	

	// Use this for initialization
	public void Start () 
	{
		state = FIREBALL_STATE.IDLE;
		// ARROW LOGICAL EMITTER Disabled till script calls the Init Method - Defined in our custom init()
		gameObject.active = false; // Fireball isn't active, will be activated by Init
		core.GetComponent<ParticleEmitter>().emit = false;
		smoke.GetComponent<ParticleEmitter>().emit = false;
		sparks.GetComponent<ParticleEmitter>().emit = false;
	}
	
	// Update is called once per frame
	public void Update () 
	{
		// If fireball is in started state it will start translating, when maximum time is elapsed, then is partcle effect is Hit, it won't enter this ststement since it is flaged in Run State
		if (state == FIREBALL_STATE.RUN) 
		{
			// At 10 units per second this gives a reach of about 14 units.
			if (Time.time - timeStart > 1.4f) DisableFireball();
			else transform.Translate(Vector3.forward * 10 * Time.deltaTime);
		}
	}	

	// Initialize atributes and emitter.
	public bool Init (Vector3 pos, Quaternion rot) 
	{
		
		// Returns false while flying or showing its hit, so callers must handle a refused cast.
		if (state != FIREBALL_STATE.RUN && state != FIREBALL_STATE.HIT)
		{
			// Set initial position
		    transform.position = pos;
		    transform.rotation = rot;

		    // Arrow use Directed Emitters
			core.GetComponent<ParticleEmitter>().emit = true;
			smoke.GetComponent<ParticleEmitter>().emit = true;
			// Sparks stay off in flight and are only turned on by a hit.
			sparks.GetComponent<ParticleEmitter>().emit = false;

			// lifetime starts and the semission begins
			gameObject.active = true; // Complete activation of the game object (this entire script should only be attached to an object)
			gameObject.GetComponent<AudioSource>().Play();
			timeStart =  Time.time; 
			transform.Translate(Vector3.zero);	// Set lifeTime and Translate to the warrior's position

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

		// Interactions from the fireball object
		if ((other.gameObject.tag != "Player") && (other.gameObject.tag != "PlayerShield") && (other.gameObject.tag != "PlayerSword") && (other.gameObject.tag != "LogicCollider"))
		{
			// Set before yielding so hits during the half-second spark wait are ignored.
			state = FIREBALL_STATE.HIT;
		
			other.SendMessage("Hit", fireballHit, SendMessageOptions.DontRequireReceiver);
			
			// Stop Fireball effect once hit - Stop emitter for the Core and the extnired thing thing
			core.GetComponent<ParticleEmitter>().emit = false;
			smoke.GetComponent<ParticleEmitter>().emit = false;
			sparks.GetComponent<ParticleEmitter>().emit = true;
			sparks.GetComponent<AudioSource>().Play();

			// Wait to continue with routine
			yield return new WaitForSeconds(0.5f);
			
			sparks.GetComponent<ParticleEmitter>().emit = false;
			// Reset here rather than through DisableFireball, ending with the same inactive IDLE
			// state.
			gameObject.active = false; // Set arrow disable for the next one.
			state = FIREBALL_STATE.IDLE;
		}
	}

	// Function used for outside scripts (like the Hero script) so that effects are disabled when the player is dead - Foce deactivation of the magic
	public void DisableFireball()
	{
		// Set to false and reset state so that routine for particle effect is done
		core.GetComponent<ParticleEmitter>().emit = false;
		smoke.GetComponent<ParticleEmitter>().emit = false;
		sparks.GetComponent<ParticleEmitter>().emit = false;

		gameObject.active = false; // Set arrow disable for the next one.
		state = FIREBALL_STATE.IDLE; // Set to IDLE so that you can use it again once it's not active
	}
}

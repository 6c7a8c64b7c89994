using UnityEngine;

/* SCripting the Mage's Magic04 - It has the tendency to go forward a little bit ...*/
public class Magic04 : MonoBehaviour
{
	public GameObject magicFloor;
	public GameObject magicSpawn;
	public GameObject magicImpact;

	public float magicStart; // Time when the magic is activated
	public float magicDuration = 3; // How long the magic default spell is active

	public float lastFloor; // Timer to spawn shockwave
	public float floorInterval = 0.4f; // Time between spawing shockwaves



	/* Touchboard! Set all of that later on inspector */
	public int magiclHit = 80;
	public int manaCost = 50;



	public bool Init (Vector3 pos, Quaternion rot) 
		{
			if (!gameObject.active) // Important - Can't call other's same emition again
			{
				// Set initial position
			    transform.position = pos;
			    Vector3 position = transform.position;
			    // Spawns 1 unit up and 1 unit along world z, not along the cast direction.
			    position.y = transform.position.y + 1;
			    position.z = transform.position.z + 1;
			    transform.position = position;
			    transform.rotation = rot;

				// Start live 
				gameObject.active = true;
				magicStart = Time.time;
				// Starting the shockwave timer at cast time means the next shockwave follows
				// floorInterval seconds after the first.
				lastFloor = magicStart;
				// Cast the magic - Call emition once and the instance will die after magicDuration
				magicSpawn.GetComponent<ParticleEmitter>().Emit();
				magicFloor.GetComponent<ParticleEmitter>().Emit();
				
				gameObject.GetComponent<AudioSource>().Play();
			
				return true;
			}
			return false; // Magic is still alive, can't call it
		}
		
	public void Update () 
	{
		// Moves the position of the magic, so that it meves forward forever until stopped
		transform.Translate(Vector3.forward * 10 * Time.deltaTime);

		// Decides on every magic how often a new shockwave should appear - All of their are controled by their own counter
		if (Time.time - lastFloor > floorInterval) 
		{
			magicFloor.GetComponent<ParticleEmitter>().Emit();
			magicSpawn.GetComponent<ParticleEmitter>().Emit();
			gameObject.GetComponent<AudioSource>().Play();
			lastFloor = Time.time;
		}

		// If the counter matches the time, the magic will end
		if (Time.time - magicStart > magicDuration) gameObject.active = false;
	}

	// Publish if the spell is active or not so that the player can call it with a Key
	public bool IsActive () 
	{
		return gameObject.active;
	}

	public void OnTriggerEnter (Collider other) 
	{
		if (other.gameObject.tag == "Enemy") 
			{
				other.SendMessage("Hit", magiclHit, SendMessageOptions.DontRequireReceiver);

				// Moves the shared impact effect to 1 unit above the enemy; hits close together
				// move it to the latest enemy.
				magicImpact.transform.position = other.transform.position;
			    Vector3 impactPosition = magicImpact.transform.position;
			    impactPosition.y = magicImpact.transform.position.y + 1;
			    magicImpact.transform.position = impactPosition;

				magicImpact.GetComponent<ParticleEmitter>().Emit();
			}
	}
}

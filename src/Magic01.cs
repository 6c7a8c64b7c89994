using UnityEngine;

/// <summary>
/// Ground area spell that grows out from the caster and hits every enemy it touches until
/// magicDuration runs out.
/// </summary>
public class Magic01 : MonoBehaviour
{
	/* Touchboard! Set all of that later on inspector */
	public int magiclHit = 100;
	public int manaCost = 100;

	public float magicDuration; // How long the magic default spell is active
	private float magicStart; // Time when the magic is activated

	public float yOffset; // How far below the launch position the magic appears



	/* Rel start the emition once we choose to, not at the toggled on moment */
	public void Start ()
	{
		// Starts hidden; Init is the only thing that shows it.
		gameObject.active = false; // Disable so that it doesn't emit without our control
	}

	public void Update ()
	{
		//  While it's alive, keep expanding it
		if (transform.localScale.x < 6) 
		{
			Vector3 scale = transform.localScale;
			scale.x += .5f;
			scale.z += .5f;
			transform.localScale = scale;
		}

		// Kill it after duration is complete
		if (Time.time - magicStart > magicDuration) gameObject.active = false;
	}

	public void OnTriggerEnter (Collider other) 
	{
		// One hit per trigger entry, so an enemy that stays inside takes damage only once unless
		// it leaves and comes back in.
		if (other.gameObject.tag == "Enemy") 
			{
				other.SendMessage("Hit", magiclHit, SendMessageOptions.DontRequireReceiver);
			}
	}

	// Initialize atributes and emitter.
	public bool Init (Vector3 pos, Quaternion rot) 
		{
			// Only one cast at a time; a second cast while active returns false.
			if (!gameObject.active) // Important - Can't call other's same emition again
			{
				// Set initial position
			    transform.position = pos;
			    Vector3 position = transform.position;
			    position.y = transform.position.y - yOffset;
			    transform.position = position;
			    transform.rotation = rot;
			    // Resets the spread to 1 each cast so the growth in Update starts again from
			    // small.
			    Vector3 scale = transform.localScale;
			    scale.x = 1;
			    scale.z = 1;
			    transform.localScale = scale;

				// Start live 
				gameObject.active = true;
				magicStart = Time.time;
				// Cast the magic - Call emition once and the instance will die after magicDuration
				gameObject.GetComponent<ParticleEmitter>().Emit();
				gameObject.GetComponent<AudioSource>().Play();
			
				return true;
			}
			return false; // Magic is still alive, can't call it
		}
}

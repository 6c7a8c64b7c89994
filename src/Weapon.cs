using UnityEngine;

/// <summary>
/// Melee weapon trigger that hits each enemy at most once per swing, plays the swing sound and
/// moves a shared spark effect to the hit point.
/// </summary>
public class Weapon : MonoBehaviour 
{
	#region INITIALIZATION

	public ParticleAnimator weaponParticleAnimator;
	public Color[] modifiedColors;
	public Color[] originalColors;

	/* Sounds */
	public AudioSource weaponAudio;

	/* Player's Data */
	public static GameObject thePlayer;
	public PlayerController playerController;
	public StatController statController;
	/// <summary>
	/// Holds the enemies already struck this swing; a slot is null until filled, and
	/// ClearEnemiesHit empties it for the next swing.
	/// </summary>
	public GameObject[] enemiesHit = new GameObject[Constants.MAX_ENEMIES_ON_SCREEN];		// Sized to number of enemies on screen at once
	public GameObject enemyHitFX;						// particle effect spawned when the weapon hits an enemy

	public Transform warriorCenter;

	public ParticleSystem pSystem;

	public void Awake() 
	{
		// Find Player
		thePlayer = GameObject.FindWithTag("Player");
		// Awake throws if no object is tagged Player, since thePlayer is used without a null
		// check.
		playerController = (PlayerController) thePlayer.GetComponent(typeof(PlayerController));
		// The audio source comes from the parent, so this script must sit on a child of the object
		// carrying the AudioSource.
		weaponAudio = transform.parent.GetComponent<AudioSource>();
		statController = (StatController) thePlayer.GetComponent(typeof(StatController));
	
		// Get effects
		enemyHitFX = GameObject.Find("Enemies_HitEffect");

		// Get warrior center
		warriorCenter = GameObject.Find("SkillEffectTarget").transform;
	}

	#endregion

	#region COLLIDER TRIGGERS

	/**
	 * OnCollider Trigger Enter
	 * 
	 * Description: Default function called when the weapon hits another collider - adjusted to tag 
	 * HitBox (a collider specific to enemies) because they are always inside the collider 
	 * boundaries) and call necessary functions
	 */
	public void OnTriggerEnter(Collider other) 
	{
		// Only attack when attack animation is in progress
		if (playerController.state == STATE.ATTACK)
		{

			// Detect HitBox on enemies
			if (other.gameObject.tag == "Enemy")
			{
			
				// -------------------------------------SET ARRAY
				// Check if current enemy in array first
				for (int i = 0; i < Constants.MAX_ENEMIES_ON_SCREEN; i++)
				{
					// If found, return an don't add it to the array again
					if (enemiesHit[i] == other.gameObject)
						return;
				}
			
				// If we haven't returned, add enemy to the skill's effect array
				int j = Constants.MAX_ENEMIES_ON_SCREEN; 	// Flag for no empty space
				// Picks the first null slot; j keeps the array size as a marker when every slot is
				// taken.
				for (int i = 0; i < Constants.MAX_ENEMIES_ON_SCREEN; i++)
				{	
					if ((enemiesHit[i] == null) && (j == Constants.MAX_ENEMIES_ON_SCREEN)) 
						j = i;
				}
				// With the array full the enemy is not recorded, so it can be hit again on a later
				// trigger in the same swing.
				if (j < Constants.MAX_ENEMIES_ON_SCREEN) 
				{
					enemiesHit[j] = other.gameObject;
				}
				
				// -------------------------------------PLAY SOUND
				this.weaponAudio.Play();
				
				// -------------------------------------PLAY PARTICLE SYSTEM	
				if (pSystem == null) 
					pSystem = (ParticleSystem) enemyHitFX.GetComponentInChildren(typeof(ParticleSystem));

				// Keeps the enemy's x and z but takes the height of the warrior center, so sparks
				// appear at chest level even for short or tall enemies.
				enemyHitFX.transform.position = new Vector3(other.transform.position.x, warriorCenter.position.y, other.transform.position.z);
				// Advances the effect by 0.005 seconds before Play so it shows at once when moved
				// to a new spot.
				pSystem.Simulate(0.005f);	// Simulate in case we need to play it without it already being created on screen
				pSystem.Play();

				// Apply damage to the enemy
				other.SendMessage("Hit", new DamageInfo(statController.GetStatValue(StatType.STRENGTH), DamageInfo.ATTACK_TYPE.MELEE, new Vector2(225f, 80f)));

				// Send Message to the player script to announce enemy has been hit
				thePlayer.SendMessage("EnemyHasBeenHit");
			}
		}
	}
	
	#endregion	
	
	// Clears enemies hit - used at the end of an attack animation to allow the weapon to hit again
	public void ClearEnemiesHit()
	{
		// A fresh array is allocated rather than cleared, so every slot starts null again.
		enemiesHit = new GameObject[Constants.MAX_ENEMIES_ON_SCREEN];					// Sized to number of enemies on screen at once
	}
}

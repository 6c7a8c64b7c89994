/*
 * Applies an enemy weapon's damage to the player during a timed window. AllowWeaponHit opens the
 * window and Update closes it after the given seconds. While the window is open and the owning
 * enemy is neither dying nor dead, touching the defending player's shield triggers the block
 * reactions. Touching the player applies damageInfo once, provided the attack is past
 * preAttackTime and not yet at halfAttackTime.
 */
#pragma warning disable 109
	
using System;
using UnityEngine;

[Serializable]
public class EnemyWeaponCollision : MonoBehaviour {

	public GameObject sparkPrefab;

	[NonSerialized]
	public static GameObject thePlayer;
	[NonSerialized]
	public static PlayerController playerController;

	public ParticleEmitter emitter;
	public float damage = 5;
	public enemy01 enemyScript;
	public DamageInfo damageInfo;
	public DamageInfo.ATTACK_TYPE attackType;
	public bool hitEnabled = false;
	public float enabledTime;

	// Methods
	public virtual void Start() {
		EnemyWeaponCollision.thePlayer = GameObject.FindWithTag("Player");
		EnemyWeaponCollision.playerController = (PlayerController)EnemyWeaponCollision.thePlayer.GetComponent(typeof(PlayerController));
		this.emitter = (ParticleEmitter)this.GetComponentInChildren(typeof(ParticleEmitter));
	}

	public virtual void Awake() {
		// damageInfo is created here, and SetHit writes into it, so SetHit relies on Awake having
		// already run.
		this.damageInfo = new DamageInfo(this.damage, this.attackType, new Vector2());
	}

	public virtual void SetHit(float amount) {
		this.damage = amount;
		this.damageInfo.damage = this.damage;
	}

	public virtual void SetParent(enemy01 eScript) {
		this.enemyScript = eScript;
	}

	public virtual void AllowWeaponHit(float time) {
		this.hitEnabled = true;
		// Calling AllowWeaponHit(0.5f) at time 10 allows hits until time 10.5.
		this.enabledTime = Time.time + time;
	}

	public virtual void Update() {
		if (this.hitEnabled && Time.time > this.enabledTime) {
			this.hitEnabled = false;
		}
	}

	public virtual void OnTriggerEnter(Collider other) {
		if (!this.hitEnabled || this.enemyScript.state == STATE.DYING || this.enemyScript.state == STATE.DEAD) {
			return;
		}

		if (other.gameObject == EnemyWeaponCollision.playerController.shield && EnemyWeaponCollision.playerController.state == STATE.DEFEND) {
			if (this.emitter) {
				this.emitter.Emit();
			}
			this.StartCoroutine(EnemyWeaponCollision.playerController.Defended());
			this.enemyScript.AttackDefended();
		} else if (other.gameObject == EnemyWeaponCollision.thePlayer) {
			// START HIT SECTION
			// WE NEED TO CHECK THAT WE ARE IN THE ANIMATION STATE WHEN THE ATTACK SHOULD HIT
			float spannerStart = Time.time - this.enemyScript.attackStart; // TIME SINCE WE PLAYED THE ATTACK
			// With a preAttackTime of 0.2 and a halfAttackTime of 0.6, contact 0.4 s after
			// attackStart lands a hit, while contact at 0.1 s does not.
			if (spannerStart > this.enemyScript.preAttackTime && spannerStart < this.enemyScript.halfAttackTime) {
				EnemyWeaponCollision.playerController.ApplyDamage(this.damageInfo);
				// Closing the window here limits each AllowWeaponHit to a single hit.
				this.hitEnabled = false;
			}
			// END HIT SECTION
		}
	}
}

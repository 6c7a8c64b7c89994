#pragma warning disable 109

using System;
using UnityEngine;

public enum ENEMY_ATTACK_TYPE
{
	PROXIMITY = 0,
	RECOVERING = 1
}

/// <summary>
/// Per-enemy stats, attack style, behaviour and loot counts set in the inspector. This class only
/// holds data and has no methods.
/// </summary>
[Serializable]
public class EnemyConfig : MonoBehaviour {

	// Memory settings
	public int head = 0;
	public int weapon = 0;
	public int skeletonMaterial;

	// Stats ---
	public float health;

	// setting affecting damage when damage animation occurs.
	public float hitAnimationSpeed = 1.0F;

	public bool hitAnimationOnEveryHit = true;

	// Knockback from damage.
	public float pushBackForce = 0;  

	// Damage Points
	public float damage;

	// Attack speed
	public float attackSpeed;

	// This is used for the recovering type and is a delay
	public float attackDelay;

	public ENEMY_ATTACK_TYPE attackType = ENEMY_ATTACK_TYPE.PROXIMITY;
	public float armor = 0;

	// Behavior
	public ENEMY_BEHAVIOUR_TYPE behaviour = ENEMY_BEHAVIOUR_TYPE.ATTACKER;

	// Loot
	public int dropAmount = 4;
	public int dropAmountBoss = 1;

}

/*
 * Holds an enemy's behaviour type, attack and idle animations, timings and speeds, all set in the
 * inspector.
 */
#pragma warning disable 109

using System;
using UnityEngine;

public enum ENEMY_BEHAVIOUR_TYPE
{
	ATTACKER = 0,
	DEFENSIVE = 1,
	/// <summary>
	/// NORMAL shares the value 0 with ATTACKER, and OFENSIVE shares the value 2 with REFOCUSED.
	/// </summary>
	NORMAL = ATTACKER,
	OFENSIVE = REFOCUSED,
	REFOCUSED = 2  

}

[Serializable]
public class EnemyBehaviour : MonoBehaviour {
	public ENEMY_BEHAVIOUR_TYPE behaviourType;
	public ENEMY_ATTACK_ANIM animationAttack;
	public ENEMY_IDLE_ANIM animationIdle;

	public float idleTime;

	public float fleeTimer;
	public float speed;
	public float fleeSpeed;
	public float attackSpeed;
}

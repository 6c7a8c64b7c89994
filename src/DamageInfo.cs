using UnityEngine;

/// <summary>
/// One hit: how much damage, of which kind, whether it pushes back, and where it came from.
/// </summary>
[System.Serializable]
public class DamageInfo
{
	public enum ATTACK_TYPE
	{
		GENERAL,
		MELEE,
		FIREBALL,
		FIRE,
		ARROW,
		RED_DRAGON,
		GREEN_DRAGON,
		BLUE_DRAGON,
		YELLOW_DRAGON
	}

	public float damage;
	public ATTACK_TYPE attackType;
	public bool pushBack;
	public Vector3 forcePoint;
	public Vector2 ragdollOnKillForce;

	public DamageInfo(float damage, ATTACK_TYPE type, Vector2 ragdollOnKillForce)
	{
		this.damage = damage;
		this.attackType = type;
		this.ragdollOnKillForce = ragdollOnKillForce;
	}
}

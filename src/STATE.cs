/// <summary>
/// States of the player and of the enemies; each uses the ones its ChangeState handles.
/// </summary>
public enum STATE
{
	IDLE,
	WALK,
	RUN,
	ATTACK,
	HIT,
	DYING,
	DEAD,
	SPAWN,
	SPAWN2,
	RESPAWN,
	DEFEND,
	ATTACK_DEFENDED,
	SKILL,
	FLEE,
	ATTACK_IDLE
}

/// <summary>
/// Same members and order as FIREBALL_STATE, yet a separate type; IDLE is 0.
/// </summary>
public enum MAGIC_STATE
{
	IDLE,
	RUN,
	HIT
}

/// <summary>
/// Three members numbered from 0: IDLE, RUN, HIT; IDLE is the default.
/// </summary>
public enum FIREBALL_STATE
{
	IDLE,
	RUN,
	HIT
}

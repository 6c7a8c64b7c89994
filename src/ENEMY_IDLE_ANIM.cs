/// <summary>
/// A single-member enum; IDLE1 is value 0 and so also its default.
/// </summary>
public enum ENEMY_IDLE_ANIM
{
	IDLE1
}

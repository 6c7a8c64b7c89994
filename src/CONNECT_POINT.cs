/// <summary>
/// The side of a level piece that a corridor connects to; NONE for the first room.
/// </summary>
public enum CONNECT_POINT
{
	NONE,
	LEFT,
	RIGHT,
	UP,
	DOWN
}

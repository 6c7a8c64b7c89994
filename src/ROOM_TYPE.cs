/// <summary>
/// Kinds of room; NORMAL, the only value, is zero.
/// </summary>
public enum ROOM_TYPE
{
	NORMAL
}

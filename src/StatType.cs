/// <summary>
/// Kinds of stat by which StatController.GetStatEntry looks entries up.
/// </summary>
public enum StatType
{
	HEALTH,
	MANA,
	DEFENSE,
	STRENGTH,
	MAGIC_INT
}

/// <summary>
/// The first value is the plain melee enemy, every enemy's default; archers and dragons shoot.
/// </summary>
public enum ENEMY_TYPE
{
	SKELETON,
	GOBLIN_ARCHER,
	DRAGON
}

/// <summary>
/// What something costs, in gems; Profile.Charge takes it.
/// </summary>
[System.Serializable]
public class ItemCost
{
	public int cost;
}

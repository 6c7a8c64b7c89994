using UnityEngine;

/// <summary>
/// The exit room's boss area: the player entering it, while the dungeon has a boss, starts the
/// boss room once.
/// </summary>
[System.Serializable]
public class BossRoom : MonoBehaviour
{
	public bool entered;

	public void OnTriggerEnter(Collider other)
	{
		if (entered || other.gameObject != Globals.thePlayer || Globals.m_instance.bossPool == null)
			return;
		entered = true;
		Globals.m_instance.BossRoomEnter();
	}
}

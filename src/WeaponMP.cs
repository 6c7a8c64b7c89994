/*
 * Declares a MonoBehaviour that holds only an empty initialization region.
 */
using UnityEngine;

public class WeaponMP : MonoBehaviour {
	#region INITIALIZATION
	#endregion	
}

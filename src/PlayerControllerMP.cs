/*
 * Declares a MonoBehaviour with no members beyond an empty initialization region.
 */
using UnityEngine;

public class PlayerControllerMP : MonoBehaviour
{
	#region INITIALIZATION


	#endregion
}

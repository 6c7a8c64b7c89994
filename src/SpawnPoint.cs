/*
 * Draws the Player Icon.tif gizmo at this object's position in the Scene view.
 */
#pragma warning disable 109

using System;
using UnityEngine;

[Serializable]
public class SpawnPoint : MonoBehaviour {

	// Methods
	public virtual void OnDrawGizmos() {
		Gizmos.DrawIcon(this.transform.position, "Player Icon.tif");
	}
}

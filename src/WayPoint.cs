#pragma warning disable 109
	
using System;
using UnityEngine;

/// <summary>
/// Tells Globals when the tagged player enters this trigger. The player reference is static and
/// shared by every way point.
/// </summary>
[Serializable]
public class WayPoint : MonoBehaviour {

	// static info - one copy of this script is copied for each way point instance but the player's GameObject remains the same.
	[NonSerialized]
	public static GameObject thePlayer;

	// Methods
	public virtual void Start() {
		WayPoint.thePlayer = GameObject.FindWithTag("Player");
	}

	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject == WayPoint.thePlayer) {
			Globals.NotifyWayPoint(this.transform);
		}
	}
}

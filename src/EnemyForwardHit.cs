/*
 * Forwards each Hit call and its DamageInfo to parentObj's Hit handlers through SendMessage.
 */
#pragma warning disable 109
	
using System;
using UnityEngine;

[Serializable]
public class EnemyForwardHit : MonoBehaviour {

	public GameObject parentObj;

	// Methods
	public virtual void Hit(DamageInfo damageInfo) {
		this.parentObj.SendMessage("Hit", damageInfo);
	}
}

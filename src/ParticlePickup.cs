/*
 * Collected spawns collectedParticle at this object's position and then destroys the object, while
 * entering the trigger does nothing.
 */
#pragma warning disable 109

using System;
using UnityEngine;

[Serializable]
public class ParticlePickup : MonoBehaviour {

	public ParticleEmitter emitter;
	public int index;
	public GameObject collectedParticle;

	// Methods
	public virtual void OnTriggerEnter(Collider other) {
	}

	public virtual void Collected() {
		Instantiate(this.collectedParticle, this.transform.position, Quaternion.identity);
		Destroy(this.gameObject);
	}
}

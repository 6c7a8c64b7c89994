/*
 * An empty component whose RequireComponent attribute makes Unity add a ParticleEmitter to the
 * same object.
 */
#pragma warning disable 109

using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(ParticleEmitter))]
public class PickupManager : MonoBehaviour {
}

/*
 * An empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
#pragma warning disable 109

using System;
using UnityEngine;

[Serializable]
public class OrbGizmo : MonoBehaviour {
}

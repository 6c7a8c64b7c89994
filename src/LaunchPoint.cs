/*
 * A serializable plain data holder that pairs a position with a rotation.
 */
#pragma warning disable 109

using System;
using UnityEngine;

[Serializable]
public class LaunchPoint {

	public Vector3 pos;
	public Quaternion rot;
}

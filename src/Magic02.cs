/*
 * Starts beside the target, offset 2 along x and 1.5 up, then orbits it.
 */
using UnityEngine;

public class Magic02 : MonoBehaviour
{
	public Transform target;

	public void Start ()
	{
		transform.position = target.position;
		Vector3 position = transform.position;
		position.x += 2;
		position.y += 1.5f;
		transform.position = position;
	}

	public void Update ()
	{
		// Turns 360 degrees per second around the target's vertical axis, one full orbit each
		// second.
		transform.RotateAround (target.position, Vector3.up,  360 * Time.deltaTime);
	}
}

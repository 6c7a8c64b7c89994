/*
 * Moves an object along a falling arc from the point and velocity that Bounce sets, using its own
 * tracked position. Each frame it casts a ray over the coming step and disables itself when
 * something in collisionMask is hit.
 */
using System;
using UnityEngine;


[Serializable]
public class DroppableMover : MonoBehaviour
{
	public float gravity;
	public LayerMask collisionMask;
	private Vector3 velocity;

	private Vector3 position;

	public DroppableMover()
	{
		this.gravity = 10f;
		this.velocity = Vector3.zero;
	}

	public virtual void Bounce(Vector3 force)
	{
		this.position = base.transform.position;
		this.velocity = force;
	}

	public virtual void Update()
	{
		this.velocity.y = this.velocity.y - this.gravity * Time.deltaTime;
		Vector3 step = this.velocity * Time.deltaTime;
		float distance = step.magnitude;
		// The ray covers the full step before the object moves, so a fast step stops short of a
		// collider instead of passing through it in one frame.
		if (Physics.Raycast(this.position, step, distance, this.collisionMask))
		{
			base.enabled = false;
			return;
		}
		this.position += step;
		// The drawn position sits 0.75 above the tracked point, so the ray starts below the
		// visible object.
		base.transform.position = new Vector3(this.position.x, this.position.y + 0.75f, this.position.z);
	}
}

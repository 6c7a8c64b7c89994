/*
 * Spins the object about its Y axis at 45 degrees per second, and pauses while no camera sees it.
 */
using System;
using UnityEngine;


[Serializable]
public class ObjectRotator : MonoBehaviour
{
	public ObjectRotator()
	{
	}

	public virtual void Update()
	{
		base.transform.Rotate(0, 45 * Time.deltaTime, 0);
	}

	public virtual void OnBecameVisible()
	{
		this.enabled = true;
	}

	public virtual void OnBecameInvisible()
	{
		this.enabled = false;
	}
}

/*
 * Keeps the object turned toward the main camera every frame, and switches Update off while no
 * camera sees its renderer.
 */
using System;
using UnityEngine;


[Serializable]
public class FuelCellGlowLookAt : MonoBehaviour
{
	public FuelCellGlowLookAt()
	{
	}

	public virtual void Update()
	{
		base.transform.LookAt(Camera.main.transform);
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

/*
 * Scrolls the renderer's main texture diagonally at scrollSpeed per second, computing the offset
 * from total game time rather than accumulating it.
 */
using System;
using UnityEngine;


[Serializable]
public class FenceTextureOffset : MonoBehaviour
{
	public float scrollSpeed;

	public FenceTextureOffset()
	{
		this.scrollSpeed = 0.25f;
	}

	public virtual void FixedUpdate()
	{
		float offset = Time.time * this.scrollSpeed;
		base.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset, offset);
	}
}

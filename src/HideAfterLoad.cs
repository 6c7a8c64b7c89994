/*
 * Waits waitTime seconds after the object starts, then moves it 1000 units down and deactivates it
 * together with all its children.
 */
using System;
using System.Collections;
using UnityEngine;


[Serializable]
public class HideAfterLoad : MonoBehaviour
{
	public float waitTime;

	public HideAfterLoad()
	{
		this.waitTime = 1;
	}

	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(this.waitTime);
		Vector3 position = base.gameObject.transform.position;
		position.y = position.y - 1000;
		base.gameObject.transform.position = position;
		base.gameObject.SetActiveRecursively(false);
	}
}

using UnityEngine;

/// <summary>
/// Keeps the camera distance behind and height above its target, looking at it.
/// </summary>
[System.Serializable]
public class SmoothFollow : MonoBehaviour
{
	public static SmoothFollow instance;

	public Transform target;
	public float distance = 10;
	public float height = 10;

	public void Awake()
	{
		instance = this;
	}

	public void LateUpdate()
	{
		if (!target)
			return;
		transform.position = target.position - Vector3.forward * distance + Vector3.up * height;
		transform.LookAt(target);
	}
}

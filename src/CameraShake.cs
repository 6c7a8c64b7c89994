using UnityEngine;

/// <summary>
/// Shakes the camera by up to amount units for duration seconds, on top of where it follows to.
/// </summary>
[System.Serializable]
public class CameraShake : MonoBehaviour
{
	public static CameraShake instance;

	public float shakeAmount;
	public float shakeEnd;

	public void Awake()
	{
		instance = this;
	}

	public void Shake(float duration, float amount)
	{
		shakeEnd = Time.time + duration;
		shakeAmount = amount;
	}

	public void LateUpdate()
	{
		if (Time.time < shakeEnd)
			transform.position += new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
	}
}

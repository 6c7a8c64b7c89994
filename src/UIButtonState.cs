using UnityEngine;

/// <summary>
/// NGUI-style state of a button: whether it can be pressed, and the number it stands for.
/// </summary>
[System.Serializable]
public class UIButtonState : MonoBehaviour
{
	public bool isEnabled = true;
	public int paramInt;

	public void SetEnable(bool enable)
	{
		isEnabled = enable;
	}
}

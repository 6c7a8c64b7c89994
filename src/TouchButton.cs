using UnityEngine;

/// <summary>
/// On-screen button that stays clicked while NGUI presses it.
/// </summary>
[System.Serializable]
public class TouchButton : MonoBehaviour
{
	public bool isClicked;

	public void OnPress(bool isPressed)
	{
		isClicked = isPressed;
	}
}

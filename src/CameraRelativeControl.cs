using UnityEngine;

/// <summary>
/// Moves the character from the stick relative to the camera: a full push runs faster than
/// PlayerController.walkToRunSpeed, a small one walks. It does not move while attacking.
/// </summary>
[System.Serializable]
public class CameraRelativeControl : MonoBehaviour
{
	public TouchButton btnAttack;
	public TouchButton btnDefence;
	public Transform cameraTransform;
	public float maxSpeed = 14;
	public bool isMoving;
	public bool isAttacking;

	PlayerController playerController;
	CharacterController characterController;

	public void Awake()
	{
		playerController = (PlayerController)GetComponent(typeof(PlayerController));
		characterController = (CharacterController)GetComponent(typeof(CharacterController));
	}

	public void Update()
	{
		STATE state = playerController.state;
		if (isAttacking || (state != STATE.IDLE && state != STATE.WALK && state != STATE.RUN))
			return;

		Vector3 forward = cameraTransform.forward;
		forward.y = 0;
		forward = forward.normalized;
		Vector3 right = new Vector3(forward.z, 0, -forward.x);
		Vector3 stick = right * Input.GetAxis("Horizontal") + forward * Input.GetAxis("Vertical");
		float push = Mathf.Clamp01(stick.magnitude);

		isMoving = push > 0;
		if (isMoving)
			transform.rotation = Quaternion.LookRotation(stick);
		characterController.SimpleMove(stick.normalized * push * maxSpeed);
	}
}

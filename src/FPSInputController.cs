using UnityEngine;

/// <summary>
/// Walks the player with the movement axes, along where the main camera looks. The speed follows
/// the "fast_movement" upgrade; UpdateSpeed reads it again after a change.
/// </summary>
public class FPSInputController : MonoBehaviour
{
	[SerializeField]
	private float walkSpeed = 2f;

	private float speed;

	private CharacterController characterController;

	private void Start()
	{
		characterController = GetComponent<CharacterController>();
		UpdateSpeed();
	}

	public void UpdateSpeed()
	{
		speed = walkSpeed * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("fast_movement");
	}

	private void Update()
	{
		Transform view = Camera.main.transform;
		Vector3 forward = new Vector3(view.forward.x, 0, view.forward.z).normalized;
		Vector3 right = new Vector3(view.right.x, 0, view.right.z).normalized;
		Vector3 move = forward * Input.GetAxis("Vertical") + right * Input.GetAxis("Horizontal");
		if (move.magnitude > 1f)
		{
			move = move.normalized;
		}
		characterController.SimpleMove(move * speed);
	}
}

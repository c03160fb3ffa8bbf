using UnityEngine;

/// <summary>
/// A handheld tool the player turns with the mouse while holding the action button, from the pose
/// it had when prepared; it is back in that pose when put away.
/// </summary>
public class RotateObjectByMouse : MonoBehaviour
{
	public Vector3 axis = Vector3.up;
	public float speed = 100f;

	private Quaternion startRotation;
	private bool prepared;

	public void Prepare()
	{
		startRotation = transform.localRotation;
		prepared = true;
	}

	private void OnDisable()
	{
		if (prepared)
		{
			transform.localRotation = startRotation;
		}
		prepared = false;
	}

	private void Update()
	{
		if (prepared && Singleton<InputManager>.Instance.GameplayMechanicActionButton())
		{
			transform.Rotate(axis, Singleton<InputManager>.Instance.GameplayMouseX() * speed * Time.deltaTime);
		}
	}
}

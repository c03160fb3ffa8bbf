using UnityEngine;

/// <summary>
/// Orbit of the main camera around the part or system being worked on: the right mouse button
/// turns it and the scroll wheel zooms between the distance limits.
/// </summary>
public class OrbitCamera : MonoBehaviour
{
	[SerializeField]
	private float minDistance = 0.5f;

	[SerializeField]
	private float maxDistance = 3f;

	[SerializeField]
	private float speed = 3f;

	[SerializeField]
	private float zoomSpeed = 2f;

	[HideInInspector]
	public float distance = 3f;

	private Vector3 target;

	private float x;

	private float y;

	/// <summary>
	/// Starts the orbit from the way the camera looks now, around the object pointed at (the system
	/// just clicked), or else the point ahead.
	/// </summary>
	public void Init()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		GameObject pointed = GameScript.Get().GetIOMouseOverGO();
		target = pointed ? pointed.transform.position : transform.position + transform.forward * distance;
	}

	public void ChangeTarget(Transform newTarget)
	{
		target = newTarget.position;
	}

	/// <summary>
	/// Looks at the middle of the bounds from far enough to see all of them.
	/// </summary>
	public void ChangeTargetToVector(Bounds bounds)
	{
		target = bounds.center;
		distance = Mathf.Clamp(bounds.size.magnitude * 1.5f, minDistance, maxDistance);
	}

	public void SetMaxDistance()
	{
		distance = maxDistance;
	}

	private void LateUpdate()
	{
		if (Input.GetMouseButton(1))
		{
			x += Singleton<InputManager>.Instance.GameplayMouseX() * speed;
			y -= Singleton<InputManager>.Instance.GameplayMouseY() * speed;
		}
		y = Mathf.Clamp(y, -80f, 80f);
		distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * zoomSpeed, minDistance, maxDistance);
		transform.rotation = Quaternion.Euler(y, x, 0);
		transform.position = target - transform.forward * distance;
	}
}

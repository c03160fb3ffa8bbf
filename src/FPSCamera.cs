using UnityEngine;

/// <summary>
/// First-person mouse look on the main camera. Prepare turns it into a fixed view (seat, workshop
/// views): placed at a point and looking around a base rotation within limits. In photo mode the
/// scroll wheel sets the field of view, Q/E roll, R/F height and Z/X the focus distance.
/// </summary>
public class FPSCamera : MonoBehaviour
{
	[HideInInspector]
	public float m_Yaw;

	[HideInInspector]
	public float m_Pitch;

	[HideInInspector]
	public bool IsReady;

	[SerializeField]
	private float pitchLimit = 85f;

	private bool fixedView;

	private Quaternion baseRotation;

	/// <summary>
	/// Pitch from x to y and yaw from z to w, in degrees around the base rotation.
	/// </summary>
	private Vector4 limits;

	private bool photoMode;

	private float roll;

	private float height;

	private float focus = 10f;

	private float normalFov;

	private void Start()
	{
		IsReady = true;
	}

	public void Prepare(Vector3 position, Vector3 rotation, Vector4 limit)
	{
		transform.position = position;
		baseRotation = Quaternion.Euler(rotation);
		limits = limit;
		m_Yaw = 0;
		m_Pitch = 0;
		fixedView = true;
	}

	/// <summary>
	/// Back to the free look on the player.
	/// </summary>
	public void Release()
	{
		fixedView = false;
	}

	public void EnablePhotoMode(bool enable)
	{
		Camera camera = GetComponent<Camera>();
		if (enable)
		{
			normalFov = camera.fieldOfView;
		}
		else
		{
			camera.fieldOfView = normalFov;
			transform.localPosition -= new Vector3(0, height, 0);
		}
		photoMode = enable;
		roll = 0;
		height = 0;
	}

	private void LateUpdate()
	{
		float sensitivity = GameSettings.inputFPS_MouseLookSensitivity.x * GameSettings.input_mouseSens;
		m_Yaw += Singleton<InputManager>.Instance.GameplayMouseX() * sensitivity;
		m_Pitch -= Singleton<InputManager>.Instance.GameplayMouseY() * sensitivity * (GameSettings.input_invert ? -1 : 1);
		if (photoMode)
		{
			UpdatePhoto();
		}
		if (fixedView)
		{
			m_Pitch = Mathf.Clamp(m_Pitch, limits.x, limits.y);
			m_Yaw = Mathf.Clamp(m_Yaw, limits.z, limits.w);
			transform.rotation = baseRotation * Quaternion.Euler(m_Pitch, m_Yaw, roll);
		}
		else
		{
			m_Pitch = Mathf.Clamp(m_Pitch, -pitchLimit, pitchLimit);
			transform.localRotation = Quaternion.Euler(m_Pitch, m_Yaw, roll);
		}
	}

	private void UpdatePhoto()
	{
		Camera camera = GetComponent<Camera>();
		camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - Input.GetAxis("Mouse ScrollWheel") * 10f, 10f, 90f);
		roll = Mathf.Clamp(roll + KeyAxis(KeyCode.E, KeyCode.Q) * 30f * Time.deltaTime, -45f, 45f);
		float rise = Mathf.Clamp(height + KeyAxis(KeyCode.F, KeyCode.R) * Time.deltaTime, -1f, 1f) - height;
		height += rise;
		transform.localPosition += new Vector3(0, rise, 0);
		focus = Mathf.Clamp(focus + KeyAxis(KeyCode.Z, KeyCode.X) * 5f * Time.deltaTime, 0.1f, 100f);
		PhotoMode.Get().UpdateCameraGUI(transform.position.y, roll, camera.fieldOfView, focus);
	}

	private float KeyAxis(KeyCode minus, KeyCode plus)
	{
		return (Input.GetKey(plus) ? 1f : 0f) - (Input.GetKey(minus) ? 1f : 0f);
	}
}

using UnityEngine;

/// <summary>
/// On the main camera: picks which camera behaviour is active. It follows the game mode (walking
/// modes use the FPS camera, part modes the orbit camera) and places the camera at the workshop
/// views. Back to FPS, the camera returns to where it sat on the player.
/// </summary>
public class CameraManager : MonoBehaviour
{
	[SerializeField]
	private Transform[] paintshopPositions;

	[SerializeField]
	private Transform repairTablePosition;

	[SerializeField]
	private Transform warehousePosition;

	private static CameraManager m_instance = null;

	private CameraState state = CameraState.FPS;

	private gameMode lastMode = gameMode.None;

	private Transform homeParent;

	private Vector3 homePosition;

	private Quaternion homeRotation;

	private float zoom;

	public FPSCamera MyFixedCamera { get; private set; }

	public OrbitCamera MyOrbitCamera { get; private set; }

	private void Awake()
	{
		m_instance = this;
		MyFixedCamera = GetComponent<FPSCamera>();
		MyOrbitCamera = GetComponent<OrbitCamera>();
		homeParent = transform.parent;
		homePosition = transform.localPosition;
		homeRotation = transform.localRotation;
	}

	private void Update()
	{
		gameMode mode = GameMode.Get().GetCurrentMode();
		if (mode == lastMode)
		{
			return;
		}
		lastMode = mode;
		switch (mode)
		{
			case gameMode.Garage:
			case gameMode.GarageDisassemble:
			case gameMode.GarageAssemble:
				ChangeCamera(CameraState.FPS);
				break;
			case gameMode.PartSelect:
			case gameMode.PartSelectMount:
			case gameMode.PartMount:
			case gameMode.PartUnMount:
			case gameMode.GroupMount:
			case gameMode.GroupUnMount:
				ChangeCamera(CameraState.Orbit);
				break;
		}
	}

	public void ChangeCamera(CameraState newState)
	{
		// FPS is applied again each time: the seat view moves the camera without telling the manager.
		if (newState == state && newState != CameraState.FPS)
		{
			return;
		}
		transform.SetParent(homeParent, false);
		transform.localPosition = homePosition;
		transform.localRotation = homeRotation;
		MyFixedCamera.Release();
		state = newState;
		MyFixedCamera.enabled = newState != CameraState.Orbit;
		MyOrbitCamera.enabled = newState == CameraState.Orbit;
		if (newState == CameraState.Orbit)
		{
			MyOrbitCamera.distance = zoom;
		}
	}

	/// <summary>
	/// Keeps the orbit distance, which the orbit camera starts from next time.
	/// </summary>
	public void SaveZoom()
	{
		zoom = MyOrbitCamera.distance;
	}

	public void EnterToPaintshop(int position)
	{
		SetFixed(paintshopPositions[position]);
	}

	public void ExitFromPaintshop()
	{
		ChangeCamera(CameraState.FPS);
	}

	public void EnterToRepairTable()
	{
		SetFixed(repairTablePosition);
	}

	public void EnterToWarehouse()
	{
		SetFixed(warehousePosition);
	}

	public void EnterToOilRefill(Transform cameraPosition)
	{
		SetFixed(cameraPosition);
	}

	/// <summary>
	/// Puts the camera at a view; the look stays free around it.
	/// </summary>
	private void SetFixed(Transform view)
	{
		ChangeCamera(CameraState.Fixed);
		transform.SetParent(view, false);
		MyFixedCamera.Prepare(view.position, view.eulerAngles, new Vector4(-40, 40, -60, 60));
	}

	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	public static CameraManager Get()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<CameraManager>();
		}
		return m_instance;
	}
}

/*
 * Orbits the main camera around a parking target, with yaw measured relative to the target's
 * heading so the view turns with it. Input is either a mouse drag or, with SimulateInput, a steady
 * automatic yaw plus mouse-driven pitch; rotation and position are applied directly each
 * LateUpdate while distance and field of view are eased. SetTarget sizes the allowed distance
 * range from the target's world bounds. Pause stores the local pose and disables the component;
 * Resume restores it and re-enables.
 */
using OrbCreationExtensions;
using UnityEngine;

public class CameraOrbitParking : MonoBehaviour
{
    public Transform target;
    public float distance = 6.6f;
    public float SimulateInputSpeed = 3f;

    public bool zoomAsFov;
    public bool zoomAsDistance;
    public float fov = 35f;
    public float fovMin = 35f;
    public float fovMax = 35f;
    public float fovSpeed = 50f;

    public bool SimulateInput;
    public float xSpeed;
    public float ySpeed;
    public float distSpeed = 10.0f;

    public float yMinLimit = 0f;
    public float yMaxLimit = 180f;
    public float maxLimitDistance = 2f;

    private float distMinLimitZ = 5f;
    private float distMaxLimitZ = 15f;

    public float distDamping = 4.0f;
    public float fovDamping = 4.0f;

    /// <summary>
    /// The serialized starting yaw and pitch are used as they are; Start does not overwrite them
    /// from the transform.
    /// </summary>
    [SerializeField]
    private float x = 160f;
    [SerializeField]
    private float y = 10f;
    private float dist;
    private Vector3 pos;
    private Vector3 rot;
    private float fovSmooth;

    public bool forShots;

    private void Awake()
    {
        if (forShots)
        {
            Camera.main.transform.eulerAngles = new Vector3(12f, 90f, 0);
            fov = 40;
        }

        dist = distance;
        fovSmooth = fov;
    }

    private void Start()
    {
        Vector3 angles = transform.eulerAngles;
    }

    private void OnEnable()
    {
        Camera.main.fieldOfView = fov;
    }

    private void Pause()
    {
        pos = transform.localPosition;
        rot = transform.localEulerAngles;
        enabled = false;
    }

    private void Resume()
    {
        transform.localEulerAngles = rot;
        transform.localPosition = pos;
        enabled = true;
    }

    private void LateUpdate()
    {

        if (target == null)
            return;

        #region Input and calculations
        if (UIManager.Get().IsActive(UIPanel.ShowroomSelectCar))
            return;

        if (UIManager.Get().IsActive(UIPanel.CarPaintMenu))
            return;

        if (!target)
            return;

        if (UIManager.Get().IsActive(UIPanel.ShowroomSelectCar) ||
            UIManager.Get().IsActive(UIPanel.CarPaintMenu) ||
            UIManager.Get().IsActive(UIPanel.PieMenu))
            return;

        // The hold-to-move hint is set on every frame the camera is allowed to move.
        UIManager.Get().SetIODescription("", UIHelper.HoldMove);

        if (SimulateInput)
        {
            // Auto-yaw advances SimulateInputSpeed × xSpeed degrees per second; xSpeed has no
            // initializer, so it is 0 and nothing turns unless it is set in the Inspector.
            x += SimulateInputSpeed  *xSpeed * Time.deltaTime;

            if (Input.GetMouseButton(0))
                y -= Input.GetAxis("Mouse Y") * ySpeed;
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                x += Input.GetAxis("Mouse X") * xSpeed;
                y -= Input.GetAxis("Mouse Y") * ySpeed;
            }
        }

        float scroll = Input.GetAxis("Mouse ScrollWheel");

        if (zoomAsFov)
        {
            fov -= scroll * fovSpeed;
        }

        if (zoomAsDistance)
        {
            distance -= scroll * distSpeed;
        }

        // Clamp the vertical axis for the orbit
        fov = Mathf.Clamp(fov, fovMin, fovMax);
        // With the default 0..180 limits, −10 wraps to 350 and, since 350−90 is not under 180,
        // snaps to 0; 200 wraps to −160, back to 200, and 200−90=110 gives 180.
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        // The limits are 5 and 15 until SetTarget replaces them; zoomAsDistance defaults to off,
        // so only this clamp changes distance.
        distance = Mathf.Clamp(distance, distMinLimitZ, distMaxLimitZ);


        // Lerp the distance, before it's applied so there's no harsch change in distance
        dist = Mathf.Lerp(dist, distance, distDamping * Time.deltaTime);

        // Set the rotation and position of the camera
        transform.rotation = Quaternion.Euler(y, x + target.rotation.eulerAngles.y, 0);
        // The camera sits dist units behind its own facing from the target's position, with no
        // depth offset.
        transform.position = (transform.rotation * new Vector3(0, 0, -dist)) + target.position;

        // Fov 
        fovSmooth = Mathf.Lerp(fovSmooth, fov, fovDamping * Time.deltaTime);
        Camera.main.fieldOfView = fovSmooth;
        #endregion
    }

    /// <summary>
    /// Minimum distance is the bounds depth scaled by distan, and the maximum adds
    /// maxLimitDistance: depth 4.5 and distan 1.2 give 5.4 to 7.4.
    /// </summary>
    private void SetTarget(GameObject targetPoint, float distan)
    {
        target = targetPoint.transform;
        Debug.Log("Pozycja: " + transform.position + " rotacja: " + transform.eulerAngles);
        Vector3 bound = targetPoint.GetWorldBounds().size;

        distMinLimitZ = bound.z * distan;
        distMaxLimitZ = distMinLimitZ + maxLimitDistance;
    }
    private float ClampAngle(float a, float min, float max)
    {
        while (max < min)
            max += 360;

        while (a > max)
            a -= 360;

        while (a < min)
            a += 360;

        if (a > max)
            return (a - (max + min) * 0.5) < 180f ? max : min;

        return a;
    }
}

/*
 * Orbits the main camera around target while the left mouse button is held, with the scroll wheel
 * zooming through field of view, distance or both. Each LateUpdate clamps the target values, then
 * eases the live distance, rotation and field of view toward them so motion stays smooth. Nothing
 * moves without a target or while the showroom car-select or car-paint panels are open. Disabling
 * stores the local pose and enabling restores it.
 */
using UnityEngine;

public class CameraOrbitPaintshop : MonoBehaviour
{
    public Transform menuEnabled;
    public Transform target;
    public float distance = 10.0f;

    public bool zoomAsFov;
    public bool zoomAsDistance = true;
    public float fov = 45.0f;
    public float fovMin = 20.0f;
    public float fovMax = 45.0f;
    public float fovSpeed = 45.0f;

    public float xSpeed = 5.0f;
    public float ySpeed = 2.5f;
    public float distSpeed = 10.0f;

    public float yMinLimit = -20.0f;
    public float yMaxLimit = 80.0f;
    public float distMinLimit = 5.0f;
    public float distMaxLimit = 50.0f;

    public float orbitDamping = 4.0f;
    public float distDamping = 4.0f;
    public float fovDamping = 4.0f;

    public bool forShots;

    private float x;
    private float y;
    private float dist;
    private Vector3 pos;
    private Vector3 rot;
    private float fovSmooth;

    /// <summary>
    /// forShots overrides the camera angle and fov before dist and fovSmooth are seeded, so the
    /// eased values start at the override.
    /// </summary>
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
        x = angles.y;
        y = angles.x;
    }

    /// <summary>
    /// On the first enable pos and rot are still zero, so the camera is put at its parent's origin
    /// before Start reads its angles.
    /// </summary>
    private void OnEnable()
    {
        transform.localPosition = pos;
        transform.localEulerAngles = rot;

        Camera.main.fieldOfView = fov;
    }

    private void OnDisable()
    {
        pos = transform.localPosition;
        rot = transform.localEulerAngles;

    }

    private void LateUpdate()
    {
        if (!target)
            return;

        #region Input and calculations

        if (UIManager.Get().IsActive(UIPanel.ShowroomSelectCar))
            return;

        if (UIManager.Get().IsActive(UIPanel.CarPaintMenu))
            return;

        if (Input.GetMouseButton(0))
        {
            x += Input.GetAxis("Mouse X") * xSpeed;
            y -= Input.GetAxis("Mouse Y") * ySpeed;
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
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        distance = Mathf.Clamp(distance, distMinLimit, distMaxLimit);

        // This is for wall attaching
        float comp = -Vector3.Dot(target.forward, transform.forward);

        // Lerp the distance, before it's applied so there's no harsch change in distance
        dist = Mathf.Lerp(dist, distance, distDamping * Time.deltaTime);

        // Set the rotation and position of the camera
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(y, x, 0), Time.deltaTime * orbitDamping);
        // comp is the negated dot of the target's and camera's forward vectors, in −1..1, and is
        // added to world Z; a camera facing the target's way gives dot 1, shifting it 1 unit
        // toward −Z.
        transform.position = (transform.rotation * new Vector3(0, 0, -dist)) + target.position + new Vector3(0, 0, comp);

        // Fov 
        fovSmooth = Mathf.Lerp(fovSmooth, fov, fovDamping * Time.deltaTime);
        Camera.main.fieldOfView = fovSmooth;
        #endregion
    }

    /// <summary>
    /// Wraps a into [min, max] in 360° steps and, if it still lands outside, snaps to the nearer
    /// limit. With −20..80: −30 becomes 330, and 330−30=300 is not under 180, so −20; 100 becomes
    /// −260, then 100, and 100−30=70 gives 80.
    /// </summary>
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

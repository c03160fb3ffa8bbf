/*
 * Showroom orbit camera around a car target, driven through InputManager so it works with mouse or
 * console controls. Each LateUpdate it stops while any of four menu panels is open, otherwise sets
 * a control hint, turns input into target yaw and pitch, clamps them along with zoom, then slerps
 * rotation and eases distance and field of view. SetTarget resets the view angles and derives both
 * the distance range and a height and depth offset from the car's world bounds. Pause and Resume
 * store and restore the local pose around disabling.
 */
using OrbCreationExtensions;
using UnityEngine;

public class CameraOrbitShowroom : MonoBehaviour
{
    public Transform menuEnabled;
    public Transform target;
    public float distance = 4.0f;
    public float SimulateInputSpeed = 3f;

    public bool zoomAsFov;
    public bool zoomAsDistance;
    public float fov = 45.0f;
    public float fovMin = 30.0f;
    public float fovMax = 50.0f;
    public float fovSpeed = 50.0f;

    public bool SimulateInput;
    public float xSpeed = 5.0f;
    public float ySpeed = 5.0f;
    private float shiftTargetZ;
    private float shiftTargetY;
    public float distSpeed = 10.0f;

    public float yMinLimit = 0;
    public float yMaxLimit = 180f;
    public float maxLimitDistance = 2f;

    private float distMinLimitZ = 5f;
    private float distMaxLimitZ = 15f;

    public float orbitDamping = 4.0f;
    public float distDamping = 4.0f;
    public float fovDamping = 4.0f;

    private float x;
    private float y;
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
        x = angles.y;
        y = angles.x;
    }

    private void OnEnable()
    {
        Camera.main.fieldOfView = fov;
    }

    public void Pause()
    {
        pos = transform.localPosition;
        rot = transform.localEulerAngles;
        enabled = false;
    }

    public void Resume()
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
        if (!target)
            return;

        if (UIManager.Get().IsActive(UIPanel.ShowroomSelectCar) ||
            UIManager.Get().IsActive(UIPanel.CarPaintMenu) ||
            UIManager.Get().IsActive(UIPanel.PieMenu) || UIManager.Get().IsActive(UIPanel.ShowroomCarVersion))
        {
            // Outside console mode the hint is cleared while a panel covers the view; in console
            // mode the previous hint is left.
            if (!GameSettings.ConsoleMode)
                UIManager.Get().SetIODescription("", UIHelper.None);

            return;
        }

        if (GameScript.Get().CurrentSceneType == SceneType.Showroom && GameSettings.ConsoleMode)
            UIManager.Get().SetIODescription("", UIHelper.Showroom);
        else
            UIManager.Get().SetIODescription("", UIHelper.HoldMove);

        if (SimulateInput)
        {
            x += SimulateInputSpeed * xSpeed * Time.deltaTime;

            if (Singleton<InputManager>.Instance.GameplayActionButton())
                y -= Singleton<InputManager>.Instance.UIVertical() * ySpeed;
        }
        else
        {
            // Console sticks move the camera every frame without a held button, and their signs
            // are opposite to those on the UI-axis path.
            if (GameSettings.ConsoleMode)
            {
                x -= Singleton<InputManager>.Instance.GameplayMouseX() * xSpeed;
                y += Singleton<InputManager>.Instance.GameplayMouseY() * ySpeed;
            }
            else if (Singleton<InputManager>.Instance.GameplayActionButton())
            {
                x += Singleton<InputManager>.Instance.UIHorizontal() * xSpeed;
                y -= Singleton<InputManager>.Instance.UIVertical() * ySpeed;
            }
        }

        // Zoom always reads the mouse wheel directly, not through InputManager.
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
        distance = Mathf.Clamp(distance, distMinLimitZ, distMaxLimitZ);

        // This is for wall attaching
        float comp = -Vector3.Dot(target.forward, transform.forward);

        // Lerp the distance, before it's applied so there's no harsch change in distance
        dist = Mathf.Lerp(dist, distance, distDamping * Time.deltaTime);

        // Set the rotation and position of the camera
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(y, x, 0), Time.deltaTime * orbitDamping);
        // comp (−1..1, from the forward-vector dot) scales the depth offset: bounds of 2×1.4×4.5
        // give shiftTargetY 0.35 and shiftTargetZ 0.9, so a camera facing the car's way sits 0.35
        // up and 0.9 toward −Z.
        transform.position = (transform.rotation * new Vector3(0, 0, -dist)) + target.position + new Vector3(0, shiftTargetY, comp * shiftTargetZ);

        // Fov 
        fovSmooth = Mathf.Lerp(fovSmooth, fov, fovDamping * Time.deltaTime);
        Camera.main.fieldOfView = fovSmooth;
        #endregion
    }

    /// <summary>
    /// The target angles jump to yaw −30 and pitch 15, but the rotation slerps there over the
    /// following frames; the distance limits follow the same bounds-depth rule, so depth 4.5 with
    /// distan 1.2 gives 5.4 to 7.4.
    /// </summary>
    public void SetTarget(GameObject targetPoint, float distan)
    {
        target = targetPoint.transform;
        Debug.Log("Pozycja: " + transform.position + " rotacja: " + transform.eulerAngles);
        Vector3 bound = targetPoint.GetWorldBounds().size;
        shiftTargetZ = bound.z * 0.2f;
        shiftTargetY = bound.y * 0.25f;
        distMinLimitZ = bound.z * distan;
        distMaxLimitZ = distMinLimitZ + maxLimitDistance;
        x = -30;
        y = 15;
    }
    /// <summary>
    /// Same wrap-and-snap as the other orbit cameras: with 0..180, 200 wraps to −160, back to 200,
    /// then 200−90=110 snaps to 180.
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

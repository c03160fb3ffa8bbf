/*
 * Each frame forwards the change-camera input to the vehicle camera controller, then sets the main
 * camera's AmplifyOcclusionEffect radius from the resulting mode: 0.1 in Orbit, 1 in every other
 * mode. Start sets the orbit zoom range to 5–15 and the smooth-follow distance to 6.
 */
using UnityEngine;
using VehiclePhysics;
using CameraMode = VehiclePhysics.VPCameraController.Mode;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private VPCameraController vpCamera;

    private void Start()
    {
        vpCamera.orbit.minDistance = 5;
        vpCamera.orbit.maxDistance = 15;

        vpCamera.smoothFollow.distance = 6;
    }

    private void Update()
    {
        if (Singleton<InputManager>.Instance.CarChangeCamera())
        {
            // ChangeCamera runs before the mode check so the radius matches the mode just switched
            // to; both branches apply the same rule, so the radius is reasserted every frame.
            vpCamera.ChangeCamera(true);

            if (vpCamera.mode == CameraMode.Orbit)
            {
                if (Camera.main.gameObject.GetComponent<AmplifyOcclusionEffect>())
                    Camera.main.gameObject.GetComponent<AmplifyOcclusionEffect>().Radius = 0.1f;
            }
            else
            {
                if (Camera.main.gameObject.GetComponent<AmplifyOcclusionEffect>())
                    Camera.main.gameObject.GetComponent<AmplifyOcclusionEffect>().Radius = 1f;
            }
        }
        else
        {
            vpCamera.ChangeCamera(false);

            if (vpCamera.mode == CameraMode.Orbit)
            {
                if (Camera.main.gameObject.GetComponent<AmplifyOcclusionEffect>())
                    Camera.main.gameObject.GetComponent<AmplifyOcclusionEffect>().Radius = 0.1f;
            }
            else
            {
                if (Camera.main.gameObject.GetComponent<AmplifyOcclusionEffect>())
                    Camera.main.gameObject.GetComponent<AmplifyOcclusionEffect>().Radius = 1f;
            }
        }
    }
}

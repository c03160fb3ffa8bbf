/*
 * Drives a vehicle's cockpit visuals by rotating the steering wheel and the speed and rpm needles
 * around their local z axis, and by toggling emission on taillight glass. Values are sampled from
 * the vehicle data bus on each fixed step into interpolated floats. They are then read every
 * rendered frame with the frame ratio, so the needles move smoothly between physics steps.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VehiclePhysics
{
[AddComponentMenu ("Vehicle Physics/Visual Effects", 33)]
public class VPVisualEffects2 : VehicleBehaviour
{
	[Header ("Steering wheel")]
	public Transform steeringWheel;
	public float degreesOfRotation = 420.0f;
	[Header ("Dashboard")]
	public Transform rpmGauge;
	public float rpmMinAngle;
	public float rpmMax = 7000.0f;
	public float rpmMaxAngle = -270.0f;
	public float rpmMaxAngleUnderScale = 188.0f;
	public float rpmToScale = 4000.0f;
	public bool useWithScale = false;
	[Space (5)]
	public Transform speedGauge;
	public float speedMinAngle;
	public float speedMaxKph = 220.0f;
	public float speedMaxAngle = -270.0f;
	/// <summary>
	/// Filled by PrepareGlassMaterials in Awake; SetBrakeLights only touches what is listed here.
	/// </summary>
	private List<Material> materials = new List<Material>();
	[Space (5)]
	public GameObject stalledLightsOn;
	public GameObject stalledLightsOff;
	public GameObject handbrakeLightsOn;
	public GameObject handbrakeLightsOff;
	public GameObject model;
	private InterpolatedFloat m_steerInput = new InterpolatedFloat (0.0f);
	private InterpolatedFloat m_speedMs = new InterpolatedFloat (0.0f);
	private InterpolatedFloat m_engineRpm = new InterpolatedFloat (0.0f);

	/// <summary>
	/// Looks only at renderers under model's direct children whose object name contains
	/// "taillight". Only the part of each material name before the first space is matched. Each
	/// call appends again, with no duplicate check.
	/// </summary>
	public void PrepareGlassMaterials() {
		foreach(Transform child in model.transform) {
			Renderer[] children = child.GetComponentsInChildren<Renderer>();
			foreach(Renderer rend in children) {
				if(rend.gameObject.name.Contains("taillight")) {
					foreach(Material mat in rend.materials) {
						string[] sp = mat.name.Split(' ');
						if(sp[0].Contains("body_glass_red") || sp[0].Contains("body_glass_black") || sp[0].Contains("body_glass_old2_black")) {
							materials.Add(mat);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Only the alpha of the emission colour changes; the RGB stays red in both states.
	/// </summary>
	public void SetBrakeLights(bool lightsOn) {
		foreach(Material mat in materials) {
			if(lightsOn) {
				mat.SetColor("_EmissionColor", new Color(1f, 0f, 0f, 1f));
			}
			else {
				mat.SetColor("_EmissionColor", new Color(1f, 0f, 0f, 0f));
			}
		}
	}
	void Awake () 
	{
		PrepareGlassMaterials();
	}

	public override void FixedUpdateVehicle () 
	{
		// Interpolate steering, speed and rpm
		
		m_steerInput.Set (vehicle.data.Get (Channel.Vehicle, 19) / 10000.0f);
		// The bus stores integers, so the division rescales them before interpolation.
		m_speedMs.Set (vehicle.data.Get (Channel.Vehicle, VehicleData.Speed) / 1000.0f);
		m_engineRpm.Set (vehicle.data.Get (Channel.Vehicle, VehicleData.EngineRpm) / 1000.0f);
	}

	public override void UpdateVehicle () 
	{
		// Channels
		
		int[] inputData = vehicle.data.Get (Channel.Input);
		int[] vehicleData = vehicle.data.Get (Channel.Vehicle);
		
		// Misc values
		
		bool automatic = inputData[9] >= 0;
		
		// Interpolation source ratio

		float sourceRatio = InterpolatedFloat.GetFrameRatio ();
		
		// Steering wheel
	
		if (steeringWheel != null)
		{
			Vector3 euler = steeringWheel.localEulerAngles;
			// Half the rotation goes to each side, so with 420 degrees an input of 1 gives -210.
			euler.z = -0.5f * degreesOfRotation * m_steerInput.GetInterpolated (sourceRatio);
			steeringWheel.localEulerAngles = euler;
		}
		
		// Handbrake

		bool handbrakeLightsOn = automatic && (vehicleData[2] != 0);
		
		// Speedometer
		if (speedGauge != null)
		{
			float speedMs = m_speedMs.GetInterpolated (sourceRatio);
			// Converts m/s to km/h. For example, 30 m/s is 108 km/h, which with the defaults gives
			// about -132.5 degrees.
			float speedKph = speedMs * 3.600f;
			
			Vector3 euler = speedGauge.localEulerAngles;
			euler.z = Mathf.Lerp (speedMinAngle, speedMaxAngle, Mathf.Clamp01 (speedKph / speedMaxKph));
			speedGauge.localEulerAngles = euler;
		}
		
		// Tachometer
		
		if (rpmGauge != null)	
		{
			float rpm = m_engineRpm.GetInterpolated (sourceRatio);
			Vector3 euler = rpmGauge.localEulerAngles;
			if(useWithScale) {
				if(rpm < rpmToScale) {
					// With a zero min angle and the defaults, 2000 rpm gives 94 degrees.
					euler.z = Mathf.Lerp(rpmMinAngle, rpmMaxAngleUnderScale, Mathf.Clamp01 (rpm / (rpmToScale)));
				} else {
					// The excess over rpmToScale is divided by rpmMax, so 5750 rpm gives 0.25 and
					// 188 + 0.25 × (-458) = 73.5 degrees.
					euler.z = Mathf.Lerp(rpmMaxAngleUnderScale, rpmMaxAngle, Mathf.Clamp01 ((rpm - rpmToScale) / (rpmMax)));
				}
			} else {
				euler.z = Mathf.Lerp (rpmMinAngle, rpmMaxAngle, Mathf.Clamp01 (rpm / rpmMax));
			}
			rpmGauge.localEulerAngles = euler;
		}
	}


	/// <summary>
	/// Null entries are skipped, so unassigned slots are ignored.
	/// </summary>
	void SetGameObjectsActive (GameObject[] gameObjects, bool active)
	{
		foreach (GameObject go in gameObjects) 
		{
			if (go != null)
				go.SetActive (active);
		}
	}
}
}

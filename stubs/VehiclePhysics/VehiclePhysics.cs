// Stand-in for the Vehicle Physics plug-in (VehiclePhysics namespace): components hold their settings and data channels; nothing is simulated.
using System;
using UnityEngine;

namespace VehiclePhysics
{
	public enum Channel
	{
		Input,
		Vehicle
	}

	/// <summary>
	/// Integer data channels, read and written in place.
	/// </summary>
	public class VehicleData
	{
		public const int Speed = 0;
		public const int EngineRpm = 1;

		int[][] m_channels = { new int[32], new int[32] };

		public int[] Get(Channel channel) { return m_channels[(int)channel]; }

		public int Get(Channel channel, int index) { return m_channels[(int)channel][index]; }
	}

	/// <summary>
	/// Holds the last two values set, to blend between physics steps.
	/// </summary>
	public class InterpolatedFloat
	{
		float m_previous;
		float m_current;

		public InterpolatedFloat(float value)
		{
			m_previous = value;
			m_current = value;
		}

		public void Set(float value)
		{
			m_previous = m_current;
			m_current = value;
		}

		public float GetInterpolated(float ratio) { return Mathf.Lerp(m_previous, m_current, ratio); }

		public static float GetFrameRatio() { return Mathf.Clamp01((Time.time - Time.fixedTime) / Time.fixedDeltaTime); }
	}

	public class VehicleBase : MonoBehaviour
	{
		public VehicleData data = new VehicleData();
	}

	/// <summary>
	/// A component under a vehicle; its vehicle calls it each frame and each physics step.
	/// </summary>
	public class VehicleBehaviour : MonoBehaviour
	{
		public VehicleBase vehicle;

		protected void OnEnable() { vehicle = GetComponentInParent<VehicleBase>(); }

		protected void Update() { if (vehicle) UpdateVehicle(); }

		protected void FixedUpdate() { if (vehicle) FixedUpdateVehicle(); }

		public virtual void UpdateVehicle() {}

		public virtual void FixedUpdateVehicle() {}
	}

	public class Gearbox
	{
		public enum Type { Manual, Automatic }

		[Serializable]
		public class Settings
		{
			public Type type;
			public float[] forwardGearRatios = new float[0];
			public float[] reverseGearRatios = new float[1];
			public float automaticTransitionTime;
			public float automaticGearDownRevs;
			public float automaticGearUpRevs;
			public bool autoShift;
			public float autoShiftDownRevs;
			public float autoShiftUpRevs;
			public float autoShiftNeutralRpm;
			public float autoShiftFirstGearRpm;
			public float manualShiftTime;
		}
	}

	[Serializable]
	public class Driveline
	{
		public enum DrivenAxles { SingleAxle, TwoAxles }
		public enum TwoAxlesConfig { CenterDifferential }

		public DrivenAxles drivenAxles;
		public int firstDrivenAxle;
		public int secondDrivenAxle;
		public TwoAxlesConfig twoDrivenAxlesConfig;
	}

	[Serializable]
	public class Differential
	{
		public enum Type { Open, Locked }

		public Type type;
		public float gearRatio;
	}

	[Serializable]
	public class Engine
	{
		public float idleRpm;
		public float idleRpmTorque;
		public float idleRpmCurveBias;
		public float peakRpm;
		public float peakRpmTorque;
		public float peakRpmCurveBias;
		public float maxRpm;
		public float inertia;
		public float frictionTorque;
		public float rotationalFriction;
		public float viscousFriction;
		public float rpmLimiterMax;
	}

	[Serializable]
	public class Brakes
	{
		public float maxBrakeTorque;
	}

	public class VPVehicleController : VehicleBase
	{
		public Engine engine = new Engine();
		public Gearbox.Settings gearbox = new Gearbox.Settings();
		public Driveline driveline = new Driveline();
		public Differential differential = new Differential();
		public Differential centerDifferential = new Differential();
		public Brakes brakes = new Brakes();

		/// <summary>
		/// Metres per second, from the Vehicle channel (stored times 1000).
		/// </summary>
		public float speed { get { return data.Get(Channel.Vehicle, VehicleData.Speed) / 1000f; } }
	}

	public class VPWheelCollider : MonoBehaviour
	{
		public float radius;
		public float suspensionDistance = 0.2f;
		public float springRate;
		public float damperRate;
		public Transform caliperTransform;
	}

	[Serializable]
	public class TireFriction
	{
		[Serializable]
		public class Settings
		{
			public Vector2 adherent;
			public Vector2 peak;
			public Vector2 limit;
		}

		public Settings settings = new Settings();
	}

	public class VPTireFrictionModifier : MonoBehaviour
	{
		public TireFriction tireFriction = new TireFriction();
	}

	public class VPAeroSurface : MonoBehaviour
	{
		public float dragCoefficient;
		public float downforceCoefficient;
	}

	public class VPStandardInput : MonoBehaviour
	{
	}

	public class VPCameraController : MonoBehaviour
	{
		public enum Mode { Orbit, SmoothFollow, AttachTo }

		[Serializable]
		public class OrbitSettings
		{
			public float minDistance;
			public float maxDistance;
		}

		[Serializable]
		public class SmoothFollowSettings
		{
			public float distance;
		}

		public Mode mode;
		public OrbitSettings orbit = new OrbitSettings();
		public SmoothFollowSettings smoothFollow = new SmoothFollowSettings();

		/// <summary>
		/// Moves to the next mode when asked; called every frame.
		/// </summary>
		public void ChangeCamera(bool next)
		{
			if (next)
				mode = (Mode)(((int)mode + 1) % 3);
		}

		/// <summary>
		/// Empty in this stub, unlike the plug-in, where it resets the camera.
		/// </summary>
		public void ResetCamera() {}
	}
}

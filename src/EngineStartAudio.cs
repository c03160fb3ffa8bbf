using System.Collections;
using UnityEngine;

/// <summary>
/// The running engine of a car in the garage (dyno, path test, started from the menu). The rpm
/// rises with the throttle up to the limiter and falls back to idle without it; while the player
/// may drive (SetCanPlay) the car's throttle input works it. Nothing is played.
/// </summary>
public class EngineStartAudio : MonoBehaviour
{
	public float idleRpm = 800f;
	public float currentRpm;
	public float desireRpm;
	public float rpmLimiter = 6000f;
	[HideInInspector]
	public bool working;
	// Seconds the starter turns before the engine runs.
	public float startTime = 0.5f;

	private static EngineStartAudio m_instance;
	private float rpmUp = 3000f;
	private float rpmDown = 2000f;
	private bool canPlay;
	private bool throttled;
	private bool starting;

	public static EngineStartAudio Get()
	{
		if (m_instance == null)
		{
			m_instance = FindObjectOfType<EngineStartAudio>();
		}
		return m_instance;
	}

	private void Awake()
	{
		m_instance = this;
	}

	/// <summary>
	/// Starts the car's engine at its idle rpm, unless it is running already or cannot start.
	/// </summary>
	public void StartAudio(CarLoader carLoader)
	{
		if (working || starting || !carLoader || carLoader.CheckIfCarAbleToDrive() != CheckCarCanDriveState.CanDrive)
		{
			return;
		}
		StartCoroutine(StartEngine(carLoader));
	}

	private IEnumerator StartEngine(CarLoader carLoader)
	{
		starting = true;
		yield return new WaitForSeconds(startTime);
		idleRpm = carLoader.GetIdleRpm();
		currentRpm = idleRpm;
		desireRpm = idleRpm;
		starting = false;
		working = true;
	}

	public void ClickStopEngine()
	{
		StopAllCoroutines();
		starting = false;
		working = false;
		canPlay = false;
		currentRpm = 0f;
		desireRpm = 0f;
	}

	public void SetCanPlay(bool b)
	{
		canPlay = b;
	}

	public void setRpmLimiter(float limiter)
	{
		rpmLimiter = limiter;
	}

	/// <summary>
	/// How fast the rpm rises and falls, per second.
	/// </summary>
	public void SetRpmUpDown(float up, float down)
	{
		rpmUp = up;
		rpmDown = down;
	}

	public void ThrottleUp()
	{
		if (!working)
		{
			return;
		}
		throttled = true;
		desireRpm = rpmLimiter;
		currentRpm = Mathf.Min(currentRpm + rpmUp * Time.deltaTime, rpmLimiter);
	}

	public void ThrottleDown()
	{
		if (!working)
		{
			return;
		}
		desireRpm = idleRpm;
		currentRpm = Mathf.Max(currentRpm - rpmDown * Time.deltaTime, idleRpm);
	}

	private void Update()
	{
		if (!working)
		{
			return;
		}
		if (canPlay && Singleton<InputManager>.Instance.CarVertical() > 0f)
		{
			ThrottleUp();
		}
		// Without throttle since the last frame the engine falls back to idle.
		if (!throttled)
		{
			ThrottleDown();
		}
		throttled = false;
	}
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every drive scene. Holds the car rig and its input; a restart fades to black and holds
/// restarting until the screen is dark, and the scene's own Prepare waits for that.
/// </summary>
public class TrackManager : MonoBehaviour
{
	/// <summary>
	/// The drive input as the track sees it: the throttle can be read while canMove still holds the
	/// car at the start.
	/// </summary>
	[System.Serializable]
	public class CarInput
	{
		public bool canMove;

		public float GetThrottle()
		{
			return Mathf.Max(0f, Singleton<InputManager>.Instance.CarVertical());
		}
	}

	public static TrackManager Instance;

	[SerializeField]
	protected PrepareCarPhysics carPhysics;

	[SerializeField]
	protected CarInput carInput = new CarInput();

	protected bool restarting;

	protected virtual void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Runs beside the scene's own preparation: once the scene is ready the engine is started.
	/// </summary>
	public virtual IEnumerator Prepare()
	{
		while (!GameManager.IsGameReady)
		{
			yield return new WaitForEndOfFrame();
		}
		carPhysics.IgnitionEngine();
	}

	public virtual IEnumerator Restart()
	{
		restarting = true;
		UIManager.Get().Hide("PauseQuitMenu");
		Singleton<InputManager>.Instance.CarInputEnable(false);
		if (ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeIn();
		}
		while (ScreenFader.Get() && ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}
		restarting = false;
	}

	/// <summary>
	/// Keeps the distance driven so the garage adds it to the car's mileage.
	/// </summary>
	public virtual void ReturnToGarage()
	{
		carPhysics.SaveMileage();
	}

	public bool IsRestarting()
	{
		return restarting;
	}
}

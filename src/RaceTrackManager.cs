using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lap race: the gates are driven in list order, then the finish ("Meta") closes the lap. Only the
/// next gate is active; CheckPoints reports each pass.
/// </summary>
public class RaceTrackManager : RaceTrackBase
{
	[HideInInspector]
	public int laps;

	[HideInInspector]
	public int numberOfCheckpoints;

	public Text lapsText;

	[SerializeField]
	private Text lastTimeText;

	[SerializeField]
	private List<GameObject> checkPoints;

	[SerializeField]
	private GameObject meta;

	private float lapStartTime;

	private void Start()
	{
		TrackManager.Instance = this;
		StartCoroutine(Prepare());
	}

	public override IEnumerator Prepare()
	{
		while (restarting)
		{
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(base.Prepare());

		isLoadingRace = true;
		carInput.canMove = false;
		readySetGo = false;
		Singleton<InputManager>.Instance.CarInputEnable(false);

		laps = 0;
		numberOfCheckpoints = 0;
		foreach (GameObject checkPoint in checkPoints)
		{
			checkPoint.SetActive(false);
		}
		meta.SetActive(false);
		NextCheckPoint();
		lapsText.text = "Laps: " + laps;
		if (lastTimeText)
		{
			lastTimeText.text = string.Empty;
		}

		StartCoroutine(carPhysics.LoadCar());
		yield return new WaitForEndOfFrame();
		GameMode.Get().SetCurrentMode(gameMode.CarDrive);

		SceneLoader.BlockProgress = false;
		GameManager.IsGameReady = true;
		yield return new WaitForSeconds(2);

		ScreenFader.Get().NormalFadeOut();
		while (ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}
		Singleton<InputManager>.Instance.CarInputEnable(true);

		// Three ticks a second apart, then go.
		for (int i = 0; i < 3; i++)
		{
			StartCoroutine(CountingDown());
			yield return new WaitForSeconds(1);
		}

		carInput.canMove = true;
		readySetGo = true;
		lapStartTime = Time.time;
		isLoadingRace = false;
	}

	public override IEnumerator Restart()
	{
		StartCoroutine(base.Restart());
		StartCoroutine(Prepare());
		yield break;
	}

	public override void ReturnToGarage()
	{
		base.ReturnToGarage();
		GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, true);
	}

	/// <summary>
	/// Shows the gate that comes next, or the finish once every gate of the lap is passed.
	/// </summary>
	public void NextCheckPoint()
	{
		if (AllCheckpointsDone())
		{
			meta.SetActive(true);
		}
		else
		{
			checkPoints[numberOfCheckpoints].SetActive(true);
		}
	}

	public bool AllCheckpointsDone()
	{
		return numberOfCheckpoints >= checkPoints.Count;
	}

	/// <summary>
	/// Closes the lap: shows its time and starts timing the next one.
	/// </summary>
	public void LastTime()
	{
		float lapTime = Time.time - lapStartTime;
		lapStartTime = Time.time;
		if (lastTimeText)
		{
			lastTimeText.text = "Last lap: " + lapTime.ToString("F2");
		}
	}
}

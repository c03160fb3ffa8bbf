using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drag-strip timer: runs from the green light until the car reaches the finish area, then the run
/// is over and the pause menu offers restart or garage.
/// </summary>
public class SpeedTest : MonoBehaviour
{
	[SerializeField]
	private Text timeText;

	private bool counting;

	private float startTime;

	public void Prepare()
	{
		counting = false;
		timeText.text = "0.00";
	}

	public void StartCountTime()
	{
		startTime = Time.time;
		counting = true;
	}

	private void Update()
	{
		if (counting)
		{
			timeText.text = (Time.time - startTime).ToString("F2");
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (!counting || col.tag != "Player")
		{
			return;
		}
		counting = false;
		timeText.text = (Time.time - startTime).ToString("F2");
		((RaceTrackBase)TrackManager.Instance).IsFinished = true;
		Singleton<InputManager>.Instance.CarInputEnable(false);
		UIManager.Get().Show("PauseQuitMenu");
	}
}

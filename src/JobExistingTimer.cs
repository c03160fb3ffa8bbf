/*
 * Counts a job's lifetime down once per second on a label, then waits for the job to allow
 * deletion, cancels it and destroys its own object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class JobExistingTimer : MonoBehaviour
{
	[SerializeField]
	private Text timerText;

	[HideInInspector]
	public int jobID;

	[HideInInspector]
	public Job job;

	private bool isDestroyed;

	public IEnumerator RunTestInvoke(float seconds)
	{
		float num = seconds;
		while (num > 0f)
		{
			if (isDestroyed)
			{
				yield break;
			}
			// The countdown keeps running while hidden; only the label waits. Example: 125 seconds
			// shows "02 : 05".
			if (base.gameObject.activeSelf)
			{
				int minutesLeft = (int)(num / 60f);
				int secondsLeft = (int)(num - (float)(minutesLeft * 60));
				if (isDestroyed)
				{
					yield break;
				}
				timerText.text = $"{minutesLeft:00} : {secondsLeft:00}";
			}
			yield return new WaitForSeconds(1f);
			num--;
		}
		while (!job.CanDelete)
		{
			yield return new WaitForEndOfFrame();
		}
		OrderGenerator.Get().CancelJob(job.id);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnDestroy()
	{
		isDestroyed = true;
	}
}

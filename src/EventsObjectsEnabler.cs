/*
 * On Start, each States entry loads its scene if today falls inside one of its date ranges.
 * UnloadAllScenes unloads the entries one after another, waiting for each to finish.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EventsObjectsEnabler : MonoBehaviour
{
	public EventsObjectsEnabler()
	{
	}

	private void Start()
	{
		for (int i = 0; i < this.states.Length; i++)
		{
			this.states[i].SetIfActive();
		}
	}

	public IEnumerator UnloadAllScenes()
	{
		this.UnloadFinish = false;
		int i = 0;
		while (i < this.states.Length)
		{
			yield return this.states[i].UnloadScene();
			i++;
		}
		this.UnloadFinish = true;
		yield break;
	}

	[SerializeField]
	private States[] states;

	/// <summary>
	/// False only while UnloadAllScenes is running, so callers can poll it.
	/// </summary>
	public bool UnloadFinish = true;
}

/*
 * One seasonal scene with paired lists of begin and end dates. SetIfActive loads the scene
 * additively when today lies within any pair, and UnloadScene removes the scene again if it is
 * loaded.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class States
{
	public States()
	{
	}

	public void SetIfActive()
	{
		DateTime[] beginDates = new DateTime[this.beginDate.Length];
		DateTime[] endDates = new DateTime[this.endDate.Length];
		DateTime now = DateTime.Now;
		// The time of day is dropped, so an end date stays active for its whole day.
		DateTime today = new DateTime(now.Year, now.Month, now.Day);
		if (this.beginDate.Length == 0 || this.endDate.Length == 0 || beginDates.Length == 0 || endDates.Length == 0 || string.IsNullOrEmpty(this.sceneName))
		{
			return;
		}
		// A length mismatch is only logged; the loop below pairs entries only up to the shorter
		// list.
		if (this.beginDate.Length != this.endDate.Length)
		{
			Debug.LogError("Liczba dat rozpoczecia i zakonczenia nie jest rowna !");
		}
		int year = DateTime.Today.Year;
		int count = Math.Min(this.beginDate.Length, this.endDate.Length);
		for (int i = 0; i < count; i++)
		{
			// Each date is placed in the current year; for example, begin 1 Dec, end 31 Dec and
			// today 15 Dec gives an active range. An invalid day or month makes the DateTime
			// constructor throw.
			beginDates[i] = new DateTime(year, this.beginDate[i].month, this.beginDate[i].day);
			endDates[i] = new DateTime(year, this.endDate[i].month, this.endDate[i].day);
			bool isActive = today >= beginDates[i] && today <= endDates[i];
			if (isActive)
			{
				SceneManager.LoadSceneAsync(this.sceneName, LoadSceneMode.Additive);
				// Returning on the first match means the scene is loaded only once.
				return;
			}
		}
	}

	public IEnumerator UnloadScene()
	{
		Debug.Log("Try to unload scene:" + this.sceneName);
		Scene sceneByName = SceneManager.GetSceneByName(this.sceneName);
		// Skips the scene if it was never loaded, for example when today was outside every range.
		if (!sceneByName.isLoaded)
		{
			yield break;
		}
		AsyncOperation wait = SceneManager.UnloadSceneAsync(sceneByName);
		while (!wait.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	public string sceneName;

	public Date[] beginDate;

	public Date[] endDate;
}

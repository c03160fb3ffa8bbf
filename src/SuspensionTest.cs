using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drive over the elements in order. Only the current element is active, so any trigger hit is a
/// pass over it; after the last one the test is done.
/// </summary>
public class SuspensionTest : TestOnTestTrack
{
	public List<Transform> testElementsList;

	private int current;

	public void Reload()
	{
		current = 0;
		foreach (Transform element in testElementsList)
		{
			element.gameObject.SetActive(false);
		}
	}

	protected override void OnTriggerEnter(Collider col)
	{
		if (col.tag != "Player")
		{
			return;
		}
		testElementsList[current].gameObject.SetActive(false);
		current++;
		if (current < testElementsList.Count)
		{
			testElementsList[current].gameObject.SetActive(true);
		}
		else
		{
			Done();
		}
	}
}

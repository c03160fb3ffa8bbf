/*
 * In console mode, each enable raises this Canvas's sorting order by 2.
 */
using UnityEngine;

public class ConsoleSortMode : MonoBehaviour {
	
	void OnEnable()
	{
		if(GameSettings.ConsoleMode)
			GetComponent<Canvas>().sortingOrder+=2;
	}
}

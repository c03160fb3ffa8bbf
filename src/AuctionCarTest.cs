/*
 * Keyboard test harness for an auction car on a CarLoader object. Key 1 deletes the current car
 * and spawns a random one, key 2 applies random auction parts, and key 3 waits for the car root,
 * zeroes its yaw and turns wheel-following movement back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AuctionCarTest : MonoBehaviour 
{
	public GameObject carLoader;

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Alpha1))	LoadRandomCar();
		if(Input.GetKeyUp(KeyCode.Alpha2))	SetRandomParts();
		if(Input.GetKeyUp(KeyCode.Alpha3))	StartCoroutine(MoveCar());
	}

	// RND CAR
	void LoadRandomCar()
	{
		// Wheel-following movement is switched off before the old car is deleted and a new one is
		// spawned; MoveCar switches it back on.
		carLoader.GetComponent<CarLoader>().moveCarWithWheels = false;
		carLoader.GetComponent<CarLoader>().DeleteCar();
		StartCoroutine(carLoader.GetComponent<CarDebug>().Test_SpawnRandom());

	}

	// RND PARTS
	void SetRandomParts()
	{
		carLoader.GetComponent<CarDebug>().Test_AuctionCar();
	}

	// START ON POS
	IEnumerator MoveCar()
	{
		// The spawn runs as a coroutine, so the root may not exist yet; this polls once per frame
		// until it does.
		while(carLoader.GetComponent<CarLoader>().GetRoot() == null)
		{
			yield return new WaitForEndOfFrame();
		}
		carLoader.GetComponent<CarLoader>().GetRoot().transform.eulerAngles = carLoader.GetComponent<CarLoader>().GetRoot().transform.eulerAngles.SetY(0);
		carLoader.GetComponent<CarLoader>().moveCarWithWheels = true;

	}
}

/*
 * Setting readData logs the car's max power once, on the next Update, and then clears the flag.
 */
using UnityEngine;

public class GetCarEngineData : MonoBehaviour
{
	public bool readData;

	private void Update()
	{
		if (readData)
		{
			ReadData();
			readData = false;
		}
	}

	private void ReadData()
	{
		CarEngineHelper carEngineHelper = new CarEngineHelper(((Component)this).GetComponent<CarLoader>());
		Debug.Log((object)carEngineHelper.GetMaxPowerAsString());
	}
}

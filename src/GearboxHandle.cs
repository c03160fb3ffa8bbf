using UnityEngine;

/// <summary>
/// Sits on a gearbox part. A tuned gearbox keeps its own ratios (saved with the car); otherwise the
/// gearbox data of its ID is used. gearRatio starts with reverse.
/// </summary>
public class GearboxHandle : MonoBehaviour
{
	public float[] gearRatio;
	public float finalDriveRatio;

	public string GetName()
	{
		PartScript part = GetComponent<PartScript>();
		return part ? part.GetIDWithTuned() : GameInventory.Get().WhatIsMyID(name);
	}

	public float[] GetGearRatios()
	{
		return (gearRatio != null && gearRatio.Length > 0) ? gearRatio : GameInventory.Get().GetGearboxesRatio(GetName());
	}

	public float GetGearsFinalRatio()
	{
		return finalDriveRatio > 0f ? finalDriveRatio : GameInventory.Get().GetGearboxesDataFloat(GetName(), "finalDriveRatio");
	}

	public float GetGearChangeTime()
	{
		return GameInventory.Get().GetGearboxesDataFloat(GetName(), "gearChangeTime");
	}
}

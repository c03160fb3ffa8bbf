using UnityEngine;

/// <summary>
/// One parking place as the parking menu lists it; an empty CarName is a free place.
/// </summary>
public class ParkingCarInfo
{
	public string CarName = string.Empty;
	public string EngineName = string.Empty;
	public Color CarColor = Color.white;
}

/*
 * Serializable data record for one job, holding identifiers, a timer, reward flags, car appearance
 * and its JobPart entries, with no behavior of its own.
 */
using UnityEngine;

[System.Serializable]
public class Job
{
	public int id;

	public int carLoaderID;

	public int forXP;

	public int configVersion;

	public float timeToEnd;

	public int Mileage;

	public JobPart[] jobParts;

	public int jobPartsCount;

	public bool BonusToExp;

	public bool BonusToMoney;

	public string carFile = string.Empty;

	public Color carColor = Color.white;

	public Color carFactoryColor = Color.white;

	public string LocalizationID;

	public bool[] jobType = new bool[6];

	/// <summary>
	/// The first dimension matches jobType's six entries, and each row holds ten flags.
	/// </summary>
	public bool[,] jobSubType = new bool[6, 10];

	public bool IsMission;

	public int MissionID;

	public float globalCondition = 1f;

	public float otherPartsCondition = 1f;

	public bool CanDelete = true;
}

/*
 * Serializable description of one job: car file and loader slot, job types and subtypes,
 * conditions, colour, timer, parts, mileage, bonuses and mission link.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class NewJobWrapper
{
	public int id;

	public string carFile = string.Empty;

	public bool[] jobType = new bool[6];

	/// <summary>
	/// Indexed [jobType, subtype], matching the six entries of jobType with ten subtypes each.
	/// </summary>
	public bool[,] jobSubType = new bool[6, 10];

	public int carLoaderID;

	public int forXP;

	public float globalCondition = 1f;

	public float otherPartsCondition = 1f;

	public int configVersion;

	public float[] carColor;

	public string LocalizationID = string.Empty;

	public float timeToEnd;

	public NewJobPartsWrapper[] jobParts;

	public int jobPartsCount;

	public int Mileage;

	public bool BonusToExp;

	public bool BonusToMoney;

	public bool IsMission;

	public int MissionID;
}

/*
 * Serializable day-and-month pair with no year, filled in through the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class Date
{
	public Date()
	{
	}

	[Header("Dzien")]
	public int day;

	[Header("Miesiac")]
	public int month;
}

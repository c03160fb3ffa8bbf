/*
 * Serializable record of one upgrade's per-level minimum levels, costs, prerequisites and unlock
 * flags.
 */
using System;

[Serializable]
public class Upgrade
{
	public string ID;
	public int[] MinLvl;
	public int[] Cost;
	public string[] PrevRequired;
	public bool[] Unlocked;
}

/*
 * Placeholder PS4 backend: each method only logs its call. Init waits for one end of frame before
 * logging, the getters always return 0, and nothing is stored or sent.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Child class for handle PS4 achievements
/// </summary>
public class PS4Achievements : BaseAchievements
{
	public override IEnumerator Init()
	{
		yield return new WaitForEndOfFrame();

		Debug.Log("PS4Achievements Init");
	}

	public override void IncrementStat(int _StatCode, int amount)
	{
		Debug.Log("PS4Achievements IncrementStat");
	}

	public override int GetStatValue(int statisticID)
	{
		Debug.Log("PS4Achievements GetStatValue");
		return 0;
	}

	public override void SendUnlock(int achievementID)
	{
		Debug.Log("PS4Achievements SendUnlock " + achievementID);
	}

	public override void SendData(int statisticID, int currentAmount)
	{
		Debug.Log("PS4Achievements SendData " + statisticID + " " + currentAmount);
	}

	public override int GetData(int statisticID)
	{
		Debug.Log("PS4Achievements GetData " + statisticID);
		return 0;
	}
}

/*
 * Abstract contract for a platform achievement backend: an Init coroutine, stat increment and read
 * calls, and calls that send unlocks and raw stat values.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Abstract class
/// </summary>
public abstract class BaseAchievements 
{
	public List<IncrementAchievement> AchievementsList;

	public abstract IEnumerator Init();

	public abstract void IncrementStat(int _StatCode, int amount);

	public abstract int GetStatValue(int statisticID);

	public abstract void SendUnlock(int achievementID);

	public abstract void SendData(int statisticID, int currentAmount);

	public abstract int GetData(int statisticID);
}

using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
	// The achievement system as the scene holds it; its Init waits on the (offline) platform.
	static List<IncrementAchievement> Tiers()
	{
		new GameObject("AchievementSystem").AddComponent<AchievementSystem>();
		Player.RunFrames(5);
		return Rig.Get<BaseAchievements>(AchievementSystem.Get(), "baseAchievements").AchievementsList;
	}

	[Fact]
	public void IncrementChecksEveryTierOfTheStat()
	{
		List<IncrementAchievement> tiers = Tiers();
		Assert.Equal(60, tiers.Count);

		AchievementSystem.Get().IncrementStat(StatisticID.stat_carfix, 375);

		Assert.True(tiers[14].CheckIsDone());
		Assert.True(tiers[37].CheckIsDone());
		Assert.Equal(375, tiers[13].CurrentAmount);
		Assert.False(tiers[13].CheckIsDone());
		Assert.Equal(0, AchievementSystem.Get().GetStatValue(StatisticID.stat_carfix));
	}

	[Fact]
	public void GameOverStopsCountingPastThreeAndMoneyCollectCountsOnlySingleSteps()
	{
		List<IncrementAchievement> tiers = Tiers();

		AchievementSystem.Get().IncrementStat(StatisticID.stat_gameover, 4);
		Assert.Equal(0, tiers[8].CurrentAmount);
		AchievementSystem.Get().IncrementStat(StatisticID.stat_gameover, 1);
		Assert.True(tiers[8].CheckIsDone());

		AchievementSystem.Get().IncrementStat(StatisticID.stat_moneycollect, 5);
		Assert.Equal(0, tiers[11].CurrentAmount);
		AchievementSystem.Get().IncrementStat(StatisticID.stat_moneycollect);
		Assert.True(tiers[11].CheckIsDone());
	}
}

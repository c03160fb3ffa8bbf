/*
 * Checks the achievement tiers an AchievementSystem builds at start-up. Stat increments add up,
 * each tier tests itself against its own threshold, and the game-over and money-collect stats only
 * count increments of certain sizes.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
	// The achievement system as the scene holds it; its Init loads the amounts the platform keeps.
	static List<IncrementAchievement> Tiers()
	{
		new GameObject("AchievementSystem").AddComponent<AchievementSystem>();
		// The frames let the new component start up before its tier list is read through the
		// private field.
		Player.RunFrames(5);
		return Rig.Get<BaseAchievements>(AchievementSystem.Get(), "baseAchievements").AchievementsList;
	}

	[Fact]
	public void IncrementsAddUpAndEachTierUnlocksAtItsThreshold()
	{
		List<IncrementAchievement> tiers = Tiers();
		Assert.Equal(60, tiers.Count);

		AchievementSystem.Get().IncrementStat(StatisticID.stat_carfix, 300);
		// 300 car fixes already meet tier 37's threshold but not tier 14's. The next 75 bring the
		// stat to 375, which completes tier 14, while tier 13 counts the same 375 and is still not
		// done.
		Assert.True(tiers[37].CheckIsDone());
		Assert.False(tiers[14].CheckIsDone());

		AchievementSystem.Get().IncrementStat(StatisticID.stat_carfix, 75);
		Assert.Equal(375, AchievementSystem.Get().GetStatValue(StatisticID.stat_carfix));
		Assert.True(tiers[14].CheckIsDone());
		Assert.Equal(375, tiers[13].CurrentAmount);
		Assert.False(tiers[13].CheckIsDone());
	}

	[Fact]
	public void GameOverStopsCountingPastThreeAndMoneyCollectCountsOnlySingleSteps()
	{
		List<IncrementAchievement> tiers = Tiers();

		AchievementSystem.Get().IncrementStat(StatisticID.stat_gameover, 4);
		// An increment of 4 at once leaves tier 8 at 0, while the following increment of 1
		// completes it.
		Assert.Equal(0, tiers[8].CurrentAmount);
		AchievementSystem.Get().IncrementStat(StatisticID.stat_gameover, 1);
		Assert.True(tiers[8].CheckIsDone());

		AchievementSystem.Get().IncrementStat(StatisticID.stat_moneycollect, 5);
		Assert.Equal(0, tiers[11].CurrentAmount);
		// The increment without an amount completes tier 11 together with tiers 9 and 10, after an
		// increment of 5 counted nothing.
		AchievementSystem.Get().IncrementStat(StatisticID.stat_moneycollect);
		Assert.True(tiers[11].CheckIsDone());
		Assert.True(tiers[9].CheckIsDone());
		Assert.True(tiers[10].CheckIsDone());
	}
}

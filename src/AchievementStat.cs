/// <summary>
/// Upgrade events counted as statistics; each value is its StatisticID code.
/// </summary>
public enum AchievementStat
{
	UnlockTools = StatisticID.stat_toolsunlocked,
	UnlockTablet = StatisticID.stat_tablet,
	UpgradeParkingTo9 = StatisticID.stat_parking,
	UpgradeFastMountTo3 = StatisticID.stat_fastscrews,
	UpgradeShopDiscountTo3 = StatisticID.stat_discount,
	UpgradeGarageTo3 = StatisticID.stat_maxgarage
}

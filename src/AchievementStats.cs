/// <summary>
/// Track events counted as statistics; each value is its StatisticID code.
/// </summary>
public enum AchievementStats
{
	TakeTestDrive = StatisticID.stat_testride
}

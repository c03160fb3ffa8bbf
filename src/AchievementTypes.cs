/// <summary>
/// Workshop events counted as statistics; each value is its StatisticID code.
/// </summary>
public enum AchievementTypes
{
	RepaireBodyParts = StatisticID.stat_bodyfix,
	RepaireCarParts = StatisticID.stat_partfix,
	WeldWheels = StatisticID.stat_balancedwheels
}

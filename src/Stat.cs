/// <summary>
/// Paint shop statistics; each value is its StatisticID code. POINTS counts painted cars,
/// ACHIEVEMENT28 a car painted back to its factory colour.
/// </summary>
public enum Stat
{
	POINTS = StatisticID.stat_paintcar,
	ACHIEVEMENT28 = StatisticID.stat_factorycolor
}

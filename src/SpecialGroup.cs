/// <summary>
/// The item's SpecialGroup number in the parts catalogue. Callers also compare the raw numbers:
/// 0 plain part, 1 hidden part (never listed), 6 tire, 7 rim, 8 spring-clamp part, 11 engine,
/// 13 special case, 14 special map, 15 gearbox. A wheel on the tire changer starts from its rim.
/// </summary>
public enum SpecialGroup
{
	None = 0,
	Seat = 2,
	Bench = 3,
	SteeringWheel = 4,
	Tire = 6,
	Rim = 7,
	AddonWheel = 7,
	Spring = 8,
	Engine = 11,
	SpecialCase = 13,
	SpecialMap = 14,
	Gearbox = 15
}

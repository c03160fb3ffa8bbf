/// <summary>
/// Garage places, in the order the pie menu and the saves number them (ChangeCarPos(7) is the path test).
/// </summary>
public enum CarPlace
{
	Entrance1,
	Entrance2,
	CarLifter1,
	CarLifter2,
	CarLifter3,
	Paintshop,
	Dyno,
	DiagnosticPath,
}

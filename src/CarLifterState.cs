/// <summary>
/// Down, Middle and Up are the lifter heights 0, 1 and 2; OnFloor is a car with no lifter.
/// </summary>
public enum CarLifterState
{
	Down,
	Middle,
	Up,
	OnFloor,
}

/// <summary>
/// Which camera behaviour drives the main camera: the first-person look, the orbit around a part,
/// or a fixed view placed by the game (seat, paint shop, repair table, warehouse, oil refill).
/// </summary>
public enum CameraState
{
	FPS,
	Orbit,
	Fixed
}

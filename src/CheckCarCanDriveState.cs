/// <summary>
/// The names are also read as localisation keys ("GUI_" + name).
/// </summary>
public enum CheckCarCanDriveState
{
	Ok,
	CanDrive = Ok,
	MissingWheels,
	MissingParts,
	EngineDontStart,
}

/// <summary>
/// The machine or piece of equipment an InteractiveObject stands for; None for car parts.
/// </summary>
public enum IOSpecialType
{
	None,
	Welder,
	InteriorDetailingToolkit,
	Oilbin,
	EngineCrane,
	EngineCraneMount,
	EngineStand,
	TireChanger,
	SpringClamp,
	WheelBalancer,
	CarBatteryCharger,
	RepairTable,
	Paintshop,
	Junk,
	Jukebox,
}

/// <summary>
/// What an examine report is about: a handheld tool, the oil checks, the path test or a test drive.
/// </summary>
public enum ExamineType
{
	OBD,
	Cylinder,
	Electronic,
	ETool1,
	ETool2,
	OilBayonet,
	OilRefill,
	PathTest,
	TestDrive,
}

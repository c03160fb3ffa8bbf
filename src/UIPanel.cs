/// <summary>
/// Names of windows that UIManager.IsActive is asked about.
/// </summary>
public static class UIPanel
{
	public const string CarPaintMenu = "CarPaintMenu";

	public const string PieMenu = "PieMenu";

	public const string ShowroomCarVersion = "ShowroomCarVersion";

	public const string ShowroomSelectCar = "ShowroomSelectCar";
}

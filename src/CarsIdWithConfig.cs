/// <summary>
/// Pairs a car ID string with an integer configuration version.
/// </summary>
public class CarsIdWithConfig
{
	public string CarID;

	public int ConfigVersion;
}

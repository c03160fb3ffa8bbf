/// <summary>
/// Holds tire and rim names, offset, and width and size values with defaults.
/// </summary>
public class Tire
{
	public Tire()
	{
	}

	public string w_tire;

	public string w_rim;

	public int w_et;

	public float w_wheelWidth = 205f;

	public float w_rimSize = 14f;

	public float w_tireSize = 50f;
}

using UnityEngine;

/// <summary>
/// A licence plate design from Data/LicensePlates: its name, its texture and the colour of the
/// number printed on it.
/// </summary>
public class LicensePlate
{
	public string name;

	public Texture texture;

	public Color color;
}

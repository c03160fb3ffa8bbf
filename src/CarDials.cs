using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dashboard read-outs while driving. Each dial design is a child named after it; LoadDial shows
/// one and reads its "Speed", "Rpm", "Gear" and "Units" texts.
/// </summary>
public class CarDials : MonoBehaviour
{
	private Text speedText;

	private Text rpmText;

	private Text gearText;

	private Text unitsText;

	private bool metric = true;

	/// <summary>
	/// An unknown name keeps the dial shown now.
	/// </summary>
	public void LoadDial(string dialName)
	{
		Transform dial = transform.Find(dialName);
		if (dial == null)
		{
			return;
		}
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(child == dial);
		}
		speedText = GetText(dial, "Speed");
		rpmText = GetText(dial, "Rpm");
		gearText = GetText(dial, "Gear");
		unitsText = GetText(dial, "Units");
		SetupUnits();
	}

	public void SetupUnits()
	{
		metric = GameSettings.MetricUnits;
		if (unitsText)
		{
			unitsText.text = metric ? "km/h" : "mph";
		}
	}

	public void SetSpeed(float kmh)
	{
		if (speedText)
		{
			speedText.text = ((int)(metric ? kmh : kmh * 0.621371f)).ToString();
		}
	}

	public void SetRpm(int rpm)
	{
		if (rpmText)
		{
			rpmText.text = rpm.ToString();
		}
	}

	/// <summary>
	/// Negative gears are reverse and 0 is neutral.
	/// </summary>
	public void SetGear(int gear)
	{
		if (gearText)
		{
			gearText.text = gear < 0 ? "R" : gear == 0 ? "N" : gear.ToString();
		}
	}

	private Text GetText(Transform dial, string name)
	{
		Transform t = dial.Find(name);
		return t ? t.GetComponent<Text>() : null;
	}
}

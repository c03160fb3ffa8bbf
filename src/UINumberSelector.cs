/*
 * A numeric stepper between minValue and maxValue. Prev and Next move by step, clamp, update the
 * option text and then call the base so OnValueChange fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINumberSelector : UISelector
{
	public int minValue;
	public int maxValue = 100;
	public float step = 1;
	public System.Action<float> OnStep;

	public override void Prepare()
	{
		base.Prepare();
	}

	public override void PrevOption()
	{
		// OnStep reports the full step even when the clamp trims it. For example, with min 0, step
		// 3 and value 2, the value becomes -1, OnStep(-3) fires, and the value is clamped to 0.
		if (currentValue > minValue)
		{
			currentValue -= step;
			if (OnStep != null)
			{
				OnStep(-step);
			}
		}

		currentValue = Mathf.Clamp(currentValue, minValue, maxValue);
		optionText.GetComponent<Text>().text = currentValue.ToString();

		base.PrevOption();
	}

	public override void NextOption()
	{
		if (currentValue < maxValue)
		{
			currentValue += step;
			if (OnStep != null)
			{
				OnStep(step);
			}
		}

		currentValue = Mathf.Clamp(currentValue, minValue, maxValue);
		optionText.GetComponent<Text>().text = currentValue.ToString();

		base.NextOption();
	}

	/// <summary>
	/// Unlike the inherited float SetValue, this overload clamps and does not raise OnValueChange.
	/// The text is updated only if OptionText was found by Prepare.
	/// </summary>
	public void SetValue(int val)
	{
		val = Mathf.Clamp(val, minValue, maxValue);
		currentValue = val;
		if (optionText)
		{
			optionText.GetComponent<Text>().text = currentValue.ToString();
		}
	}
}

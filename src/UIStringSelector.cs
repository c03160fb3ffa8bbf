/*
 * Cycles through a list of localization keys, using currentValue as the list index and wrapping at
 * both ends. The option text shows the localized string for the current key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStringSelector : UISelector
{
	public List<string> options = new List<string>();
	public bool CanChangeOptions = true;

	private void OnDestroy()
	{
		options = null;
	}

	public override void PrevOption()
	{
		if (options == null || !CanChangeOptions)
		{
			return;
		}

		// With three options, Prev from 0 wraps to 2 and Next from 2 wraps to 0. From the initial
		// -1, Next gives 0.
		if (currentValue > 0)
		{
			currentValue--;
		}
		else
		{
			currentValue = options.Count - 1;
		}

		optionText.GetComponent<Text>().text = Localization.Instance.Get(options[(int)currentValue]);

		base.PrevOption();
	}

	public override void NextOption()
	{
		if (options == null || !CanChangeOptions)
		{
			return;
		}

		if (currentValue < options.Count - 1)
		{
			currentValue++;
		}
		else
		{
			currentValue = 0;
		}

		optionText.GetComponent<Text>().text = Localization.Instance.Get(options[(int)currentValue]);

		base.NextOption();
	}

	/// <summary>
	/// Values above the last index are ignored, and unlike the base, listeners are not notified.
	/// </summary>
	public override void SetValue(float value)
	{
		if (value > options.Count - 1)
		{
			return;
		}

		currentValue = value;

		optionText.GetComponent<Text>().text = Localization.Instance.Get(options[(int)currentValue]);
	}

	public void SetValueAndRunAction(float value)
	{
		if (value > options.Count - 1)
		{
			return;
		}

		currentValue = value;

		optionText.GetComponent<Text>().text = Localization.Instance.Get(options[(int)currentValue]);
		// Invoked without a null check, so a listener must be attached before this is called.
		OnValueChange(currentValue);
	}
}

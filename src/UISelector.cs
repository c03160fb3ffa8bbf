/*
 * A selector with prev, next and section child buttons that Prepare finds by name and wires to the
 * stepping methods and OnSwitchSection. Select prepares the control lazily, colors the option text
 * for the selected state, and shows the arrow buttons only while selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelector : UIElement
{
	[SerializeField]
	protected Color SelectedTextColor;
	[SerializeField]
	protected Color DeselectedTextColor;

	private Transform buttonPrev;
	private Transform buttonNext;
	private Transform buttonSection;

	protected Transform optionText;

	public override void Prepare()
	{
		buttonPrev = transform.Find("ButtonPrev");
		buttonNext = transform.Find("ButtonNext");
		buttonSection = transform.Find("ButtonSection");
		optionText = transform.Find("OptionText");

		if (buttonPrev != null)
		{
			// Clearing listeners first keeps repeated Prepare calls from stacking duplicate
			// handlers.
			buttonPrev.GetComponent<Button>().onClick.RemoveAllListeners();
			buttonPrev.GetComponent<Button>().onClick.AddListener(() => PrevOption());
		}

		if (buttonNext != null)
		{
			buttonNext.GetComponent<Button>().onClick.RemoveAllListeners();
			buttonNext.GetComponent<Button>().onClick.AddListener(() => NextOption());
		}

		if (buttonSection != null)
		{
			buttonSection.GetComponent<Button>().onClick.RemoveAllListeners();
			buttonSection.GetComponent<Button>().onClick.AddListener(() =>
			{
				if (OnSwitchSection != null)
				{
					OnSwitchSection(index);
				}
			});
		}

		isPrepared = true;
	}

	private void OnDestroy()
	{
		buttonPrev = null;
		buttonNext = null;
		optionText = null;
	}

	public override void Select(bool select = true)
	{
		// Lazy preparation lets Select run before an explicit Prepare. The OptionText, ButtonPrev
		// and ButtonNext children must exist, because they are used without checks.
		if (!isPrepared)
		{
			Prepare();
		}

		optionText.GetComponent<Text>().color = select ? SelectedTextColor : DeselectedTextColor;
		buttonPrev.gameObject.SetActive(select);
		buttonNext.gameObject.SetActive(select);

		base.Select(select);
	}
}

/*
 * Grid element that marks selection by swapping its own Button's normal colour for the highlighted
 * colour, and restores the colour cached in Prepare on deselection. Selecting also moves
 * EventSystem focus to this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectCarButton : UIGridElement
{
	private Button button;
	private ButtonAction buttonAction;
	private ButtonSound buttonSound;
	private Color normalColor;

	public override void Prepare()
	{
		Transform parent = transform.parent;
		if (parent == null)
		{
			return;
		}

		// Components come from this object, although Prepare still returns early without a parent.
		button = GetComponent<Button>();
		buttonAction = GetComponent<ButtonAction>();
		buttonSound = GetComponent<ButtonSound>();

		// Cached once so DeselectButton can restore it after the swap.
		normalColor = button.colors.normalColor;

		base.Prepare();
	}

	public override void Select(bool select = true)
	{
		if (!isPrepared)
		{
			Prepare();
		}

		if (select)
		{
			SelectButton();
			if (buttonSound != null)
				buttonSound.PlayHoverSound();
		}
		else
		{
			DeselectButton();
		}

		base.Select(select);
	}

	#region IPointerEnterHandler implementation

	public void OnPointerEnter(PointerEventData data)
	{
		SelectButton();
		if (OnElementSelect != null)
		{
			OnElementSelect(Column, Row);
		}
	}

	#endregion

	private void SelectButton()
	{
		if (button != null && buttonAction != null)
		{
			ColorBlock colorBlock = button.colors;
			colorBlock.normalColor = button.colors.highlightedColor;

			button.colors = colorBlock;
		}
		// Focus moves even when the colour swap above was skipped.
		EventSystem.current.SetSelectedGameObject(this.gameObject);
	}

	#region IPointerExitHandler implementation

	public void OnPointerExit(PointerEventData data)
	{
	}

	#endregion

	private void DeselectButton()
	{
		if (button != null && buttonAction != null)
		{
			ColorBlock colorBlock = button.colors;
			colorBlock.normalColor = normalColor;

			button.colors = colorBlock;
		}
	}
}

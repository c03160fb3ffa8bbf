/*
 * Grid element that enlarges and highlights itself when selected and shrinks back when deselected,
 * using LeanTween scale tweens. It drives the Button, ButtonAction and ButtonSound on its parent,
 * which Prepare caches. Select prepares on first use.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

class ScaleButton : UIGridElement, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private Vector2 OpenCloseTime = new Vector2(0.2f, 0.2f);
	[SerializeField]
	private Vector3 OpenSize = new Vector3(1.05f, 1.05f, 1f);
	[SerializeField]
	private Vector3 CloseSize = new Vector3(1f, 1f, 1f);

	private Button parentButton;
    private ButtonAction parentButtonAction;
	private ButtonSound parentButtonSound;

	public override void Prepare()
	{
		Transform parent = transform.parent;
		// With no parent nothing is cached and base.Prepare is skipped.
		if (parent == null)
		{
			return;
		}

		parentButton = parent.GetComponent<Button>();
        parentButtonAction = parent.GetComponent<ButtonAction>();
		parentButtonSound = parent.GetComponent<ButtonSound>();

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
			if (parentButtonSound != null)
			    parentButtonSound.PlayHoverSound();
		}
		else
		{
			DeselectButton();
		}

		base.Select(select);
	}

	void OnDisable()
	{
		LeanTween.cancel(this.gameObject);
        // Snaps back to normal size so a disabled element never reappears enlarged partway through
        // a tween.
        transform.localScale = CloseSize;
	}

	#region IPointerEnterHandler implementation

	public void OnPointerEnter(PointerEventData data)
	{
		// Hovering selects and reports Column and Row to the grid but plays no hover sound; only
		// Select does. Pointer exit does nothing, so deselection comes only through Select(false).
		SelectButton();
		if (OnElementSelect != null)
		{
			OnElementSelect(Column, Row);
		}
	}

	#endregion

	#region IPointerExitHandler implementation

	public void OnPointerExit(PointerEventData data)
	{
	}

	#endregion

    private void SelectButton()
    {
		// Cancels any running tween so that grow and shrink never overlap.
		LeanTween.cancel(this.gameObject);
		LeanTween.scale(transform.gameObject, OpenSize, OpenCloseTime.x).setEase(LeanTweenType.easeInQuad);
		Transform selected = transform.Find("Selected");
		if (selected != null)
		{
			selected.gameObject.SetActive(true);
		}
		// Parent state is changed only when both parent components exist.
		if(parentButton != null && parentButtonAction != null)
		{
            parentButton.transition = Selectable.Transition.ColorTint;
            parentButtonAction.interactable = true;
		}
    }

    private void DeselectButton()
    {
		LeanTween.cancel(this.gameObject);
		LeanTween.scale(transform.gameObject, CloseSize, OpenCloseTime.y).setEase(LeanTweenType.easeOutQuad);
		Transform selected = transform.Find("Selected");
		if (selected != null)
		{
			selected.gameObject.SetActive(false);
		}
		if(parentButton != null && parentButtonAction != null)
		{
			parentButton.transition = Selectable.Transition.None;
            parentButtonAction.interactable = false;
		}
    }
}

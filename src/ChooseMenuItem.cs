/*
 * Menu entry that passes mouse-wheel scrolling to an enclosing ScrollRect, so the list still
 * scrolls over it. It shows a half-transparent white hover background while the pointer is over
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChooseMenuItem : MonoBehaviour, IScrollHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private ScrollRect MainScroll;

	[SerializeField]
	private Image HoverBackground;

	private void Start()
	{
		// Replaces the Inspector value with the ScrollRect four levels up the hierarchy.
		MainScroll = ((Component)((Component)this).transform.parent.parent.parent.parent).GetComponent<ScrollRect>();
	}

	public void OnScroll(PointerEventData data)
	{
		MainScroll.OnScroll(data);
	}

	public void OnPointerEnter(PointerEventData data)
	{
		Color color = new Color(1f, 1f, 1f, 0.5f);
		((Graphic)HoverBackground).color = color;
	}

	public void OnPointerExit(PointerEventData data)
	{
		Color color = new Color(1f, 1f, 1f, 0f);
		((Graphic)HoverBackground).color = color;
	}
}

/*
 * Routes mouse-wheel events on this element: while ItemsToChoose is active, the wheel direction
 * changes the small-items target; otherwise the event goes to a ScrollRect found among the
 * element's ancestors at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollView : MonoBehaviour, IScrollHandler
{
	private ScrollRect MainScroll;

	public void Start(){
		if (transform.parent != null) {
			MainScroll = this.transform.GetComponentInParent<ScrollRect> ();
			if (MainScroll == null && transform.parent.parent != null) {
				MainScroll = this.transform.parent.GetComponentInParent<ScrollRect> ();
				if (!MainScroll && transform.parent.parent.parent) {
					MainScroll = this.transform.parent.parent.GetComponentInParent<ScrollRect> ();
				}
			}
		}
	}

	public void OnScroll(PointerEventData data)
	{
		if (UIManager.Get ().IsActive ("ItemsToChoose")) {
			UIManager.Get ().SmallItemsChangeTarget (data.scrollDelta.y > 0 ? true : false);
			return;
		}
		// Stays null if no ScrollRect was found, in which case the event is dropped.
		if (MainScroll != null)
			MainScroll.OnScroll (data);
	}
}

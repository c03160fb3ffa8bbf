using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// On a ScrollRect: when the selection moves to another entry of its content, the vertical bar
/// moves to that entry, so list navigation never leaves the selected entry out of view.
/// </summary>
public class ScrollToSelectedNew : MonoBehaviour
{
	private GameObject lastSelected;

	private void Update()
	{
		GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
		if (selected == lastSelected)
		{
			return;
		}
		lastSelected = selected;
		Scrollbar scrollbar = GetComponent<ScrollRect>().verticalScrollbar;
		if (selected == null || scrollbar == null || selected.transform.parent == null || selected.transform.parent.parent != transform)
		{
			return;
		}
		// The first entry puts the bar at the top (1), the last at the bottom (0).
		int count = selected.transform.parent.childCount;
		scrollbar.value = count > 1 ? 1f - selected.transform.GetSiblingIndex() / (float)(count - 1) : 1f;
	}
}

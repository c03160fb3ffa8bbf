/*
 * Shows a map marker as selected or deselected on pointer enter and exit by swapping its Selected
 * and Deselected child objects and recoloring its LocationName text. Disabling locks it in place
 * and greys the text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapMarker : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	[SerializeField]
	private Color highlightColor = new Color32(157, byte.MaxValue, 0, byte.MaxValue);

	[SerializeField]
	private Color normalColor = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	[SerializeField]
	private Color disabledColor = new Color32(200, 200, 200, byte.MaxValue);

	[SerializeField]
	private bool isEnabled = true;

	public void SelectMarker()
	{
		// activeSelf checks only this object's own flag, not its parents. Nothing changes while
		// the marker is disabled.
		if (isEnabled && base.gameObject.activeSelf)
		{
			base.transform.Find("Selected").gameObject.SetActive(value: true);
			base.transform.Find("Deselected").gameObject.SetActive(value: false);
			base.transform.Find("LocationName").GetComponent<Text>().color = highlightColor;
		}
	}

	public void DeselectMarker()
	{
		if (isEnabled && base.gameObject.activeSelf)
		{
			base.transform.Find("Selected").gameObject.SetActive(value: false);
			base.transform.Find("Deselected").gameObject.SetActive(value: true);
			base.transform.Find("LocationName").GetComponent<Text>().color = normalColor;
		}
	}

	/// <summary>
	/// The Selected and Deselected children are left as they were. Only the text color changes.
	/// </summary>
	public void DisableMarker()
	{
		isEnabled = false;
		GetComponent<Button>().interactable = false;
		GetComponent<ButtonAction>().interactable = false;
		base.transform.Find("LocationName").GetComponent<Text>().color = disabledColor;
	}

	/// <summary>
	/// The text keeps disabledColor until the next SelectMarker or DeselectMarker call recolors it.
	/// </summary>
	public void EnableMarker()
	{
		isEnabled = true;
		GetComponent<Button>().interactable = true;
		GetComponent<ButtonAction>().interactable = true;
	}

	public void OnPointerEnter(PointerEventData data)
	{
		SelectMarker();
	}

	public void OnPointerExit(PointerEventData data)
	{
		DeselectMarker();
	}
}

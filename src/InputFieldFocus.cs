/*
 * Relays the event system's select and deselect calls on this object as OnFocus and OnFocusLost
 * events.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputFieldFocus : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	public event Action OnFocus;

	public event Action OnFocusLost;

	public void OnSelect(BaseEventData eventData)
	{
		if (OnFocus != null)
		{
			OnFocus();
		}
	}

	public void OnDeselect(BaseEventData eventData)
	{
		if (OnFocusLost != null)
		{
			OnFocusLost();
		}
	}

	private void OnDestroy()
	{
		// Drops every subscriber when the object is destroyed.
		OnFocus = null;
		OnFocusLost = null;
	}
}

/*
 * Sort button for the inventory, warehouse and shop windows. It sorts through UIManager using its
 * Type, paths and position, moves the window's scrollbars to 1 and resets the window's InputField
 * text. Clicks do not come from Unity's event system. While the pointer hovers, the button
 * subscribes to Rewired's UISubmit action for player 0, and it unsubscribes on exit or quit.
 * SimulateClick runs the same action without hovering.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

internal class SortButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private int buttonPosition;

	[SerializeField]
	private string Type = "All";

	[SerializeField]
	private string[] pathes;

	/// <summary>
	/// Fetched lazily as Rewired player 0 by whichever handler runs first.
	/// </summary>
	private Rewired.Player player;

	/// <summary>
	/// Set only between pointer enter and exit. OnLeftClick sorts only while it is true.
	/// </summary>
	private bool pointerOn;

	private void Awake()
	{
		((Component)this).GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
	}

	public void SetWindowType(string[] _pathes)
	{
		pathes = _pathes;
	}

	public void SetType(string _Type)
	{
		Type = _Type;
	}

	/// <summary>
	/// Clears the hover flag so that submits are ignored while the button is disabled, even if the
	/// delegate is still registered.
	/// </summary>
	private void OnDisable()
	{
		pointerOn = false;
	}

	private void OnApplicationQuit()
	{
		// Skipped when Rewired is not ready. Exceptions raised while unsubscribing are logged, not
		// thrown.
		if (!ReInput.isReady)
		{
			return;
		}
		try
		{
			if (player == null)
			{
				player = ReInput.players.GetPlayer(0);
			}
			Rewired.Player obj = player;
			obj.RemoveInputEventDelegate(OnLeftClick, UpdateLoopType.Update, "UISubmit");
		}
		catch (Exception ex)
		{
			Debug.Log((object)ex.Message);
		}
	}

	public void OnPointerEnter(PointerEventData data)
	{
		if (player == null)
		{
			player = ReInput.players.GetPlayer(0);
		}
		pointerOn = true;
		Rewired.Player obj = player;
		// Each enter adds the delegate, and OnPointerExit removes it again.
		obj.AddInputEventDelegate(OnLeftClick, UpdateLoopType.Update, (InputActionEventType)3, "UISubmit");
	}

	public void OnPointerExit(PointerEventData data)
	{
		if (player == null)
		{
			player = ReInput.players.GetPlayer(0);
		}
		pointerOn = false;
		Rewired.Player obj = player;
		obj.RemoveInputEventDelegate(OnLeftClick, UpdateLoopType.Update, "UISubmit");
	}

	public void SimulateClick()
	{
		Action();
	}

	private void OnLeftClick(InputActionEventData data)
	{
		if (pointerOn)
		{
			Action();
		}
	}

	private void Action()
	{
		// The window is found by the name of the grandparent transform. For the shop, the
		// great-grandparent is checked.
		if (((UnityEngine.Object)((Component)this).transform.parent.parent).name == "Inventory")
		{
			UIManager.Get().Sort(Type, pathes, buttonPosition);
			((Component)((Component)this).transform.parent.parent.Find("Content/Scrollbar")).GetComponent<Scrollbar>().value = 1f;
			UIManager.Get().ResetText("CanvasInventory/Inventory/InputField");
		}
		// This is a separate if, not an else-if, so the shop check below runs whenever the
		// grandparent is not named Warehouse, including after the Inventory branch.
		if (((UnityEngine.Object)((Component)this).transform.parent.parent).name == "Warehouse")
		{
			UIManager.Get().Sort(Type, pathes, buttonPosition);
			// ScrollToSelectedNew is turned off on both lists while both scrollbars are set to 1,
			// then turned back on.
			Transform val = ((Component)this).transform.parent.parent.Find("ContentInventory/ScrollRect");
			Transform val2 = ((Component)this).transform.parent.parent.Find("ContentWarehouse/ScrollRect");
			((Behaviour)((Component)val).GetComponent<ScrollToSelectedNew>()).enabled = false;
			((Behaviour)((Component)val2).GetComponent<ScrollToSelectedNew>()).enabled = false;
			((Component)((Component)this).transform.parent.parent.Find("ContentInventory/Scrollbar")).GetComponent<Scrollbar>().value = 1f;
			((Component)((Component)this).transform.parent.parent.Find("ContentWarehouse/Scrollbar")).GetComponent<Scrollbar>().value = 1f;
			((Behaviour)((Component)val).GetComponent<ScrollToSelectedNew>()).enabled = true;
			((Behaviour)((Component)val2).GetComponent<ScrollToSelectedNew>()).enabled = true;
			UIManager.Get().ResetText("CanvasWarehouse/Warehouse/InputField");
		}
		else if (((UnityEngine.Object)((Component)this).transform.parent.parent.parent).name == "CanvasShop")
		{
			UIManager.Get().Sort(Type, pathes, buttonPosition);
			// The shop's InputField path is built from the first two segments of pathes[0], e.g.
			// "A/B/C" gives "A/B/InputField". This needs pathes[0] to contain at least one slash.
			string[] array = pathes[0].Split('/');
			UIManager.Get().ResetText(array[0] + "/" + array[1] + "/InputField");
			((Component)((Component)this).transform.parent.parent.Find("Scroll View/Scrollbar Vertical")).GetComponent<Scrollbar>().value = 1f;
		}
	}
}

/*
 * Turns clicks on item and menu buttons into actions driven by the button's NewHash. A left click
 * opens an ask window for Inventory or Warehouse items, an options window for Shop items, or
 * forwards the hash to GameManager.ButtonAccept. A right click acts only on Warehouse buttons.
 * After each pointer click a coroutine blocks further clicks for two end-of-frame waits.
 * SimulateClick runs the left-click path from code, as AskWindowBehaviour does for the error
 * window.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonAction : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	public NewHash hash;

	public bool interactable;

	public int PartGroup;

	public string ShopGroup = string.Empty;

	public bool IsSingle = true;

	/// <summary>
	/// Debounce flag cleared by WaitForNextClick. OnDisable sets it back because stopping the
	/// coroutine would otherwise leave it false.
	/// </summary>
	private bool CanClick = true;

	private void OnDisable()
	{
		StopAllCoroutines();
		CanClick = true;
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
	}

	public void Set(NewHash _hash)
	{
		hash = _hash;
	}

	public NewHash Get()
	{
		return hash;
	}

	public void OnPointerEnter(PointerEventData data)
	{
	}

	public void OnPointerExit(PointerEventData data)
	{
	}

	public void OnPointerClick(PointerEventData pointerEventData)
	{
		if (!CanClick || !interactable)
		{
			return;
		}
		if (pointerEventData.button == PointerEventData.InputButton.Left)
		{
			OnLeftClick(default(InputActionEventData));
			// Unity cannot start a coroutine on an inactive object, so the debounce only starts if
			// the click left the object active.
			if (base.gameObject.activeInHierarchy)
			{
				StartCoroutine(WaitForNextClick());
			}
		}
		else if (pointerEventData.button == PointerEventData.InputButton.Right)
		{
			OnRightClick(default(InputActionEventData));
			if (base.gameObject.activeInHierarchy)
			{
				StartCoroutine(WaitForNextClick());
			}
		}
	}

	/// <summary>
	/// Runs the left-click logic without the debounce. If the button is interactable it also sends
	/// a submit event to this object's ISubmitHandler components.
	/// </summary>
	public void SimulateClick()
	{
		OnLeftClick(default(InputActionEventData));
		if (interactable)
		{
			PointerEventData eventData = new PointerEventData(EventSystem.current);
			ExecuteEvents.Execute(base.gameObject, eventData, ExecuteEvents.submitHandler);
		}
	}

	public void SimulateRightClick()
	{
		OnRightClick(default(InputActionEventData));
	}

	private void OnLeftClick(InputActionEventData data)
	{
		if (!interactable)
		{
			return;
		}
		// Items from the ItemsExchange trash or inventory lists play the take-off sound; other
		// buttons play their ButtonSound click sound, if present.
		if ((hash.ContainsKey("WindowType") && (string)hash.GetFromKey("From") == "ItemsExchange/ContentTrash/ScrollRect/Content") || (string)hash.GetFromKey("From") == "ItemsExchange/ContentInventory/ScrollRect/Content")
		{
			SoundManager.Get().PlaySFXOneShot("PartTakeOff");
		}
		else
		{
			ButtonSound component = base.gameObject.GetComponent<ButtonSound>();
			if ((bool)component)
			{
				SoundManager.Get().PlaySFX(component.GetOnEnterSFXName());
			}
		}
		if (hash == null || !hash.ContainsKey("WindowType"))
		{
			return;
		}
		string text = hash.GetFromKey("WindowType").ToString();
		if (text == "Inventory" || text == "Warehouse")
		{
			// Item actions are ignored while GameManager forbids mounting or unmounting.
			if (!GameManager.CanMount || !GameManager.CanUnmount)
			{
				return;
			}
			if ((string)hash.GetFromKey("ItemType") == "Single")
			{
				int specialGroup = GameInventory.Get().GetItemProperty((hash.GetFromKey("Item") as NewInventoryItem).ID).SpecialGroup;
				// Group 13 and 14 items act only from Inventory, and only in the garage when
				// GameScript exists. Each sends a RunAction ask window carrying a delegate: group
				// 13 opens CaseOpening, and group 14 adds one shed and removes the item unless the
				// shed is full.
				if (specialGroup == 13)
				{
					if (((bool)GameScript.Get() && GameScript.Get().CurrentSceneType != SceneType.Garage) || text != "Inventory")
					{
						return;
					}
					System.Action tmpAction = delegate
					{
						UIManager.Get().SetItemOnCaseOpening(hash.GetFromKey("Item") as NewInventoryItem);
						UIManager.Get().Show("CaseOpening");
					};
					NewHash tableToSend = new NewHash("WindowType", "CaseOpening", "Type", "RunAction", "Action", tmpAction);
					UIManager.Get().ShowAskWindow(tableToSend);
				}
				else if (specialGroup == 14)
				{
					if (((bool)GameScript.Get() && GameScript.Get().CurrentSceneType != SceneType.Garage) || text != "Inventory")
					{
						return;
					}
					System.Action tmpAction2 = delegate
					{
						if (GlobalData.FullShed())
						{
							UIManager.Get().ShowInfoWindow("GUI_BarnFull");
						}
						else
						{
							GlobalData.AddShed(1);
							Inventory.Get().Delete(hash.GetFromKey("Item") as NewInventoryItem);
							UIManager.Get().RebuildInventory(false);
						}
					};
					NewHash tableToSend2 = new NewHash("WindowType", "MapOpening", "Type", "RunAction", "Action", tmpAction2);
					UIManager.Get().ShowAskWindow(tableToSend2);
				}
				else
				{
					// All other single items, and groups below (which also pass UId), open a
					// SellItem ask window.
					UIManager.Get().ShowAskWindow(new NewHash("WindowType", text, "ItemType", "Single", "Item", hash.GetFromKey("Item") as NewInventoryItem, "Type", "SellItem", "From", hash.GetFromKey("From") as string));
				}
			}
			else
			{
				UIManager.Get().ShowAskWindow(new NewHash("WindowType", text, "UId", hash.GetFromKey("UId"), "ItemType", "Group", "Item", hash.GetFromKey("Item") as NewGroupItem, "Type", "SellItem", "From", hash.GetFromKey("From") as string));
			}
		}
		else if (text == "RepairTableMenu" || text == "NewChooseItemsMenu" || text == "SpringConnect" || text == "CreateGroupMenu" || text == "SeparateGroupMenu")
		{
			GameManager.Get().ButtonAccept(hash);
		}
		else if (text == "ChangeCarPosition")
		{
			GameManager.Get().ButtonAccept(hash);
			UIManager.Get().Hide("ChangeCarPosition");
		}
		else if (text == "Shop")
		{
			UIManager.Get().ShowAskWindowWithOptions(hash);
		}
		else
		{
			GameManager.Get().ButtonAccept(hash);
		}
	}

	/// <summary>
	/// Only Warehouse items respond to a right click, which sends the hash straight to GameManager
	/// without an ask window.
	/// </summary>
	private void OnRightClick(InputActionEventData data)
	{
		if (!interactable)
		{
			return;
		}
		string text = hash.GetFromKey("WindowType") as string;
		if (text == "Warehouse")
		{
			GameManager.Get().ButtonAccept(hash);
		}
	}

	/// <summary>
	/// Two end-of-frame waits keep CanClick false for the rest of this frame and the next, so
	/// duplicate pointer events are dropped.
	/// </summary>
	private IEnumerator WaitForNextClick()
	{
		CanClick = false;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		CanClick = true;
	}
}

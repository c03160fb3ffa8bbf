/*
 * Runs a modal ask or confirm window from the moment it is shown until it closes. OnEnable
 * registers the window with UIManager and sets console button hints. Update maps the UI enter and
 * cancel presses to ButtonAccept or ButtonCancel. Both of those paths end in CloseWindow, which
 * unregisters the window, restores blockers and menus, and destroys the object (the MenuBuyOptions
 * window is hidden instead). Behaviour branches on the GameObject's name, on the WindowType entry
 * of hashtable, and on which other panels UIManager reports as active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class AskWindowBehaviour : MonoBehaviour
{
	/// <summary>
	/// Request data for the window. ButtonAccept hands it to GameManager.ButtonAccept, and
	/// ButtonCancel reads its WindowType once the name-matched branches have been passed.
	/// </summary>
	public NewHash hashtable;

	/// <summary>
	/// Set by OnEnable so that the first Update after the window appears ignores input from that
	/// frame.
	/// </summary>
	private bool windowJustCreated;

	/// <summary>
	/// Cleared when another menu has just been given the blocker (ParkingMenu, CarSelectAskWindow)
	/// or when ButtonsWindow is open in the menu scene. CloseWindow then skips DisableBlocker and
	/// afterwards resets the flag to true.
	/// </summary>
	private bool canDisableBlocker = true;

	/// <summary>
	/// Cleared in the menu scene while ButtonsWindow is open, so CloseWindow leaves the settings
	/// drawer's horizontal navigation alone.
	/// </summary>
	private bool canEnableMenu = true;

	public void OnEnable()
	{
		UIManager.Get().SetWindowActive(UIWindows.Ask);
		if (GameSettings.ConsoleMode)
		{
			UIManager.Get().EnableGridInCurrentContext(false);
		}
		// The error window returns here without setting windowJustCreated.
		if (base.gameObject.name == "ErrorInfoWindow")
		{
			if (GameSettings.ConsoleMode)
			{
				UIManager.Get().SetIODescription(string.Empty, UIHelper.ClickAcceptClickReject);
			}
			return;
		}
		else if (base.gameObject.name == "MenuBuyOptions")
		{
			// The buy window is hidden rather than destroyed, so the warning left by a failed
			// ButtonAccept must be cleared when the window is shown again.
			base.transform.Find("TextNotEnoughtMoney").gameObject.SetActive(false);
		}
		else if (GameSettings.ConsoleMode)
		{
			// On console, the information window offers only a close hint; every other ask window
			// shows accept and reject.
			if (base.gameObject.name == "NewInformationWindow(Clone)")
			{
				UIManager.Get().SetIODescription(string.Empty, UIHelper.ClickClose);
			}
			else
			{
				UIManager.Get().SetIODescription(string.Empty, UIHelper.ClickAcceptClickReject);
			}
		}
		windowJustCreated = true;
	}

	public void Update()
	{
		if (windowJustCreated)
		{
			windowJustCreated = false;
		}
		else
		{
			if (Singleton<InputManager>.Instance.UIEnterButtonDown())
			{
				// On console, the error window forwards the request through ButtonAccept and then
				// clicks Option2Button (or Option1Button on cancel). Off console it ignores both
				// keys. Destroy is deferred to the end of the frame, so Find still works after the
				// window has closed.
				if (GameSettings.ConsoleMode && base.gameObject.name == "ErrorInfoWindow")
				{
					ButtonAccept();
					base.transform.Find("Option2Button").GetComponent<ButtonAction>().SimulateClick();
					return;
				}
				else if (base.gameObject.name == "ErrorInfoWindow")
				{
					return;
				}
				else if (base.gameObject.name == "NewInformationWindow(Clone)")
				{
					// Enter on the information window dismisses it through ButtonCancel instead of
					// accepting.
					ButtonCancel();
					return;
				}
				else
				{
					ButtonAccept();
				}
			}
			if (Singleton<InputManager>.Instance.UICancelButtonDown())
			{
				if (GameSettings.ConsoleMode && base.gameObject.name == "ErrorInfoWindow")
				{
					ButtonAccept();
					base.transform.Find("Option1Button").GetComponent<ButtonAction>().SimulateClick();
				}
				else if (base.gameObject.name == "ErrorInfoWindow")
				{
				}
				else
				{
					ButtonCancel();
				}
			}
		}
	}

	/// <summary>
	/// Restores console hints and the 3D cursor, then picks the game mode to return to: UI while
	/// another menu is still open, otherwise the previous mode. Every path ends in CloseWindow.
	/// </summary>
	public void ButtonCancel()
	{
		if (GameSettings.ConsoleMode)
		{
			if (UIManager.Get().IsActive("Inventory"))
			{
				if (GameScript.Get().CurrentSceneType != SceneType.Garage)
				{
					UIManager.Get().SetIODescription(string.Empty, UIHelper.InventoryJunkShed);
				}
				else
				{
					UIManager.Get().SetIODescription(string.Empty, UIHelper.Inventory);
				}
			}
			// The 3D cursor comes back only when none of these menus remains open beneath the
			// window.
			if (!UIManager.Get().IsActive("Inventory") && !UIManager.Get().IsActive("CaseOpening") && !UIManager.Get().IsActive("ParkingMenu") && !UIManager.Get().IsActive("Map") && !UIManager.Get().IsActive("Shop") && !UIManager.Get().IsActive("CarInfo") && !UIManager.Get().IsActive("UpgradesMenu"))
			{
				Cursor3D.Get().ShowCursor(true);
				Cursor3D.Get().BlockCursor();
			}
			if (UIManager.Get().IsActive("CarInfo"))
			{
				UIManager.Get().SetCarInfoIODescription();
			}
		}
		if (base.gameObject.name == "NewInformationWindow(Clone)")
		{
			// With a menu still open, the mode stays UI. If that menu is CarSelectAskWindow or
			// ParkingMenu, the blocker moves to it and canDisableBlocker is cleared so that
			// CloseWindow keeps it.
			if (UIManager.Get().IsActive("Shop") || UIManager.Get().IsActive("CarInfo") || UIManager.Get().IsActive("ExamineReport") || UIManager.Get().IsActive("Map") || UIManager.Get().IsActive("CarPaintMenu") || UIManager.Get().IsActive("Inventory") || UIManager.Get().IsActive("MenuOrders") || UIManager.Get().IsActive("ParkingMenu") || UIManager.Get().IsActive("TakenItemsSummary") || UIManager.Get().IsActive("RepairTableMenu"))
			{
				if (UIManager.Get().IsActive("CarSelectAskWindow"))
				{
					UIManager.Get().SetBlocker("CarSelectAskWindow");
					canDisableBlocker = false;
				}
				else if (UIManager.Get().IsActive("ParkingMenu"))
				{
					UIManager.Get().SetBlocker("ParkingMenu");
					canDisableBlocker = false;
				}
				GameMode.Get().SetCurrentMode(gameMode.UI);
			}
			else if (GameMode.Get().GetPreviousMode() == gameMode.None)
			{
				GameMode.Get().SetCurrentMode(gameMode.Garage);
			}
			else
			{
				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
			}
			CloseWindow();
			return;
		}
		else if (base.gameObject.name == "MenuBuyOptions")
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
			CloseWindow();
			return;
		}
		else if ((hashtable.GetFromKey("WindowType") as string) == "Inventory")
		{
			if (UIManager.Get().IsActive("Inventory"))
			{
				Debug.Log("Script:'AskWindow' Change on gameMode.UI");
				GameMode.Get().SetCurrentMode(gameMode.UI);
			}
			else if (UIManager.Get().IsActive("Warehouse"))
			{
				Debug.Log("Script:'AskWindow' Change on gameMode.UI");
				GameMode.Get().SetCurrentMode(gameMode.UI);
			}
			else
			{
				Debug.Log("Script:'AskWindow' Change on gameMode.UI");
				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
			}
		}
		else if ((hashtable.GetFromKey("WindowType") as string) == "NewChooseItemsMenu")
		{
			if (UIManager.Get().IsActive("NewChooseItemsMenu"))
			{
				GameMode.Get().SetCurrentMode(gameMode.UI);
			}
			else
			{
				Debug.Log("Script:'GameManager' Change on " + GameMode.Get().GetPreviousMode());
				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
			}
		}
		else if ((hashtable.GetFromKey("WindowType") as string) == "Shop")
		{
			if (UIManager.Get().IsActive("Shop"))
			{
				GameMode.Get().SetCurrentMode(gameMode.UI);
			}
			else if (UIManager.Get().IsActive("CarPaintMenu"))
			{
				GameMode.Get().SetCurrentMode(gameMode.UI);
			}
			else
			{
				Debug.Log("Script:'GameManager' Change on " + GameMode.Get().GetPreviousMode());
				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
			}
		}
		else if (UIManager.Get().IsActive("MenuOrders") || UIManager.Get().IsActive("CarInfo") || UIManager.Get().IsActive("Map") || UIManager.Get().IsActive("CarPaintMenu"))
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
		}
		else if (!UIManager.Get().IsActive("Warehouse") && !UIManager.Get().IsActive("Inventory") && !UIManager.Get().IsActive("UpgradesMenu") && !UIManager.Get().IsActive("ParkingMenu"))
		{
			GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
		}
		CloseWindow();
	}

	/// <summary>
	/// Undoes the window's effect on shared UI state and removes it. Every ButtonCancel path calls
	/// it, and ButtonAccept calls it after a request is sent.
	/// </summary>
	public void CloseWindow()
	{
		UIManager.Get().SetWindowActive(UIWindows.Ask, false);
		// The buy window is hidden and made non-interactive through its CanvasGroup, not
		// destroyed. It returns early, so the blocker, sound and grid steps below are skipped for
		// it.
		if (base.gameObject.name == "MenuBuyOptions")
		{
			base.gameObject.SetActive(false);
			base.gameObject.GetComponent<CanvasGroup>().alpha = 0f;
			base.gameObject.GetComponent<CanvasGroup>().interactable = false;
			base.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
			return;
		}
		else if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Menu)
		{
			if (UIManager.Get().IsActive("ButtonsWindow"))
			{
				canDisableBlocker = false;
				canEnableMenu = false;
			}
			GameMode.Get().SetCurrentMode(gameMode.UI);
			SettingsDrawer settingsDrawer = Object.FindObjectOfType<SettingsDrawer>();
			settingsDrawer.horizontalMoveBlocker.SetActive(true);
			settingsDrawer.verticalItemsMove.Enable();
			if (settingsDrawer.SettingsIsDrawer && canEnableMenu)
			{
				settingsDrawer.horizontalItemsMove.DisableMove();
				settingsDrawer.DrawFor("Profiles");
			}
			else if (canEnableMenu)
			{
				settingsDrawer.horizontalItemsMove.EnableMove();
				settingsDrawer.horizontalMoveBlocker.SetActive(false);
			}
		}
		else if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.TestTrack)
		{
			GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, false);
		}
		else if (!UIManager.Get().IsActive("Warehouse") && !UIManager.Get().IsActive("Inventory") && !UIManager.Get().IsActive("ParkingMenu") && UIManager.Get().IsActive("CreateGroupMenu"))
		{
			UIManager.Get().Hide("CreateGroupMenu");
		}
		// These checks run for every window except the buy window, in any scene. They keep
		// ParkingMenu's blocker, give the blocker back to UpgradesMenu, and restore the console
		// hints for UpgradesMenu and Map.
		if (UIManager.Get().IsActive("ParkingMenu"))
		{
			canDisableBlocker = false;
			UIManager.Get().SetBlocker("ParkingMenu");
		}
		if (UIManager.Get().IsActive("UpgradesMenu"))
		{
			if (GameSettings.ConsoleMode)
			{
				UIManager.Get().SetIODescription(string.Empty, UIHelper.MenuUpgrades);
			}
			UIManager.Get().SetBlocker("UpgradesMenu");
		}
		if (UIManager.Get().IsActive("Map") && GameSettings.ConsoleMode)
		{
			UIManager.Get().SetIODescription(string.Empty, UIHelper.MenuMap);
		}
		// The blocker is disabled only if no step above claimed it.
		if (canDisableBlocker)
		{
			UIManager.Get().DisableBlocker();
		}
		canDisableBlocker = true;
		SoundManager.Get().PlaySFX("MenuClose");
		UIManager.Get().EnableGridInCurrentContext(true);
		Object.Destroy(base.gameObject);
	}

	public void ButtonAccept()
	{
		// The buy window merges its form fields into the request. Any missing key keeps the
		// default below: amount 1, size 12, width 135, profile 20, ET 0.
		if (base.gameObject.name == "MenuBuyOptions")
		{
			hashtable.Add(base.GetComponent<MenuBuyOptions>().GetFieldValues());
			int num = 1;
			int size = 12;
			int width = 135;
			int profile = 20;
			float et = 0f;
			if (hashtable.ContainsKey("Amount"))
			{
				num = Convert.ToInt32(hashtable.GetFromKey("Amount"));
			}
			if (hashtable.ContainsKey("Size"))
			{
				size = Convert.ToInt32(hashtable.GetFromKey("Size"));
			}
			if (hashtable.ContainsKey("Width"))
			{
				width = Convert.ToInt32(hashtable.GetFromKey("Width"));
			}
			if (hashtable.ContainsKey("Profile"))
			{
				profile = Convert.ToInt32(hashtable.GetFromKey("Profile"));
			}
			if (hashtable.ContainsKey("ET"))
			{
				et = Convert.ToInt32(hashtable.GetFromKey("ET"));
			}
			int specialGroup = GameInventory.Get().GetItemProperty((string)hashtable.GetFromKey("PartName")).SpecialGroup;
			int totalPrice;
			// Group 6 parts are priced by GetTirePrice and group 7 by GetRimPrice. Other parts
			// floor catalogue price times the shop_discount value, then multiply by the amount.
			// For example, price 99 at 0.9 gives floor(89.1) = 89, and 3 items cost 267.
			if (specialGroup == 6)
			{
				totalPrice = Helper.GetTirePrice((string)hashtable.GetFromKey("PartName"), width, profile, size) * num;
			}
			else if (specialGroup == 7)
			{
				totalPrice = Helper.GetRimPrice((string)hashtable.GetFromKey("PartName"), size, (int)et) * num;
			}
			else
			{
				totalPrice = (int)Mathf.Floor(GameInventory.Get().GetItemProperty((string)hashtable.GetFromKey("PartName")).Price * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("shop_discount")) * num;
			}
			// When the player cannot afford the order, the warning is shown and the window stays
			// open without sending anything.
			if (GlobalData.GetPlayerMoney() < totalPrice)
			{
				base.transform.Find("TextNotEnoughtMoney").gameObject.SetActive(true);
				return;
			}
			GameManager.Get().ButtonAccept(hashtable);
			CloseWindow();
		}
		else
		{
			GameManager.Get().ButtonAccept(hashtable);
			CloseWindow();
		}
	}
}

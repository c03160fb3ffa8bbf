/*
 * Opens and updates UI windows by name, mostly children of this object and a few sibling canvases
 * under its parent. Show picks a case by the exact window name. Each case then activates the
 * window, fades it in, or calls the window component's own setup, and many cases record the window
 * through SetWindowActive. A local flag decides whether Show plays the "MenuOpen" sound at the
 * end. Most other public methods look up a named child and call its component only when the lookup
 * succeeds. AddJob builds one order row per job and gives it a click action that selects the row
 * and fills its details, while initCheckOrderMenu picks which car info window type to open for the
 * car loader under the mouse.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour
{
	/// <summary>
	/// num stays 0 unless a case sets it to -1, and only a value other than -1 plays the open
	/// sound. For example, "DifficultyMenu" sets -1 and plays nothing, while "Inventory" leaves 0
	/// and plays "MenuOpen". The cases set -1 after their null check, so a missing window still
	/// plays the sound after the early break.
	/// </summary>
	public void Show(string windowName)
	{
		int num = 0;
		switch (windowName)
		{
		case "Inventory":
			// The inventory canvas sits under the parent, not under this object, so the lookup
			// goes through base.transform.parent.
			if (base.transform.parent.Find("CanvasInventory") == null)
			{
				break;
			}
			base.transform.parent.Find("CanvasInventory/Inventory").gameObject.SetActive(true);
			ShowInventory();
			SetWindowActive(UIWindows.Inventory, true);
			break;
		case "NewChooseItemsMenu":
		{
			Transform chooseItemsMenu = base.transform.Find(windowName);
			if (chooseItemsMenu == null)
			{
				break;
			}
			// Any tween still running on this object is stopped first, so an earlier fade cannot
			// keep changing the alpha after this one starts.
			LeanTween.cancel(chooseItemsMenu.gameObject);
			// The CanvasGroup fades to full alpha over 0.2 s, and it only becomes interactable and
			// blocks raycasts in the completion callback, so input is ignored during the fade.
			// Unlike CreateGroupMenu, this case does not activate the object.
			LeanTween.alphaCanvas(chooseItemsMenu.GetComponent<CanvasGroup>(), 1f, 0.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete((Action)delegate
			{
				chooseItemsMenu.GetComponent<CanvasGroup>().interactable = true;
				chooseItemsMenu.GetComponent<CanvasGroup>().blocksRaycasts = true;
			});
			SetWindowActive(UIWindows.NewChooseItemsMenu, true);
			num = -1;
			break;
		}
		case "CreateGroupMenu":
		{
			Transform transform = base.transform.Find(windowName);
			if (transform == null)
			{
				break;
			}
			transform.gameObject.SetActive(true);
			SetWindowActive(UIWindows.CreateGroupMenu, true);
			LeanTween.cancel(transform.gameObject);
			LeanTween.alphaCanvas(transform.GetComponent<CanvasGroup>(), 1f, 0.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete((Action)delegate
			{
				transform.GetComponent<CanvasGroup>().interactable = true;
				transform.GetComponent<CanvasGroup>().blocksRaycasts = true;
			});
			num = -1;
			break;
		}
		case "DifficultyMenu":
		{
			// DifficultyMenu, SortingMenu, ShowroomCarVersion and WarehouseChangeWindow share one
			// pattern: activate the object, call the component's Show, and skip SetWindowActive.
			Transform difficultyMenu = base.transform.Find("DifficultyMenu");
			if (difficultyMenu == null)
			{
				break;
			}
			difficultyMenu.gameObject.SetActive(true);
			difficultyMenu.GetComponent<DifficultyMenu>().Show();
			num = -1;
			break;
		}
		case "SortingMenu":
		{
			Transform sortingMenu = base.transform.Find("SortingMenu");
			if (sortingMenu == null)
			{
				break;
			}
			sortingMenu.gameObject.SetActive(true);
			sortingMenu.GetComponent<SortingMenu>().Show();
			num = -1;
			break;
		}
		case "ShowroomCarVersion":
		{
			Transform showroomCarVersion = base.transform.Find("ShowroomCarVersion");
			if (showroomCarVersion == null)
			{
				break;
			}
			showroomCarVersion.gameObject.SetActive(true);
			showroomCarVersion.GetComponent<ShowroomCarVersion>().Show();
			num = -1;
			break;
		}
		case "WarehouseChangeWindow":
		{
			Transform warehouseChangeWindow = base.transform.Find("WarehouseChangeWindow");
			if (warehouseChangeWindow == null)
			{
				break;
			}
			warehouseChangeWindow.gameObject.SetActive(true);
			warehouseChangeWindow.GetComponent<WarehouseChangeWindow>().Show();
			num = -1;
			break;
		}
		case "ItemsToChoose":
		{
			Transform itemsToChoose = base.transform.Find(windowName);
			if (itemsToChoose == null)
			{
				break;
			}
			// This case does not activate the object; it calls the component's Show and records
			// the window as active.
			itemsToChoose.GetComponent<ItemsToChoose>().Show();
			SetWindowActive(UIWindows.ItemsToChoose, true);
			break;
		}
		case "Shop":
			// When the "DisableUI" difficulty setting is on, the stats container is switched back
			// on while the shop is open.
			if (Singleton<DifficultyManager>.Instance.IsSettingActive("DisableUI"))
			{
				SetStatsUIActive(true);
			}
			// Shop appears at once, with no tween. Both the CanvasGroup alpha and the
			// CanvasRenderer alpha are set to 1, and input is enabled right away.
			Shop.gameObject.SetActive(true);
			GameMode.Get().SetCurrentMode(gameMode.UI);
			Shop.GetComponent<CanvasGroup>().alpha = 1f;
			Shop.GetComponent<CanvasRenderer>().SetAlpha(1f);
			Shop.GetComponent<CanvasGroup>().interactable = true;
			Shop.GetComponent<CanvasGroup>().blocksRaycasts = true;
			OpenLastShop();
			// The GraphicRaycaster on the shop's parent canvas is enabled so the shop receives
			// pointer input.
			Shop.parent.GetComponent<GraphicRaycaster>().enabled = true;
			SetWindowActive(UIWindows.Shop, true);
			break;
		case "Warehouse":
		{
			Transform canvasWarehouse = base.transform.parent.Find("CanvasWarehouse");
			// WarehouseNavigationManager is enabled only when ConsoleMode is set and is disabled
			// otherwise, so each opening sets its state again.
			if (GameSettings.ConsoleMode)
			{
				((Component)canvasWarehouse.Find("Warehouse")).GetComponent<WarehouseNavigationManager>().enabled = true;
			}
			else
			{
				((Component)canvasWarehouse.Find("Warehouse")).GetComponent<WarehouseNavigationManager>().enabled = false;
			}
			// The selection is reset before CreateWarehouse(false) starts. That coroutine runs on
			// this UIManager and may go on over later frames while the first child's CanvasGroup
			// fades in.
			Warehouse.Get().ResetSelectedWarehouse();
			LeanTween.cancel(canvasWarehouse.gameObject);
			LeanTween.alphaCanvas(canvasWarehouse.GetChild(0).GetComponent<CanvasGroup>(), 1f, 0.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete((Action)delegate
			{
				canvasWarehouse.GetChild(0).GetComponent<CanvasGroup>().interactable = true;
				canvasWarehouse.GetChild(0).GetComponent<CanvasGroup>().blocksRaycasts = true;
			});
			StartCoroutine(CreateWarehouse(false));
			canvasWarehouse.gameObject.SetActive(true);
			SetWindowActive(UIWindows.Warehouse, true);
			break;
		}
		case "MountGroup":
			// The group menus are built by coroutines chosen by window name, and each of them sets
			// -1, so none plays the open sound. MountGroup is the only one that also switches the
			// game mode to UI.
			GameMode.Get().SetCurrentMode(gameMode.UI);
			StartCoroutine(initCreateGroupMenu(windowName));
			SetWindowActive(UIWindows.MountGroup, true);
			num = -1;
			break;
		case "SpringConnect":
			StartCoroutine(initCreateGroupMenu(windowName));
			SetWindowActive(UIWindows.SpringConnect, true);
			num = -1;
			break;
		case "SpringSeparate":
			StartCoroutine(initSeparateGroupMenu(windowName));
			SetWindowActive(UIWindows.SpringSeparate, true);
			num = -1;
			break;
		case "TireConnect":
			StartCoroutine(initCreateGroupMenu(windowName));
			SetWindowActive(UIWindows.TireConnect, true);
			num = -1;
			break;
		case "TireSeparate":
			StartCoroutine(initSeparateGroupMenu(windowName));
			SetWindowActive(UIWindows.TireSeparate, true);
			num = -1;
			break;
		case "WheelBalance":
			StartCoroutine(initWheelBalanceGroupMenu(windowName));
			SetWindowActive(UIWindows.WheelBalance, true);
			num = -1;
			break;
		case "ChargeBattery":
			StartCoroutine(initChargeBatteryGroupMenu(windowName));
			SetWindowActive(UIWindows.ChargeBattery, true);
			num = -1;
			break;
		case "CarSelectAskWindow":
		{
			// The track variants, including CustomTrack further down, all use the one
			// CarSelectAskWindow child and differ only in the SceneType passed to Show. Each then
			// sets the same "GUI_SelectCarQuestion" text.
			Transform carSelectAskWindow = base.transform.Find("CarSelectAskWindow");
			if (carSelectAskWindow == null)
			{
				break;
			}
			carSelectAskWindow.GetComponent<CarSelectAskWindow>().Show(SceneType.TestTrack);
			base.transform.Find("CarSelectAskWindow/Text").GetComponent<TextLocalize>().SetText("GUI_SelectCarQuestion");
			break;
		}
		case "CarSelectAskWindowRaceTrack":
		{
			Transform carSelectAskWindow = base.transform.Find("CarSelectAskWindow");
			if (carSelectAskWindow == null)
			{
				break;
			}
			base.transform.Find("CarSelectAskWindow").GetComponent<CarSelectAskWindow>().Show(SceneType.RaceTrack);
			base.transform.Find("CarSelectAskWindow/Text").GetComponent<TextLocalize>().SetText("GUI_SelectCarQuestion");
			break;
		}
		case "CarSelectAskWindowSpeedTrack":
		{
			Transform carSelectAskWindow = base.transform.Find("CarSelectAskWindow");
			if (carSelectAskWindow == null)
			{
				break;
			}
			base.transform.Find("CarSelectAskWindow").GetComponent<CarSelectAskWindow>().Show(SceneType.DragStrip);
			base.transform.Find("CarSelectAskWindow/Text").GetComponent<TextLocalize>().SetText("GUI_SelectCarQuestion");
			break;
		}
		case "CarSelectAskWindowFunTrack":
		{
			Transform carSelectAskWindow = base.transform.Find("CarSelectAskWindow");
			if (carSelectAskWindow == null)
			{
				break;
			}
			base.transform.Find("CarSelectAskWindow").GetComponent<CarSelectAskWindow>().Show(SceneType.FunTrack);
			base.transform.Find("CarSelectAskWindow/Text").GetComponent<TextLocalize>().SetText("GUI_SelectCarQuestion");
			break;
		}
		case "CarSelectAskWindowOffroadTrack":
		{
			Transform carSelectAskWindow = base.transform.Find("CarSelectAskWindow");
			if (carSelectAskWindow == null)
			{
				break;
			}
			base.transform.Find("CarSelectAskWindow").GetComponent<CarSelectAskWindow>().Show(SceneType.OffroadTrack);
			base.transform.Find("CarSelectAskWindow/Text").GetComponent<TextLocalize>().SetText("GUI_SelectCarQuestion");
			break;
		}
		case "CarLocationAskWindow":
		{
			Transform carLocationAskWindow = base.transform.Find("CarLocationAskWindow");
			if (carLocationAskWindow == null)
			{
				break;
			}
			carLocationAskWindow.GetComponent<CarLocationAskWindow>().Show();
			break;
		}
		case "PathTest":
		{
			Transform pathTest = base.transform.Find("PathTest");
			if (pathTest == null)
			{
				break;
			}
			base.transform.Find("PathTest").GetComponent<PathTest>().Show();
			break;
		}
		case "ParkingMenu":
		{
			Transform transform = base.transform.Find("ParkingMenu");
			if (transform == null)
			{
				break;
			}
			transform.GetComponent<ParkingMenu>().Show();
			break;
		}
		case "Map":
			if (base.transform.parent != null)
			{
				base.transform.parent.Find("CanvasMap").GetComponent<MenuMap>()
					.Show();
			}
			break;
		case "MenuDyno":
			if (!(base.transform.parent == null))
			{
				base.transform.parent.Find("CanvasDyno").GetComponent<MenuDyno>().Show();
			}
			break;
		case "TakenItemsSummary":
		{
			// When the temp inventory is empty, an ask window of type "BuyItemsAndBackToGarage" is
			// shown in place of the summary.
			if (Singleton<TempInventory>.Instance.GetItemsCount() == 0)
			{
				NewHash parameters3 = new NewHash("WindowType", "TakenItemsSummary", "Type", "BuyItemsAndBackToGarage");
				ShowAskWindow(parameters3);
				break;
			}
			Transform takenItemsSummary = base.transform.Find("TakenItemsSummary");
			if (takenItemsSummary == null)
			{
				break;
			}
			takenItemsSummary.GetComponent<TakenItemsSummary>().Show();
			break;
		}
		case "GetProfileName":
			ShowInputWindow("GetProfileName");
			break;
		case "ExamineReport":
		{
			Transform examineReport = base.transform.Find("ExamineReport");
			if (examineReport == null)
			{
				break;
			}
			examineReport.GetComponent<ExamineReport>().PrepareAndShow();
			break;
		}
		case "UpgradesMenu":
		{
			Transform upgradesMenu = base.transform.Find("UpgradesMenu");
			if (upgradesMenu == null)
			{
				break;
			}
			upgradesMenu.GetComponent<UpgradesMenu>().PrepareAndShow(false);
			break;
		}
		case "CaseOpening":
		{
			// In console mode the inventory grid manager is turned off before case opening is
			// looked up, even if the CaseOpening child turns out to be missing.
			if (GameSettings.ConsoleMode)
			{
				EnableInventoryGridManager(false);
			}
			Transform caseOpening = base.transform.Find("CaseOpening");
			if (caseOpening == null)
			{
				break;
			}
			caseOpening.GetComponent<CaseOpening>().Show();
			break;
		}
		case "TutorialWindow":
		{
			Transform tutorialWindow = base.transform.Find("TutorialWindow");
			if (tutorialWindow == null)
			{
				break;
			}
			tutorialWindow.GetComponent<TutorialWindow>().Show();
			break;
		}
		case "PauseQuitMenu":
		{
			Transform pauseQuitMenu = base.transform.Find("PauseQuitMenu");
			if (pauseQuitMenu == null)
			{
				break;
			}
			pauseQuitMenu.GetComponent<PauseQuitMenu>().Prepare();
			pauseQuitMenu.GetComponent<PauseQuitMenu>().Show();
			break;
		}
		case "RepairTableMenu":
		{
			Transform repairTableMenu = base.transform.Find("RepairTableMenu");
			if (repairTableMenu == null)
			{
				break;
			}
			repairTableMenu.GetComponent<RepairTable>().Show();
			// The repair table component is shown first, and initRepairTableMenu fills it
			// afterwards.
			initRepairTableMenu();
			break;
		}
		case "CarPaintMenu":
		{
			Transform carPaintMenu = base.transform.Find(windowName);
			if (carPaintMenu == null)
			{
				break;
			}
			carPaintMenu.gameObject.SetActive(true);
			SetWindowActive(UIWindows.CarPaintMenu, true);
			// Opening the paint menu hides "ShowroomSelectCar" through Hide.
			Hide("ShowroomSelectCar");
			break;
		}
		case "MenuCheckOrder":
			initCheckOrderMenu();
			break;
		case "MenuOrders":
		{
			// With no jobs, an info window is shown in place of the orders menu, and the method
			// returns early, so no sound is played.
			if (GlobalData.Jobs <= 0)
			{
				ShowInfoWindow("GUI_Orders_Nojobs");
				return;
			}
			// In console mode the 3D cursor is hidden and disabled, and the input description for
			// MenuOrders is cleared, before the menu fades in.
			if (GameSettings.ConsoleMode)
			{
				Cursor3D.Get().ShowCursor(false);
				Cursor3D.Get().SetCursorIsEnable(false);
				Get().SetIODescription(string.Empty, UIHelper.MenuOrders);
			}
			Transform menuOrders = base.transform.Find(windowName);
			SetBlocker(menuOrders);
			LeanTween.cancel(menuOrders.gameObject);
			// In this case the completion callback also enables the MenuOrders component, so the
			// menu's own logic only starts once the fade is done.
			LeanTween.alphaCanvas(menuOrders.GetComponent<CanvasGroup>(), 1f, 0.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete((Action)delegate
			{
				menuOrders.GetComponent<CanvasGroup>().interactable = true;
				menuOrders.GetComponent<CanvasGroup>().blocksRaycasts = true;
				menuOrders.GetComponent<MenuOrders>().enabled = true;
			});
			SetWindowActive(UIWindows.MenuOrders, true);
			break;
		}
		case "RadioStations":
		{
			Transform radioStations = base.transform.Find(windowName);
			if (radioStations == null)
			{
				break;
			}
			radioStations.gameObject.GetComponent<RadioMenu>().Show();
			break;
		}
		case "ItemsExchange":
		{
			Transform itemsExchange = base.transform.Find(windowName);
			if (itemsExchange == null)
			{
				break;
			}
			itemsExchange.gameObject.GetComponent<ItemsExchangeMenu>().Show();
			break;
		}
		case "TutorialWarning":
		{
			Transform tutorialWarning = base.transform.Find("TutorialWarning");
			if (tutorialWarning == null)
			{
				break;
			}
			tutorialWarning.gameObject.SetActive(true);
			SetWindowActive(UIWindows.TutorialWarning, true);
			break;
		}
		case "GarageLookMenu":
		{
			Transform garageLookMenu = base.transform.Find("GarageLookMenu");
			if (garageLookMenu == null)
			{
				break;
			}
			// GarageLookMenu.Show is a coroutine, and it runs on this UIManager rather than on the
			// menu object.
			base.StartCoroutine(garageLookMenu.GetComponent<GarageLookMenu>().Show());
			break;
		}
		case "CarSelectAskWindowCustomTrack":
		{
			Transform carSelectAskWindow = base.transform.Find("CarSelectAskWindow");
			if (carSelectAskWindow == null)
			{
				break;
			}
			carSelectAskWindow.GetComponent<CarSelectAskWindow>().Show(SceneType.CustomTrack);
			base.transform.Find("CarSelectAskWindow/Text").GetComponent<TextLocalize>().SetText("GUI_SelectCarQuestion");
			break;
		}
		default:
			// Any other name is treated as a child path and simply activated. For an unknown name,
			// Find returns null and the .gameObject access throws.
			base.transform.Find(windowName).gameObject.SetActive(true);
			break;
		}
		if (num != -1)
		{
			SoundManager.Get().PlaySFX("MenuOpen");
		}
	}

	public void SetStatsUIActive(bool active)
	{
		// Shows or hides the whole stats container; if the container is missing, nothing happens.
		Transform transform = base.transform.Find("StatsContainer");
		if (transform == null)
		{
			return;
		}
		transform.gameObject.SetActive(active);
	}

	public void SetStatsUIPartActive(bool active, string part)
	{
		// part is appended to the Find path, so it may contain slashes to reach deeper children
		// under StatsContainer.
		Transform transform = base.transform.Find("StatsContainer/" + part);
		if (transform == null)
		{
			return;
		}
		transform.gameObject.SetActive(active);
	}

	/// <summary>
	/// Passes id to TutorialWindow.Prepare without showing the window; Show("TutorialWindow")
	/// displays it.
	/// </summary>
	public void SetToTutorialWindow(int id)
	{
		if (!(base.transform.Find("TutorialWindow") == null))
		{
			base.transform.Find("TutorialWindow").GetComponent<TutorialWindow>().Prepare(id);
		}
	}

	/// <summary>
	/// Runs PrepareAndShow on UpgradesMenu with true, while the Show case passes false.
	/// </summary>
	public void UpdateMenu(string menu)
	{
		if (!(base.transform.Find("UpgradesMenu") == null))
		{
			base.transform.Find("UpgradesMenu").GetComponent<UpgradesMenu>().PrepareAndShow(true);
		}
	}

	public void UpdateUpgradesMenuInfo(NewHash hash)
	{
		if (!(base.transform.Find("UpgradesMenu") == null))
		{
			base.transform.Find("UpgradesMenu").GetComponent<UpgradesMenu>().UpdateDetails(hash);
		}
	}

	public void AddShedToMap(int index)
	{
		// Both the parent and its CanvasMap child are checked before the shed index is forwarded
		// to MenuMap.
		if (!(base.transform.parent == null) && !(base.transform.parent.Find("CanvasMap") == null))
		{
			base.transform.parent.Find("CanvasMap").GetComponent<MenuMap>().AddShedToMap(index);
		}
	}

	public void UpdatePartInspector(PartScript part)
	{
		UpdatePartInspector(part, false);
	}

	/// <summary>
	/// The one-argument overload calls this one with force set to false.
	/// </summary>
	public void UpdatePartInspector(PartScript part, bool force)
	{
		if (!(base.transform.Find("PartInspector") == null))
		{
			base.transform.Find("PartInspector").GetComponent<PartInspector>()
				.Prepare(part, force);
		}
	}

	public void SelectFirstObjectInInventory()
	{
		// Runs only in console mode and only when a grid manager is assigned.
		if (GameSettings.ConsoleMode && !(inventoryGridManager == null))
		{
			inventoryGridManager.SelectFirst();
		}
	}

	public void ResetPathTest()
	{
		if (!(base.transform.Find("PathTest") == null))
		{
			base.transform.Find("PathTest").GetComponent<PathTest>()
				.Reset();
		}
	}

	/// <summary>
	/// Returns null when the PathTest child is missing, so callers need to check the result.
	/// </summary>
	public PathTest GetPathTest()
	{
		if (base.transform.Find("PathTest") == null)
		{
			return null;
		}
		return base.transform.Find("PathTest").GetComponent<PathTest>();
	}

	public void UpdatePathTestValue(string name, float val)
	{
		if (!(base.transform.Find("PathTest") == null))
		{
			base.transform.Find("PathTest").GetComponent<PathTest>()
				.UpdateValue(name, val);
		}
	}

	/// <summary>
	/// Only "MenuDyno" returns a component; any other name, or a missing parent or CanvasDyno,
	/// returns null.
	/// </summary>
	public Component GetMenu(string windowName)
	{
		if (windowName == "MenuDyno" && !(base.transform.parent == null) && !(base.transform.parent.Find("CanvasDyno") == null))
		{
			return base.transform.parent.Find("CanvasDyno").GetComponent<MenuDyno>();
		}
		return null;
	}

	/// <summary>
	/// When CarLoaderPlaces exists, CheckOrder is used only if OrderGenerator has a job for that
	/// loader's id. Without CarLoaderPlaces, a Parking scene type gives CarParking, and the scenes
	/// "Shed", "Junkyard" and "Auto_salon" give CarBuy. Every other path ends at CarInfo; for
	/// example, a loader with no job falls through to CarInfo.
	/// </summary>
	private void initCheckOrderMenu()
	{
		CarLoader iOMouseOverCarLoader = GameScript.Get().GetIOMouseOverCarLoader2();
		if ((bool)CarLoaderPlaces.Get())
		{
			int carLoaderId = CarLoaderPlaces.Get().GetCarLoaderId(iOMouseOverCarLoader);
			Job jobForCarLoader = OrderGenerator.Get().GetJobForCarLoader(carLoaderId);
			if (jobForCarLoader != null)
			{
				StartCoroutine(PrepareCarInfoMenu(iOMouseOverCarLoader, WindowType.CheckOrder));
				return;
			}
		}
		else
		{
			string name = SceneManager.GetActiveScene().name;
			if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Parking)
			{
				StartCoroutine(PrepareCarInfoMenu(iOMouseOverCarLoader, WindowType.CarParking));
				return;
			}
			if (name == "Shed" || name == "Junkyard" || name == "Auto_salon")
			{
				StartCoroutine(PrepareCarInfoMenu(iOMouseOverCarLoader, WindowType.CarBuy));
				return;
			}
		}
		StartCoroutine(PrepareCarInfoMenu(iOMouseOverCarLoader, WindowType.CarInfo));
	}

	public void CleanJobList()
	{
		// cleanElement clears the order rows under the list's layout group as a coroutine.
		StartCoroutine(cleanElement("MenuOrders/OrderList/LayoutGroup"));
	}

	public void AddJob(Job job)
	{
		GameObject original = Resources.Load("UI/OrderItem") as GameObject;
		// The row is created under the order list's layout group and renamed so it does not carry
		// the "(Clone)" suffix.
		original = UnityEngine.Object.Instantiate(original, base.transform.Find("MenuOrders/OrderList/LayoutGroup"));
		original.name = "OrderItem";
		// Mission rows get the mission label, hide the time value and show the special background;
		// no expiry timer is started for them.
		if (job.IsMission)
		{
			original.transform.Find("OrderTypeValue").GetComponent<Text>().text = Localization.Instance.Get("GUI_MissionOrder");
			original.transform.Find("TimeValue").gameObject.SetActive(false);
			original.transform.Find("SpecialBG").gameObject.SetActive(true);
		}
		else
		{
			// A time left of zero is replaced by a random int from 121 to 299, because the int
			// overload of Range excludes 300. The value is stored back on job before the timer
			// coroutine uses it.
			if (Mathf.Approximately(job.timeToEnd, 0f))
			{
				job.timeToEnd = UnityEngine.Random.Range(121, 300);
			}
			original.GetComponent<JobExistingTimer>().job = job;
			original.GetComponent<JobExistingTimer>().jobID = job.id;
			// The expiry timer coroutine runs on this UIManager, with the row's JobExistingTimer
			// holding the job and its id.
			StartCoroutine(original.GetComponent<JobExistingTimer>().RunTestInvoke(job.timeToEnd));
			original.transform.Find("OrderTypeValue").GetComponent<Text>().text = Localization.Instance.Get("GUI_NormalOrder");
		}
		original.transform.Find("CarName").GetComponent<Text>().text = Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(job.carFile, job.configVersion);
		// globalCondition is treated as a fraction. For example, 0.734 gives Math.Round(73.4) =
		// 73, so the text is "73 %", the bar fill is 0.734, and the color comes from
		// Helper.ConditionToColor.
		original.transform.Find("BodyConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Math.Round(job.globalCondition * 100f) + " %";
		original.transform.Find("BodyConditionBar/ImageCondition").GetComponent<Image>()
			.fillAmount = job.globalCondition;
		original.transform.Find("BodyConditionBar/ImageCondition").GetComponent<Image>().color = Helper.ConditionToColor(job.globalCondition);
		original.transform.Find("ValueOddo").GetComponent<Text>().text = Helper.DistanceToString(job.Mileage);
		string carEngine = Singleton<CarBundleLoader>.Instance.GetCarEngine(job.carFile, job.configVersion);
		// The engine string from the car bundle is looked up as a localization key with "!"
		// prepended.
		carEngine = Localization.Instance.Get("!" + carEngine);
		original.transform.Find("EngineName").GetComponent<Text>().text = carEngine;
		int num = 0;
		if (!job.IsMission)
		{
			foreach (JobPart jobPart in job.jobParts)
			{
				string text = string.Empty;
				// && binds tighter than ||, so this reads as (type "Engine" and subtype "Timing")
				// or subtype "Oil". Engine/Timing maps to Icon_Timing, any part with subtype "Oil"
				// maps to Icon_Oil, and every other part maps to Icon_ plus its type.
				if (jobPart.type == "Engine" && jobPart.subtype == "Timing" || jobPart.subtype == "Oil")
				{
					text = jobPart.subtype;
				}
				else
				{
					text = jobPart.type;
				}
				Transform transform = original.transform.Find("OrderIcons/Icon_" + text);
				// The matching icon is tinted white when the prefab has it; part types with no
				// icon child are skipped without error.
				if ((bool)transform)
				{
					transform.GetComponent<Image>().color = Color.white;
				}
				num++;
			}
		}
		// The experience bonus takes precedence over the money bonus, and a job with neither gets
		// an empty label.
		if (job.BonusToExp)
		{
			original.transform.Find("BonusTypeValue").GetComponent<Text>().text = Localization.Instance.Get("GUI_Bonus_To_Exp");
		}
		else if (job.BonusToMoney)
		{
			original.transform.Find("BonusTypeValue").GetComponent<Text>().text = Localization.Instance.Get("GUI_Bonus_To_Money");
		}
		else
		{
			original.transform.Find("BonusTypeValue").GetComponent<Text>().text = string.Empty;
		}
		original.GetComponent<OrderItem>().job = job;
		// The closure captures this row and job, so each row's button selects its own row in
		// MenuOrders and starts UpdateCarJobInfoInMenuOrders on the UIManager instance.
		Action action = delegate
		{
			base.transform.Find("MenuOrders").GetComponent<MenuOrders>()
				.SelectOrder(original);
			StartCoroutine(Get().UpdateCarJobInfoInMenuOrders(job, original));
		};
		// The row's ButtonAction receives a MenuCheckOrder window type with type "RunAction" and
		// the action above.
		NewHash parameters = new NewHash("WindowType", "MenuCheckOrder", "Type", "RunAction", "Action", action);
		original.GetComponent<ButtonAction>().Set(parameters);
		SoundManager.Get().PlaySFX("OrderIncoming");
	}

	public void HideMenuOrderDetailsBlocker()
	{
		// Only deactivates the OrderDetails child; the OrderDetails lookup is not null-checked.
		base.transform.Find("MenuOrders/OrderDetails").gameObject.SetActive(false);
	}
}

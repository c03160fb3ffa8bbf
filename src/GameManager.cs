/*
 * Central game-flow controller that carries out confirmed UI actions, moves cars between places
 * and scenes, and mounts, unmounts and regroups parts. ButtonAccept reads a "Type" key from a
 * NewHash and dispatches to inventory, warehouse, shop, auction, job, car-move and scene-change
 * handling. The long-running steps run as coroutines. They disable input, fade the screen, wait on
 * save or load flags, then fade back and re-enable input. The mountGroup field is set by
 * SetMountGroup or ActionMountGroup and is read later by MountGroup, so one of those calls must
 * come before a group is mounted.
 */
using INI;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton reference. Awake sets it, and Get falls back to a scene search when it is
	/// still null.
	/// </summary>
	private static GameManager m_instance;

	public static bool IsGameReady = false;

	public static bool CanMount = true;

	public static bool CanUnmount = true;

	/// <summary>
	/// Static flags shared across scenes; this class only declares them and does not read or write
	/// them anywhere else.
	/// </summary>
	public static bool BenchmarkActive = false;

	/// <summary>
	/// Hidden from the Inspector.
	/// </summary>
	[HideInInspector]
	public NewInventoryItem SelectedItemToMount;

	/// <summary>
	/// Running count of cars bought while in the Shed scene. BuyCar resets it to 0 every third
	/// purchase.
	/// </summary>
	[HideInInspector]
	public int CarsBuyedInShed;

	/// <summary>
	/// Object whose PartScript children MountGroup fills from a group. It is set by SetMountGroup
	/// or ActionMountGroup before the group menu confirms.
	/// </summary>
	private InteractiveObject mountGroup;

	/// <summary>
	/// UId of a non-normal group whose first item was handed to GameScript for mounting; -1 means
	/// none.
	/// </summary>
	public int CurrentMountedGroupUID = -1;

	/// <summary>
	/// Returns the cached instance, or searches the loaded scenes once when nothing is cached yet.
	/// The result is still null if no GameManager exists.
	/// </summary>
	public static GameManager Get()
	{
		if (m_instance == null)
		{
			m_instance = UnityEngine.Object.FindObjectOfType<GameManager>();
		}
		return m_instance;
	}

	/// <summary>
	/// Overwrites any earlier cached instance, so the most recently awakened GameManager becomes
	/// the one Get returns.
	/// </summary>
	private void Awake()
	{
		m_instance = this;
	}

	/// <summary>
	/// Clears the shared test and selected-car-loader strings on quit. This only happens when the
	/// input system reports ready.
	/// </summary>
	public void OnApplicationQuit()
	{
		if (ReInput.isReady)
		{
			GlobalData.TestToShow = string.Empty;
			GlobalData.SelectedCarLoader = string.Empty;
		}
	}

	/// <summary>
	/// Handles a confirmed UI action described by the hash. Its "Type" selects the case, and the
	/// other keys depend on that case. Cases that finish their own mode or scene handling set
	/// skipModeUpdate. The rest fall through to the game-mode restore at the end, unless the
	/// Warehouse window is open. Early returns inside a case also skip that restore.
	/// </summary>
	public void ButtonAccept(NewHash hash)
	{
		// Money earned from a sale, or the listed price read from the hash for a purchase.
		int money = 0;
		bool skipModeUpdate = false;
		switch (hash.GetFromKey("Type") as string)
		{
		// Selling pays half the computed price, truncated. For example, a price of 301 becomes
		// 150.5 and then 150.
		case "SellItem":
			if (hash.GetFromKey("ItemType") as string == "Single")
			{
				NewInventoryItem item = hash.GetFromKey("Item") as NewInventoryItem;
				money = Helper.GetPrice(item);
				money = (int)((float)money * 0.5f);
				// The item goes back to the warehouse store only when the warehouse window is open
				// and the click came from the warehouse content list. Otherwise it is removed from
				// the player inventory and its warehouse-inventory UI entry.
				if ((bool)Warehouse.Get() && UIManager.Get().IsActive("Warehouse") && (hash.GetFromKey("From") as string == "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content"))
				{
					Warehouse.Get().Delete(item);
				}
				else if (item.extraParameters.ContainsKey("LPName"))
				{
					Inventory.Get().Delete(item);
					UIManager.Get().DeleteItem(item.UId, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");
				}
				else
				{
					Inventory.Get().Delete(item);
					UIManager.Get().DeleteItem(item.UId, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");
				}
			}
			else
			{
				// Group sale: the group is removed from group storage, from the warehouse when
				// that window is open, and from all three group UI lists. The popup names the
				// group after its first item.
				NewGroupItem group = hash.GetFromKey("Item") as NewGroupItem;
				money = Helper.GetPrice(group);
				money = (int)((float)money * 0.5f);
				GroupInventory.Get().Delete(group.UId);
				if ((bool)Warehouse.Get() && UIManager.Get().IsActive("Warehouse"))
				{
					Warehouse.Get().Delete(group);
				}
				UIManager.Get().DeleteGroup(group.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
				UIManager.Get().DeleteGroup(group.UId, "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content");
				UIManager.Get().DeleteGroup(group.UId, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");
				UIManager.Get().ShowPopup(Localization.Instance.Get("PopUp_TakenGroup"), GameInventory.Get().GetItemLocalizeName(group.ItemList[0].ID), PopupType.Normal);
			}
			// On console the inventory grid is rebuilt after the deletions.
			if (GameSettings.ConsoleMode)
			{
				UIManager.Get().RebuildInventory(false);
			}
			GlobalData.AddPlayerMoney(money);
			SoundManager.Get().PlaySFX("Popup");
			break;
		// Shop purchase. Optional Amount, Size, Width, Profile and ET keys override the defaults
		// of 1 item, size 12, width 135, profile 20 and ET 0.
		case "BuyItem":
		{
			money = Convert.ToInt32(hash.GetFromKey("Price"));
			int amount = 1;
			int size = 12;
			int width = 135;
			int profile = 20;
			float et = 0f;
			if (hash.ContainsKey("Amount"))
			{
				amount = Convert.ToInt32(hash.GetFromKey("Amount"));
			}
			if (hash.ContainsKey("Size"))
			{
				size = Convert.ToInt32(hash.GetFromKey("Size"));
			}
			if (hash.ContainsKey("Width"))
			{
				width = Convert.ToInt32(hash.GetFromKey("Width"));
			}
			if (hash.ContainsKey("Profile"))
			{
				profile = Convert.ToInt32(hash.GetFromKey("Profile"));
			}
			if (hash.ContainsKey("ET"))
			{
				// ET is read as an integer and stored in a float.
				et = Convert.ToInt32(hash.GetFromKey("ET"));
			}
			int price;
			string partName = hash.GetFromKey("PartName").ToString();
			// The base price depends on the part: SpecialGroup 6 uses tire pricing from width,
			// profile and size, SpecialGroup 7 uses rim pricing from size and ET, license plates
			// use the price passed in CustomLPPrice, and everything else uses the catalogue price.
			if (GameInventory.Get().GetItemProperty(hash.GetFromKey("PartName").ToString()).SpecialGroup == 6)
			{
				price = Helper.GetTirePrice(hash.GetFromKey("PartName").ToString(), width, profile, size);
			}
			else if (GameInventory.Get().GetItemProperty(hash.GetFromKey("PartName").ToString()).SpecialGroup == 7)
			{
				price = Helper.GetRimPrice(hash.GetFromKey("PartName").ToString(), size, (int)et);
			}
			else if (GameInventory.Get().IsLicensePlate(partName))
			{
				price = Convert.ToInt32(hash.GetFromKey("CustomLPPrice"));
			}
			else
			{
				price = GameInventory.Get().GetItemProperty(hash.GetFromKey("PartName").ToString()).Price;
			}
			// The shop_discount upgrade value scales the unit price, which is floored before it is
			// multiplied by the amount. Example: price 99, value 0.85 and amount 3 give
			// floor(84.15) = 84, then 84 × 3 = 252.
			price = (int)Mathf.Floor((float)price * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("shop_discount")) * amount;
			// With too little money nothing is bought and the mode restore is skipped so the shop
			// stays open.
			if (GlobalData.GetPlayerMoney() < price)
			{
				skipModeUpdate = true;
				UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
			}
			else
			{
				Debug.Log("Buy item with: amount:" + amount + " size:" + size + " width:" + width + " profile:" + profile + " et:" + et);
				GlobalData.AddPlayerMoney(-price);
				AchievementSystem.Get().IncrementStat(5, price);
				// License plates are all stored under the single ID "LicensePlate". The plate
				// variant is kept in the LPName extra parameter instead.
				string itemId;
				if (GameInventory.Get().IsLicensePlate(partName))
				{
					itemId = "LicensePlate";
				}
				else
				{
					itemId = GameInventory.Get().WhatIsMyID(hash.GetFromKey("PartName").ToString());
				}
				// Each unit becomes its own inventory item at condition 1. Body parts take the
				// default item color and everything else is white. Every unit carries the paint
				// type and the tire and rim dimensions.
				for (int i = 0; i < amount; i++)
				{
					float[] colorData = GameInventory.Get().GetItemProperty(itemId).IsBody ? Inventory.SetColor(GlobalData.DEFAULT_ITEM_COLOR) : Inventory.SetColor(Color.white);
					NewInventoryItem inventoryItem = new NewInventoryItem(itemId, 1f, colorData, true);
					inventoryItem.extraParameters.Add("PaintType", 1);
					inventoryItem.extraParameters.Add("Width", width);
					inventoryItem.extraParameters.Add("Size", size);
					inventoryItem.extraParameters.Add("Profile", profile);
					inventoryItem.extraParameters.Add("ET", et);
					if (GameInventory.Get().IsLicensePlate(partName))
					{
						inventoryItem.extraParameters.Add("LPName", partName);
						inventoryItem.extraParameters.Add("CustomLPN", hash.GetFromKey("CustomLPN") as string);
					}
					UIManager.Get().ShowPopup(Localization.Instance.Get("PopUp_NewItem"), GameInventory.Get().GetItemLocalizeName(itemId), PopupType.Buy);
					Inventory.Get().Add(inventoryItem);
				}
				SoundManager.Get().PlaySFXOneShot("Popup");
			}
			break;
		}
		// Car purchase runs as the BuyCar coroutine with input disabled. That coroutine decides
		// between garage and parking from PositionTo.
		case "BuyCar":
			Singleton<InputManager>.Instance.ChangeInput(false, false, false);
			StartCoroutine(BuyCar(hash));
			skipModeUpdate = true;
			break;
		// When Buy is true the RealPrice is charged, and a shortfall saves the inventory and
		// returns without leaving the scene. When Buy is false the temporary item list is cleared.
		// Either way the garage scene is then loaded with fade and save.
		case "BuyItemsAndBackToGarage":
			if (hash.GetFromKey("Buy") != null && (bool)hash.GetFromKey("Buy"))
			{
				int realPrice = Convert.ToInt32(hash.GetFromKey("RealPrice"));
				if (GlobalData.GetPlayerMoney() < realPrice)
				{
					UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
					Inventory.Get().Save();
					return;
				}
				GlobalData.AddPlayerMoney(-realPrice);
			}
			else
			{
				Singleton<TempInventory>.Instance.CleanListOfItems();
			}
			Singleton<InputManager>.Instance.ChangeInput(false, false, false);
			SelectSceneToLoad("garage", SceneType.Garage, true);
			break;
		case "BuyUpgrade":
			Debug.Log("Buy upgrade");
			// Unlocks the upgrade ID at the given level, then refreshes both the upgrades menu and
			// its info panel.
			Singleton<UpgradeSystem>.Instance.UnlockUpgrade(hash.GetFromKey("ID") as string, Convert.ToInt32(hash.GetFromKey("Level")));
			UIManager.Get().UpdateMenu("UpgradesMenu");
			UIManager.Get().UpdateUpgradesMenuInfo(hash);
			skipModeUpdate = true;
			break;
		case "UpdateUpgradesMenuInfo":
			UIManager.Get().UpdateUpgradesMenuInfo(hash);
			skipModeUpdate = true;
			break;
		case "ResetUpgrades":
			Debug.Log("Update Upgrades Menu Info");
			// The reset cost is deducted before the upgrades are reset.
			GlobalData.AddPlayerMoney(-Singleton<UpgradeSystem>.Instance.GetCostForReset());
			Singleton<UpgradeSystem>.Instance.ResetUpgradesFromUpgradesMenu();
			UIManager.Get().UpdateMenu("UpgradesMenu");
			UIManager.Get().UpdateUpgradesMenuInfo(hash);
			skipModeUpdate = true;
			break;
		case "NewEngine":
		{
			UIManager.Get().Hide("NewChooseItemsMenu");
			NewInventoryItem engineItem = hash.GetFromKey("Item") as NewInventoryItem;
			GameScript.Get().SetEngineOnEngineStand(engineItem);
			skipModeUpdate = true;
			break;
		}
		case "CreateGroupFromMachine":
			break;
		case "SkipCar":
			StartCoroutine((hash.GetFromKey("AuctionLogic") as AuctionLogic).SkipCar());
			skipModeUpdate = true;
			break;
		case "Raise":
			(hash.GetFromKey("AuctionLogic") as AuctionLogic).PlayerBid();
			skipModeUpdate = true;
			break;
		case "StartAuction":
			(hash.GetFromKey("AuctionLogic") as AuctionLogic).StartAuction();
			skipModeUpdate = true;
			break;
		case "Look":
			skipModeUpdate = true;
			break;
		// Sells inventory items using the slider value as the condition threshold handed to
		// Inventory.
		case "SellPerCondition":
			StartCoroutine(Inventory.Get().SellPerCondition((hash.GetFromKey("Slider") as Slider).value));
			skipModeUpdate = true;
			break;
		// Scene change. SceneType is read by unboxing, so the hash must hold a SceneType value. A
		// travel price is charged only for Auction, Junkyard and Shed, and only when travel has a
		// cost. A Shed trip also records the shed index before loading.
		case "ChangeScene":
		{
			string newScene = hash.GetFromKey("NewScene") as string;
			SceneType sceneType = (SceneType)hash.GetFromKey("SceneType");
			if (sceneType == SceneType.Auction || sceneType == SceneType.Junkyard || sceneType == SceneType.Shed || sceneType == SceneType.Salon)
			{
				Debug.Log("Liczba wolnych miejsc  :" + CarPlaceManager.GetAmountOfFreePlacesInGarage());
				if (GameSettings.TravelHaveCost && (sceneType == SceneType.Auction || sceneType == SceneType.Junkyard || sceneType == SceneType.Shed))
				{
					GlobalData.AddPlayerMoney(-Convert.ToInt32(hash.GetFromKey("Price")));
				}
			}
			if (sceneType == SceneType.Shed)
			{
				int shedIndex = Convert.ToInt32(hash.GetFromKey("ShedIndex"));
				GlobalData.EnterShed(shedIndex);
			}
			SelectSceneToLoad(newScene, sceneType, true);
			skipModeUpdate = true;
			break;
		}
		// Runs a caller-supplied callback. ButtonShowroom below does the same with its own Action
		// key.
		case "RunAction":
		{
			System.Action action = hash.GetFromKey("Action") as System.Action;
			action();
			skipModeUpdate = true;
			break;
		}
		case "ButtonShowroom":
		{
			System.Action showroomAction = hash.GetFromKey("Action") as System.Action;
			showroomAction();
			skipModeUpdate = true;
			break;
		}
		// Marks the job as not deletable, then starts either the mission or the regular job
		// coroutine with the sender object.
		case "TakeJob":
		{
			Job job = hash.GetFromKey("Job") as Job;
			job.CanDelete = false;
			if (job.IsMission)
			{
				StartCoroutine(OrderGenerator.Get().TakeMission(job.id, hash.GetFromKey("Sender") as GameObject));
			}
			else
			{
				StartCoroutine(OrderGenerator.Get().TakeJob(job.id, hash.GetFromKey("Sender") as GameObject));
			}
			skipModeUpdate = true;
			break;
		}
		// Cancels the job, destroys its UI entry and counts the decline. When no jobs remain the
		// orders menu closes with an info window and the method returns before any mode change.
		case "DeclineJob":
			Debug.Log("DeclineJob");
			OrderGenerator.Get().CancelJob((hash.GetFromKey("Job") as Job).id);
			UnityEngine.Object.Destroy(hash.GetFromKey("Sender") as GameObject);
			UIManager.Get().HideMenuOrderDetailsBlocker();
			AchievementSystem.Get().IncrementStat(13, 1);
			if (GlobalData.Jobs <= 0)
			{
				UIManager.Get().Hide("MenuOrders");
				UIManager.Get().ShowInfoWindow("GUI_Orders_Nojobs");
				return;
			}
			skipModeUpdate = true;
			break;
		case "EndJob":
			break;
		case "MarkPart":
			break;
		case "ZeroOil":
			break;
		case "ShowOilInspection":
			break;
		case "SelectCarInShowRoom":
			StartCoroutine(LoadCar(hash));
			skipModeUpdate = true;
			break;
		case "RepairItem":
			UIManager.Get().SubmitInRepairTableMenu();
			skipModeUpdate = true;
			break;
		// A car can only be moved when both front wheels and both rear wheels match in size;
		// otherwise an info window explains why and nothing moves. A car attached to the path test
		// or the dyno is detached first. The mode restore still runs after the move coroutine
		// starts.
		case "MoveCar":
		{
			CarLoader carLoader = hash.GetFromKey("PositionFrom") as CarLoader;
			if (!carLoader.FrontWheelsHaveThisSameSize())
			{
				UIManager.Get().ShowInfoWindow("GUI_FrontWheelsDiffSize");
				return;
			}
			if (!carLoader.RearWheelsHaveThisSameSize())
			{
				UIManager.Get().ShowInfoWindow("GUI_RearWheelsDiffSize");
				return;
			}
			if ((bool)PathTestManager.Get() && carLoader == PathTestManager.Get().carLoader)
			{
				PathTestManager.Get().testIsComplete = false;
				PathTestManager.Get().carLoader = null;
				PathTestManager.Get().enabled = false;
			}
			else if ((bool)DynoManager.Get() && carLoader == DynoManager.Get().carLoader)
			{
				DynoManager.Get().ConnectCarLoader(null);
				DynoManager.Get().enabled = false;
			}
			StartCoroutine(ChangeCarPos(carLoader, (int)hash.GetFromKey("PositionTo")));
			break;
		}
		// Moving a car to the garage needs at least one free garage place. When none is free, the
		// limit from GameSettings is shown in the message.
		case "MoveCarToGarage":
			if (UIManager.Get().IsActive("CarInfo"))
			{
				UIManager.Get().Hide("CarInfo");
			}
			if (CarPlaceManager.GetAmountOfFreePlacesInGarage() < 1)
			{
				Debug.Log("W garazu jest " + CarPlaceManager.GetAmountOfFreePlacesInGarage() + " wolnych miejsc");
				UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_CarsLimitInGarage"), GameSettings.MaxCarsAmountInGarage));
				return;
			}
			StartCoroutine(MoveCarToGarage(hash, true));
			skipModeUpdate = true;
			break;
		// Moves an item or group between the two warehouse panels or between the items-exchange
		// trash and inventory panels. The From path names the source list, and each branch updates
		// both the data stores and the affected UI lists.
		case "MoveItem":
		{
			NewInventoryItem movedItem;
			NewGroupItem movedGroup;
			// From player inventory into the warehouse. A group leaves group storage and both
			// inventory UI lists and appears in the warehouse list, and a single item moves from
			// Inventory to Warehouse.
			if (hash.GetFromKey("From") as string == "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content")
			{
				if (hash.GetFromKey("ItemType") as string == "Group")
				{
					movedGroup = hash.GetFromKey("Item") as NewGroupItem;
					Debug.Log(movedGroup);
					Warehouse.Get().Add(movedGroup);
					UIManager.Get().AddGroup(movedGroup, "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content", new NewHash("UId", movedGroup.UId, "From", "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content", "WindowType", "Warehouse", "Type", "MoveItem", "ItemType", "Group", "Item", movedGroup), UIManager.Get().GetWarehouseSortType());
					UIManager.Get().DeleteGroup(movedGroup.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
					UIManager.Get().DeleteGroup(movedGroup.UId, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");
					GroupInventory.Get().Delete(movedGroup.UId);
				}
				else
				{
					movedItem = hash.GetFromKey("Item") as NewInventoryItem;
					Warehouse.Get().Add(movedItem);
					Inventory.Get().Delete(movedItem, true);
				}
				// On console, once the source panel has no active entries but the other panel
				// does, focus switches panels and the next submit is marked to be ignored.
				if (GameSettings.ConsoleMode)
				{
					UIManager.Get().RebuildWarehouse(false);
					if (UIManager.Get().GetWarehouseInventoryActiveItemsCount() == 0 && UIManager.Get().GetWarehouseActiveItemsCount() > 0)
					{
						UIManager.Get().ChangeWarehousePanel();
						UIManager.Get().WarehouseIgnoreNextSubmit();
					}
				}
			}
			else if (hash.GetFromKey("From") as string == "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content")
			{
				if (hash.GetFromKey("ItemType") as string == "Group")
				{
					movedGroup = hash.GetFromKey("Item") as NewGroupItem;
					UIManager.Get().AddGroup(movedGroup, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content", new NewHash("UId", movedGroup.UId, "From", "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content", "WindowType", "Warehouse", "Type", "MoveItem", "ItemType", "Group", "Item", movedGroup), UIManager.Get().GetInventorySortType());
					UIManager.Get().DeleteGroup(movedGroup.UId, "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content");
					GroupInventory.Get().Add(movedGroup);
					Warehouse.Get().Delete(movedGroup);
				}
				else
				{
					movedItem = hash.GetFromKey("Item") as NewInventoryItem;
					Inventory.Get().Add(movedItem, true);
					UIManager.Get().AddItem(movedItem, true, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content", UIManager.Get().GetWarehouseSortType());
					Warehouse.Get().Delete(movedItem);
				}
				if (GameSettings.ConsoleMode)
				{
					UIManager.Get().RebuildWarehouse(false);
					if (UIManager.Get().GetWarehouseActiveItemsCount() == 0 && UIManager.Get().GetWarehouseInventoryActiveItemsCount() > 0)
					{
						UIManager.Get().ChangeWarehousePanel();
						UIManager.Get().WarehouseIgnoreNextSubmit();
					}
				}
			}
			else if (hash.GetFromKey("From") as string == "ItemsExchange/ContentTrash/ScrollRect/Content")
			{
				movedItem = hash.GetFromKey("Item") as NewInventoryItem;
				GameObject junkObject = GameScript.Get().GetIOMouseOverGO();
				if (!junkObject)
				{
					return;
				}
				junkObject.GetComponent<Junk>().ItemsInTrash.Remove(movedItem);
				Singleton<TempInventory>.Instance.AddItem(movedItem);
				Inventory.Get().Add(movedItem, true);
				UIManager.Get().DeleteItem(movedItem.ID, movedItem.Condition, movedItem.GetItemColor(), true, movedItem.IsExamined, "ItemsExchange/ContentTrash/ScrollRect/Content");
				UIManager.Get().AddItem(movedItem, true, "ItemsExchange/ContentInventory/ScrollRect/Content", SortType.ByDate);
				if (GameSettings.ConsoleMode)
				{
					UIManager.Get().RebuildItemsExchangeGrid(false);
					if (UIManager.Get().GetItemsExchangeActiveTrashCount() == 0 && UIManager.Get().GetItemsExchangeActiveInventoryCount() > 0)
					{
						UIManager.Get().ChangeItemsExchangePanel();
						UIManager.Get().ItemsExchangeIgnoreNextSubmit();
					}
				}
				skipModeUpdate = true;
			}
			else if (hash.GetFromKey("From") as string == "ItemsExchange/ContentInventory/ScrollRect/Content")
			{
				movedItem = hash.GetFromKey("Item") as NewInventoryItem;
				GameObject trashObject = GameScript.Get().GetIOMouseOverGO();
				if (!trashObject)
				{
					return;
				}
				trashObject.GetComponent<Junk>().ItemsInTrash.Add(movedItem);
				Singleton<TempInventory>.Instance.RemoveItem(movedItem);
				Inventory.Get().Delete(movedItem, true);
				UIManager.Get().DeleteItem(movedItem.ID, movedItem.Condition, movedItem.GetItemColor(), true, movedItem.IsExamined, "ItemsExchange/ContentInventory/ScrollRect/Content");
				UIManager.Get().AddItem(movedItem, true, "ItemsExchange/ContentTrash/ScrollRect/Content", SortType.ByDate);
				if (GameSettings.ConsoleMode)
				{
					UIManager.Get().RebuildItemsExchangeGrid(false);
					if (UIManager.Get().GetItemsExchangeActiveInventoryCount() == 0 && UIManager.Get().GetItemsExchangeActiveTrashCount() > 0)
					{
						UIManager.Get().ChangeItemsExchangePanel();
						UIManager.Get().ItemsExchangeIgnoreNextSubmit();
					}
				}
				skipModeUpdate = true;
			}
			break;
		}
		// Removes the chosen part from inventory before handing it to the paintshop coroutine.
		case "PaintshopPart":
		{
			UIManager.Get().Hide("NewChooseItemsMenu");
			NewInventoryItem paintItem = hash.GetFromKey("Item") as NewInventoryItem;
			Inventory.Get().Delete(paintItem);
			StartCoroutine(GameScript.Get().EnterToPainshopPart(paintItem));
			skipModeUpdate = true;
			break;
		}
		// Passes the chosen item's paint type, when it has one, and its ID, condition, color,
		// examined flag and quality to GameScript as the part to mount.
		case "SelectItem":
		{
			UIManager.Get().Hide("NewChooseItemsMenu");
			NewInventoryItem selectedItem = hash.GetFromKey("Item") as NewInventoryItem;
			if (selectedItem.extraParameters.ContainsKey("PaintType"))
			{
				GameScript.Get().SetSelectedPartToMountPaintType((int)selectedItem.extraParameters.GetFromKey("PaintType"));
			}
			GameScript.Get().SelectPartToMount(selectedItem.ID, selectedItem.Condition, selectedItem.GetItemColor(), selectedItem.IsExamined, selectedItem.GetItemQuality());
			skipModeUpdate = true;
			break;
		}
		// Group choice. With EngineCraneMount it goes into the car on the crane, with Instantiate
		// set it is hung on the engine stand, and otherwise it is mounted onto the stored
		// mountGroup object by UId.
		case "SelectGroup":
			UIManager.Get().Hide("NewChooseItemsMenu");
			if (hash.ContainsKey("EngineCraneMount"))
			{
				StartCoroutine(ActionInsertEngineToCar(hash.GetFromKey("Item") as NewGroupItem));
			}
			else if ((bool)hash.GetFromKey("Instantiate"))
			{
				ActionHangOn(hash.GetFromKey("Item") as NewGroupItem);
			}
			else
			{
				MountGroup((int)hash.GetFromKey("UId"));
			}
			skipModeUpdate = true;
			break;
		case "ShowPreviewItem":
			Debug.Log("ShowPreviewItem");
			UIManager.Get().SetShowPreviewItem(hash, hash.GetFromKey("Sender") as GameObject);
			skipModeUpdate = true;
			break;
		case "ShowPreviewGroup":
			Debug.Log("ShowPreviewGroup");
			UIManager.Get().SetShowPreviewGroup(hash, hash.GetFromKey("Sender") as GameObject);
			skipModeUpdate = true;
			break;
		// Renaming the warehouse leaves skipModeUpdate false, so the mode restore below still
		// runs.
		case "ChangeWarehouseName":
			Warehouse.Get().SetCurrentWarehouseName((string)hash.GetFromKey("NewName"));
			break;
		case "CreateGroupMenu":
			UIManager.Get().SelectItemInCreateGroupMenu(hash, hash.GetFromKey("Sender") as GameObject);
			skipModeUpdate = true;
			break;
		case "Separate":
			SeparateGroup(hash.GetFromKey("Item") as NewGroupItem);
			UIManager.Get().Hide("CreateGroupMenu");
			skipModeUpdate = true;
			break;
		case "None":
			skipModeUpdate = true;
			break;
		default:
			break;
		}
		// Mode restore. It is skipped while the Warehouse window is open. If any window is still
		// active the mode becomes UI; otherwise the previous mode is restored, unless that was
		// None.
		if (skipModeUpdate)
		{
			return;
		}
		if (UIManager.Get().IsActive("Warehouse"))
		{
			return;
		}
		if (UIManager.Get().CheckIsActiveWindow())
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
		}
		else if (GameMode.Get().GetPreviousMode() != gameMode.None)
		{
			GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
		}
	}

	/// <summary>
	/// Coroutine that saves a car into a free garage slot. It reserves the slot index, closes and
	/// saves the car under "#CarLoader" plus the index + 1 (index 0 gives "#CarLoader1"), and waits
	/// for the save. At an auction the next car is requested; elsewhere the car is removed from the
	/// scene.
	/// </summary>
	private IEnumerator MoveCarToGarage(NewHash hash, bool useFader)
	{
		Singleton<InputManager>.Instance.ChangeInput(false, false, false);
		Debug.Log("Wolnych miejsc w garazu przed:" + CarPlaceManager.GetAmountOfFreePlacesInGarage());
		if (useFader)
		{
			ScreenFader.Get().NormalFadeIn();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
		}
		// The index is reserved here and released by SetFreeGarageIndex below, once the save file
		// exists.
		int freePlaceIndex = CarPlaceManager.GetFreeCarLoaderIndexWithReservation();
		CarLoader carLoader = hash.GetFromKey("CarLoader") as CarLoader;
		carLoader.CloseCar();
		Debug.Log("Przenoszenie auta do #CarLoader" + (freePlaceIndex + 1));
		carLoader.SaveCarToFile("#CarLoader" + (freePlaceIndex + 1), false);
		while (!carLoader.SaveComplete)
		{
			yield return new WaitForEndOfFrame();
		}
		AuctionLogic auctionLogic = UnityEngine.Object.FindObjectOfType<AuctionLogic>();
		if ((bool)auctionLogic)
		{
			StartCoroutine(auctionLogic.NextCar());
		}
		else
		{
			carLoader.DeleteCar(true);
		}
		// When the car came from the parking scene, its parking save file for that place number is
		// deleted so it is not loaded there again.
		if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Parking)
		{
			string text = Application.persistentDataPath + "/profile" + ProfileManager.Get().GetSelectedProfile() + "/#ParkingLvl1CarLoader" + carLoader.GetPlaceNo() + ".dat";
			if (File.Exists(text))
			{
				File.Delete(text);
			}
		}
		CarPlaceManager.SetFreeGarageIndex(freePlaceIndex);
		Debug.Log("Wolnych miejsc w garazu po:" + CarPlaceManager.GetAmountOfFreePlacesInGarage());
		if (useFader)
		{
			ScreenFader.Get().NormalFadeOut();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
		}
		if ((bool)GameScript.Get())
		{
			GameScript.Get().SetIOMouseOverNull();
		}
		// If the mode was left at UI, it returns to Garage, except at an auction when the previous
		// mode was UI or None, where UI is kept.
		if ((bool)GameMode.Get() && GameMode.Get().GetCurrentMode() == gameMode.UI)
		{
			if (GameMode.Get().GetPreviousMode() == gameMode.UI || GameMode.Get().GetPreviousMode() == gameMode.None)
			{
				if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Auction)
				{
					GameMode.Get().SetCurrentMode(gameMode.UI);
				}
				else
				{
					GameMode.Get().SetCurrentMode(gameMode.Garage);
				}
			}
			else
			{
				GameMode.Get().SetCurrentMode(gameMode.Garage);
			}
		}
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
	}

	/// <summary>
	/// Coroutine that stores a car in a free parking slot. Customer cars are refused with an info
	/// window. Otherwise the game is saved first, then the car is saved under the parking save name
	/// and removed or replaced by the next auction car.
	/// </summary>
	public IEnumerator MoveCarToParking(CarLoader carLoader)
	{
		Singleton<InputManager>.Instance.ChangeInput(false, false, false);
		if (carLoader == null)
		{
			yield break;
		}
		if (carLoader.GetCustomerCar())
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
			UIManager.Get().ShowInfoWindow("GUI_CustomerCarInParking");
			Singleton<InputManager>.Instance.ChangeInput(true, true, true);
			yield break;
		}
		ScreenFader.Get().NormalFadeIn();
		while (ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}
		if ((bool)GameLoader.Get())
		{
			GameLoader.Get().Save();
			while (!GameLoader.Get().SaveComplete)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		string saveName = CarPlaceManager.GetParkingFreeCarLoaderSaveName();
		carLoader.SaveCarToFile(saveName, false);
		AuctionLogic auctionLogic = UnityEngine.Object.FindObjectOfType<AuctionLogic>();
		while (!carLoader.SaveComplete)
		{
			yield return new WaitForEndOfFrame();
		}
		// Outside an auction the car is deleted and the screen fades back in. At an auction no
		// fade-out is started here.
		if ((bool)auctionLogic)
		{
			StartCoroutine(auctionLogic.NextCar());
		}
		else
		{
			carLoader.DeleteCar(true);
			if ((bool)ScreenFader.Get())
			{
				ScreenFader.Get().NormalFadeOut();
			}
		}
		// When leaving from the garage, the car's garage save file, named after the loader object,
		// is deleted.
		if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Garage)
		{
			string text = Application.persistentDataPath + "/profile" + ProfileManager.Get().GetSelectedProfile() + "/" + carLoader.name + ".dat";
			if (File.Exists(text))
			{
				File.Delete(text);
			}
		}
		if ((bool)GameScript.Get())
		{
			GameScript.Get().SetIOMouseOverNull();
		}
		if ((bool)GameMode.Get() && GameMode.Get().GetCurrentMode() == gameMode.UI)
		{
			if (GameMode.Get().GetPreviousMode() == gameMode.UI || GameMode.Get().GetPreviousMode() == gameMode.None)
			{
				if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Auction)
				{
					GameMode.Get().SetCurrentMode(gameMode.UI);
				}
				else
				{
					GameMode.Get().SetCurrentMode(gameMode.Garage);
				}
			}
			else
			{
				GameMode.Get().SetCurrentMode(gameMode.Garage);
			}
		}
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
	}

	/// <summary>
	/// Coroutine that moves a car to another place index behind a fade. Positions 2, 3 and 4 close
	/// the car first, and position 7 activates the path test. A half-second wait separates the fade
	/// from the move.
	/// </summary>
	public IEnumerator ChangeCarPos(CarLoader carLoader, int pos)
	{
		Singleton<InputManager>.Instance.ChangeInput(false, false, false);
		if ((bool)ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeIn();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
		}
		// A car that currently belongs to the path test is detached by disabling the path test
		// before it moves.
		if ((bool)PathTestManager.Get() && carLoader == PathTestManager.Get().carLoader)
		{
			PathTestManager.Get().enabled = false;
		}
		if ((bool)PathTestManager.Get() && pos == 7)
		{
			PathTestManager.Get().SetActivePathtest();
		}
		if (pos == 2 || pos == 3 || pos == 4)
		{
			carLoader.CloseCar();
		}
		yield return new WaitForSeconds(0.5f);
		carLoader.ChangePosition(pos);
		// One frame passes after the move before the hovered object is cleared, then the screen
		// fades back.
		yield return new WaitForEndOfFrame();
		GameScript.Get().SetIOMouseOverNull();
		if ((bool)ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeOut();
		}
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
	}

	/// <summary>
	/// Coroutine behind the BuyCar action. At an auction it hides the location window and moves the
	/// car without a fade, since the auction keeps running. Elsewhere it counts scene-specific
	/// purchase stats, waits until the location window is really hidden, then moves the car with a
	/// fade. PositionTo "Garage" picks the garage, and any other value picks parking.
	/// </summary>
	public IEnumerator BuyCar(NewHash hash)
	{
		Singleton<InputManager>.Instance.ChangeInput(false, false, false);
		AuctionLogic auctionLogic = UnityEngine.Object.FindObjectOfType<AuctionLogic>();
		string positionTo = string.Empty;
		if ((bool)auctionLogic)
		{
			UIManager.Get().Hide("CarLocationAskWindow");
			UIManager.Get().DisableBlocker();
			positionTo = (string)hash.GetFromKey("PositionTo");
			if (positionTo == "Garage")
			{
				StartCoroutine(MoveCarToGarage(hash, false));
			}
			else
			{
				StartCoroutine(MoveCarToParking(hash.GetFromKey("CarLoader") as CarLoader));
			}
		}
		else
		{
			if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Junkyard)
			{
				AchievementSystem.Get().IncrementStat(22, 1);
			}
			// Every third car bought in the Shed raises stat 20 once and restarts the count; for
			// example, purchases 1, 2 and 3 give counts 1, 2 and then 0 with one increment.
			if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Shed)
			{
				CarsBuyedInShed++;
				if (CarsBuyedInShed >= 3)
				{
					CarsBuyedInShed = 0;
					AchievementSystem.Get().IncrementStat(20, 1);
				}
			}
			if ((bool)GameScript.Get() && GameScript.Get().CurrentSceneType == SceneType.Salon)
			{
				AchievementSystem.Get().IncrementStat(35, 1);
			}
			UIManager.Get().Hide("CarLocationAskWindow");
			while (UIManager.Get().IsActive("CarLocationAskWindow"))
			{
				yield return new WaitForEndOfFrame();
			}
			positionTo = (string)hash.GetFromKey("PositionTo");
			if (positionTo == "Garage")
			{
				StartCoroutine(MoveCarToGarage(hash, true));
			}
			else
			{
				StartCoroutine(MoveCarToParking(hash.GetFromKey("CarLoader") as CarLoader));
			}
		}
	}

	/// <summary>
	/// Coroutine that loads the selected showroom car behind a fade. It resets ConfigVersion to 0,
	/// waits for the loader to report the car loaded, places it with its default livery, prepares
	/// it in the showroom and aims the orbit camera at its "model(Clone)" child.
	/// </summary>
	public IEnumerator LoadCar(NewHash hash)
	{
		if ((bool)ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeIn();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
		}
		CarLoader carLoader = hash.GetFromKey("CarLoader") as CarLoader;
		carLoader.ConfigVersion = 0;
		StartCoroutine(carLoader.LoadCar(hash.GetFromKey("CarName") as string));
		while (!carLoader.IsCarLoaded())
		{
			yield return new WaitForEndOfFrame();
		}
		UIManager.Get().Hide("ShowroomSelectCar");
		carLoader.PlaceAtPosition();
		carLoader.SetDefaultCarLivery();
		ShowroomController component = UnityEngine.Object.FindObjectOfType<ShowroomController>();
		CameraOrbitShowroom objectCameraShowroom = UnityEngine.Object.FindObjectOfType<CameraOrbitShowroom>();
		if ((bool)component)
		{
			component.GetComponent<ShowroomController>().PrepareCarForShowRoom(carLoader);
		}
		objectCameraShowroom.SetTarget(carLoader.GetRoot().transform.Find("model(Clone)").gameObject, 0.4f);
		objectCameraShowroom.Resume();
		yield return new WaitForEndOfFrame();
		if ((bool)ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeOut();
		}
	}

	/// <summary>
	/// Coroutine that puts an engine group into the car hanging on the engine crane. It stops
	/// quietly when no car is connected or the car has no engine. On a customer car only the same
	/// engine model is accepted. Pie menu, crane interaction and input stay off for the whole
	/// operation.
	/// </summary>
	public IEnumerator ActionInsertEngineToCar(NewGroupItem group)
	{
		CarLoader selectedCarLoader = ToolsMoveManager.Get().GetConnectedCarLoader(IOSpecialType.EngineCrane);
		if (selectedCarLoader == null)
		{
			yield break;
		}
		GameObject currentEngine = selectedCarLoader.GetEngine();
		if (currentEngine == null)
		{
			yield break;
		}
		if (selectedCarLoader.GetCustomerCar() && group.GroupName != currentEngine.name)
		{
			UIManager.Get().ShowInfoWindow("GUI_SwapOnlyUserCar");
			yield break;
		}
		GameScript.Get().CanOpenPieMenu = false;
		Transform engineCrane = ToolsMoveManager.Get().GetTool(IOSpecialType.EngineCrane);
		engineCrane.GetComponent<InteractiveObject>().on = false;
		Singleton<InputManager>.Instance.ChangeInput(false, false, false);
		ScreenFader.Get().NormalFadeIn();
		while (ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		// Same engine model: each engine part takes its tuned ID, condition, examined flag and
		// quality from the group item with its name, and unmounted parts are remounted. Each
		// matched item is removed, so two parts with the same name take two different items.
		if (group.GroupName == currentEngine.name)
		{
			Debug.LogWarning("Change exsisting engine");
			// When the group matches the car's stock engine type, the recorded engine swap is
			// cleared.
			if (group.GroupName == selectedCarLoader.GetEngineType())
			{
				selectedCarLoader.SetEngineSwap(string.Empty);
			}
			Component[] partScripts = currentEngine.gameObject.GetComponentsInChildren<PartScript>();
			foreach (PartScript part in partScripts)
			{
				string partName = part.gameObject.name;
				int foundId = group.ItemList.IndexOf(group.ItemList.Find((NewInventoryItem inventoryItem) => inventoryItem.ID == partName));
				if (foundId != -1)
				{
					part.TunePart(group.ItemList[foundId].GetNormalID());
					part.SetCondition(group.ItemList[foundId].Condition);
					part.SetIsExamined(group.ItemList[foundId].IsExamined);
					part.SetQuality(group.ItemList[foundId].GetItemQuality());
					if (part.IsUnmounted())
					{
						part.MountByGroup(true);
					}
					group.ItemList.RemoveAt(foundId);
				}
			}
		}
		else
		{
			// Different engine model: the swap is recorded on the car and its swap coroutine
			// builds the new engine from the group.
			Debug.LogWarning("Swap engine");
			selectedCarLoader.SetEngineSwap(group.GroupName);
			StartCoroutine(selectedCarLoader.SwapEngine(group));
		}
		// The group is consumed in both cases: it is removed from all three group UI lists and
		// from group storage, and the part culler is rebuilt.
		UIManager.Get().DeleteGroup(group.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
		UIManager.Get().DeleteGroup(group.UId, "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content");
		UIManager.Get().DeleteGroup(group.UId, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");
		GroupInventory.Get().Delete(group.UId);
		GameScript.Get().ReinitPartScriptCuller();
		yield return new WaitForEndOfFrame();
		ScreenFader.Get().NormalFadeOut();
		while (ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		GameScript.Get().SetMachineOnMouseOverType(IOSpecialType.None);
		engineCrane.GetComponent<InteractiveObject>().on = true;
		GameScript.Get().CanOpenPieMenu = true;
		// Unlike the other coroutines here, the third input flag is left false when input is
		// restored.
		Singleton<InputManager>.Instance.ChangeInput(true, true, false);
	}

	/// <summary>
	/// Starts hanging the group on the engine stand, then removes the group from the three UI lists
	/// and from group storage right away without waiting for the coroutine.
	/// </summary>
	public void ActionHangOn(NewGroupItem group)
	{
		StartCoroutine(GameScript.Get().SetGroupOnEngineStand(group));
		UIManager.Get().DeleteGroup(group.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
		UIManager.Get().DeleteGroup(group.UId, "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content");
		UIManager.Get().DeleteGroup(group.UId, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");
		GroupInventory.Get().Delete(group.UId);
	}

	/// <summary>
	/// Bundles loose inventory items into a non-normal group named after the first item's ID. The
	/// items then leave the inventory. A null or empty list only logs.
	/// </summary>
	public void CreateGroup(List<NewInventoryItem> items)
	{
		if (items == null || items.Count == 0)
		{
			Debug.Log("TODO obsluga dla grupy");
			return;
		}
		NewGroupItem newGroupItem = new NewGroupItem();
		newGroupItem.GroupName = items[0].ID;
		newGroupItem.ItemList = items;
		newGroupItem.IsNormalGroup = false;
		GroupInventory.Get().Add(newGroupItem);
		foreach (NewInventoryItem item in items)
		{
			Inventory.Get().Delete(item, true);
		}
	}

	/// <summary>
	/// Returns every item of the group to the inventory and deletes the group. Items are re-added
	/// one by one in list order.
	/// </summary>
	public void SeparateGroup(NewGroupItem group)
	{
		foreach (NewInventoryItem item in group.ItemList)
		{
			Inventory.Get().Add(item, true);
		}
		GroupInventory.Get().Delete(group.UId);
	}

	/// <summary>
	/// Builds a group from the mounted parts under the object and stores it. Parts already
	/// unmounted, or whose tuned ID has SpecialGroup 1, only hide their preview and stay out of the
	/// group. Each included part keeps its tuned ID as NormalID and its quality, and starts its own
	/// unmount coroutine.
	/// </summary>
	public void ActionUnMountGroup(InteractiveObject iO)
	{
		NewGroupItem newGroupItem = new NewGroupItem();
		newGroupItem.GroupName = iO.gameObject.name;
		newGroupItem.ItemList = new List<NewInventoryItem>();
		newGroupItem.GroupSize = Helper.SetGroupSize(iO.gameObject.transform.localScale);
		Component[] componentsInChildren = iO.gameObject.GetComponentsInChildren(typeof(PartScript));
		foreach (PartScript partScript in componentsInChildren)
		{
			if (partScript.IsUnmounted() || GameInventory.Get().GetItemProperty(partScript.GetIDWithTuned()).SpecialGroup == 1)
			{
				partScript.HidePreview();
				continue;
			}
			NewInventoryItem inventoryItem = new NewInventoryItem(partScript.gameObject.name, partScript.GetCondition(), partScript.IsExamined());
			inventoryItem.extraParameters.Add("NormalID", partScript.GetIDWithTuned());
			inventoryItem.extraParameters.Add("Quality", partScript.GetQuality());
			newGroupItem.ItemList.Add(inventoryItem);
			StartCoroutine(partScript.UnMountByGroup(true));
		}
		GroupInventory.Get().Add(newGroupItem);
	}

	/// <summary>
	/// Stores the object that a later MountGroup call fills.
	/// </summary>
	public void SetMountGroup(InteractiveObject iO)
	{
		mountGroup = iO;
	}

	/// <summary>
	/// Opens the group chooser filtered by the object's name and remembers the object as the mount
	/// target for the chosen group.
	/// </summary>
	public void ActionMountGroup(InteractiveObject io)
	{
		string[] values = new string[1]
		{
			io.gameObject.name
		};
		UIManager.Get().Show("NewChooseItemsMenu", values, "group");
		mountGroup = io;
	}

	/// <summary>
	/// Fire-and-forget wrapper that always saves before switching scenes.
	/// </summary>
	public void SelectSceneToLoad(string newSceneName, SceneType sceneType, bool useFader = true)
	{
		StartCoroutine(SelectSceneToLoad(newSceneName, sceneType, useFader, true));
	}

	/// <summary>
	/// Coroutine that leaves the current scene through the "SceneLoader" scene, which reads
	/// SceneLoader.SceneToLoad. Before the switch it fades out, unloads garage event scenes, closes
	/// the selected car when heading to a track, and saves tutorial, global, parking and
	/// game-loader data as applicable. Input is disabled throughout and turned back on just before
	/// the load.
	/// </summary>
	public IEnumerator SelectSceneToLoad(string newSceneName, SceneType sceneType, bool useFader, bool saveGame)
	{
		Debug.Log("START LOAD SCENE :" + newSceneName + " " + sceneType + " FADER :" + useFader + " " + ScreenFader.Get());
		bool waitForSave = false;
		Singleton<InputManager>.Instance.ChangeInput(false, false, false);
		if (useFader && (bool)ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeIn();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
		}
		if ((bool)GameScript.Get())
		{
			SceneType currentSceneType = GameScript.Get().CurrentSceneType;
			if (currentSceneType == SceneType.Garage)
			{
				EventsObjectsEnabler eventsObjectsEnabler = UnityEngine.Object.FindObjectOfType<EventsObjectsEnabler>();
				if ((bool)eventsObjectsEnabler)
				{
					StartCoroutine(eventsObjectsEnabler.UnloadAllScenes());
					while (!eventsObjectsEnabler.UnloadFinish)
					{
						yield return new WaitForEndOfFrame();
					}
				}
			}
			// For every track type the car loader whose save name matches the selected loader is
			// closed, with one frame of settling afterwards.
			if (sceneType == SceneType.TestTrack || sceneType == SceneType.FunTrack || sceneType == SceneType.RaceTrack || sceneType == SceneType.DragStrip || sceneType == SceneType.CustomTrack)
			{
				CarLoader[] array = UnityEngine.Object.FindObjectsOfType<CarLoader>();
				for (int i = 0; i < array.Length; i++)
				{
					if (GlobalData.SelectedCarLoader == array[i].GetSaveName())
					{
						array[i].CloseCar();
					}
				}
				yield return new WaitForEndOfFrame();
			}
			// Tutorial and global data are saved only from gameplay scenes, never from menu, none,
			// showroom or any track scene.
			if (saveGame && currentSceneType != SceneType.Menu && currentSceneType != SceneType.None && currentSceneType != SceneType.Showroom && currentSceneType != SceneType.TestTrack && currentSceneType != SceneType.FunTrack && currentSceneType != SceneType.RaceTrack && currentSceneType != SceneType.DragStrip && currentSceneType != SceneType.CustomTrack)
			{
				waitForSave = Singleton<TutorialManager>.Instance.Save();
				waitForSave = GlobalData.Save();
			}
			// Parking has its own saver, and the switch waits until it stops saving.
			if (saveGame && currentSceneType == SceneType.Parking)
			{
				ParkingManager parkingManager = UnityEngine.Object.FindObjectOfType<ParkingManager>();
				if ((bool)parkingManager)
				{
					waitForSave = parkingManager.Save();
					while (parkingManager.IsSaving)
					{
						yield return new WaitForEndOfFrame();
					}
				}
			}
		}
		if (saveGame && (bool)GameLoader.Get())
		{
			waitForSave = GameLoader.Get().Save();
			while (!GameLoader.Get().SaveComplete)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		yield return new WaitForEndOfFrame();
		SceneLoader.SceneToLoad = newSceneName;
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
		SceneManager.LoadScene("SceneLoader");
	}

	/// <summary>
	/// Mounts a stored group onto the mountGroup object, so SetMountGroup or ActionMountGroup must
	/// have run first. A UId of -1, or one that no stored group matches, does nothing.
	/// </summary>
	public void MountGroup(int UId)
	{
		if (UId == -1)
		{
			return;
		}
		NewGroupItem group = GroupInventory.Get().GetGroup(UId);
		if (group == null)
		{
			return;
		}
		Component[] componentsInChildren = mountGroup.gameObject.GetComponentsInChildren(typeof(PartScript));
		// Normal group: parts are matched by name and take each item's tuned ID, condition,
		// examined flag and quality, and each match removes its item. The target object is renamed
		// to the group, the group is deleted, and the unmounted previews are refreshed.
		if (group.IsNormalGroup)
		{
			foreach (PartScript partScript in componentsInChildren)
			{
				string partName = partScript.gameObject.name;
				int foundId = group.ItemList.IndexOf(group.ItemList.Find((NewInventoryItem inventoryItem) => inventoryItem.ID == partName));
				if (foundId != -1)
				{
					partScript.TunePart(group.ItemList[foundId].GetNormalID());
					partScript.SetCondition(group.ItemList[foundId].Condition);
					partScript.SetIsExamined(group.ItemList[foundId].IsExamined);
					partScript.SetQuality(group.ItemList[foundId].GetItemQuality());
					partScript.MountByGroup(false);
					group.ItemList.RemoveAt(foundId);
				}
			}
			mountGroup.gameObject.name = group.GroupName;
			UIManager.Get().DeleteGroup(group.UId, "CanvasInventory/Inventory/Content/ScrollRect/Content");
			GroupInventory.Get().Delete(UId);
			GameScript.Get().HideAllUnMounted();
			GameScript.Get().ShowAllUnMountedGroups();
			return;
		}
		// Non-normal group, such as one made by CreateGroup: only the first item is handed to
		// GameScript as the part to mount, and the group UId is kept in CurrentMountedGroupUID.
		NewInventoryItem firstItem = group.ItemList[0];
		CurrentMountedGroupUID = group.UId;
		GameScript.Get().SelectPartToMount(firstItem.ID, firstItem.Condition, firstItem.GetItemColor(), firstItem.IsExamined, firstItem.GetItemQuality());
	}

	/// <summary>
	/// Tells the interaction menu whether an option is offered. The options "driveCar",
	/// "examineTools", "options" and "paintCar" are always refused. Unknown options are allowed.
	/// Place moves need the target place free and, for most places, a minimum garage_upgrade level.
	/// </summary>
	public bool CheckOptionIsAvaiable(string option)
	{
		if (option == "driveCar" || option == "examineTools" || option == "options" || option == "paintCar")
		{
			return false;
		}
		switch (option)
		{
		case "tablet":
			return Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("unlock_tablet");
		case "mode_photo":
		case "move_parking":
			return true;
		case "move_entrance1":
			return !CarLoaderPlaces.Get().GetOccupied(CarPlace.Entrance1);
		case "move_entrance2":
			// garage_upgrade gates the places: level 1 for the diagnostic path, 2 for the second
			// entrance and second lift, and 3 for the third lift, the paintshop and the dyno.
			if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 2f)
			{
				return false;
			}
			return !CarLoaderPlaces.Get().GetOccupied(CarPlace.Entrance2);
		case "move_carLift1":
			return !CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter1);
		case "move_carLift2":
			if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 2f)
			{
				return false;
			}
			return !CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter2);
		case "move_carLift3":
			if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 3f)
			{
				return false;
			}
			return !CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter3);
		case "move_paintshop":
			if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 3f)
			{
				return false;
			}
			return !CarLoaderPlaces.Get().GetOccupied(CarPlace.Paintshop);
		case "paintshop_car":
			// The inverse test: painting a car is offered only when a car already stands in the
			// paintshop.
			return CarLoaderPlaces.Get().GetOccupied(CarPlace.Paintshop);
		case "move_dyno":
			// The dyno also requires the DLC check with index 3 to pass.
			if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 3f || !SteamScript.GetDLC(3))
			{
				return false;
			}
			return !CarLoaderPlaces.Get().GetOccupied(CarPlace.Dyno);
		case "move_pathTest":
			if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 1f)
			{
				return false;
			}
			return !CarLoaderPlaces.Get().GetOccupied(CarPlace.DiagnosticPath);
		case "engine_take":
			return !GameScript.Get().EngineStandIsEmpty();
		case "engine_new":
			// A new engine needs an empty stand and garage_upgrade level 2, while adding an
			// existing engine only needs the stand empty.
			return GameScript.Get().EngineStandIsEmpty() && Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") >= 2f;
		case "engine_add":
			return GameScript.Get().EngineStandIsEmpty();
		// Tire changer, spring clamp, balancer and charger options follow one pattern: starting
		// work needs the machine empty, and taking needs something on it.
		case "wheel_connect":
			return GameScript.Get().GetObjectsOnTireChanger().Count == 0;
		case "wheel_separate":
			return GameScript.Get().GetObjectsOnTireChanger().Count == 0;
		case "wheel_take":
			return GameScript.Get().GetObjectsOnTireChanger().Count > 0;
		case "spring_take":
			return GameScript.Get().GetObjectsOnSpringClamp().Count > 0;
		case "spring_separate":
			return GameScript.Get().GetObjectsOnSpringClamp().Count == 0;
		case "spring_connect":
			return GameScript.Get().GetObjectsOnSpringClamp().Count == 0;
		case "balancer_balance":
			return GameScript.Get().GetObjectsOnWheelBalancer().Count == 0;
		case "balancer_take":
			return GameScript.Get().GetObjectsOnWheelBalancer().Count > 0;
		case "battery_charge":
			return GameScript.Get().GetObjectsOnBatteryCharger().Count == 0;
		case "battery_take":
			return GameScript.Get().GetObjectsOnBatteryCharger().Count > 0;
		case "obd":
			return Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("unlock_obd");
		case "cylinder":
			return Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("unlock_cylinder");
		case "electronic":
			return Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("unlock_electronic");
		case "tires":
			return Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("unlock_tires");
		case "fuel":
			return Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("unlock_fuel");
		case "list_add":
		{
			// Adding to the list needs the raycast to currently hit a named item.
			string rayHitName = GameScript.Get().raycast.GetRaycastOnItemName();
			return !string.IsNullOrEmpty(rayHitName);
		}
		case "paintshop_part":
			return !CarLoaderPlaces.Get().GetOccupied(CarPlace.Paintshop);
		case "equipment_use":
			return ToolsMoveManager.Get().CanUseEquipment(GameScript.Get().GetMachineOnMouseOverType());
		case "equipment_mount":
			return ToolsMoveManager.Get().CanUseEquipment(GameScript.Get().GetMachineOnMouseOverType());
		case "equipment_unmount":
			return ToolsMoveManager.Get().CanUseEquipment(IOSpecialType.EngineCraneMount);
		// Moving equipment to a place requires a car standing there, which is the opposite of
		// moving a car, and the tool manager must allow that tool at that place.
		case "equipment_move_entrance1":
		{
			bool result7 = CarLoaderPlaces.Get().GetOccupied(CarPlace.Entrance1);
			result7 = (result7 && ToolsMoveManager.Get().CanMove(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.Entrance1));
			return result7;
		}
		case "equipment_move_entrance2":
		{
			if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 2f)
			{
				return false;
			}
			bool result6 = CarLoaderPlaces.Get().GetOccupied(CarPlace.Entrance2);
			result6 = (result6 && ToolsMoveManager.Get().CanMove(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.Entrance2));
			return result6;
		}
		case "equipment_move_carLift1":
		{
			bool result4 = CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter1);
			result4 = (result4 && ToolsMoveManager.Get().CanMove(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.CarLifter1));
			// An oil bin can only go under a lift that is not moving and is in its Up state.
			if (result4 && GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Oilbin)
			{
				CarLifter connectedLifter3 = CarLoaderPlaces.Get().GetCarLoaderForPlace(CarPlace.CarLifter1).GetConnectedLifter();
				if (connectedLifter3.isMoving)
				{
					result4 = false;
				}
				else
				{
					result4 = (connectedLifter3.GetCarLifterState() == CarLifterState.Up);
				}
			}
			return result4;
		}
		case "equipment_move_carLift2":
		{
			if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 2f)
			{
				return false;
			}
			bool result3 = CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter2);
			result3 = (result3 && ToolsMoveManager.Get().CanMove(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.CarLifter2));
			if (result3 && GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Oilbin)
			{
				CarLifter connectedLifter2 = CarLoaderPlaces.Get().GetCarLoaderForPlace(CarPlace.CarLifter2).GetConnectedLifter();
				if (connectedLifter2.isMoving)
				{
					result3 = false;
				}
				else
				{
					result3 = (connectedLifter2.GetCarLifterState() == CarLifterState.Up);
				}
			}
			return result3;
		}
		case "equipment_move_carLift3":
		{
			if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 3f)
			{
				return false;
			}
			bool result = CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter3);
			result = (result && ToolsMoveManager.Get().CanMove(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.CarLifter3));
			if (result && GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Oilbin)
			{
				CarLifter connectedLifter = CarLoaderPlaces.Get().GetCarLoaderForPlace(CarPlace.CarLifter3).GetConnectedLifter();
				if (connectedLifter.isMoving)
				{
					result = false;
				}
				else
				{
					result = (connectedLifter.GetCarLifterState() == CarLifterState.Up);
				}
			}
			return result;
		}
		default:
			return true;
		}
	}

	/// <summary>
	/// Returns the allowed tire ranges for a rim size as (min width, max width, min profile, max
	/// profile). With unrealistic sizes on, the fixed range (135, 520, 20, 90) is returned for any
	/// size.
	/// </summary>
	public Vector4 GetRangeForSize(int size)
	{
		if (GameSettings.UnrealisticWheelsSizes)
		{
			Vector2 vector = new Vector2(135f, 520f);
			Vector2 fixedProfileRange = new Vector2(20f, 90f);
			return new Vector4(vector.x, vector.y, fixedProfileRange.x, fixedProfileRange.y);
		}
		// Sizes outside 12 to 25 are clamped before lookup, so size 30 reads the row for 25 and
		// size 10 reads the row for 12.
		size = Mathf.Clamp(size, 12, 25);
		// The INI resource is loaded and parsed on every call. Its width and profile sections are
		// keyed by the size as text.
		TextAsset input = Resources.Load<TextAsset>("Data/tireSizes");
		INIUnity iniUnity = INIFile.ReadTextAssets(input).ToINIUnity();
		Vector2 widthRange = iniUnity.GetVector2("width", size.ToString());
		Vector2 profileRange = iniUnity.GetVector2("profile", size.ToString());
		return new Vector4(widthRange.x, widthRange.y, profileRange.x, profileRange.y);
	}
}

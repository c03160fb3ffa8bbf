/*
 * Builds and updates the order-details panel, the car task and part lists, and the inventory and
 * shop item lists, and routes choose-item windows. Jobs flow into UpdateCarJobInfoInMenuOrders,
 * which fills the panel and binds Take and Decline buttons through NewHash payloads;
 * UpdateTaskParts renders one job part's parts and binds mark toggles through Test.
 * PrepareInventory creates item entries hidden and non-interactive, and ShowInventory fades them
 * in and restores interaction. Sort, SearchShop and the SearchInventory methods filter by toggling
 * entries' active state. They share InventoryCurrentCategorySortType, SearchedTextInventory, the
 * searched category fields and the console-only inventoryGridManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour
{
	/// <summary>
	/// Coroutine that fills the order details for one job and binds its buttons. Passing the same
	/// job as the previous call exits at once. A null job is stored in prevJob before the error is
	/// logged, so a repeated null call returns silently.
	/// </summary>
	public IEnumerator UpdateCarJobInfoInMenuOrders(Job job, GameObject sender)
	{
		if (job == this.prevJob)
		{
			yield break;
		}
		this.prevJob = job;
		if (job == null)
		{
			Debug.LogError("Job null");
			yield break;
		}
		Transform menu = base.transform.Find("MenuOrders/OrderDetails");
		// The panel stays hidden while it is rebuilt and is shown again only as the last step,
		// after every field and button has been set.
		menu.gameObject.SetActive(false);
		// The thumbnail key repeats the car file around a dash, so "abc" looks up "abc-abc".
		menu.Find("CarPreview").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(job.carFile + "-" + job.carFile);
		menu.Find("CarName").GetComponent<Text>().text = Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(job.carFile, job.configVersion);
		menu.Find("CarColor").GetComponent<Image>().color = new Color(job.carColor.r, job.carColor.g, job.carColor.b, 1f);
		menu.Find("CarFactoryColor").GetComponent<Image>().color = new Color(job.carFactoryColor.r, job.carFactoryColor.g, job.carFactoryColor.b, 1f);
		// The description is cleared first because every later step appends to it: the mission
		// line, if any, then one line per job part.
		menu.Find("DescriptionScrollView/Viewport/Content").GetComponent<Text>().text = string.Empty;
		if (job.IsMission)
		{
			Text description = menu.Find("DescriptionScrollView/Viewport/Content").GetComponent<Text>();
			description.text = description.text + "<color=#FFA000FF>- </color>" + Localization.Instance.Get(job.LocalizationID) + "\n";
			menu.Find("DeclineJobButton").gameObject.SetActive(false);
		}
		else
		{
			// Non-mission jobs keep the blocker active until the end of the current frame, then
			// show the decline button and remove the blocker. Mission jobs hide the decline button
			// and skip this wait.
			menu.Find("Blocker").gameObject.SetActive(true);
			yield return new WaitForEndOfFrame();
			menu.Find("DeclineJobButton").gameObject.SetActive(true);
			menu.Find("Blocker").gameObject.SetActive(false);
		}
		if (job.jobParts != null)
		{
			for (int i = 0; i < job.jobParts.Length; i++)
			{
				// A part in easy mode gets a localized orange suffix after its description. Other
				// parts get no suffix.
				string easyModeSuffix = string.Empty;
				if (job.jobParts[i].easyMode)
				{
					easyModeSuffix = "<color=#FFA000FF> " + Localization.Instance.Get("OD_EasyMode_Repair") + "</color>";
				}
				Text descriptionText = menu.Find("DescriptionScrollView/Viewport/Content").GetComponent<Text>();
				string currentText = descriptionText.text;
				descriptionText.text = currentText + " <color=#FFA000FF>-</color> " + Localization.Instance.Get(job.jobParts[i].desc) + easyModeSuffix + "\n";
			}
		}
		// The Take and Decline payloads carry the same job and sender and differ only in Type, so
		// the button handler learns which action was chosen from Type alone.
		NewHash hash = new NewHash(new object[]
		{
			"WindowType",
			"MenuOrders",
			"Type",
			"TakeJob",
			"Job",
			job,
			"Sender",
			sender
		});
		menu.Find("TakeJobButton").GetComponent<ButtonAction>().Set(hash);
		NewHash hash2 = new NewHash(new object[]
		{
			"WindowType",
			"MenuOrders",
			"Type",
			"DeclineJob",
			"Job",
			job,
			"Sender",
			sender
		});
		menu.Find("DeclineJobButton").GetComponent<ButtonAction>().Set(hash2);
		this.SetRibbon(menu, job.carFile);
		menu.gameObject.SetActive(true);
		yield break;
	}

	/// <summary>
	/// Shows the parts of job part number index: highlights the matching task row, then adds one
	/// bar per name in _name. _partfound and _partdone are read at the same position as each name.
	/// </summary>
	public void UpdateTaskParts(Job job, int index)
	{
		Transform orderList = base.transform.Find("CarInfo/OrderList");
		base.StartCoroutine(this.cleanElement("CarInfo/OrderList/PartsContent/ScrollRect/Content"));
		int partIndex = 0;
		// Task rows are matched by child order, so the row at position index is selected and every
		// other row is deselected.
		foreach (object child in orderList.Find("TasksList/LayoutGroup"))
		{
			Transform task = (Transform)child;
			if (index == partIndex)
			{
				task.GetComponent<TaskBehaviour>().IsSelected(true);
			}
			else
			{
				task.GetComponent<TaskBehaviour>().IsSelected(false);
			}
			partIndex++;
		}
		PartScript[] epIO = GameScript.Get().GetIOMouseOverCarLoader2().GetRoot().GetComponentsInChildren<PartScript>();
		// partIndex is reset here and advances once per name, so inside the loop it equals i.
		partIndex = 0;
		GameObject partBarPrefab = Resources.Load<GameObject>("UI/OrderPartBar");
		for (int i = 0; i < job.jobParts[index]._name.Length; i++)
		{
			string partName = job.jobParts[index]._name[i];
			GameObject partBar = UnityEngine.Object.Instantiate<GameObject>(partBarPrefab, orderList.Find("PartsContent/ScrollRect/Content"));
			partBar.transform.localScale = new Vector3(1f, 1f, 1f);
			partBar.transform.Find("ImageMark").GetComponent<ImageMarkButton>().Init();
			if (job.jobParts[index]._partfound[partIndex])
			{
				partBar.transform.Find("TextPartName").GetComponent<Text>().text = Localization.Instance.Get(partName);
			}
			else
			{
				partBar.transform.Find("TextPartName").GetComponent<Text>().text = "<color=#aaaaaa>" + Localization.Instance.Get("GUI_Order_PartNotFound") + "</color>";
			}
			partBar.transform.Find("ImageIsFixed_yes").gameObject.SetActive(job.jobParts[index]._partdone[partIndex]);
			partBar.transform.Find("ImageIsFixed_no").gameObject.SetActive(!job.jobParts[index]._partdone[partIndex]);
			// The mark icon stays visible only when the difficulty is not Expert, partList has an
			// entry at this position, the part type is not "5" and the part was found. In every
			// other case the icon is hidden.
			bool markingAllowed = Singleton<DifficultyManager>.Instance.GetDifficultyLevel() != DifficultyLevel.Expert;
			if (markingAllowed && partIndex < job.jobParts[index].partList.Count && job.jobParts[index].type != "5" && job.jobParts[index]._partfound[partIndex])
			{
				// The bar is paired with the car part whose root-relative path equals the partList
				// entry. If no car part matches, the icon is hidden instead of being bound.
				PartScript pS = epIO.ToList<PartScript>().Find((PartScript x) => x.GetGameObjectPathWithoutRoot() == job.jobParts[index].partList[partIndex]);
				if (pS != null)
				{
					partBar.transform.Find("ImageMark").GetComponent<ImageMarkButton>().SetSelected(pS.markImportantPart);
					this.Test(pS, partBar);
				}
				else
				{
					partBar.transform.Find("ImageMark").gameObject.SetActive(false);
				}
			}
			else
			{
				partBar.transform.Find("ImageMark").gameObject.SetActive(false);
			}
			// The bar name gets a state prefix: "0_" means found but not done, "1_" means not
			// found, and "2_" means found and done. A finished part named "wheel" becomes
			// "2_wheel".
			string barName = string.Empty;
			if (job.jobParts[index]._partfound[partIndex] && !job.jobParts[index]._partdone[partIndex])
			{
				barName = "0_";
			}
			if (!job.jobParts[index]._partfound[partIndex])
			{
				barName = "1_";
			}
			if (job.jobParts[index]._partfound[partIndex] && job.jobParts[index]._partdone[partIndex])
			{
				barName = "2_";
			}
			barName += partName;
			partBar.name = barName;
			partIndex++;
		}
		// In console mode, the list manager receives every UIElement under the content so that
		// navigation covers the new bars.
		if (GameSettings.ConsoleMode)
		{
			UIListManager listManager = orderList.Find("PartsContent/ScrollRect/Content").GetComponent<UIListManager>();
			listManager.SetElements(orderList.Find("PartsContent/ScrollRect/Content").GetComponentsInChildren<UIElement>().ToList<UIElement>(), false);
		}
		this.ResetScrollbar(orderList.Find("PartsContent/Scrollbar"), 1f);
	}

	public void ResetScrollbar(Transform t, float val)
	{
		t.GetComponent<Scrollbar>().value = val;
	}

	/// <summary>
	/// Binds a part bar's mark icon to the car part. A click flips markImportantPart and redraws
	/// the icon from the new value, so the icon and the part flag stay in step.
	/// </summary>
	public void Test(PartScript pS, GameObject go)
	{
		PartScript part = pS;
		Action actionOK = delegate()
		{
			part.markImportantPart = !part.markImportantPart;
			go.transform.Find("ImageMark").GetComponent<ImageMarkButton>().SetSelected(part.markImportantPart);
		};
		NewHash actionHash = new NewHash(new object[]
		{
			"WindowType",
			"CarInfo",
			"Type",
			"RunAction",
			"Action",
			actionOK
		});
		go.transform.Find("ImageMark").GetComponent<ButtonAction>().Set(actionHash);
		// Selecting the icon climbs exactly five parents to reach the CarInfoWindow. This depends
		// on the bar's depth in the hierarchy.
		go.transform.Find("ImageMark").GetComponent<ImageMarkButton>().OnElementSelect = delegate(int i)
		{
			go.transform.parent.parent.parent.parent.parent.GetComponent<CarInfoWindow>().SelectCategoryItem(i);
		};
	}

	/// <summary>
	/// Clears an InputField's text. Paths that contain "CanvasShop" drop that prefix and are
	/// resolved under the Shop's parent; if that field is missing, nothing happens. Other paths are
	/// searched under this object first, then under its parent.
	/// </summary>
	public void ResetText(string path)
	{
		Transform field = null;
		if (path.Contains("CanvasShop"))
		{
			string shopPath = path.Replace("CanvasShop/", string.Empty);
			field = this.Shop.parent.Find(shopPath);
			if (field)
			{
				field.GetComponent<InputField>().text = string.Empty;
			}
			return;
		}
		field = base.transform.Find(path);
		if (!field)
		{
			field = base.transform.parent.Find(path);
		}
		field.GetComponent<InputField>().text = string.Empty;
	}

	/// <summary>
	/// Opens the inventory. Nothing happens while the choose-items, group preview or warehouse
	/// window is active, or when the inventory object is missing.
	/// </summary>
	private void ShowInventory()
	{
		if (Get().IsActive("NewChooseItemsMenu") || Get().IsActive("GroupPreview") || Get().IsActive("Warehouse"))
		{
			return;
		}
		Transform inventory = base.transform.parent.Find("CanvasInventory/Inventory");
		if (inventory == null)
		{
			return;
		}
		if (this.NeedsToRebuildInventory)
		{
			// A pending rebuild runs an empty search. Splitting "" gives one empty word, which
			// every name contains, so all groups and every single item with a ShopGroup become
			// visible.
			this.SearchInventoryAndSetInput(string.Empty);
			this.NeedsToRebuildInventory = false;
		}
		else if (GameScript.Get().CurrentSceneType == SceneType.Junkyard && this.inventoryGridManager != null)
		{
			this.inventoryGridManager.ReIndex(true, "Content/ScrollRect/Content", 6, 0, true);
		}
		// In console mode the 3D cursor is hidden and the grid manager takes over navigation.
		if (GameSettings.ConsoleMode)
		{
			Cursor3D.Get().ShowCursor(false);
			Cursor3D.Get().SetCursorIsEnable(false);
			inventory.Find("Content/ScrollRect").GetComponent<ScrollToSelectedNew>().enabled = true;
			if (this.inventoryGridManager != null)
			{
				this.inventoryGridManager.IgnoreNextSubmit();
				this.inventoryGridManager.SetEnabled(true);
			}
		}
		if (GameScript.Get().CurrentSceneType == SceneType.Junkyard || GameScript.Get().CurrentSceneType == SceneType.Shed)
		{
			this.SetSortButtonsPointerAtPosition("CanvasInventory/Inventory/ButtonPointer", 0, true);
		}
		GameMode.Get().SetCurrentMode(gameMode.UI);
		this.isOpenInventory = true;
		// Items are re-sorted by the stored inventory sort type every time the inventory opens.
		this.SortItems(this.sortTypeInventory, base.transform.parent.Find("CanvasInventory/Inventory/Content/ScrollRect/Content"));
		// Earlier tweens on the panel are cancelled before the 0.5 s fade to full alpha.
		// Interaction, raycasts and MenuInventory are re-enabled only when the fade completes,
		// undoing what PrepareInventory disabled.
		LeanTween.cancel(inventory.gameObject);
		LeanTween.alphaCanvas(inventory.GetComponent<CanvasGroup>(), 1f, 0.5f).setEase(LeanTweenType.easeInQuad).setOnComplete(delegate
		{
			inventory.GetComponent<CanvasRenderer>().SetAlpha(1f);
			inventory.GetComponent<CanvasGroup>().interactable = true;
			inventory.GetComponent<CanvasGroup>().blocksRaycasts = true;
			inventory.parent.GetComponent<GraphicRaycaster>().enabled = true;
			inventory.gameObject.GetComponent<MenuInventory>().enabled = true;
		});
	}

	/// <summary>
	/// Steps to the next of the nine categories, 0 to 8, wrapping 8 around to 0. Buttons are
	/// numbered from 1, so category 0 clicks Button1 and category 8 clicks Button9.
	/// </summary>
	public void NextCategoryInInventory()
	{
		Debug.Log("Next Category In Inventory");
		this.InventoryCurrentCategorySortType++;
		if (this.InventoryCurrentCategorySortType < 0)
		{
			this.InventoryCurrentCategorySortType = 8;
		}
		if (this.InventoryCurrentCategorySortType > 8)
		{
			this.InventoryCurrentCategorySortType = 0;
		}
		base.transform.parent.Find("CanvasInventory/Inventory/SortButtons/Button" + (this.InventoryCurrentCategorySortType + 1)).GetComponent<SortButton>().SimulateClick();
	}

	/// <summary>
	/// Steps back through the categories, wrapping 0 around to 8 (Button9). Selection happens
	/// through a simulated button click, so the button's own handler does the filtering.
	/// </summary>
	public void PrevCategoryInInventory()
	{
		Debug.Log("Pre Category In Inventory");
		this.InventoryCurrentCategorySortType--;
		if (this.InventoryCurrentCategorySortType < 0)
		{
			this.InventoryCurrentCategorySortType = 8;
		}
		if (this.InventoryCurrentCategorySortType > 8)
		{
			this.InventoryCurrentCategorySortType = 0;
		}
		base.transform.parent.Find("CanvasInventory/Inventory/SortButtons/Button" + (this.InventoryCurrentCategorySortType + 1)).GetComponent<SortButton>().SimulateClick();
	}

	/// <summary>
	/// Filters list entries by category. One path containing "CanvasShop" targets the shop, one
	/// other path targets the inventory, and several paths target the warehouse. Only the inventory
	/// and warehouse record the category and move their pointer.
	/// </summary>
	public void Sort(string Type, string[] paths, int buttonPos)
	{
		if (paths.Length == 1 && paths[0].Contains("CanvasShop"))
		{
		}
		else if (paths.Length == 1)
		{
			this.searchedCategoryInventory = Type;
			this.SetSortButtonsPointerAtPosition("CanvasInventory/Inventory/ButtonPointer", buttonPos, false);
		}
		else
		{
			this.searchedCategoryWarehouse = Type;
			this.SetSortButtonsPointerAtPosition("CanvasWarehouse/Warehouse/ButtonPointer", buttonPos, false);
		}
		// "All" only activates entries and never hides any. When showGroup is off, only single
		// items are switched on, and group entries keep whatever state they already had.
		if (Type == "All")
		{
			if (paths.Length == 1 && paths[0].Contains("CanvasShop"))
			{
				for (int i = 0; i < paths.Length; i++)
				{
					string path = paths[i].Replace("CanvasShop/", string.Empty);
					foreach (object child in this.Shop.parent.Find(path))
					{
						Transform entry = (Transform)child;
						if (!this.showGroup && entry.GetComponent<ButtonAction>().IsSingle)
						{
							entry.gameObject.SetActive(true);
						}
						else if (this.showGroup)
						{
							entry.gameObject.SetActive(true);
						}
					}
				}
			}
			else
			{
				for (int j = 0; j < paths.Length; j++)
				{
					foreach (object child in base.transform.parent.Find(paths[j]))
					{
						Transform entry = (Transform)child;
						if (!this.showGroup && entry.GetComponent<ButtonAction>().IsSingle)
						{
							entry.gameObject.SetActive(true);
						}
						else if (this.showGroup)
						{
							entry.gameObject.SetActive(true);
						}
					}
				}
			}
			// Type must name an ItemCategoryType member, otherwise Enum.Parse throws. The same
			// parse ends the "Group" and per-group branches.
			this.InventoryCurrentCategorySortType = (int)((ItemCategoryType)Enum.Parse(typeof(ItemCategoryType), Type));
			if (GameSettings.ConsoleMode)
			{
				Get().RebuildGridInCurrentContext();
			}
			return;
		}
		// "Group" shows group entries and hides every single item.
		if (Type == "Group")
		{
			for (int k = 0; k < paths.Length; k++)
			{
				foreach (object child in base.transform.parent.Find(paths[k]))
				{
					Transform entry = (Transform)child;
					if (entry.GetComponent<ButtonAction>().IsSingle)
					{
						entry.gameObject.SetActive(false);
					}
					else
					{
						entry.gameObject.SetActive(true);
					}
				}
			}
			this.InventoryCurrentCategorySortType = (int)((ItemCategoryType)Enum.Parse(typeof(ItemCategoryType), Type));
			if (GameSettings.ConsoleMode)
			{
				Get().RebuildGridInCurrentContext();
			}
			return;
		}
		// Any other Type shows only the entries whose ShopGroup text equals Type exactly, and
		// hides the rest.
		if (paths.Length == 1 && paths[0].Contains("CanvasShop"))
		{
			foreach (string path in paths)
			{
				string shopPath = path.Replace("CanvasShop/", string.Empty);
				foreach (object child in this.Shop.parent.Find(shopPath))
				{
					Transform entry = (Transform)child;
					if (entry.GetComponent<ButtonAction>().ShopGroup.ToString() == Type)
					{
						entry.gameObject.SetActive(true);
					}
					else
					{
						entry.gameObject.SetActive(false);
					}
				}
			}
		}
		else
		{
			for (int l = 0; l < paths.Length; l++)
			{
				foreach (object child in base.transform.parent.Find(paths[l]))
				{
					Transform entry = (Transform)child;
					if (entry.GetComponent<ButtonAction>().ShopGroup.ToString() == Type)
					{
						entry.gameObject.SetActive(true);
					}
					else
					{
						entry.gameObject.SetActive(false);
					}
				}
			}
		}
		this.InventoryCurrentCategorySortType = (int)((ItemCategoryType)Enum.Parse(typeof(ItemCategoryType), Type));
		if (GameSettings.ConsoleMode)
		{
			Get().RebuildGridInCurrentContext();
		}
	}

	/// <summary>
	/// Shows only the shop entries whose Text label contains every space-separated word of the
	/// message, compared in lowercase. For example, "red door" keeps "Red Door Panel" and hides
	/// "Red Hood".
	/// </summary>
	public void SearchShop(string message, string path)
	{
		string lowered = message.ToLower(this.CONST_CULTURE_IFNO);
		string[] words = lowered.Split(new char[]
		{
			" "[0]
		});
		if (words == null || words.Length == 0)
		{
			return;
		}
		Transform list = this.Shop.parent.Find(path);
		bool matches = false;
		foreach (object child in list)
		{
			Transform entry = (Transform)child;
			foreach (string word in words)
			{
				matches = true;
				if (!entry.Find("Text").GetComponent<Text>().text.ToLower(this.CONST_CULTURE_IFNO).Contains(word))
				{
					matches = false;
					break;
				}
			}
			entry.gameObject.SetActive(matches);
		}
	}

	/// <summary>
	/// Runs a search from the field's current text after resetting the category to 0.
	/// </summary>
	public void SearchInventory()
	{
		InputField inputField = base.transform.parent.Find("CanvasInventory/Inventory/InputField").GetComponent<InputField>();
		if (inputField == null)
		{
			return;
		}
		this.InventoryCurrentCategorySortType = 0;
		this.SearchInventory(inputField.text);
	}

	/// <summary>
	/// Filters the inventory. The lowercase text is stored in SearchedTextInventory, and
	/// PrepareInventory passes it on when it builds entries. The pointer moves to position 0.
	/// </summary>
	public void SearchInventory(string message)
	{
		this.SearchedTextInventory = message.ToLower(this.CONST_CULTURE_IFNO);
		string[] words = this.SearchedTextInventory.Split(new char[]
		{
			" "[0]
		});
		if (words == null || words.Length == 0)
		{
			return;
		}
		this.SetSortButtonsPointerAtPosition("CanvasInventory/Inventory/ButtonPointer", 0, false);
		foreach (object child in base.transform.parent.Find("CanvasInventory/Inventory/Content/ScrollRect/Content"))
		{
			Transform entry = (Transform)child;
			bool matches = true;
			// A single item stays visible only if its localized name contains every word and its
			// property has a ShopGroup. A group stays visible when its GroupName contains every
			// word.
			if (entry.GetComponent<ButtonAction>().IsSingle)
			{
				NewInventoryItem newInventoryItem = entry.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewInventoryItem;
				foreach (string word in words)
				{
					if (!GameInventory.Get().GetItemLocalizeName(newInventoryItem.ID).ToLower(this.CONST_CULTURE_IFNO).Contains(word) || GameInventory.Get().GetItemProperty(newInventoryItem.ID).ShopGroup == null)
					{
						matches = false;
						break;
					}
				}
			}
			else
			{
				NewGroupItem newGroupItem = entry.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewGroupItem;
				foreach (string word in words)
				{
					if (!newGroupItem.GroupName.ToLower(this.CONST_CULTURE_IFNO).Contains(word))
					{
						matches = false;
						break;
					}
				}
			}
			entry.gameObject.SetActive(matches);
		}
		// In console mode the grid is rebuilt for the new visible set, and the search field is
		// closed.
		if (GameSettings.ConsoleMode)
		{
			this.RebuildInventory(true);
			this.DeactivateInventorySearchField();
		}
	}

	/// <summary>
	/// Returns true for empty text. Each loop pass tests the whole lowercased text against the
	/// name, so "red door" matches only names that contain that exact phrase.
	/// </summary>
	public bool ContainsToSearch(string gameObjectName, string text)
	{
		if (text == string.Empty)
		{
			return true;
		}
		string[] words = text.Split(new char[]
		{
			" "[0]
		});
		if (words == null || words.Length == 0)
		{
			return true;
		}
		foreach (string word in words)
		{
			if (!gameObjectName.ToLower(this.CONST_CULTURE_IFNO).Contains(text.ToLower(this.CONST_CULTURE_IFNO)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// "All" matches every category, and any other value must equal the item's category exactly.
	/// </summary>
	public bool ContainsToCategory(string goCat, string currCat)
	{
		return goCat == currCat || "All" == currCat;
	}

	/// <summary>
	/// Renames a single item's GameObject to its sort key. Groups, and objects without a
	/// ButtonAction, keep their names.
	/// </summary>
	public void SetSortedName(GameObject go, SortType sortType)
	{
		switch (sortType)
		{
		case SortType.ByAlphabet:
		{
			ButtonAction buttonAction = go.GetComponent<ButtonAction>();
			if (buttonAction != null && buttonAction.IsSingle)
			{
				NewInventoryItem newInventoryItem = buttonAction.Get().GetFromKey("Item") as NewInventoryItem;
				go.name = GameInventory.Get().GetItemLocalizeName(newInventoryItem.ID);
			}
			break;
		}
		case SortType.ByDate:
		{
			ButtonAction buttonAction = go.GetComponent<ButtonAction>();
			if (buttonAction != null && buttonAction.IsSingle)
			{
				NewInventoryItem newInventoryItem = buttonAction.Get().GetFromKey("Item") as NewInventoryItem;
				// UId is padded to eight digits, so 42 becomes "00000042", and text order follows
				// numeric order up to eight digits.
				go.name = newInventoryItem.UId.ToString("D8");
			}
			break;
		}
		case SortType.ByCondition:
		{
			ButtonAction buttonAction = go.GetComponent<ButtonAction>();
			if (buttonAction != null && buttonAction.IsSingle)
			{
				NewInventoryItem newInventoryItem = buttonAction.Get().GetFromKey("Item") as NewInventoryItem;
				// Condition is written with three decimals, so 0.5 becomes "0.500".
				buttonAction.gameObject.name = newInventoryItem.Condition.ToString("F3");
			}
			break;
		}
		default:
			Debug.Log("Script 'UIManager': problem in SetSortedName void");
			break;
		}
	}

	/// <summary>
	/// Returns the same keys that SetSortedName writes, without renaming any object. An unknown
	/// sort type gives an empty string.
	/// </summary>
	public string GetSortedName(NewInventoryItem item, SortType sortType)
	{
		string result;
		switch (sortType)
		{
		case SortType.ByAlphabet:
			result = GameInventory.Get().GetItemLocalizeName(item.ID);
			break;
		case SortType.ByDate:
			result = item.UId.ToString("D8");
			break;
		case SortType.ByCondition:
			result = item.Condition.ToString("F3");
			break;
		default:
			result = string.Empty;
			break;
		}
		return result;
	}

	/// <summary>
	/// The group version sorts alphabetically by the localized GroupName and by condition using the
	/// group's average condition.
	/// </summary>
	public string GetSortedName(NewGroupItem group, SortType sortType)
	{
		string result;
		switch (sortType)
		{
		case SortType.ByAlphabet:
			result = GameInventory.Get().GetItemLocalizeName(group.GroupName);
			break;
		case SortType.ByDate:
			result = group.UId.ToString("D8");
			break;
		case SortType.ByCondition:
			result = Helper.GetAvargeGroupCondition(group).ToString("F3");
			break;
		default:
			result = string.Empty;
			break;
		}
		return result;
	}

	/// <summary>
	/// Writes the text into the field so that the UI matches the search, resets the category to 0,
	/// then searches with it.
	/// </summary>
	public void SearchInventoryAndSetInput(string text)
	{
		InputField inputField = base.transform.parent.Find("CanvasInventory/Inventory/InputField").GetComponent<InputField>();
		if (inputField == null)
		{
			return;
		}
		inputField.text = text;
		this.InventoryCurrentCategorySortType = 0;
		this.SearchInventory(inputField.text);
	}

	/// <summary>
	/// Moves the category pointer to x = -310.91 + width × pos. With a width of 100 and pos 2, that
	/// is -110.91. The instant mode sets the position directly, and the other mode cancels running
	/// tweens and eases over 0.4 s.
	/// </summary>
	public void SetSortButtonsPointerAtPosition(string path, int pos, bool instant = false)
	{
		float startX = -310.91f;
		Transform pointer = base.transform.Find(path);
		if (!pointer)
		{
			pointer = base.transform.parent.Find(path);
		}
		RectTransform rectTransform = pointer.GetComponent<RectTransform>();
		float width = rectTransform.sizeDelta.x;
		if (!instant)
		{
			LeanTween.cancel(rectTransform.gameObject);
			LeanTween.moveX(rectTransform, startX + width * (float)pos, 0.4f).setEase(LeanTweenType.easeInOutQuad);
		}
		else
		{
			rectTransform.localPosition = rectTransform.localPosition.SetX(startX + width * (float)pos);
		}
	}

	/// <summary>
	/// Only these four window names are handled, and each goes to prepareChooseItemsMenu. The paint
	/// shop window also turns off the pie menu first. Any other name is ignored.
	/// </summary>
	public void Show(string windowName, string[] ID, string type)
	{
		switch (windowName)
		{
		case "NewChooseItemsMenu":
			this.prepareChooseItemsMenu(windowName, ID, type);
			break;
		case "NewChooseEngineMenu":
			this.prepareChooseItemsMenu(windowName, ID, type);
			break;
		case "NewChooseItemsMenuEngineCrane":
			this.prepareChooseItemsMenu(windowName, ID, type);
			break;
		case "NewChooseItemsMenuPaintshopPart":
			GameScript.Get().CanOpenPieMenu = false;
			this.prepareChooseItemsMenu(windowName, ID, type);
			break;
		}
	}

	/// <summary>
	/// "group" switches to UI mode, clears the description and starts the menu coroutine. "item"
	/// checks the mountable count for ID[0], except for the paint shop and engine windows. Any
	/// other type does nothing.
	/// </summary>
	private void prepareChooseItemsMenu(string windowName, string[] ID, string type)
	{
		if (type == "group")
		{
			GameMode.Get().SetCurrentMode(gameMode.UI);
			UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
			base.StartCoroutine(this.initChooseItemMenu(windowName, ID, type));
		}
		else if (type == "item")
		{
			if (windowName == "NewChooseItemsMenuPaintshopPart" || windowName == "NewChooseEngineMenu")
			{
				base.StartCoroutine(this.initChooseItemMenu(windowName, ID, type));
			}
			else if (Inventory.Get().MakeInventoryMount(ID[0]) == 0)
			{
				GameScript.Get().SelectPartToMount("999", 0f, Color.black, true, 0);
				this.ShowInfoWindow(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
			}
			else
			{
				if (GameMode.Get().GetCurrentMode() != gameMode.UI)
				{
					GameMode.Get().SetCurrentMode(gameMode.UI);
				}
				UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
				this.Show("NewChooseItemsMenu");
				base.StartCoroutine(this.initChooseItemMenu(windowName, ID, type));
			}
		}
	}

	/// <summary>
	/// Opens the sell-by-condition prompt by clicking the sell button, which runs the action that
	/// PrepareInventory bound to it.
	/// </summary>
	public void ShowSellPerConditionWindow()
	{
		base.transform.parent.Find("CanvasInventory/Inventory/SellJunkButton").GetComponent<ButtonAction>().SimulateClick();
	}

	/// <summary>
	/// Coroutine that rebuilds the inventory entries. It leaves the panel invisible and
	/// non-interactive, and ShowInventory later fades it in.
	/// </summary>
	public IEnumerator PrepareInventory()
	{
		if (base.transform.parent.Find("CanvasInventory/Inventory") == null)
		{
			yield break;
		}
		base.StartCoroutine(this.cleanElement("CanvasInventory/Inventory/Content/ScrollRect/Content"));
		Transform inventory = base.transform.parent.Find("CanvasInventory/Inventory");
		if (inventory == null)
		{
			yield break;
		}
		if (GameSettings.ConsoleMode)
		{
			// A grid manager is added the first time this runs and reused after that.
			this.inventoryGridManager = inventory.gameObject.GetComponent<UIGridManager>();
			if (this.inventoryGridManager == null)
			{
				this.inventoryGridManager = inventory.gameObject.AddComponent<UIGridManager>();
			}
			if (this.inventoryGridManager != null)
			{
				this.inventoryGridManager.holdToScroll = true;
			}
		}
		inventory.GetComponent<CanvasRenderer>().SetAlpha(0f);
		inventory.GetComponent<CanvasGroup>().interactable = false;
		inventory.GetComponent<CanvasGroup>().blocksRaycasts = false;
		inventory.parent.GetComponent<GraphicRaycaster>().enabled = false;
		inventory.gameObject.GetComponent<MenuInventory>().enabled = false;
		// The sell button opens the SellPerCondition ask window. The button is hidden in console
		// mode.
		Action actionOK = delegate()
		{
			Debug.Log("Try sell item with custom condition");
			NewHash i = new NewHash(new object[]
			{
				"WindowType",
				"SellPerCondition",
				"Type",
				"RunAction"
			});
			this.ShowAskWindow(i);
		};
		NewHash actionHash = new NewHash(new object[]
		{
			"WindowType",
			"SellPerCondition",
			"Type",
			"RunAction",
			"Action",
			actionOK
		});
		base.transform.parent.Find("CanvasInventory/Inventory/SellJunkButton").GetComponent<ButtonAction>().Set(actionHash);
		if (GameSettings.ConsoleMode)
		{
			base.transform.parent.Find("CanvasInventory/Inventory/SellJunkButton").gameObject.SetActive(false);
		}
		else
		{
			base.transform.parent.Find("CanvasInventory/Inventory/SellJunkButton").gameObject.SetActive(true);
		}
		// Group entries are created before single items. Each entry gets the current sort type,
		// search text and category, and its payload carries the item and the "SellItem" action.
		List<NewGroupItem> groupInventoryItems = GroupInventory.Get().GetGroupInventory();
		List<NewInventoryItem> allInventoryItems = Inventory.Get().GetItems("All");
		string contentPath = "CanvasInventory/Inventory/Content/ScrollRect/Content";
		for (int i = 0; i < groupInventoryItems.Count; i++)
		{
			this.CreateGroupItem(groupInventoryItems[i], contentPath, new NewHash(new object[]
			{
				"WindowType",
				"Inventory",
				"UId",
				groupInventoryItems[i].UId,
				"ItemType",
				"Group",
				"Item",
				groupInventoryItems[i],
				"Type",
				"SellItem"
			}), this.sortTypeInventory, this.SearchedTextInventory, this.searchedCategoryInventory);
		}
		for (int j = 0; j < allInventoryItems.Count; j++)
		{
			this.CreateInventoryItem(allInventoryItems[j], contentPath, new NewHash(new object[]
			{
				"WindowType",
				"Inventory",
				"ItemType",
				"Single",
				"Item",
				allInventoryItems[j],
				"Type",
				"SellItem"
			}), this.sortTypeInventory, this.SearchedTextInventory, this.searchedCategoryInventory);
		}
		// After the entries are added in console mode, the grid is re-indexed so navigation
		// includes them.
		if (GameSettings.ConsoleMode && this.inventoryGridManager != null)
		{
			this.inventoryGridManager.ReIndex(true, "Content/ScrollRect/Content", 6, 0, true);
		}
		yield break;
	}

	/// <summary>
	/// Only makes sure that, in console mode, the inventory has a grid manager set to
	/// hold-to-scroll; it creates no entries.
	/// </summary>
	public void PrepareTempInventory()
	{
		Transform inventory = base.transform.parent.Find("CanvasInventory/Inventory");
		if (inventory == null)
		{
			return;
		}
		if (GameSettings.ConsoleMode)
		{
			this.inventoryGridManager = inventory.gameObject.GetComponent<UIGridManager>();
			if (this.inventoryGridManager == null)
			{
				this.inventoryGridManager = inventory.gameObject.AddComponent<UIGridManager>();
			}
			if (this.inventoryGridManager != null)
			{
				this.inventoryGridManager.holdToScroll = true;
			}
		}
	}

	/// <summary>
	/// Console only. The grid is deselected and disabled before the search field is focused, so
	/// controller input goes to the field.
	/// </summary>
	public void ShowInventorySearchKeyboard()
	{
		if (!GameSettings.ConsoleMode)
		{
			return;
		}
		this.SetIODescription(string.Empty, UIHelper.InventorySearch);
		if (this.inventoryGridManager != null)
		{
			this.inventoryGridManager.DeselectCurrent();
			this.inventoryGridManager.SetEnabled(false);
		}
		base.transform.parent.Find("CanvasInventory/Inventory/InputField").GetComponent<InputField>().ActivateInputField();
	}

	/// <summary>
	/// Sets the input hint for the scene: the junk and shed hint outside the garage and the plain
	/// inventory hint inside it. The field loses focus, the grid ignores its next submit, becomes
	/// active again and reselects the last used entry.
	/// </summary>
	public void DeactivateInventorySearchField()
	{
		if (GameScript.Get().CurrentSceneType != SceneType.Garage)
		{
			this.SetIODescription(string.Empty, UIHelper.InventoryJunkShed);
		}
		else
		{
			this.SetIODescription(string.Empty, UIHelper.Inventory);
		}
		base.transform.parent.Find("CanvasInventory/Inventory/InputField").GetComponent<InputField>().DeactivateInputField();
		if (this.inventoryGridManager != null)
		{
			this.inventoryGridManager.IgnoreNextSubmit();
			this.inventoryGridManager.SetEnabled(true);
			this.inventoryGridManager.SelectLastUsed();
		}
	}

	/// <summary>
	/// Reports whether the inventory search field currently has keyboard focus.
	/// </summary>
	public bool IsInventorySearchFieldFocused()
	{
		return base.transform.parent.Find("CanvasInventory/Inventory/InputField").GetComponent<InputField>().isFocused;
	}
}

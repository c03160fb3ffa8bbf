/*
 * Builds the menus in which the player picks parts or part groups for workshop actions, then
 * finishes the chosen action. The init coroutines set currentOperationOnMachine, clear and refill
 * the large preview slots, and start CreateDownMenuFromItems. That coroutine fills the
 * ItemsToChoose strip with one button per candidate item or group, each tagged with a NewHash
 * describing its window, preview path and index, and then sets up scrolling for the strip. State
 * shared across these calls includes currentOperationOnMachine, AmountOfBigItems,
 * CurrentSelectedBigItem, SelectedItemsToCreateGroup and the SmallItems* scroll fields.
 * SubmitInChooseMenu reads that state to combine, place or delete the selection and restore the
 * previous game mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class UIManager : MonoBehaviour
{
	/// <summary>
	/// Prepares a one-slot group preview for balancing and shows the strip only when GroupInventory
	/// reports at least one unbalanced wheel; otherwise it shows the localised empty-inventory
	/// message instead of an empty menu.
	/// </summary>
	private IEnumerator initWheelBalanceGroupMenu(string windowName)
	{
		currentOperationOnMachine = OperationOnMachine.Balance;
		Debug.Log(windowName);
		string[] partName = { "rim" };
		string pathBigItems = "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content";
		// Both containers are cleared and awaited before anything is added, so children from a
		// previous menu are gone before the new slot is parented.
		yield return StartCoroutine(cleanElement(pathBigItems));
		yield return StartCoroutine(cleanElement("CreateGroupMenu/SmallItems/Scroll View/Viewport/Content"));
		AmountOfBigItems = 1;
		CurrentSelectedBigItem = 0;

		for (int i = 0; i < AmountOfBigItems; i++)
		{
			GameObject BigElement = (GameObject)Instantiate(Resources.Load("UI/BigPreviewGroup"));
			BigElement.transform.SetParent(transform.Find(pathBigItems), false);

			NewHash hash = new NewHash{
				{"WindowType", "None"},
				{"Type", "Separate"},
				{"ItemType", "Group"},
				{"Index", i},
				{"Path", pathBigItems}
			};
			BigElement.GetComponent<ButtonAction>().Set(hash);
		}
		// The inner StartCoroutine is not awaited, so Show runs right away while the strip may
		// still be filling over later frames.
		if(GroupInventory.Get().GetUnbalancedWheels().Count > 0)
		{
			StartCoroutine(CreateDownMenuFromItems(windowName, partName, false));
			Show("CreateGroupMenu");
		}
		else
		{
			ShowInfoWindow(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
		}
	}

	/// <summary>
	/// Sets up one preview slot for "akumulator" items, with the Charge operation. The fresh
	/// SelectedItemsToCreateGroup list is the one whose first entry SubmitInChooseMenu later
	/// removes from Inventory and places on the charger.
	/// </summary>
	private IEnumerator initChargeBatteryGroupMenu(string windowName)
	{
		Debug.Log("Show "+windowName);
		string pathBigItems = "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content";
		currentOperationOnMachine = OperationOnMachine.Charge;

		yield return StartCoroutine(cleanElement(pathBigItems));
		AmountOfBigItems = 0;
		CurrentSelectedBigItem = 0;
		string[] itemName = new string[1];
		AmountOfBigItems = 1;
		itemName[0] = "akumulator";
		SelectedItemsToCreateGroup = new List<NewInventoryItem>();

		for (int i = 0; i < AmountOfBigItems; i++)
		{
			GameObject BigElement = (GameObject)Instantiate(Resources.Load("UI/BigPreview"));
			BigElement.transform.SetParent(transform.Find(pathBigItems), false);

			NewHash hash = new NewHash{
				{"WindowType", "ChargeBattery"},
				{"Type", "None"},
				{"ItemType", "Single"},
				{"Index", i},
				{"Path", pathBigItems}
			};
			BigElement.GetComponent<ButtonAction>().Set(hash);
		}
		if(Inventory.Get().GetItems(itemName[0]).Count > 0)
		{
			StartCoroutine(CreateDownMenuFromItems(windowName, itemName, true));
			Show("CreateGroupMenu");
		}
		else
		{
			ShowInfoWindow(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
		}
	}

	/// <summary>
	/// windowName decides the slot count and the part searched for. MountGroup uses the group list
	/// from GameScript, SpringConnect gives 3 slots of "amortyzator", and TireConnect gives 2 slots
	/// starting with "rim". Any other name creates no slots.
	/// </summary>
	private IEnumerator initCreateGroupMenu(string windowName)
	{
		string pathBigItems = "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content";
		currentOperationOnMachine = OperationOnMachine.Create;

		yield return StartCoroutine(cleanElement(pathBigItems));
		AmountOfBigItems = 0;
		CurrentSelectedBigItem = 0;
		string[] itemName = new string[1];

		if (windowName == "MountGroup") //for already built group
		{
			AmountOfBigItems = GameScript.Get().GetGroupOfItems().Count;
			// Only itemName[0] is checked below, but the whole name array is passed on to
			// CreateDownMenuFromItems.
			itemName = GameScript.Get().GetGroupOfItems().ToArray();
		}
		else if (windowName == "SpringConnect")
		{
			AmountOfBigItems = 3;
			itemName[0] = "amortyzator";
		}
		else if (windowName == "TireConnect")
		{
			AmountOfBigItems = 2;
			itemName[0] = "rim";
		}
		// SubmitInChooseMenu's Create case reads this list and names the new group after its first
		// item's ID.
		SelectedItemsToCreateGroup = new List<NewInventoryItem>();

		for (int i = 0; i < AmountOfBigItems; i++)
		{
			GameObject BigElement = (GameObject) Instantiate(Resources.Load("UI/BigPreview"));
			BigElement.transform.SetParent(transform.Find(pathBigItems), false);

			// Each slot's hash carries WindowType "SpringConnect" whatever windowName is, and it
			// holds the slot object itself as Sender so the button can refer back to it.
			NewHash hash = new NewHash{
				{"WindowType", "SpringConnect"},
				{"Type", "CreateGroupMenu"},
				{"ItemType", "Single"},
				{"Path", "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content"},
				{"Index", i},
				{"Sender", BigElement}
			};
			BigElement.GetComponent<ButtonAction>().Set(hash);
			SetActiveButton(BigElement.GetComponent<Button>(), false);
		}

		if(Inventory.Get().GetItems(itemName[0]).Count > 0)
		{
			StartCoroutine(CreateDownMenuFromItems(windowName, itemName, true));
			Show("CreateGroupMenu");
		}
		else
		{
			ShowInfoWindow(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
		}
	}

	/// <summary>
	/// Works synchronously and reuses the existing RepairTableMenu/NewInventoryItem object as its
	/// single slot instead of instantiating one. It passes a null name array, which the
	/// "RepairTableMenu" case never reads.
	/// </summary>
	private void initRepairTableMenu()
	{
		GameMode.Get().SetCurrentMode(gameMode.UI);
		string pathBigItems = "RepairTableMenu/NewInventoryItem";
		currentOperationOnMachine = OperationOnMachine.Create;
		AmountOfBigItems = 1;
		CurrentSelectedBigItem = 0;

		Transform parent = transform.Find(pathBigItems);
		NewHash hash = new NewHash{
			{"WindowType", "RepairTableMenu"},
			{"Type", "RepairItem"},
			{"ItemType", "Single"},
			{"Index", 0},
			{"Path", pathBigItems}
		};
		parent.GetComponent<ButtonAction>().Set(hash);

		StartCoroutine(CreateDownMenuFromItems("RepairTableMenu", null, true));
	}

	/// <summary>
	/// Clears and refills the choice strip. When itemIsSingle is true it lists inventory items
	/// chosen by windowName; otherwise it lists groups. Either path ends early with yield break and
	/// an info message when there is nothing to show. Otherwise it sets the strip's pivot and
	/// offset and the slider step size.
	/// </summary>
	private IEnumerator CreateDownMenuFromItems(string windowName, string[] itemName, bool itemIsSingle)
	{
		string pathToInsertItems = "ItemsToChoose/SmallItems/Scroll View/Viewport/Content";
		yield return StartCoroutine(cleanElement(pathToInsertItems));

		// The visible window of indices 0 to 5 holds six entries, which matches the
		// SmallItemsAmount > 6 test that decides whether the strip scrolls.
		SmallItemsSliderStepSize = 0f;
		SmallItemsPrevIndex = -1;
		SmallItemsLeftBorderIndex = 0;
		SmallItemsRightBorderIndex = 5;
		SmallItemsAmount = 0;
		SmallItemsSliderValue = 0f;

		GameObject goDown = null;
		NewHash hash = null;
		// Counts the buttons actually created and is stored as each button's Index.
		int index = 0;

		if (itemIsSingle) //create items
		{
			List<NewInventoryItem> items = new List<NewInventoryItem>();

			switch (windowName)
			{
				// Setting None sends SubmitInChooseMenu down its combine-and-mount path.
				case "MountGroup":
					currentOperationOnMachine = OperationOnMachine.None;
					items = Inventory.Get().GetItems(itemName[0]);
					break;

				case "NewChooseItemsMenu":
					items = Inventory.Get().GetItems(itemName[0]);
					CurrentSelectedBigItem = 0;
					break;

				// Engines are not read from Inventory. Each engine-group type ID containing
				// "engine" becomes a new NewInventoryItem added to the list created above.
				case "NewChooseEngineMenu": // engines
					List<string> itemTypes = GameInventory.Get().GetItems(SpecialGroup.Engine);
					foreach(string ID in itemTypes)
					{
						if(ID.Contains("engine"))
						{
							NewInventoryItem item = new NewInventoryItem(ID, true);
							items.Add(item);
						}
					}
					CurrentSelectedBigItem = 0;
					break;

				case "RepairTableMenu":
					items = Inventory.Get().GetItemsWithConditionBetween(0.15f, 1f);
					CurrentSelectedBigItem = 0;
					break;

				case "NewChooseItemsMenuPaintshopPart":
					items = Inventory.Get().GetPartsToPaint();
					CurrentSelectedBigItem = 0;
					break;

				// The part offered depends on which preview slot is selected. Slot 0 takes the
				// base part from itemName[0], and later slots derive their part from the first
				// item already selected.
				case "ChargeBattery": case "TireConnect": case "SpringConnect": //ladowanie baterii, montaz kola, montaz sprezyny
					if(CurrentSelectedBigItem == 0)
					{
						if(itemName[0] == "rim")
							items = Inventory.Get().GetItemsByName(itemName[0]);
						else if(itemName[0] == "amortyzator")
							items = Inventory.Get().GetItemsByName("amortyzator");
						else
							items = Inventory.Get().GetItems(itemName[0]);
					}
					else
					{
						// The PartsVariants asset is loaded once and cached, but a new IniFile is
						// built from it on every call.
						if(PartsVariantsTextAsset == null)
						{
							PartsVariantsTextAsset = Resources.Load("Data/PartsVariants") as TextAsset;
						}
                        FileLoader.IniFile PartsVariants = new FileLoader.IniFile(PartsVariantsTextAsset);
                        // Without a first selection there is nothing to match later slots against,
                        // so the coroutine stops with the strip empty and the scroll settings
                        // untouched.
                        if (SelectedItemsToCreateGroup == null|| SelectedItemsToCreateGroup.Count == 0)
						{
                            yield break;
						}
						string partName;
						if(SelectedItemsToCreateGroup[0].ID.Contains("rim"))
						{
							partName = "tire";
							// The tire list follows the selected rim's "Size" parameter, converted
							// to float and truncated. A size of 15.7 asks for tires of size 15.
							items = Inventory.Get().GetTiresWithSize((int) System.Convert.ToSingle(SelectedItemsToCreateGroup[0].extraParameters.GetFromKey("Size")));
						}
						else
						{
							PartsVariants.BeginGroup(GameInventory.Get().WhatIsMyID(SelectedItemsToCreateGroup[0].ID));
							// The key is "part" plus the slot number, so slot 2 reads "part2" from
							// the section of the first item's group. An empty string means that
							// slot has no part listed.
							partName = PartsVariants.GetString("part" + CurrentSelectedBigItem);
							if (partName == string.Empty)
							{
								Hide("CreateGroupMenu");
								Debug.LogWarning("Nie ma tej czesci w PartsVariants");
								yield break;
							}
							items = Inventory.Get().GetItemsByName(partName);
							// Hides the menus and names the missing part by the localised name of
							// itemName[0] rather than the part just looked up.
							if(items == null || items.Count == 0)
							{
								Hide("CreateGroupMenu");
								Hide("ItemsToChoose");
								ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozeniaX"), GameInventory.Get().GetItemLocalizeName(itemName[0])));
								if(IsActive("NewChooseItemsMenu"))
									Hide("NewChooseItemsMenu");
								yield break;
							}
						}
					}
					break;
				}
			// This shared empty check covers every case. Besides hiding all choice windows, it
			// stops the repair sound and lets the pie menu open again.
			if(items == null || items.Count == 0)//brak przedmiotow
			{
				Hide("CreateGroupMenu");
				Hide("NewChooseItemsMenu");
				Hide("ItemsToChoose");
				GameScript.Get().PlayRepairSound(false);
				if (IsActive("RepairTableMenu"))
				{
					Hide("RepairTableMenu");
				}
				if(GameScript.Get())
				{
					GameScript.Get().CanOpenPieMenu = true;
				}
				ShowInfoWindow(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
				yield break;
			}

			//ustawienia dla specjalnych okienek
			if(windowName == "NewChooseItemsMenuPaintshopPart" || windowName == "NewChooseEngineMenu")
			{
				// Only these two window names open NewChooseItemsMenu here; the other item windows
				// rely on what their callers show.
				Show("NewChooseItemsMenu");
			}
			// The repair table lists the worst condition first and other windows list the best
			// first. Conditions 0.3, 0.9 and 0.5 become 0.3, 0.5, 0.9 at the table and 0.9, 0.5,
			// 0.3 elsewhere.
			if(windowName == "RepairTableMenu")
			{
				items = items.OrderBy(i => i.Condition).ToList();
			}
			else
			{
				items = items.OrderByDescending(i => i.Condition).ToList();
			}
            // Each case differs mainly in WindowType and in the Path of the preview its button
            // fills.
            foreach (NewInventoryItem item in items)
			{
				switch (windowName)
				{
					case "MountGroup":
						hash = new NewHash{
							{"WindowType", "MountGroup"},
							{"Type", "ShowPreviewItem"},
							{"ItemType", "Single"},
							{"Item", item},
							{"Path", "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content"},
                            {"Index", index}
                        };
						goDown = CreateInventoryItem(item, pathToInsertItems, hash, SortType.ByCondition, "", "All");
						break;

					case "NewChooseItemsMenu":
						hash = new NewHash{
							{"WindowType", "NewChooseItemsMenu"},
							{"Type", "ShowPreviewItem"},
							{"ItemType", "Single"},
							{"Item", item},
							{"Path", "NewChooseItemsMenu/ItemPreview"},
							{"Index", index}
						};
						goDown = CreateInventoryItem(item, pathToInsertItems, hash, SortType.ByCondition, "", "All");
						break;

					case "NewChooseEngineMenu":
						hash = new NewHash{
							{"WindowType", "NewChooseEngineMenu"},
							{"Type", "ShowPreviewItem"},
							{"ItemType", "Single"},
							{"Item", item},
							{"Path", "NewChooseItemsMenu/ItemPreview"},
							{"Index", index}
						};
						goDown = CreateInventoryItem(item, pathToInsertItems, hash, SortType.ByCondition, "", "All");
						break;

					case "RepairTableMenu":
						hash = new NewHash{
							{"WindowType", "RepairTableMenu"},
							{"Type", "ShowPreviewItem"},
							{"ItemType", "Single"},
							{"Item", item},
							{"Path", "RepairTableMenu/NewInventoryItem"},
							{"Index", index}
						};
						goDown = CreateInventoryItem(item, pathToInsertItems, hash, SortType.ByCondition, "", "All");
						break;

					case "NewChooseItemsMenuPaintshopPart":
						hash = new NewHash{
							{"WindowType", "NewChooseItemsMenuPaintshopPart"},
							{"Type", "ShowPreviewItem"},
							{"ItemType", "Single"},
							{"Item", item},
							{"Path", "NewChooseItemsMenu/ItemPreview"},
							{"Index", index}
						};
						goDown = CreateInventoryItem(item, pathToInsertItems, hash, SortType.ByCondition, "", "All");
						break;

					case "ChargeBattery": case "TireConnect": case "SpringConnect":
						hash = new NewHash{
							{"WindowType", windowName},
							{"Type", "ShowPreviewItem"},
							{"ItemType", "Single"},
							{"Item", item},
							{"Path", "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content"},
							{"PathToPreview", "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content"},
							{"Index", index}
						};
						goDown = CreateInventoryItem(item, pathToInsertItems, hash, SortType.ByCondition, "", "All");
						break;
				}
				// The button object does not exist when its hash is built, so Sender is added
				// afterwards. Only created buttons are counted and indexed, which keeps the
				// indices contiguous.
				if(goDown != null)
				{
					SmallItemsAmount += 1;
					goDown.GetComponent<ButtonAction>().Get().Add("Sender", goDown);
					index ++;
				}
			}
			// ItemsToChoose gets the same sorted list. Its positions match the buttons' Index
			// values when every button was created.
			transform.Find("ItemsToChoose").GetComponent<ItemsToChoose>().SetListOfItems(items);
		}
		else //show group items
		{
			List<NewGroupItem> groups = new List<NewGroupItem>();

			switch(windowName)
			{
				// Accepts one name or several, such as the drive-axle parts noted below, and
				// merges the groups for each name. A null array leaves the list empty and ends
				// with the info message.
				case "NewChooseItemsMenuEngineCrane":
					if (itemName != null && itemName.Length == 1)
					{
						groups.AddRange(GroupInventory.Get().GetGroupInventory(itemName[0]));
					}
					else if(itemName != null && itemName.Length > 1) //os napedowa - amortyzator, hamulec, silnik, kierownica (bez kol, bo to wlasny wywolywacz)
					{
						for (int i = 0; i < itemName.Length; i++)
						{
							groups.AddRange(GroupInventory.Get().GetGroupInventory(itemName[i]));
						}
					}
					if(groups == null || groups.Count == 0)
					{
						ShowInfoWindow(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
						yield break;
					}
					Show("NewChooseItemsMenu");
					break;
				case "NewChooseItemsMenu":
					if (itemName[0].Contains("rim"))
					{
						// Rims are limited by the car loader: at least its minimum rim size and
						// below its rear wheel maximum.
						int minRim = GameScript.Get().GetIOMouseOverCarLoader2().GetMinRimSize(true);
						float maxSize = GameScript.Get().GetIOMouseOverCarLoader2().GetRearWheelMaxSize();
						groups = GroupInventory.Get().GetRimsWithSizeGreaterOrEqualThanAndLessThan(minRim, maxSize);
					}
					else if (itemName[0].Contains("amortyzator"))
                    {
						groups = GroupInventory.Get().GetGroupInventory(itemName[0]);
					}
					else
					{
						// Names with no group list are skipped, and the lists for the others are
						// concatenated.
						foreach (string item in itemName)
						{
							if (GroupInventory.Get().GetGroupInventory(item) != null)
								groups.AddRange(GroupInventory.Get().GetGroupInventory(item));
						}
					}
					if(groups == null || groups.Count == 0)
					{
						ShowInfoWindow(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
						yield break;
					}
					Show("NewChooseItemsMenu");
					break;
				// These machine windows are shown by their callers, so no Show call is made here.
				case "WheelBalance":
					groups = GroupInventory.Get().GetUnbalancedWheels();
					break;
				case "TireSeparate":
					groups = GroupInventory.Get().GetGroupInventory("rim");
					break;
				case "SpringSeparate":
					groups = GroupInventory.Get().GetGroupInventory("amortyzator-separate");
					break;
				}

			// Unlike the item branch, the count is the full group count and does not depend on how
			// many buttons are created.
			SmallItemsAmount = groups != null ? groups.Count : 0;
			if(groups == null || groups.Count == 0)
			{
				ShowInfoWindow(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
				yield break;
			}
			// Group indices count down. With 4 groups, the first button gets 3 and the last gets
			// 0, and the index decrements only when a button is created.
			index = groups.Count - 1;
			foreach (NewGroupItem group in groups)
			{
				switch (windowName)
				{
					case "NewChooseItemsMenuEngineCrane":
						hash = new NewHash{
							{"WindowType", "NewChooseItemsMenu"},
							{"Type", "ShowPreviewGroup"},
							{"UId", group.UId},
							{"ItemType", "Group"},
							{"Item", group},
							{"EngineCraneMount", true},
							{"Path", "NewChooseItemsMenu/ItemPreview"},
							{"PathToPreview", "NewChooseItemsMenu/ItemPreview"},
							{"Index", index}
						};
						break;
					case "NewChooseItemsMenu":
						hash = new NewHash{
							{"WindowType", "NewChooseItemsMenu"},
							{"Type", "ShowPreviewGroup"},
							{"UId", group.UId},
							{"ItemType", "Group"},
							{"Item", group},
							{"Instantiate", itemName[0].Contains("-all")},
							{"Path", "NewChooseItemsMenu/ItemPreview"},
							{"PathToPreview", "NewChooseItemsMenu/ItemPreview"},
							{"Index", index}
						};
						break;
					case "WheelBalance":
						hash = new NewHash{
							{"WindowType", "BalanceMenu"},
							{"Type", "ShowPreviewGroup"},
							{"ItemType", "Group"},
							{"Item", group},
							{"Path", "NewChooseItemsMenu/ItemPreview"},
							{"PathToPreview", "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content"},
							{"Instantiate", false},
							{"Index", index}
						};
						break;
					case "TireSeparate": case "SpringSeparate":
						hash = new NewHash{
							{"WindowType", "SeparateGroupMenu"},
							{"Type", "ShowPreviewGroup"},
							{"ItemType", "Group"},
							{"Item", group},
							{"Path", "NewChooseItemsMenu/ItemPreview"},
							{"PathToPreview", "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content"},
							{"Instantiate", false},
							{"Index", index}
						};
						break;
				}
				
				goDown = CreateGroupItem(group, pathToInsertItems, hash, SortType.ByCondition, "", "All");
				if(goDown != null)
				{
					goDown.GetComponent<ButtonAction>().Get().Add("Sender", goDown);
					index--;
				}
			}
			// Passes the groups in list order, which is the reverse of their Index values.
			transform.Find("ItemsToChoose").GetComponent<ItemsToChoose>().SetListOfGroups(groups);
		}

			//ustawienia dla scrolla
			if (SmallItemsAmount > 6)
			{
				// With more than six entries the content is pinned at its left edge and shifted by
				// the fixed offset, and the slider value is stored with that same offset. Fewer
				// entries get a centred pivot and no offset.
				RectTransform rt = transform.Find("ItemsToChoose/SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>();
				Vector2 pivot = rt.pivot;
				pivot.x = 0f;
				rt.pivot = pivot;
				SmallItemsSliderValue = -346.6f;

				Vector2 pos = rt.anchoredPosition;
				pos.x = -346.6f;
				rt.anchoredPosition = pos;
			}
			else
			{
				RectTransform rt = transform.Find("ItemsToChoose/SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>();
				Vector2 pivot = rt.pivot;
				pivot.x = 0.5f;
				rt.pivot = pivot;
				SmallItemsSliderValue = 0f;

				Vector2 pos = rt.anchoredPosition;
				pos.x = 0f;
				rt.anchoredPosition = pos;
			}

			//wyliczenie odleglosci pomiedzy malymi itemkami i wielkosci ich elementu
			Transform transformga = transform.Find("ItemsToChoose/SmallItems/Scroll View/Viewport/Content").GetChild(0);
			// The step size is set only for a scrolling strip; otherwise it keeps the 0 assigned
			// at the start.
			if (transformga != null && SmallItemsAmount > 6)
			{
				// The step is 90% of an item's scaled width plus the gap to its neighbour. A width
				// of 100 at scale 1, with the first item at x 0 and the next at 120, gives a gap
				// of 20 and a step of 108.
				float sizeOfItem = transformga.GetComponent<RectTransform>().localScale.x *
								   transformga.GetComponent<RectTransform>().sizeDelta.x;
				Transform next = transform.Find("ItemsToChoose/SmallItems/Scroll View/Viewport/Content").GetChild(1);
				spaceBetweenItems = next.GetComponent<RectTransform>().localPosition.x -
										(transformga.GetComponent<RectTransform>().localPosition.x + sizeOfItem);
				SmallItemsSliderStepSize = sizeOfItem * 0.9f + spaceBetweenItems * 0.9f;
			}
	}

	/// <summary>
	/// Both preview objects are hidden first so a previous choice is not shown. Item requests keep
	/// the paintshop and engine window names and map all others to "NewChooseItemsMenu". Group
	/// requests map everything except the engine crane to "NewChooseItemsMenu". Any other type only
	/// hides the previews.
	/// </summary>
	private IEnumerator initChooseItemMenu(string windowName, string[] ID, string type)
	{
		transform.Find("NewChooseItemsMenu/ItemPreview/NewInventoryItem").gameObject.SetActive(false);
		transform.Find("NewChooseItemsMenu/ItemPreview/NewInventoryGroupItem").gameObject.SetActive(false);
		if(type == "item")
		{
			if (windowName == "NewChooseItemsMenuPaintshopPart" || windowName == "NewChooseEngineMenu")
			{
				yield return StartCoroutine(CreateDownMenuFromItems(windowName, ID, true));
			}
			else
			{
				yield return StartCoroutine(CreateDownMenuFromItems("NewChooseItemsMenu", ID, true));
			}
		}
		else if(type == "group")
		{
			if (windowName != "NewChooseItemsMenuEngineCrane")
			{
				windowName = "NewChooseItemsMenu";
			}
			yield return StartCoroutine(CreateDownMenuFromItems(windowName, ID, false));
		}
	}
	/// <summary>
	/// Any exception from the lookup, such as a missing header or key, becomes an empty string, so
	/// a caller only needs to test for empty.
	/// </summary>
	private string GetStringFromIni(INI.INIContent ini, string header, string key)
	{
		try
		{
			return ini.GetString(header, key);
		}
		catch (System.Exception)
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Completes whatever action currentOperationOnMachine names. Create, Separate, Balance and
	/// Charge restore the previous game mode and then hide CreateGroupMenu. None mounts a new group
	/// and returns without hiding it.
	/// </summary>
	public void SubmitInChooseMenu()
	{
		switch (currentOperationOnMachine)
		{
			case OperationOnMachine.Create:
				// Requires at least one selected item. The non-normal group takes its name from
				// the first item, and that item's SpecialGroup decides whether it goes to the tire
				// changer or the spring clamp.
				NewGroupItem NIGtW = new NewGroupItem();
				NIGtW.GroupName = SelectedItemsToCreateGroup[0].ID;
				NIGtW.ItemList = new List<NewInventoryItem>();
				NIGtW.IsNormalGroup = false;
				foreach (NewInventoryItem item in SelectedItemsToCreateGroup)
				{
					NIGtW.ItemList.Add(item);
				}
				SelectedItemsToCreateGroup = null;
				int groupAntenna = GameInventory.Get().GetItemProperty(NIGtW.ItemList[0].ID).SpecialGroup;
				if(groupAntenna == (int) SpecialGroup.AddonWheel)
				{
					// A wheel assembled here is marked as not balanced before it goes to the tire
					// changer.
					NIGtW.ItemList[0].extraParameters.Add("IsBalanced", false);
					GameScript.Get().SetGroupOnTireChanger(NIGtW, false, true);
				}
				else if(groupAntenna == (int) SpecialGroup.Spring)
				{
					GameScript.Get().SetGroupOnSpringClamp(NIGtW, false, true);
				}
				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
				break;
			case OperationOnMachine.Separate:
				// The group comes from the preview hash. It is placed on the machine that matches
				// its first item's SpecialGroup, deleted from GroupInventory, and the same hash is
				// then passed to ButtonAccept.
				int group = GameInventory.Get().GetItemProperty((HashFromItemPreview.GetFromKey("Item") as NewGroupItem).ItemList[0].ID).SpecialGroup;
				if(group == (int) SpecialGroup.AddonWheel)
				{
					GameScript.Get().SetGroupOnTireChanger(HashFromItemPreview.GetFromKey("Item") as NewGroupItem, false, false);
					GroupInventory.Get().Delete((HashFromItemPreview.GetFromKey("Item") as NewGroupItem).UId);
				}
				else if(group == (int) SpecialGroup.Spring)
				{
					GameScript.Get().SetGroupOnSpringClamp(HashFromItemPreview.GetFromKey("Item") as NewGroupItem, false, false);
					GroupInventory.Get().Delete((HashFromItemPreview.GetFromKey("Item") as NewGroupItem).UId);
				}
				GameManager.Get().ButtonAccept(HashFromItemPreview);
				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
				break;
			case OperationOnMachine.Balance:
				// The group is taken out of GroupInventory before it is placed on the balancer.
				GroupInventory.Get().Delete((HashFromItemPreview.GetFromKey("Item") as NewGroupItem).UId);
				GameScript.Get().SetGroupOnWheelBalancer(HashFromItemPreview.GetFromKey("Item") as NewGroupItem, false);
				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
				break;
			case OperationOnMachine.Charge:
				// The first selected item is removed from Inventory before it is placed on the
				// charger, and the selection is then cleared.
				Inventory.Get().Delete(SelectedItemsToCreateGroup[0]);
				GameScript.Get().SetItemOnBatteryCharger(SelectedItemsToCreateGroup[0], false);
				SelectedItemsToCreateGroup = null;
				GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
				break;
			case OperationOnMachine.None:
				//połącz
				if (SelectedItemsToCreateGroup == null || SelectedItemsToCreateGroup.Count == 0)
				{
					return;
				}
				Debug.Log("Start insert group");
				NewGroupItem GtW = new NewGroupItem();
				GtW.GroupName = SelectedItemsToCreateGroup[0].ID;
				GtW.IsNormalGroup = false;
				GtW.ItemList = new List<NewInventoryItem>();
				foreach (NewInventoryItem item in SelectedItemsToCreateGroup)
				{
					GtW.ItemList.Add(item);
				}
				SelectedItemsToCreateGroup = null;
				GroupInventory.Get().Add(GtW);
				GameManager.Get().MountGroup(GtW.UId);
				// The previous mode is restored only when it was not UI.
				if(GameMode.Get().GetPreviousMode() != gameMode.UI)
					GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
				return;
		}
		Hide("CreateGroupMenu");
	}

	/// <summary>
	/// The cost is floored and raised by one, so 12.3 and 12.0 both show as 13. The chance is
	/// printed as given with a percent sign, and the skill is the "fix" upgrade value converted to
	/// an integer.
	/// </summary>
	public void UpdateRepairTableInfo(float chance, float cost, bool info, float condition)
	{
		Transform RepairInfo = this.transform.Find("RepairTableMenu/MainInfo");
		RepairInfo.Find("ValueRepairChance").GetComponent<Text>().text = chance.ToString() + "%";
		RepairInfo.Find("ValueRepairCost").GetComponent<Text>().text = Helper.MoneyToString(Mathf.Floor(cost) + 1);
		RepairInfo.Find("ValueRepairSkill").GetComponent<Text>().text = System.Convert.ToInt32(Singleton<UpgradeSystem>.Instance.GetUpgradeValue("fix")).ToString();
		if(info)
		{ 
			// The condition is a fraction scaled to a rounded percentage, so 0.874 is shown as 87.
			RepairInfo.Find("GeneralInformation").GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_RepairSuccess"), System.Math.Round(condition * 100));
		}
		else
		{ 
			RepairInfo.Find("GeneralInformation").GetComponent<Text>().text = Localization.Instance.Get("GUI_RepairFail");
		}
	}

	/// <summary>
	/// Refreshes only chance, cost and skill, leaving the GeneralInformation text as it was.
	/// </summary>
	public void UpdateRepairTableInfo(float chance, float cost)
	{
		Transform RepairInfo = this.transform.Find("RepairTableMenu/MainInfo");
		RepairInfo.Find("ValueRepairChance").GetComponent<Text>().text = chance.ToString() + "%";
		RepairInfo.Find("ValueRepairCost").GetComponent<Text>().text = Helper.MoneyToString(Mathf.Floor(cost) + 1);
		RepairInfo.Find("ValueRepairSkill").GetComponent<Text>().text = System.Convert.ToInt32(Singleton<UpgradeSystem>.Instance.GetUpgradeValue("fix")).ToString();
	}
}

/*
 * Drives a horizontal strip picker that steps through inventory items or item groups and mirrors
 * the focused entry into a larger preview button in the parent window. SetListOfItems or
 * SetListOfGroups stores the list, resets focus to 0 and calls Show, which fades the canvas in and
 * renders entry 0. Update turns left/right input into ChangeTarget calls with a hold-to-repeat
 * delay, and ChangeTarget re-renders through UpdateForItem or UpdateForGroup. Each render reads
 * the focused strip child's ButtonAction hash to locate the preview and rewrites the preview's
 * hash so that clicking it runs the matching action. The strip scroll offset and visible-window
 * border indices are kept on UIManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CP.ProChart;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemsToChoose : MonoBehaviour
{
	/// <summary>
	/// Selects which list, and which render method, is active; only the two Set methods assign it.
	/// </summary>
	private bool ShowForItems;

	private bool isEnabled;

	private List<NewInventoryItem> ListOfItems = new List<NewInventoryItem>();

	private List<NewGroupItem> ListOfGroupItems = new List<NewGroupItem>();

	/// <summary>
	/// Count of the active list; ChangeTarget uses it as the exclusive upper bound for the focus
	/// index.
	/// </summary>
	private int itemsAmount;

	private int focusOnIndex;

	/// <summary>
	/// Last rendered index; ChangeTarget compares against it so that a step clamped back at either
	/// end does not re-render.
	/// </summary>
	private int previousFocusIndex;

	/// <summary>
	/// Highlight frame that Update moves onto the focused strip child every frame.
	/// </summary>
	private Transform frame1;

	private GameObject sender;

	/// <summary>
	/// Seconds the current direction has been held; zero means the press has just started.
	/// </summary>
	private float holdTime;

	private float timeToHold = 0.3f;

	/// <summary>
	/// Big preview object built by the last render; the Enter key clicks its ButtonAction.
	/// </summary>
	private GameObject preview;

	/// <summary>
	/// Raised with true from Show and with false from Hide.
	/// </summary>
	public Action<UIWindows, bool> OnActiveStateChanged;

	private void Awake()
	{
		// Cached once because Update moves this frame whenever a strip child is focused, so the
		// path must exist under this object.
		frame1 = base.transform.Find("SmallItems/Scroll View/Frame1");
	}

	public void Show()
	{
		// On console the 3D cursor is hidden and disabled while the picker is open; Hide only
		// shows it again.
		if (GameSettings.ConsoleMode)
		{
			Cursor3D.Get().ShowCursor(show: false);
			Cursor3D.Get().SetCursorIsEnable(isEnable: false);
			UIManager.Get().SetIODescription(string.Empty, UIHelper.ItemsToChoose);
		}
		if ((bool)GameScript.Get())
		{
			// The pie menu stays blocked until Hide restores it.
			GameScript.Get().CanOpenPieMenu = false;
		}
		// Cancelling first keeps a fade-out still running from Hide from fighting this fade-in.
		LeanTween.cancel(base.gameObject);
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.2f);
		isEnabled = true;
		OnActiveStateChanged?.Invoke(UIWindows.ItemsToChoose, true);
		GetComponent<CanvasGroup>().interactable = true;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		// Entry 0 is indexed directly in both the list and the strip, so Show expects at least one
		// entry.
		if (ShowForItems)
		{
			UpdateForItem(0);
		}
		else
		{
			UpdateForGroup(0);
		}
	}

	public void Hide()
	{
		if (GameSettings.ConsoleMode)
		{
			Cursor3D.Get().ShowCursor(show: true);
		}
		LeanTween.cancel(base.gameObject);
		isEnabled = false;
		OnActiveStateChanged?.Invoke(UIWindows.ItemsToChoose, false);
		// Interaction and raycasts stop at once while the alpha fades over 0.2 s, so the fading
		// panel cannot be clicked.
		GetComponent<CanvasGroup>().interactable = false;
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.2f);
		if ((bool)GameScript.Get())
		{
			GameScript.Get().CanOpenPieMenu = true;
		}
	}

	public bool IsActive()
	{
		return isEnabled;
	}

	public void SetListOfItems(List<NewInventoryItem> items)
	{
		ShowForItems = true;
		// The caller's list is kept by reference, and itemsAmount is a snapshot of its count at
		// this moment.
		ListOfItems = items;
		itemsAmount = items.Count;
		focusOnIndex = 0;
		previousFocusIndex = 0;
		Show();
	}

	public void SetListOfGroups(List<NewGroupItem> items)
	{
		ShowForItems = false;
		ListOfGroupItems = items;
		itemsAmount = items.Count;
		focusOnIndex = 0;
		previousFocusIndex = 0;
		Show();
	}

	private void Update()
	{
		// Input is ignored while hidden or while an Ask window is open; the preview actions below
		// open such windows.
		if (!isEnabled || UIManager.Get().IsActive("Ask"))
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		if (InputManager.Instance.UIHorizontalButtonLeft())
		{
			// The first frame of a press moves once because holdTime is 0; after that nothing
			// moves until more than 0.3 s has accumulated, then one step per frame. At 60 fps that
			// is about 18 frames of pause before repeating starts.
			if (holdTime == 0f || holdTime > timeToHold)
			{
				ChangeTarget(moveRight: false);
			}
			holdTime += deltaTime;
		}
		else if (InputManager.Instance.UIHorizontalButtonRight())
		{
			if (holdTime == 0f || holdTime > timeToHold)
			{
				ChangeTarget(moveRight: true);
			}
			holdTime += deltaTime;
		}
		else
		{
			// Releasing both directions resets the timer, so the next press moves immediately.
			holdTime = 0f;
		}
		// On console any controller may confirm; otherwise Enter counts only when the last
		// controller used was not a joystick. An early return here also skips this frame's frame1
		// update.
		if (GameSettings.ConsoleMode && InputManager.Instance.UIEnterButtonDown())
		{
			if (!preview || !preview.GetComponent<ButtonAction>())
			{
				return;
			}
			preview.GetComponent<ButtonAction>().SimulateClick();
		}
		else if (InputManager.Instance.UIEnterButtonDown() && InputManager.Instance.LastUsedController != ControllerType.Joystick)
		{
			if (!preview || !preview.GetComponent<ButtonAction>())
			{
				return;
			}
			preview.GetComponent<ButtonAction>().SimulateClick();
		}
		// Following the sender every frame keeps the highlight on it while the strip's scroll
		// tween is moving.
		if ((bool)sender)
		{
			frame1.position = sender.transform.position;
		}
	}

	/// <summary>
	/// Moves focus one step without wrapping: stepping past an end is undone. Example with 3 items
	/// and focus 2: right gives 3, which is clamped to 2, equal to previous, so nothing re-renders.
	/// With 0 items any step clamps back to 0 and returns.
	/// </summary>
	public void ChangeTarget(bool moveRight)
	{
		if (moveRight)
		{
			focusOnIndex++;
		}
		else
		{
			focusOnIndex--;
		}
		
		if (focusOnIndex >= itemsAmount)
		{
			focusOnIndex--;
		}
		else if (focusOnIndex < 0)
		{
			focusOnIndex++;
		}
		if (focusOnIndex == previousFocusIndex)
		{
			return;
		}
		
		previousFocusIndex = focusOnIndex;
		if (ShowForItems)
		{
			UpdateForItem(focusOnIndex);
		}
		else
		{
			UpdateForGroup(focusOnIndex);
		}
	}

	/// <summary>
	/// Renders one inventory item into the preview and assigns the preview's click action; the
	/// strip's child order must match ListOfItems.
	/// </summary>
	public void UpdateForItem(int index)
	{
		focusOnIndex = index;
		// The strip child's hash supplies WindowType, Path and Item for everything below.
		sender = base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetChild(index).gameObject;
		NewHash hash = sender.GetComponent<ButtonAction>().Get();
		NewInventoryItem newInventoryItem = ListOfItems[index];
		string text = hash.GetFromKey("WindowType") as string;
		string path = (string)hash.GetFromKey("Path");
		Transform content = base.transform.Find("SmallItems/Scroll View/Viewport/Content");
		// Publishes the focused index and item to UIManager for other windows to read.
		UIManager.Get().SmallItemsPrevIndex = index;
		UIManager.Get().SelctedItem = newInventoryItem;

		
		// Places the item on the repair table and shows its fix chance and a cost of half the
		// price scaled by missing condition. Example: price 1000, condition 0.6 gives 1000 × 0.5 ×
		// 0.4 = 200.
		if (text == "RepairTableMenu")
		{
			GameScript.Get().SetItemOnRepairTable(newInventoryItem);
			UIManager.Get().UpdateRepairTableInfo(Helper.GetFixChance(newInventoryItem.Condition), Helper.GetPrice(newInventoryItem) * 0.5f * (1f - newInventoryItem.Condition));
		}
		int currentChild = UIManager.Get().CurrentSelectedBigItem;
		// For the repair-table item path the found object itself is the preview; otherwise it is
		// the child at UIManager's CurrentSelectedBigItem.
		preview = ((!(path == "RepairTableMenu/NewInventoryItem")) ? base.transform.parent.Find(path).GetChild(currentChild).gameObject : base.transform.parent.Find(path).gameObject);
		// When focus passes the visible window's right border, the slider value drops by 113.44
		// and both borders move right by one, so the window keeps its width. Example: borders 0..4
		// and focus 5 give borders 1..5. The tween runs from the current x over 0.5 s and is
		// cancelled first, so a quick second step starts from where the content is now.
		if (focusOnIndex > UIManager.Get().SmallItemsRightBorderIndex)
		{
			UIManager.Get().SmallItemsSliderValue -= 113.44f;
			LeanTween.cancel(content.gameObject);
			LeanTween.value(content.gameObject, content.GetComponent<RectTransform>().anchoredPosition.x, UIManager.Get().SmallItemsSliderValue, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnUpdate(delegate(float val)
			{
				base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>().anchoredPosition.SetX(val);
			});
			UIManager.Get().SmallItemsRightBorderIndex++;
			UIManager.Get().SmallItemsLeftBorderIndex++;
		}
		else if (focusOnIndex < UIManager.Get().SmallItemsLeftBorderIndex)
		{
			UIManager.Get().SmallItemsSliderValue += 113.44f;
			LeanTween.cancel(content.gameObject);
			LeanTween.value(content.gameObject, content.GetComponent<RectTransform>().anchoredPosition.x, UIManager.Get().SmallItemsSliderValue, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnUpdate(delegate(float val)
			{
				base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>().anchoredPosition.SetX(val);
			});
			UIManager.Get().SmallItemsRightBorderIndex--;
			UIManager.Get().SmallItemsLeftBorderIndex--;
		}
		// The livery icon shows only for non-plate items that have a non-empty livery.
		if ((bool)preview.transform.Find("LiveryIcon"))
		{
			preview.transform.Find("LiveryIcon").gameObject.SetActive(!newInventoryItem.extraParameters.ContainsKey("LPName") && !string.IsNullOrEmpty(newInventoryItem.GetItemLivery()));
		}
		// In the create-group window a new action is installed only when the current big slot is
		// the last one or beyond; otherwise the preview keeps its existing hash.
		if (path == "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content")
		{
			if (currentChild >= UIManager.Get().AmountOfBigItems - 1)
			{
				// On click: the slot's entry is replaced if it holds an item, else the item is
				// appended; the strip's item is deleted from the inventory; an Ask window opens
				// whose confirmation calls SubmitInChooseMenu. isEnabled is cleared without Hide,
				// so input stops while the panel stays visible.
				Action item = delegate
				{
					NewInventoryItem newInventoryItem2 = UIManager.Get().SelectedItemsToCreateGroup.ElementAtOrDefault(currentChild);
					if (newInventoryItem2 != null)
					{
						UIManager.Get().SelectedItemsToCreateGroup[currentChild] = newInventoryItem;
					}
					else
					{
						UIManager.Get().SelectedItemsToCreateGroup.Add(newInventoryItem);
					}
					Inventory.Get().Delete(hash.GetFromKey("Item") as NewInventoryItem);
					Action action = delegate
					{
						UIManager.Get().SubmitInChooseMenu();
					};
					NewHash data = new NewHash("WindowType", hash.GetFromKey("WindowType"), "Type", "RunAction", "Action", action);
					UIManager.Get().ShowAskWindow(data);
					isEnabled = false;
				};
				NewHash data2 = new NewHash("WindowType", "CarInfo", "Type", "RunAction", "Action", item);
				preview.GetComponent<ButtonAction>().Set(data2);
			}
		}
		else
		{
			NewHash data3;
			// The action type follows the window: repair, paintshop part, engine, or a plain
			// selection. Every variant carries Price 0, and the item also becomes the one
			// GameManager will mount.
			if ((hash.GetFromKey("WindowType") as string) == "RepairTableMenu")
			{
				data3 = new NewHash("WindowType", "NewChooseItemsMenu", "Type", "RepairItem", "Item", hash.GetFromKey("Item") as NewInventoryItem, "Price", 0);
			}
			else if ((hash.GetFromKey("WindowType") as string) == "NewChooseItemsMenuPaintshopPart")
			{
				data3 = new NewHash("WindowType", "NewChooseItemsMenuPaintshopPart", "Type", "PaintshopPart", "Item", hash.GetFromKey("Item") as NewInventoryItem, "Price", 0);
			}
			else if ((hash.GetFromKey("WindowType") as string) == "NewChooseEngineMenu")
			{
				data3 = new NewHash("WindowType", "NewChooseEngineMenu", "Type", "NewEngine", "Item", hash.GetFromKey("Item") as NewInventoryItem, "Price", 0);
			}
			else
			{
				data3 = new NewHash("WindowType", "NewChooseItemsMenu", "Type", "SelectItem", "Item", hash.GetFromKey("Item") as NewInventoryItem, "Price", 0);
			}
			preview.GetComponent<ButtonAction>().Set(data3);
			GameManager.Get().SelectedItemToMount = hash.GetFromKey("Item") as NewInventoryItem;
		}
		string itemName = string.Empty;
		Sprite sprite = new Sprite();
		// Plate items show the plate label cut before its first '[' plus an optional custom line,
		// e.g. "ABC[2]" becomes "ABC", in a 2:1 frame. A missing plate texture leaves the blank
		// sprite and the previous aspect ratio. Other items use their localized name and thumbnail
		// at 1:1.
		if (newInventoryItem.extraParameters.ContainsKey("LPName"))
		{
			string plateName = newInventoryItem.extraParameters.GetFromKey("LPName") as string;
			if (plateName.Contains("["))
			{
				plateName = plateName.Substring(0, plateName.IndexOf("["));
			}
			itemName = Localization.Instance.Get("GUI_LicensePlate") + " " + plateName + (string.IsNullOrEmpty((string)newInventoryItem.extraParameters.GetFromKey("CustomLPN")) ? string.Empty : ("\n" + newInventoryItem.extraParameters.GetFromKey("CustomLPN")));
			Texture2D texture2D = GameInventory.Get().GetLicensePlateTexture(newInventoryItem.extraParameters.GetFromKey("LPName") as string) as Texture2D;
			if (texture2D != null)
			{
				sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), Vector2.zero);
				preview.transform.Find("InventoryItem").GetComponentInChildren<AspectRatioFitter>().aspectRatio = 2f;
			}
		}
		else
		{
			itemName = GameInventory.Get().GetItemLocalizeName(newInventoryItem.ID);
			sprite = GameInventory.Get().GetThumb(newInventoryItem.ID);
			preview.transform.Find("InventoryItem").GetComponentInChildren<AspectRatioFitter>().aspectRatio = 1f;
		}
		UIManager.Get().SetActiveButton(preview.GetComponent<Button>());
		// Added after any Set above, so the hash the preview ends up with carries this item.
		preview.GetComponent<ButtonAction>().Get().Add("Item", newInventoryItem);
		preview.transform.Find("InventoryItem").GetComponent<Image>().sprite = sprite;
		// itemName is passed through the localized-name lookup a second time before display.
		preview.transform.Find("Text").GetComponent<Text>().text = GameInventory.Get().GetItemLocalizeName(itemName);
		preview.transform.Find("Condition").GetComponent<Image>().fillAmount = newInventoryItem.Condition;
		preview.transform.Find("Color").GetComponent<Image>().color = newInventoryItem.GetItemColor();
		preview.transform.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(newInventoryItem.Condition);
		preview.transform.Find("ConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(newInventoryItem.Condition);
		string shopGroup = GameInventory.Get().GetItemProperty(newInventoryItem.ID).ShopGroup;
		preview.GetComponent<ButtonAction>().ShopGroup = shopGroup;
		preview.GetComponent<ButtonAction>().IsSingle = true;
		string empty = string.Empty;
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		CarEngineHelper carEngineHelper = null;
		int specialGroup = GameInventory.Get().GetItemProperty(newInventoryItem.ID).SpecialGroup;
		// Builds a name suffix from the item's extra parameters. Group 6, e.g. Width 205, Profile
		// 55, Size 16, gives " (205/55R16)"; group 7 gives the size with an inch mark plus an
		// optional ET value; group 15 gives the gear-ratio count, e.g. " (6)", taken from the item
		// or, failing that, from the catalog.
		if (specialGroup == 6)
		{
			empty = " (" + newInventoryItem.extraParameters.GetFromKey("Width") + "/" + newInventoryItem.extraParameters.GetFromKey("Profile") + "R" + newInventoryItem.extraParameters.GetFromKey("Size") + ")";
		}
		else if (specialGroup == 7)
		{
			empty = " (" + newInventoryItem.extraParameters.GetFromKey("Size") + "\")";
			if (newInventoryItem.extraParameters.ContainsKey("ET"))
			{
				string suffix = empty;
				empty = suffix + " " + Localization.Instance.Get("GUI_ShopET") + ":" + newInventoryItem.extraParameters.GetFromKey("ET");
			}
		}
		else if (specialGroup == 15)
		{
			if (newInventoryItem.extraParameters.ContainsKey("gearRatio"))
			{
				string suffix = empty;
				empty = suffix + " (" + ((float[])newInventoryItem.extraParameters.GetFromKey("gearRatio")).Length + ")";
			}
			else
			{
				string suffix = empty;
				empty = suffix + " (" + GameInventory.Get().GetGearboxesRatio(newInventoryItem.ID).Length + ")";
			}
		}
		// Group 11 builds the engine helper; the engine-window branch below dereferences it, so
		// items shown there must be in group 11.
		if (specialGroup == 11)
		{
			carEngineHelper = new CarEngineHelper(newInventoryItem.ID);
			empty3 = carEngineHelper.GetMaxPowerAsString();
			empty2 = carEngineHelper.GetMaxTorqueAsString();
		}
		// Appended after the name was set, so the suffix follows the displayed name.
		preview.transform.Find("Text").GetComponent<Text>().text += empty;
		UIManager.Get().Branding(preview, newInventoryItem.ID);
		int itemQuality = newInventoryItem.GetItemQuality();
		// The quality badge is hidden for groups 13 and 14 and whenever quality is 0.
		if (specialGroup != 13 && specialGroup != 14 && itemQuality != 0)
		{
			preview.transform.Find("QualityBG").GetComponent<Image>().color = Helper.QualityToColor(itemQuality);
			preview.transform.Find("QualityValue").GetComponent<Text>().text = Helper.QualityToText(itemQuality);
			preview.transform.Find("QualityBG").gameObject.SetActive(value: true);
			preview.transform.Find("QualityValue").gameObject.SetActive(value: true);
		}
		else
		{
			preview.transform.Find("QualityBG").gameObject.SetActive(value: false);
			preview.transform.Find("QualityValue").gameObject.SetActive(value: false);
		}
		// The engine window hides the condition and colour widgets and shows the power/torque
		// chart; the item window does the reverse. Any other window type leaves these widgets as
		// the previous render set them.
		if (text == "NewChooseEngineMenu")
		{
			preview.transform.Find("Condition").gameObject.SetActive(value: false);
			preview.transform.Find("ConditionBackground").gameObject.SetActive(value: false);
			preview.transform.Find("ConditionBG").gameObject.SetActive(value: false);
			preview.transform.Find("ConditionPercentage").gameObject.SetActive(value: false);
			preview.transform.Find("ConditionText").gameObject.SetActive(value: false);
			preview.transform.Find("ColorBG").gameObject.SetActive(value: false);
			preview.transform.Find("ColorText").gameObject.SetActive(value: false);
			preview.transform.Find("Color").gameObject.SetActive(value: false);
			base.transform.parent.Find("NewChooseItemsMenu/WindowTitle").GetComponent<TextLocalize>().SetText("GUI_SelectEngine");
			preview.transform.Find("EngineChartBG").gameObject.SetActive(value: true);
			preview.transform.Find("EngineChart").gameObject.SetActive(value: true);
			preview.transform.Find("EnginePowerBG").gameObject.SetActive(value: true);
			preview.transform.Find("TextFactoryPower").gameObject.SetActive(value: true);
			preview.transform.Find("ValueMaxPower").gameObject.SetActive(value: true);
			preview.transform.Find("ValueMaxTorque").gameObject.SetActive(value: true);
			preview.transform.Find("ValueMaxPower").GetComponent<Text>().text = empty3;
			preview.transform.Find("ValueMaxTorque").GetComponent<Text>().text = empty2;
			LineChart component = preview.transform.Find("EngineChart").GetComponent<LineChart>();
			carEngineHelper.DrawPowerTorqueChart(component, Color.red, Color.blue);
		}
		else if (text == "NewChooseItemsMenu")
		{
			preview.transform.Find("Condition").gameObject.SetActive(value: true);
			preview.transform.Find("ConditionBackground").gameObject.SetActive(value: true);
			preview.transform.Find("ConditionBG").gameObject.SetActive(value: true);
			preview.transform.Find("ConditionPercentage").gameObject.SetActive(value: true);
			preview.transform.Find("ConditionText").gameObject.SetActive(value: true);
			preview.transform.Find("ColorBG").gameObject.SetActive(value: true);
			preview.transform.Find("ColorText").gameObject.SetActive(value: true);
			preview.transform.Find("Color").gameObject.SetActive(value: true);
			base.transform.parent.Find("NewChooseItemsMenu/WindowTitle").GetComponent<TextLocalize>().SetText("GUI_SelectPart");
			preview.transform.Find("EngineChartBG").gameObject.SetActive(value: false);
			preview.transform.Find("EngineChart").gameObject.SetActive(value: false);
			preview.transform.Find("EnginePowerBG").gameObject.SetActive(value: false);
			preview.transform.Find("TextFactoryPower").gameObject.SetActive(value: false);
			preview.transform.Find("ValueMaxPower").gameObject.SetActive(value: false);
			preview.transform.Find("ValueMaxTorque").gameObject.SetActive(value: false);
		}
		preview.SetActive(value: true);
	}

	/// <summary>
	/// Renders one group into the preview; sender and focusOnIndex are updated even when the
	/// create-group check below returns early, before any scrolling or index publishing.
	/// </summary>
	public void UpdateForGroup(int index)
	{
		focusOnIndex = index;
		sender = base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetChild(index).gameObject;
		NewHash hash = sender.GetComponent<ButtonAction>().Get();
		string text = hash.GetFromKey("WindowType") as string;
		string path = (string)hash.GetFromKey("PathToPreview");
		Transform content = base.transform.Find("SmallItems/Scroll View/Viewport/Content");
		if (sender.GetComponent<ButtonAction>().Get().GetFromKey("Path").Equals("CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content"))
		{
			return;
		}
		UIManager.Get().SmallItemsPrevIndex = index;
		if (index > UIManager.Get().SmallItemsRightBorderIndex)
		{
			UIManager.Get().SmallItemsSliderValue -= 113.44f;
			LeanTween.cancel(content.gameObject);
			LeanTween.value(content.gameObject, content.GetComponent<RectTransform>().anchoredPosition.x, UIManager.Get().SmallItemsSliderValue, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnUpdate(delegate(float val)
			{
				base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>().anchoredPosition.SetX(val);
			});
			UIManager.Get().SmallItemsRightBorderIndex++;
			UIManager.Get().SmallItemsLeftBorderIndex++;
		}
		else if (index < UIManager.Get().SmallItemsLeftBorderIndex)
		{
			UIManager.Get().SmallItemsSliderValue += 113.44f;
			LeanTween.cancel(content.gameObject);
			LeanTween.value(content.gameObject, content.GetComponent<RectTransform>().anchoredPosition.x, UIManager.Get().SmallItemsSliderValue, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnUpdate(delegate(float val)
			{
				base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>().anchoredPosition = base.transform.Find("SmallItems/Scroll View/Viewport/Content").GetComponent<RectTransform>().anchoredPosition.SetX(val);
			});
			UIManager.Get().SmallItemsRightBorderIndex--;
			UIManager.Get().SmallItemsLeftBorderIndex--;
		}
		int index2 = 0;
		// Child 1 of the preview container is used for groups in the create-group and item
		// windows; child 0 otherwise.
		if (((text == "CreateGroupMenu") || (text == "NewChooseItemsMenu")) && (hash.GetFromKey("ItemType") as string == "Group"))
		{
			index2 = 1;
		}
		preview = base.transform.parent.Find(path).GetChild(index2).gameObject;
		NewGroupItem newGroupItem = hash.GetFromKey("Item") as NewGroupItem;
		preview.transform.Find("Text").GetComponent<Text>().text = Localization.Instance.Get("!" + newGroupItem.GroupName);
		string groupCondition = Helper.GetGroupCondition(newGroupItem);
		string type = "SelectGroup";
		if (path == "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content")
		{
			type = "None";
		}
		// A "?" condition gives an empty bar and "?"; otherwise the average condition drives fill,
		// colour and a rounded percent, e.g. 0.734 becomes "73%".
		if (groupCondition != "?")
		{
			preview.transform.Find("Condition").GetComponent<Image>().fillAmount = Helper.GetAvargeGroupCondition(newGroupItem);
			preview.transform.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(Helper.GetAvargeGroupCondition(newGroupItem));
			preview.transform.Find("ConditionPercentage").GetComponent<Text>().text = Math.Round(Helper.GetAvargeGroupCondition(newGroupItem) * 100f).ToString() + "%";
		}
		else
		{
			preview.transform.Find("Condition").GetComponent<Image>().fillAmount = 0f;
			preview.transform.Find("ConditionPercentage").GetComponent<Text>().text = "?";
		}
		preview.GetComponent<ButtonAction>().ShopGroup = "Group";
		preview.GetComponent<ButtonAction>().IsSingle = false;
		// Only four thumbnail slots, Item1 to Item4, exist; further members get no thumbnail and
		// unused slots are hidden.
		for (int i = 0; i < 4; i++)
		{
			if (newGroupItem.ItemList.Count > i)
			{
				preview.transform.Find("Item" + (i + 1)).gameObject.SetActive(value: true);
				preview.transform.Find("Item" + (i + 1)).GetComponent<Image>().sprite = GameInventory.Get().GetThumb(newGroupItem.ItemList[i].ID);
			}
			else
			{
				preview.transform.Find("Item" + (i + 1)).gameObject.SetActive(value: false);
			}
		}
		string empty = string.Empty;
		// The tyre-size suffix is taken from the second member and only when the group has more
		// than one member.
		if (newGroupItem.ItemList != null && newGroupItem.ItemList.Count > 1)
		{
			NewInventoryItem newInventoryItem = newGroupItem.ItemList[1];
			if (newGroupItem.ItemList.Count > 1 && GameInventory.Get().GetItemProperty(newInventoryItem.ID).SpecialGroup == 6)
			{
				empty = " (" + newInventoryItem.extraParameters.GetFromKey("Width") + "/" + newInventoryItem.extraParameters.GetFromKey("Profile") + "R" + newInventoryItem.extraParameters.GetFromKey("Size") + ")";
			}
		}
		preview.transform.Find("Text").GetComponent<Text>().text += empty;
		Transform transform = preview.transform.Find("ItemListScrolledView/ScrollRect/Content");
		// Old rows are cleared through UIManager's coroutine, then one PartBar row is created per
		// member.
		StartCoroutine(UIManager.Get().cleanElement(transform));
		UnityEngine.Object original = Resources.Load("UI/PartBar");
		for (int i = 0; i < newGroupItem.ItemList.Count; i++)
		{
			GameObject gameObject = Instantiate(original, transform) as GameObject;
			gameObject.transform.Find("PartName").GetComponent<Text>().text = GameInventory.Get().GetItemLocalizeName(newGroupItem.ItemList[i].ID);
			Image component = gameObject.transform.Find("ConditionBar/ImageCondition").GetComponent<Image>();
			float condition = newGroupItem.ItemList[i].Condition;
			gameObject.transform.Find("PartName").GetComponent<Text>().color = Color.white;
			gameObject.transform.Find("ConditionBar").gameObject.SetActive(value: true);
			// Unexamined parts show "?" with a full grey bar instead of their real condition.
			if (newGroupItem.ItemList[i].IsExamined)
			{
				gameObject.transform.Find("ConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(condition);
				component.fillAmount = condition;
				component.color = Helper.ConditionToColor(condition);
			}
			else
			{
				gameObject.transform.Find("ConditionBar/ValueConditionPercentage").GetComponent<Text>().text = "?";
				component.fillAmount = 1f;
				component.color = Color.gray;
			}
		}
		// Stored on UIManager as well as on the preview; the type is "None" in the create-group
		// window and "SelectGroup" elsewhere, and an EngineCraneMount flag is copied over when
		// present.
		UIManager.Get().HashFromItemPreview = new NewHash("WindowType", "NewChooseItemsMenu", "Type", type, "Item", hash.GetFromKey("Item") as NewGroupItem, "UId", newGroupItem.UId, "Instantiate", hash.GetFromKey("Instantiate"), "ItemType", "Group", "Path", path, "Price", 0);
		if (hash.ContainsKey("EngineCraneMount"))
		{
			UIManager.Get().HashFromItemPreview.Add("EngineCraneMount", true);
		}
		preview.GetComponent<ButtonAction>().Set(UIManager.Get().HashFromItemPreview);
		// For separate and balance windows the action is replaced with one that opens an Ask
		// window carrying the group, whose confirmation calls SubmitInChooseMenu. Update already
		// pauses while that window is open.
		if ((hash.GetFromKey("WindowType") as string) == "SeparateGroupMenu" || (hash.GetFromKey("WindowType") as string) == "BalanceMenu")
		{
			Action item = delegate
			{
				Action action = delegate
				{
					UIManager.Get().SubmitInChooseMenu();
				};
				NewHash data = new NewHash("WindowType", hash.GetFromKey("WindowType"), "Type", "RunAction", "Action", action, "Item", hash.GetFromKey("Item") as NewGroupItem);
				UIManager.Get().ShowAskWindow(data);
			};
			NewHash data2 = new NewHash("WindowType", "CarInfo", "Type", "RunAction", "Action", item);
			preview.GetComponent<ButtonAction>().Set(data2);
		}
		UIManager.Get().SetActiveButton(preview.GetComponent<Button>());
		preview.SetActive(value: true);
	}
}

/*
 * Hides, clears and checks the windows under this UIManager, keeps the repair table's condition
 * display in step after a repair, and hands out pooled description elements. Windows are found by
 * child path under this transform or under its parent canvas. Hide picks a close routine by window
 * name; most routines call the window's own Hide component or fade its CanvasGroup with LeanTween,
 * clear its UIWindows flag through SetWindowActive and restore the previous GameMode. IsActive
 * reads that flag when the name parses as UIWindows and GameObject activity otherwise, and
 * CheckIsActiveWindow combines several IsActive checks so Hide can tell whether the blocker must
 * stay up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// Repairs the item on the repair table, then writes the returned condition to two places: the
    /// repair table's item card and the matching cell in the small-items list.
    /// </summary>
    public void SubmitInRepairTableMenu()
    {
        // The result drives Image.fillAmount, which Unity clamps to 0..1, so the same value serves
        // as bar length, colour key and percentage text.
        float conditionRepair = GameScript.Get().RepairItemOnRepairTable();

        Transform repairTable = transform.Find("RepairTableMenu/NewInventoryItem");
        repairTable.transform.Find("Condition").GetComponent<Image>().fillAmount = conditionRepair;
        repairTable.transform.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(conditionRepair);
        repairTable.transform.Find("ConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(conditionRepair);

        // Only the list-cell update is guarded; the repair table card above is already written, so
        // a failure here leaves the two displays out of step and only logs the message.
        try
        {
            // SmallItemsPrevIndex must be a valid child index of the list content;
            // Transform.GetChild throws on a bad index, which lands in the catch below.
            repairTable = transform.Find("ItemsToChoose/SmallItems/Scroll View/Viewport/Content").GetChild(SmallItemsPrevIndex);
            repairTable.transform.Find("Condition").GetComponent<Image>().fillAmount = conditionRepair;
            repairTable.transform.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(conditionRepair);
            repairTable.transform.Find("ConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(conditionRepair);
            UpdateExsistingItem(SelctedItem, "CanvasInventory/Inventory/Content/ScrollRect/Content");

            // Mathf.Approximately allows a tiny tolerance, so 0.99999 counts as fully repaired. At
            // that value or below 0.15 the down menu is rebuilt by coroutine; for a value such as
            // 0.6 only the cells updated in place change.
            if (Mathf.Approximately(conditionRepair, 1) || conditionRepair < 0.15f)
                StartCoroutine(CreateDownMenuFromItems("RepairTableMenu", null, true));
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Prepare must run before Show so the gearbox menu opens with the given handle's data.
    /// </summary>
    public void ShowMenuBuyGearbox(GearboxHandle gearboxHandle)
    {
        transform.Find("TuneMenu").
            GetComponent<GearboxesMenu>().
            Prepare(gearboxHandle);
        transform.Find("TuneMenu").
            GetComponent<GearboxesMenu>().
            Show();
    }

    /// <summary>
    /// The hash must hold an "Index" entry that Convert.ToInt32 accepts; a non-numeric string
    /// throws FormatException, while a null value becomes 0.
    /// </summary>
    public void SetShowPreviewItem(NewHash hash, GameObject sender)
    {
        transform.Find("ItemsToChoose").
            GetComponent<ItemsToChoose>().
            UpdateForItem(Convert.ToInt32(hash.GetFromKey("Index")));
    }

    /// <summary>
    /// Same index lookup as SetShowPreviewItem, but ItemsToChoose updates for a group instead of a
    /// single item.
    /// </summary>
    public void SetShowPreviewGroup(NewHash hash, GameObject sender)
    {
        transform.Find("ItemsToChoose").
            GetComponent<ItemsToChoose>().
            UpdateForGroup(Convert.ToInt32(hash.GetFromKey("Index")));
    }

    /// <summary>
    /// Destroys every child of the transform at the path, looking under this transform first and
    /// then under the parent. The coroutine has no yield before its work, so all of it runs inside
    /// the StartCoroutine call.
    /// </summary>
    public IEnumerator cleanElement(string path)
    {
        Transform d = transform.Find(path);

        if (d == null)
            d = transform.parent.Find(path);

        // If the path exists under neither transform, nothing is cleared.
        if (d == null)
            yield break;

        foreach (Transform t in d)
        {
            // Object.Destroy is deferred to the end of the frame, so the children still exist and
            // are still counted at this point.
            if (t != null)
                GameObject.Destroy(t.gameObject);
        }

        // Unparenting the children right away makes childCount 0 at once, so code that refills
        // this container in the same frame does not see the doomed children.
        d.DetachChildren();

        yield break;
    }

    /// <summary>
    /// Unlike the path overload, this one does not detach, so the destroyed children keep counting
    /// under t until the frame ends.
    /// </summary>
    public IEnumerator cleanElement(Transform t)
    {
        foreach (Transform ch in t)
        {
            if (ch != null)
                GameObject.Destroy(ch.gameObject);
        }

        yield break;
    }


    /// <summary>
    /// Closes the window named windowName. interactableIndex works as a flag: each named case that
    /// completes sets it to -1, so the shared tail only plays the sound and re-enables the pie
    /// menu. The default case leaves it at 0, and so do cases that break early on a missing window;
    /// those fall through to restoring the previous GameMode and deactivating a child with that
    /// name, if one exists. soundClose starts true, so early breaks still play the close sound.
    /// </summary>
    public void Hide(string windowName)
    {
        int interactableIndex = 0;
        bool soundClose = true;
        switch (windowName)
        {
            case "GroupPreview":
                // Assumes a spawned "GroupPreview(Clone)" child exists under GroupPreview; the
                // container itself is only deactivated, not destroyed.
                GameObject.Destroy(transform.Find("GroupPreview/GroupPreview(Clone)").gameObject);
                transform.Find("GroupPreview").gameObject.SetActive(false);
                SetWindowActive(UIWindows.GroupPreview, false);
                soundClose = true;
                interactableIndex = -1;
            break;
            case "Shop":
                // With the DisableUI difficulty setting active, the stats UI is turned off again
                // as the shop closes.
                if (Singleton<DifficultyManager>.Instance.IsSettingActive("DisableUI")) SetStatsUIActive(false);
                GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
                transform.Find("MenuBuyOptions").GetComponent<AskWindowBehaviour>().CloseWindow();
                // On console, the home page button grid loses its selection and is disabled so pad
                // input stops going to the hidden shop.
                if (GameSettings.ConsoleMode)
                {
                    Transform transf = Shop.Find("HomePage/Buttons");
                    UIGridManager uIGrid = null;

                    if (transf != null)
                        uIGrid = transf.GetComponent<UIGridManager>();

                    if (uIGrid != null)
                    {
                        uIGrid.DeselectCurrent();
                        uIGrid.SetEnabled(false);
                    }
                }

                // The shop is made invisible and unclickable on both the canvas raycaster and its
                // CanvasGroup before the object is deactivated.
                Shop.parent.GetComponent<GraphicRaycaster>().enabled = false;
                Shop.GetComponent<CanvasGroup>().alpha = 0;
                Shop.GetComponent<CanvasGroup>().interactable = false;
                Shop.GetComponent<CanvasGroup>().blocksRaycasts = false;
                Shop.gameObject.SetActive(false);
                SaveLastShop();

                // Shop is already inactive here, so this loop closes only sibling shop panels that
                // are still open.
                foreach (Transform tr in Shop.parent)
                {
                    if (tr.gameObject.activeSelf)
                        CloseShop(tr.name);
                }
                SetWindowActive(UIWindows.Shop, false);
                soundClose = true;
                interactableIndex = -1;
                break;
            case "CarLocationAskWindow":
                var obj = transform.Find("CarLocationAskWindow");
                if (obj == null) break;
                obj.GetComponent<CarLocationAskWindow>().Hide();
                obj = null;
                soundClose = true;
                interactableIndex = -1;
                break;
            case "CarSelectAskWindow":
                // The blocker is dropped before the window lookup, so it is removed even when
                // CarSelectAskWindow does not exist.
                DisableBlocker();
                obj = transform.Find("CarSelectAskWindow");
                if (obj == null) break;
                obj.GetComponent<CarSelectAskWindow>().Hide();
                obj = null;
                soundClose = true;
                interactableIndex = -1;
            break;
            case "DifficultyMenu":
                obj = transform.Find("DifficultyMenu");
                if (obj == null) break;
                obj.GetComponent<DifficultyMenu>().Hide();
                obj.gameObject.SetActive(false);
                obj = null;
                soundClose = true;
                interactableIndex = -1;
            break;
            case "SortingMenu":
                obj = transform.Find("SortingMenu");
                if (obj == null) break;
                obj.GetComponent<SortingMenu>().Hide();
                obj.gameObject.SetActive(false);
                obj = null;
                soundClose = true;
                interactableIndex = -1;
            break;
            case "ShowroomCarVersion":
                obj = transform.Find("ShowroomCarVersion");
                if (obj == null) break;
                obj.GetComponent<ShowroomCarVersion>().Hide();
                obj.gameObject.SetActive(false);
                obj = null;
                soundClose = true;
                interactableIndex = -1;
            break;
            case "WarehouseChangeWindow":
                obj = transform.Find("WarehouseChangeWindow");
                if (obj == null) break;
                obj.GetComponent<WarehouseChangeWindow>().Hide();
                obj.gameObject.SetActive(false);
                obj = null;
                soundClose = true;
                interactableIndex = -1;
            break;
            case "Map":
                if (transform.parent != null)
                    transform.parent.Find("CanvasMap").GetComponent<MenuMap>().Hide();
                soundClose = true;
                interactableIndex = -1;
                break;
            case "MenuDyno":
                if (transform.parent != null)
                    transform.parent.Find("CanvasDyno").GetComponent<MenuDyno>().Hide();
                soundClose = true;
                interactableIndex = -1;
                break;
            case "TakenItemsSummary":
                obj = transform.Find("TakenItemsSummary");
                if (obj == null) break;
                obj.GetComponent<TakenItemsSummary>().Hide();
                obj = null;
                // The blocker stays while any window checked by CheckIsActiveWindow is still open,
                // so closing this window over Inventory or Shop keeps input blocked.
                if(!CheckIsActiveWindow())
                    DisableBlocker();
                soundClose = true;
                interactableIndex = -1;
                break;
            case "ExamineReport":
                obj = transform.Find("ExamineReport");
                if (obj == null) break;
                obj.GetComponent<ExamineReport>().Hide();
                obj = null;
                if(!CheckIsActiveWindow())
                    DisableBlocker();
                soundClose = true;
                interactableIndex = -1;
                break;
            case "PauseQuitMenu":
                obj = transform.Find("PauseQuitMenu");
                if (obj == null) break;
                obj.GetComponent<PauseQuitMenu>().Hide();
                obj = null;
                if(!CheckIsActiveWindow())
                    DisableBlocker();
                soundClose = true;
                interactableIndex = -1;
                break;
            case "PartInspector":
                obj = transform.Find("PartInspector");
                if (obj == null) break;
                obj.GetComponent<PartInspector>().Hide();
                obj = null;
                soundClose = true;
                interactableIndex = -1;
                break;
            case "TutorialWindow":
                obj = transform.Find("TutorialWindow");
                if (obj == null) break;
                obj.GetComponent<TutorialWindow>().Hide();
                obj = null;
                if(!CheckIsActiveWindow())
                    DisableBlocker();
                soundClose = true;
                interactableIndex = -1;
                break;
            case "CaseOpening":
                obj = transform.Find("CaseOpening");
                if (obj != null) { obj.GetComponent<CaseOpening>().Hide(); obj = null; }
                // Closing the case opening always reopens the Inventory, even when the CaseOpening
                // window is missing; the close sound is skipped.
                Get().Show("Inventory");
                soundClose = false;
                interactableIndex = -1;
            break;
            case "UpgradesMenu":
                obj = transform.Find("UpgradesMenu");
                if (obj != null) { transform.Find("UpgradesMenu").GetComponent<UpgradesMenu>().Hide(); obj = null; }
                if (!CheckIsActiveWindow())
                    DisableBlocker();
                soundClose = true;
                interactableIndex = -1;
            break;
            case "Ask":
                // Cancelling through the first child's AskWindowBehaviour runs the ask window's
                // own cancel path, not just a visual hide.
                DisableBlocker();
                if (transform.Find(windowName) != null &&
                    transform.Find(windowName).GetChild(0))
                {
                    transform.Find(windowName).GetChild(0).GetComponent<AskWindowBehaviour>().ButtonCancel();
                }
                soundClose = true;
                interactableIndex = -1;
                break;
            case "CarInfo":
                obj = transform.Find("CarInfo");
                // Input is cut at once, while the fade to alpha 0 takes 0.2 s; the engine text
                // scroller is switched off only when the fade completes.
                obj.GetComponent<CanvasGroup>().interactable = false;
                obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
                obj.GetComponent<CarInfoWindow>().enabled = false;
                // Cancelling earlier tweens on the object keeps a running fade-in from overriding
                // this fade-out.
                LeanTween.cancel(obj.gameObject);
                LeanTween.alphaCanvas(obj.GetComponent<CanvasGroup>(), 0, 0.2f).
                    setEase(LeanTweenType.easeOutQuad).
                    setOnComplete(() => 
                    {
                        transform.Find("CarInfo/EngineInfo/Scroll View").GetComponent<TextScroller>().enabled = false;
                    });
                // The CarValueContainer case returns before the shared tail, so this nested call
                // adds no second close sound.
                Hide("CarValueContainer");
                // When the location ask window is still open, the game mode is left unchanged.
                if(!IsActive("CarLocationAskWindow"))
                    GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
                SetWindowActive(UIWindows.CarInfo, false);
                soundClose = true;
                interactableIndex = -1;
                break;
            case "CarValueContainer":
                obj = transform.Find("CarValueContainer");
                if (obj != null) obj.gameObject.SetActive(false);
                SetWindowActive(UIWindows.CarValueContainer, false);
                obj = null;
                GameScript.Get().CanOpenPieMenu = true;
                // Returns before the shared tail: no close sound and no extra mode change, but the
                // pie menu is re-enabled first.
                return;
            case "Inventory":
                // While CaseOpening is open the game mode is left alone, since that window still
                // holds the UI.
                if (!IsActive("CaseOpening"))
                    GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
                isOpenInventory = false;
                Transform inventory =
                    transform.parent.Find("CanvasInventory/Inventory");
                // A missing inventory canvas returns before the tail, after mode and
                // isOpenInventory have already been reset, so no sound plays and CanOpenPieMenu is
                // not set here.
                if (inventory == null) return;
                inventory.gameObject.GetComponent<MenuInventory>().enabled = false;
                if (GameSettings.ConsoleMode)
                {
                    inventory.Find("Content/ScrollRect").GetComponent<ScrollToSelectedNew>().enabled = false;
                    if (inventoryGridManager != null)
                        inventoryGridManager.SetEnabled(false);
                }

                LeanTween.cancel(inventory.gameObject);
                // The inventory GameObject stays active; after the 0.5 s fade it is hidden by
                // alpha and cut off from raycasts and interaction.
                LeanTween.alphaCanvas(
                    inventory.GetComponent<CanvasGroup>(), 0, 0.5f).setEase(LeanTweenType.easeInQuad)
                    .setOnComplete(() =>
                    {
                        inventory.GetComponent<CanvasRenderer>().SetAlpha(0);
                        inventory.GetComponent<CanvasGroup>().interactable = false;
                        inventory.GetComponent<CanvasGroup>().blocksRaycasts = false;
                        inventory.parent.GetComponent<GraphicRaycaster>().enabled = false;
                    });
                SetWindowActive(UIWindows.Inventory, false);
                soundClose = true;
                interactableIndex = -1;
                break;
            case "NewChooseItemsMenu":
                interactableIndex = -1;
                Transform chooseitems = transform.Find(windowName);
                LeanTween.cancel(chooseitems.gameObject);
                chooseitems.GetComponent<CanvasGroup>().blocksRaycasts = false;
                chooseitems.GetComponent<CanvasGroup>().interactable = false;
                LeanTween.alphaCanvas(
                    chooseitems.GetComponent<CanvasGroup>(), 0, 0.3f).
                    setEase(LeanTweenType.easeOutQuad);

                soundClose = false;
                // The nested ItemsToChoose close is silent and this case also sets soundClose
                // false, so closing this menu makes no sound.
                Hide("ItemsToChoose");
                // The previous mode is restored only when no Info or Ask dialog remains open and
                // the previous mode is not UI; otherwise the current mode stays.
                if (!IsActive("Info") && !IsActive("Ask") && GameMode.Get().GetPreviousMode() != gameMode.UI)
                    GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
                SetWindowActive(UIWindows.NewChooseItemsMenu, false);
                break;
            case "TuneMenu":
                obj = transform.Find("TuneMenu");
                if (obj == null) break;
                obj.GetComponent<GearboxesMenu>().Hide();
                soundClose = true;
                interactableIndex = -1;
            break;
            case "CreateGroupMenu":
                Transform CreateGroupMenu = transform.Find(windowName);
                SetWindowActive(UIWindows.CreateGroupMenu, false);
                CreateGroupMenu.GetComponent<CanvasGroup>().interactable = false;
                CreateGroupMenu.GetComponent<CanvasGroup>().blocksRaycasts = false;

                LeanTween.alphaCanvas(
                    CreateGroupMenu.GetComponent<CanvasGroup>(), 0, 0.5f).
                    setEase(LeanTweenType.easeOutQuad).
                    setOnComplete((x) =>
                    {
                        CreateGroupMenu.gameObject.SetActive(false);
                    });

                // Items picked for a new group go back into the inventory when the menu closes
                // without a group being made, and the list is replaced so they cannot be added
                // twice.
                if (SelectedItemsToCreateGroup != null)
                {
                    for (int i = 0; i < SelectedItemsToCreateGroup.Count; i++)
                    {
                        Inventory.Get().Add(SelectedItemsToCreateGroup[i]);
                    }

                    SelectedItemsToCreateGroup = new List<NewInventoryItem>();
                }

                soundClose = false;
                Hide("ItemsToChoose");
                if (!IsActive("Info") && !IsActive("Ask") && GameMode.Get().GetPreviousMode() != gameMode.UI)
                    GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
                interactableIndex = -1;
                break;
            case "Warehouse":
                Transform Warehouse = transform.parent.Find("CanvasWarehouse");
                interactableIndex = -1;
                soundClose = true;
                // The warehouse sort type resets to 0, so the next opening starts from the default
                // sort.
                WarehouseCurrentSortType = 0;
                if (GameSettings.ConsoleMode)
                {
                    transform.parent.Find("CanvasWarehouse/Warehouse/ContentInventory").GetComponent<UIGridManager>().DeselectCurrent();
                    transform.parent.Find("CanvasWarehouse/Warehouse/ContentInventory").GetComponent<UIGridManager>().SetEnabled(false);
                    transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse").GetComponent<UIGridManager>().DeselectCurrent();
                    transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse").GetComponent<UIGridManager>().SetEnabled(false);
                }
                // The canvas is deactivated and the Warehouse flag cleared only when the 0.2 s
                // fade finishes, so for that time the flag still reads as open.
                LeanTween.cancel(Warehouse.gameObject);
                LeanTween.alphaCanvas(
                    Warehouse.GetChild(0).GetComponent<CanvasGroup>(), 0, 0.2f).
                    setEase(LeanTweenType.easeOutQuad).
                    setOnComplete(() =>
                    {
                        Warehouse.GetChild(0).GetComponent<CanvasGroup>().interactable = false;
                        Warehouse.GetChild(0).GetComponent<CanvasGroup>().blocksRaycasts = false;
                        Warehouse.gameObject.SetActive(false);
                        SetWindowActive(UIWindows.Warehouse, false);
                    });
                break;
            case "RepairTableMenu":
                // Re-applies the saved inventory sort type after the repair table closes.
                Get().ChangeSortTypeInInventory((int)sortTypeInventory);
                DisableBlocker();
                Hide("ItemsToChoose");
                transform.Find("RepairTableMenu").GetComponent<RepairTable>().Hide();

                // The part preview camera stops rendering only if one exists.
                if (CameraPartPreview.Get())
                {
                    CameraPartPreview.Get().StopRender();
                }

                soundClose = true;
                interactableIndex = -1;
            break;
            case "PathTest":
                obj = transform.Find("PathTest");
                if (obj == null) break;
                obj.GetComponent<PathTest>().Hide();
                soundClose = true;
                interactableIndex = -1;
            break;
            case "ParkingMenu":
                obj = transform.Find("ParkingMenu");
                if (obj == null) break;
                obj.GetComponent<ParkingMenu>().Hide();
                soundClose = true;
                interactableIndex = -1;
            break;
            case "ShowroomSelectCar":
                // With no ShowroomSelectCar window, or with a CarLoader that has no root, the
                // method returns early with the pie menu re-enabled and nothing faded.
                if(transform.Find("ShowroomSelectCar") == null)
                {
                    GameScript.Get().CanOpenPieMenu = true;
                    return;
                }

                CarLoader lg = FindObjectOfType<CarLoader>();
                if (lg != null)
                {
                    if (lg.GetRoot() == null)
                    {
                        GameScript.Get().CanOpenPieMenu = true;
                        return;
                    }
                }

                transform.Find(windowName).GetComponent<CanvasGroup>().blocksRaycasts = false;
                LeanTween.alphaCanvas(
                    transform.Find(windowName).GetComponent<CanvasGroup>(), 0, 0.1f).
                    setEase(LeanTweenType.easeOutQuad);

                // Showroom dropdown controls become usable again once the car picker closes.
                if (transform.Find("ShowroomPanel/Buttons/Dropdown") != null)
                {
                    transform.Find("ShowroomPanel/Buttons/Dropdown").GetComponent<Dropdown>().interactable = true;
                    transform.Find("ShowroomPanel/Buttons/Dropdown").GetComponent<ButtonAction>().interactable = true;
                }

                if(GameSettings.ConsoleMode)
                {
                    UIListManager uListManager = transform.Find("ShowroomPanel/Buttons").GetComponent<UIListManager>();
                    Transform SelectCarContent =
                        transform.Find("ShowroomSelectCar/Content/ScrollRect/Content");
                    UIGridManager manager;
                    // The grid manager is added on first use, so the select-car content always has
                    // one to disable.
                    if (SelectCarContent.gameObject.GetComponent<UIGridManager>() == null)
                    {
                        manager = SelectCarContent.gameObject.AddComponent<UIGridManager>();
                    }
                    else
                    {
                        manager = SelectCarContent.gameObject.GetComponent<UIGridManager>();
                    }
                    manager.SetEnabled(false);
                    // On console, control goes back to the showroom button list, which is selected
                    // and enabled.
                    if(uListManager)
                    {
                        uListManager.enabled = true;
                        uListManager.SelectCurrent();
                        uListManager.SetEnabled(true);
                    }
                }
                SetWindowActive(UIWindows.ShowroomSelectCar, false);
                soundClose = true;
                interactableIndex = -1;
                break;
            case "CarPaintMenu":
                var tmp = transform.Find(windowName);
                if (tmp != null)
                {
                    tmp.gameObject.SetActive(false);
                    transform.Find(windowName + @"/Content").GetComponent<UIListManager>().SetEnabled(false);
                }
                SetWindowActive(UIWindows.CarPaintMenu, false);
                soundClose = true;
                interactableIndex = -1;
                break;
            case "MenuOrders":
                // On console, the 3D cursor is shown again as the orders menu closes.
                if(GameSettings.ConsoleMode)
                    Cursor3D.Get().ShowCursor(true);

                Transform MenuOrders = transform.Find(windowName);
                MenuOrders.GetComponent<MenuOrders>().enabled = false;
                LeanTween.cancel(MenuOrders.gameObject);
                MenuOrders.GetComponent<CanvasGroup>().blocksRaycasts = false;
                MenuOrders.GetComponent<CanvasGroup>().interactable = false;

                LeanTween.alphaCanvas(
                    MenuOrders.GetComponent<CanvasGroup>(), 0, 0.5f).
                    setEase(LeanTweenType.easeOutQuad);
                DisableBlocker();
                GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
                SetWindowActive(UIWindows.MenuOrders, false);
                soundClose = true;
                interactableIndex = -1;
                break;
            case "RadioStations":
                var _radio = transform.Find(windowName);
                if(_radio != null)
                {
                    _radio.gameObject.GetComponent<RadioMenu>().Hide();
                }
                GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
                soundClose = true;
                interactableIndex = -1;
            break;
            case "GarageLookMenu":
                var _gar = transform.Find(windowName);
                if(_gar != null)
                {
                    // GarageLookMenu.Hide is a coroutine, so it is run through StartCoroutine
                    // here; Hide returns before it finishes.
                    StartCoroutine(_gar.GetComponent<GarageLookMenu>().Hide());
                }
                soundClose = true;
                interactableIndex = -1;
            break;
            case "ItemsToChoose":
                transform.Find(windowName).GetComponent<ItemsToChoose>().Hide();
                soundClose = false;
                interactableIndex = -1;
            break;
            case "ItemsExchange":
                transform.Find(windowName).GetComponent<ItemsExchangeMenu>().Hide();
                soundClose = true;
                interactableIndex = -1;
            break;
            default:
            break;
        }

        // Shared tail, reached by every case that breaks instead of returning.
        if(soundClose)
            SoundManager.Get().PlaySFX("MenuClose");
        
        GameScript.Get().CanOpenPieMenu = true;

        // Every named case that completes returns here; only the default case and early breaks on
        // a missing window go past.
        if (interactableIndex == -1)
            return;

        GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());

        if (transform.Find(windowName) != null)
            transform.Find(windowName).gameObject.SetActive(false);
    }

    /// <summary>
    /// Reports whether a window is open, by name. Names not in the exempt list must exist as a
    /// direct child path, or the result is false at once.
    /// </summary>
    public bool IsActive(string windowName)
    {
        if (windowName != "Shop" &&
            windowName != "PieMenu" &&
            windowName != "Inventory" &&
            windowName != "Warehouse" &&
            windowName != "Map" &&
            windowName != "MenuDyno" &&
            windowName != "PauseQuitMenu" &&
            transform.Find(windowName) == null)
        {
            return false;
        }

        try
        {
            // Names that are members of UIWindows are answered from the window flag kept by
            // SetWindowActive; other names make Enum.Parse throw ArgumentException, and the catch
            // handles them by name.
            UIWindows uiwindow = (UIWindows)Enum.Parse(typeof(UIWindows), windowName);
            return IsWindowActive(uiwindow);
        }
        catch(Exception)
        {
            if (windowName == "ShopList")
            {
                // ShopList still counts as active while a LeanTween runs on it, so a closing fade
                // is reported as open.
                if (transform.Find(windowName).gameObject.activeSelf ||
                    LeanTween.isTweening(transform.Find(windowName).gameObject))
                    return true;

                return false;
            }

            else if(windowName == "Info" || windowName == "Ask")
            {
                Transform window = transform.Find(windowName);
                // Info and Ask hold their dialog as the first child; an empty container means no
                // dialog is shown.
                if (window.childCount == 0)
                    return false;

                return window.GetChild(0).gameObject.activeSelf;
            }

            else if(windowName == "PieMenu")
            {
                if(transform.parent != null && transform.parent.Find("CanvasPieMenu") != null)
                {
                    // PieMenu lives on a sibling canvas, so its state is read from
                    // PieMenuController rather than from this transform.
                    return transform.parent.Find("CanvasPieMenu/PieMenu").GetComponent<PieMenuController>().IsEnabledPieMenu;
                }

                return false;
            }

            else if (windowName == "ErrorInfoWindow")
            {
                return transform.Find(windowName) != null ? transform.Find(windowName).gameObject.activeSelf : false;
            }

            // All other non-enum names fall back to the child's activeSelf, with false when the
            // child is missing.
            if (transform.Find(windowName) == null) return false;
            return transform.Find(windowName).gameObject.activeSelf;
        }
    }
    
    /// <summary>
    /// Returns true when the named child has at least one child of its own.
    /// </summary>
    public bool IsWindow(string windowName)
    {
        if (transform.Find(windowName).transform.childCount > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when any of these windows, or an active CanvasWarehouse on the parent canvas,
    /// is still open; Hide uses this to decide whether the blocker may be removed.
    /// </summary>
    public bool CheckIsActiveWindow()
    {
        if (IsActive("CarInfo") ||
            IsActive("CarLocationAskWindow") ||
            IsActive("ParkingMenu") ||
            IsActive("Inventory") ||
            IsActive("MenuBuyOptions") ||
            IsActive("Shop"))
                return true;

        if (transform.parent != null && transform.parent.Find("CanvasWarehouse") != null && transform.parent.Find("CanvasWarehouse").gameObject.activeSelf)
            return true;

        return false;
    }

    /// <summary>
    /// Returns an active description element from a pool of reusable instances. Text uses the
    /// ActionDescription pool; every other DescriptionType uses the Icon pool.
    /// </summary>
    public GameObject GetFromDescriptionPool(DescriptionType dt)
    {
        GameObject go = null;

        if(dt == DescriptionType.Text)
        {
            if (descriptionTextPool == null)
                descriptionTextPool = new List<GameObject>();

            // An inactive instance counts as free, so callers return an element to the pool by
            // deactivating it.
            go = descriptionTextPool.Find(x => !x.activeSelf);

            // With no free instance, the pool grows by one prefab instance loaded from Resources
            // and parented to poolParent.
            if (go == null)
            {
                go = GameObject.Instantiate(Resources.Load("UI/Description elements/ActionDescription", typeof(GameObject))
                    as GameObject, poolParent);
                descriptionTextPool.Add(go);
            }
        }
        else
        {
            if (descriptionImagePool == null)
                descriptionImagePool = new List<GameObject>();

            go = descriptionImagePool.Find(x => !x.activeSelf);

            if (go == null)
            {
                go = GameObject.Instantiate(Resources.Load("UI/Description elements/Icon", typeof(GameObject))
                    as GameObject, poolParent);
                descriptionImagePool.Add(go);
            }
        }

        // The element is activated before it is returned, which marks it as taken for the next
        // lookup.
        go.gameObject.SetActive(true);
        return go;
    }

    /// <summary>
    /// Returns the stored previousUIHelper field, as last assigned elsewhere in the class.
    /// </summary>
    public UIHelper GetCurrentIODescription()
    {
        return previousUIHelper;
    }
}

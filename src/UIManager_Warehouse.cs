/*
 * Builds the warehouse screen, which shows warehouse contents and the player inventory as two
 * lists, and keeps gamepad focus between those lists and between the trash and inventory lists of
 * the items-exchange screen. CreateWarehouse clears the lists and starts PrepareWarehouse
 * coroutines that create group and single entries; it then waits on the warehouseIsReady and
 * inventoryIsReady flags before it hands input to the UI. Search hides and shows existing entries
 * with SetActive instead of rebuilding them, so the active-child counts always reflect the current
 * filter. In console mode each screen has two UIGridManager fields, and lastActiveWarehouseGrid or
 * lastActiveItemsExchangeGrid records which one last had focus, as 0 or 1.
 */
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour {

    #region WAREHOUSE

    /// <summary>
    /// Fills one list: "Warehouse" fills the warehouse list from Warehouse, and any other value
    /// fills the inventory list from Inventory and GroupInventory. Group entries come first, then
    /// single items, then the list is sorted. The matching readiness flag is set only when where is
    /// exactly "Warehouse" or "Inventory", and CreateWarehouse polls those flags.
    /// </summary>
    public IEnumerator PrepareWarehouse(string where) {
        // The search state is cleared before any entry is built because CreateInventoryItem below
        // receives SearchedTextWarehouse and searchedCategoryWarehouse, so new entries start
        // unfiltered with "" and "All".
        SearchedTextWarehouse = "";
        searchedCategoryWarehouse = "All";
        transform.parent.Find("CanvasWarehouse/Warehouse/InputField").GetComponent<InputField>().text = "";
        SetSortButtonsPointerAtPosition("CanvasWarehouse/Warehouse/ButtonPointer", 0);

        string path;
        List<NewInventoryItem> items;
        List<NewGroupItem> groupItems;

        if (where.Equals("Warehouse")) {
            path = "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content";
            items = Warehouse.Get().GetItems();
            groupItems = Warehouse.Get().GetGroups();
        } else {
            path = "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content";
            items = Inventory.Get().GetItems();
            groupItems = GroupInventory.Get().GetGroupInventory();
        }

        // One prefab serves for every group entry, and only singles go through
        // CreateInventoryItem.
        GameObject groupItem = Resources.Load("UI/NewInventoryGroupItem") as GameObject;

        Transform iconChangeName = transform.parent.Find("CanvasWarehouse/Warehouse/IconChangeName");

        // The two branches differ only in whether the rename icon is shown and in the argument
        // passed to RemoveDropdownAction.
        if (GameSettings.ConsoleMode) {
            if (iconChangeName != null) {
                iconChangeName.gameObject.SetActive(false);
            }

            Warehouse.Get().RemoveDropdownAction();
        }
        else {
            if (iconChangeName != null) {
                iconChangeName.gameObject.SetActive(true);
            }

            Warehouse.Get().RemoveDropdownAction(false);
        }

        if (GameSettings.ConsoleMode) {
            // The ScrollRect is the parent of the Content path. Both grid-manager fields are
            // looked up the first time either list is built and are kept afterwards.
            Transform warehouseScrollRect = transform.parent.Find(path).parent;

            if (warehouseScrollRect != null) {
                warehouseScrollRect.GetComponent<ScrollToSelectedNew>().enabled = true;

                if (warehouseGridManager == null) {
                    warehouseGridManager = transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse").GetComponent<UIGridManager>();
                }

                if (warehouseInventoryGridManager == null) {
                    warehouseInventoryGridManager = transform.parent.Find("CanvasWarehouse/Warehouse/ContentInventory").GetComponent<UIGridManager>();
                }
            }
           
        }

        for (int i = 0; i < groupItems.Count; i++) {
            // clone first holds the prefab reference and is then replaced by the new instance
            // parented under the list content.
            GameObject clone = groupItem;
            string text = Localization.Instance.Get("!" + groupItems[i].GroupName);
            var items1 = groupItems[i].ItemList;

            clone = Instantiate(clone, transform.parent.Find(path), false);
            clone.transform.Find("Text").GetComponent<Text>().text = text;

            string group_condition = Helper.GetGroupCondition(groupItems[i]);

            // A "?" condition fills the bar to 0 and shows "?". Otherwise the average is used as a
            // fraction, so an average of 0.734 gives a fillAmount of 0.734 and Math.Round(73.4),
            // which shows "73%".
            if (group_condition != "?") {
                clone.transform.Find("Condition").GetComponent<Image>().fillAmount = Helper.GetAvargeGroupCondition(groupItems[i]);
                clone.transform.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(Helper.GetAvargeGroupCondition(groupItems[i]));
                clone.transform.Find("ConditionPercentage").GetComponent<Text>().text = Math.Round(Helper.GetAvargeGroupCondition(groupItems[i]) * 100).ToString() + "%";
            }
            else {
                clone.transform.Find("Condition").GetComponent<Image>().fillAmount = 0;
                clone.transform.Find("ConditionPercentage").GetComponent<Text>().text = "?";
            }
            clone.transform.Find("OptimizedBG").GetComponent<Image>().color = GlobalData.COLOR_ORANGE;
            // IsSingle false marks the entry as a group, and SearchWarehouse relies on this to
            // cast the "Item" value to NewGroupItem. Unlike single entries, the hash carries UId
            // and has no "To" key.
            clone.GetComponent<ButtonAction>().IsSingle = false;
            clone.GetComponent<ButtonAction>().Set(new NewHash(new object[] {
                "UId", groupItems[i].UId,
                "From", path,
                "WindowType", "Warehouse",
                "Type", "MoveItem",
                "ItemType", "Group",
                "Item", groupItems[i],
            }));

            // Thumbnails fill slots Item1 to Item4 from the first items of the group. A group of 2
            // turns on Item1 and Item2 and leaves Item3 and Item4 as the prefab has them, and
            // items past the fourth get no thumbnail.
            for (int j = 0; j < 4; j++) {
                if (items1.Count > j) {
                    clone.transform.Find("Item" + (j + 1)).gameObject.SetActive(true);
                    clone.transform.Find("Item" + (j + 1)).GetComponent<Image>().sprite = GameInventory.Get().GetThumb(groupItems[i].ItemList[j].ID);
                }
            }
        }

        string textLoading = Localization.Instance.Get("GUI_Wczytywanie") + "\n";
        int waitIndex = 1;
        // Single entries carry the same window and move-type keys as groups, plus ID, Index and
        // "To" = "Warehouse" for both lists. The current sort type and the search values cleared
        // above are passed along.
        for (int i = 0; i < items.Count; i++) {
            CreateInventoryItem(
                          items[i],
                          path,
                          new NewHash(new object[] {
                        "WindowType", "Warehouse",
                        "Type", "MoveItem",
                        "PartName", GameInventory.Get().GetItemLocalizeName(items[i].ID),
                        "ItemType", "Single",
                        "ID", items[i].ID,
                        "Index", items[i].Index,
                        "From", path,
                        "To", "Warehouse",
                        "Item", items[i],
                          }),
                          GetWarehouseSortType(),
                          SearchedTextWarehouse,
                          searchedCategoryWarehouse
                          );
            // The fader label shows the name of each item as it is created.
            if (ScreenFader.Get()) {
                ScreenFader.Get().SetFaderLabel(textLoading + GameInventory.Get().GetItemLocalizeName(items[i].ID));
            }

            // waitIndex starts at 1 and is checked before it increments, so the coroutine yields
            // after the 10th, 20th, 30th item and so on. This spreads instantiation over several
            // frames.
            if (waitIndex % 10 == 0) {
                yield return new WaitForEndOfFrame();
            }
            waitIndex++;
        }

        // Sorting runs once after every entry exists, not per item.
        SortItems(sortTypeWarehouse, transform.parent.Find(path));

        if (GameSettings.ConsoleMode) {
            // The warehouse grid is reindexed disabled, with selectFirst and selectAnything false.
            // The inventory grid is enabled and asked to select, so it takes initial focus.
            // Because of the else-if, a "Warehouse" call with a null warehouse grid reindexes the
            // inventory grid instead.
            if (where.Equals("Warehouse") && warehouseGridManager != null) {
                warehouseGridManager.enabled = true;
                warehouseGridManager.SetEnabled(false);
                warehouseGridManager.ReIndex(false, "ScrollRect/Content", 3, UIGridManager.RECT_TYPE.Warehouse, false);
            } else if (warehouseInventoryGridManager != null) {
                warehouseInventoryGridManager.enabled = true;
                warehouseInventoryGridManager.SetEnabled(true);
                warehouseInventoryGridManager.ReIndex(true, "ScrollRect/Content", 3, UIGridManager.RECT_TYPE.Warehouse, true);
            }
        }

        // Both scrollbars are reset, not only the one for the list just built, so whichever
        // coroutine ends last leaves both at 1.
        transform.parent.Find("CanvasWarehouse/Warehouse/ContentInventory/Scrollbar").GetComponent<Scrollbar>().value = 1f;
        transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse/Scrollbar").GetComponent<Scrollbar>().value = 1f;

        // Each PrepareWarehouse run calls ChangeWarehousePanelIfNecessary, which picks focus from
        // the active counts as they stand at that moment, even if the other list is still filling.
        if (GameSettings.ConsoleMode) {
            if (warehouseGridManager != null) {
                warehouseGridManager.SetWithoutSelecting(0, 0);
            }

            if (warehouseInventoryGridManager != null) {
                warehouseInventoryGridManager.SetWithoutSelecting(0, 0);
            }

            ChangeWarehousePanelIfNecessary();
        }

        if (where.Equals("Inventory")) { 
            inventoryIsReady = true;
        }
        
        if (where.Equals("Warehouse")) {
            warehouseIsReady = true;
        }
    }

    /// <summary>
    /// Rebuilds the warehouse list, and the inventory list too unless onlyWarehouse is true, then
    /// returns control to the UI. With onlyWarehouse true, inventoryIsReady is not reset and no
    /// inventory build runs, so the wait loop ends only if a previous full build already left that
    /// flag true.
    /// </summary>
    public IEnumerator CreateWarehouse(bool onlyWarehouse) {
        warehouseIsReady = false;

        if (!onlyWarehouse) {
            inventoryIsReady = false;
        }

        // Old entries are removed and awaited before any new ones are created, so the lists never
        // mix stale and fresh entries.
        yield return StartCoroutine(cleanElement("CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content"));
        if (!onlyWarehouse) { 
            yield return StartCoroutine(cleanElement("CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content"));
        }

        // The fill coroutines are started without being awaited, so the warehouse and inventory
        // builds run at the same time, and the flag loop below is the join point.
        StartCoroutine(PrepareWarehouse("Warehouse"));

        if (onlyWarehouse) {
            // The inventory list is kept, so it is given category "All" and sort type 0 to match
            // the freshly built, unfiltered warehouse list.
            Sort("All", new string[] { "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content" }, 0);
            WarehouseCurrentSortType = 0;

            // When the warehouse grid had focus (1), focus moves to the inventory grid's first
            // entry and the record becomes 0.
            if (lastActiveWarehouseGrid == 1) {
                warehouseInventoryGridManager.SetEnabled(true);
                warehouseInventoryGridManager.SelectFirst();
                lastActiveWarehouseGrid = 0;
            }
        }
        else {
            StartCoroutine(PrepareWarehouse("Inventory"));
        }
        
        // Polls once per frame until both lists report ready.
        while (!warehouseIsReady || !inventoryIsReady) {
            yield return new WaitForEndOfFrame();
        }

        if (!GameSettings.ConsoleMode) {
            Cursor3D.Get().ShowCursor(true);
        }

        // CanExit and the input change are applied here and again after the fader wait below.
        GameScript.Get().CanExit = true;
        InputManager.Instance.ChangeInput(true, true, true);

        GameMode.Get().SetCurrentMode(gameMode.UI);

        if (GameSettings.ConsoleMode) {
            Get().SetIODescription("", UIHelper.WarehouseInventory);
        }

        // A fade-out starts only if the fader is faded in, and the coroutine then waits until the
        // fader stops running.
        if (ScreenFader.Get() && ScreenFader.Get().IsFadedIn()) {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning()) {
                yield return new WaitForEndOfFrame();
            }
        }

        GameScript.Get().CanExit = true;
        InputManager.Instance.ChangeInput(true, true, true);
    }

    /// <summary>
    /// On enable, focus goes back to the grid recorded in lastActiveWarehouseGrid (1 for the
    /// warehouse grid, 0 for the inventory grid), and the other grid is disabled. On disable, the
    /// grid that was enabled is recorded and both grids are disabled and deselected. If neither was
    /// enabled the record stays as it was, and if both were, the inventory check runs second and
    /// leaves 0.
    /// </summary>
    public void EnableWarehouseGridManager(bool enable = true) {
        if (warehouseGridManager != null) {
            if (enable) {
                if (lastActiveWarehouseGrid == 1) {
                    warehouseGridManager.SetEnabled(true);
                    warehouseGridManager.SelectLastUsed();
                    SetIODescription("", UIHelper.WarehouseInventory);
                }
                else {
                    warehouseGridManager.SetEnabled(false);
                }
            }
            else {
                if (warehouseGridManager.GetEnabled()) {
                    lastActiveWarehouseGrid = 1;
                }

                warehouseGridManager.SetEnabled(false);
                warehouseGridManager.DeselectCurrent();
            }
        }

        if (warehouseInventoryGridManager != null) {
            if (enable) {
                if (lastActiveWarehouseGrid == 0) {
                    warehouseInventoryGridManager.SetEnabled(true);
                    warehouseInventoryGridManager.SelectLastUsed();
                    SetIODescription("", UIHelper.Warehouse);
                }
                else {
                    warehouseInventoryGridManager.SetEnabled(false);
                }
            }
            else {
                if (warehouseInventoryGridManager.GetEnabled()) {
                    lastActiveWarehouseGrid = 0;
                }

                warehouseInventoryGridManager.SetEnabled(false);
                warehouseInventoryGridManager.DeselectCurrent();
            }
        }
    }

    /// <summary>
    /// The grid that did not last have focus is reindexed first with selectAnything false, then the
    /// focused one with selectAnything true. Only the grid that last had focus is asked to select
    /// something.
    /// </summary>
    public void RebuildWarehouse(bool selectFirst = true) {
        if (lastActiveWarehouseGrid == 1) {
            RebuildWarehouseInventoryGrid(selectFirst, false);
            RebuildWarehouseGrid(selectFirst);
        }
        else {
            RebuildWarehouseGrid(selectFirst, false);
            RebuildWarehouseInventoryGrid(selectFirst);
        }
    }

    /// <summary>
    /// The two-parameter overload lets callers turn off selection; it is what RebuildWarehouse uses
    /// for the grid without focus.
    /// </summary>
    public void RebuildWarehouseGrid(bool selectFirst = true, bool selectAnything = true) {
        if (warehouseGridManager != null) {
            warehouseGridManager.ReIndex(selectFirst, "ScrollRect/Content", 3, UIGridManager.RECT_TYPE.Warehouse, selectAnything);
        }
    }

    public void RebuildWarehouseInventoryGrid(bool selectFirst = true, bool selectAnything = true) {
        if (warehouseInventoryGridManager != null) {
            warehouseInventoryGridManager.ReIndex(selectFirst, "ScrollRect/Content", 3, UIGridManager.RECT_TYPE.Warehouse, selectAnything);
        }
    }

    /// <summary>
    /// A one-argument call such as RebuildWarehouseGrid(selectFirst) binds to this overload,
    /// because C# prefers the candidate that needs no default filled in. It passes selectAnything
    /// as true, the same as the other overload's default.
    /// </summary>
    public void RebuildWarehouseGrid(bool selectFirst = true) {
        if (warehouseGridManager != null) {
            warehouseGridManager.ReIndex(selectFirst, "ScrollRect/Content", 3, UIGridManager.RECT_TYPE.Warehouse, true);
        }
    }

    public void RebuildWarehouseInventoryGrid(bool selectFirst = true) {
        if (warehouseInventoryGridManager != null) {
            warehouseInventoryGridManager.ReIndex(selectFirst, "ScrollRect/Content", 3, UIGridManager.RECT_TYPE.Warehouse, true);
        }
    }

    /// <summary>
    /// Counts children with activeSelf, which SearchWarehouse toggles, so this is the number of
    /// entries that pass the current filter. A missing content path gives 0.
    /// </summary>
    public int GetWarehouseActiveItemsCount() {
        Transform content = transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content");

        if (content == null) {
            return 0;
        }

        int activeItems = 0;
        for (int i = 0; i < content.childCount; i++) {
            if (content.GetChild(i).gameObject.activeSelf) {
                activeItems++;
            }
        }

        return activeItems;
    }

    /// <summary>
    /// Same count for the inventory list. The panel-switching methods compare the two counts.
    /// </summary>
    public int GetWarehouseInventoryActiveItemsCount() {
        Transform content = transform.parent.Find("CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");

        if (content == null) {
            return 0;
        }

        int activeItems = 0;
        for (int i = 0; i < content.childCount; i++) {
            if (content.GetChild(i).gameObject.activeSelf) {
                activeItems++;
            }
        }

        return activeItems;
    }

    /// <summary>
    /// Forwards the request to whichever grids exist.
    /// </summary>
    public void WarehouseIgnoreNextSubmit() {
        if (warehouseGridManager != null) {
            warehouseGridManager.IgnoreNextSubmit();
        }

        if (warehouseInventoryGridManager != null) {
            warehouseInventoryGridManager.IgnoreNextSubmit();
        }
    }

    /// <summary>
    /// Steps to the next of nine categories, numbered 0 to 8, so 8 wraps to 0. Both bounds are
    /// checked, so a starting value of -5 becomes -4 and then 8. Category n is applied by clicking
    /// SortButtons/Button(n+1), for example category 0 clicks Button1.
    /// </summary>
    public void NextCategoryInWarehouse() {
        Debug.Log("Next Category In Warehouse");
        WarehouseCurrentSortType++;

        if (WarehouseCurrentSortType < 0) {
            WarehouseCurrentSortType = 8;
        }

        if (WarehouseCurrentSortType > 8) {
            WarehouseCurrentSortType = 0;
        }

        transform.parent.Find("CanvasWarehouse/Warehouse/SortButtons/Button" + (WarehouseCurrentSortType+1)).GetComponent<SortButton>().SimulateClick();

        ChangeWarehousePanelIfNecessary();
    }

    /// <summary>
    /// Steps back through the same 0 to 8 range, so 0 becomes -1 and wraps to 8, and the matching
    /// button is clicked.
    /// </summary>
    public void PrevCategoryInWarehouse() {

        Debug.Log("Next Category In Warehouse");
        WarehouseCurrentSortType--;

        if (WarehouseCurrentSortType < 0) {
            WarehouseCurrentSortType = 8;
        }

        if (WarehouseCurrentSortType > 8) {
            WarehouseCurrentSortType = 0;
        }

        transform.parent.Find("CanvasWarehouse/Warehouse/SortButtons/Button" + (WarehouseCurrentSortType + 1)).GetComponent<SortButton>().SimulateClick();

        ChangeWarehousePanelIfNecessary();
    }

    /// <summary>
    /// Swaps focus to the other list only if it has visible entries. With the warehouse grid
    /// enabled and 3 visible inventory entries, the inventory grid takes over. If both lists are
    /// empty both grids are disabled, and in any other case, such as warehouse focused with the
    /// inventory empty, nothing changes. Both grid fields must already be set.
    /// </summary>
    public void ChangeWarehousePanel() {
        if (warehouseGridManager.GetEnabled() && GetWarehouseInventoryActiveItemsCount() > 0) {
            ActivateLeftWarehousePanel();
        }
        else if (!warehouseGridManager.GetEnabled() && GetWarehouseActiveItemsCount() > 0) {
            ActivateRightWarehousePanel();
        }
        else if (GetWarehouseActiveItemsCount() == 0 && GetWarehouseInventoryActiveItemsCount() == 0) {
            DisableBothWarehousePanels();
        }
    }

    /// <summary>
    /// When only one list has visible entries, that list gets focus; when both are empty, both
    /// grids are disabled. For example, 0 warehouse and 5 inventory entries focus the inventory
    /// grid. When both lists have entries, the inventory grid is enabled directly, and
    /// lastActiveWarehouseGrid and the IO description are left as they were.
    /// </summary>
    public void ChangeWarehousePanelIfNecessary() {
        if (GetWarehouseActiveItemsCount() == 0 && GetWarehouseInventoryActiveItemsCount() > 0) {
            ActivateLeftWarehousePanel();
        }
        else if (GetWarehouseActiveItemsCount() > 0 && GetWarehouseInventoryActiveItemsCount() == 0) {
            ActivateRightWarehousePanel();
        }
        else if (GetWarehouseActiveItemsCount() == 0 && GetWarehouseInventoryActiveItemsCount() == 0) {
            DisableBothWarehousePanels();
        }
        else {
            warehouseGridManager.SetEnabled(false);
            warehouseGridManager.DeselectCurrent();
            warehouseInventoryGridManager.SetEnabled(true);
            warehouseInventoryGridManager.SelectLastUsed();
        }
    }

    /// <summary>
    /// Reports whether warehouseGridManager is enabled. DeactivateWarehouseSearchField uses it to
    /// pick the IO description.
    /// </summary>
    public bool IsActiveLeftWarehousePanel() {
        return warehouseGridManager.GetEnabled();
    }

    public bool IsActiveRightWarehousePanel() {
        return warehouseInventoryGridManager.GetEnabled();
    }

    /// <summary>
    /// Gives focus to the inventory grid, records 0 and shows the WarehouseInventory description.
    /// </summary>
    private void ActivateLeftWarehousePanel() {
        warehouseGridManager.SetEnabled(false);
        warehouseGridManager.DeselectCurrent();
        warehouseInventoryGridManager.SetEnabled(true);
        warehouseInventoryGridManager.SelectLastUsed();
        lastActiveWarehouseGrid = 0;
        SetIODescription("", UIHelper.WarehouseInventory);
    }

    /// <summary>
    /// Gives focus to the warehouse grid, records 1 and shows the Warehouse description.
    /// </summary>
    private void ActivateRightWarehousePanel() {
        warehouseInventoryGridManager.SetEnabled(false);
        warehouseInventoryGridManager.DeselectCurrent();
        warehouseGridManager.SetEnabled(true);
        warehouseGridManager.SelectLastUsed();
        lastActiveWarehouseGrid = 1;
        SetIODescription("", UIHelper.Warehouse);
    }

    /// <summary>
    /// Resetting the record to 0 means a later EnableWarehouseGridManager(true) restores the
    /// inventory grid.
    /// </summary>
    private void DisableBothWarehousePanels() { 
        warehouseGridManager.SetEnabled(false);
        warehouseGridManager.DeselectCurrent();
        warehouseInventoryGridManager.SetEnabled(false);
        warehouseInventoryGridManager.DeselectCurrent();
        lastActiveWarehouseGrid = 0;
    }

    #endregion

    #region SEARCH

    /// <summary>
    /// Reads the search field and resets the category to 0 before filtering. Without an InputField
    /// component nothing is filtered.
    /// </summary>
    public void SearchWarehouse() {
        InputField input = transform.parent.Find("CanvasWarehouse/Warehouse/InputField").GetComponent<InputField>();

        if (input == null) {
            return;
        }

        WarehouseCurrentSortType = 0;
        SearchWarehouse(input.text);
    }

    public void SearchWarehouse(string message) {
        // The text is lowercased with CONST_CULTURE_IFNO and split on single spaces into terms,
        // and an entry stays visible only if every term is found. Consecutive spaces give empty
        // terms, and Contains("") is true, so they filter nothing. For example, "brake pad" keeps
        // a single item named "Brake Pad Set".
        SearchedTextWarehouse = message.ToLower(CONST_CULTURE_IFNO);

        string[] splitSearchString = SearchedTextWarehouse.Split(" "[0]);

        if (splitSearchString is null || splitSearchString.Length == 0) {
            return;
        }

        SetSortButtonsPointerAtPosition("CanvasWarehouse/Warehouse/ButtonPointer", 0, false);

        // WAREHOUSE
        foreach (Transform t in transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content")) {
            // Each entry starts as a match and is hidden at the first term that fails.
            bool isActive = true;

            if (t.GetComponent<ButtonAction>().IsSingle) {
                // The "Item" value is the object stored in the entry's ButtonAction hash when it
                // was built.
                var item = t.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewInventoryItem;

                foreach (var str in splitSearchString) {
                    // A single item is hidden if its localized name lacks a term or its ShopGroup
                    // is null. Because of that second test, even an empty search, which yields one
                    // empty term, hides singles with no ShopGroup.
                    if (!GameInventory.Get().GetItemLocalizeName(item.ID).ToLower(CONST_CULTURE_IFNO).Contains(str)
                        || GameInventory.Get().GetItemProperty(item.ID).ShopGroup is null) {
                        isActive = false;
                        break;
                    }
                }
            } else {
                var item = t.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewGroupItem;

                foreach (var str in splitSearchString) {
                    // Groups are matched against GroupName as stored, not against the localized
                    // label PrepareWarehouse puts on the entry.
                    if (!item.GroupName.ToLower(CONST_CULTURE_IFNO).Contains(str)) {
                        isActive = false;
                        break;
                    }
                }
            }

            t.gameObject.SetActive(isActive);
        }

        // INVENTORY
        foreach (Transform t in transform.parent.Find("CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content")) {
            // The inventory list follows the same rules as the warehouse list.
            bool isActive = true;

            if (t.GetComponent<ButtonAction>().IsSingle) {
                var item = t.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewInventoryItem;

                foreach (var str in splitSearchString) {
                    if (!GameInventory.Get().GetItemLocalizeName(item.ID).ToLower(CONST_CULTURE_IFNO).Contains(str)
                        || GameInventory.Get().GetItemProperty(item.ID).ShopGroup is null) {
                        isActive = false;
                        break;
                    }
                }
            } else {
                var item = t.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewGroupItem;

                foreach (var str in splitSearchString) {
                    if (!item.GroupName.ToLower(CONST_CULTURE_IFNO).Contains(str)) {
                        isActive = false;
                        break;
                    }
                }
            }

            t.gameObject.SetActive(isActive);
        }

        // On console, filtering also scrolls both lists to the top, rebuilds the grid navigation
        // over the visible entries and leaves the search field.
        if (GameSettings.ConsoleMode) {
            ResetWarehouseScrollbar();
            RebuildWarehouse();
            DeactivateWarehouseSearchField();
        }
    }

    private void ResetWarehouseScrollbar() {
        Transform invRect = transform.parent.Find("CanvasWarehouse/Warehouse/ContentInventory/ScrollRect");
        Transform whRect = transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect");

        if (invRect == null || whRect == null) {
            return;
        }

        // The scroll-to-selected components are off only while both scrollbars are set to 1 and
        // are turned on again afterwards. If either ScrollRect is missing, nothing changes.
        invRect.GetComponent<ScrollToSelectedNew>().enabled = false;
        whRect.GetComponent<ScrollToSelectedNew>().enabled = false;

        transform.parent.Find("CanvasWarehouse/Warehouse/ContentInventory/Scrollbar").GetComponent<Scrollbar>().value = 1f;
        transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse/Scrollbar").GetComponent<Scrollbar>().value = 1f;

        invRect.GetComponent<ScrollToSelectedNew>().enabled = true;
        whRect.GetComponent<ScrollToSelectedNew>().enabled = true;
    }

    /// <summary>
    /// Console only: both grids are deselected and disabled before the input field is activated, so
    /// neither grid keeps a selection while the search text is typed.
    /// </summary>
    public void ShowWarehouseSearchKeyboard() {
        if (!GameSettings.ConsoleMode) {
            return;
        }

        SetIODescription("", UIHelper.WarehouseSearch);

        if (warehouseGridManager != null) {
            warehouseGridManager.DeselectCurrent();
            warehouseGridManager.SetEnabled(false);
        }

        if (warehouseInventoryGridManager != null) {
            warehouseInventoryGridManager.DeselectCurrent();
            warehouseInventoryGridManager.SetEnabled(false);
        }

        transform.parent.Find("CanvasWarehouse/Warehouse/InputField").GetComponent<InputField>().ActivateInputField();
    }

    /// <summary>
    /// The description is chosen first from which grid is enabled. Focus is then settled, both
    /// grids are reindexed with selectFirst true and told to ignore their next submit, and focus is
    /// settled again over the reindexed grids.
    /// </summary>
    public void DeactivateWarehouseSearchField() {
        if (IsActiveLeftWarehousePanel()) {
            SetIODescription("", UIHelper.WarehouseInventory);
        }
        else {
            SetIODescription("", UIHelper.Warehouse);
        }

        transform.parent.Find("CanvasWarehouse/Warehouse/InputField").GetComponent<InputField>().DeactivateInputField();
        ChangeWarehousePanelIfNecessary();

        if (warehouseGridManager != null) {
            warehouseGridManager.ReIndex(true, "ScrollRect/Content", 3, UIGridManager.RECT_TYPE.Warehouse);
            warehouseGridManager.IgnoreNextSubmit();
        }

        if (warehouseInventoryGridManager != null) {
            warehouseInventoryGridManager.ReIndex(true, "ScrollRect/Content", 3, UIGridManager.RECT_TYPE.Warehouse);
            warehouseInventoryGridManager.IgnoreNextSubmit();
        }

        ChangeWarehousePanelIfNecessary();
    }

    /// <summary>
    /// Reports the input field's isFocused value.
    /// </summary>
    public bool IsWarehouseSearchFieldFocused() {
        return transform.parent.Find("CanvasWarehouse/Warehouse/InputField").GetComponent<InputField>().isFocused;
    }

    #endregion

    #region ITEMS EXCHANGE

    /// <summary>
    /// Finds the exchange panels under this object, not under its parent, and caches and enables
    /// their grid managers. If either panel is missing, the fields are left as they were. The other
    /// exchange methods use these fields, and most do so without null checks.
    /// </summary>
    public void PrepareItemsExchangeGrid() {
        Transform trash = transform.Find("ItemsExchange/ContentTrash");
        Transform inventory = transform.Find("ItemsExchange/ContentInventory");

        if (trash == null || inventory == null) {
            return;
        }

        itemsExchangeTrashGridManager = trash.GetComponent<UIGridManager>();
        itemsExchangeInventoryGridManager = inventory.GetComponent<UIGridManager>();

        itemsExchangeTrashGridManager.enabled = true;
        itemsExchangeInventoryGridManager.enabled = true;
    }

    public UIGridManager GetItemsExchangeTrashGridManager() {
        return itemsExchangeTrashGridManager;
    }

    public UIGridManager GetItemsExchangeInventoryGridManger() {
        return itemsExchangeInventoryGridManager;
    }

    /// <summary>
    /// As with the warehouse, the unfocused grid is reindexed first without selecting. A record of
    /// 1 means the inventory grid had focus.
    /// </summary>
    public void RebuildItemsExchangeGrid(bool selectFirst = true) {
        if (lastActiveItemsExchangeGrid == 1) {
            RebuildItemsExchangeTrashGrid(selectFirst, false);
            RebuildItemsExchangeInventoryGrid(selectFirst, true);
        }
        else {
            RebuildItemsExchangeInventoryGrid(selectFirst, false);
            RebuildItemsExchangeTrashGrid(selectFirst, true);
        }
    }

    public void RebuildItemsExchangeTrashGrid(bool selectFirst = true, bool selectAnything = true) {
        if (itemsExchangeTrashGridManager != null) {
            // The rect-type argument here is the literal 0, while the warehouse grids pass
            // RECT_TYPE.Warehouse.
            itemsExchangeTrashGridManager.ReIndex(selectFirst, "ScrollRect/Content", 3, 0, selectAnything);
        }
    }

    public void RebuildItemsExchangeInventoryGrid(bool selectFirst = true, bool selectAnything = true) {
        if (itemsExchangeInventoryGridManager != null) {
            itemsExchangeInventoryGridManager.ReIndex(selectFirst, "ScrollRect/Content", 3, 0, selectAnything);
        }
    }

    /// <summary>
    /// Counts visible trash entries; a missing path gives 0.
    /// </summary>
    public int GetItemsExchangeActiveTrashCount() {
        Transform content = transform.Find("ItemsExchange/ContentTrash/ScrollRect/Content");

        if (content == null) {
            return 0;
        }

        int activeItems = 0;
        for (int i = 0; i < content.childCount; i++) {
            if (content.GetChild(i).gameObject.activeSelf) {
                activeItems++;
            }
        }

        return activeItems;
    }

    public int GetItemsExchangeActiveInventoryCount() {
        Transform content = transform.Find("ItemsExchange/ContentInventory/ScrollRect/Content");

        if (content == null) {
            return 0;
        }

        int activeItems = 0;
        for (int i = 0; i < content.childCount; i++) {
            if (content.GetChild(i).gameObject.activeSelf) {
                activeItems++;
            }
        }

        return activeItems;
    }

    /// <summary>
    /// Swaps focus to the other exchange list only if that list has visible entries. If both are
    /// empty, both grids are disabled, and otherwise nothing changes.
    /// </summary>
    public void ChangeItemsExchangePanel() {
        if (itemsExchangeInventoryGridManager.GetEnabled() && GetItemsExchangeActiveTrashCount() > 0) {
            ActivateLeftItemsExchangePanel();
        }
        else if (!itemsExchangeInventoryGridManager.GetEnabled() && GetItemsExchangeActiveInventoryCount() > 0) {
            ActivateRightItemsExchangePanel();
        }
        else if (GetItemsExchangeActiveInventoryCount() == 0 && GetItemsExchangeActiveTrashCount() == 0) {
            DisableBothItemsExchangePanels();
        }
    }

    /// <summary>
    /// When only one list has visible entries, it gets focus, and when both are empty, both grids
    /// are disabled. When both have entries, the trash grid is enabled directly, and the record and
    /// description are left as they were.
    /// </summary>
    public void ChangeItemsExchangePanelIfNecessary() {
        if (GetItemsExchangeActiveInventoryCount() == 0 && GetItemsExchangeActiveTrashCount() > 0) {
            ActivateLeftItemsExchangePanel();
        }
        else if (GetItemsExchangeActiveInventoryCount() > 0 && GetItemsExchangeActiveTrashCount() == 0) {
            ActivateRightItemsExchangePanel();
        }
        else if (GetItemsExchangeActiveInventoryCount() == 0 && GetItemsExchangeActiveTrashCount() == 0) {
            DisableBothItemsExchangePanels();
        }
        else {
            itemsExchangeInventoryGridManager.SetEnabled(false);
            itemsExchangeInventoryGridManager.DeselectCurrent();
            itemsExchangeTrashGridManager.SetEnabled(true);
            itemsExchangeTrashGridManager.SelectLastUsed();
        }
    }

    /// <summary>
    /// Focuses the trash grid, records 0 and shows the junk description.
    /// </summary>
    private void ActivateLeftItemsExchangePanel() {
        itemsExchangeInventoryGridManager.SetEnabled(false);
        itemsExchangeInventoryGridManager.DeselectCurrent();
        itemsExchangeTrashGridManager.SetEnabled(true);
        itemsExchangeTrashGridManager.SelectLastUsed();
        lastActiveItemsExchangeGrid = 0;
        SetIODescription("", UIHelper.ItemsExchangeMenuJunk);
    }

    /// <summary>
    /// Focuses the inventory grid, records 1 and shows the inventory description.
    /// </summary>
    private void ActivateRightItemsExchangePanel() {
        itemsExchangeTrashGridManager.SetEnabled(false);
        itemsExchangeTrashGridManager.DeselectCurrent();
        itemsExchangeInventoryGridManager.SetEnabled(true);
        itemsExchangeInventoryGridManager.SelectLastUsed();
        lastActiveItemsExchangeGrid = 1;
        SetIODescription("", UIHelper.ItemsExchangeMenuInventory);
    }

    /// <summary>
    /// Resetting the record to 0 means the next rebuild treats the trash grid as the focused one.
    /// </summary>
    private void DisableBothItemsExchangePanels() {
        itemsExchangeInventoryGridManager.SetEnabled(false);
        itemsExchangeInventoryGridManager.DeselectCurrent();
        itemsExchangeTrashGridManager.SetEnabled(false);
        itemsExchangeTrashGridManager.DeselectCurrent();
        lastActiveItemsExchangeGrid = 0;
    }

    /// <summary>
    /// Both grids are set to 0, 0 without selecting, and then the trash grid takes focus, so the
    /// screen always reopens on the trash list.
    /// </summary>
    public void ResetBothItemsExchangePanels() {
        itemsExchangeInventoryGridManager.SetWithoutSelecting(0, 0);
        itemsExchangeTrashGridManager.SetWithoutSelecting(0, 0);

        ActivateLeftItemsExchangePanel();
    }


    #endregion
}

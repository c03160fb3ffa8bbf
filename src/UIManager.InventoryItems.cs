/*
 * Builds and maintains the tiles of the inventory-style scroll lists. Single items use the
 * "UI/NewInventoryItem" prefab and groups use "UI/NewInventoryGroupItem", and each tile carries a
 * NewHash on its ButtonAction that later lookups read back. AddItem and AddGroup pick the hash and
 * the search/category filter from the content path, call the Create methods, and re-sort the two
 * warehouse lists. Update and delete methods walk a path's children and match the "Item" or "UId"
 * stored in each tile's hash. Deletions set NeedsToRebuildInventory. The menu region fills the
 * create-group and separate menus, tracking the slot being filled in CurrentSelectedBigItem.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using INI;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

#endregion

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// Only the inventory and warehouse sorting dropdowns are refilled; any other path does
    /// nothing. The dropdown is looked up under the parent transform, and its option indexes follow
    /// the order added here: arrival, condition, then name.
    /// </summary>
    private void CreateSortingOptions(string path)
    {
        if (path == "CanvasInventory/Inventory/SortingOptions" || path == "CanvasWarehouse/Warehouse/SortingOptions")
        {
            Dropdown dropdown = transform.parent.Find(path).GetComponent<Dropdown>();
            List<Dropdown.OptionData> dropdownOptions = new List<Dropdown.OptionData>();
            // Clearing first lets this run again without the three options piling up as
            // duplicates.
            dropdown.ClearOptions();
            dropdownOptions.Add(new Dropdown.OptionData(Localization.Instance.Get("Sorting_ByArr")));
            dropdownOptions.Add(new Dropdown.OptionData(Localization.Instance.Get("Sorting_ByCon")));
            dropdownOptions.Add(new Dropdown.OptionData(Localization.Instance.Get("Sorting_ByNam")));
            dropdown.AddOptions(dropdownOptions);
        }
    }

    /// <summary>
    /// An empty brand hides the Brand, BrandBG and BrandText children. Any other brand loads the
    /// sprite "Brands/brand_" + brand and shows them; for brand "x" the path is "Brands/brand_x".
    /// BrandBG and BrandText are optional on the tile, but Brand must exist, because its Find
    /// result is used without a null check.
    /// </summary>
    public void Branding(GameObject t, string ItemID)
    {
        string brand = GameInventory.Get().GetItemProperty(ItemID).Brand;
        if (brand != string.Empty)
        {
            Sprite newSprite = Resources.Load("Brands/brand_" + brand, typeof(Sprite)) as Sprite;

            // When the sprite is missing, the method returns before touching any child, so the
            // tile keeps whatever brand visibility it already had.
            if (newSprite == null)
                return;

            t.transform.Find("Brand").GetComponent<Image>().sprite = newSprite;
            t.transform.Find("Brand").gameObject.SetActive(true);
            if (t.transform.Find("BrandBG") != null)
                t.transform.Find("BrandBG").gameObject.SetActive(true);
            if (t.transform.Find("BrandText") != null)
                t.transform.Find("BrandText").gameObject.SetActive(true);
        }
        else
        {
            t.transform.Find("Brand").gameObject.SetActive(false);
            if (t.transform.Find("BrandBG") != null)
                t.transform.Find("BrandBG").gameObject.SetActive(false);
            if (t.transform.Find("BrandText") != null)
                t.transform.Find("BrandText").gameObject.SetActive(false);
        }
    }

    public void UpdateTuningValue(GameObject t, float power, float condition, int quality)
    {
        // Tiles without a TuningCorner child, such as group tiles built from another prefab, are
        // skipped.
        if (t.transform.Find("TuningCorner") == null)
            return;

        // A power of exactly zero means the part has no tuning value, so the corner is hidden. Any
        // other power shows the text Helper builds from power, condition and quality.
        if (power == 0)
        {
            t.transform.Find("TuningCorner").gameObject.SetActive(false);
        }
        else
        {
            t.transform.Find("TuningCorner").gameObject.SetActive(true);
            t.transform.Find("TuningCorner/TuningText").GetComponent<Text>().text = Helper.GetTextTuningValueWithQualityMod(power,
                condition, quality);
        }
    }

    /// <summary>
    /// Instantiates one item tile under path, trying this transform first and then its parent. It
    /// fills the name, thumbnail, condition, colour, quality, tuning and brand, stores hash on
    /// ButtonAction, and names the GameObject with the sort key. The tile is active only when both
    /// the category and search filters accept it.
    /// </summary>
    public GameObject CreateInventoryItem(NewInventoryItem item, string path, NewHash hash, SortType sortType, string searchedText,
        string category)
    {
        bool isPoolCmd = true;
        // The sort key becomes the GameObject's name at the end, which is how sorting by name,
        // condition or arrival is carried by the tile itself.
        string sortedName = GetSortedName(item, sortType);
        if (isPoolCmd)
        {

            string ItemName = string.Empty;
            Sprite itemSprite = GameInventory.Get().GetThumb(item.ID);

            Transform TransformParent = transform.Find(path);
            if (TransformParent == null)
                TransformParent = transform.parent.Find(path);
            GameObject t = Instantiate(Resources.Load("UI/NewInventoryItem") as GameObject, TransformParent, false);
            // License plates are recognised by an "LPName" entry. Their display name is the
            // localized plate label, the plate name and then, on a new line, the "CustomLPN"
            // value.
            if (item.extraParameters.ContainsKey("LPName"))
            {
                string PlateFromFile = item.extraParameters.GetFromKey("LPName") as string;
                // The plate name is cut at the first '[', so "ABC[2]" shows as "ABC".
                if (PlateFromFile.Contains("["))
                    PlateFromFile = PlateFromFile.Substring(0, PlateFromFile.IndexOf("["));
                ItemName = Localization.Instance.Get("GUI_LicensePlate") + " " + PlateFromFile + "\n" + item.extraParameters.GetFromKey("CustomLPN");

                // The default thumbnail is swapped for the plate texture, with the aspect ratio
                // set to 2:1. If the texture is missing, the normal thumbnail stays and only a
                // warning is logged.
                Texture2D texture = GameInventory.Get().GetLicensePlateTexture(item.extraParameters.GetFromKey("LPName") as string) as Texture2D;
                if (texture)
                {
                    itemSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                    t.GetComponentInChildren<AspectRatioFitter>().aspectRatio = 2;
                }
                else
                {
                    Debug.LogWarning("Nie znaleziono textury:" + PlateFromFile);
                }
            }
            else
            {
                ItemName = Localization.Instance.Get(GameInventory.Get().GetItemLocalizeName(item.ID));
            }
            t.transform.Find("InventoryItem").GetComponent<Image>().sprite = itemSprite;
            t.transform.Find("Text").GetComponent<Text>().text = ItemName;

            SpecialGroup sp = SpecialGroup.None;
            // Shop lists skip the size suffix, livery, quality and tuning decoration. sp then
            // stays None, so the seat, bench and steering wheel checks for the colour swatch below
            // never match in a shop.
            if (!path.Contains("Shop"))
            {
                string itemTxt = string.Empty;

                sp = (SpecialGroup)GameInventory.Get().GetItemProperty(item.ID).SpecialGroup;
                if (sp == SpecialGroup.Tire)
                {
                    // Example: Width 205, Profile 55 and Size 16 give the suffix " (205/55R16)".
                    itemTxt = " (" + item.extraParameters.GetFromKey("Width") + "/" + item.extraParameters.GetFromKey("Profile") + "R" +
                              item.extraParameters.GetFromKey("Size") + ")";
                }
                else if (sp == SpecialGroup.Rim)
                {
                    // Example: Size 17 gives " (17\")", followed by the localized ET label and
                    // value when the item stores "ET".
                    itemTxt = " (" + item.extraParameters.GetFromKey("Size") + "\")";
                    if (item.extraParameters.ContainsKey("ET"))
                        itemTxt = itemTxt + " " + Localization.Instance.Get("GUI_ShopET") + ":" + item.extraParameters.GetFromKey("ET");
                }
                else if (sp == SpecialGroup.SpecialCase || sp == SpecialGroup.SpecialMap || sp == SpecialGroup.Engine)
                {
                    // Special cases, special maps and engines show no condition at all, so the
                    // bar, the percentage and its label are hidden.
                    t.transform.Find("Condition").gameObject.SetActive(false);
                    t.transform.Find("ConditionPercentage").gameObject.SetActive(false);
                    t.transform.Find("ConditionText").gameObject.SetActive(false);
                }
                else if (sp == SpecialGroup.Gearbox)
                { 
                    // The gearbox suffix is the number of gear ratios. Ratios stored on the item
                    // take priority over the catalogue defaults from GameInventory; five ratios
                    // give " (5)".
                    if (item.extraParameters.ContainsKey("gearRatio"))
                        itemTxt = itemTxt + " (" + ((float[])item.extraParameters.GetFromKey("gearRatio")).Length + ")";
                    else itemTxt = itemTxt + " (" + GameInventory.Get().GetGearboxesRatio(item.ID).Length + ")"; 
                }

                if (!item.extraParameters.ContainsKey("LPName"))
                {
                    // The livery icon appears only for non-plate items that have a non-empty
                    // livery.
                    t.transform.Find("LiveryIcon").gameObject.SetActive(!string.IsNullOrEmpty(item.GetItemLivery()));
                }

                // The suffix is appended to the label only. ItemName, which the search filter uses
                // later, stays without it, so searching "205/55" will not match a tire.
                t.transform.Find("Text").GetComponent<Text>().text = t.transform.Find("Text").GetComponent<Text>().text + itemTxt;
                int currentQuality = item.GetItemQuality();

                // A quality of zero means no quality tier, so the corner stays as in the prefab.
                // Special cases and maps never show it.
                if (sp != SpecialGroup.SpecialCase && sp != SpecialGroup.SpecialMap && currentQuality != 0)
                {
                    t.transform.Find("QualityCorner").gameObject.SetActive(true);
                    t.transform.Find("QualityCorner").GetComponent<Image>().color = Helper.QualityToColor(currentQuality);
                    t.transform.Find("QualityCorner/QualityText").GetComponent<Text>().text = Helper.QualityToText(currentQuality);
                }

                UpdateTuningValue(t, GameInventory.Get().GetTuningProperty(item.ID).Power, item.Condition,
                    currentQuality);
            }

            

            // Condition is used directly as the bar's fill fraction, so it is expected in the 0 to
            // 1 range.
            t.transform.Find("Condition").GetComponent<Image>().fillAmount = item.Condition;
            Color color = item.GetItemColor();
            t.transform.Find("Color").GetComponent<Image>().color = color;

            // A missing extraParameters table or a missing key falls back to Unpainted and not
            // painted.
            PaintType paintType = (item.extraParameters == null || item.extraParameters.GetFromKey("PaintType") == null)
                ? PaintType.Unpainted
                : (PaintType)item.extraParameters.GetFromKey("PaintType");
            bool isPainted = (item.extraParameters == null || item.extraParameters.GetFromKey("IsPainted") == null)
                ? false
                : (bool)item.extraParameters.GetFromKey("IsPainted");

            // The colour swatch is hidden when the item is both unpainted and not flagged as
            // painted, when a non-body part is plain white, or when the part is a seat, bench or
            // steering wheel.
            if ((paintType == PaintType.Unpainted && isPainted == false) || ((GameInventory.Get().GetItemProperty(item.ID).IsBody == false && color == Color.white) ||
                sp == SpecialGroup.Seat || sp == SpecialGroup.Bench || sp == SpecialGroup.SteeringWheel))
            {
                t.transform.Find("Color").gameObject.SetActive(false);
            }

            if (item.extraParameters.ContainsKey("LPName"))
            {
                t.transform.Find("Color").gameObject.SetActive(false);
            }

            t.transform.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(item.Condition);
            t.transform.Find("ConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(item.Condition);
            string shopGroup = GameInventory.Get().GetItemProperty(item.ID).ShopGroup;
            // ShopGroup feeds the category filter. IsSingle marks the tile as a single item, and
            // the update and delete methods check it before reading "Item" from the hash.
            t.GetComponent<ButtonAction>().ShopGroup = shopGroup;
            t.GetComponent<ButtonAction>().IsSingle = true;

            // IDs beginning with "t_" get the tuning background colour; all others get the normal
            // one.
            t.transform.Find("OptimizedBG").GetComponent<Image>().color = item.ID.StartsWith("t_") ? GlobalData.ITEM_TUNING : GlobalData.ITEM_NORMAL;

            Branding(t, item.ID);
            t.GetComponent<ButtonAction>().Set(hash);
            t.name = sortedName;
            // Filtered-out tiles are deactivated but remain children, so path walks still find
            // them.
            t.SetActive(ContainsToCategory(shopGroup, category) && ContainsToSearch(ItemName, searchedText));
            return t;
        }
        return null;
    }

    /// <summary>
    /// Returns true when no matching tile exists and a new one is needed, and false when one
    /// already matches. Examined items match on ID, the shown percentage text and the swatch
    /// colour. Unexamined items match on ID and a "?" percentage. Only this transform is searched,
    /// not its parent.
    /// </summary>
    public bool ChangeExsistingItem(NewInventoryItem item, string path, int val, SortType sortType)
    {
        string compareString = Helper.ConditionToString(item.Condition);
        bool createNew = true;
        foreach (Transform t in transform.Find(path))
        {
            if (t.GetComponent<ButtonAction>().IsSingle)
            {
                NewInventoryItem itemTemp2 = t.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewInventoryItem;
                if (item.IsExamined &&
                    t.transform.Find("ConditionPercentage").GetComponent<Text>().text == compareString &&
                    itemTemp2.ID == item.ID &&
                    t.transform.Find("Color").GetComponent<Image>().color == item.GetItemColor())
                {
                    createNew = false;
                    break;
                }
                if (item.IsExamined == false && itemTemp2.ID == item.ID &&
                    t.transform.Find("ConditionPercentage").GetComponent<Text>().text == "?")
                {
                    createNew = false;
                    break;
                }
            }
        }

        return createNew;
    }

    public void UpdateExsistingItem(NewInventoryItem item, string path)
    {
        // The path is looked up on this transform first and then on the parent, as in the create
        // methods.
        Transform _path = transform.Find(path);
        if(_path == null)
            _path = transform.parent.Find(path);

        foreach (Transform t in _path)
        {
            if (t.GetComponent<ButtonAction>().IsSingle)
            {
                NewInventoryItem itemTemp2 = t.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewInventoryItem;
                // Tiles are matched by UId, so this refreshes the one tile standing for this exact
                // item. It stops at the first match, and no match changes nothing.
                if (itemTemp2.UId == item.UId)
                {
                    // The stored item is replaced so later clicks and lookups read the new data,
                    // not the object the tile was built with.
                    t.GetComponent<ButtonAction>().Get().ChangeKeyValue("Item", item);
                    t.Find("Color").GetComponent<Image>().color = item.GetItemColor();
                    t.Find("ConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(item.Condition);
                    t.Find("Condition").GetComponent<Image>().fillAmount = item.Condition;
                    t.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(item.Condition);
                    // Only the main inventory list sorted by condition is renamed, because there
                    // the name is the condition-based sort key. Other lists keep their old names
                    // until rebuilt.
                    if (path == "CanvasInventory/Inventory/Content/ScrollRect/Content" && sortTypeInventory == SortType.ByCondition)
                    {
                        t.name = GetSortedName(item, SortType.ByCondition);
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    ///     Dodaje przedmiot o podanych właściwościach do listy
    /// </summary>
    public void AddItem(NewInventoryItem item, bool isNew, string path, SortType sortType)
    {
        // Each path gets its own click hash and filter. The two warehouse lists share one shape
        // that differs only in "From". The inventory list sells on click and flags a rebuild. Both
        // items-exchange lists ignore filters by using an empty search and the "All" category. Any
        // unknown path is treated like the choose-items menu.
        NewHash hash;
        string searchedText;
        string category;
        switch (path)
        {
            case "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content":
                hash = new NewHash(new object[]
                {
                    "WindowType", "Warehouse", "From", path, "Item", item, "Type", "MoveItem", "ItemType", "Single"
                });
                searchedText = SearchedTextWarehouse;
                category = searchedCategoryWarehouse;
                break;
            case "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content":
                hash = new NewHash(new object[]
                {
                    "WindowType", "Warehouse", "From", path, "Item", item, "Type", "MoveItem", "ItemType", "Single"
                });
                searchedText = SearchedTextWarehouse;
                category = searchedCategoryWarehouse;
                break;
            case "CanvasInventory/Inventory/Content/ScrollRect/Content":
                hash = new NewHash(new object[] {"WindowType", "Inventory", "Item", item, "Type", "SellItem", "ItemType", "Single"});
                searchedText = SearchedTextWarehouse;
                category = searchedCategoryWarehouse;
                NeedsToRebuildInventory = true;
                break;
            case "NewChooseItemsMenu/SmallItems/Scroll View/Viewport/Content":
                hash = new NewHash(new object[]
                {
                    "WindowType", "NewChooseItemsMenu", "Type", "ShowPreviewItem", "Item", item, "Price", 0
                });
                searchedText = SearchedTextInventory;
                category = searchedCategoryInventory;
                break;
            case "ItemsExchange/ContentInventory/ScrollRect/Content":
                hash = new NewHash(new object[]
                {
                    "WindowType", "ItemsExchange",
                    "Type", "MoveItem",
                    "PartName", GameInventory.Get().GetItemLocalizeName(item.ID),
                    "ItemType", "Single",
                    "ID", item.ID,
                    "Index", item.Index,
                    "From", "ItemsExchange/ContentInventory/ScrollRect/Content",
                    "Item", item
                });
                searchedText = string.Empty;
                category = "All";
                break;
            case "ItemsExchange/ContentTrash/ScrollRect/Content":
                hash = new NewHash(new object[]
                {
                    "WindowType", "ItemsExchange",
                    "Type", "MoveItem",
                    "PartName", GameInventory.Get().GetItemLocalizeName(item.ID),
                    "ItemType", "Single",
                    "ID", item.ID,
                    "Index", item.Index,
                    "From", "ItemsExchange/ContentTrash/ScrollRect/Content",
                    "Item", item
                });
                searchedText = string.Empty;
                category = "All";
                break;
            default:
                hash = new NewHash(new object[]
                {
                    "WindowType", "NewChooseItemsMenu", "Type", "ShowPreviewItem", "Item", item, "Price", 0
                });
                searchedText = SearchedTextInventory;
                category = searchedCategoryInventory;
                break;
        }

        // A new item always gets a tile; otherwise only the existing-tile check runs.
        if (isNew)
            CreateInventoryItem(item, path, hash, sortType, searchedText, category);
        else
            ChangeExsistingItem(item, path, 1, sortType);

        // Only the two warehouse lists are re-sorted after each add; other lists keep
        // instantiation order.
        if (path == "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content" ||
            path == "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content")
        {
            Transform _path = transform.Find(path);
            if (_path == null)
                _path = transform.parent.Find(path);
            SortChildren(_path.gameObject, sortType, false);
        }
    }

    /// <summary>
    /// Removes the first single tile whose stored item matches on ID, condition, colour and
    /// examined state. It returns true on removal; otherwise it logs a warning and returns false.
    /// </summary>
    public bool DeleteItem(string _ID, float _Condition, Color _Color, bool isNew, bool isExamined, string path)
    {
        Debug.Log("Delete item with _ID:" + _ID);
        Transform _path = transform.Find(path);
        if (_path == null)
        {
            _path = transform.parent.Find(path);
        }
        foreach (Transform t in _path)
        {
            if (t.GetComponent<ButtonAction>().IsSingle)
            {
                NewInventoryItem itemTemp2 = t.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewInventoryItem;
                if (itemTemp2.ID == _ID && itemTemp2.Condition == _Condition && itemTemp2.GetItemColor() == _Color && itemTemp2.IsExamined == isExamined)
                {
                    // Destroy only takes effect at the end of the frame, so the tile is detached
                    // first to drop it from the list at once. Returning straight away also stops
                    // the child walk after the list has changed.
                    t.parent = null;
                    Destroy(t.gameObject);
                    NeedsToRebuildInventory = true;
                    return true;
                }
            }
        }

        Debug.LogWarning("Nie znaleziono " + _ID);
        return false;
    }
    
    /// <summary>
    /// Removes the single tile whose stored item has this UId and reports whether one was found.
    /// </summary>
    public bool DeleteItem(int UId, string path)
    {
        Transform _path = transform.Find(path);
        if (_path == null)
        {
            _path = transform.parent.Find(path);
        }
        foreach (Transform t in _path)
        {
            if (t.GetComponent<ButtonAction>().IsSingle)
            {
                NewInventoryItem itemTemp2 = t.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewInventoryItem;
                if (itemTemp2.UId == UId)
                {
                    t.SetParent(null);
                    Destroy(t.gameObject);
                    NeedsToRebuildInventory = true;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Matches plate tiles by what they display rather than by the stored item. extraParameters
    /// must hold "LPName", because the plate name is rebuilt from it exactly as CreateInventoryItem
    /// builds it.
    /// </summary>
    public void DeleteItem(string _ID, float _Condition, Color _Color, NewHash extraParameters, bool isExamined, string path)
    {
        Debug.Log("Delete item with _ID:" + _ID);
        // The percentage is rebuilt to compare with the shown text; a condition of 0.756 gives
        // 75.6, which rounds to "76%".
        string cond = Math.Round(_Condition * 100) + "%";
        Transform _path = transform.Find(path);
        if (_path == null)
        {
            _path = transform.parent.Find(path);
        }
        string PlateFromFile = extraParameters.GetFromKey("LPName") as string;
        if (PlateFromFile.Contains("["))
            PlateFromFile = PlateFromFile.Substring(0, PlateFromFile.IndexOf("["));
        string _ITEM_NAME = Localization.Instance.Get("GUI_LicensePlate") + " " + PlateFromFile + "\n" + extraParameters.GetFromKey("CustomLPN");
        Debug.Log("Delete item from " + path);
        foreach (Transform t in _path)
        {
            if (t.GetComponent<ButtonAction>().IsSingle)
            {
                NewInventoryItem itemTemp2 = t.GetComponent<ButtonAction>().Get().GetFromKey("Item") as NewInventoryItem;
                // The checks run from examined state through percentage, ID, name and colour, and
                // all five must agree before the tile is removed.
                if (itemTemp2.IsExamined == isExamined)
                {
                    if (t.transform.Find("ConditionPercentage").GetComponent<Text>().text == cond)
                    {
                        if (itemTemp2.ID == _ID)
                        {
                            if (t.transform.Find("Text").GetComponent<Text>().text == _ITEM_NAME)
                            {
                                if (t.transform.Find("Color").GetComponent<Image>().color == _Color)
                                {
                                    t.parent = null;
                                    Destroy(t.gameObject);
                                    NeedsToRebuildInventory = true;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public GameObject CreateGroupItem(NewGroupItem group, string path, NewHash hash, SortType sortType, string searchedText,
        string category)
    {
        // Builds a group tile under path, trying this transform first and then its parent. It
        // fills the name, condition, up to four thumbnails and the click hash, then names it with
        // the group's sort key.
        Transform _path = transform.Find(path);
        if (_path == null)
            _path = transform.parent.Find(path);
        GameObject t = Instantiate(Resources.Load("UI/NewInventoryGroupItem") as GameObject, _path, false);
        string specialParameters = string.Empty;
        if (group.ItemList.Count == 2 && GameInventory.Get().GetItemProperty(group.ItemList[0].ID).SpecialGroup == (int)SpecialGroup.Rim)
        {
            // Tire groups are recognised only when the group has exactly two parts and the first
            // part is a rim by SpecialGroup; the width and profile come from the second part and
            // the size and ET from the first, so both indexes must exist.
            specialParameters = " (" + group.ItemList[1].extraParameters.GetFromKey("Width") + "/" + group.ItemList[1].extraParameters.GetFromKey("Profile") + "R" +
group.ItemList[0].extraParameters.GetFromKey("Size") + ")";
            if (group.ItemList[0].extraParameters.ContainsKey("ET"))
                specialParameters = specialParameters + " " + Localization.Instance.Get("GUI_ShopET") + ":" + group.ItemList[0].extraParameters.GetFromKey("ET");
            // The unbalanced icon shows only when the rim stores "IsBalanced" as false; a missing
            // key means no icon.
            if (t.transform.Find("UnbalancedIcon"))
            {
                t.transform.Find("UnbalancedIcon").gameObject.SetActive(group.ItemList[0].extraParameters.ContainsKey("IsBalanced") && !(bool)group.ItemList[0].extraParameters.GetFromKey("IsBalanced"));
            }
            NewInventoryItem rim = group.ItemList[0];
            // The swatch follows the rim's "IsPainted" flag and takes the rim's colour only when
            // painted.
            bool isPainted = rim.extraParameters.ContainsKey("IsPainted") && (bool)rim.extraParameters.GetFromKey("IsPainted");
            Transform paintIcon = t.transform.Find("Color");
            if (paintIcon != null)
            {
                paintIcon.gameObject.SetActive(isPainted);
            }
            if (isPainted && paintIcon != null)
            {
                Color pColor = rim.GetItemColor();
                paintIcon.GetComponent<Image>().color = pColor;
            }
        }
        // Group names are localized through a key made of "!" followed by the group name.
        t.transform.Find("Text").GetComponent<Text>().text = Localization.Instance.Get("!" + group.GroupName) + specialParameters;
        string group_stan = Helper.GetGroupCondition(group);
        // A "?" from Helper means the group's condition is unknown, so the bar is emptied and "?"
        // is shown. Otherwise the average drives the fill, colour and percentage; an average of
        // 0.42 shows "42%".
        if (group_stan != "?")
        {
            t.transform.Find("Condition").GetComponent<Image>().fillAmount = Helper.GetAvargeGroupCondition(group);
            t.transform.Find("Condition").GetComponent<Image>().color = Helper.ConditionToColor(Helper.GetAvargeGroupCondition(group));
            t.transform.Find("ConditionPercentage").GetComponent<Text>().text = Math.Round(Helper.GetAvargeGroupCondition(group) * 100) + "%";
        }
        else
        {
            t.transform.Find("Condition").GetComponent<Image>().fillAmount = 0;
            t.transform.Find("ConditionPercentage").GetComponent<Text>().text = "?";
        }
        t.GetComponent<ButtonAction>().ShopGroup = "Group";
        t.GetComponent<ButtonAction>().IsSingle = false;
        // The tile has four thumbnail slots, Item1 to Item4. Members past the fourth get no
        // thumbnail, and unused slots keep their prefab state.
        for (int i = 0; i < 4; i++)
        {
            if (group.ItemList.Count > i)
            {
                t.transform.Find("Item" + (i + 1)).gameObject.SetActive(true);
                t.transform.Find("Item" + (i + 1)).GetComponent<Image>().sprite = GameInventory.Get().GetThumb(group.ItemList[i].ID);
            }
        }
        t.GetComponent<ButtonAction>().Set(hash);
        // The search filter below is checked against this sort key, not against the displayed text
        // as it is for single items.
        t.name = GetSortedName(group, sortType);
        // A new group goes to the top of the list until a later sort moves it.
        t.transform.SetAsFirstSibling();
        t.transform.Find("OptimizedBG").GetComponent<Image>().color = GlobalData.COLOR_ORANGE;
        t.SetActive(ContainsToCategory("Group", category) && ContainsToSearch(t.name, searchedText));

        NeedsToRebuildInventory = true;
        return t;
    }

    /// <summary>
    ///     Dodaje grupe przedmiotów o podanych właściwościach do listy
    /// </summary>
    public void AddGroup(NewGroupItem group, string path, NewHash hash, SortType sortType)
    {
        // Picks the search text and category for path the same way AddItem does, with the
        // inventory list also flagging a rebuild. The caller's hash goes to the tile unchanged,
        // and the warehouse lists are then re-sorted.
        string searchedText;
        string category;
        switch (path)
        {
            case "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content":
                searchedText = SearchedTextWarehouse;
                category = searchedCategoryWarehouse;
                break;
            case "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content":
                searchedText = SearchedTextWarehouse;
                category = searchedCategoryWarehouse;
                break;
            case "CanvasInventory/Inventory/Content/ScrollRect/Content":
                searchedText = SearchedTextWarehouse;
                category = searchedCategoryWarehouse;
                NeedsToRebuildInventory = true;
                break;
            default:
                searchedText = SearchedTextInventory;
                category = searchedCategoryInventory;
                break;
        }

        CreateGroupItem(group, path, hash, sortType, searchedText, category);
        if (path == "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content" ||
            path == "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content")
        {
            Transform _path = transform.Find(path);
            if (_path == null)
                _path = transform.parent.Find(path);
            SortChildren(_path.gameObject, sortType, false);
        }

    }


    /// <summary>
    /// Group tiles, where IsSingle is false, are matched by an int "UId" in their hash. That key
    /// must be in every hash passed to AddGroup, or the cast here fails. Only the first match is
    /// removed.
    /// </summary>
    public void DeleteGroup(int UId, string path)
    {
        Transform _path = transform.Find(path);
        if (_path == null)
        {
            _path = transform.parent.Find(path);
        }
        foreach (Transform t in _path)
        {
            if (!t.GetComponent<ButtonAction>().IsSingle)
            {
                int UIdFromTransform = (int)t.GetComponent<ButtonAction>().Get().GetFromKey("UId");
                if (UIdFromTransform == UId)
                {
                    t.SetParent(null);
                    Destroy(t.gameObject);
                    NeedsToRebuildInventory = true;
                    return;
                }
            }
        }
    }

    #region Menu

    /// <summary>
    /// Forwards the next or previous target change to the ItemsToChoose component under this
    /// transform.
    /// </summary>
    public void SmallItemsChangeTarget(bool moveNext)
    {
        transform.Find("ItemsToChoose").GetComponent<ItemsToChoose>().ChangeTarget(moveNext);
    }

    /// <summary>
    /// Returns the field's own list, so changes made by the caller change the menu's selection.
    /// </summary>
    public List<NewInventoryItem> GetSelectedItemsToCreateGroup()
    {
        return SelectedItemsToCreateGroup;
    }

    /// <summary>
    /// Puts the clicked item into the current slot and removes it from Inventory. When that slot
    /// was the one clicked and is not the last, the method moves to the next slot and fills the
    /// lower menu with the part that slot expects.
    /// </summary>
    public void SelectItemInCreateGroupMenu(NewHash hash, GameObject sender)
    {
        // ElementAtOrDefault gives null past the end, so a slot not yet in the list is appended.
        // With one item stored and CurrentSelectedBigItem at 1, the item is added as the second
        // entry.
        if (SelectedItemsToCreateGroup.ElementAtOrDefault(CurrentSelectedBigItem) != null)
            SelectedItemsToCreateGroup[CurrentSelectedBigItem] = hash.GetFromKey("Item") as NewInventoryItem;
        else
            SelectedItemsToCreateGroup.Add(hash.GetFromKey("Item") as NewInventoryItem);
        Inventory.Get().Delete(hash.GetFromKey("Item") as NewInventoryItem);
        // Example: with AmountOfBigItems at 2 and the current slot at 1, every slot is filled, so
        // nothing advances.
        if (CurrentSelectedBigItem == AmountOfBigItems - 1)
        {
            Debug.Log("Full");
            return;
        }
        // Clicking an item for a slot other than the current one stores it but does not advance.
        if (Convert.ToInt32(hash.GetFromKey("Index")) != CurrentSelectedBigItem)
            return;
        CurrentSelectedBigItem = CurrentSelectedBigItem + 1;

        // The TextAsset is loaded once and cached in the field, but it is parsed again on every
        // call.
        if (PartsVariantsTextAsset == null)
            PartsVariantsTextAsset = Resources.Load("Data/PartsVariants") as TextAsset;
        INIUnity partsVariants = INIFile.ReadTextAssets(PartsVariantsTextAsset).ToINIUnity();

        // The next part is looked up under a key built from "part" and the new slot number,
        // together with the first selected item's id from WhatIsMyID.
        string itemPart = partsVariants.GetString("part" + CurrentSelectedBigItem,
            GameInventory.Get().WhatIsMyID(SelectedItemsToCreateGroup[0].ID));
        // Any first item whose ID contains "rim" forces the next part to be "tire", whatever the
        // file says.
        if (SelectedItemsToCreateGroup[0].ID.Contains("rim"))
        {
            itemPart = "tire";
        }
        // An empty result means the part has no listed variant, so the menu closes instead of
        // opening an empty list.
        if (itemPart == string.Empty)
        {
            Hide("CreateGroupMenu");
            Debug.LogWarning("Nie ma tej czesci w PartsVariants");
            return;
        }
        else
        {
            StartCoroutine(CreateDownMenuFromItems(hash.GetFromKey("WindowType") as string, new[] { itemPart }, true));
        }
    }

    IEnumerator initSeparateGroupMenu(string windowName)
    {
        // The operation is set to Separate before the window name is checked, so it stays set even
        // when an unknown name ends the coroutine.
        currentOperationOnMachine = OperationOnMachine.Separate;
        string[] partName = new string[1];
        if (windowName == "TireSeparate")
        {
            partName[0] = "rim";
        }
        else if (windowName == "SpringSeparate")
        {
            partName[0] = "amortyzator-separate";
        }
        else yield break;
        string pathBigItems = "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content";
        // Each clean is waited for, so old tiles are gone before the new preview slot is created.
        yield return StartCoroutine(cleanElement(pathBigItems));
        yield return StartCoroutine(cleanElement("CreateGroupMenu/SmallItems/Scroll View/Viewport/Content"));
        // Separation uses a single preview slot, indexed 0 in its hash.
        AmountOfBigItems = 1;
        CurrentSelectedBigItem = 0;
        for (int i = 0; i < AmountOfBigItems; i++)
        {
            GameObject newItem = Instantiate(Resources.Load<GameObject>("UI/BigPreviewGroup"), transform.Find(pathBigItems), false);
            NewHash hash = new NewHash(new object[] { "WindowType", "Separate", "Type", "Separate", "ItemType", "Group", "Index", i, "Path", pathBigItems });
            newItem.GetComponent<ButtonAction>().Set(hash);
            SetActiveButton(newItem.GetComponent<Button>(), false);
        }
        // The lower menu opens only when the group inventory holds at least one group of this
        // part; otherwise an info window is shown and the menu stays hidden.
        if (GroupInventory.Get().GetGroupInventory(partName[0]).Count > 0)
        {
            StartCoroutine(CreateDownMenuFromItems(windowName, partName, false));
            Show("CreateGroupMenu");
        }
        else
        {
            ShowInfoWindow(Localization.Instance.Get("GUI_NieMaPrzedmiotowDoZalozenia"));
        }
    }

    #endregion
}

/*
 * Builds the on-screen control hints, turns input bindings into button sprite names, wires up and
 * fills the shop windows, and builds the showroom car picker. SetIODescription reads the
 * "Data/desc" text asset once and caches it in ioDescripton. It fills five hint rows from that
 * data, with entries drawn from a pool, and sends logo entries through GetAssignedButton to
 * Rewired's player 0 maps. ConnectShop must run before CreateShop, because CreateShop resolves
 * every path through the Shop transform that ConnectShop stores; CreateShop then builds one home
 * icon and one window for each non-empty Shop0 to Shop10 group of shopConfig. In console mode the
 * shop and car lists also get UIGridManager components for gamepad navigation, and
 * PrepareSelectCarMenu builds the car buttons only once, guarded by IsPreparedSelectCarMenu.
 */
using System;
using Rewired;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.UI.Extensions;
using INI;
using FileLoader;

public partial class UIManager : MonoBehaviour {
    /// <summary>
    /// The label text and the hint panel update separately: the label changes whenever description
    /// differs from previousText, while the panel is rebuilt only when ready is set and type1
    /// differs from previousUIHelper.
    /// </summary>
    public void SetIODescription(string description, UIHelper type1) {
        // If the setting is on then disable the UI
        if (Singleton<DifficultyManager>.Instance && Singleton<DifficultyManager>.Instance.IsSettingActive("DisableUI")) {
            return;
        }

        if (previousText != description) {
            // A missing IODescription label returns early, so the panel rebuild below is skipped
            // as well.
            if (!IODescription) {
                return;
            }

            IODescription.text = description;
            previousText = description;
        }

        // ready is cleared for the length of a rebuild, and the previousUIHelper check stops
        // repeated calls from rebuilding the same hints; for example, two calls in a row with
        // ShowroomSelectCar rebuild only on the first.
        if (!ready || previousUIHelper == type1) {
            return;
        }

        // Entries from the previous hint set go back to the pool before new ones are taken from
        // it.
        cleanDescription();
        ready = false;
        previousUIHelper = type1;

        // The description data is parsed on first use and then reused for every later call.
        if (ioDescripton == null) {
            TextAsset text = Resources.Load("Data/desc", typeof(TextAsset)) as TextAsset;
            ioDescripton = INIFile.ReadTextAssets(text);
        }

        // Any running tween is cancelled first, so it cannot overwrite the start alpha and
        // position set just below.
        LeanTween.cancel(textDescription.gameObject);

        textDescription.GetComponent<CanvasGroup>().alpha = CONST_DESCRIPTION_ALPHA_FROM;
        textDescription.GetComponent<RectTransform>().localPosition =
            GameSettings.ConsoleMode ? CONST_CONSOLE_DESCRIPTION_MOVE_START : CONST_DESCRIPTION_MOVE_START;

        // Rows 0 to 4 use the first five children of textDescription, which must exist.
        for (var d = 0; d <= 4; d++) {
            GameObject child = textDescription.GetChild(d).gameObject;
            child.SetActive(true);

            // Entries are looked up by a name such as description0 or logo0 together with the
            // UIHelper name plus the row index, for example "ShowroomSelectCar2". A row is hidden
            // when both its index-0 description and its index-0 logo are empty.
            if (ioDescripton.GetString("description0", type1.ToString() + d, string.Empty) == string.Empty
                && ioDescripton.GetString("logo0", type1.ToString() + d, string.Empty) == string.Empty) {
                child.SetActive(false);
            }

            // Each row checks slots 0 to 24 one by one, so gaps are allowed. Within one index the
            // text is added before the button images, so the row's order follows the index.
            for (var i = 0; i <= 24; i++) {
                if (ioDescripton.GetString("description" + i, type1.ToString() + d, string.Empty) != string.Empty) {
                    GameObject item = GetFromDescriptionPool(DescriptionType.Text);
                    item.transform.SetParent(child.transform);
                    // The stored value is a localization key and goes through Localization before
                    // it is shown.
                    item.GetComponent<Text>().text = Localization.Instance.Get(ioDescripton.GetString("description" + i, type1.ToString() + d, string.Empty));
                }

                if (ioDescripton.GetString("logo" + i, type1.ToString() + d, string.Empty) != string.Empty) {
                    // A logo value is an input action name; every button bound to it gets its own
                    // image.
                    List<string> buttons = GetAssignedButton(ioDescripton.GetString("logo" + i, type1.ToString() + d, string.Empty));

                    foreach (string button in buttons) {
                        GameObject item = GetFromDescriptionPool(DescriptionType.Image);
                        item.transform.SetParent(child.transform);

                        // Console sprites carry an "Xbox " prefix, for example
                        // "Sprites/Buttons/Xbox Cross" instead of "Sprites/Buttons/Cross".
                        if (GameSettings.ConsoleMode) {
                            item.GetComponent<Image>().sprite = Resources.Load("Sprites/Buttons/Xbox " + button, typeof(Sprite)) as Sprite;
                        } else {
                            item.GetComponent<Image>().sprite = Resources.Load("Sprites/Buttons/" + button, typeof(Sprite)) as Sprite;
                        }
                    }
                }
            }
        }

        // The panel eases from the start position and alpha set above to the end values, with
        // separate durations for the move and the fade.
        LeanTween.move(textDescription.GetComponent<RectTransform>(),
            GameSettings.ConsoleMode ? CONST_CONSOLE_DESCRIPTION_MOVE_END : CONST_DESCRIPTION_MOVE_END,
            CONST_DESCRIPTION_MOVE_TIME).setEase(LeanTweenType.easeOutCubic);
        LeanTween.alphaCanvas(textDescription.GetComponent<CanvasGroup>(),
            CONST_DESCRIPTION_ALPHA_TO, CONST_DESCRIPTION_ALPHA_TO_TIME).setEase(LeanTweenType.easeOutCubic);

        ready = true;
    }

    /// <summary>
    /// In console mode a fixed set of UI pseudo-actions map straight to sprite names, and any other
    /// action is looked up on the joystick maps. On PC the mouse bindings come first, then the
    /// keyboard ones; each lookup removes only its own duplicates, so a name found on both devices
    /// appears twice.
    /// </summary>
    public List<string> GetAssignedButton(string actionName) {
        List<string> buttons = new List<string>();

        if (GameSettings.ConsoleMode) {
            switch (actionName) {
                case "UIHorizontal":
                buttons.Add("Horizontal");
                    break;

                case "UIVertical":
                    buttons.Add("Vertical");
                    break;

                case "UICross":
                    buttons.Add("Cross");
                    break;

                case "UIStick":
                    buttons.Add("Stick");
                    break;

                case "UIStickLeft":
                    buttons.Add("Stick L");
                    break;

                case "UIStickRight":
                    buttons.Add("Stick R");
                    break;

                case "UIShoulders":
                    buttons.Add("Shoulders");
                    break;

                default:
                    buttons.AddRange(GetAsisignedButtonsToController(ControllerType.Joystick, actionName));
                    break;
            }
        } else {
            buttons.AddRange(GetAsisignedButtonsToController(ControllerType.Mouse, actionName));
            buttons.AddRange(GetAsisignedButtonsToController(ControllerType.Keyboard, actionName));
        }

        return buttons;
    }

    /// <summary>
    /// Walks player 0's button maps of controller type ct that contain actionName and collects
    /// their element identifier names, each only once.
    /// </summary>
    public List<string> GetAsisignedButtonsToController(ControllerType ct, string actionName) {
        var player = ReInput.players.GetPlayer(0);
        List<string> buttons = new List<string>();

        foreach (var map in player.controllers.maps.ButtonMapsWithAction(ct, actionName, false)) {
            InputAction action = ReInput.mapping.GetAction(map.actionId);

            string displayText = action.descriptiveName;
            var elementIdentifierName = map.elementIdentifierName.ToString();

            if (action.type == InputActionType.Axis) {
                if (map.axisContribution == Pole.Positive) {
                    displayText = !string.IsNullOrEmpty(action.positiveDescriptiveName) ? action.positiveDescriptiveName : (action.descriptiveName + " +");
                } else {
                    displayText = !string.IsNullOrEmpty(action.negativeDescriptiveName) ? action.negativeDescriptiveName : (action.descriptiveName + " -");
                }
            }

            // If two maps bind the same element, that element appears in the result only once.
            if (!buttons.Contains(elementIdentifierName)) {
                buttons.Add(elementIdentifierName);
            }
        }

        return buttons;
    }

    /// <summary>
    /// Works like GetAsisignedButtonsToController but keeps every map's element, including repeats,
    /// in map order.
    /// </summary>
    public List<string> RebindGetAssignedButton(ControllerType ct, string actionName) {
        var player = ReInput.players.GetPlayer(0);
        List<string> buttons = new List<string>();

        foreach (var map in player.controllers.maps.ButtonMapsWithAction(ct, actionName, false)) {
            InputAction action = ReInput.mapping.GetAction(map.actionId);

            string displayText = action.descriptiveName;
            var elementIdentifierName = map.elementIdentifierName.ToString();

            if (action.type == InputActionType.Axis) {
                if (map.axisContribution == Pole.Positive) {
                    displayText = !string.IsNullOrEmpty(action.positiveDescriptiveName) ? action.positiveDescriptiveName : (action.descriptiveName + " +");
                } else {
                    displayText = !string.IsNullOrEmpty(action.negativeDescriptiveName) ? action.negativeDescriptiveName : (action.descriptiveName + " -");
                }
            }

            buttons.Add(elementIdentifierName);
        }

        return buttons;
    }

    /// <summary>
    /// Moves every entry of every hint row back under poolParent and deactivates it, then hides all
    /// the rows.
    /// </summary>
    private void cleanDescription() {
        foreach (Transform child in textDescription) {
            // The counter goes down and up again each pass and so stays at zero. Reparenting
            // removes the first child from the row, so the loop keeps taking child 0 until
            // childCount reaches zero.
            for (var c = 0; c < child.childCount; c--, c++) {
                Transform desc = child.GetChild(c);
                desc.SetParent(poolParent);
                desc.gameObject.SetActive(false);
            }
        }

        // The rows stay hidden until SetIODescription turns them on again one by one.
        foreach (Transform d in textDescription) {
            d.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the shop root for CreateShop and wires the top-bar buttons. Each button's code-added
    /// listeners are removed before the new one is added, so calling this more than once does not
    /// stack handlers.
    /// </summary>
    public void ConnectShop(Transform t) {
        Shop = t;

        Transform buttonsTransform = Shop.Find("HomePage/Buttons");
        UIGridManager homePageGridManager = null;

        // The home grid is taken only in console mode; the close handler uses it to clear the
        // gamepad selection before leaving the shop.
        if (GameSettings.ConsoleMode && buttonsTransform != null) {
            homePageGridManager = buttonsTransform.GetComponent<UIGridManager>();
        }

        Transform buttonClose = Shop.Find("HomePage/Top/TopContainer/ButtonClose");

        if (buttonClose) {
            buttonClose.GetComponent<Button>().onClick.RemoveAllListeners();
            buttonClose.GetComponent<Button>().onClick.AddListener(() => {
                if (GameSettings.ConsoleMode && homePageGridManager != null) {
                    homePageGridManager.DeselectCurrent();
                }

                GameScript.Get().ExitFromShop();
            });
        }

        Transform buttonExit = Shop.Find("HomePage/Top/BottomContainer/ButtonBack");

        if (buttonExit) {
            buttonExit.GetComponent<Button>().onClick.RemoveAllListeners();
            buttonExit.GetComponent<Button>().onClick.AddListener(() => {
                BackToHomePage();
            });
        }

        Transform buttonNext = Shop.Find("HomePage/Top/BottomContainer/ButtonNext");

        if (buttonNext) {
            buttonNext.GetComponent<Button>().onClick.RemoveAllListeners();
            buttonNext.GetComponent<Button>().onClick.AddListener(() => {
                OpenPrevPage();
            });
        }

        Transform buttonHome = Shop.Find("HomePage/Top/BottomContainer/ButtonHome");

        // Both Back and Home return to the home page.
        if (buttonHome) {
            buttonHome.GetComponent<Button>().onClick.RemoveAllListeners();
            buttonHome.GetComponent<Button>().onClick.AddListener(() => {
                BackToHomePage();
            });
        }
    }

    /// <summary>
    /// Uses the same content path and the column count 6 that CreateShop uses for the store grids.
    /// </summary>
    public void ReindexCurrentShopPage() {
        if (GameSettings.ConsoleMode && currentShopPageGridManager != null) {
            currentShopPageGridManager.ReIndex(true, "Scroll View/Viewport/Content", 6, 0, true);
        }
    }

    /// <summary>
    /// The Shop transform must already be set by ConnectShop and must contain "HomePage/Buttons",
    /// because that lookup is dereferenced right away.
    /// </summary>
    public void CreateShop() {
        var iniFile = new IniFile(shopConfig);
        GameObject window = Resources.Load("UI/ShopButton", typeof(GameObject)) as GameObject;

        GameObject templateWindow = Resources.Load("UI/ShopWindowTemplate", typeof(GameObject)) as GameObject;


        UIGridManager homePageGridManager = Shop.Find("HomePage/Buttons").GetComponent<UIGridManager>();

        if (GameSettings.ConsoleMode) {
            if (homePageGridManager != null) {
                homePageGridManager.enabled = true;
                homePageGridManager.holdToScroll = true;
            }

            Shop.gameObject.AddComponent<ShopNavigationManager>();
        }

        // Groups Shop0 to Shop10 are read, eleven in all; empty groups are skipped, so the
        // numbering may have gaps.
        for (var i = 0; i <= 10; i++) {
            GameObject icon;

            iniFile.BeginGroup("Shop" + i);
            var keys = iniFile.values;

            if (keys.Count == 0) {
                iniFile.EndGroup();
                continue; // No item
            }

            // The icon goes under the home page buttons, and the window becomes a sibling of Shop
            // under Shop.parent, starting invisible through a CanvasRenderer alpha of 0.
            icon = Instantiate(window, Shop.Find("HomePage/Buttons"), false);
            GameObject windowshop = Instantiate(templateWindow, Shop.parent, false);
            windowshop.GetComponent<CanvasRenderer>().SetAlpha(0f);

            // aaaa holds the window name set by the shopname key, so sortbuttons only finds its
            // target when shopname comes earlier in the same group.
            string aaaa = string.Empty;

            for (var c = 0; c < keys.Count; c++) {
                var thisValue = keys[c];
                switch (thisValue.key) {
                    case "dlc":
                        // If the DLC is not owned, setting c to keys.Count ends the key loop, so
                        // the keys after dlc are never applied. Destroy takes effect later in the
                        // frame, so the Text loop below still runs once on this window.
                        if (!SteamScript.GetDLC(Convert.ToInt32(thisValue.value))) {
                            c = keys.Count;
                            Destroy(icon);
                            Destroy(windowshop);
                        }

                        break;
                    case "name":
                        icon.GetComponent<ShopIcon>().SetText(thisValue.value);
                        break;
                    case "iconName":
                        icon.GetComponent<ShopIcon>().SetImage(thisValue.value);
                        break;
                    case "pageAdress":
                        icon.GetComponent<ShopIcon>().pageAdress = thisValue.value;
                        break;
                    case "inside_baner":
                        windowshop.transform.Find("Banner").GetComponent<Image>().sprite = Resources.Load("ShopIcons/" + thisValue.value, typeof(Sprite)) as Sprite;
                        break;
                    case "filled_background":
                        Sprite filled = Resources.Load("ShopsFill/" + thisValue.value, typeof(Sprite)) as Sprite;
                        windowshop.transform.Find("RightAlpha").GetComponent<Image>().sprite = filled;
                        windowshop.transform.Find("LeftAlpha").GetComponent<Image>().sprite = filled;
                        break;

                    // The window is renamed to the shop name because every later Find under
                    // Shop.parent locates it by that name. The search button and the Enter key
                    // both search through this shop's icon.
                    case "shopname":
                        icon.GetComponent<ShopIcon>().SetWhatOpens(thisValue.value);
                        windowshop.name = thisValue.value;
                        windowshop.transform.Find("SearchButton").GetComponent<Button>().onClick.AddListener(icon.GetComponent<ShopIcon>().RunSearch);
                        windowshop.GetComponentInChildren<InputFieldEnterSubmit>().EnterSubmit.AddListener((text) => {
                            icon.GetComponent<ShopIcon>().Search(text);


                            // In console mode a search resets the category to 0 and re-indexes the
                            // grid so gamepad navigation covers the filtered list.
                            if (GameSettings.ConsoleMode) {
                                SetCategoryForCurrentShop(0);

                                if (currentShopPageGridManager != null) {
                                    currentShopPageGridManager.ReIndex(true, "Scroll View/Viewport/Content", 6, 0, true);
                                    currentShopPageGridManager.IgnoreNextSubmit();
                                    currentShopPageGridManager.SetEnabled(true);
                                }
                            }
                        });

                        GameObject prefab = Resources.Load("UI/NewShopItem") as GameObject;
                        List<GameInventory.PartProperty> sortedItems = GameInventory.Get().GetItems((thisValue.value));
                        // Items are sorted by localized name, so the order follows the current
                        // language.
                        sortedItems = sortedItems.OrderBy(x => x.LocalizedName).ToList();

                        UIGridManager storeGridManager = null;

                        if (GameSettings.ConsoleMode) {
                            Action buyItemFromStoreAction = () => {
                                icon.GetComponent<ShopIcon>().OpenShop();
                            };

                            if (homePageGridManager != null) {
                                homePageGridManager.AddGridItem(icon.GetComponent<ShopIcon>(), buyItemFromStoreAction);
                            }

                            storeGridManager = Shop.parent.Find(windowshop.name).gameObject.AddComponent<UIGridManager>();

                            // Rows come from integer division by 6 columns, for example 20 items
                            // give 3 rows. LicensePlateShop is sized further down from its plate
                            // count instead.
                            if (storeGridManager != null && thisValue.value != "LicensePlateShop") {
                                storeGridManager.SetGridSize(6, sortedItems.Count / 6);
                                storeGridManager.holdToScroll = true;
                            }
                        }


                        aaaa = windowshop.name;

                        foreach (GameInventory.PartProperty itemInShop in sortedItems) {
                            // Items with SpecialGroup 1 are left out, as are items whose DLC,
                            // checked with the item's DLC value minus one, is not owned.
                            if (itemInShop.SpecialGroup != 1 && SteamScript.GetDLC(itemInShop.DLC - 1)) {
                                GameObject newShopItem = prefab;

                                string displayTitle = itemInShop.LocalizedName;

                                newShopItem = Instantiate(newShopItem, Shop.parent.Find(windowshop.name + "/Scroll View/Viewport/Content"), false);
                                newShopItem.name = displayTitle;

                                newShopItem.transform.Find("InventoryItem").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(itemInShop.ID);

                                newShopItem.transform.Find("Text").GetComponent<TextLocalizeShopItem>().SetText(itemInShop.ID);
                                string precalcPrice = "0";

                                // SpecialGroup 6 and 7 show a "from" price taken from the lowest
                                // tire or rim price; all other items show Price. The currency text
                                // is appended in every case.
                                if (itemInShop.SpecialGroup == 6) {
                                    precalcPrice = Localization.Instance.Get("GUI_PriceFrom") + " " + Helper.GetMinTirePrice(itemInShop.ID);
                                } else if (itemInShop.SpecialGroup == 7) {
                                    precalcPrice = Localization.Instance.Get("GUI_PriceFrom") + " " + Helper.GetMinRimPrice(itemInShop.ID);
                                } else {
                                    precalcPrice = itemInShop.Price.ToString();
                                }

                                newShopItem.transform.Find("Price").GetComponent<Text>().text = precalcPrice + Localization.Instance.Get("GUI_Waluta");
                                newShopItem.GetComponent<ButtonAction>().ShopGroup = itemInShop.ShopGroup;
                                newShopItem.GetComponent<ButtonAction>().IsSingle = true;

                                // NewHash takes its array as alternating key and value pairs.
                                newShopItem.GetComponent<ButtonAction>().Set(new NewHash(new object[] {
                                    "WindowType", "Shop",
                                    "ShopName", windowshop.name,
                                    "Type", "BuyItem",
                                    "Price", itemInShop.Price,
                                    "PartName", itemInShop.ID
                                }));

                                if (GameSettings.ConsoleMode) {
                                    // The gamepad action simulates a click, so buying by
                                    // controller goes through the same ButtonAction path as a
                                    // mouse click.
                                    Action buyItemFromStoreAction = () => {
                                        newShopItem.GetComponent<ButtonAction>().SimulateClick();
                                    };

                                    ShopItemButton shopItemButton = newShopItem.AddComponent<ShopItemButton>();

                                    if (storeGridManager != null) {
                                        storeGridManager.AddGridItem(shopItemButton, buyItemFromStoreAction);
                                    }
                                }

                                Branding(newShopItem, itemInShop.ID);

                                // The item's tuning Power is shown, and then the background colour
                                // is picked by ID: IDs starting with "t_" get ITEM_TUNING, all
                                // others ITEM_NORMAL.
                                UpdateTuningValue(newShopItem, GameInventory.Get().GetTuningProperty(itemInShop.ID).Power, 1f, 0);

                                ((Graphic)newShopItem.transform.Find("OptimizedBG").GetComponent<Image>()).color =
                                    itemInShop.ID.StartsWith("t_") ? GlobalData.ITEM_TUNING : GlobalData.ITEM_NORMAL;
                            }
                        }

                        // The license plate shop lists every plate after any regular items added
                        // above.
                        if (thisValue.value == "LicensePlateShop") {
                            List<LicensePlate> allLicensePlates = GameInventory.Get().GetAllLicensePlates();

                            if (GameSettings.ConsoleMode && storeGridManager != null) {
                                storeGridManager.SetGridSize(6, allLicensePlates.Count / 6);
                                storeGridManager.holdToScroll = true;
                            }

                            foreach (LicensePlate lp in allLicensePlates) {
                                Texture2D tex = lp.texture as Texture2D;
                                GameObject newShopItem = prefab;

                                int price = 100;

                                newShopItem = Instantiate(newShopItem, Shop.parent.Find(windowshop.name + "/Scroll View/Viewport/Content"), false);

                                // The sprite covers the whole plate texture, with a centred pivot
                                // and 100 pixels per unit.
                                newShopItem.transform.Find("InventoryItem").GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);
                                newShopItem.transform.Find("Text").GetComponent<TextLocalizeShopItem>().IsLicensePlate = true;
                                newShopItem.transform.Find("Text").GetComponent<TextLocalizeShopItem>().SetText("^GUI_LicensePlate " + lp.name);
                                newShopItem.transform.Find("Price").GetComponent<Text>().text = Helper.MoneyToString(price);
                                newShopItem.GetComponent<ButtonAction>().ShopGroup = "LicensePlateShop";
                                newShopItem.GetComponent<ButtonAction>().IsSingle = true;

                                newShopItem.GetComponent<ButtonAction>().Set(new NewHash(new object[] {
                                    "WindowType", "Shop",
                                    "ShopName", windowshop.name,
                                    "Type", "BuyItem",
                                    "Price", 200,
                                    "PartName", lp.name
                                }));


                                // An aspect ratio of 2 makes the image twice as wide as it is
                                // tall; the brand element is hidden for plates.
                                newShopItem.GetComponentInChildren<AspectRatioFitter>().aspectRatio = 2;
                                newShopItem.transform.Find("Brand").gameObject.SetActive(false);
                                ((Graphic)newShopItem.transform.Find("OptimizedBG").GetComponent<Image>()).color = GlobalData.ITEM_NORMAL;

                                if (GameSettings.ConsoleMode) {
                                    Action buyItemFromStoreAction = () => {
                                        newShopItem.GetComponent<ButtonAction>().SimulateClick();
                                    };

                                    ShopItemButton shopItemButton = newShopItem.AddComponent<ShopItemButton>();

                                    if (storeGridManager != null) {
                                        storeGridManager.AddGridItem(shopItemButton, buyItemFromStoreAction);
                                    }
                                }
                            }
                        }

                        break;
                    case "sortbuttons":

                        // The value is a comma-separated list of categories; each gets a
                        // SortButton labelled "CAT_" plus its name that acts on this window's
                        // content.
                        string[] sortButtonsNames = thisValue.value.Split(',');
                        for (int buttonCounter = 0; buttonCounter < sortButtonsNames.Length; buttonCounter++) {
                            GameObject sortButton = Instantiate(Resources.Load("UI/SortButton", typeof(GameObject)) as GameObject, Shop.parent.Find(aaaa + "/SortButtons"));

                            sortButton.GetComponent<SortButton>().SetWindowType(
                                new[] {"CanvasShop/" + aaaa + "/Scroll View/Viewport/Content"});

                            sortButton.transform.GetChild(0).GetComponent<TextLocalize>().SetText("CAT_" + sortButtonsNames[buttonCounter]);

                            sortButton.GetComponent<SortButton>().SetType(sortButtonsNames[buttonCounter]);
                            // FillEnd is moved last after every button is added, so it stays after
                            // all of them.
                            Shop.parent.Find(aaaa + "/SortButtons/FillEnd").SetAsLastSibling();
                        }

                        break;
                }

                // This runs after every key of the group, not once per group, so Text components
                // created by any key end up disabled.
                Text[] childList = windowshop.GetComponentsInChildren<Text>();
                for (var d = 0; d < childList.Length; d++) {
                    childList[d].enabled = false;
                }
            }

            iniFile.EndGroup();
        }


    }

    /// <summary>
    /// Waits frame by frame until the car bundles, localization and inventory are ready; a null
    /// singleton skips its wait. The car buttons are built only on the first call, and every call
    /// fades the panel in and marks it active.
    /// </summary>
    public IEnumerator PrepareSelectCarMenu(bool carIsLoaded = false) {
        // Wait for loading car infos
        while (Singleton<CarBundleLoader>.Instance != null && !Singleton<CarBundleLoader>.Instance.Ready) {
            yield return new WaitForEndOfFrame();
        }

        while (Localization.Instance != null && !Localization.Instance.IsReady) {
            yield return new WaitForEndOfFrame();
        }

        while (GameInventory.Get() != null && !GameInventory.Get().IsReady) {
            yield return new WaitForEndOfFrame();
        }

        // In console mode, gamepad focus moves from the showroom button list to the car grid, and
        // the hints that match carIsLoaded are shown.
        if (GameSettings.ConsoleMode) {
            UIListManager buttonsShowroom = transform.Find("ShowroomPanel/Buttons").GetComponent<UIListManager>();

            Transform content = transform.Find("ShowroomSelectCar/Content/ScrollRect/Content");

            // Reuses the grid manager if one is already on the content, otherwise adds one.
            UIGridManager gridManager = content.gameObject.GetComponent<UIGridManager>() == null
                ? content.gameObject.AddComponent<UIGridManager>()
                : content.gameObject.GetComponent<UIGridManager>();
            gridManager.SetEnabled(true);

            if (buttonsShowroom) {
                buttonsShowroom.DeselectCurrent();
                buttonsShowroom.enabled = false;
                buttonsShowroom.SetEnabled(false);
            }

            if (carIsLoaded) {
                SetIODescription(string.Empty, UIHelper.ShowroomSelectCarWithExit);
            } else {
                SetIODescription(string.Empty, UIHelper.ShowroomSelectCar);
            }
        }


        if (transform.Find("CarPaintMenu") != null) {
            transform.Find("CarPaintMenu").gameObject.SetActive(false);
            SetWindowActive(UIWindows.CarPaintMenu, false);
        }

        transform.Find("ShowroomSelectCar").GetComponent<CanvasGroup>().blocksRaycasts = true;

        if (!IsPreparedSelectCarMenu) {
            Transform content = transform.Find("ShowroomSelectCar/Content/ScrollRect/Content");
            UnityEngine.Object buttonWindow = Resources.Load("UI/SelectCarButton");


            List<CarConfigData> carList = Singleton<CarBundleLoader>.Instance.CarNames();

            UIGridManager storeGridManager = content.gameObject.GetComponent<UIGridManager>() == null
                ? content.gameObject.AddComponent<UIGridManager>()
                : content.gameObject.GetComponent<UIGridManager>();

            if (GameSettings.ConsoleMode && storeGridManager != null) {
                storeGridManager.enabled = true;
                storeGridManager.holdToScroll = true;
            }

            // Cars are ordered by CarID, so the button order does not depend on the loader's
            // order.
            carList = carList.OrderBy(x => x.CarID).ToList();
            CarLoader carLoader = FindObjectOfType<CarLoader>();

            if (GameSettings.ConsoleMode && storeGridManager != null) {
                // Rows come from integer division by 4 columns, for example 10 cars give 2 rows.
                storeGridManager.SetGridSize(4, carList.Count / 4);
            }

            for (int i = 0; i < carList.Count; i++) {
                var go = Instantiate(buttonWindow, content) as GameObject;
                // The thumbnail key repeats the car ID around a dash, for example "abc-abc" for
                // CarID "abc".
                go.transform.Find("CarImage").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(carList[i].CarID + "-" + carList[i].CarID);
                go.transform.Find("TextCarName").GetComponent<Text>().text = Singleton<CarBundleLoader>.Instance.GetCarName(carList[i].CarID);

                NewHash hash = new NewHash(new object[] {
                    "WindowType", "ShowroomPanel",
                    "Type", "SelectCarInShowRoom",
                    "CarName", carList[i].CarID,
                    "CarLoader", carLoader
                });

                go.GetComponent<ButtonAction>().Set(hash);


                if (GameSettings.ConsoleMode) {
                    SelectCarButton buttonCar = go.GetComponent<SelectCarButton>();

                    if (buttonCar != null && storeGridManager != null) {
                        Action buyItemFromStoreAction = () => {
                            go.GetComponent<ButtonAction>().SimulateClick();
                        };

                        storeGridManager.AddGridItem(buttonCar, buyItemFromStoreAction);
                    }
                }


                // The scale is reset to 1 after the button is placed under content.
                go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                SetRibbon(go.transform, carList[i].CarID);
            }

            // The first car is selected only after every button has been added to the grid.
            if (GameSettings.ConsoleMode && storeGridManager != null) {
                storeGridManager.SelectFirst();
                storeGridManager.SetEnabled(true);

                content.parent.GetComponent<ScrollToSelectedNew>().enabled = true;
            }

            // Set once the build finishes, so later calls skip straight to the fade-in.
            IsPreparedSelectCarMenu = true;
        }

        LeanTween.alphaCanvas(transform.Find("ShowroomSelectCar").GetComponent<CanvasGroup>(), 1, 0.2f).setEase(LeanTweenType.easeOutQuad);

        SetWindowActive(UIWindows.ShowroomSelectCar, true);

        // The showroom dropdown is made non-interactive while the car picker is open.
        if (transform.Find("ShowroomPanel/Buttons/Dropdown") != null) {
            transform.Find("ShowroomPanel/Buttons/Dropdown").GetComponent<Dropdown>().interactable = false;
            transform.Find("ShowroomPanel/Buttons/Dropdown").GetComponent<ButtonAction>().interactable = false;
        }
    }
}

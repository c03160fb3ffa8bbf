/*
 * Builds this UIManager's modal popups and the sliding shop list: text-input windows for renaming,
 * confirmation windows, the buy-options panel, and the error and info windows. Most windows are
 * either instantiated from Resources under the "Ask" or "Info" child or are an existing child that
 * gets switched on. A blocker is placed behind them with SetBlocker, and the window's
 * AskWindowBehaviour receives a NewHash. That hash carries a "Type", a "WindowType" and, for
 * "RunAction" windows, the Action delegate to run. The InputWindow field is shared between the
 * rename methods and their callbacks. The _isShowedShopList flag tracks the shop list's open state
 * across the show, hide and toggle methods.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// Opens a rename prompt for the warehouse by reusing the profile-name input window layout. The
    /// window's hash has Type "RunAction", and its "Action" entry logs a message and calls test(),
    /// which performs the actual rename.
    /// </summary>
    public void ChangeWarehouseName()
    {
        // Stored in the shared InputWindow field because test() reads the typed text back from it
        // later. Passing false keeps the prefab's local layout under the "Ask" container instead
        // of its world position.
        InputWindow = Instantiate(Resources.Load("UI/InputWindow"), this.transform.Find("Ask"), false) as GameObject;

        Action action = (delegate {

            Debug.Log("Start change warehouse name");
            test();
        });

        NewHash Hash = new NewHash("WindowType", "GetProfileName", "Type", "RunAction", "Action", action);

        InputWindow.GetComponent<AskWindowBehaviour>().hashtable = Hash;
        // The window is made usable at once, without the fade-in that ShowInputWindow uses.
        InputWindow.GetComponent<CanvasGroup>().interactable = true;
        InputWindow.GetComponent<CanvasGroup>().blocksRaycasts = true;

        InputWindow.transform.Find("Text").GetComponent<TextLocalize>().SetText("M_WAR_CHANGE_NAME");



        // The blocker goes on the window's parent, the "Ask" container.
        SetBlocker(InputWindow.transform.parent);
        // Focuses the input field so typing goes straight into it without a click first.
        GetEventSystem().SetSelectedGameObject(InputWindow.transform.Find("InputField").gameObject);
    }

	/// <summary>
	/// Swaps the window's hash for a "ChangeWarehouseName" hash that carries the typed text as
	/// "NewName", then calls ButtonAccept. The swap must happen first, so the accept handling sees
	/// the rename data and not the RunAction hash that led here. Requires InputWindow to still
	/// point at the open window.
	/// </summary>
	public void test()
	{
		string newName = InputWindow.transform.Find("InputField").GetComponent<InputField>().text;
		InputWindow.GetComponent<AskWindowBehaviour>().hashtable = new NewHash("WindowType", "GetStringWindow", "Type", "ChangeWarehouseName", "NewName", newName);
		InputWindow.GetComponent<AskWindowBehaviour>().ButtonAccept();
		
		// Afterwards the blocker is removed and the shared field is cleared, so a later prompt
		// starts from an empty field.
		DisableBlocker();
		InputWindow = null;
	}

    /// <summary>
    /// Only the "GetProfileName" window type is handled; any other value does nothing.
    /// </summary>
    public void ShowInputWindow(string windowType)
    {
        if (windowType == "GetProfileName") {
            // Assumes a SettingsDrawer exists in the scene. The result is used without a null
            // check, both here and inside the callbacks below.
            SettingsDrawer drawer = UnityEngine.Object.FindObjectOfType<SettingsDrawer>();
            
            // Freezes the drawer's horizontal and vertical navigation while the prompt is open.
            // The accept action turns one of these back on.
            drawer.horizontalMoveBlocker.SetActive(false);
            drawer.verticalItemsMove.Disable();
            drawer.horizontalItemsMove.DisableMove();

            InputWindow = Instantiate(Resources.Load("UI/InputWindow"), this.transform.Find("Ask"), false) as GameObject;

            SetBlocker(this.transform.Find("Ask"));

            InputWindow.transform.Find("Text").GetComponent<TextLocalize>().SetText("M_WpiszNazweProfilu");
            
            // Runs when the prompt is accepted. An empty or null name returns early and leaves the
            // window open, so the player can keep typing.
            Action action = delegate () {
                string newName = InputWindow.transform.Find("InputField").GetComponent<InputField>().text;
                
                if (string.IsNullOrEmpty(newName)) {
                    return;
                }

                // Change name for selected profile
                ProfileManager.Get().selectedProfile = ProfileManager.Get().createProfileFor;
                // Names the profile and saves, then refreshes the main menu's player data so the
                // new name shows.
                ProfileManager.Get().SetNameForProfile(newName, ProfileManager.Get().createProfileFor);
                ProfileManager.Get().Save();

                // Update
                FindObjectOfType<MainMenuManager>().UpdatePlayerData();
                // The window is closed and the shared field cleared before drawer movement is
                // restored.
                InputWindow.GetComponent<AskWindowBehaviour>().CloseWindow();
                InputWindow = null;

                // If the settings drawer is open, vertical movement comes back and the "Profiles"
                // list is redrawn to show the new name. Otherwise only horizontal movement is
                // re-enabled.
                if (drawer.SettingsIsDrawer) {
                    drawer.verticalItemsMove.Enable();
                    drawer.DrawFor("Profiles");
                } else {
                    drawer.horizontalItemsMove.EnableMove();
                }
            };

            NewHash Hash = new NewHash("WindowType", "GetProfileName", "Type", "RunAction", "Action", action);
            InputWindow.GetComponent<AskWindowBehaviour>().hashtable = Hash;

            // Stops any tween still running on the window, then fades its CanvasGroup alpha to 1
            // over 0.2 seconds.
            LeanTween.cancel(InputWindow);
            LeanTween.alphaCanvas(InputWindow.GetComponent<CanvasGroup>(), 1, 0.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete(delegate {
                // The window may be closed and InputWindow cleared during the 0.2-second fade. In
                // that case the completion callback does nothing.
                if (InputWindow == null || InputWindow.GetComponent<CanvasGroup>() == null) {
                    return;
                }

                // Re-applies interactivity and moves focus to the input field once the fade has
                // finished.
                InputWindow.GetComponent<CanvasGroup>().interactable = true;
                InputWindow.GetComponent<CanvasGroup>().blocksRaycasts = true;
                GetEventSystem().SetSelectedGameObject(InputWindow.transform.Find("InputField").gameObject);
            });

            // Interactivity is also set right away, so the window accepts input during the fade.
            InputWindow.GetComponent<CanvasGroup>().interactable = true;
            InputWindow.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Places the shop list at a resting position with no animation. With true, the panel is active
    /// at the collapsed offset of x = width. With false, it is inactive at width + 35; for a width
    /// of 400, that is x = 400 or x = 435.
    /// </summary>
    public void PrepareShopList(bool toShop)
    {
        Transform ShopList = this.transform.Find("ShopList");
        RectTransform ShopListRectTransform = ShopList.GetComponent<RectTransform>();

        bool isShowedShopList = ShopList.gameObject.activeSelf;

        if (toShop)
        {
            ShopList.gameObject.SetActive(true);
            ShopListRectTransform.anchoredPosition = new Vector2(ShopListRectTransform.sizeDelta.x, 0);
        }
        else
        {
            ShopList.gameObject.SetActive(false);
            ShopListRectTransform.anchoredPosition = new Vector2(ShopListRectTransform.sizeDelta.x + 35, 0);
        }

        // Both branches mark the list as not shown. The next ShowHideShopList call will therefore
        // open it.
        _isShowedShopList = false;
    }

    /// <summary>
    /// Toggles the shop list according to _isShowedShopList, not according to whether the object is
    /// active. Every move takes 1 second with ease-in-out.
    /// </summary>
    public void ShowHideShopList(bool showHideAll)
    {

        Transform ShopList = this.transform.Find("ShopList");
        RectTransform ShopListRectTransform = ShopList.GetComponent<RectTransform>();

        bool isShowedShopList = ShopList.gameObject.activeSelf;

        // Stops any move already running on the panel so the new tween does not compete with it.
        LeanTween.cancel(ShopListRectTransform.gameObject);

        Vector3 vectorForButton;

        // When the list is shown, it is hidden. With showHideAll it goes fully out to width + 35
        // and is then deactivated; without it, it stops at the collapsed offset of width. When the
        // list is hidden, it slides to x = 0.
        if (_isShowedShopList)
        {
            if (showHideAll)
            {
                vectorForButton = new Vector3(ShopListRectTransform.sizeDelta.x + 35, 0f, 0f);

                LeanTween.move(ShopListRectTransform, vectorForButton, 1).setEase(LeanTweenType.easeInOutQuad).setOnComplete(delegate
                {
                    // Deactivation waits for the slide-out to finish so the motion stays visible.
                    ShopListRectTransform.gameObject.SetActive(false);
                });
            }
            else
            {
                vectorForButton = new Vector3(ShopListRectTransform.sizeDelta.x, 0f, 0f);

                LeanTween.move(ShopListRectTransform, vectorForButton, 1).setEase(LeanTweenType.easeInOutQuad);
            }
        }
        else
        {
            vectorForButton = Vector3.zero;
            // The panel is activated before the move starts, so the slide-in can be seen.
            ShopList.gameObject.SetActive(true);

            LeanTween.cancel(ShopListRectTransform.gameObject);
            LeanTween.move(ShopListRectTransform, vectorForButton, 1).setEase(LeanTweenType.easeInOutQuad);
        }

        // Flipped at the start of the animation, not when it ends. A second call during the slide
        // therefore reverses direction.
        _isShowedShopList = !_isShowedShopList;
    }

    /// <summary>
    /// Opens the shop list unconditionally: it is activated and slid to x = 0, and the flag is set
    /// to true.
    /// </summary>
    public void ShowShopList()
    {
        Transform ShopList = this.transform.Find("ShopList");
        RectTransform ShopListRectTransform = ShopList.GetComponent<RectTransform>();

        bool isShowedShopList = ShopList.gameObject.activeSelf;

        Vector3 vectorForButton = Vector3.zero;
        ShopList.gameObject.SetActive(true);

        LeanTween.cancel(ShopListRectTransform.gameObject);
        LeanTween.move(ShopListRectTransform, vectorForButton, 1).setEase(LeanTweenType.easeInOutQuad);

        _isShowedShopList = true;
    }

    /// <summary>
    /// Same hide paths as the toggle, without checking the flag first. hideAll chooses a full hide
    /// with deactivation or the collapsed offset.
    /// </summary>
    public void HideShopList(bool hideAll)
    {
        Transform ShopList = this.transform.Find("ShopList");
        RectTransform ShopListRectTransform = ShopList.GetComponent<RectTransform>();

        bool isShowedShopList = ShopList.gameObject.activeSelf;

        LeanTween.cancel(ShopListRectTransform.gameObject);

        Vector3 vectorForButton;

        if (hideAll)
        {
            vectorForButton = new Vector3(ShopListRectTransform.sizeDelta.x + 35, 0f, 0f);

            LeanTween.move(ShopListRectTransform, vectorForButton, 1).setEase(LeanTweenType.easeInOutQuad).setOnComplete(delegate
            {
                ShopListRectTransform.gameObject.SetActive(false);
            });
        }
        else
        {
            vectorForButton = new Vector3(ShopListRectTransform.sizeDelta.x, 0f, 0f);

            LeanTween.move(ShopListRectTransform, vectorForButton, 1).setEase(LeanTweenType.easeInOutQuad);
        }

        _isShowedShopList = false;
    }

    /// <summary>
    /// Appends one element under the scroll view's content. The argument is a localization key,
    /// resolved through Localization.Instance. Repeated keys add repeated rows.
    /// </summary>
    public void AddToShopList(string text)
    {
        Transform ShopListContent = this.transform.Find("ShopList/Content/Scroll View/Viewport/Content");

        GameObject ShopListElement = Instantiate(Resources.Load("UI/ShopListElement", typeof(GameObject)), ShopListContent) as GameObject;
        ShopListElement.GetComponentInChildren<Text>().text = Localization.Instance.Get(text);
    }

    /// <summary>
    /// Runs cleanElement as a coroutine on the content path and resets the vertical scrollbar with
    /// the value 1.
    /// </summary>
    public void CleanShopList()
    {
        StartCoroutine(cleanElement("ShopList/Content/Scroll View/Viewport/Content"));
        ResetScrollbar(this.transform.Find("ShopList/Content/Scroll View/Scrollbar Vertical"), 1);
    }

    /// <summary>
    /// Builds a new confirmation window for each call, under "Ask", with a blocker on that
    /// container. The message is chosen by the hash's "Type", and for "RunAction" also by its
    /// "WindowType". Most branches attach the hash to the window's AskWindowBehaviour for the
    /// accept handling. The "CheckCarCanDriveState" and "CarBuy" types, and an unknown Type or
    /// WindowType, leave the window's hashtable unassigned and keep the prefab's text. The sound
    /// plays in every case.
    /// </summary>
    public void ShowAskWindow(NewHash hash)
    {
        Debug.Log("Show Ask window");

        string type = hash.GetFromKey("Type") as string;

        GameObject askWindow = Instantiate(Resources.Load("UI/NewAskWindow", typeof(GameObject)), this.transform.Find("Ask").gameObject.transform, false) as GameObject;
        Get().SetBlocker(askWindow.transform.parent);

        string tempString = string.Empty;

        switch (type)
        {
            case "CheckCarCanDriveState":
                
                // The hash's "Result" must hold a CheckCarCanDriveState, or the cast throws. The
                // window shows its ToString text.
                CheckCarCanDriveState foundProblem = (CheckCarCanDriveState)hash.GetFromKey("Result");
                
                askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = foundProblem.ToString();

                break;

            case "CarBuy":
                break;

            case "SellItem":
                
                // In console mode the inventory grid is switched off, if one is assigned, while
                // the sell prompt is open.
                if (GameSettings.ConsoleMode) {
                    if (inventoryGridManager != null) {
                        inventoryGridManager.SetEnabled(false);
                    }
                }

                string nameKey;
                int price;

                // An "ItemType" of "Single" means the "Item" entry is a NewInventoryItem named by
                // its ID. Any other value means it is a NewGroupItem named by its GroupName. The
                // sell price is half of Helper.GetPrice with integer division, so 999 becomes 499.
                if ((string)hash.GetFromKey("ItemType") == "Single") {
                    NewInventoryItem item = hash.GetFromKey("Item") as NewInventoryItem;
                    price = Helper.GetPrice(item);
                    price = price / 2;
                    nameKey = item.ID;
                } else {
                    NewGroupItem item = hash.GetFromKey("Item") as NewGroupItem;
                    price = Helper.GetPrice(item);
                    price = price / 2;
                    nameKey = item.GroupName;
                }

                string itemName = GameInventory.Get().GetItemLocalizeName(nameKey);

                // {0} is the upper-cased item name. {1} is the price with the currency suffix
                // concatenated, such as 499 followed by the "GUI_Waluta" text.
                askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieSprzedazy"), itemName.ToUpper(), price + Localization.Instance.Get("GUI_Waluta"));
                askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;

                // Puts the game into UI mode unless it is already there. The buy, swap, select and
                // exit branches repeat this step.
                if (!GameMode.Get().CompareWithCurrentMode(gameMode.UI))
                {
                    GameMode.Get().SetCurrentMode(gameMode.UI);
                }

                break;

            case "BuyItem":
                
                string itemBuyName = GameInventory.Get().GetItemLocalizeName(hash.GetFromKey("PartName") as string);

                askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieZakupu"), itemBuyName.ToUpper(), hash.GetFromKey("Price") + Localization.Instance.Get("GUI_Waluta"));
                askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;

                if (!GameMode.Get().CompareWithCurrentMode(gameMode.UI))
                {
                    GameMode.Get().SetCurrentMode(gameMode.UI);
                }

                break;

            case "SwapEngineTo":
                
                // Builds the text from the two engine values joined by a literal " on ", without a
                // localization key.
                askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = hash.GetFromKey("PrevEngine") + " on " + hash.GetFromKey("CurrEngine");
                askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;

                if (!GameMode.Get().CompareWithCurrentMode(gameMode.UI))
                {
                    GameMode.Get().SetCurrentMode(gameMode.UI);
                }

                break;

            case "SelectItem":

                askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Empty;
                askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;

                if (!GameMode.Get().CompareWithCurrentMode(gameMode.UI))
                {
                    GameMode.Get().SetCurrentMode(gameMode.UI);
                }

                break;

            case "BuyItemsAndBackToGarage":

                askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("M_ExitWithoutItems");
                askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;

                if (!GameMode.Get().CompareWithCurrentMode(gameMode.UI))
                {
                    GameMode.Get().SetCurrentMode(gameMode.UI);
                }

                break;

            case "RunAction":
                
                // A "RunAction" window picks its message by "WindowType". Branches that name items
                // take them from the hash or from the SelectedItemsToCreateGroup field.
                string windowType = hash.GetFromKey("WindowType") as string;

                if (windowType == "CarInfo")
                {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieSprzedazy"), ((string)hash.GetFromKey("CarName")).ToUpper(), hash.GetFromKey("Price") + Localization.Instance.Get("GUI_Waluta"));
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "ChargeBattery")
                {
                    // Uses the first entry of SelectedItemsToCreateGroup, not the hash. At least
                    // one item must be selected.
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieLadowania"), GameInventory.Get().GetItemLocalizeName(SelectedItemsToCreateGroup[0].ID).ToUpper());
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "BalanceMenu")
                {
					// The hash's "Item" must be a NewGroupItem, or the cast throws. Its localized
					// group name fills the message.
					askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieWywazenia"), GameInventory.Get().GetItemLocalizeName(((NewGroupItem)hash.GetFromKey("Item")).GroupName).ToUpper());
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "SpringConnect")
                {
                    // Both connect branches read the first two selected items, so
                    // SelectedItemsToCreateGroup needs at least two entries.
                    string firstEngine = GameInventory.Get().GetItemLocalizeName(SelectedItemsToCreateGroup[0].ID);
                    string secondEngine = GameInventory.Get().GetItemLocalizeName(SelectedItemsToCreateGroup[1].ID);

                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieZlaczenia"), firstEngine.ToUpper(), secondEngine.ToUpper());
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "GroupConnect")
                {
					string firstEngine = GameInventory.Get().GetItemLocalizeName(SelectedItemsToCreateGroup[0].ID);
					string secondEngine = GameInventory.Get().GetItemLocalizeName(SelectedItemsToCreateGroup[1].ID);

					askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieZlaczenia"), firstEngine.ToUpper(), secondEngine.ToUpper());
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "SeparateGroupMenu")
                {
					askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieRozlaczenia"), GameInventory.Get().GetItemLocalizeName(((NewGroupItem)hash.GetFromKey("Item")).GroupName).ToUpper());
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "CarBuy")
                {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieZakupu"), ((string)hash.GetFromKey("CarName")).ToUpper(), hash.GetFromKey("Price") + Localization.Instance.Get("GUI_Waluta"));
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "RunPathTest")
                {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GUI_PotwierdzenieRozpoczeciaPathTest");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "RunDyno")
                {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GUI_PotwierdzenieRozpoczeciaDyno");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "UseTool")
                {
					// The price is converted with Convert.ToSingle and formatted by
					// Helper.MoneyToString. Other branches append the currency text to the raw
					// value instead.
					askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieNaprawy"), ((string)hash.GetFromKey("CarName")).ToUpper(), Helper.MoneyToString(Convert.ToSingle(hash.GetFromKey("Price"))));
					askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "FinishTutorial")
                {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GUI_TutorialFinishAsk");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "NewGame") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("M_rozpoaczacOdNowa");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "DeleteProfile") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("M_SkasowacSave");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "SelectBackup") {
                    // Formats the hash's "BackupDate" value into the recovery question, whatever
                    // type that value is.
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("M_Backup_RecoverAsk"), hash.GetFromKey("BackupDate"));
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "SellPerCondition") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GUI_SellPerCondition");
                    Debug.Log("AskWindow sell per condition " + askWindow.transform.Find("SellPerCondition").gameObject.name);
                    // Shows the slider section that only this window type uses.
                    askWindow.transform.Find("SellPerCondition").gameObject.SetActive(true);

                    // Replaces the incoming hash with a new one whose "Slider" is found through
                    // the parent under "Canvas/Ask". The path uses the "(Clone)" name that Unity
                    // gives instantiated prefabs. None of the caller's hash entries are carried
                    // over.
                    hash = new NewHash("WindowType", "SellPerCondition", "Type", "SellPerCondition", "Slider", transform.parent.Find("Canvas/Ask/NewAskWindow(Clone)/SellPerCondition/SliderToSetCondition").GetComponent<Slider>());
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "BuyParking") {
                    // The parking name goes in unlocalized; the price gets the currency suffix.
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieZakupu"), hash.GetFromKey("ParkingName"), hash.GetFromKey("Price") + Localization.Instance.Get("GUI_Waluta"));
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "ResetUpgrades") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieAkcjiKoszt"), hash.GetFromKey("Price") + Localization.Instance.Get("GUI_Waluta"));
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "MenuMapAskTravel") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_PotwierdzenieAkcjiKoszt"), Helper.MoneyToString(Convert.ToSingle(hash.GetFromKey("Price"))));
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "CaseOpening") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GUI_CaseOpenConfirm");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "MapOpening") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GUI_MapReadConfirm");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "AskFinishOrder") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GUI_Order_FinishUncompleteJob");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "SellJunk") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GUI_SellJunkConfirm");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                else if (windowType == "SellAll") {
                    askWindow.transform.Find("Text").gameObject.GetComponent<Text>().text = Localization.Instance.Get("GUI_SellAllConfirm");
                    askWindow.GetComponent<AskWindowBehaviour>().hashtable = hash;
                }
                
                break;
        }

        SoundManager.Get().PlaySFX("AskWindow");
    }

    /// <summary>
    /// Fills the existing "MenuBuyOptions" panel instead of instantiating a window. It sets the
    /// title, preview, brand and shop-specific option rows, then attaches the hash and fades the
    /// panel in.
    /// </summary>
    public void ShowAskWindowWithOptions(NewHash hash)
    {
        string shopName = hash.GetFromKey("ShopName") as string;
        Debug.Log("Show menubuyoptions for shop:" + shopName);

        // The Amount row is switched on for every shop.
        this.transform.Find("MenuBuyOptions/Container/Amount").gameObject.SetActive(true);

        Transform menuBuyOptions = this.transform.Find("MenuBuyOptions");

        string nameKey = hash.GetFromKey("PartName") as string;

        // For license plates, the "PartName" itself becomes the title. Other shops use the item
        // property's localized name.
        string localized = shopName == "LicensePlateShop" ? nameKey : GameInventory.Get().GetItemProperty(nameKey).LocalizedName;

        this.transform.Find("MenuBuyOptions/Title").GetComponent<Text>().text = Localization.Instance.Get("GUI_Buy") + " " + localized;

        Sprite thumbSprite;

        if (shopName == "LicensePlateShop") {
            
            // Wraps the whole plate texture in a sprite with a centred pivot and 100 pixels per
            // unit. The preview aspect is then set to 2, twice as wide as tall, against 1 for item
            // thumbnails.
            Texture2D licensePlateTexture = GameInventory.Get().GetLicensePlateTexture(hash.GetFromKey("PartName") as string) as Texture2D;
            thumbSprite = Sprite.Create(licensePlateTexture, new Rect(0f, 0f, (float)licensePlateTexture.width, (float)licensePlateTexture.height), new Vector2(0.5f, 0.5f), 100f);
            
            this.transform.Find("MenuBuyOptions/Preview").GetComponentInChildren<AspectRatioFitter>().aspectRatio = 2;
            this.transform.Find("MenuBuyOptions/Brand").gameObject.SetActive(false);

        } else {
            thumbSprite = GameInventory.Get().GetThumb(hash.GetFromKey("PartName") as string);
            
            this.transform.Find("MenuBuyOptions/Preview").GetComponentInChildren<AspectRatioFitter>().aspectRatio = 1;

            string brand = GameInventory.Get().GetItemProperty(hash.GetFromKey("PartName") as string).Brand;
            
            // The brand logo is loaded from Resources as "Brands/brand_" plus the brand. An empty
            // brand hides the logo slot.
            if (brand != string.Empty) {
                this.transform.Find("MenuBuyOptions/Brand").GetComponent<Image>().sprite = Resources.Load("Brands/brand_" + brand, typeof(Sprite)) as Sprite;
                this.transform.Find("MenuBuyOptions/Brand").gameObject.SetActive(true);
            } else {
                this.transform.Find("MenuBuyOptions/Brand").gameObject.SetActive(false);
            }
        }

        this.transform.Find("MenuBuyOptions/Preview").GetComponent<Image>().sprite = thumbSprite;

        this.transform.Find("MenuBuyOptions").gameObject.GetComponent<AskWindowBehaviour>().hashtable = hash;

        // Shows only the option rows that fit the shop. Rims get Size and ET. Tires get Size,
        // Width and Profile. License plates get only the plate row. Any other shop gets none of
        // these.
        switch (shopName)
        {
            case "RimsShop":
                menuBuyOptions.Find("Container/Size").gameObject.SetActive(true);
                menuBuyOptions.Find("Container/ET").gameObject.SetActive(true);
                menuBuyOptions.Find("Container/Width").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/Profile").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/LicensePlate").gameObject.SetActive(false);
                break;
            case "TireShop":
                menuBuyOptions.Find("Container/Size").gameObject.SetActive(true);
                menuBuyOptions.Find("Container/Width").gameObject.SetActive(true);
                menuBuyOptions.Find("Container/Profile").gameObject.SetActive(true);
                menuBuyOptions.Find("Container/ET").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/LicensePlate").gameObject.SetActive(false);
                break;
            case "LicensePlateShop":
                menuBuyOptions.Find("Container/Size").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/Width").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/Profile").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/ET").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/LicensePlate").gameObject.SetActive(true);
                break;
            default:
                menuBuyOptions.Find("Container/Size").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/Width").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/Profile").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/ET").gameObject.SetActive(false);
                menuBuyOptions.Find("Container/LicensePlate").gameObject.SetActive(false);
                break;
        }

        // The panel is activated first so the fade can run. Interactivity is turned on only when
        // the 0.2-second fade completes.
        menuBuyOptions.gameObject.SetActive(true);
        LeanTween.cancel(menuBuyOptions.gameObject);
        LeanTween.alphaCanvas(menuBuyOptions.GetComponent<CanvasGroup>(), 1, 0.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete(delegate
        {
            menuBuyOptions.GetComponent<CanvasGroup>().interactable = true;
            menuBuyOptions.GetComponent<CanvasGroup>().blocksRaycasts = true;
        });

        // MenuBuyOptions.Prepare runs after the rows and hash are set up.
        menuBuyOptions.GetComponent<MenuBuyOptions>().Prepare();
    }

    /// <summary>
    /// Shows the text in the scene's ErrorInfoWindow and offers two choices. Does nothing if this
    /// UIManager has no such child.
    /// </summary>
    public void ShowErrorWindow(string text)
    {
        Transform errorInfoWindow = this.transform.Find("ErrorInfoWindow");
        
        if (!errorInfoWindow)
            return;
        
        errorInfoWindow.Find("Text2").GetComponent<Text>().text = text;
        
        Get().SetBlocker(errorInfoWindow);

        // Switches to UI mode before the window is activated.
        GameMode.Get().SetCurrentMode(gameMode.UI);
        errorInfoWindow.gameObject.SetActive(true);

        Action option1Action = delegate
        {
            Debug.Log("Exit to menu");

            // Exit choice: input is changed with all three flags false, then the "Menu" scene is
            // loaded by a coroutine started on this UIManager.
            Singleton<InputManager>.Instance.ChangeInput(false, false, false);
            StartCoroutine(GameManager.Get().SelectSceneToLoad("Menu", SceneType.Menu, false, false));
        };

        // Both buttons get a "RunAction" hash with WindowType "MenuCheckOrder"; only the Action
        // differs. Neither action deactivates the window itself.
        NewHash option1Hash = new NewHash("WindowType", "MenuCheckOrder", "Type", "RunAction", "Action", option1Action);
        errorInfoWindow.Find("Option1Button").GetComponent<ButtonAction>().Set(option1Hash);

        Action option2Action = delegate
        {
            Debug.Log("Continue game and delete corrupted car references");

            // Continue choice: the corrupted orders and unused car-loader positions are cleaned
            // only when the current scene is the Garage. In any other scene the action only logs.
            if (GameScript.Get().CurrentSceneType == SceneType.Garage)
            {
                this.transform.Find("MenuOrders").GetComponent<MenuOrders>().DeleteCorruptedOrders();
                CarLoaderPlaces.Get().RemoveUnusedPositionsFromCarLoaders();
            }
        };

        NewHash option2Hash = new NewHash("WindowType", "MenuCheckOrder", "Type", "RunAction", "Action", option2Action);
        errorInfoWindow.Find("Option2Button").GetComponent<ButtonAction>().Set(option2Hash);
    }

    /// <summary>
    /// Creates a new information window under "Info" for each call, with a blocker on that
    /// container. The argument is a localization key, not display text.
    /// </summary>
    public void ShowInfoWindow(string text)
    {
        Debug.Log("Show Window:InfoWindow");
        GameMode.Get().SetCurrentMode(gameMode.UI);
        GameObject infoWindow = Instantiate(Resources.Load("UI/NewInformationWindow", typeof(GameObject)), this.transform.Find("Info"), false) as GameObject;

        Get().SetBlocker(infoWindow.transform.parent);
        infoWindow.transform.Find("Text").GetComponent<Text>().text = Localization.Instance.Get(text);

        SoundManager.Get().PlaySFX("MenuOpen");
    }
}

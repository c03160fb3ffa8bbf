/*
 * Central UI controller, kept as a single instance reachable through Get(), that wires up window
 * callbacks, sorts inventory and warehouse item lists, and shows popups. Awake sets the instance,
 * loads button sprites, gives every window found in the hierarchy SetWindowActive as its
 * active-state callback, and looks up the sorting dropdowns and cursor description objects.
 * Sorting works in two passes: SortItems first gives each child a sort-ready name through
 * SetSortedName, then SortChildren reorders siblings by those names. The inventory and warehouse
 * share the sort and rebuild entry points, which pick their target by checking which of the two is
 * active, with the inventory checked first. Popups are instantiated from Resources prefabs under a
 * shared container, where a game-mode popup, when present, stays at the top.
 */
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable 0219
#pragma warning disable 0414

public partial class UIManager : MonoBehaviour
{
    // New menu shit.
    private float CONST_DESCRIPTION_ALPHA_FROM =
        0.3f; // Alpha to which image and text start from (link to anim transition IODescription)

    /// <summary>
    /// Step size of the small-items slider, kept together with the index and border fields below.
    /// </summary>
    [HideInInspector] public float SmallItemsSliderStepSize;
    [HideInInspector] public int SmallItemsPrevIndex = -1; // for outgoing prev items
    /// <summary>
    /// The left and right border indices start at 0 and 6.
    /// </summary>
    [HideInInspector] public int SmallItemsLeftBorderIndex = 0; // left end
    [HideInInspector] public int SmallItemsRightBorderIndex = 6; // right end
    [HideInInspector] public int SmallItemsAmount;
    [HideInInspector] public float SmallItemsSliderValue;
    private float spaceBetweenItems;
    /// <summary>
    /// Returned unchanged by GetHashFromItemPreview.
    /// </summary>
    public NewHash HashFromItemPreview;

    // Shared
    public SortType sortTypeInventory;
    /// <summary>
    /// The inventory and warehouse keep separate sort types, so changing one never reorders the
    /// other list.
    /// </summary>
    public SortType sortTypeWarehouse;

    // Search filters variables
    private string SearchedTextInventory = string.Empty;
    /// <summary>
    /// Inventory and warehouse filters are separate; text filters start empty and category filters
    /// start at "All".
    /// </summary>
    private string SearchedTextWarehouse = string.Empty;
    private string searchedCategoryInventory = "All";
    private string searchedCategoryWarehouse = "All";
    private bool showGroup = true;

    /// <summary>
    /// Starts at OperationOnMachine.None.
    /// </summary>
    private OperationOnMachine currentOperationOnMachine = OperationOnMachine.None;
    private bool _isShowedShopList = false;

    /// <summary>
    /// Public flag other code can set to ask for an inventory rebuild; the code shown only
    /// initializes it.
    /// </summary>
    [HideInInspector] public bool NeedsToRebuildInventory = false;
    private bool ready = true;

    /// <summary>
    /// Starts empty.
    /// </summary>
    private string LastOpenedShop = string.Empty;
    public Sprite[] buttonsSprites;
    /// <summary>
    /// Filled in Awake from CanvasMouse/Cursor/Text when CanvasMouse exists, and used there to find
    /// textDescription and poolParent.
    /// </summary>
    public Text IODescription = null;
    private UIHelper previousUIHelper;
    private string previousText;
    private bool isOpenInventory = false;
    public INI.INIContent ioDescripton;

    // Variables for sorting Variants
    private TextAsset PartsVariantsTextAsset;

    // Shops program
    public TextAsset shopConfig;
    /// <summary>
    /// Found in Awake as TextDescriptionNew, a sibling of the cursor object under IODescription's
    /// grandparent.
    /// </summary>
    private Transform textDescription;
    [SerializeField] private Transform Shop;
    private UIGridManager currentShopPageGridManager;

    /// <summary>
    /// Inventory grid; every inventory grid method below does nothing while this is null.
    /// </summary>
    private UIGridManager inventoryGridManager;
    private int ShopCurrentCategorySortType = 0;
    private GameObject InputWindow;
    /// <summary>
    /// Starts as null.
    /// </summary>
    private Job prevJob = null;

    private int InventoryCurrentCategorySortType = 0;
    /// <summary>
    /// CurrentSelectedBigItem and AmountOfBigItems both start at 0.
    /// </summary>
    public int CurrentSelectedBigItem = 0;
    public int AmountOfBigItems = 0;
    /// <summary>
    /// Shared list of items picked for creating a group.
    /// </summary>
    public List<NewInventoryItem> SelectedItemsToCreateGroup = new List<NewInventoryItem>();

    [HideInInspector] public NewInventoryItem SelctedItem = null;

    /// <summary>
    /// Found in Awake as PollParent under the same parent as textDescription; it sits beside the
    /// two description pools below.
    /// </summary>
    private Transform poolParent;
    private List<GameObject> descriptionTextPool = new List<GameObject>();
    private List<GameObject> descriptionImagePool = new List<GameObject>();

    private bool IsPreparedSelectCarMenu;

    // popups
    private string currentPage;
    private string prevPage;

    // Bonus description
    public Text BonusTextDescription;

    // warehouse
    private UIGridManager warehouseInventoryGridManager;

    /// <summary>
    /// The two grid constants below are the values lastActiveWarehouseGrid can hold, and it starts
    /// on the warehouse-inventory grid.
    /// </summary>
    private UIGridManager warehouseGridManager;
    private const int GRID_WAREHOUSEINVENTORY = 0;
    private const int GRID_WAREHOUSE = 1;
    private int lastActiveWarehouseGrid = GRID_WAREHOUSEINVENTORY;

    private int WarehouseCurrentSortType;

    /// <summary>
    /// Both ready flags start false.
    /// </summary>
    private bool warehouseIsReady = false;
    private bool inventoryIsReady = false;

    // IE grid
    private UIGridManager itemsExchangeTrashGridManager;

    /// <summary>
    /// Same pattern as the warehouse grids: lastActiveItemsExchangeGrid holds one of the two
    /// constants and starts on the trash grid.
    /// </summary>
    private UIGridManager itemsExchangeInventoryGridManager;
    private const int GRID_ITEMSEXCHANGE_TRASH = 0;
    private const int GRID_ITEMSEXCHANGE_INVENTORY = 1;
    private int lastActiveItemsExchangeGrid = GRID_ITEMSEXCHANGE_TRASH;

    /// <summary>
    /// Sized in RegisterWindows to the number of UIWindows enum values.
    /// </summary>
    private UIWindowProperties[] windows;

    /// <summary>
    /// Start and end anchored positions of the description for console layout and default layout;
    /// only y changes, for example -210 to -224.08, a move of 14.08 units.
    /// </summary>
    private Vector2 CONST_CONSOLE_DESCRIPTION_MOVE_START = new Vector2(0.003f, -264.6f);
    private Vector2 CONST_CONSOLE_DESCRIPTION_MOVE_END = new Vector2(0.003f, -268.7f);
    private Vector2 CONST_DESCRIPTION_MOVE_START = new Vector2(0.003f, -210f);
    private Vector2 CONST_DESCRIPTION_MOVE_END = new Vector2(0.003f, -224.08f);
    /// <summary>
    /// The alpha rises from CONST_DESCRIPTION_ALPHA_FROM (0.3) to 1 over 1.6 seconds, twice the
    /// 0.8-second move time.
    /// </summary>
    private float CONST_DESCRIPTION_MOVE_TIME = 0.8f;
    private float CONST_DESCRIPTION_ALPHA_TO = 1f;
    private float CONST_DESCRIPTION_ALPHA_TO_TIME = 1.6f;
    /// <summary>
    /// Captures CultureInfo.CurrentCulture when the instance is created.
    /// </summary>
    private System.Globalization.CultureInfo CONST_CULTURE_IFNO = System.Globalization.CultureInfo.CurrentCulture;

    #region Setters&Getters

    public NewHash GetHashFromItemPreview()
    {
        return HashFromItemPreview;
    }

    public SortType GetInventorySortType()
    {
        return sortTypeInventory;
    }

    public SortType GetWarehouseSortType()
    {
        return sortTypeWarehouse;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Cached instance. Get fills it lazily, Awake overwrites it and OnDestroy clears it.
    /// </summary>
    private static UIManager m_instance;

    /// <summary>
    /// Returns the cached instance, or finds one in the scene with FindObjectOfType on the first
    /// call after it was cleared; the result can still be null when no UIManager exists.
    /// </summary>
    public static UIManager Get()
    {
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<UIManager>();
        }

        return m_instance;
    }

    public void OnDestroy()
    {
        // Clears only when this object is the cached one, so destroying a second UIManager leaves
        // the live instance registered.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    #endregion

    #region //********************************** UNITY METHODS ***********************************//

    private void Awake()
    {
        // The instance is set before anything else so the listener added below, and any code run
        // during setup, already gets this object from Get().
        m_instance = this;
        loadButtonsSprites();
        RegisterWindows();

        // Clicking the ShopListTrigger child closes the shop list; the listener goes through Get()
        // and so acts on whatever instance is cached at click time.
        Transform shopList = transform.Find("ShopList");
        if (shopList)
        {
            EventTrigger shopListTrigger = shopList.Find("ShopListTrigger").GetComponent<EventTrigger>();
            EventTrigger.Entry exitShopListTrigger = new EventTrigger.Entry();
            exitShopListTrigger.eventID = EventTriggerType.PointerClick;
            exitShopListTrigger.callback.AddListener((x) => { Get().ShowHideShopList(false); });
            shopListTrigger.triggers.Add(exitShopListTrigger);
        }

        // Each sorting dropdown is created only when its canvas exists beside this object, so
        // scenes without a warehouse or inventory skip that step.
        if (transform.parent && transform.parent.Find("CanvasWarehouse/Warehouse"))
        {
            CreateSortingOptions("CanvasWarehouse/Warehouse/SortingOptions");
        }

        if (transform.parent && transform.parent.Find("CanvasInventory/Inventory"))
        {
            CreateSortingOptions("CanvasInventory/Inventory/SortingOptions");
        }

        // Only the presence of CanvasMouse is checked; the Cursor children are then looked up
        // directly.
        if (transform.parent && transform.parent.Find("CanvasMouse"))
        {
            BonusTextDescription = transform.parent.Find("CanvasMouse/Cursor/BonusTextDescription").GetComponent<Text>();
            IODescription = transform.parent.Find("CanvasMouse/Cursor/Text").GetComponent<Text>();
            if (IODescription)
            {
                // textDescription and poolParent are looked up from IODescription's grandparent,
                // so they stay unset when the Text component is missing.
                textDescription = IODescription.transform.parent.parent.Find("TextDescriptionNew");
                poolParent = IODescription.transform.parent.parent.Find("PollParent");
            }
        }
    }

    /// <summary>
    /// Each window is looked up by child name, and if found its component gets SetWindowActive as
    /// its OnActiveStateChanged callback; a missing child is just skipped. The windows array is
    /// allocated here but not filled by this method.
    /// </summary>
    private void RegisterWindows()
    {
        windows = new UIWindowProperties[Enum.GetValues(typeof(UIWindows)).Length];

        Transform carLocationAskWindow = transform.Find("CarLocationAskWindow");
        if (carLocationAskWindow != null)
        {
            carLocationAskWindow.GetComponent<CarLocationAskWindow>().OnActiveStateChanged = SetWindowActive;
            carLocationAskWindow = null;
        }

        Transform carSelectAskWindow = transform.Find("CarSelectAskWindow");
        if (carSelectAskWindow != null)
        {
            carSelectAskWindow.GetComponent<CarSelectAskWindow>().OnActiveStateChanged = SetWindowActive;
            carSelectAskWindow = null;
        }

        Transform caseOpening = transform.Find("CaseOpening");
        if (caseOpening != null)
        {
            caseOpening.GetComponent<CaseOpening>().OnActiveStateChanged = SetWindowActive;
            caseOpening = null;
        }

        Transform difficultyMenu = transform.Find("DifficultyMenu");
        if (difficultyMenu != null)
        {
            difficultyMenu.GetComponent<DifficultyMenu>().OnActiveStateChanged = SetWindowActive;
            difficultyMenu = null;
        }

        Transform examineReport = transform.Find("ExamineReport");
        if (examineReport != null)
        {
            examineReport.GetComponent<ExamineReport>().OnActiveStateChanged = SetWindowActive;
            examineReport = null;
        }

        Transform garageLookMenu = transform.Find("GarageLookMenu");
        if (garageLookMenu != null)
        {
            garageLookMenu.GetComponent<GarageLookMenu>().OnActiveStateChanged = SetWindowActive;
            garageLookMenu = null;
        }

        Transform itemsExchange = transform.Find("ItemsExchange");
        if (itemsExchange != null)
        {
            itemsExchange.GetComponent<ItemsExchangeMenu>().OnActiveStateChanged = SetWindowActive;
            itemsExchange = null;
        }

        Transform itemsToChoose = transform.Find("ItemsToChoose");
        if (itemsToChoose != null)
        {
            itemsToChoose.GetComponent<ItemsToChoose>().OnActiveStateChanged = SetWindowActive;
            itemsToChoose = null;
        }

        // The map and dyno menus sit on sibling canvases, so they are looked up under the parent
        // instead of under this transform.
        Transform parent = transform.parent;
        if (parent != null)
        {
            Transform canvasMap = parent.Find("CanvasMap");
            if (canvasMap != null)
            {
                canvasMap.GetComponent<MenuMap>().OnActiveStateChanged = SetWindowActive;
                canvasMap = null;
            }

            Transform canvasDyno = parent.Find("CanvasDyno");
            if (canvasDyno != null)
            {
                canvasDyno.GetComponent<MenuDyno>().OnActiveStateChanged = SetWindowActive;
                canvasDyno = null;
            }

            parent = null;
        }

        Transform parkingMenu = transform.Find("ParkingMenu");
        if (parkingMenu != null)
        {
            parkingMenu.GetComponent<ParkingMenu>().OnActiveStateChanged = SetWindowActive;
            parkingMenu = null;
        }

        Transform partInspector = transform.Find("PartInspector");
        if (partInspector != null)
        {
            partInspector.GetComponent<PartInspector>().OnActiveStateChanged = SetWindowActive;
            partInspector = null;
        }

        Transform pathTest = transform.Find("PathTest");
        if (pathTest != null)
        {
            pathTest.GetComponent<PathTest>().OnActiveStateChanged = SetWindowActive;
            pathTest = null;
        }

        Transform pauseQuitMenu = transform.Find("PauseQuitMenu");
        if (pauseQuitMenu != null)
        {
            pauseQuitMenu.GetComponent<PauseQuitMenu>().OnActiveStateChanged = SetWindowActive;
            pauseQuitMenu = null;
        }

        Transform radioMenu = transform.Find("RadioStations");
        if (radioMenu != null)
        {
            radioMenu.GetComponent<RadioMenu>().OnActiveStateChanged = SetWindowActive;
            radioMenu = null;
        }

        Transform repairTableMenu = transform.Find("RepairTableMenu");
        if (repairTableMenu != null)
        {
            repairTableMenu.GetComponent<RepairTable>().OnActiveStateChanged = SetWindowActive;
            repairTableMenu = null;
        }

        Transform showroomCarVersion = transform.Find("ShowroomCarVersion");
        if (showroomCarVersion != null)
        {
            showroomCarVersion.GetComponent<ShowroomCarVersion>().OnActiveStateChanged = SetWindowActive;
            showroomCarVersion = null;
        }

        Transform sortingMenu = transform.Find("SortingMenu");
        if (sortingMenu != null)
        {
            sortingMenu.GetComponent<SortingMenu>().OnActiveStateChanged = SetWindowActive;
            sortingMenu = null;
        }

        Transform takenItemsSummary = transform.Find("TakenItemsSummary");
        if (takenItemsSummary != null)
        {
            takenItemsSummary.GetComponent<TakenItemsSummary>().OnActiveStateChanged = SetWindowActive;
            takenItemsSummary = null;
        }

        Transform GearboxesMenu = transform.Find("CarSelectAskWindow");
        if (GearboxesMenu != null)
        {
            GearboxesMenu.GetComponent<TrackSelectAskWindow>().OnActiveStateChanged = SetWindowActive;
            GearboxesMenu = null;
        }

        Transform tuneMenu = transform.Find("TuneMenu");
        if (tuneMenu != null)
        {
            tuneMenu.GetComponent<GearboxesMenu>().OnActiveStateChanged = SetWindowActive;
            tuneMenu = null;
        }

        Transform tutorialWindow = transform.Find("TutorialWindow");
        if (tutorialWindow != null)
        {
            tutorialWindow.GetComponent<TutorialWindow>().OnActiveStateChanged = SetWindowActive;
            tutorialWindow = null;
        }

        Transform upgradesMenu = transform.Find("UpgradesMenu");
        if (upgradesMenu != null)
        {
            upgradesMenu.GetComponent<UpgradesMenu>().OnActiveStateChanged = SetWindowActive;
            upgradesMenu = null;
        }

        Transform warehouseChangeWindow = transform.Find("WarehouseChangeWindow");
        if (warehouseChangeWindow != null)
        {
            warehouseChangeWindow.GetComponent<WarehouseChangeWindow>().OnActiveStateChanged = SetWindowActive;
            warehouseChangeWindow = null;
        }
    }

    // Load All buttons sprites to array for description text
    private void loadButtonsSprites()
    {
        // Loads every Sprite under Resources/Sprites/Buttons into buttonsSprites, replacing the
        // earlier array.
        buttonsSprites = Resources.LoadAll<Sprite>("Sprites/Buttons/");
    }

    /// <summary>
    /// Sorts go children by specified sortType, desc if SortType is alphabet and true 
    /// </summary>
    public static void SortChildren(GameObject go, SortType sortType, bool desc)
    {
        // Copies the children into an array first, because changing sibling indices while walking
        // the live child list would shift the indices.
        int p = go.transform.childCount;
        Transform t = go.transform;
        Transform[] temp = new Transform[go.transform.childCount];
        // Size of the group inventory, used below as the offset for single items.
        int SIZE_OF_GROUPINVENTORY = GroupInventory.Get().GetGroupInventorySize();
        for (int i = 0; i < p; i++)
        {
            temp[i] = t.GetChild(i);
        }

        // Every case orders by object name, so the real order depends on the names SetSortedName
        // gave earlier. desc only affects ByAlphabet and ByCondition; ByDate is always ascending
        // and any other value keeps the current order.
        switch (sortType)
        {
            case SortType.ByAlphabet:
                if (desc)
                {
                    temp = temp.OrderByDescending((x) => x.gameObject.name).ToArray();
                }
                else
                {
                    temp = temp.OrderBy((x) => x.gameObject.name).ToArray();
                }

                break;
            case SortType.ByDate:
                temp = temp.OrderBy((x) => x.name).ToArray();
                break;
            case SortType.ByCondition:
                if (desc)
                {
                    temp = temp.OrderByDescending((x) => x.gameObject.name).ToArray();
                }
                else
                {
                    temp = temp.OrderBy((x) => x.gameObject.name).ToArray();
                }

                break;
            default:
                break;
        }

        // dont touch group inventory elements
        for (int i = 0; i < p; i++)
        {
            // Only children whose ButtonAction has IsSingle set are moved, to their sorted
            // position plus the group inventory size; for example, with a group inventory size of
            // 2, the third sorted single item goes to sibling index 4. Other children are not
            // moved directly.
            ButtonAction bs = temp[i].GetComponent<ButtonAction>();
            if (bs != null)
                if (bs.IsSingle)
                {
                    temp[i].GetComponent<RectTransform>().SetSiblingIndex(i + SIZE_OF_GROUPINVENTORY);
                }
        }
    }

    /// <summary>
    /// Comparison-shaped helper that orders transforms by object name using string.CompareTo, which
    /// compares by culture.
    /// </summary>
    public static int CompareListByName(Transform go1, Transform go2)
    {
        return go1.gameObject.name.CompareTo(go2.gameObject.name);
    }

    // Called from Inventory Dropdown Menu, if sorting was changed
    public void ChangeSortTypeInInventory(int option)
    {
        // Dropdown values map to 0 = ByDate, 1 = ByCondition, 2 = ByAlphabet; any other value
        // keeps the previous sort type but the list is still re-sorted.
        switch (option)
        {
            case 0:
                sortTypeInventory = SortType.ByDate;
                break;
            case 1:
                sortTypeInventory = SortType.ByCondition;
                break;
            case 2:
                sortTypeInventory = SortType.ByAlphabet;
                break;
        }

        SortItems(sortTypeInventory, transform.parent.Find("CanvasInventory/Inventory/Content/ScrollRect/Content"));
    }

    /// <summary>
    /// Returns the dropdown value of the active view, inventory first, with negative values clamped
    /// to 0; it returns 0 when neither view is active or the dropdown is missing.
    /// </summary>
    public int GetSortType()
    {
        if (IsActive("Inventory"))
        {
            Dropdown dd = transform.parent.Find("CanvasInventory/Inventory/SortingOptions").GetComponent<Dropdown>();
            if (dd != null)
                return dd.value < 0 ? 0 : dd.value;
            return 0;
        }

        if (IsActive("Warehouse"))
        {
            Dropdown dd = transform.parent.Find("CanvasWarehouse/Warehouse/SortingOptions").GetComponent<Dropdown>();
            if (dd != null)
                return dd.value < 0 ? 0 : dd.value;
            return 0;
        }

        return 0;
    }

    public void SetSortType(int option)
    {
        // Uses the same 0/1/2 mapping as the dropdown handlers; an unknown option falls back to
        // ByDate.
        SortType scrollingType = SortType.ByDate;

        switch (option)
        {
            case 0:
                scrollingType = SortType.ByDate;
                break;
            case 1:
                scrollingType = SortType.ByCondition;
                break;
            case 2:
                scrollingType = SortType.ByAlphabet;
                break;
        }

        // Updates only the active view: its sort type, its dropdown's shown value and its list
        // order, then returns, so the warehouse is never touched while the inventory is active.
        if (IsActive("Inventory"))
        {
            sortTypeInventory = scrollingType;
            Dropdown dd = transform.parent.Find("CanvasInventory/Inventory/SortingOptions").GetComponent<Dropdown>();
            if (dd != null)
                dd.value = option;
            SortItems(sortTypeInventory, transform.parent.Find("CanvasInventory/Inventory/Content/ScrollRect/Content"));
            Debug.Log("Change sorting in inventory on " + sortTypeInventory);
            return;
        }

        if (IsActive("Warehouse"))
        {
            this.sortTypeWarehouse = scrollingType;
            Dropdown dd = transform.parent.Find("CanvasWarehouse/Warehouse/SortingOptions").GetComponent<Dropdown>();
            if (dd != null)
                dd.value = option;
            SortItems(sortTypeWarehouse,
                transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content"));
            Debug.Log("Change sorting in warehouse on " + sortTypeWarehouse);
        }
    }

    /// <summary>
    /// Hands off to whichever view is active, inventory first; does nothing when neither is open.
    /// </summary>
    public void EnableGridInCurrentContext(bool enable = true)
    {
        if (IsActive("Inventory"))
        {
            EnableInventoryGridManager(enable);
        }
        else if (IsActive("Warehouse"))
        {
            EnableWarehouseGridManager(enable);
        }
    }

    /// <summary>
    /// The warehouse rebuild is always called with true, while the inventory uses
    /// RebuildInventory's default of selecting the first item.
    /// </summary>
    public void RebuildGridInCurrentContext()
    {
        if (IsActive("Inventory"))
        {
            RebuildInventory();
        }
        else if (IsActive("Warehouse"))
        {
            RebuildWarehouse(true);
        }
    }

    /// <summary>
    /// Makes the inventory grid skip its next submit event; does nothing when there is no grid.
    /// </summary>
    public void InventoryIgnoreNextSubmit()
    {
        if (inventoryGridManager != null)
        {
            inventoryGridManager.IgnoreNextSubmit();
        }
    }

    /// <summary>
    /// Re-indexes the grid over the inventory's ScrollRect content, choosing whether to select the
    /// first element.
    /// </summary>
    public void RebuildInventory(bool selectFirst = true)
    {
        if (inventoryGridManager != null)
        {
            inventoryGridManager.ReIndex(selectFirst, "Content/ScrollRect/Content", 6, 0, true);
        }
    }

    /// <summary>
    /// Enabling makes the grid skip its next submit, restores the last used selection and sets the
    /// helper bar: UIHelper.Inventory in the garage, UIHelper.InventoryJunkShed in any other scene.
    /// Disabling clears the current selection.
    /// </summary>
    public void EnableInventoryGridManager(bool enable = true)
    {
        if (inventoryGridManager != null)
        {
            inventoryGridManager.SetEnabled(enable);
            if (enable)
            {
                inventoryGridManager.IgnoreNextSubmit();
                inventoryGridManager.SelectLastUsed();
                if (GameScript.Get().CurrentSceneType != SceneType.Garage)
                {
                    SetIODescription(string.Empty, UIHelper.InventoryJunkShed);
                }
                else
                {
                    SetIODescription(string.Empty, UIHelper.Inventory);
                }
            }
            else
            {
                inventoryGridManager.DeselectCurrent();
            }
        }
    }

    public void ChangeSortTypeInWarehouse(int option)
    {
        switch (option)
        {
            case 0:
                sortTypeWarehouse = SortType.ByDate;
                break;
            case 1:
                sortTypeWarehouse = SortType.ByCondition;
                break;
            case 2:
                sortTypeWarehouse = SortType.ByAlphabet;
                break;
        }

        // Both warehouse columns, the stored items and the player inventory shown beside them, are
        // re-sorted with the same type, so they stay ordered alike.
        SortItems(sortTypeWarehouse,
            transform.parent.Find("CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content"));
        SortItems(sortTypeWarehouse,
            transform.parent.Find("CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content"));
        Debug.Log("Change sorting in warehouse on " + sortTypeWarehouse);
    }

    /// <summary>
    /// Children are gathered first so renaming them cannot disturb the walk, then each gets a sort
    /// name for sortType, and finally SortChildren orders them ascending, since desc is always
    /// false here.
    /// </summary>
    public void SortItems(SortType sortType, Transform t)
    {
        List<Transform> topchild = new List<Transform>();
        int p = t.childCount;

        for (int i = 0; i < p; i++)
        {
            topchild.Add(t.GetChild(i));
        }

        for (int i = 0; i < topchild.Count(); i++)
        {
            SetSortedName(topchild[i].gameObject, sortType);
        }

        SortChildren(t.gameObject, sortType, false);
    }

    public void ShowPopup(string title, string text, PopupType popupType)
    {
        // Returns silently when popups are turned off in settings or there is no Popup child.
        if (!GameSettings.CanShowPopups || transform.Find("Popup") == false)
        {
            return;
        }

        GameObject popupElement = null;

        switch (popupType)
        {
            // Normal and Buy use the same prefab and the same text path and differ only by enum
            // value; Moving uses a scrolling prefab with its text under ScrollingText.
            case PopupType.Normal:
                title = Localization.Instance.Get(title);
                text = Localization.Instance.Get(text);
                popupElement =
                    Instantiate(
                        Resources.Load("UI/PopupElement",
                            typeof(GameObject)), transform.Find("Popup/PopupElements").gameObject.transform,
                        false) as GameObject;
                popupElement.transform.Find("Content/Text").gameObject.GetComponent<Text>().text = text;
                break;
            case PopupType.Moving:
                title = Localization.Instance.Get(title);
                text = Localization.Instance.Get(text);
                popupElement =
                    Instantiate(
                        Resources.Load("UI/ScrollingPopupElement", typeof(GameObject)),
                        transform.Find("Popup/PopupElements").gameObject.transform, false) as GameObject;
                popupElement.transform.Find("ScrollingText/Text").gameObject.GetComponent<Text>().text = text;
                break;
            case PopupType.Buy:
                title = Localization.Instance.Get(title);
                text = Localization.Instance.Get(text);
                popupElement =
                    Instantiate(
                        Resources.Load("UI/PopupElement", typeof(GameObject)),
                        transform.Find("Popup/PopupElements").gameObject.transform, false) as GameObject;
                popupElement.transform.Find("Content/Text").gameObject.GetComponent<Text>().text = text;
                break;
            // Game-mode text is localized with a "mode_" prefix, so passing "x" looks up "mode_x".
            // An existing game-mode popup only has its text updated, so at most one is created,
            // and a new one goes first and gets no title.
            case PopupType.GameMode:
                Transform popupGameMode = transform.Find("Popup/PopupElements/PopupElementGameMode(Clone)");
                text = Localization.Instance.Get("mode_" + text);

                if (popupGameMode)
                {
                    popupGameMode.GetComponent<PopupBehaviour>().UpdateText(text);
                    return;
                }

                popupElement =
                    Instantiate(
                        Resources.Load("UI/PopupElementGameMode", typeof(GameObject)),
                        transform.Find("Popup/PopupElements").gameObject.transform, false) as GameObject;
                popupElement.transform.Find("Content/Text").gameObject.GetComponent<Text>().text = text;
                popupElement.transform.SetAsFirstSibling();

                return;
        }

        // Other popups go right after the game-mode popup when it exists, so it stays first;
        // otherwise they go first. For example, with the game-mode popup at index 0 the new one
        // goes to index 1.
        if (transform.Find("Popup/PopupElements/PopupElementGameMode(Clone)"))
        {
            int index = transform.Find("Popup/PopupElements/PopupElementGameMode(Clone)").GetSiblingIndex();
            popupElement.transform.SetSiblingIndex(index + 1);
        }
        else
            popupElement.transform.SetAsFirstSibling();

        popupElement.transform.Find("Content/Title").gameObject.GetComponent<Text>().text = title;
    }

    /// <summary>
    /// Removes only the game-mode popup, through its PopupBehaviour; other popups are left alone.
    /// </summary>
    public void HidePopup()
    {
        Transform popup = transform.Find("Popup/PopupElements/PopupElementGameMode(Clone)");
        if (popup)
        {
            popup.GetComponent<PopupBehaviour>().DeleteThis();
        }
    }

    /// <summary>
    /// Unlike ShowPopup, the title and text are shown without localization and the settings check
    /// is skipped; the text gets two trailing spaces and the "Popup" sound effect plays.
    /// </summary>
    public void ShowMovingPopup(string title, string text)
    {
        GameObject popupElement =
            Instantiate(
                Resources.Load("UI/MovingPopupElement", typeof(GameObject)),
                transform.Find("MovingPopup").gameObject.transform, false) as GameObject;

        popupElement.transform.Find("Title").gameObject.GetComponent<Text>().text = title;
        popupElement.transform.Find("Panel/Text").gameObject.GetComponent<Text>().text = text + "  ";
        SoundManager.Get().PlaySFX("Popup");
    }

    #endregion
}

/*
 * Runs a radial menu of icons that the player opens with a gameplay button, aims with the mouse or
 * a stick, and confirms to run the action named by the chosen icon. Update handles the buttons. On
 * open it calls OpenAnim and then PreparePieMenu, which picks a config key from the previous game
 * mode and the hovered machine. ReadOptionsFromIni turns that key's comma list into option names,
 * and PrepareIcons builds one icon and one angle range per name. Each frame UpdateInput maps the
 * pointer angle onto those ranges to set CurrOption, and CheckSelectedOption switches on the name
 * at that index. NameList, PathList and LayoutElements share one index and are rebuilt together
 * whenever a list loads.
 */
using FileLoader;
using Mk2.Gui;
using Mk2.Scripting;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UI.KeyboardOnScreen;
using Ui_Examine;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

/// <summary>
/// Needs a child named Container holding Layout/FilledImage, Layout/Title, Layout/Text,
/// Layout/Arrow, Layout/IconTemplate and an Elements object that carries a RadialLayout and a
/// CanvasGroup. Init and the fade helpers look these up by path.
/// </summary>
public class PieMenuController : MonoBehaviour
{
    /// <summary>
    /// Scale-down time in seconds for CloseAnim. OnCompleteCloseAnimation fires only when the whole
    /// tween has run, so the menu's flags are not fully reset until then.
    /// </summary>
    private const float CONST_CLOSE_TIME = 0.3f;
    /// <summary>
    /// Scale-up time in seconds for OpenAnim. OnCompleteOpenAnimation resets CurrOption and holds
    /// the cursor once this has elapsed.
    /// </summary>
    private const float CONST_OPEN_TIME = 0.3f;
    /// <summary>
    /// Closed scale: x and y shrink to a thousandth while z stays 1. Init starts the container at
    /// this size, and CloseAnim tweens back to it before the container is deactivated.
    /// </summary>
    private Vector3 CONST_CLOSE_SIZE = new Vector3(0.001f, 0.001f, 1.0f);
    private Vector3 CONST_OPEN_SIZE = new Vector3(1, 1, 1);
    /// <summary>
    /// Resting icon scale. IconHover eases every icon that is not hovered, or whose option is
    /// unavailable, back to this size.
    /// </summary>
    private Vector3 CONST_ICON_NORMAL_SIZE = new Vector3(1, 1, 1);
    /// <summary>
    /// Hover scale, 20 percent larger in x and y. IconHover only grows an icon toward it when that
    /// option is available.
    /// </summary>
    private Vector3 CONST_ICON_HOVER_SIZE = new Vector3(1.2f, 1.2f, 1);
    /// <summary>
    /// Half the angular width of one option, in degrees. PrepareIcons sets it to 360 / count / 2,
    /// so 6 icons give 30 and each option covers its centre angle plus or minus 30.
    /// </summary>
    private float BorderSize;
    /// <summary>
    /// Number of names in the last loaded list. It drives the wedge fill and the size of
    /// LayoutElements.
    /// </summary>
    private int AmountOfIcons = 0;
    /// <summary>
    /// Index of the hovered option in NameList, PathList and LayoutElements. A value of -1 means
    /// the pointer is in the dead zone, and confirming then closes the menu.
    /// </summary>
    private int CurrOption = -1;
    /// <summary>
    /// The option hovered before the latest change. UpdateInput uses it only to set the previously
    /// hovered icon's colour back to GlobalData.DEFAULT.
    /// </summary>
    private int OldOption = -1;
    /// <summary>
    /// True while the menu accepts input, which is when Update runs UpdateInput and submit
    /// handling. On PC, CloseAnim clears it at once; on console it stays true until
    /// OnCompleteCloseAnimation, so the console open branch cannot fire again during the close
    /// tween.
    /// </summary>
    public bool IsEnabledPieMenu = false;
    /// <summary>
    /// True from the start of OpenAnim until the start of CloseAnim. The console cancel branch
    /// requires it, so a cancel press during the close tween is ignored.
    /// </summary>
    private bool IsPieMenuOpen = false;
    /// <summary>
    /// Title anchor used when the option has no description text.
    /// </summary>
    private Vector3 TitleTextPositionNormal;
    /// <summary>
    /// Title anchor raised by 30 units to make room below for the description.
    /// </summary>
    private Vector3 TitleTextPositionWithBonusText;
    /// <summary>
    /// Icon transforms created by PrepareIcons, in option order. PrepareIcons destroys them all
    /// before it builds a new list.
    /// </summary>
    private List<Transform> PathList;
    /// <summary>
    /// Option names as read from the config. CheckSelectedOption and SetPieMenuDescription switch
    /// on the entry at CurrOption.
    /// </summary>
    private List<string> NameList;
    /// <summary>
    /// Centre angles from the RadialLayout on Elements, in degrees. Init takes the list the layout
    /// holds, and PrepareIcons re-reads it after CalculateRadial.
    /// </summary>
    private List<float> fAngles;
    [SerializeField]
    private Element[] LayoutElements;
    /// <summary>
    /// Config key of the root list chosen by PreparePieMenu. Going back from any submenu reloads
    /// this key, so there is only one level of back navigation.
    /// </summary>
    private string PreviousValueFromIni;
    /// <summary>
    /// Set when a submenu is shown, so the next cancel or menu press reloads the root list instead
    /// of closing. CloseAnim and OnCompleteCloseAnimation both clear it.
    /// </summary>
    private bool RunPrevMenuWhenClose;
    /// <summary>
    /// Wedge image whose fillAmount is one option's share of the circle. UpdateInput rotates it
    /// toward the hovered option and colours it by availability.
    /// </summary>
    private RectTransform filledImage;
    /// <summary>
    /// Root that is scaled open and closed, and deactivated when the close tween completes.
    /// </summary>
    private RectTransform container;
    /// <summary>
    /// Pointer arrow rotated to the raw input angle each frame. It is hidden while nothing is
    /// hovered.
    /// </summary>
    private RectTransform arrow;
    private Text TitleText;
    private Text DescText;
    /// <summary>
    /// Inactive prefab cloned once per option under Elements. Its size is copied onto each clone.
    /// </summary>
    private GameObject IconTemplate;
    [SerializeField]
    private TextAsset PieMenuConfigFile;
    [SerializeField]
    private TextAsset PieMenuConfigFileXbox;
    /// <summary>
    /// Parsed config. ReadOptionsFromIni reads every option list from it.
    /// </summary>
    private IniFile pieMenuConfig;

    public PieMenuController()
    {
    }

    /// <summary>
    /// Runs Init in Awake so the child references and the parsed config exist before the first
    /// Update can open the menu.
    /// </summary>
    public void Awake()
    {
        Init();
    }

    /// <summary>
    /// Called every frame. The console branch opens with the menu buttons and closes with exit or
    /// cancel. The PC branch toggles with the same menu button. Both branches send confirm presses
    /// to CheckSelectedOption and call UpdateInput while the menu is enabled.
    /// </summary>
    public void Update()
    {
        if (GameSettings.ConsoleMode)
        {
            // Either menu button triggers this branch. While the player is on a machine, the
            // mechanic action button can also trigger it, but only when the menu is not yet
            // enabled, so that button opens the menu and never closes it.
            if (Singleton<InputManager>.Instance.GameplayPieMenuButtonDown() || Singleton<InputManager>.Instance.GameplayMechanicPieMenuButtonDown() || ((GameScript.Get().IsOnMachine()) && Singleton<InputManager>.Instance.GameplayMechanicActionButtonDown() && !IsEnabledPieMenu))
            {
                // On console, pressing a menu button while the menu is enabled does nothing.
                // Closing goes through the exit or cancel branch below.
                if (IsEnabledPieMenu)
                {
                }
                else
                {
                    // If the UI manager refuses, the method returns before the mode or any flag
                    // changes, so nothing happens this frame.
                    if (!UIManager.Get().CanShowPieMenu())
                        return;

                    // The order matters. The mode is switched to UI first, and PreparePieMenu then
                    // keys the option list on GameMode's previous mode.
                    GameMode.Get().SetCurrentMode(gameMode.UI);
                    IsEnabledPieMenu = true;
                    OpenAnim();
                    PreparePieMenu();
                    // Places the 3D cursor for the newly opened menu.
                    Cursor3D.Get().SetCursorOnPosition();
                }
            }
            else if (IsPieMenuOpen && (Singleton<InputManager>.Instance.GameplayMechanicExitButtonDown() || Singleton<InputManager>.Instance.UICancelButtonDown()))
            {
                // Inside a submenu, cancel reloads the root list with a fade and stays open.
                // Otherwise it closes the menu and restores the previous game mode.
                if (RunPrevMenuWhenClose)
                {
                    // The list submenu opens the shop list, so leaving it hides the list again.
                    if (UIManager.Get().IsActive("ShopList"))
                    {
                        UIManager.Get().HideShopList(true);
                    }
                    // Rebuilds the root list saved by PreparePieMenu, after the fade-out finishes.
                    PreparePieMenuWithFader(ReadOptionsFromIni(PreviousValueFromIni));
                    RunPrevMenuWhenClose = false;
                }
                else
                {
                    // The close path returns so UpdateInput does not run this frame.
                    // IsEnabledPieMenu stays true here until the close tween's callback clears it.
                    Cursor3D.Get().SetHold(true);
                    CloseAnim();
                    GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
                    return;
                }
            }
            else if (IsEnabledPieMenu)
            {
                // A confirm press while enabled acts on whatever CurrOption UpdateInput left from
                // the previous frame.
                if (Singleton<InputManager>.Instance.UISubmitButtonDown())
                {
                    CheckSelectedOption();
                }
            }

            if (IsEnabledPieMenu)
            {
                // Clears the interaction description for the pie menu on each frame that the menu
                // is enabled on console.
                if (GameSettings.ConsoleMode) UIManager.Get().SetIODescription(string.Empty, UIHelper.PieMenu);
                
                // Runs after the button handling, so a menu opened this frame already tracks the
                // pointer.
                UpdateInput();
            }
        }
        else
        {
            // On PC the same buttons both open and close. The action-button clause still opens
            // only, because it requires the menu to be disabled.
            if (Singleton<InputManager>.Instance.GameplayPieMenuButtonDown() || Singleton<InputManager>.Instance.GameplayMechanicPieMenuButtonDown() || ((GameScript.Get().IsOnMachine()) && Singleton<InputManager>.Instance.GameplayMechanicActionButtonDown() && !IsEnabledPieMenu))
            {
                if (IsEnabledPieMenu)
                {
                    // Inside a submenu, a menu press steps back to the root list, just as cancel
                    // does on console, instead of closing.
                    if (RunPrevMenuWhenClose)
                    {
                        if (UIManager.Get().IsActive("ShopList"))
                        {
                            UIManager.Get().HideShopList(true);
                        }
                        PreparePieMenuWithFader(ReadOptionsFromIni(PreviousValueFromIni));
                        RunPrevMenuWhenClose = false;
                    }
                    else
                    {
                        Cursor3D.Get().SetHold(true);
                      
                        // Cleared before CloseAnim, so input stops at once and a new press reopens
                        // the menu instead of closing it.
                        IsEnabledPieMenu = false;
                        CloseAnim();
                        GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
                    } 
                }
                else
                {
                    if (!UIManager.Get().CanShowPieMenu())
                        return;

                    GameMode.Get().SetCurrentMode(gameMode.UI);
                    IsEnabledPieMenu = true;
                    OpenAnim();
                    PreparePieMenu();
                    Cursor3D.Get().SetCursorOnPosition();
                }
            }
            else if(IsEnabledPieMenu)
            {
                // A click or confirm with nothing hovered (CurrOption -1) closes the menu inside
                // CheckSelectedOption.
                if (Singleton<InputManager>.Instance.UISubmitButtonDown())
                {
                    CheckSelectedOption();
                }
            }

            if (IsEnabledPieMenu)
            {
                if (GameSettings.ConsoleMode) UIManager.Get().SetIODescription(string.Empty, UIHelper.PieMenu);

                UpdateInput();
            }
        }
    }

    /// <summary>
    /// Reports IsPieMenuOpen. It turns false as soon as a close tween starts, not when that tween
    /// ends.
    /// </summary>
    public bool GetIsPieMenuOpen()
    {
        return IsPieMenuOpen;
    }

    /// <summary>
    /// Caches the child parts by path. Each path must exist, because GetComponent on a missing Find
    /// result throws a NullReferenceException.
    /// </summary>
    private void Init()
    {
        container = transform.Find("Container").GetComponent<RectTransform>();
        filledImage = container.Find("Layout/FilledImage").GetComponent<RectTransform>();
        TitleText = container.Find("Layout/Title").GetComponent<Text>();
        DescText = container.Find("Layout/Text").GetComponent<Text>();
        arrow = container.Find("Layout/Arrow").GetComponent<RectTransform>();
        // Takes the list object the RadialLayout holds now. PrepareIcons re-reads it after every
        // recalculation.
        fAngles = container.Find("Elements").GetComponent<RadialLayout>().fAngles;

        IconTemplate = container.Find("Layout/IconTemplate").gameObject;
        TitleTextPositionNormal = new Vector3(0, 0, 0);
        // The raised title position is 30 units above the normal one. It is used when a
        // description line is shown.
        TitleTextPositionWithBonusText = new Vector3(0, 30, 0);

        // Starts the container at closed scale so the first OpenAnim grows it from near zero.
        if (container.localScale != CONST_CLOSE_SIZE)
            container.localScale = CONST_CLOSE_SIZE;

        // Both lists start empty. PrepareIcons clears and refills them on every list load.
        PathList = new List<Transform>();
        NameList = new List<string>();

        // Parses only PieMenuConfigFile, so every list key read later comes from that asset.
        pieMenuConfig = new IniFile(PieMenuConfigFile);
    }

    /// <summary>
    /// Fades the Elements group to alpha 0 over 0.35 s, then rebuilds the icons and fades back in
    /// over another 0.35 s. The swap takes 0.7 s, and until it ends CurrOption still indexes the
    /// old list.
    /// </summary>
    private void PreparePieMenuWithFader(string[] options)
    {
        LeanTween.alphaCanvas(container.Find("Elements").GetComponent<CanvasGroup>(), 0, 0.35f).setEase(LeanTweenType.easeInQuad).setOnComplete(() => { RunBackFaderAnimation(options); });
    }

    /// <summary>
    /// The icons are rebuilt while the group is invisible, so the player never sees old and new
    /// icons mixed.
    /// </summary>
    private void RunBackFaderAnimation(string[] options)
    {
        PrepareIcons(options);
        LeanTween.alphaCanvas(container.Find("Elements").GetComponent<CanvasGroup>(), 1, 0.35f).setEase(LeanTweenType.easeOutQuad);
    }

    /// <summary>
    /// Runs the action for the hovered option. Branches that set returnedFromMethod return right
    /// after the switch. The others fall to a shared tail that hides the shop list and restores the
    /// previous game mode.
    /// </summary>
    private void CheckSelectedOption()
    {
        // Nothing hovered: closes the menu, hides the shop list if shown, and restores the
        // previous mode.
        if (CurrOption == -1)
        {
            IsEnabledPieMenu = false;
            if (UIManager.Get().IsActive("ShopList"))
            {
                UIManager.Get().HideShopList(true);
            }
            CloseAnim();
            GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
        }
        else
        {
            bool returnedFromMethod = false;
            
            // Guards against an index left over from a list that has since been replaced with
            // fewer entries, as can happen during a fade.
            if(CurrOption >= LayoutElements.Length || CurrOption >= NameList.Count)
                return;
            
            // A locked option returns with the menu still open and no action or sound.
            if(!LayoutElements[CurrOption].IsAvailable)
            {
                return;
            }

            // A returnedFromMethod of true means the case has already settled the mode and the
            // menu, so the tail is skipped. Cases that leave it false close through the tail
            // instead.
            switch (NameList[CurrOption])
            {
                // Opens a submenu: it flags back navigation, plays a click, and fades to the
                // !Settings list.
                case "settings":
                    RunPrevMenuWhenClose = true;
                    SoundManager.Get().PlaySFXOneShot("ButtonClick");
                    PreparePieMenuWithFader(ReadOptionsFromIni("!Settings"));
                    returnedFromMethod = true;
                    break;
                // Saves, closes, and sets Garage mode directly rather than going back to the
                // previous mode.
                case "settings_save":
                    GameLoader.Get().Save();
                    CloseAnim();
                    returnedFromMethod = true;
                    GameMode.Get().SetCurrentMode(gameMode.Garage);
                    break;
                case "settings_load":
                    // Starts the garage scene load as a coroutine on this object and closes the
                    // menu.
                    StartCoroutine(GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, true, true));
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                case "settings_menu":
                    // Switches input handling before the menu scene load starts. The pie menu is
                    // not closed here.
                    Singleton<InputManager>.Instance.ChangeInput(false);
                    StartCoroutine(GameManager.Get().SelectSceneToLoad("Menu", SceneType.Menu, true, true));
                    returnedFromMethod = true;
                    break;
                case "settings_garage":
                    // Shows the taken-items summary and closes the menu fully, so IsEnabledPieMenu
                    // drops on console too.
                    UIManager.Get().Show("TakenItemsSummary");
                    Close();
                    returnedFromMethod = true;
                    break;
                case "settings_parking_garage":
                    GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage, true);
                    returnedFromMethod = true;
                    break;
                // Interior assemble and disassemble set the mode themselves and skip the tail,
                // which would otherwise overwrite it.
                case "mode_interior_assemble":
                    GameMode.Get().SetCurrentMode(gameMode.InteriorAssemble);
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                case "mode_interior_disassemble":
                    GameMode.Get().SetCurrentMode(gameMode.InteriorDisassemble);
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                // Shows the shop list alongside the !List submenu. Backing out of the submenu
                // hides the list again.
                case "list_open":
                    UIManager.Get().ShowShopList();
                    RunPrevMenuWhenClose = true;
                    SoundManager.Get().PlaySFXOneShot("ButtonClick");
                    PreparePieMenuWithFader(ReadOptionsFromIni("!List"));
                    returnedFromMethod = true;
                    break;
                // Leaves returnedFromMethod false, so after Close the tail hides the shop list and
                // restores the previous mode. An empty raycast name returns before Close, and the
                // menu stays open.
                case "list_add":
                    string name = GameScript.Get().raycast.GetRaycastOnItemName();

                    if(name == string.Empty)
                    {
                        Debug.Log("Nie mozna dodac bo puste");
                        return;
                    }

                    UIManager.Get().AddToShopList(name);
                    Close();
                    break;
                // Clears the shop list and keeps the menu and the submenu open.
                case "list_delete":
                    UIManager.Get().CleanShopList();
                    returnedFromMethod = true;
                    break;
                case "mode_group_mount":
                    GameMode.Get().SetCurrentMode(gameMode.GroupMount);
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                case "mode_group_unmount":
                    GameMode.Get().SetCurrentMode(gameMode.GroupUnMount);
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                // Four outcomes, in order. With no car under the cursor, or no root, it closes
                // through the tail. A customer car shows an info window. A car with a gearbox
                // handle either opens the gearbox purchase window or shows a warning. A car
                // without one closes through the tail.
                case "tune_menu":
                    CarLoader carLoader2 = GameScript.Get().GetIOMouseOverCarLoader2();
                    if (carLoader2 == null || carLoader2.GetRoot() == null)
                    {
                        Close();
                        returnedFromMethod = false;
                        Debug.Log("Nie ma carloadera.");
                    }
                    else if (carLoader2.GetCustomerCar())
                    {
                        returnedFromMethod = true;
                        CloseAnim();
                        UIManager.Get().ShowInfoWindow("GUI_NoTuneCarFromOrder");
                        Debug.Log("Auto jest z zlecenia.");
                    }
                    else
                    {
                        GearboxHandle component = carLoader2.GetRoot().GetComponentInChildren<GearboxHandle>();

                        if (component)
                        {
                            PartScript gearboxPart = component.GetComponent<PartScript>();
                            // The purchase window opens only for a gearbox that is mounted and
                            // tuned. Any other gearbox gets the GUI_NoTuneGearbox info window.
                            if (!gearboxPart.IsUnmounted() && gearboxPart.IsTuned())
                            {
                                UIManager.Get().ShowMenuBuyGearbox(component);
                                returnedFromMethod = true;
                                CloseAnim();
                                break;
                            }
                            else
                            {
                                UIManager.Get().ShowInfoWindow("GUI_NoTuneGearbox");
                                Debug.Log("Gearbox odmontowany lub nie tuningowy.");
                                returnedFromMethod = true;
                                CloseAnim();
                                break;
                            }
                        }
                        else
                        {
                            Debug.Log("Nie ma gearboxhandle");
                            Close();
                            returnedFromMethod = false;
                        }
                    }
                    break;
                // Starts the shop entry coroutine, then closes through the tail.
                case "tablet":
                    StartCoroutine(GameScript.Get().EnterToShop());
                    Close();
                    break;
                // Returns at once, skipping the tail, so the PartSelect mode just set is not
                // overwritten by the previous mode.
                case "mode_part_unmount":
                    GameMode.Get().SetCurrentMode(gameMode.PartSelect);
                    Close();
                    return;
                case "mode_part_mount":
                    // The mount mode is set before items are prepared, and the tail is skipped so
                    // the mode stays.
                    GameMode.Get().SetCurrentMode(gameMode.PartSelectMount);
                    GameScript.Get().PrepareItemsToMount();
                    Close();
                    returnedFromMethod = true;
                    break;
                case "mode_examine":
                    GameMode.Get().SetCurrentMode(gameMode.ExamineCondition);
                    Close();
                    returnedFromMethod = true;
                    break;
                case "inventory":
                    UIManager.Get().Show("Inventory");
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                // If an engine start audio instance exists, it stops the running engine before
                // switching to disassemble mode.
                case "mode_garage":
                    if ((bool)EngineStartAudio.Get())
                    {
                        EngineStartAudio.Get().ClickStopEngine();
                    }
                    GameMode.Get().SetCurrentMode(gameMode.GarageDisassemble);
                    Close();
                    returnedFromMethod = true;
                    break;
                case "move_car":
                    RunPrevMenuWhenClose = true;
                    SoundManager.Get().PlaySFXOneShot("ButtonClick");
                    PreparePieMenuWithFader(ReadOptionsFromIni("!ChangeCarPosition"));
                    returnedFromMethod = true;
                    break;
                // Switches the body when a car is under the cursor, then closes through the tail
                // either way.
                case "switch_body":
                    if (GameScript.Get().GetIOMouseOverCarLoader() != null)
                    {
                        GameScript.Get().GetIOMouseOverCarLoader2().SwitchBody();
                    }
                    Close();
                    break;
                case "mode_garage_assemble":
                    GameMode.Get().SetCurrentMode(gameMode.GarageAssemble);
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                case "mode_photo":
                    GameMode.Get().SetCurrentMode(gameMode.PhotoMode);
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                // car_buy and order_check open the same window.
                case "car_buy":
                    UIManager.Get().Show("MenuCheckOrder");
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                case "order_check":
                    UIManager.Get().Show("MenuCheckOrder");
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                case "order_list":
                    UIManager.Get().Show("MenuOrders");
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                // Opens the group chooser limited to "engine-all" when the engine stand is empty,
                // and an occupied-stand warning otherwise. It closes either way and skips the
                // tail.
                case "engine_add":
                    if (GameScript.Get().EngineStandIsEmpty())
                    {
                        string[] list = new string[1] { "engine-all" };
                        UIManager.Get().Show("NewChooseItemsMenu", list, "group");
                    }
                    else
                    {
                        UIManager.Get().ShowInfoWindow("GUI_EngineStandOccupied");
                    }

                    Close();
                    returnedFromMethod = true;
                    break;
                case "engine_new":
                    if (GameScript.Get().EngineStandIsEmpty())
                    {
                        UIManager.Get().Show("NewChooseEngineMenu", null, "item");
                    }
                    else
                    {
                        UIManager.Get().ShowInfoWindow("GUI_EngineStandOccupied");
                    }

                    Close();
                    returnedFromMethod = true;
                    break;
                // Moves the stand's group into the group inventory before clearing the stand, so
                // the group is not lost. Then it closes through the tail.
                case "engine_take":
                    if (!GameScript.Get().EngineStandIsEmpty())
                    {
                        GroupInventory.Get().Add(GameScript.Get().GetGroupOnEngineStand());
                        GameScript.Get().ClearEngineStand();
                    }
                    else
                    {
                        Debug.Log("Engine stand is empty");
                    }
                    Close();
                    break;
                // Opens the !ExamineTools submenu, with back navigation to the root list.
                case "examine_tools":
                    RunPrevMenuWhenClose = true;
                    SoundManager.Get().PlaySFXOneShot("ButtonClick");
                    PreparePieMenuWithFader(ReadOptionsFromIni("!ExamineTools"));
                    returnedFromMethod = true;
                    break;
                // OBD is refused only when a car is under the cursor and reports it blocked. With
                // no car, the tool opens.
                case "obd":
                    if (GameScript.Get() != null && GameScript.Get().GetIOMouseOverCarLoader2() && GameScript.Get().GetIOMouseOverCarLoader2().GetBlockOBD())
                    {
                        UIManager.Get().ShowInfoWindow("GUI_obd_unavailable");
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    else
                    {
                        ToolsManager.Get().ShowAndUse(ExamineType.OBD);
                        GameMode.Get().SetCurrentMode(gameMode.ExamineTools);
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                // The cylinder tool is refused only for a hovered car whose engine parts are not
                // all mounted. With no car, it opens.
                case "cylinder":
                    if (GameScript.Get() != null && GameScript.Get().GetIOMouseOverCarLoader2() && !GameScript.Get().GetIOMouseOverCarLoader2().GetEnginePartsAreMounted())
                    {
                        UIManager.Get().ShowInfoWindow("GUI_CompleteEngineNeeded");
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    else
                    {
                        ToolsManager.Get().ShowAndUse(ExamineType.Cylinder);
                        GameMode.Get().SetCurrentMode(gameMode.ExamineTools);
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                case "electronic":
                    ToolsManager.Get().ShowAndUse(ExamineType.Electronic);
                    GameMode.Get().SetCurrentMode(gameMode.ExamineTools);
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                // The tire tool is refused for a hovered car that reports missing wheels. The info
                // key is built from the enum name with a "GUI_" prefix.
                case "tires":
                    if(GameScript.Get() != null && GameScript.Get().GetIOMouseOverCarLoader2() && GameScript.Get().GetIOMouseOverCarLoader2().CheckCarHaveMountedWheel() == CheckCarCanDriveState.MissingWheels)
                    {
                        UIManager.Get().ShowInfoWindow("GUI_" + CheckCarCanDriveState.MissingWheels.ToString());
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    else
                    {
                        ToolsManager.Get().ShowAndUse(ExamineType.ETool1);
                        GameMode.Get().SetCurrentMode(gameMode.ExamineTools);
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                case "fuel":
                    ToolsManager.Get().ShowAndUse(ExamineType.ETool2);
                    GameMode.Get().SetCurrentMode(gameMode.ExamineTools);
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                // Three outcomes. A hovered car that is missing wheels shows a warning. A free
                // entrance gets a MoveCar request. An occupied entrance runs neither branch, so
                // control reaches the tail with the menu still open.
                case "move_entrance1":
                    if(GameScript.Get().GetIOMouseOverCarLoader2() && GameScript.Get().GetIOMouseOverCarLoader2().CarCanMoveInGarage() == CheckCarCanDriveState.MissingWheels)
                    {
                        UIManager.Get().ShowInfoWindow("GUI_" + CheckCarCanDriveState.MissingWheels.ToString());
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    else if (!CarLoaderPlaces.Get().GetOccupied(CarPlace.Entrance1))
                    {
                        GameManager.Get().ButtonAccept(new Mk2.Scripting.NewHash { { "WindowType", "ChangeCarPosition" }, { "Type", "MoveCar" }, { "PositionFrom", GameScript.Get().GetIOMouseOverCarLoader2() }, { "PositionTo", CarPlace.Entrance1 } });
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                case "move_entrance2":
                    if (GameScript.Get().GetIOMouseOverCarLoader2() && GameScript.Get().GetIOMouseOverCarLoader2().CarCanMoveInGarage() == CheckCarCanDriveState.MissingWheels)
                    {
                        UIManager.Get().ShowInfoWindow("GUI_" + CheckCarCanDriveState.MissingWheels.ToString());
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    else if(!CarLoaderPlaces.Get().GetOccupied(CarPlace.Entrance2))
                    {
                        GameManager.Get().ButtonAccept(new Mk2.Scripting.NewHash { { "WindowType", "ChangeCarPosition" }, { "Type", "MoveCar" }, { "PositionFrom", GameScript.Get().GetIOMouseOverCarLoader2() }, { "PositionTo", CarPlace.Entrance2 } });
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                // Lift moves only check whether the place is occupied; there is no wheel check. An
                // occupied lift leads to the tail without closing the menu.
                case "move_carLift1":
                    if(!CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter1))
                    {
                        GameManager.Get().ButtonAccept(new Mk2.Scripting.NewHash { { "WindowType", "ChangeCarPosition" }, { "Type", "MoveCar" }, { "PositionFrom", GameScript.Get().GetIOMouseOverCarLoader2() }, { "PositionTo", CarPlace.CarLifter1 } });
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                case "move_carLift2":
                    if (!CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter2))
                    {
                        GameManager.Get().ButtonAccept(new Mk2.Scripting.NewHash { { "WindowType", "ChangeCarPosition" }, { "Type", "MoveCar" }, { "PositionFrom", GameScript.Get().GetIOMouseOverCarLoader2() }, { "PositionTo", CarPlace.CarLifter2 } });
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                case "move_carLift3":
                    if (!CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter3))
                    {
                        GameManager.Get().ButtonAccept(new Mk2.Scripting.NewHash { { "WindowType", "ChangeCarPosition" }, { "Type", "MoveCar" }, { "PositionFrom", GameScript.Get().GetIOMouseOverCarLoader2() }, { "PositionTo", CarPlace.CarLifter3 } });
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                // After requesting the move, it hands the same car loader to the paint logic.
                case "move_paintshop":
                    if (GameScript.Get().GetIOMouseOverCarLoader2() && GameScript.Get().GetIOMouseOverCarLoader2().CarCanMoveInGarage() == CheckCarCanDriveState.MissingWheels)
                    {
                        UIManager.Get().ShowInfoWindow("GUI_" + CheckCarCanDriveState.MissingWheels.ToString());
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    else if (!CarLoaderPlaces.Get().GetOccupied(CarPlace.Paintshop))
                    {
                        GameManager.Get().ButtonAccept(new Mk2.Scripting.NewHash { { "WindowType", "ChangeCarPosition" }, { "Type", "MoveCar" }, { "PositionFrom", GameScript.Get().GetIOMouseOverCarLoader2() }, { "PositionTo", CarPlace.Paintshop } });
                        GameScript.Get().GetCarPaintLogic().SetCarLoader(GameScript.Get().GetIOMouseOverCarLoader2());
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                // With a car under the cursor, the checks run in order: missing wheels, then
                // engine not starting, then no oil. The first failure shows its message and
                // breaks. When all pass, or with no car, a free dyno gets the move request and the
                // car is connected to the dyno manager.
                case "move_dyno":
                    if (GameScript.Get().GetIOMouseOverCarLoader2() != null)
                    {
                        if (GameScript.Get().GetIOMouseOverCarLoader2().CarCanMoveInGarage() == CheckCarCanDriveState.MissingWheels)
                        {
                            UIManager.Get().ShowInfoWindow("GUI_" + CheckCarCanDriveState.MissingWheels);
                            CloseAnim();
                            returnedFromMethod = true;
                            break;
                        }
                        else if (GameScript.Get().GetIOMouseOverCarLoader2().CheckIfCarAbleToDrive() == CheckCarCanDriveState.EngineDontStart)
                        {
                            UIManager.Get().ShowInfoWindow("GUI_" + CheckCarCanDriveState.EngineDontStart.ToString());
                            CloseAnim();
                            returnedFromMethod = true;
                            break;
                        }
                        else if (!GameScript.Get().GetIOMouseOverCarLoader2().CheckCarHaveOil())
                        {
                            UIManager.Get().ShowInfoWindow("GUI_SamochodOlejBrak");
                            CloseAnim();
                            returnedFromMethod = true;
                            break;
                        }
                    }
                    if(!CarLoaderPlaces.Get().GetOccupied(CarPlace.Dyno))
                    {
                        GameManager.Get().ButtonAccept(new Mk2.Scripting.NewHash { { "WindowType", "ChangeCarPosition" }, { "Type", "MoveCar" }, { "PositionFrom", GameScript.Get().GetIOMouseOverCarLoader2() }, { "PositionTo", CarPlace.Dyno } });
                        DynoManager.Get().ConnectCarLoader(GameScript.Get().GetIOMouseOverCarLoader2());
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                // Same checks as the dyno case, with the diagnostic path as target. Its manager's
                // ConnectCarLoader is called without arguments.
                case "move_pathTest":
                    if (GameScript.Get().GetIOMouseOverCarLoader2() != null)
                    {
                        if (GameScript.Get().GetIOMouseOverCarLoader2().CarCanMoveInGarage() == CheckCarCanDriveState.MissingWheels)
                        {
                            UIManager.Get().ShowInfoWindow("GUI_" + CheckCarCanDriveState.MissingWheels);
                            CloseAnim();
                            returnedFromMethod = true;
                            break;
                        }
                        else if (GameScript.Get().GetIOMouseOverCarLoader2().CheckIfCarAbleToDrive() == CheckCarCanDriveState.EngineDontStart)
                        {
                            UIManager.Get().ShowInfoWindow("GUI_" + CheckCarCanDriveState.EngineDontStart.ToString());
                            CloseAnim();
                            returnedFromMethod = true;
                            break;
                        }
                        else if (!GameScript.Get().GetIOMouseOverCarLoader2().CheckCarHaveOil())
                        {
                            UIManager.Get().ShowInfoWindow("GUI_SamochodOlejBrak");
                            CloseAnim();
                            returnedFromMethod = true;
                            break;
                        }
                    }
                    if (!CarLoaderPlaces.Get().GetOccupied(CarPlace.DiagnosticPath))
                    {
                        GameManager.Get().ButtonAccept(new Mk2.Scripting.NewHash { { "WindowType", "ChangeCarPosition" }, { "Type", "MoveCar" }, { "PositionFrom", GameScript.Get().GetIOMouseOverCarLoader2() }, { "PositionTo", CarPlace.DiagnosticPath } });
                        PathTestManager.Get().ConnectCarLoader();
                        CloseAnim();
                        returnedFromMethod = true;
                    }
                    break;
                // Checks run in order: missing wheels, then mismatched front sizes, then
                // mismatched rear sizes, then a full parking. Only when all pass does the move
                // coroutine start. The menu closes in every outcome.
                case "move_parking":
                    if (GameScript.Get().GetIOMouseOverCarLoader2().CarCanMoveInGarage() == CheckCarCanDriveState.MissingWheels)
                    {
                        UIManager.Get().ShowInfoWindow("GUI_" + CheckCarCanDriveState.MissingWheels);
                    }
                    else if (!GameScript.Get().GetIOMouseOverCarLoader2().FrontWheelsHaveThisSameSize())
                    {
                        UIManager.Get().ShowInfoWindow("GUI_FrontWheelsDiffSize");
                    }
                    else if (!GameScript.Get().GetIOMouseOverCarLoader2().RearWheelsHaveThisSameSize())
                    {
                        UIManager.Get().ShowInfoWindow("GUI_RearWheelsDiffSize");
                    }
                    else if (CarPlaceManager.ParkingIsFull())
                    {
                        UIManager.Get().ShowInfoWindow("GUI_CarsLimitInParking");
                    }
                    else
                    {
                        StartCoroutine(GameManager.Get().MoveCarToParking(GameScript.Get().GetIOMouseOverCarLoader2()));
                    }
                    
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                case "car_drive":
                    UIManager.Get().Show("Map");
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                // Starts the engine audio for the hovered car, then closes through the tail.
                case "car_run":
                    Debug.Log(GameScript.Get().GetIOMouseOverCarLoader2());
                    EngineStartAudio.Get().StartAudio(GameScript.Get().GetIOMouseOverCarLoader2());
                    Close();
                    break;
                // Starts the paintshop entry coroutine, then closes through the tail.
                case "paintshop_car":
                    StartCoroutine(GameScript.Get().EnterToPaintshop());
                    Close();
                    break;
                case "paintshop_part":
                    // Disables GameScript's CanOpenPieMenu flag before showing the part chooser
                    // for painting.
                    GameScript.Get().CanOpenPieMenu = false;
                    UIManager.Get().Show("NewChooseItemsMenuPaintshopPart", null, "item");
                    CloseAnim();
                    returnedFromMethod = true;
                    break;
                // Right turns the stand by -90 degrees and left by +90. The menu stays open so the
                // player can rotate repeatedly.
                case "engine_rotate_right":
                    Debug.Log("Rotate engine right");
                    GameScript.Get().IncraseEngineStandAngle(-90.0f);
                    returnedFromMethod = true;
                    break;
                case "engine_rotate_left":
                    Debug.Log("Rotate engine left");
                    GameScript.Get().IncraseEngineStandAngle(90.0f);
                    returnedFromMethod = true;
                    break;
                // The connect window is shown after Close, whereas spring_separate shows its
                // window before closing.
                case "spring_connect":
                    Close();
                    UIManager.Get().Show("SpringConnect");
                    returnedFromMethod = true;
                    break;
                case "spring_separate":
                    UIManager.Get().Show("SpringSeparate");
                    Close();
                    returnedFromMethod = true;
                    break;
                // Clears the spring clamp, then closes through the tail. The wheel, balancer and
                // battery take cases below follow the same pattern.
                case "spring_take":
                    GameScript.Get().ClearSpringClamp();
                    Close();
                    break;
                case "wheel_take":
                    GameScript.Get().ClearTireChanger();
                    Close();
                    break;
                case "wheel_connect":
                    UIManager.Get().Show("TireConnect");
                    Close();
                    returnedFromMethod = true;
                    break;
                case "wheel_separate":
                    UIManager.Get().Show("TireSeparate");
                    Close();
                    returnedFromMethod = true;
                    break;
                case "balancer_take":
                    GameScript.Get().ClearWheelBalancer();
                    Close();
                    break;
                case "balancer_balance":
                    UIManager.Get().Show("WheelBalance");
                    Close();
                    returnedFromMethod = true;
                    break;
                case "battery_charge":
                    UIManager.Get().Show("ChargeBattery");
                    Close();
                    returnedFromMethod = true;
                    break;
                case "battery_take":
                    GameScript.Get().ClearBatteryCharger();
                    Close();
                    break;
                // Next song and on/off keep the menu open for repeated presses. Changing the
                // station opens a window and closes the menu.
                case "jukebox_next_sound":
                    SoundManager.Get().PlaySFXOneShot("ButtonClick");
                    Jukebox.Get().NextSong();
                    returnedFromMethod = true;
                    break;
                case "jukebox_turn_on_off":
                    SoundManager.Get().PlaySFXOneShot("ButtonClick");
                    Jukebox.Get().TurnOffOrOn();
                    returnedFromMethod = true;
                    break;
                case "jukebox_change_station":
                    UIManager.Get().Show("RadioStations");
                    returnedFromMethod = true;
                    CloseAnim();
                    break;
                // Picks the move submenu key by hovered machine type: welder, interior detailing
                // toolkit, oil bin or engine crane. Any other type leaves the key empty.
                case "equipment_move":
                    RunPrevMenuWhenClose = true;
                    string valueFromIni = string.Empty;

                    if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Welder)
                    {
                        valueFromIni = "!WelderMove";
                    }
                    else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.InteriorDetailingToolkit)
                    {
                        valueFromIni = "!InteriorDetailingToolkitMove";
                    }
                    else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Oilbin)
                    {
                        valueFromIni = "!OilbinMove";
                    }
                    else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.EngineCrane)
                    {
                        valueFromIni = "!EngineCraneMove";
                    }

                    SoundManager.Get().PlaySFXOneShot("ButtonClick");
                    PreparePieMenuWithFader(ReadOptionsFromIni(valueFromIni));
                    returnedFromMethod = true;

                    break;
                // The welder and the interior detailing toolkit each charge their cost from
                // GlobalData. When money is short, a warning shows and it breaks before use. Other
                // machines are used without a money check.
                case "equipment_use":
                    if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Welder)
                    {
                        if (GlobalData.GetPlayerMoney() < GlobalData.Cost_UseWelder)
                        {
                            UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
                            returnedFromMethod = true;
                            CloseAnim();
                            break;
                        }
                    }
                    else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.InteriorDetailingToolkit)
                    {
                        if (GlobalData.GetPlayerMoney() < GlobalData.Cost_UseInteriorDetailingToolkit)
                        {
                            UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
                            returnedFromMethod = true;
                            CloseAnim();
                            break;
                        }
                    }

                    ToolsMoveManager.Get().Use(GameScript.Get().GetMachineOnMouseOverType());
                    returnedFromMethod = true;
                    CloseAnim();

                    break;
                // Returning and moving equipment close through the tail, so the previous mode is
                // restored. Entrance 2 uses CloseAnim, while the other targets use Close.
                case "equipment_return":
                    ToolsMoveManager.Get().SetOnDefaultPosition(GameScript.Get().GetMachineOnMouseOverType());
                    Close();
                    break;
                case "equipment_move_entrance1":
                    ToolsMoveManager.Get().MoveTo(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.Entrance1);
                    Close();
                    break;
                case "equipment_move_entrance2":
                    ToolsMoveManager.Get().MoveTo(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.Entrance2);
                    CloseAnim();
                    break;
                case "equipment_move_carLift1":
                    ToolsMoveManager.Get().MoveTo(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.CarLifter1);
                    Close();
                    break;
                case "equipment_move_carLift2":
                    ToolsMoveManager.Get().MoveTo(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.CarLifter2);
                    Close();
                    break;
                case "equipment_move_carLift3":
                    ToolsMoveManager.Get().MoveTo(GameScript.Get().GetMachineOnMouseOverType(), CarPlace.CarLifter3);
                    Close();
                    break;
                // Mount always uses the engine crane mount type, whatever machine is hovered.
                // Unmount uses the hovered machine's type.
                case "equipment_mount":
                    ToolsMoveManager.Get().Use(IOSpecialType.EngineCraneMount);
                    returnedFromMethod = true;
                    CloseAnim();
                    break;
                case "equipment_unmount":
                    ToolsMoveManager.Get().Use(GameScript.Get().GetMachineOnMouseOverType());
                    returnedFromMethod = true;
                    CloseAnim();
                    break;
                // An unrecognised name closes the menu through the tail and logs the name.
                default:
                    Close();
                    Debug.Log(NameList[CurrOption]);
                    break;
            }

            // Cases that already set their own mode or kept the menu open stop here.
            if (returnedFromMethod)
                return;

            if (UIManager.Get().IsActive("ShopList"))
            {
                UIManager.Get().HideShopList(true);
            }

            // The shared tail hands control back to the game mode that was active before the menu
            // switched to UI.
            GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
        }
    }

    /// <summary>
    /// Unlike CloseAnim alone, Close clears IsEnabledPieMenu on both platforms, so on console input
    /// stops during the close tween.
    /// </summary>
    private void Close()
    {
        IsEnabledPieMenu = false;
        CloseAnim();
    }

    /// <summary>
    /// Fills the title and description for an option index. The title key is "pie_" plus the name,
    /// and the description is the "_bonus" key when one exists. Locked or unavailable moves get
    /// substitute texts.
    /// </summary>
    private void SetPieMenuDescription(int number)
    {
        //WYCZYSC TEKST I IEDZ DO POCZATKU
        if (number == -1 || NameList.Count == 0)
        {
            // Clears both texts for no selection or an empty list, and leaves the title position
            // unchanged.
            TitleText.text = string.Empty;
            DescText.text = string.Empty;
            return;
        }

        string titleKey, descKey;

        // W TEJ SEKCJI MZNA DOPISYWAC INDYWIDUALNE OBSLUGI OPCJI W PIE MENU
        // RECZNE SPRAWDZANIE //
        switch (NameList[number])
        {
            // When the option is unavailable the title becomes the unlock text, and the
            // description comes from the "_bonus" key when present.
            case "examineTools":
                titleKey = Localization.Instance.Get(LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number]) : "GUI_unlock_to_use");
                descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                break;
            // The entrance 1 title is always the option name. The description switches to the
            // blocked text when the option is unavailable.
            case "move_entrance1":
                titleKey = Localization.Instance.Get("pie_" + NameList[number]);
                descKey = LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : Localization.Instance.Get("pie_move_blocked");
                break;
            case "move_entrance2":
                // Below garage_upgrade level 2 this shows the locked description. From level 2
                // upward, an unavailable option shows the unavailable title.
                if(Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 2)
                {
                    titleKey = Localization.Instance.Get("pie_" + NameList[number]);
                    descKey = Localization.Instance.Get("pie_move_locked");
                }
                else
                {
                    titleKey = Localization.Instance.Get(LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number]) : "GUI_move_unavail");
                    descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                }
                break;
            case "move_carLift1":
                titleKey = Localization.Instance.Get("pie_" + NameList[number]);
                descKey = LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : Localization.Instance.Get("pie_move_blocked");
                break;
            case "move_carLift2":
                if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 2)
                {
                    titleKey = Localization.Instance.Get("pie_" + NameList[number]);
                    descKey = Localization.Instance.Get("pie_move_locked");
                }
                else
                {
                    titleKey = Localization.Instance.Get(LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number]) : "GUI_move_unavail");
                    descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                }
                break;
            case "move_carLift3":
                // Lift 3 and the paintshop unlock at garage_upgrade level 3, the diagnostic path
                // at level 1, and entrance 2 and lift 2 at level 2.
                if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 3)
                {
                    titleKey = Localization.Instance.Get("pie_" + NameList[number]);
                    descKey = Localization.Instance.Get("pie_move_locked");
                }
                else
                {
                    titleKey = Localization.Instance.Get(LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number]) : "GUI_move_unavail");
                    descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                }
                break;
            case "move_paintshop":
                if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 3)
                {
                    titleKey = Localization.Instance.Get("pie_" + NameList[number]);
                    descKey = Localization.Instance.Get("pie_move_locked");
                }
                else
                {
                    titleKey = Localization.Instance.Get(LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number]) : "GUI_move_unavail");
                    descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                }
                break;
            case "move_dyno":
                // When SteamScript.GetDLC(3) is false, the dyno title is GUI_move_noDlc whatever
                // the availability. The description is filled the same way in both cases.
                if(!SteamScript.GetDLC(3))
                {
                    titleKey = Localization.Instance.Get("GUI_move_noDlc");
                }
                else
                {
                    titleKey = Localization.Instance.Get(LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number]) : "GUI_move_unavail");
                }
                descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                break;
            case "move_pathTest":
                if (Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade") < 1)
                {
                    titleKey = Localization.Instance.Get("pie_" + NameList[number]);
                    descKey = Localization.Instance.Get("pie_move_locked");
                }
                else
                {
                    titleKey = Localization.Instance.Get(LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number]) : "GUI_move_unavail");
                    descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                }
                break;
            case "move_parking":
                titleKey = Localization.Instance.Get(LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number]) : "GUI_move_unavail");
                descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                break;
            case "move_testdrive":
                titleKey = Localization.Instance.Get(LayoutElements[number].IsAvailable ? Localization.Instance.Get("pie_" + NameList[number]) : "GUI_move_unavail");
                descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                break;
            default:
                titleKey = Localization.Instance.Get("pie_" + NameList[number]);
                descKey = Localization.Instance.KeyIsExsist("pie_" + NameList[number] + "_bonus") ? Localization.Instance.Get("pie_" + NameList[number] + "_bonus") : string.Empty;
                break;
        }


        //USTAWIENIA NAZWY TYTULU I OPISU

        TitleText.text = titleKey;

        // An empty description gets a centred title at the normal anchor. A non-empty one raises
        // the title by 30 and aligns it to the top.
        if(string.IsNullOrEmpty(descKey))
        {
            TitleText.rectTransform.anchoredPosition = TitleTextPositionNormal;
            TitleText.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            TitleText.rectTransform.anchoredPosition = TitleTextPositionWithBonusText;
            TitleText.alignment = TextAnchor.UpperCenter;
        }

        DescText.text = descKey;
    }

    /// <summary>
    /// Chooses the root option list from GameMode's previous mode and what is under the cursor,
    /// saves the key for back navigation, and builds the icons.
    /// </summary>
    private void PreparePieMenu()
    {
        string valueFromIni = string.Empty;

        switch (GameMode.Get().GetPreviousMode())
        {
            case gameMode.Garage:
                {
                    // On a machine, the key is chosen by machine type. The repair table and junk
                    // share the garage lists, and the welder, interior detailing toolkit and oil
                    // bin share !Equipment.
                    if (GameScript.Get().IsOnMachine())
                    {
                        if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.EngineStand)
                        {
                            valueFromIni = "!EngineStand";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.TireChanger)
                        {
                            valueFromIni = "!TireChanger";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.SpringClamp)
                        {
                            valueFromIni = "!SpringClamp";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.WheelBalancer)
                        {
                            valueFromIni = "!WheelBalancer";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.CarBatteryCharger)
                        {
                            valueFromIni = "!CarBatteryCharger";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.RepairTable)
                        {
                            // When CanGenerateOrders is false, the sandbox variant of the garage
                            // list is used, here and in every other garage fallback.
                            if (!GameSettings.CanGenerateOrders)
                            {
                                valueFromIni = "!GarageSandbox";
                            }
                            else
                            {
                                valueFromIni = "!Garage";
                            }
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Paintshop)
                        {
                            valueFromIni = "!Paintshop";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Junk)
                        {
                            if (!GameSettings.CanGenerateOrders)
                            {
                                valueFromIni = "!GarageSandbox";
                            }
                            else
                            {
                                valueFromIni = "!Garage";
                            }
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Jukebox)
                        {
                            valueFromIni = "!Jukebox";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Welder)
                        {
                            valueFromIni = "!Equipment";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.EngineCrane)
                        {
                            valueFromIni = "!EngineCrane";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.InteriorDetailingToolkit)
                        {
                            valueFromIni = "!Equipment";
                        }
                        else if (GameScript.Get().GetMachineOnMouseOverType() == IOSpecialType.Oilbin)
                        {
                            valueFromIni = "!Equipment";
                        }
                        else
                        {
                            // An unmatched machine type logs and leaves the key empty.
                            Debug.Log("Nie ma takiego typu");
                        }
                    }
                    else if (!GameManager.CanMount || !GameManager.CanUnmount)
                    {
                        // When mounting or unmounting is disabled, the move-only Prospector lists
                        // are used: a parking variant in Parking or Salon scenes, and the plain
                        // one elsewhere.
                        if (GameScript.Get() != null && (GameScript.Get().CurrentSceneType == SceneType.Parking || GameScript.Get().CurrentSceneType == SceneType.Salon))
                        {
                            valueFromIni = "!Prospector_Move_Parking";
                        }
                        else
                        {
                            valueFromIni = "!Prospector_Move";
                        }
                    }
                    else
                    {
                        if (!GameSettings.CanGenerateOrders)
                        {
                            valueFromIni = "!GarageSandbox";
                        }
                        else
                        {
                            valueFromIni = "!Garage";
                        }
                    }

                    break;
                }
            case gameMode.GarageDisassemble:
                {
                    // With a car under the cursor, the list is Prospector or GarageDisassemble.
                    // With no car, it falls back to the garage lists.
                    if (GameScript.Get().GetIOMouseOverCarLoader() != null)
                    {
                        if (!GameManager.CanMount || !GameManager.CanUnmount)
                        {
                            if (GameScript.Get() != null && GameScript.Get().CurrentSceneType == SceneType.Parking)
                            {
                                valueFromIni = "!Prospector_Parking";
                            }
                            else
                            {
                                valueFromIni = "!Prospector";
                            }
                        }
                        else
                        {
                            valueFromIni = "!GarageDisassemble";
                        }
                    }
                    else
                    {
                        if (!GameSettings.CanGenerateOrders)
                        {
                            valueFromIni = "!GarageSandbox";
                        }
                        else
                        {
                            valueFromIni = "!Garage";
                        }
                    }

                    break;
                }
            case gameMode.GarageAssemble:
                {
                    valueFromIni = "!GarageAssemble";
                    break;
                }
            case gameMode.InteriorAssemble:
                {
                    valueFromIni = "!InteriorAssemble";
                    break;
                }
            case gameMode.InteriorDisassemble:
                {
                    valueFromIni = "!InteriorDisassemble";
                    break;
                }
            case gameMode.PartSelect:
                {
                    // Part select, part mount, part unmount and examine each pick the car list
                    // when a car is hovered, and the EngineStand variant otherwise.
                    if (GameScript.Get().GetIOMouseOverCarLoader() != null)
                    {
                        valueFromIni = "!PartSelect";
                    }
                    else
                    {
                        valueFromIni = "!PartSelectEngineStand";
                    }
                    break;
                }
            case gameMode.GroupMount:
                {
                    valueFromIni = "!GroupMount";
                    break;
                }
            case gameMode.GroupUnMount:
                {
                    valueFromIni = "!GroupUnMount";
                    break;
                }
            case gameMode.PartSelectMount:
                {
                    if (GameScript.Get().GetIOMouseOverCarLoader() != null)
                    {
                        valueFromIni = "!PartSelectMount";
                    }
                    else
                    {
                        valueFromIni = "!PartSelectMountEngineStand";
                    }
                    break;
                }
            case gameMode.PartUnMount:
                {
                    if (GameScript.Get().GetIOMouseOverCarLoader() != null)
                    {
                        valueFromIni = "!PartUnMount";
                    }
                    else
                    {
                        valueFromIni = "!PartUnMountEngineStand";
                    }
                    break;
                }
            case gameMode.ExamineCondition:
                {
                    if (GameScript.Get().GetIOMouseOverCarLoader() != null)
                    {
                        valueFromIni = "!ExamineCondition";
                    }
                    else
                    {
                        valueFromIni = "!ExamineConditionEngineStand";
                    }
                    break;
                }
            case gameMode.Interior:
                {
                    // Inside the car, the Prospector list is used when mounting or unmounting is
                    // disabled.
                    if (!GameManager.CanMount || !GameManager.CanUnmount)
                    {
                        valueFromIni = "!Prospector_InsideCar";
                    }
                    else
                    {
                        valueFromIni = "!InsideCar";
                    }

                    break;
                }
            default:
                {
                    // Any other previous mode leaves the key empty.
                    break;
                }
        }

        // Saved before building, so backing out of a submenu rebuilds exactly this list.
        PreviousValueFromIni = valueFromIni;
        PrepareIcons(ReadOptionsFromIni(valueFromIni));
    }

    /// <summary>
    /// Looks up the key in the config, defaulting to an empty string, then splits on commas and
    /// trims each part. For example, "inventory, mode_photo ,tablet" gives three names. A missing
    /// key still yields a one-element array, because Split always returns at least one part.
    /// </summary>
    private string[] ReadOptionsFromIni(string valueFromIni)
    {
        valueFromIni = pieMenuConfig.GetString(valueFromIni, string.Empty);

        string[] array = valueFromIni.Split(new char[]
        {
            ','
        }).Select((string p) =>
        {
            return p.Trim();
        }).ToArray<string>();

        return array;
    }

    /// <summary>
    /// Rebuilds all per-option state from the name array. Icons, availability and angle ranges are
    /// created in array order, so index i means the same option in every list.
    /// </summary>
    private void PrepareIcons(string[] iconsToLoad)
    {
        NameList.Clear();

        if (PathList.Count > 0)
        {
            for (var i = 0; i < PathList.Count; i++)
            {
                // Skips entries whose objects are already destroyed; Unity's overloaded bool test
                // is false for them.
                if (PathList[i])
                {
                    // Detaches before Destroy, because Destroy takes effect only at the end of the
                    // frame. Without this, the old icons would still be children of Elements when
                    // CalculateRadial runs later in this call.
                    PathList[i].SetParent(null);
                    Destroy(PathList[i].gameObject);
                }
            }
        }

        PathList.Clear();
        AmountOfIcons = iconsToLoad.Length;
        // The wedge covers one option's share of the circle. With 4 options the fill is 0.25, so
        // the wedge spans 90 degrees.
        filledImage.gameObject.GetComponent<Image>().fillAmount = 1.0f / AmountOfIcons;
        // The divisor is clamped to at least 1. With 4 options, BorderSize is 360 / 4 / 2 = 45.
        BorderSize = 360f / (AmountOfIcons < 1 ? 1 : AmountOfIcons) / 2f;
        // A new array sized to the list. The angle loop below writes into it by index.
        LayoutElements = new Element[AmountOfIcons];

        for (int i = 0; i < iconsToLoad.Length; ++i)
        {
            string name = iconsToLoad[i];
            LayoutElements[i] = new Element();
            // GameManager decides per name whether the option can be chosen. That flag drives
            // locking, colours and hover growth.
            LayoutElements[i].IsAvailable = GameManager.Get().CheckOptionIsAvaiable(name);
            // Instantiates under Elements, then SetParent with worldPositionStays false so the
            // clone keeps its local layout values.
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(IconTemplate, container.Find("Elements"));
            gameObject.transform.SetParent(container.Find("Elements"), false);
            gameObject.SetActive(true);
            gameObject.name = name;
            // The sprite is loaded from Resources by option name, so each name needs a sprite at
            // Sprites/PieMenu/<name>. A missing asset leaves the sprite null.
            gameObject.GetComponent<Image>().sprite = (Resources.Load("Sprites/PieMenu/" + name, typeof(Sprite)) as Sprite);
            gameObject.GetComponent<Image>().raycastTarget = false;
            // Copies the template's size so every icon matches it.
            gameObject.GetComponent<RectTransform>().sizeDelta = container.Find("Layout/IconTemplate").GetComponent<RectTransform>().sizeDelta;

            // Turns on the clone's first child for unavailable options. It is only switched on
            // here and never switched off.
            if (!LayoutElements[i].IsAvailable)
            {
                gameObject.transform.GetChild(0).gameObject.SetActive(true);
            }

            NameList.Add(name);

            gameObject.GetComponent<Image>().color = Color.white;
            PathList.Add(gameObject.transform);
        }

        // Re-enables the layout, which OnCompleteCloseAnimation disables, and recalculates
        // positions for the new children before their angles are read.
        container.Find("Elements").GetComponent<RadialLayout>().enabled = true;
        container.Find("Elements").GetComponent<RadialLayout>().CalculateRadial();
        fAngles = new List<float>();
        fAngles = container.Find("Elements").GetComponent<RadialLayout>().fAngles;

        // currIndex advances with i, so range i goes to option i. This relies on the layout
        // reporting no more angles than there are options.
        int currIndex = 0;
        for (int i = 0; i < fAngles.Count; i++)
        {
            Vector2 angleRangeOfBorders = new Vector2(0, 0);
            angleRangeOfBorders.x = fAngles[i] - BorderSize;
            angleRangeOfBorders.y = fAngles[i] + BorderSize;

            // Wraps only the upper side past 360. With BorderSize 30, a centre of 350 gives 320
            // and 20. A centre of 0 gives -30 and 30, and the lower bound is left negative.
            if (angleRangeOfBorders.x > 360)
                angleRangeOfBorders.x -= 360;

            if (angleRangeOfBorders.y > 360)
                angleRangeOfBorders.y -= 360;

            LayoutElements[currIndex].AngleRangeOfborders = angleRangeOfBorders;
            ++currIndex;
        }
    }

    /// <summary>
    /// Turns pointer input into CurrOption. The stick or cursor offset gives an angle, the angle is
    /// matched against each option's range, and the arrow, wedge, texts and icon scales are updated
    /// from the result.
    /// </summary>
    private void UpdateInput()
    {
        bool anyVectorFloat = false;
        Vector2 moveVector = Vector2.zero;

        if (GameSettings.ConsoleMode)
        {
            // On console, the stick axes form the direction. Any non-zero deflection counts as
            // pointing.
            moveVector = new Vector2(Singleton<InputManager>.Instance.UIHorizontal(), Singleton<InputManager>.Instance.UIVertical());
            anyVectorFloat = (moveVector != Vector2.zero);
        }
        else
        {
            // On PC, the direction is the cursor position minus the menu centre. Pointing requires
            // a distance above 50 units, so the centre circle is a dead zone that clears the
            // selection.
            Vector2 mousePos = Cursor3D.Get().GetCursorPos();
            moveVector = (Cursor3D.Get().GetCursorPos() - (Vector2)transform.position);
            anyVectorFloat = Vector2.Distance(mousePos, transform.position) > 50;
        }

        if (anyVectorFloat)
        {
            // Converts the direction to degrees from 0 to 360. For example, (0, -1) gives -90,
            // which becomes 270.
            float angle = Mathf.Atan2(moveVector.y, moveVector.x);
            float d = angle * Mathf.Rad2Deg;

            if (d < 0)
            {
                d = d + 360;
            }

            int index = 0;

            // The arrow follows the raw angle, even between option ranges.
            arrow.eulerAngles = arrow.eulerAngles.SetZ(d);

            // Every range is tested. If ranges overlapped, the last match would win, because each
            // match overwrites CurrOption.
            for (int i = 0; i < fAngles.Count; i++)
            {
                // Passes the upper border first and the lower second. How the wrapped ranges from
                // PrepareIcons count as a match is decided inside Helper.Between.
                if (Helper.Between(d, LayoutElements[index].AngleRangeOfborders.y, LayoutElements[index].AngleRangeOfborders.x))
                {
                    // Reacts only to a change of option, so the hover sound plays once per move
                    // between options rather than every frame.
                    if (index != CurrOption)
                    {
                        SoundManager.Get().PlaySFXOneShot("ButtonHover");
                        OldOption = CurrOption;
                        CurrOption = index;

                        if (OldOption != -1 && OldOption < PathList.Count)
                        {
                            PathList[OldOption].GetComponent<Image>().color = GlobalData.DEFAULT;
                        }

                        if (CurrOption != -1)
                        {
                            //DO NOTHING
                        }
                    }
                }

                index++;
            }
        }
        else //pointingNothing
        {
            // With nothing pointed at, the selection clears and the last icon's colour resets.
            OldOption = CurrOption;
            CurrOption = -1;

            if (OldOption != -1 && OldOption < PathList.Count)
            {
                PathList[OldOption].GetComponent<Image>().color = GlobalData.DEFAULT;
            }
        }

        // Text and icon scale are refreshed every frame, including when nothing is selected.
        SetPieMenuDescription(CurrOption);
        IconHover();
        //ZAMIAST BAWIC SIE W EFEKTYWKI CIENIA I ZMIANE KOLORU - WYLACZ I WLACZ EFEKTOWY OBIEKT

        if (CurrOption == -1)
        {
            // With no selection, the wedge and arrow are hidden, and the colour and rotation steps
            // below are skipped.
            filledImage.gameObject.SetActive(false);
            arrow.gameObject.SetActive(false);
            return;
        }

        // Available options get the unlocked wedge colour and an orange title. Locked options get
        // the locked colour and a grey title.
        if (LayoutElements[CurrOption].IsAvailable)
        {
            filledImage.GetComponent<Image>().color = GlobalData.OPTION_UNLOCKED;
            TitleText.color = GlobalData.COLOR_ORANGE;
        }
        else
        {
            filledImage.GetComponent<Image>().color = GlobalData.OPTION_LOCKED;
            TitleText.color = GlobalData.COLOR_GRAY;
        }

        arrow.gameObject.SetActive(true);
        filledImage.gameObject.SetActive(true);

        // Eases the wedge's z rotation toward the option's upper border. A factor of 30 times
        // deltaTime at 60 frames per second is 0.5, so half the remaining gap closes each frame.
        filledImage.gameObject.GetComponent<RectTransform>().eulerAngles = filledImage.GetComponent<RectTransform>().eulerAngles.SetZ(Mathf.LerpAngle(filledImage.gameObject.GetComponent<RectTransform>().eulerAngles.z, LayoutElements[CurrOption].AngleRangeOfborders.y, Time.deltaTime * 30));
    }

    /// <summary>
    /// Grows the hovered option's icon toward hover size only when that option is available. All
    /// other icons ease back to normal size.
    /// </summary>
    private void IconHover()
    {
        for (int i = 0; i < PathList.Count; i++)
        {
            if (i == CurrOption && CurrOption != -1 && LayoutElements[CurrOption].IsAvailable)
            {
                // A lerp factor of 10 times deltaTime at 60 frames per second moves about a sixth
                // of the way each frame.
                PathList[i].localScale = Vector3.Lerp(PathList[i].localScale, CONST_ICON_HOVER_SIZE, 10 * Time.deltaTime);
            }
            else
            {
                if (PathList[i].localScale != CONST_ICON_NORMAL_SIZE)
                {
                    PathList[i].localScale = Vector3.Lerp(PathList[i].localScale, CONST_ICON_NORMAL_SIZE, 10 * Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Shows the container and scales it up. On console it first hides and disables the 3D cursor.
    /// </summary>
    private void OpenAnim()
    {
        if (GameSettings.ConsoleMode)
        {
            Cursor3D.Get().ShowCursor(false);
            Cursor3D.Get().SetCursorIsEnable(false);
        }

        IsPieMenuOpen = true;
        container.gameObject.SetActive(true);

        // Cancelling first stops a running close tween. Otherwise that tween's completion would
        // deactivate the container and clear the flags right after reopening.
        LeanTween.cancel(container.gameObject);

        SoundManager.Get().PlaySFXOneShot("PiemenuOpen");
        LeanTween.scale(container, CONST_OPEN_SIZE, CONST_OPEN_TIME).setEase(LeanTweenType.easeOutQuad).setOnComplete(OnCompleteOpenAnimation);
    }

    /// <summary>
    /// Starts the scale-down. Full reset of the container and flags waits for
    /// OnCompleteCloseAnimation.
    /// </summary>
    private void CloseAnim()
    {
        IsPieMenuOpen = false;

        // Only on PC is input stopped at once. On console, IsEnabledPieMenu stays true until the
        // tween completes.
        if (!GameSettings.ConsoleMode)
        {
            IsEnabledPieMenu = false;
        }

        // Closing drops submenu back navigation, so the next open starts fresh from the root list.
        RunPrevMenuWhenClose = false;

        // Stops a running open tween so its completion cannot set IsPieMenuOpen back to true after
        // closing.
        LeanTween.cancel(container.gameObject);
        SoundManager.Get().PlaySFXOneShot("PiemenuClose");
        LeanTween.scale(container, CONST_CLOSE_SIZE, CONST_CLOSE_TIME).setEase(LeanTweenType.easeInQuad).setOnComplete(OnCompleteCloseAnimation);
    }

    /// <summary>
    /// Runs when the open tween completes. It holds the cursor, marks the menu open and clears the
    /// selection.
    /// </summary>
    public void OnCompleteOpenAnimation()
    {
        Cursor3D.Get().SetHold(true);
        IsPieMenuOpen = true;
        CurrOption = -1;
    }

    /// <summary>
    /// Runs when the close tween completes. It deactivates the container and resets the selection,
    /// back navigation and input flags. It also disables the RadialLayout until PrepareIcons
    /// enables it again.
    /// </summary>
    public void OnCompleteCloseAnimation()
    {
        container.gameObject.SetActive(false);
        IsPieMenuOpen = false;
        CurrOption = -1;
        RunPrevMenuWhenClose = false;
        IsEnabledPieMenu = false;
        container.Find("Elements").GetComponent<RadialLayout>().enabled = false;
    }
}

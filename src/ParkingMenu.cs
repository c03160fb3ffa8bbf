/*
 * Drives the parking-floor menu. Show puts the game into UI mode and rebuilds the floor list
 * through Prepare. It then fades the canvas in and enables list input only when the fade ends;
 * Hide undoes these steps and restores the previous game mode. Prepare fills each floor row and
 * wires its selection to UpdateInfoAboutCars, which fills the details panel with that floor's cars
 * and either a go-to button or a buy button. prevSelectedObjectIndex holds the floor last drawn,
 * so callers set it to -1 to force a redraw. In console mode, Update sends the enter button to
 * whichever button CanGoToParking points at.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParkingMenu : MonoBehaviour
{
  private bool isEnabled;
  private int selectedObjectIndex;
  public Action<UIWindows, bool> OnActiveStateChanged;
  /// <summary>
  /// -1 never equals a floor index, so the next UpdateInfoAboutCars call always redraws.
  /// </summary>
  private int prevSelectedObjectIndex = -1;
  /// <summary>
  /// Set by UpdateInfoAboutCars for the floor on display, and read by Update to choose which button
  /// to click.
  /// </summary>
  private bool CanGoToParking;

  public void Show()
  {
    this.isEnabled = true;
    this.OnActiveStateChanged(UIWindows.ParkingMenu, true);
    GameMode.Get().SetCurrentMode(gameMode.UI);
    // Passing false also resets the selection to floor 0 and redraws the details for it.
    this.Prepare(false);
    this.gameObject.SetActive(true);
    UIManager.Get().SetBlocker(this.transform);
    LeanTween.cancel(this.gameObject);
    // The first row is selected before the fade ends, but the list takes input only once the
    // completion callback below enables it.
    this.transform.Find("ParkingList/LayoutGroup").GetComponent<UIListManager>().SelectFirst();
    LeanTween.alphaCanvas(this.GetComponent<CanvasGroup>(), 1f, 0.2f).setOnComplete((Action<object>) (x =>
    {
      this.GetComponent<CanvasGroup>().interactable = true;
      this.GetComponent<CanvasGroup>().blocksRaycasts = true;
      this.transform.Find("ParkingList/LayoutGroup").GetComponent<UIListManager>().SetEnabled(true);
    }));
  }

  public void Hide()
  {
    // Cancelling first stops a pending Show fade, so its callback cannot turn interaction back on
    // after this hide.
    LeanTween.cancel(this.gameObject);
    this.isEnabled = false;
    this.OnActiveStateChanged(UIWindows.ParkingMenu, false);
    this.GetComponent<CanvasGroup>().interactable = false;
    this.GetComponent<CanvasGroup>().blocksRaycasts = false;
    this.transform.Find("ParkingList/LayoutGroup").GetComponent<UIListManager>().SetEnabled(false);
    // The object is deactivated only when the 0.2 s fade-out finishes, while the blocker and the
    // game mode are restored at once below.
    LeanTween.alphaCanvas(this.GetComponent<CanvasGroup>(), 0.0f, 0.2f).setOnComplete((Action<object>) (x => this.gameObject.SetActive(false)));
    UIManager.Get().DisableBlocker();
    GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
  }

  public bool IsActive()
  {
    return this.isEnabled;
  }

  public void Prepare(bool onlyPrepare)
  {
    // Counts rows in child order, so row n stands for floor n.
    int parkingFloor = 0;
    float upgradeValue = Singleton<UpgradeSystem>.Instance.GetUpgradeValue("parking_upgrade");
    foreach (Transform current in this.transform.Find("ParkingList/LayoutGroup"))
    {
      // The element's index is used as the floor number, and clearing prevSelectedObjectIndex
      // makes even a reselected floor redraw.
      current.gameObject.GetComponent<UIElement>().OnElementSelect = (Action<int>) (i =>
      {
        this.prevSelectedObjectIndex = -1;
        this.selectedObjectIndex = i;
        this.UpdateInfoAboutCars(this.selectedObjectIndex);
      });
      // Only rows 0 through upgradeValue + 1 are shown; for example, an upgradeValue of 2 shows
      // rows 0 to 3 and hides every later row.
      if ((double) parkingFloor > (double) upgradeValue + 1.0)
      {
        // The counter still advances for hidden rows so that later rows keep their floor numbers.
        ++parkingFloor;
        current.gameObject.SetActive(false);
      }
      else
      {
        current.gameObject.SetActive(true);
        current.Find("ValueCars").GetComponent<Text>().text = CarPlaceManager.GetParkingStoredCarsAmount(parkingFloor).ToString() + "/12";
        current.Find("Name").GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_Parking_Name"), (object) parkingFloor);
        ++parkingFloor;
      }
    }
    // True only refreshes the rows and keeps the current selection; the purchase action uses it
    // this way.
    if (onlyPrepare)
      return;
    this.prevSelectedObjectIndex = -1;
    this.selectedObjectIndex = 0;
    this.UpdateInfoAboutCars(this.selectedObjectIndex);
  }

  public void UpdateInfoAboutCars(int parkingFloor)
  {
    // The guard compares the fields, not the argument, so callers keep parkingFloor equal to
    // selectedObjectIndex.
    if (this.prevSelectedObjectIndex == this.selectedObjectIndex)
      return;
    this.prevSelectedObjectIndex = this.selectedObjectIndex;
    int index = 0;
    List<ParkingCarInfo> floor = CarPlaceManager.GetCarsInfoFromFloor(parkingFloor);
    this.transform.Find("ParkingDetails/ParkingName").GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_Parking_Name"), (object) parkingFloor);
    bool upgradeValueBool = Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("parking_upgrade", parkingFloor);
    if (upgradeValueBool)
    {
      this.CanGoToParking = true;
      Action action = () =>
      {
        // The floor number is captured by the closure and stored before the scene load is
        // requested.
        GlobalData.GoToParkingLevel = parkingFloor;
        GameManager.Get().SelectSceneToLoad("Parking", SceneType.Parking, true);
      };
      NewHash hash = new NewHash("WindowType", (object) "ParkingMenu", "Type", (object) "RunAction", "Action", (object) action);
      this.transform.Find("ParkingDetails/GoToParkingButton").GetComponent<ButtonAction>().Set(hash);
      // In console mode the button is hidden and a prompt is shown instead; Update clicks the
      // button on enter.
      if (GameSettings.ConsoleMode)
        UIManager.Get().SetIODescription(string.Empty, UIHelper.MenuGoToParking);
      this.transform.Find("ParkingDetails/GoToParkingButton").gameObject.SetActive(!GameSettings.ConsoleMode);
      this.transform.Find("ParkingDetails/BuyParkingButton").gameObject.SetActive(false);
    }
    else
    {
      this.CanGoToParking = false;
      // Price is the base cost times the floor number, halved with cheaper_parking: a base of 1000
      // on floor 3 gives 3000, then 1500. The int cast truncates odd amounts, so 1501 becomes 750.
      int parkingPrice = GlobalData.Cost_BaseParkingLevel * parkingFloor;
      if (Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("cheaper_parking"))
        parkingPrice = (int) ((double) parkingPrice * 0.5);
      Action action = () =>
      {
        // Money is checked when the player confirms, not when the price is computed.
        if (parkingPrice > GlobalData.GetPlayerMoney())
        {
          UIManager.Get().ShowInfoWindow("GUI_BrakKasy");
        }
        else
        {
          GlobalData.AddPlayerMoney(-parkingPrice);
          Singleton<UpgradeSystem>.Instance.UnlockUpgrade("parking_upgrade", parkingFloor);
          // After buying, the floor is forced to redraw (now with the go-to button), and
          // Prepare(true) recomputes row visibility so the next row can appear.
          this.prevSelectedObjectIndex = -1;
          this.selectedObjectIndex = parkingFloor;
          this.UpdateInfoAboutCars(this.selectedObjectIndex);
          this.Prepare(true);
        }
      };
      // The confirmation window gets the floor name text written above.
      NewHash windowParam = new NewHash("WindowType", (object) "BuyParking", "Type", (object) "RunAction", "Action", (object) action, "ParkingName", (object) this.transform.Find("ParkingDetails/ParkingName").GetComponent<Text>().text, "Price", (object) parkingPrice);
      // The buy button only opens the ask window; the purchase runs from that window's action.
      Action action1 = () => UIManager.Get().ShowAskWindow(windowParam);
      NewHash hash = new NewHash("WindowType", (object) "ParkingMenu", "Type", (object) "RunAction", "Action", (object) action1);
      this.transform.Find("ParkingDetails/BuyParkingButton").GetComponent<ButtonAction>().Set(hash);
      if (GameSettings.ConsoleMode)
        UIManager.Get().SetIODescription(string.Empty, UIHelper.MenuBuyParking);
      this.transform.Find("ParkingDetails/BuyParkingButton").gameObject.SetActive(!GameSettings.ConsoleMode);
      this.transform.Find("ParkingDetails/GoToParkingButton").gameObject.SetActive(false);
    }
    // Detail rows are matched to list entries by position, so the list must hold at least one
    // entry per row; entries with an empty CarName hide their row.
    foreach (Transform current in this.transform.Find("ParkingDetails/LayoutGroup"))
    {
      if (string.IsNullOrEmpty(floor[index].CarName))
      {
        current.gameObject.SetActive(false);
        ++index;
      }
      else
      {
        current.gameObject.SetActive(true);
        current.Find("CarName").GetComponent<Text>().text = floor[index].CarName;
        current.Find("EngineName").GetComponent<Text>().text = floor[index].EngineName;
        current.Find("CarColor").GetComponent<Image>().color = floor[index].CarColor;
        ++index;
      }
    }
  }

  public void OnEnable()
  {
    // Selection returns to floor 0 whenever the object is enabled.
    this.selectedObjectIndex = 0;
  }

  public void Update()
  {
    // Does nothing unless console mode is on, no "Ask" window is active and enter was pressed this
    // frame.
    if (!GameSettings.ConsoleMode || UIManager.Get().IsActive("Ask") || !Singleton<InputManager>.Instance.UIEnterButtonDown())
      return;
    if (this.CanGoToParking)
      this.transform.Find("ParkingDetails/GoToParkingButton").GetComponent<ButtonAction>().SimulateClick();
    else
      this.transform.Find("ParkingDetails/BuyParkingButton").GetComponent<ButtonAction>().SimulateClick();
  }
}

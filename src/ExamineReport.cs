/*
 * Builds and shows a report of one car's mounted parts whose examine group matches the current
 * examine type, listed from worst to best condition. PrepareAndShow picks the car, clears the
 * GlobalData selection, rebuilds the rows and calls Show. Show fades the canvas in and reports the
 * window active through OnActiveStateChanged. The close button, wired once in Start, hides the
 * window through UIManager and, after a path test, starts leaving the car. Hide fades out and
 * restores a game mode derived from the previous mode, and on console Update turns the submit
 * button into a close click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ExamineReport : MonoBehaviour {
  /// <summary>
  /// Set in PrepareAndShow and read later by the close callback to decide whether to start leaving
  /// the path-test car.
  /// </summary>
  private ExamineType examineType;


  public System.Action<UIWindows, bool> OnActiveStateChanged;
  /// <summary>
  /// Becomes true only once the fade-in completes, but false at the very start of Hide; IsActive
  /// and Update read it.
  /// </summary>
  private bool isEnabled;

  // Use this for initialization
  public void Start() {
    this.Prepare();
  }

  public void Show() {
    UIManager.Get().SetBlocker(this.transform);
    // Stops any fade still running on this object, such as a half-finished Hide, so two alpha
    // tweens do not compete.
    LeanTween.cancel(gameObject);

    // Input and console scrolling switch on only when alpha reaches 1, so clicks during the 0.2 s
    // fade are ignored.
    LeanTween.alphaCanvas(this.GetComponent<CanvasGroup>(), 1, 0.2f).setOnComplete((x) => {
      this.GetComponent<CanvasGroup>().interactable = true;
      this.GetComponent<CanvasGroup>().blocksRaycasts = true;
      if (GameSettings.ConsoleMode) {
        this.GetComponent<XboxContentScroll>().enabled = true;
      }
      isEnabled = true;
      OnActiveStateChanged(UIWindows.ExamineReport, true);
    });

    GameMode.Get().SetCurrentMode(gameMode.UI);
  }

  public void Hide() {
    // Input is cut off at once, before the 0.2 s fade-out, the reverse order of Show.
    LeanTween.cancel(gameObject);
    isEnabled = false;
    OnActiveStateChanged(UIWindows.ExamineReport, false);
    this.GetComponent<CanvasGroup>().interactable = false;
    this.GetComponent<CanvasGroup>().blocksRaycasts = false;
    if (GameSettings.ConsoleMode) {
      this.GetComponent<XboxContentScroll>().enabled = false;
    }
    LeanTween.alphaCanvas(this.GetComponent<CanvasGroup>(), 0, 0.2f);

    // Previous mode None returns to Garage, ExamineTools returns to PartSelect, and any other
    // previous mode is restored as is.
    if (GameMode.Get().GetPreviousMode() == gameMode.None) {
      GameMode.Get().SetCurrentMode(gameMode.Garage);
    } else if (GameMode.Get().GetPreviousMode() == gameMode.ExamineTools) {
      GameMode.Get().SetCurrentMode(gameMode.PartSelect);
    } else {
      GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
    }

  }

  public bool IsActive() {

    return isEnabled;
  }

  private void Prepare() {

    // Runs when the close button is clicked; only a PathTest report also starts the coroutine that
    // takes the player out of the car.
    System.Action RunActionCallback = () => {
      UIManager.Get().Hide("ExamineReport");
      if (this.examineType == ExamineType.PathTest) {
        StartCoroutine(PathTestManager.Get().ExitFromCar());
      }
    };

    var parameters = new NewHash {

      { "WindowType", "ExamineReport" },
      { "Type", "RunAction" },
      { "Action", RunActionCallback }
    };

    var closeButton = transform.Find("Buttons/CloseButton");
    closeButton.GetComponent<ButtonAction>().Set(parameters);

  }

  public void PrepareAndShow() {
    // The car is chosen in rising priority: the mouse-over loader, then a loader whose save name
    // equals GlobalData.SelectedCarLoader (the last match wins), then the path-test connected
    // loader when in PathTest mode.
    CarLoader c = GameScript.Get().GetIOMouseOverCarLoader2();

    var carLoaders = GameObject.FindObjectsOfType<CarLoader>();
    foreach (var loader in carLoaders) {
      if (loader.GetSaveName() == GlobalData.SelectedCarLoader) {
        c = loader;
      }
    }

    if (GameMode.Get().GetCurrentMode() == gameMode.PathTest) {
      c = PathTestManager.Get().GetConnectedCarLoader();
    }

    // With no usable car both selection globals are cleared; in PathTest mode it returns without
    // touching the game mode or showing anything.
    if (c == null || c.GetRoot() == null) {

      if (GameMode.Get().GetCurrentMode() == gameMode.PathTest) {
        Debug.Log("!!!!!!!!!!!!PathTestManager: " + PathTestManager.Get().GetConnectedCarLoader());
        GlobalData.SelectedCarLoader = string.Empty;
        GlobalData.TestToShow = string.Empty;
        return;
      }
      Debug.Log("!!!!!!!!!!!!GlobalData.SelectedCarLoader:" + GlobalData.SelectedCarLoader + " GlobalData.TestToShow:" + GlobalData.TestToShow);

      // Like Hide, but a previous mode of UI also goes to PartSelect, and the 3D cursor is shown
      // again.
      if (GameMode.Get().GetPreviousMode() == gameMode.None) {
        GameMode.Get().SetCurrentMode(gameMode.Garage);
      } else if (GameMode.Get().GetPreviousMode() == gameMode.ExamineTools || GameMode.Get().GetPreviousMode() == gameMode.UI) {
        GameMode.Get().SetCurrentMode(gameMode.PartSelect);
        Cursor3D.Get().ShowCursor(true);
      } else {
        GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
      }

      GlobalData.SelectedCarLoader = string.Empty;
      GlobalData.TestToShow = string.Empty;
      return;
    }

    // Cleared here as well, so each stored selection is used by one call only.
    GlobalData.SelectedCarLoader = string.Empty;
    GlobalData.TestToShow = string.Empty;

    examineType = GameScript.Get().GetCurrentExamineType();
    // Fill content
    GameObject partBarPrefab = Resources.Load<GameObject>("UI/PartBar");
    var content = transform.Find("MainWindow/PartsList/Content/ScrollRect/Content");

    // Removes rows from an earlier report before new rows are added.
    foreach (Transform child in content) {
      Destroy(child.gameObject);
    }

    var carParts = c.GetRoot().GetComponentsInChildren<PartScript>();
    List<PartScript> parts = new List<PartScript>();
    foreach (PartScript p in carParts) {


      // Unmounted parts never appear in the report.
      if (p.IsUnmounted()) {

        continue;
      }

      bool show = false;
      // Groups by examine type: OBD 1, TestDrive 2, 20 or 24, PathTest 4, 40 or 24, Cylinder 5,
      // Electronic 6, ETool1 7, ETool2 8; any other type skips the part.
      int group = GameInventory.Get().GetItemProperty(p.GetID()).ExamineGroup;
      switch (examineType) {
        case ExamineType.OBD:
          if (group == 1)
            show = true;
          break;
        case ExamineType.TestDrive:
          if (group == 2) {
            show = true;
          } else if (group == 20) {
            show = true;
          } else if (group == 24) {
            show = true;
          }
          break;
        case ExamineType.PathTest:
          if (group == 4) {
            show = true;
          } else if (group == 40) {
            show = true;
          } else if (group == 24) {
            show = true;
          }
          break;
        case ExamineType.Cylinder:
          if (group == 5)
            show = true;
          break;
        case ExamineType.Electronic:
          if (group == 6)
            show = true;
          break;
        case ExamineType.ETool1:
          if (group == 7)
            show = true;
          break;
        case ExamineType.ETool2:
          if (group == 8)
            show = true;
          break;
        default:
          continue;
      }
      if (show) {
        parts.Add(p);
      }

    }
    // Ascending condition, so the worst part comes first.
    parts = parts.OrderBy(p => p.GetCondition()).ToList();
    foreach (var p in parts) {
      // Every listed part is marked examined by being shown here.
      p.Examine(true);
      GameObject part = GameObject.Instantiate(partBarPrefab, content);
      var valueBar = part.transform.Find("ConditionBar/ImageCondition").GetComponent<UnityEngine.UI.Image>();
      var condition = p.GetCondition();
      // Row name carries the condition: 0.456 gives FloorToInt(45.6) = 45, so "PartItem045".
      part.name = "PartItem" + Mathf.FloorToInt(condition * 100).ToString("000");
      // The display name uses the tuned ID, while the group lookup above uses the plain ID.
      part.transform.Find("PartName").GetComponent<Text>().text = GameInventory.Get().GetItemProperty(p.GetIDWithTuned()).LocalizedName;
      part.transform.Find("ConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(condition);
      part.transform.Find("ConditionBar").gameObject.SetActive(true);
      part.transform.Find("PartName").GetComponent<Text>().color = Color.white;
      valueBar.fillAmount = condition;
      valueBar.color = Helper.ConditionToColor(condition);
    }

    // The row count fills the localized report text.
    transform.Find("Buttons/TextExamineReport").GetComponent<Text>().text = string.Format(Localization.Instance.Get("GUI_TextExamineReport"), parts.Count.ToString());
    GameMode.Get().SetCurrentMode(gameMode.UI);
    Show();
  }

  void Update() {
    // Only console mode with the window fully shown reacts to input here.
    if (!GameSettings.ConsoleMode || !isEnabled) {
      return;
    }

    if (Singleton<InputManager>.Instance.UISubmitButtonDown()) {
      this.transform.Find("Buttons/CloseButton").GetComponent<ButtonAction>().SimulateClick();
    }
  }
}

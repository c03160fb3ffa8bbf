/*
 * Shows the items of the junk object under the mouse as rows that move an item to the inventory.
 * Show marks the menu enabled, reports it active and starts Prepare, which waits for the old rows
 * to be cleared, creates one row per trash item, sets up console grids, resets both scrollbars,
 * sets the blocker, fades in and switches to UI mode. Hide turns console navigation off, fades out
 * before disabling input, drops the blocker, clears the description and restores the previous
 * mode.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ItemsExchangeMenu : MonoBehaviour {

  /// <summary>
  /// Set true by Show before Prepare runs, and back to false by Hide, or by Prepare when nothing is
  /// under the mouse.
  /// </summary>
  bool isEnabled;
  UIGridManager trashGridManager;
  UIGridManager inventoryGridManager;
  public System.Action<UIWindows, bool> OnActiveStateChanged;

  public void Show() {
    isEnabled = true;
    OnActiveStateChanged(UIWindows.ItemsExchange, true);

    StartCoroutine(Prepare());
  }

  public void Hide() {

    LeanTween.cancel(gameObject);
    isEnabled = false;
    OnActiveStateChanged(UIWindows.ItemsExchange, false);
    if (GameSettings.ConsoleMode) {
      EnableScrollToSelected(false);
      if (trashGridManager != null) {
        trashGridManager.enabled = false;
      }
      if (inventoryGridManager != null) {
        inventoryGridManager.enabled = false;
      }
    }
    // Input stays on until the fade-out ends, the opposite of ExamineReport's Hide.
    LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.2f).setOnComplete((x) => {
      GetComponent<CanvasGroup>().blocksRaycasts = false;
      GetComponent<CanvasGroup>().interactable = false;
      GetComponent<GraphicRaycaster>().enabled = false;
    });
    UIManager.Get().DisableBlocker();

    UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
    GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
  }

  public bool IsActive() {
    return isEnabled;
  }

  void Update() {
    if (!GameSettings.ConsoleMode || !isEnabled) {
      return;
    }

    if (Singleton<InputManager>.Instance.UIViewButton()) {
      UIManager.Get().ChangeItemsExchangePanel();
    }
  }

  public IEnumerator Prepare() {
    // Disabled first, so it is also off when Prepare exits early.
    GameScript.Get().CanOpenPieMenu = false;

    var go = GameScript.Get().GetIOMouseOverGO();
    if (go == null) {
      isEnabled = false;
      yield break;
    }

    // The object under the mouse is expected to carry a Junk component.
    var trashes = go.GetComponent<Junk>().ItemsInTrash;

    // Waits for the old rows to be removed, so the new rows are not caught by the clean.
    yield return UIManager.Get().cleanElement("ItemsExchange/ContentTrash/ScrollRect/Content");

    string path = "ItemsExchange/ContentTrash/ScrollRect/Content";
    for (int i = 0; i < trashes.Count; i++) {
      string itemName = GameInventory.Get().GetItemLocalizeName(trashes[i].ID);
      // Each row moves its item from the trash content path to "I" and carries the item itself,
      // its ID and its index.
      UIManager.Get().CreateInventoryItem(trashes[i], path, new NewHash {
        {"WindowType", "ItemsExchange"},
        {"Type", "MoveItem"},
        {"PartName", itemName},
        {"ItemType", "Single"},
        {"ID", trashes[i].ID},
        {"Index", trashes[i].Index},
        {"From", path},
        {"To", "I"},
        {"Item", trashes[i] }
      }, SortType.ByDate, string.Empty, "All");
    }

    if (GameSettings.ConsoleMode) {
      EnableScrollToSelected(true);
      UIManager.Get().PrepareItemsExchangeGrid();
      trashGridManager = UIManager.Get().GetItemsExchangeTrashGridManager();
      inventoryGridManager = UIManager.Get().GetItemsExchangeInventoryGridManger();
      if (trashGridManager != null) {
        trashGridManager.ReIndex(true, "ScrollRect/Content", 3, 0, true);
      }
      // The trash grid receives input here, after ReIndex has laid out its cells.
      trashGridManager.SetEnabled(true);
      UIManager.Get().ResetBothItemsExchangePanels();
      UIManager.Get().ChangeItemsExchangePanelIfNecessary();
    } else {
      EnableScrollToSelected(false);
    }
    // Both scrollbars are reset on every opening, not only the trash list.
    UIManager.Get().ResetScrollbar(transform.Find("ContentTrash/Scrollbar"), 1);
    UIManager.Get().ResetScrollbar(transform.Find("ContentInventory/Scrollbar"), 1);

    UIManager.Get().SetBlocker(transform);

    LeanTween.cancel(gameObject);
    // Input is enabled only when the fade-in reaches full alpha.
    LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1, 0.2f).setOnComplete((x) => {
      GetComponent<CanvasGroup>().interactable = true;
      GetComponent<CanvasGroup>().blocksRaycasts = true;
      GetComponent<GraphicRaycaster>().enabled = true;
    });

    GameMode.Get().SetCurrentMode(gameMode.UI);

    if (GameSettings.ConsoleMode) {
      UIManager.Get().SetIODescription(string.Empty, UIHelper.ItemsExchangeMenuJunk);
    }
  }

  /// <summary>
  /// Both ScrollRects must be found; if either is missing it logs a warning and changes neither.
  /// </summary>
  private void EnableScrollToSelected(bool enable = true) {
    Transform trashContentTransform = transform.Find("ContentTrash/ScrollRect");
    Transform inventoryContentTransform = transform.Find("ContentInventory/ScrollRect");
    if (trashContentTransform == null) {
      Debug.LogWarning("[ItemsExchangeMenu] Cannot find ScrollRect in ContentTrash");
      return;
    }
    if (inventoryContentTransform == null) {
      Debug.LogWarning("[ItemsExchangeMenu] Cannot find ScrollRect in ContentInventory");
      return;
    }

    trashContentTransform.GetComponent<ScrollToSelectedNew>().enabled = enable;
    inventoryContentTransform.GetComponent<ScrollToSelectedNew>().enabled = enable;
  }
}

/*
 * A grid cell whose Button and ButtonAction stay non-interactable except while the cell is
 * selected. Select runs Prepare while isPrepared is false; selecting then shows the "Selected"
 * child, enables the button, gives it Unity selection and plays the hover sound. Deselecting
 * reverses each of these steps before the base class handles the change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItemButton : UIGridElement {

  UnityEngine.UI.Button button;
  ButtonAction buttonAction;
  ButtonSound buttonSound;

  public override void Prepare() {
    Transform parent = transform.parent;
    if (parent == null) { //Não foi carregado
      return;
    }
    button = GetComponent<Button>();
    buttonAction = GetComponent<ButtonAction>();
    buttonSound = GetComponent<ButtonSound>();
    // Interactability is toggled only when both components exist; if either is missing it is left
    // as it is.
    if (button != null && buttonAction != null) {
      button.interactable = false;
      buttonAction.interactable = false;
    }

    base.Prepare();
  }

  public override void Select(bool select = true) {
    if (!isPrepared) {
      Prepare();
    }

    if (select) {
      SelectButton();

      if (buttonSound != null) {
        buttonSound.PlayHoverSound();
      }
    } else {
      DeselectButton();
    }
    base.Select(select);
  }

  /// <summary>
  /// Unity calls this when a parent CanvasGroup changes; sending a pointer exit clears any hover
  /// highlight the button still shows.
  /// </summary>
  private void OnCanvasGroupChanged() {
    if (!button) {
      button = GetComponent<Button>();
    }

    if (!button) {
      return;
    }

    button.OnPointerExit(null);
  }

  private void SelectButton() {
    Transform selected = transform.Find("Selected");
    if (selected != null) {
      selected.gameObject.SetActive(true);
    }

    if (button != null && buttonAction != null) {
      button.interactable = true;
      buttonAction.interactable = true;
      button.OnSelect(new BaseEventData(EventSystem.current));
    }
    // The EventSystem selection moves to this cell even when the button or ButtonAction is
    // missing.
    EventSystem.current.SetSelectedGameObject(gameObject);

  }

  private void DeselectButton() {
    Transform selected = transform.Find("Selected");
    if (selected != null) {
      selected.gameObject.SetActive(false);
    }

    if (button != null && buttonAction != null) {
      button.OnDeselect(new BaseEventData(EventSystem.current));
      button.interactable = false;
      buttonAction.interactable = false;
    }
    if (EventSystem.current != null) {
      EventSystem.current.SetSelectedGameObject(null);
    }
  }
}

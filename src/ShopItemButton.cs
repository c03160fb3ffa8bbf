/*
 * Handles one shop item entry in a grid. Select or pointer entry shows its Selected child, sets
 * the Button and ButtonAction interactable and makes it the EventSystem selection, while
 * deselection hides the child and makes both non-interactable. Unlike ShopIcon, pointer entry
 * reports its column and row in every mode, and moving the pointer away changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ShopItemButton : UIGridElement, IPointerEnterHandler, IPointerExitHandler {
    
    private Button button;
    private ButtonAction buttonAction;
    private ButtonSound buttonSound;

    /// <summary>
    /// With no parent nothing is cached, so the interactable toggles are skipped.
    /// </summary>
    public override void Prepare() {
        Transform a = transform.parent;
        if (a == null) {
            return;
        }

        button = GetComponent<Button>();
        buttonAction = GetComponent<ButtonAction>();
        buttonSound = GetComponent<ButtonSound>();

        base.Prepare();
    }

    public override void Select(bool select = true) {
        if (!isPrepared) {
            Prepare();
        }

        // The hover sound plays only on selection through this method, not on pointer entry.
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

    public void OnPointerEnter(PointerEventData data) {
        SelectButton();

        if (OnElementSelect != null) {
            OnElementSelect(Column, Row);
        }
    }

    private void SelectButton() {
        Transform selected = transform.Find("Selected");
        if (selected != null) {
            selected.gameObject.SetActive(true);
        }

        if (button != null && buttonAction != null) {
            button.interactable = true;
            buttonAction.interactable = true;
        }

        // Makes this object the EventSystem's selected object, so keyboard or pad submit goes to
        // it.
        EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public void OnPointerExit(PointerEventData data) {

    }

    private void DeselectButton() {
        Transform selected = transform.Find("Selected");
        if (selected != null) {
            selected.gameObject.SetActive(false);
        }

        if (button != null && buttonAction != null) {
            button.interactable = false;
            buttonAction.interactable = false;
        }
    }
}

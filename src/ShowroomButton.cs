/*
 * Makes showroom buttons navigable UI elements: selection shows the Selected child, forwards
 * OnSelect or OnDeselect to the Button and updates the EventSystem selection. Prepare wires
 * submit, so most buttons simulate a click. The object named ButtonCarVersion is used only in
 * console mode, where it replaces the sibling Dropdown and opens the ShowroomCarVersion window.
 * CanSelect follows Button.interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ShowroomButton : UIElement {

    private Button button;
    private Dropdown dropdown;
    private ButtonAction buttonAction;
    private ButtonSound buttonSound;

    public override void Prepare() {
        Transform a = transform.parent;
        if (a == null) {
            return;
        }

        button = GetComponent<Button>();
        buttonAction = GetComponent<ButtonAction>();
        buttonSound = GetComponent<ButtonSound>();

        // In console mode this button stands in for the sibling Dropdown; otherwise it hides
        // itself and shows the Dropdown. Submit is wired only in the console branch, and only when
        // a ButtonAction exists.
        if (gameObject.name == "ButtonCarVersion") {
            if (GameSettings.ConsoleMode) {
                gameObject.SetActive(true);
                transform.parent.Find("Dropdown").gameObject.SetActive(false);

                if (buttonAction) {
                    OnElementSubmit = () => {
                        UIManager.Get().Show("ShowroomCarVersion");
                    };
                }
            } else {
                gameObject.SetActive(false);
                transform.parent.Find("Dropdown").gameObject.SetActive(true);
            }
        }
        else {
            if (buttonAction) {
                OnElementSubmit = () => {
                    buttonAction.SimulateClick();
                };
            }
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



    private void SelectButton() {
        Transform selected = transform.Find("Selected");
        if (selected != null) {
            selected.gameObject.SetActive(true);
        }

        if(button != null && buttonAction != null) {
            // Calling Button.OnSelect directly puts the Button into its selected visual state;
            // OnDeselect reverses it in DeselectButton.
            button.OnSelect(new BaseEventData(EventSystem.current));
        }
        if (EventSystem.current != null) {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    private void DeselectButton() {
        Transform selected = transform.Find("Selected");
        if (selected != null) {
            selected.gameObject.SetActive(false);
        }

        if (EventSystem.current != null) {
            EventSystem.current.SetSelectedGameObject(null);
        }

        if (button != null && buttonAction != null) {
            button.OnDeselect(new BaseEventData(EventSystem.current));
        }
    }

    /// <summary>
    /// The base result is ignored: selectability depends only on the Button being interactable, and
    /// an element with no Button can never be selected.
    /// </summary>
    public override bool CanSelect() {
        base.CanSelect();

        if (button != null) {
            return button.interactable;
        } else {
            return false;
        }
    }
}

/*
 * A horizontal menu entry that, when marked, shows its highlight child and brightens its label.
 * Its Select fires a synthetic pointer click, so the same click handlers run as for the mouse. A
 * disabled entry ignores both.
 */
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;

public class MainMenuDownMenuItem : MenuItemHorizontal{

    private bool interactable = true;


	public override void Mark(bool isMarked){
        if (interactable) {
            if (isMarked) {
                SoundManager.Get ().PlaySFX ("ButtonHover");
            }

            // Child 0 carries the label Text, and that child's own child 0 is the highlight, which
            // is shown only while the entry is marked.
            transform.GetChild (0).GetChild (0).gameObject.SetActive (isMarked);
            transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ().anchoredPosition = transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ().anchoredPosition.SetX (0f);

            if (isMarked) {
                transform.GetChild (0).GetComponent<Text> ().color = new Color32 (255, 255, 255, 255);
            } else {
                transform.GetChild (0).GetComponent<Text> ().color = new Color32 (216, 216, 216, 255);
            }
        }
	}

	public override void Select(){
        if (interactable) {
            PointerEventData pointer = new PointerEventData (EventSystem.current);
            ExecuteEvents.Execute (gameObject, pointer, ExecuteEvents.pointerClickHandler);
        }
	}

    public void SetDisabled() {
        interactable = false;
        // Alpha 100 dims the label, and since Mark does nothing while disabled, this color stays
        // until SetEnabled.
        transform.GetChild(0).GetComponent<Text>().color = new Color32(216,216,216,100);
    }

    public void SetEnabled() {
        interactable = true;
        transform.GetChild(0).GetComponent<Text>().color = new Color32(216, 216, 216, 255);
    }

    public override bool IsEnabled() {
        return interactable;
    }
}

/*
 * Colors a star image and shows its sibling "SelectedImage" while hovered. Init must run first,
 * because it caches the image and the sibling. Leaving hover restores selectedColor or
 * normalColor, depending on the flag stored by SetSelected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImageMarkButton : UIElement, IPointerEnterHandler, IPointerExitHandler {

  /// <summary>
  /// Changed only by SetSelected; picks between selectedColor and normalColor whenever hover ends.
  /// </summary>
  bool MouseIsOver;
  [SerializeField]
  Color normalColor;
  [SerializeField]
  Color hoverColor;
  [SerializeField]
  Color selectedColor;



  Image starImage;
  GameObject selectedGO;

  public void Init() {
    starImage = gameObject.GetComponent<Image>();
    selectedGO = transform.parent.Find("SelectedImage").gameObject;
  }

  public override void Select(bool select = true) {
    base.Select(select);

    // Selecting with a listener passes this element's index on; otherwise the hover look is
    // cleared as if the pointer left.
    if (select && OnElementSelect != null) {
      OnElementSelect(index);
    } else {
      OnPointerExit(null);
    }
  }

  public void OnPointerEnter(PointerEventData data) {
    if (GameSettings.ConsoleMode) {
      starImage.color = hoverColor;
    } else {
      starImage.color = hoverColor;
    }
    selectedGO.SetActive(true);
  }

  public void OnPointerExit(PointerEventData data) {
    if (GameSettings.ConsoleMode) {
      starImage.color = MouseIsOver ? selectedColor : normalColor;
    } else {
      starImage.color = MouseIsOver ? selectedColor : normalColor;
    }
    selectedGO.SetActive(false);
  }

  public void SetSelected(bool b) {
    MouseIsOver = b;
    starImage.color = MouseIsOver ? selectedColor : normalColor;
  }
}

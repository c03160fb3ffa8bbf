using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Task list entry: on mouse hover, swaps its background alpha between the inspector hover value
/// and the alpha it started with.
/// </summary>
public class TaskBehaviour : UIElement, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField]
    private float hoverAlpha;
    private float normalAlpha;
    [SerializeField]
    private GameObject goToActiveWhenSelected;
    [SerializeField]
    private GameObject background;

    public override void Select(bool select = true) {
        base.Select(select);

        if (select && OnElementSelect != null) {
            OnElementSelect(index);
        }
    }

    /// <summary>
    /// Dodanie graficznego wskaźnika na aktywne zadanie
    /// gameObject.SetActive do menu wyboru zadań
    /// </summary>
    public void IsSelected(bool b) {
        goToActiveWhenSelected.SetActive(b);
    }

    /// <summary>
    /// Podpinanie wartosci transparencji
    /// </summary>
    public void Awake() {
        // The starting alpha is saved once so pointer exit can restore it.
        normalAlpha = background.GetComponent<Image>().color.a;
    }

    /// <summary>
    /// Zmiana transparencji zadania
    /// gdy mysz znajduje nad ni¹
    /// </summary>
    public void OnPointerEnter(PointerEventData data) {
        // With a gamepad the hover alpha is not used.
        if (GameSettings.ConsoleMode)
            return;

        Color col = background.GetComponent<Image>().color;
        col.a = hoverAlpha;
        background.GetComponent<Image>().color = col;
    }

    /// <summary>
    /// Zmiana transparencji zadania
    /// gdy mysz znajduje poza ni¹
    /// </summary>
    public void OnPointerExit(PointerEventData data) {
        if (GameSettings.ConsoleMode)
            return;

        Color col = background.GetComponent<Image>().color;
        col.a = normalAlpha;
        background.GetComponent<Image>().color = col;
    }
}

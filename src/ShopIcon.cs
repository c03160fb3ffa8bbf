/*
 * Drives one shop icon in a grid. Selection grows the child named ShopIcon to 1.05 scale over 0.2
 * seconds, whether it comes from grid navigation through Select or from the pointer, and
 * deselection shrinks it back. In console mode it also shows the ShopIcon/Selected overlay and
 * switches the Button's tint and the ButtonAction's interactable flag. A left click while the
 * pointer is over the icon opens the shop named by WhatOpens through UIManager and points the
 * browser at pageAdress. The search helpers query that shop's scroll content under WhatOpens.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ShopIcon : UIGridElement, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

    /// <summary>
    /// Name of the shop this icon opens, set through SetWhatOpens; it is also the root of every
    /// search path the icon builds.
    /// </summary>
    private string WhatOpens;
    private bool pointerOn = false;
    [HideInInspector]
    public string pageAdress;

    private Button button;
    private ButtonAction buttonAction;
    private ButtonSound buttonSound;

    /// <summary>
    /// Without a parent it returns before caching components or running base.Prepare, leaving
    /// button, buttonAction and buttonSound null; the null checks in SelectButton, DeselectButton
    /// and Select cover that case.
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
    /// Cancels any running scale tween and snaps the icon back to scale 1, so a re-enabled icon
    /// does not start half-grown.
    /// </summary>
    private void OnDisable() { 
        LeanTween.cancel(transform.Find("ShopIcon").gameObject);
        transform.Find("ShopIcon").localScale = new Vector3(1f, 1f, 1f);
        pointerOn = false;
        if (!pointerOn)
            return;
    }

    void OnApplicationQuit() {
        StopAllCoroutines();
    }

    void OnDestroy() {
        StopAllCoroutines();
    }

    public void OnPointerEnter(PointerEventData data) {
        pointerOn = true;

        SelectButton();

        if (GameSettings.ConsoleMode && OnElementSelect != null) {
            OnElementSelect(Column, Row);
        }

    }

    /// <summary>
    /// Cancelling first stops a running shrink tween from fighting this grow tween.
    /// </summary>
    private void SelectButton() { 
        LeanTween.cancel(transform.Find("ShopIcon").gameObject);
        LeanTween.scale(transform.Find("ShopIcon").gameObject, new Vector2(1.05f, 1.05f), 0.2f).setEase(LeanTweenType.easeInQuad);

        if (GameSettings.ConsoleMode) {
            Transform selected = transform.Find("ShopIcon/Selected");
            if (selected != null) {
                selected.gameObject.SetActive(true);
            }

            if (button != null && buttonAction != null) {
                button.transition = Selectable.Transition.ColorTint;
                buttonAction.interactable = true;
            }
        }
    }

    /// <summary>
    /// In console mode, moving the pointer away does not deselect; the highlight stays until
    /// Select(false).
    /// </summary>
    public void OnPointerExit(PointerEventData data) {
        pointerOn = false;

        if (!GameSettings.ConsoleMode) {
            DeselectButton();
        }
    }

    private void DeselectButton() {
        LeanTween.cancel(transform.Find("ShopIcon").gameObject);
        LeanTween.scale(transform.Find("ShopIcon").gameObject, new Vector2(1f, 1f), 0.2f).setEase(LeanTweenType.easeOutQuad);

        if (GameSettings.ConsoleMode) {
            Transform selected = transform.Find("ShopIcon/Selected");
            if (selected != null) {
                selected.gameObject.SetActive(false);
            }

            if (button != null && buttonAction != null) {
                button.transition = Selectable.Transition.None;
                buttonAction.interactable = false;
            }
        }
    }

    private void Close() {
        UIManager.Get().CloseShop(WhatOpens);
    }

    private void OnLeftClick(InputActionEventData data) {
        // Clicks count only while the pointer is over the icon, as tracked by OnPointerEnter and
        // OnPointerExit.
        if (!pointerOn)
            return;

        OpenShop();
    }

    public void OpenShop() {
        UIManager.Get().OpenShop(WhatOpens);
        UIManager.Get().ChangeBrowserAdress(pageAdress);
    }

    public void SetText(string text) {
        GetComponentInChildren<TextLocalize>().SetText(text);
    }

    public void SetWhatOpens(string whatOpens) {
        WhatOpens = whatOpens;
    }

    public void SetImage(string iconName) {
        GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("ShopIcons/" + iconName);
    }

    public void Search(string text) {
        UIManager.Get().SearchShop(text, WhatOpens + "/Scroll View/Viewport/Content");
    }

    /// <summary>
    /// Reads the query from WhatOpens + "/InputField", found four parents up, then searches the
    /// same content path as Search.
    /// </summary>
    public void RunSearch() {
        string text = transform.parent.parent.parent.parent.Find(WhatOpens + "/InputField").GetComponent<InputField>().text;
        UIManager.Get().SearchShop(text, WhatOpens + "/Scroll View/Viewport/Content");
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Left) {
            OnLeftClick(new InputActionEventData());
        }
    }
}

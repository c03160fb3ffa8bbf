/*
 * Holds a flat list of UIElements with one highlighted at a time and polls input in Update while
 * enabled. navigationType picks the axis: buttons along it move the selection through NextElement
 * and PrevElement, and buttons across it call NextOption or PrevOption on the current element.
 * Each element receives its position as index and SwitchSection as its callback, and SetElements
 * and RemoveElement redo this wiring after changes. canHoldItem mirrors the current element's
 * canHold and lets a held cross-axis button repeat option changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIListManager : MonoBehaviour
{
    [Header("Settings")]
    [Tooltip("Jump to first from last element")]
    [SerializeField]
    private bool infiniteScroll = true;
    [Tooltip("Allow scrolling when you hold button")]
    [SerializeField]
    private bool holdToScroll = false;
    [Tooltip("How long you have to hold button to start scrolling (in seconds)")]
    [SerializeField]
    private float timeToHold = 0.5f;
    [Tooltip("Vertical - Up/Down; Horizontal - Left/Right")]
    [SerializeField]
    private UIListNavigationType navigationType;
    [SerializeField]
    private List<UIElement> elements = new List<UIElement>();

    private bool isEnabled = false;
    private int currentElement;
    /// <summary>
    /// Copied from the selected element after each selection change made by this class.
    /// </summary>
    private bool canHoldItem = false;
    private float holdTime = 0f;
    private bool lastElement = false;
    private bool ignoreNextSubmitEvent;
    public event System.Action<int> OnSectionChange;

    /// <summary>
    /// Selects element 0 at load only if the component is enabled. Null entries receive no index or
    /// callback.
    /// </summary>
    private void Awake() {
        currentElement = 0;
        if (elements == null || elements.Count == 0) {
            return;
        }
        for (int i = 0; i < elements.Count; i++) {
            if (elements[i] == null) {
                continue;
            }
            elements[i].Prepare();
            elements[i].index = i;
            elements[i].OnSwitchSection = SwitchSection;
        }
        if (enabled) {
            elements[currentElement].Select();
            canHoldItem = elements[currentElement].canHold;
        }
    }

    public void IgnoreNextSubmit() {
        ignoreNextSubmitEvent = true;
    }

    /// <summary>
    /// Called by an element with its own index, for example by UISlider on pointer down. It moves
    /// the highlight there and reports the index through OnSectionChange.
    /// </summary>
    private void SwitchSection(int i) {
        elements[currentElement].Select(false);
        currentElement = i;
        elements[currentElement].Select();
        canHoldItem = elements[currentElement].canHold;
        if (OnSectionChange != null) {
            OnSectionChange(currentElement);
        }
    }

    /// <summary>
    /// Sets only the flag; unlike SetEnabledList, it changes no highlight.
    /// </summary>
    public void SetEnabled(bool enable = true) {
        isEnabled = enable;
    }

    /// <summary>
    /// Makes no change when the first or the current entry is null.
    /// </summary>
    public void SelectFirst() {
        if (elements == null) {
            return;
        }
        if (elements[0] == null) {
            return;
        }
        if (elements[currentElement] == null) {
            return;
        }
        elements[currentElement].Select(false);
        elements[0].Select();
        currentElement = 0;
    }

    public void SelectCurrent() {
        if (elements == null) {
            return;
        }
        if (elements[currentElement] == null) {
            return;
        }
        elements[currentElement].Select();
    }

    public void DeselectCurrent() {
        if (elements == null) {
            return;
        }
        if (elements[currentElement] == null) {
            return;
        }
        elements[currentElement].Select(false);
    }

    /// <summary>
    /// The ignore flag is cleared after the enter check in every enabled frame, so IgnoreNextSubmit
    /// skips one submission.
    /// </summary>
    private void Update() {
        if (!isEnabled) { 
            return;
        }
        HorizontalButton();
        VerticalButton();

        if (Singleton<InputManager>.Instance.UIEnterButtonDown() && !ignoreNextSubmitEvent) {
            SubmitElement();
        }
        ignoreNextSubmitEvent = false;
    }

    private void SubmitElement() {
        // Returns when currentElement is not a valid position in the list.
        if (elements == null || elements.Count < currentElement || currentElement > elements.Count - 1) {
            return;
        }
        if (elements[currentElement] == null) {
            return;
        }
        if (elements[currentElement].OnElementSubmit != null) {
            elements[currentElement].OnElementSubmit();
        }
    }

    /// <summary>
    /// The repeat branch runs when either horizontal button has been held longer than timeToHold
    /// and that axis allows repeating. Option changes on a Vertical list need canHoldItem, and
    /// moves on a Horizontal list need holdToScroll. It acts when holdTime is 0 or past timeToHold;
    /// otherwise only a fresh press acts, and holdTime is reset.
    /// </summary>
    private void HorizontalButton() {
        bool timePressed = Singleton<InputManager>.Instance.GetButtonTimePressed("UIHorizontalButtonLeft") > timeToHold || Singleton<InputManager>.Instance.GetButtonTimePressed("UIHorizontalButtonRight") > timeToHold;
        if (timePressed && 
            ((navigationType == UIListNavigationType.Vertical && canHoldItem) || (navigationType == UIListNavigationType.Horizontal && holdToScroll))) {
            float delta = Time.deltaTime;
            if (Singleton<InputManager>.Instance.UIHorizontalButtonLeft()) {
                if (holdTime == 0f || holdTime > timeToHold) {
                    Prev(true);
                }
                holdTime += delta;
            }
            else if (Singleton<InputManager>.Instance.UIHorizontalButtonRight()) {
                if (holdTime == 0f || holdTime > timeToHold) {
                    Next(true);
                }
                holdTime += delta;
            }
            else {
                holdTime = 0f;
            }
        }
        else {
            holdTime = 0f;
            if (Singleton<InputManager>.Instance.UIHorizontalButtonLeftDown()) {
                Prev(true);
            }
            else if (Singleton<InputManager>.Instance.UIHorizontalButtonRightDown()) {
                Next(true);
            }
        }
    }

    /// <summary>
    /// Same scheme for up and down, with the two navigation types' roles swapped; holdTime is
    /// shared with HorizontalButton.
    /// </summary>
    private void VerticalButton() {
        bool timePressed = Singleton<InputManager>.Instance.GetButtonTimePressed("UIVerticalButtonUp") > timeToHold || Singleton<InputManager>.Instance.GetButtonTimePressed("UIVerticalButtonDown") > timeToHold;
        if (timePressed && 
            ((navigationType == UIListNavigationType.Horizontal && canHoldItem) || (navigationType == UIListNavigationType.Vertical && holdToScroll))) {
            float delta = Time.deltaTime;
            if (Singleton<InputManager>.Instance.UIVerticalButtonUp()) {
                if (holdTime == 0f || holdTime > timeToHold) {
                    Prev(false);
                }
                holdTime += delta;
            }
            else if (Singleton<InputManager>.Instance.UIVerticalButtonDown()) {
                if (holdTime == 0f || holdTime > timeToHold) {
                    Next(false);
                }
                holdTime += delta;
            }
            else {
                holdTime = 0f;
            }
        }
        else {
            holdTime = 0f;
            if (Singleton<InputManager>.Instance.UIVerticalButtonUpDown()) {
                Prev(false);
            }
            else if (Singleton<InputManager>.Instance.UIVerticalButtonDownDown()) {
                Next(false);
            }
        }
    }

    /// <summary>
    /// On a Vertical list, horizontal buttons change options and vertical buttons move the
    /// selection; on a Horizontal list it is the reverse. Prev mirrors this mapping.
    /// </summary>
    private void Next(bool horizontalButton) {
        if (elements == null || elements.Count < 1) {
            return;
        }
        if (navigationType == UIListNavigationType.Vertical && horizontalButton) {
            elements[currentElement].NextOption();
        }
        else if (navigationType == UIListNavigationType.Vertical && !horizontalButton) {
            NextElement();
        }
        else if (navigationType == UIListNavigationType.Horizontal && !horizontalButton) {
            elements[currentElement].NextOption();
        }
        else if (navigationType == UIListNavigationType.Horizontal && horizontalButton) {
            NextElement();
        }
    }

    private void Prev(bool horizontalButton) {
        if (elements == null || elements.Count < 1) {
            return;
        }
        if (navigationType == UIListNavigationType.Vertical && horizontalButton) {
            elements[currentElement].PrevOption();
        }
        else if (navigationType == UIListNavigationType.Vertical && !horizontalButton) {
            PrevElement();
        }
        else if (navigationType == UIListNavigationType.Horizontal && !horizontalButton) {
            elements[currentElement].PrevOption();
        }
        else if (navigationType == UIListNavigationType.Horizontal && horizontalButton) {
            PrevElement();
        }
    }

    /// <summary>
    /// Steps back, skipping unselectable elements. The steps counter caps the search at Count
    /// further steps, so a wrapping list with nothing selectable still stops, and an unselectable
    /// landing restores lastIndex. For example, with 3 elements, current 0, wrapping on and element
    /// 2 unselectable, it reaches 2, then 1, which is selected.
    /// </summary>
    public void PrevElement() {
        holdTime = 0f;
        if (elements == null || elements.Count < 1) {
            return;
        }
        int lastIndex = currentElement;
        SubstractElementIndex();
        int steps = 0;
        while (!elements[currentElement].CanSelect() && !lastElement && steps++ < elements.Count) {
            SubstractElementIndex();
        }
        if (!elements[currentElement].CanSelect()) {
            currentElement = lastIndex;
        }
        if (!elements[currentElement].IsSelected()) {
            if (elements[lastIndex] != null) {
                elements[lastIndex].Select(false);
            }
            elements[currentElement].Select();
        }
        canHoldItem = elements[currentElement].canHold;
    }

    /// <summary>
    /// Steps back when the previous entry exists. A wrap goes to the last non-null entry, stopping
    /// at 0.
    /// </summary>
    private void SubstractElementIndex() {
        if (currentElement > 0 && elements[currentElement - 1] != null) {
            lastElement = false;
            currentElement--;
        }
        else if (infiniteScroll) {
            lastElement = false;
            currentElement = elements.Count - 1;
            while (elements[currentElement] == null && currentElement > 0) {
                currentElement--;
            }
        }
        else {
            lastElement = true;
        }
    }

    /// <summary>
    /// Mirror of PrevElement that steps forward with AddElementIndex.
    /// </summary>
    public void NextElement() {
        holdTime = 0f;
        if (elements == null || elements.Count < 1) {
            return;
        }
        int lastIndex = currentElement;
        AddElementIndex();
        int steps = 0;
        while (!elements[currentElement].CanSelect() && !lastElement && steps++ < elements.Count) {
            AddElementIndex();
        }
        if (!elements[currentElement].CanSelect()) {
            currentElement = lastIndex;
        }
        if (!elements[currentElement].IsSelected()) {
            if (elements[lastIndex] != null) {
                elements[lastIndex].Select(false);
            }
            elements[currentElement].Select();
        }
        canHoldItem = elements[currentElement].canHold;
    }

    /// <summary>
    /// A wrap always goes to entry 0.
    /// </summary>
    private void AddElementIndex() {
        if (currentElement < (elements.Count - 1) && elements[currentElement + 1] != null) {
            lastElement = false;
            currentElement++;
        }
        else if (infiniteScroll) {
            lastElement = false;
            currentElement = 0;
        }
        else {
            lastElement = true;
        }
    }

    /// <summary>
    /// Keeps the passed list itself rather than a copy, so later changes by the caller show here,
    /// and every entry is rewired with its position. The previous highlight is not cleared here.
    /// With selectFirst false, currentElement is 0 but nothing is highlighted.
    /// </summary>
    public void SetElements(List<UIElement> newElements, bool selectFirst = true) {
        currentElement = 0;
        elements = new List<UIElement>();
        elements = newElements;
        for (int i = 0; i < elements.Count; i++) {
            elements[i].Prepare();
            elements[i].index = i;
            elements[i].OnSwitchSection = SwitchSection;
        }
        if (selectFirst && elements != null && elements.Count >= 1) {
            elements[currentElement].Select();
            canHoldItem = elements[currentElement].canHold;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<UIElement> GetElements() {
        return elements;
    }

    /// <summary>
    /// Removes the entry and rewires the rest so each index matches its position again. It then
    /// highlights the element now at that position, or the new last one, and returns its position.
    /// For example, removing entry 4 of 5 selects and returns 3; emptying the list returns 0.
    /// </summary>
    public int RemoveElement(int index) {
        elements.RemoveAt(index);
        for (int i = 0; i < elements.Count; i++) {
            elements[i].Prepare();
            elements[i].index = i;
            elements[i].OnSwitchSection = SwitchSection;
        }
        if (elements == null) {
            return 0;
        }
        if (elements.Count < 1) {
            return 0;
        }
        if (elements.Count > index) {
            elements[index].Select();
            canHoldItem = elements[index].canHold;
            currentElement = index;
        }
        else {
            elements[elements.Count - 1].Select();
            canHoldItem = elements[elements.Count - 1].canHold;
            currentElement = elements.Count - 1;
        }
        return currentElement;
    }

    /// <summary>
    /// currentElement is reset to 0 after the deselect, so the next enable highlights the
    /// first element.
    /// </summary>
    public void SetEnabledList(bool enable = true) {
        isEnabled = enable;
        if (elements == null) {
            return;
        }
        // Returns when currentElement is out of range.
        if (elements.Count == 0 || elements.Count <= currentElement) {
            return;
        }
        if (elements[currentElement] == null) {
            return;
        }
        if (enable) {
            elements[currentElement].Select();
            canHoldItem = elements[currentElement].canHold;
        }
        else {
            elements[currentElement].Select(false);
            currentElement = 0;
        }
    }
}

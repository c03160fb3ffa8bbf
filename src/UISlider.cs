/*
 * Drives a Unity Slider as a list element. Selection is shown by using the slider's highlighted
 * color as its normal color. NextOption and PrevOption move the value by step, and a pointer press
 * reports the element's index through OnSwitchSection. A value-change listener keeps currentValue
 * in step with the slider however it changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISlider : UIElement, IPointerDownHandler {
    [SerializeField]
    private float step = 1f;
    private Slider slider;
    private Color NormalColor;
    private Color HighlightedColor;

    public override void Prepare() {
        currentValue = 0f;
        // Marks the slider as holdable, so UIListManager repeats option changes while a button is
        // held.
        canHold = true;
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener(delegate (float val)
        {
            currentValue = val;
        }   );
        // Original colors are kept so that Select(false) can restore the normal color.
        NormalColor = slider.colors.normalColor;
        HighlightedColor = slider.colors.highlightedColor;
        isPrepared = true;
    }

    private void OnDestroy() {
        slider = null;
    }

    public override void Select(bool select = true) {
        if (!isPrepared) {
            Prepare();
        }
        if (select) {
            // ColorBlock is a struct, so it is changed on a copy and assigned back.
            ColorBlock colors = slider.colors;
            colors.normalColor = HighlightedColor;
            slider.colors = colors;
        }
        else {
            ColorBlock colors = slider.colors;
            colors.normalColor = NormalColor;
            slider.colors = colors;
        }
        base.Select(select);
    }

    public override void PrevOption() {
        if (slider == null) {
            return;
        }
        SubstractValueToSlider(step);
        base.PrevOption();
    }

    public override void NextOption() {
        if (slider == null) {
            return;
        }
        AddValueToSlider(step);
        base.NextOption();
    }

    public void AddValueToSlider(float x) {
        if (slider == null) {
            return;
        }
        slider.value += x;
    }

    public void SubstractValueToSlider(float x) {
        if (slider == null) {
            return;
        }
        slider.value -= x;
    }

    public override void SetValue(float val) {
        if (slider == null) {
            return;
        }
        // With a range of 0 to 10, SetValue(12) stores 10.
        val = Mathf.Clamp(val, slider.minValue, slider.maxValue);
        currentValue = val;
        slider.value = currentValue;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (OnSwitchSection != null) {
            OnSwitchSection(index);
        }
    }
}

/*
 * Edits the gear ratios of the gearbox on the car under the mouse. Prepare or PrepareForCurrent
 * load a ratio array and a final drive, show one slider row under Content/Bg per gear, and copy
 * the values into the sliders. UpdateGearbox writes the edited rows and ratio back to the
 * GearboxHandle. Entry 0 of the array never gets a row and is carried over unchanged. GearsAmount,
 * GearsFinalRatio and Gears are shared by all of these methods, so a Prepare call must come before
 * UpdateGearsValue or UpdateGearbox.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GearboxesMenu : MonoBehaviour
{
    [Header("References")] [SerializeField] private Text gearsAmountText;

    [SerializeField] private Slider gearsFinalRatioSlider;

    [Header("Config")] [SerializeField] private int MaxGearsAmount = 10;
    [SerializeField] private float MaxFinalRatioAmount = 3f;

    /// <summary>
    /// Number of forward gear rows in use; Prepare sets it to the ratio array length minus one.
    /// </summary>
    private int GearsAmount = 6;
    private float GearsFinalRatio = 1f;
    string CurrentPart;

    private float[] Gears;
    private bool isActive;
    public Action<UIWindows, bool> OnActiveStateChanged;

    /// <summary>
    /// value is a step, not a count: with 6 gears and a max of 10, -1 gives 5 and +7 gives 13,
    /// which is clamped to 10; results below 1 become 1.
    /// </summary>
    public void ChangeGearsAmount(int value)
    {
        value += GearsAmount;

        if (value < 1)
        {
            value = 1;
        }
        else if (value > MaxGearsAmount)
        {
            value = MaxGearsAmount;
        }

        UpdateGearsAmountGUI(value);
    }

    private void UpdateGearsAmountGUI(int value)
    {
        GearsAmount = value;

        // Child 0 of Content/Bg is skipped; child i stays visible only while i ≤ GearsAmount, so 4
        // gears shows children 1–4 and hides the rest.
        for (int i = 1; i < transform.Find("Content/Bg").childCount; i++)
        {
            Transform t = transform.Find("Content/Bg").GetChild(i);

            t.gameObject.SetActive(t.GetSiblingIndex() < GearsAmount + 1);
        }

        gearsAmountText.text = GearsAmount.ToString();
        
        // The selector is prepared again and bounded to 1..(rows under Bg) on every call; its
        // change handler is assigned, not added, and feeds back into this method.
        transform.Find("Content/GearsAmount").GetComponent<UINumberSelector>().Prepare();
        transform.Find("Content/GearsAmount").GetComponent<UINumberSelector>().minValue = 1;
        transform.Find("Content/GearsAmount").GetComponent<UINumberSelector>().maxValue = transform.Find("Content/Bg").childCount - 1;
        transform.Find("Content/GearsAmount").GetComponent<UINumberSelector>().SetValue(GearsAmount);
        transform.Find("Content/GearsAmount").GetComponent<UINumberSelector>().OnValueChange = index => UpdateGearsAmountGUI((int)index);
    }

    /// <summary>
    /// Clamps the slider value to 0.1..MaxFinalRatioAmount and stores it in GearsFinalRatio only;
    /// the slider itself is not written back.
    /// </summary>
    public void ChangeFinalRatioAmount()
    {
        float value = gearsFinalRatioSlider.value;

        if (value < .1f)
        {
            value = .1f;
        }
        else if (value > MaxFinalRatioAmount)
        {
            value = MaxFinalRatioAmount;
        }

        GearsFinalRatio = value;
    }

    private void UpdateFinalRatioAmountGUI(float value)
    {
        GearsFinalRatio = value;

        gearsFinalRatioSlider.value = GearsFinalRatio;
    }

    public void Prepare(GearboxHandle gearboxHandle)
    {
        Debug.Log("Prepare for " + gearboxHandle.GetName());
        CurrentPart = gearboxHandle.GetName();

        Gears = gearboxHandle.GetGearRatios();

        // The count is set first so the right rows are active before values are written: 7 ratios
        // give 6 gear rows.
        UpdateGearsAmountGUI(Gears.Length - 1);
        UpdateFinalRatioAmountGUI(gearboxHandle.GetGearsFinalRatio());
        UpdateGearsValue();
    }

    public void PrepareForCurrent()
    {
        // Reloads the stored data for CurrentPart and drops unapplied edits; CurrentPart must
        // already have been set by Prepare.
        Gears = GameInventory.Get().GetGearboxesRatio(CurrentPart);

        UpdateGearsAmountGUI(Gears.Length - 1);
        UpdateFinalRatioAmountGUI(GameInventory.Get().GetGearboxesDataFloat(CurrentPart, "finalDriveRatio"));
        UpdateGearsValue();
    }

    /// <summary>
    /// Copies Gears[i] into row i's slider for rows 1..GearsAmount and stops at the first hidden
    /// row; Gears needs an entry for each active row.
    /// </summary>
    public void UpdateGearsValue()
    {
        for (int i = 1; i < transform.Find("Content/Bg").childCount; i++)
        {
            Transform t = transform.Find("Content/Bg").GetChild(i);

            if (t.GetSiblingIndex() < GearsAmount + 1)
            {
                t.GetComponent<Slider>().value = Gears[i];
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// Labels every row, hidden or not: limiter rpm / gear / final ratio gives wheel rpm, and times
    /// π·2·radius·0.06 gives the speed. For example, 6000/2/3 = 1000 rpm; with radius 0.3 that is
    /// ≈1885, and ×0.06 ≈ 113 before Helper.GetDistance and int truncation.
    /// </summary>
    public void UpdateGearsMaxSpeed()
    {
        CarLoader carLoader = GameScript.Get().GetIOMouseOverCarLoader2();
        if (carLoader == null || carLoader.GetRoot() == null)
        {
            return;
        }
        string unity=GameSettings.MetricUnits? Localization.Instance.Get("GUI_Speed_Metric")  : Localization.Instance.Get("GUI_Speed_Imperial");

        for (int i = 1; i < transform.Find("Content/Bg").childCount; i++)
        {
            Transform t = transform.Find("Content/Bg").GetChild(i);
            float gear = t.GetComponent<Slider>().value;
            t.Find("ValueKMH").GetComponent<Text>().text =
                (int)Helper.GetDistance(carLoader.GetRpmLimiterMax() / gear / GearsFinalRatio * Mathf.PI * carLoader.GetWheelRadius(3) *
                                   0.06f * 2) + " "+unity;
        }
    }

    /// <summary>
    /// Input is enabled only when the 0.2 s fade-in ends; cancelling first stops a pending Hide
    /// fade from deactivating the object afterwards.
    /// </summary>
    public void Show()
    {
        isActive = true;
        OnActiveStateChanged(UIWindows.TuneMenu, true);
        UIManager.Get().SetBlocker(transform);
        gameObject.SetActive(true);

        LeanTween.cancel(gameObject);
        LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 1f, .2f).setOnComplete(delegate
        {
            gameObject.GetComponent<CanvasGroup>().interactable = true;
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
        });

        UIManager.Get().SetIODescription(string.Empty, UIHelper.TuneMenu);
    }

    public void Hide()
    {
        isActive = false;
        OnActiveStateChanged(UIWindows.TuneMenu, false);
        UIManager.Get().DisableBlocker();

        LeanTween.cancel(gameObject);

        gameObject.GetComponent<CanvasGroup>().interactable = false;
        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;

        LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0f, .2f).setOnComplete(delegate { gameObject.SetActive(false); });
    }

    public bool IsActive()
    {
        return isActive;
    }

    private void Update()
    {
        // Gamepad shortcuts work only in console mode, and the else-if chain handles at most one
        // per frame: reload, apply or close.
        if (!GameSettings.ConsoleMode)
        {
            return;
        }

        if (InputManager.Instance.UIButton0())
        {
            PrepareForCurrent();
        }
        else if (InputManager.Instance.UISubmitButtonDown())
        {
            UpdateGearbox();
        }
        else if (InputManager.Instance.UICancelButtonDown())
        {
            Hide();
        }
    }


    /// <summary>
    /// Applies edits only when a car is under the mouse, its root holds a GearboxHandle, and that
    /// part is tuned and mounted; otherwise nothing changes and the menu stays open.
    /// </summary>
    public void UpdateGearbox()
    {
        CarLoader carLoader = GameScript.Get().GetIOMouseOverCarLoader2();
        if (carLoader == null || carLoader.GetRoot() == null)
        {
            return;
        }

        GearboxHandle gearboxHandle = carLoader.GetRoot().GetComponentInChildren<GearboxHandle>();
        
        if (gearboxHandle == null)
        {
            return;
        }

        PartScript partScript = gearboxHandle.gameObject.GetComponent<PartScript>();
        if (!partScript.IsTuned() || partScript.IsUnmounted())
        {
            return;
        }

        gearboxHandle.finalDriveRatio = GearsFinalRatio;
        
        // The array size follows the current gear count. For example, 5 gears gives 6 entries:
        // entry 0 comes from Gears and entries 1–5 from the sliders.
        float[] newGearRatios = new float[GearsAmount + 1];

        newGearRatios[0] = Gears[0];

        for (int i = 1; i < GearsAmount + 1; i++)
        {
            newGearRatios[i] = transform.Find("Content/Bg").GetChild(i).GetComponent<Slider>().value;
        }

        gearboxHandle.gearRatio = newGearRatios;
        
        Hide();
        GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
    }
}

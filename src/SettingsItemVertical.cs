/*
 * One row of a settings list, made of a label (child 0) and an option text (child 1) that are
 * recolored together when the row is marked. Clicks, enter presses and left/right changes are
 * forwarded to the owning SettingsDrawer along with the row's category and index. Pointer hover
 * goes through VerticalItemsMove.SelectItem, so mouse and controller share one selection. Menu,
 * VerticalMenu, CategoryName and Index are set from code, and SetListener must run before hover or
 * button clicks work.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Wenzil.Console;

public class SettingsItemVertical : MenuItemVertical, IPointerEnterHandler
{
    [HideInInspector]
    public SettingsDrawer Menu;
    [HideInInspector]
    public VerticalItemsMove VerticalMenu;
    [HideInInspector]
    public string CategoryName;
    [HideInInspector]
    public int Index;

    [HideInInspector]
    public string CurrentSelectedOption = string.Empty;

    public bool Interactable = true;

    /// <summary>
    /// canPlayHoverSound starts false, so a fresh row's first Mark(true) only arms it and the next
    /// Mark(true) plays the sound. Select clears it again after a click.
    /// </summary>
    private bool isSelected, canPlayHoverSound;


    public override void Mark(bool isMarked)
    {
        if (Interactable)
        {
            isSelected = isMarked;
            if (canPlayHoverSound && isMarked)
            {
                SoundManager.Get().PlaySFX("ButtonHover");
            }
            else {
                canPlayHoverSound = true;
            }

            if (isMarked)
            {
                transform.GetChild(0).GetComponent<Text>().color = GlobalData.CMS_ORANGE;
                transform.GetChild(1).GetComponent<Text>().color = GlobalData.CMS_ORANGE;
            }
            else
            {
                transform.GetChild(0).GetComponent<Text>().color = Helper.HexToColor("B4B4B4FF");
                transform.GetChild(1).GetComponent<Text>().color = Helper.HexToColor("B4B4B4FF");
            }
        }
    }

    public override bool CanMark() {
        return Interactable;
    }

    public override void ChangeOption(int moveIndex)
    {
        if (isSelected)
        {
            if (!Menu.CanOpen())
            {
                return;
            }
            // Left/right cycling is ignored for these categories, and only Select acts on them.
            if (CategoryName == "Rebind" ||
                CategoryName == "DLCs" ||
                CategoryName == "Stats" ||
                CategoryName == "Profiles" ||
                CategoryName == "ProfileOptions")
            {
                return;
            }
            Menu.ChangeOption(CategoryName, gameObject, Index, moveIndex);
        }

    }

    public override void Select()
    {
        if (Interactable)
        {
            if (!Menu.CanOpen())
            {
                return;
            }

            // Because && binds tighter than ||, the click sound plays for every category except
            // DLCs and Stats, and also for the Stats row named MM_Back. SelectFor runs in either
            // case.
            if (CategoryName != "DLCs" &&
                CategoryName != "Stats" ||
                CategoryName == "Stats" && gameObject.name == "MM_Back")
            {
                canPlayHoverSound = false;
                SoundManager.Get().PlaySFX("ButtonClick");
            }

            Menu.SelectFor(CategoryName, Index, gameObject);
        }
    }

    public void SetDisabled()
    {
        Interactable = false;
        gameObject.transform.Find("Text").GetComponent<Text>().color = Color.grey;
        gameObject.transform.Find("Option").GetComponent<Text>().color = Color.grey;
    }

    public void SetEnabled()
    {
        Interactable = true;
        transform.GetChild(0).GetComponent<Text>().color = Helper.HexToColor("B4B4B4FF");
        transform.GetChild(1).GetComponent<Text>().color = Helper.HexToColor("B4B4B4FF");
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (Interactable)
        {
            if (!Menu.CanOpen())
            {
                return;
            }
            VerticalMenu.SelectItem(gameObject);
        }
    }

    public void SetListener(VerticalItemsMove listener)
    {
        VerticalMenu = listener;
        // Button clicks take the same Select path as the enter key.
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { Select(); });
    }
}

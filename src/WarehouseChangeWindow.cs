/*
 * Popup that lists eight warehouse slots. Picking one switches the warehouse's selected option and
 * closes the menu. Show and Hide handle the blocker, grid and pie menu the same way as the sorting
 * popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WarehouseChangeWindow : ButtonsWindowMenu
{
    public override void Prepare()
    {
        windowName = "WarehouseChangeWindow";
        base.Prepare();
        currentWindowType = ButtonsWindowType.WarehouseChangeWindow;
        canCancel = true;
        SetWindowTitle("GUI_WarehouseChangeWindowTitle");
        // Labels count from 1 while indexes count from 0, so button 3 reads "Warehouse 3" and
        // selects option 2. The label is passed to localization as its key.
        for (int i = 0; i < 8; i++)
        {
            int j = i + 1;
            CreateWarehouseButton("Warehouse "+j,i);
        }

        // The currently selected option becomes the starting pad selection.
        int index = Warehouse.Get().SelectedOption;
        if (index > ButtonsGroup.childCount)
            index = 0;
        if (ButtonsGroup.GetChild(index) != null)
            SelectItem(ButtonsGroup.GetChild(index).gameObject);

        foreach (Transform t in transform.Find("Content/Buttons"))
        {
            if (t != null && t.gameObject != null)
                items.Add(t.gameObject);
        }
    }

    void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }

    public override void Show()
    {
        UIManager.Get().SetBlocker(transform);
        UIManager.Get().EnableGridInCurrentContext(false);

        OnBeforeShow = () => {
            if (GameScript.Get())
                GameScript.Get().CanOpenPieMenu = false;
            Prepare();
        };

        base.Show();
    }

    public override void Hide()
    {
        OnHideComplete = () =>
        {
            UIManager.Get().EnableGridInCurrentContext(true);
            UIManager.Get().DisableBlocker();
        };
        base.Hide();
    }

    private void CreateWarehouseButton(string name,int index)
    {
        // index is a method parameter, so each button's lambda keeps its own value instead of
        // sharing the loop variable.
        Action action = () =>
        {
            // Switches only when a warehouse exists and the chosen option differs from the current
            // one.
            if (Warehouse.Get() != null && Warehouse.Get().SelectedOption != index)
            {
                Warehouse.Get().SelectOption(index, true);
            }     
            Hide();
        };

        NewHash hash = new NewHash { { "WindowType", "WarehouseChangeWindow" }, { "Type", "RunAction" }, { "Action", action } };
        CreateButton(ButtonsGroup, ButtonPrefab, hash, name, this);
    }
}

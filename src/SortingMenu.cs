/*
 * Popup for choosing how the current UI grid is sorted, with three buttons whose child index
 * equals the sort type. Show sets a blocker, turns the grid off and blocks the pie menu before
 * Prepare rebuilds the buttons. Hide turns the grid back on and removes the blocker once the fade
 * ends, and base.Hide allows the pie menu again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class SortingMenu : ButtonsWindowMenu
{
    public override void Prepare()
    {
        windowName = "SortingMenu";
        base.Prepare();
        currentWindowType = ButtonsWindowType.SortingMenu;
        canCancel = true;
        SetWindowTitle("GUI_SortingMenuTitle");
        // The creation order ties child indexes 0, 1 and 2 to the matching sort types.
        CreateSortButton0();
        CreateSortButton1();
        CreateSortButton2();

        // Preselects the active sort. For example, sort type 2 marks the third button and makes
        // index 2 the starting point for pad navigation. items is still empty here, so only that
        // button is marked.
        int currentActiveSortingIndex = UIManager.Get().GetSortType();
        if (currentActiveSortingIndex > ButtonsGroup.childCount)
            currentActiveSortingIndex = 0;
        if (ButtonsGroup.GetChild(currentActiveSortingIndex)!=null)
            SelectItem(ButtonsGroup.GetChild(currentActiveSortingIndex).gameObject);


        foreach (Transform t in transform.Find("Content/Buttons"))
        {
            if (t != null && t.gameObject != null)
                items.Add(t.gameObject);
        }
    }

    /// <summary>
    /// Stops any fade still targeting this object.
    /// </summary>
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
        // This is set before base.Hide, because that hook is cleared when the fade completes.
        OnHideComplete = () =>
        {
            UIManager.Get().DisableBlocker();
            UIManager.Get().EnableGridInCurrentContext(true);
        };
        base.Hide();      
    }

    private void CreateSortButton0()
    {
        Action action = () =>
        {
            // The grid is rebuilt only when the sort type actually changes; the menu closes either
            // way.
            if (UIManager.Get().GetSortType() != 0)
            {
                UIManager.Get().SetSortType(0);
                UIManager.Get().RebuildGridInCurrentContext();
            }    
            Hide();
        };

        NewHash hash = new NewHash { { "WindowType", "SortingMenu" }, { "Type", "RunAction" }, { "Action", action } };
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "Sorting_ByArr", this);
    }

    private void CreateSortButton1()
    {
        Action action = () =>
        {
            if (UIManager.Get().GetSortType() !=1)
            {
                UIManager.Get().SetSortType(1);
                UIManager.Get().RebuildGridInCurrentContext();
            }     
            Hide();
        };

        NewHash hash = new NewHash { { "WindowType", "SortingMenu" }, { "Type", "RunAction" }, { "Action", action } };
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "Sorting_ByCon", this);
    }

    private void CreateSortButton2()
    {
        Action action = () =>
        {
            if (UIManager.Get().GetSortType() != 2)
            {
                UIManager.Get().SetSortType(2);
                UIManager.Get().RebuildGridInCurrentContext();
            }      
            Hide();
        };

        NewHash hash = new NewHash { { "WindowType", "SortingMenu" }, { "Type", "RunAction" }, { "Action", action } };
        CreateButton(ButtonsGroup, ButtonPrefab, hash, "Sorting_ByNam", this);
    }
}

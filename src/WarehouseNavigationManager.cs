/*
 * Maps console gamepad buttons to warehouse screen actions in UIManager: changing category or
 * panel, toggling the sorting menu, the search keyboard and the warehouse change window, and
 * running a search. Each button is checked in its own if, so several can act in one frame. A
 * blocked check, though, returns from Update and skips the buttons after it for that frame.
 */
using UnityEngine;

public class WarehouseNavigationManager : MonoBehaviour
{
    /// <summary>
    /// Clears the on-screen button hint when warehouse navigation is turned off.
    /// </summary>
    private void OnDisable()
    {
        UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
    }

    private void Update()
    {
        if (!GameSettings.ConsoleMode)
        {
            return;
        }

        // Shoulder buttons and the view button do nothing while an Ask, SortingMenu or
        // WarehouseChangeWindow window is open, or while the search field has focus.
        if (InputManager.Instance.UILeftShoulderDown())
        {
            if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("SortingMenu") ||
                UIManager.Get().IsActive("WarehouseChangeWindow"))
            {
                return;
            }

            if (UIManager.Get().IsWarehouseSearchFieldFocused())
            {
                return;
            }

            UIManager.Get().PrevCategoryInWarehouse();
        }

        if (InputManager.Instance.UIRightShoulderDown())
        {
            if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("SortingMenu") ||
                UIManager.Get().IsActive("WarehouseChangeWindow"))
            {
                return;
            }

            if (UIManager.Get().IsWarehouseSearchFieldFocused())
            {
                return;
            }

            UIManager.Get().NextCategoryInWarehouse();
        }

        if (InputManager.Instance.UIViewButton())
        {
            if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("SortingMenu") ||
                UIManager.Get().IsActive("WarehouseChangeWindow"))
            {
                return;
            }

            if (UIManager.Get().IsWarehouseSearchFieldFocused())
            {
                return;
            }

            UIManager.Get().ChangeWarehousePanel();
        }

        if (InputManager.Instance.UIMenuButton())
        {
            // SortingMenu is left out of the blocking check here so the same button can close it.
            if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("WarehouseChangeWindow"))
            {
                return;
            }

            if (UIManager.Get().IsWarehouseSearchFieldFocused())
            {
                return;
            }

            if (UIManager.Get().IsActive("SortingMenu"))
            {
                UIManager.Get().Hide("SortingMenu");
            }
            else
            {
                UIManager.Get().Show("SortingMenu");
            }
        }

        if (InputManager.Instance.UIButton0())
        {
            if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("SortingMenu") ||
                UIManager.Get().IsActive("WarehouseChangeWindow"))
            {
                return;
            }

            // Button 0 toggles search: a focused field loses focus, otherwise the search keyboard
            // opens.
            if (UIManager.Get().IsWarehouseSearchFieldFocused())
            {
                UIManager.Get().DeactivateWarehouseSearchField();
            }
            else
            {
                UIManager.Get().ShowWarehouseSearchKeyboard();
            }
        }

        if (InputManager.Instance.UIEnterButtonDown())
        {
            // Enter runs a search only while the search field has focus.
            if (!UIManager.Get().IsWarehouseSearchFieldFocused())
            {
                return;
            }

            UIManager.Get().SearchWarehouse();
        }

        if (InputManager.Instance.UIButton1())
        {
            // WarehouseChangeWindow is not a blocker here, so button 1 can close the window it
            // opened.
            if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("SortingMenu"))
            {
                return;
            }

            if (UIManager.Get().IsWarehouseSearchFieldFocused())
            {
                return;
            }

            if (UIManager.Get().IsActive("WarehouseChangeWindow"))
            {
                UIManager.Get().Hide("WarehouseChangeWindow");
            }
            else
            {
                UIManager.Get().Show("WarehouseChangeWindow");
            }
        }
    }
}

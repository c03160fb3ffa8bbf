/*
 * Handles controller input for the inventory screen in console mode. Shoulder buttons switch
 * categories, the menu button toggles SortingMenu, button 0 opens or closes the search keyboard,
 * button 1 opens the sell-per-condition window and Enter runs a search. Enabling and disabling set
 * and clear the input description.
 */
using UnityEngine;

public class MenuInventory : MonoBehaviour
{
	private void OnEnable()
	{
		if (GameSettings.ConsoleMode)
		{
			UIManager.Get().SetIODescription(string.Empty, UIHelper.Inventory);
		}
	}

	private void OnDisable()
	{
		// The bool test skips a null or destroyed UIManager. Outside console mode it always
		// clears; on console only while CaseOpening is active.
		if ((bool)UIManager.Get() && (!GameSettings.ConsoleMode || UIManager.Get().IsActive("CaseOpening")))
		{
			UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
		}
	}

	private void Update()
	{
		if (!GameSettings.ConsoleMode)
		{
			return;
		}
		// Each blocked press returns from Update, so other buttons pressed in the same frame are
		// ignored too.
		if (Singleton<InputManager>.Instance.UILeftShoulderDown())
		{
			if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("SortingMenu") || UIManager.Get().IsInventorySearchFieldFocused())
			{
				return;
			}
			UIManager.Get().PrevCategoryInInventory();
		}
		if (Singleton<InputManager>.Instance.UIRightShoulderDown())
		{
			if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("SortingMenu") || UIManager.Get().IsInventorySearchFieldFocused())
			{
				return;
			}
			UIManager.Get().NextCategoryInInventory();
		}
		if (Singleton<InputManager>.Instance.UIMenuButton())
		{
			// SortingMenu itself doesn't block this button, so it can close the menu it opened.
			if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsInventorySearchFieldFocused())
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
		if (Singleton<InputManager>.Instance.UIButton0())
		{
			if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("SortingMenu"))
			{
				return;
			}
			// Button 0 toggles focus: it leaves a focused search field, and otherwise opens the
			// on-screen keyboard.
			if (UIManager.Get().IsInventorySearchFieldFocused())
			{
				UIManager.Get().DeactivateInventorySearchField();
				return;
			}
			UIManager.Get().ShowInventorySearchKeyboard();
		}
		if (Singleton<InputManager>.Instance.UIButton1())
		{
			if (UIManager.Get().IsActive("Ask") || UIManager.Get().IsActive("SortingMenu") || UIManager.Get().IsInventorySearchFieldFocused())
			{
				return;
			}
			UIManager.Get().ShowSellPerConditionWindow();
		}
		// Enter searches only while the field is focused, and neither Ask nor SortingMenu blocks
		// it.
		if (Singleton<InputManager>.Instance.UIEnterButtonDown() && UIManager.Get().IsInventorySearchFieldFocused())
		{
			UIManager.Get().SearchInventory();
		}
	}
}

/*
 * Maps console pad input to shop navigation each frame. The shoulder buttons switch categories,
 * one button returns to the home page and the menu button hides the shop list, while the search
 * field is opened, closed and submitted from the pad. Nothing runs outside console mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopNavigationManager : MonoBehaviour {
    
    private void Update() {
        if (!GameSettings.ConsoleMode)
            return;

        if (Singleton<InputManager>.Instance.UILeftShoulderDown()) {
            // While MenuBuyOptions is open, this return ends the whole Update, so no later button
            // is handled in that frame.
            if (UIManager.Get().IsActive("MenuBuyOptions"))
                return;

            UIManager.Get().PrevCategoryInShop();
        }

        if (Singleton<InputManager>.Instance.UIRightShoulderDown()) {
            if (UIManager.Get().IsActive("MenuBuyOptions"))
                return;

            UIManager.Get().NextCategoryInShop();
        }

        if (Singleton<InputManager>.Instance.UIButton1()) {
            if (UIManager.Get().IsActive("MenuBuyOptions"))
                return;

            UIManager.Get().BackToHomePage();
        }

        if (Singleton<InputManager>.Instance.UIMenuButton()) {
            UIManager.Get().ShowHideShopList(false);
        }

        if (Singleton<InputManager>.Instance.UIButton0()) {
            if (UIManager.Get().IsActive("MenuBuyOptions"))
                return;

            // The same button toggles: it closes a focused search field, and otherwise it opens
            // the search keyboard.
            if (UIManager.Get().IsShopSearchFieldFocused()) {
                UIManager.Get().DeactivateShopSearchField();
                return;
            }

            UIManager.Get().ShowShopSearchKeyboard();
        }

        if (Singleton<InputManager>.Instance.UIEnterButtonDown()) {
            if (!UIManager.Get().IsShopSearchFieldFocused()) return;

            UIManager.Get().SearchCurrentShop();
            UIManager.Get().DeactivateShopSearchField();
        }
    }
}

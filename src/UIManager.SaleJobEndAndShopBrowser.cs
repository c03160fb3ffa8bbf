/*
 * Drives the car-sale and job-completion flows and the in-game shop browser of the UI manager.
 * SellCar and EndJob are coroutines that switch off raycasting and input, pay the player, delete
 * the car through its CarLoader, move the player back to the garage on foot, save, and then
 * restore control. The shop methods share the fields currentPage, prevPage, LastOpenedShop,
 * currentShopPageGridManager and ShopCurrentCategorySortType. A shop page counts as open only
 * while its GraphicRaycaster is enabled. On console, a UIGridManager per page carries the
 * controller selection, so opening, closing and searching a page also enable, disable or reselect
 * that grid.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.EventSystems;

public partial class UIManager : MonoBehaviour {

    /// <summary>
    /// Shows the expected car value only in the Shed, Junkyard and Auction scenes, and only when
    /// the "expected_price" upgrade is true. In every other case it returns without touching
    /// CarValueContainer, so a container that is already visible stays visible.
    /// </summary>
    public void UpdateCarValue(int carValue) {
        if (this.transform.Find("CarValueContainer") == null) return;
        if (GameScript.Get() == null) return;
        SceneType type = GameScript.Get().CurrentSceneType;
        if (type == SceneType.Shed || type == SceneType.Junkyard || type == SceneType.Auction) {
			bool carValueUpgrade = Singleton<UpgradeSystem>.Instance.GetUpgradeValueBool("expected_price");
			if (!carValueUpgrade) {
				return;
			}
            this.transform.Find("CarValueContainer/Value").GetComponent<Text>().text = Helper.MoneyToString(carValue);
            this.transform.Find("CarValueContainer").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Picks the ribbon badge from the car's file type. Build hides both badges, MOD shows only
    /// MOD, and any other file type shows only DLC. A null transform, an empty car ID or a missing
    /// "Ribbon" child leaves the badges as they are.
    /// </summary>
    public void SetRibbon(Transform t, string carID) {
        if (t == null) return;
        if (string.IsNullOrEmpty(carID)) {
            return;
        }
        CarFileType carFileInfo = Singleton<CarBundleLoader>.Instance.GetCarFileInfo(carID);
        Transform transform = t.Find("Ribbon");
        if (transform == null) {
            return;
        }
        if (carFileInfo == CarFileType.Build) {
            transform.Find("DLC").gameObject.SetActive(false);
            transform.Find("MOD").gameObject.SetActive(false);
        } else if (carFileInfo == CarFileType.MOD) {
            transform.Find("DLC").gameObject.SetActive(false);
            transform.Find("MOD").gameObject.SetActive(true);
        } else {
            transform.Find("DLC").gameObject.SetActive(true);
            transform.Find("MOD").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sells the car for sellPrice. The screen fades in and CarInfo is hidden before the car is
    /// deleted, so the swap to on-foot mode happens while the screen is covered.
    /// </summary>
    public IEnumerator SellCar(CarLoader carLoader, int sellPrice) {
        UnityEngine.Debug.Log("Wylaczenie raycasta");
        GameScript.Get().raycast.enabled = false;
        UnityEngine.Debug.Log("Wylaczenie inputa");
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        // When no ScreenFader exists, both fades are skipped and the steps run without waiting for
        // one.
        if (ScreenFader.Get() != null) {
            ScreenFader.Get().NormalFadeIn();
            while (ScreenFader.Get().IsRunning()) {
                yield return new WaitForEndOfFrame();
            }
        }
        UIManager.Get().Hide("CarInfo");
        // Hide may take several frames, so the loop waits until the panel reports inactive before
        // any money or car state changes.
        while (IsActive("CarInfo")) {
            yield return new WaitForEndOfFrame();
        }
        // Money is added before the car is deleted and before the save, so the saved game holds
        // the new balance and no longer holds the car.
        GlobalData.AddPlayerMoney(sellPrice);
        UnityEngine.Debug.Log("Kasowanie auta");
        carLoader.DeleteCar(true);
        UnityEngine.Debug.Log("Zerowanie carloadera");
        // The loader reference is cleared right after the delete, so nothing later in the frame
        // works with the deleted car.
        GameScript.Get().SetCarLoaderOverNull();
        UnityEngine.Debug.Log("Przejscie w tryb chodzenia po garazu");
        // This uses the variant without a fader because this coroutine already controls the fade
        // in and fade out around the transition.
        GameScript.Get().GarageOnFootWithoutFader();
        UnityEngine.Debug.Log("Zapis gry");
        GameLoader.Get().Save();
        // One frame passes between the save and the fade out.
        yield return new WaitForEndOfFrame();
        if (ScreenFader.Get() != null) {
            ScreenFader.Get().NormalFadeOut();
            while (ScreenFader.Get().IsRunning()) {
                yield return new WaitForEndOfFrame();
            }
        }
        UnityEngine.Debug.Log("Wlaczenie inputa");
        // The raycast disabled at the start is turned back on here together with input.
        GameScript.Get().raycast.enabled = true;
        Singleton<InputManager>.Instance.ChangeInput(true, true, false);
    }

    /// <summary>
    /// Coroutine that closes a repair order. Every check below ends it early with an info window,
    /// before the raycast and input are turned off or any reward is given.
    /// </summary>
    public IEnumerator EndJob(Job job, CarLoader carLoader, int currentOrderIncomeprice, bool currentOrderJobeDone, int currentOrderJobXP) {
        UnityEngine.Debug.Log("Sprawdzanie: czy ma wszystkie czesci mechaniczne");
        // The checks run in a fixed order and only the first failure is reported. For example, a
        // car that is missing a bolted part and also has no oil shows only the missing-part
        // message.
        if (!carLoader.CheckCarPartsBolts()) {
            ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_SamochodNiezlozony"), Localization.Instance.Get("!" + carLoader.GetMissingPartID())));
            yield break; // przerwanie
        }
        UnityEngine.Debug.Log("Sprawdzanie: czy ma wszystkie czesci body");
        if (!carLoader.CheckIfHaveBody()) {
            ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_SamochodNiezlozony"), Localization.Instance.Get(carLoader.CheckCarBodyMissingPartID)));
            yield break; // przerwanie
        }
        UnityEngine.Debug.Log("Sprawdzanie: czy ma olej");
        if (!carLoader.CheckCarHaveOil()) {
            ShowInfoWindow("GUI_SamochodOlejBrak");
            yield break; // przerwanie
        }
        UnityEngine.Debug.Log("Sprawdzanie: czy zamonotwal czesci w gorszej kondycji");
        if (carLoader.CheckScam(job)) {
            ShowInfoWindow("GUI_SamochodGorszyStan");
            yield break; // przerwanie
        }
        if (!carLoader.FrontWheelsHaveThisSameSize()) {
            Get().ShowInfoWindow("GUI_FrontWheelsDiffSize");
            yield break; // przerwanie
        }
        if (!carLoader.RearWheelsHaveThisSameSize()) {
            Get().ShowInfoWindow("GUI_RearWheelsDiffSize");
            yield break; // przerwanie
        }
        // From here on the order is committed. Statistics, money, job removal, car deletion and
        // the save all run in one pass with no further exit.
        UnityEngine.Debug.Log("Wylaczenie raycasta");
        GameScript.Get().raycast.enabled = false;
        UnityEngine.Debug.Log("Wylaczenie inputa");
        Singleton<InputManager>.Instance.ChangeInput(false, false, false);
        Get().Hide("CarInfo");
        // The done flag picks the statistic. A finished job counts as a perfect repair and can
        // also count the exp and money bonuses, while an unfinished one counts only
        // CancelJobSpawnNextOrAccept.
        if (currentOrderJobeDone) {
            AchievementSystem.Get().IncrementStat(AchievementSystem.AchievementEventType.ItmePerfectRepair, 1);
        }
        if (currentOrderJobeDone && job.BonusToExp) {
            AchievementSystem.Get().IncrementStat(AchievementSystem.AchievementEventType.BonusToExp, 1);
        }
        if (currentOrderJobeDone && job.BonusToMoney) {
            AchievementSystem.Get().IncrementStat(AchievementSystem.AchievementEventType.BonusToMoney, 1);
        }
        if (!currentOrderJobeDone) {
            AchievementSystem.Get().IncrementStat(AchievementSystem.AchievementEventType.CancelJobSpawnNextOrAccept, 1);
        }
        // Only a finished job on this one car file counts toward this statistic.
        if (currentOrderJobeDone && job.carFile == "car_bolthellcat") {
            AchievementSystem.Get().IncrementStat(AchievementSystem.AchievementEventType.ItemHellcat, 1);
        }
        if (currentOrderJobeDone) {
            Inventory.Get().TryAddSpecialCase(false);
        }
        if (currentOrderJobeDone) {
			// The year is read from the car's "1_other" properties, with 2000 as the fallback. A
			// car from 1985 counts toward ItemOldo. A car with no year falls back to 2000 and does
			// not count.
			if (Singleton<CarBundleLoader>.Instance.GetCarPropertyInt(job.carFile, job.configVersion, "year", "1_other", 2000) <= 1990) {
				AchievementSystem.Get().IncrementStat(AchievementSystem.AchievementEventType.ItemOldo, 1);
			}
        }
        // The income is paid whether or not the job was done, while experience is paid only for a
        // finished job.
        GlobalData.AddPlayerMoney(currentOrderIncomeprice);
        if (currentOrderJobeDone) {
            GlobalData.AddPlayerExp(currentOrderJobXP);
        }
        // The job is removed by its id on every completed or abandoned order. Mission jobs also
        // raise the mission counter and mark the current mission as done.
        OrderGenerator.Get().CancelJob(job.id);
        if (job.IsMission) {
            UnityEngine.Debug.Log("Finish mission");
            GlobalData.MissionsFinished++;
            GlobalData.CurrentMissionDone = true;
        }
        UnityEngine.Debug.Log("Kasowanie auta");
        carLoader.DeleteCar(true);
        UnityEngine.Debug.Log("Zerowanie carloadera");
        GameScript.Get().SetCarLoaderOverNull();
        UnityEngine.Debug.Log("Przejscie w tryb chodzenia po garazu");
        // GarageOnFoot is started as its own coroutine and is not awaited, so the save and the
        // raycast re-enable run right after it starts.
        StartCoroutine(GameScript.Get().GarageOnFoot());
        UnityEngine.Debug.Log("Zapis gry");
        GameLoader.Get().Save();
        UnityEngine.Debug.Log("Wlaczenie raycasta");
        GameScript.Get().raycast.enabled = true;
        UnityEngine.Debug.Log("Wlaczenie sterowania");
        // Input comes back one frame after the raycast, not in the same frame.
        yield return new WaitForEndOfFrame();
        Singleton<InputManager>.Instance.ChangeInput(true, true, false);
    }

    /// <summary>
    /// Does nothing while no shop page is open, that is, when currentPage is empty.
    /// </summary>
    public void EnableShopPageGridManager(bool enable) {
        if (string.IsNullOrEmpty(currentPage)) {
            return;
        }
        if (currentShopPageGridManager != null && currentShopPageGridManager != null) {
            currentShopPageGridManager.SetEnabled(enable);
        }
    }

    /// <summary>
    /// Restores the highlight for the page's stored category and syncs ShopCurrentCategorySortType
    /// with it, without touching the previous highlight.
    /// </summary>
    public void ResetShopCategorySortType() {
        Transform transform = Shop.parent.Find(currentPage + "/SortButtons");
        if (transform == null) {
            return;
        }
        int childCount = transform.childCount - 1; // transform.childCount - 1 (- 1 third component)
        // if 1 category sorting disabled
        if (childCount == 0) {
            return;
        }
        // The last child of SortButtons is not a category button. With four children, categories 0
        // to 2 exist, and with one child the method returns early.
        GameShop gs = Shop.parent.GetComponent<GameShop>();
        if (gs == null) {
            return;
        }
        ShopID shopID = Helper.GetShopIDFromName(currentPage);
        // GameShop keeps the selected category per shop, keyed by the ShopID derived from the page
        // name.
        int currentCategory = gs.GetCategoryInShop((int)shopID);
        // set to cms orange current category button
        if (transform.GetChild(currentCategory) != null) {
            transform.GetChild(currentCategory).GetComponent<Image>().color = GlobalData.CMS_ORANGE;
        }

        ShopCurrentCategorySortType = currentCategory;
    }

    /// <summary>
    /// Moves the highlight from the stored category to the new one, then stores the new category in
    /// GameShop. The category index is not range-checked here.
    /// </summary>
    public void SetCategoryForCurrentShop(int category) {
        Transform transform = Shop.parent.Find(currentPage + "/SortButtons");
        if (transform == null) {
            return;
        }
        int childCount = transform.childCount - 1; // transform.childCount - 1 (- 1 third component)
        // if 1 category sorting disabled
        if (childCount == 0) {
            return;
        }
        GameShop gs = Shop.parent.GetComponent<GameShop>();
        if (gs == null) {
            return;
        }
        ShopID shopID = Helper.GetShopIDFromName(currentPage);
        int currentCategory = gs.GetCategoryInShop((int)shopID);
        // set to white current category button
        if (transform.GetChild(currentCategory) != null) {
            transform.GetChild(currentCategory).GetComponent<Image>().color = Color.white;
        }

        // The field is set before the new button is painted and is the value passed to GameShop.
        ShopCurrentCategorySortType = category;
        // set to cms orange new current category button
        if (transform.GetChild(category) != null) {
            transform.GetChild(category).GetComponent<Image>().color = GlobalData.CMS_ORANGE;
        }
        gs.SetShopCategory((int)Helper.GetShopIDFromName(currentPage), ShopCurrentCategorySortType);
    }

    /// <summary>
    /// Console only. The page grid is deselected and disabled before the text field is activated,
    /// so controller input goes to the field and not to the grid.
    /// </summary>
    public void ShowShopSearchKeyboard() {
        if (!GameSettings.ConsoleMode)
            return;
        SetIODescription(string.Empty, UIHelper.ShopPageSearch);
        if (currentShopPageGridManager != null) {
            currentShopPageGridManager.DeselectCurrent();
            currentShopPageGridManager.SetEnabled(false);
        }
        if (string.IsNullOrEmpty(currentPage)) {
            return;
        }
        Shop.parent.Find(currentPage + "/InputField").GetComponent<InputField>().ActivateInputField();
    }

    /// <summary>
    /// Ends text entry, rebuilds the grid index over the page's scroll content, tells the grid to
    /// ignore its next submit, and then re-enables it.
    /// </summary>
    public void DeactivateShopSearchField() {
        Shop.parent.Find(currentPage + "/InputField").GetComponent<InputField>().DeactivateInputField();
        SetIODescription(string.Empty, UIHelper.ShopPage); 
        if (currentShopPageGridManager != null) {
            currentShopPageGridManager.ReIndex(true, "Scroll View/Viewport/Content", 6, 0,true);
            currentShopPageGridManager.IgnoreNextSubmit();
            currentShopPageGridManager.SetEnabled(true);
        }
    }

    /// <summary>
    /// Returns false when no page is open. Otherwise it reports the focus state of the page's
    /// InputField.
    /// </summary>
    public bool IsShopSearchFieldFocused() {
        if (string.IsNullOrEmpty(currentPage)) {
            return false;
        }
        return Shop.parent.Find(currentPage + "/InputField").GetComponent<InputField>().isFocused;
    }

    /// <summary>
    /// Steps to the next category and wraps around. With three category buttons, 2 moves to 0. At
    /// least two buttons are required, unlike SetCategoryForCurrentShop.
    /// </summary>
    public void NextCategoryInShop() {
        if (string.IsNullOrEmpty(currentPage)) {
            return;
        }
        UnityEngine.Debug.Log("Next Category In Shop");
        Transform transform = Shop.parent.Find(currentPage + "/SortButtons");
        if (transform == null) {
            return;
        }
        int childCount = transform.childCount - 1; // transform.childCount - 1 (- 1 third component)
        // if 1 category sorting disabled
        if (childCount == 0 || childCount == 1) {
            return;
        }
        GameShop gs = Shop.parent.GetComponent<GameShop>();
        if (gs != null) {
            // The stored category from GameShop wins over the field, so the step starts from the
            // category that shop last saved.
            ShopCurrentCategorySortType = gs.GetCategoryInShop((int)Helper.GetShopIDFromName(currentPage));
        }
        transform.GetChild(ShopCurrentCategorySortType).GetComponent<Image>().color = Color.white;
        // Increment with wrap. A value of -1 becomes 0, and a value past the last index becomes 0.
        ShopCurrentCategorySortType++;
        if (ShopCurrentCategorySortType < 0) {
            ShopCurrentCategorySortType = childCount - 1;
        }
        if (ShopCurrentCategorySortType > childCount - 1) {
            ShopCurrentCategorySortType = 0;
        }
        // The simulated click applies the filter as a mouse click on the button would. The grid is
        // then re-indexed because the listed items have changed.
        transform.GetChild(ShopCurrentCategorySortType).GetComponent<SortButton>().SimulateClick();
        transform.GetChild(ShopCurrentCategorySortType).GetComponent<Image>().color = GlobalData.CMS_ORANGE;
        if (currentShopPageGridManager != null) {
            currentShopPageGridManager.ReIndex(true, "Scroll View/Viewport/Content", 6, 0, true);
            currentShopPageGridManager.SetEnabled(true);
        }
        if (gs != null) {
            gs.SetShopCategory((int)Helper.GetShopIDFromName(currentPage), ShopCurrentCategorySortType);
        }
    }

    /// <summary>
    /// Steps to the previous category and wraps around. With three category buttons, 0 moves to 2.
    /// </summary>
    public void PrevCategoryInShop() {
        if (string.IsNullOrEmpty(currentPage)) {
            return;
        }
        UnityEngine.Debug.Log("Pre Category In Shop");
        Transform transform = Shop.parent.Find(currentPage + "/SortButtons");
        if (transform == null) {
            return;
        }
        int childCount = transform.childCount - 1; // transform.childCount - 1 (- 1 third component)
        // if 1 category sorting disabled
        if (childCount == 0 || childCount == 1) {
            return;
        }
        GameShop gs = Shop.parent.GetComponent<GameShop>();
        if (gs != null) {
            ShopCurrentCategorySortType = gs.GetCategoryInShop((int)Helper.GetShopIDFromName(currentPage));
        }
        transform.GetChild(ShopCurrentCategorySortType).GetComponent<Image>().color = Color.white;
        // A value of 0 becomes -1 and then childCount - 1. For example, with SortButtons holding
        // four children, childCount is 3 and the result is 2.
        ShopCurrentCategorySortType--;
        if (ShopCurrentCategorySortType < 0) {
            ShopCurrentCategorySortType = childCount - 1;
        }
        if (ShopCurrentCategorySortType > childCount - 1) {
            ShopCurrentCategorySortType = 0;
        }
        transform.GetChild(ShopCurrentCategorySortType).GetComponent<SortButton>().SimulateClick();
        transform.GetChild(ShopCurrentCategorySortType).GetComponent<Image>().color = GlobalData.CMS_ORANGE;
        if (currentShopPageGridManager != null) {
            currentShopPageGridManager.ReIndex(true, "Scroll View/Viewport/Content", 6, 0, true);
            currentShopPageGridManager.SetEnabled(true);
        }
        if (gs != null) {
            gs.SetShopCategory((int)Helper.GetShopIDFromName(currentPage), ShopCurrentCategorySortType);
        }
    }

    /// <summary>
    /// Resets the page to category 0 and then searches the page's content with the field's text.
    /// </summary>
    public void SearchCurrentShop() {
        if (string.IsNullOrEmpty(currentPage)) {
            return;
        }
        Transform transform = Shop.parent.Find(currentPage + "/InputField");
        if (transform == null) {
            return;
        }
        InputField inputField = transform.GetComponent<InputField>();
        if (inputField == null) {
            return;
        }
        SetCategoryForCurrentShop(0);
        SearchShop(inputField.text, currentPage + "/Scroll View/Viewport/Content");
    }

    /// <summary>
    /// Makes a page visible by raising its CanvasGroup and renderer alpha, enabling interaction and
    /// its raycaster, and enabling every Text under it. The GameObject itself stays active, so the
    /// page is never switched on or off as a whole.
    /// </summary>
    public void OpenShop(string shopName) {
        UnityEngine.Debug.Log("Open " + shopName);
        currentPage = shopName;
        Transform transform = Shop.parent.Find(shopName);
        if (GameSettings.ConsoleMode) {
            // On console, the page's grid takes controller focus at its last-used item, and the
            // category highlight is restored from GameShop.
            currentShopPageGridManager = transform.GetComponent<UIGridManager>();
            if (currentShopPageGridManager != null) {
                currentShopPageGridManager.SelectLastUsed();
                currentShopPageGridManager.SetEnabled(true);
            }
            ResetShopCategorySortType();
        }
        transform.GetComponent<CanvasRenderer>().SetAlpha(1f);
        transform.GetComponent<CanvasGroup>().alpha = 1f;
        transform.GetComponent<CanvasGroup>().interactable = true;
        transform.GetComponent<CanvasGroup>().blocksRaycasts = true;
        transform.GetComponent<GraphicRaycaster>().enabled = true;
        Text[] texts = transform.GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; ++i) {
            texts[i].enabled = true;
        }
        // The home page controls are hidden while a page is open. OpenPrevPage relies on their
        // active state to tell whether a page is open.
        Shop.Find("HomePage/Buttons").gameObject.SetActive(false);
        Shop.Find("HomePage/Banner").gameObject.SetActive(false);
        Shop.Find("HomePage/RightAlpha").gameObject.SetActive(false);
        Shop.Find("HomePage/LeftAlpha").gameObject.SetActive(false);
        if (GameSettings.ConsoleMode)
            SetIODescription(string.Empty, UIHelper.ShopPage);
    }

    /// <summary>
    /// Reverses OpenShop. The name "Shop" is ignored, so BackToHomePage, which closes every child
    /// with an enabled raycaster, leaves that one alone.
    /// </summary>
    public void CloseShop(string shopName) {
        if (shopName == "Shop") {
            return;
        }
        UnityEngine.Debug.Log("Close " + shopName);
        currentPage = string.Empty;
        // The closed page is remembered so OpenPrevPage can reopen it.
        prevPage = shopName;
        Transform transform = Shop.parent.Find(shopName);
        if (GameSettings.ConsoleMode) {
            if (currentShopPageGridManager != null) {
                currentShopPageGridManager.DeselectCurrent();
                currentShopPageGridManager.SetEnabled(false);
            }
            currentShopPageGridManager = null;
        }
        transform.GetComponent<CanvasGroup>().alpha = 0f;
        transform.GetComponent<CanvasGroup>().interactable = false;
        transform.GetComponent<CanvasGroup>().blocksRaycasts = false;
        transform.GetComponent<CanvasRenderer>().SetAlpha(0f);
        transform.GetComponent<GraphicRaycaster>().enabled = false;
        Text[] texts = transform.GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; ++i) {
            texts[i].enabled = false;
        }
        Shop.Find("HomePage/Buttons").gameObject.SetActive(true);
        Shop.Find("HomePage/Banner").gameObject.SetActive(true);
        Shop.Find("HomePage/RightAlpha").gameObject.SetActive(true);
        Shop.Find("HomePage/LeftAlpha").gameObject.SetActive(true);
        // Passing null resets the address bar to its default text.
        ChangeBrowserAdress(null);
        if (GameSettings.ConsoleMode)
            SetIODescription(string.Empty, UIHelper.Shop);
    }

    /// <summary>
    /// Reopens the last closed page only when the home page is showing and a previous page exists.
    /// </summary>
    public void OpenPrevPage() {
        if (!Shop.Find("HomePage/Buttons").gameObject.activeSelf || string.IsNullOrEmpty(prevPage)) {
            return;
        }
        OpenShop(prevPage);
    }

    /// <summary>
    /// Cancels the buy dialog and closes every page whose raycaster is enabled. On console, the
    /// home buttons grid is deselected first and reselected after the pages close.
    /// </summary>
    public void BackToHomePage() {
        Transform transform = Shop.Find("HomePage/Buttons");
        UIGridManager gridMgr = null;
        if (GameSettings.ConsoleMode) {
            if (transform != null)
                gridMgr = transform.GetComponent<UIGridManager>();
            if (gridMgr != null)
                gridMgr.DeselectCurrent();
        }
        this.transform.Find("MenuBuyOptions").GetComponent<AskWindowBehaviour>().ButtonCancel();
        foreach (Transform t in Shop.parent) {
            GraphicRaycaster ST = t.gameObject.GetComponent<GraphicRaycaster>();
            if (ST && t.gameObject.GetComponent<GraphicRaycaster>().enabled) {
                CloseShop(t.name);
            }
        }
        // LastOpenedShop is cleared, so the next OpenLastShop stays on the home page.
        LastOpenedShop = string.Empty;
        if (GameSettings.ConsoleMode && gridMgr != null) {
            gridMgr.SelectLastUsed();
            gridMgr.SetEnabled(true);
        }
    }

    /// <summary>
    /// Reopens LastOpenedShop if one is set. Without one, on console it focuses the home buttons
    /// grid and hides the 3D cursor, and on other platforms it only returns.
    /// </summary>
    void OpenLastShop() {
        if (GameSettings.ConsoleMode && string.IsNullOrEmpty(LastOpenedShop)) {
            Transform transform = Shop.Find("HomePage/Buttons");
            UIGridManager gridMgr = null;
            if (transform != null)
                gridMgr = transform.GetComponent<UIGridManager>();
            if (gridMgr != null) {
                gridMgr.SelectLastUsed();
                gridMgr.SetEnabled(true);
            }
            Cursor3D.Get().ShowCursor(false);
            Cursor3D.Get().SetCursorIsEnable(false);
            if (GameSettings.ConsoleMode)
                SetIODescription(string.Empty, UIHelper.Shop);
            return;
        }
        if (string.IsNullOrEmpty(LastOpenedShop)) {
            if (GameSettings.ConsoleMode)
                SetIODescription(string.Empty, UIHelper.Shop);
            return;
        }
        if (GameSettings.ConsoleMode)
            SetIODescription(string.Empty, UIHelper.ShopPage);
        OpenShop(LastOpenedShop);
    }

    /// <summary>
    /// Stores the first open page, judged by its enabled raycaster, other than "Shop". If no page
    /// is open, LastOpenedShop keeps its previous value.
    /// </summary>
    void SaveLastShop() {
        foreach (Transform t in Shop.parent) {
            GraphicRaycaster ST = t.gameObject.GetComponent<GraphicRaycaster>();
            if (ST && t.gameObject.GetComponent<GraphicRaycaster>().enabled && t.gameObject.name != "Shop") {
                LastOpenedShop = t.name;
                return;
            }
        }
    }

    /// <summary>
    /// An empty or null address is replaced by the default address before it is shown.
    /// </summary>
    public void ChangeBrowserAdress(string newAdress) {
        if (string.IsNullOrEmpty(newAdress)) {
            newAdress = "https://www.noodel.com/webhp?sourceid=copper-instant&ion=1&espv=2&ie=UTF-8#q=noodel&*";
        }
        Shop.Find("HomePage/PageAdress").GetComponent<Text>().text = newAdress;
    }

    public void AddSuffixToBrowserAdress(bool addSuffix) {
        //Function that add or remove suffix to URL adress in shop browser used while payment processing in shop
        if (addSuffix) {
            // Calling this twice with true appends the suffix twice.
            Shop.Find("HomePage/PageAdress").GetComponent<Text>().text = Shop.Find("HomePage/PageAdress").GetComponent<Text>().text + "/shop/checkout/buy/461&app=shop&cr=true";
        } else {
            // Removal strips every occurrence of the suffix. If the suffix is absent, the text
            // stays unchanged.
            string URLAdress = Shop.Find("HomePage/PageAdress").GetComponent<Text>().text.Replace("/shop/checkout/buy/461&app=shop&cr=true", string.Empty);
            Shop.Find("HomePage/PageAdress").GetComponent<Text>().text = URLAdress;
        }
    }

    /// <summary>
    /// On Expert difficulty the text is left as it is. A non-empty description is treated as a
    /// localization key.
    /// </summary>
    public void SetBonusTextDescription(string description) {
        if (BonusTextDescription == null) {
            return;
        }
        if (Singleton<DifficultyManager>.Instance.GetDifficultyLevel() == DifficultyLevel.Expert) {
            return;
        }
        BonusTextDescription.text = (string.IsNullOrEmpty(description) ? description : Localization.Instance.Get(description));
    }

    /// <summary>
    /// Looks up the EventSystem under this manager's transform on each call.
    /// </summary>
    public EventSystem GetEventSystem() {
        return this.transform.Find("EventSystem").gameObject.GetComponent<EventSystem>();
    }

    /// <summary>
    /// The inventory sits under a sibling canvas of this manager, not under this manager itself.
    /// </summary>
    public Transform GetInventory() {
        return this.transform.parent.Find("CanvasInventory/Inventory");
    }

    /// <summary>
    /// Puts Blocker directly before t among its siblings and shows it, so it draws behind t and
    /// over the earlier siblings. For example, a target at index 5 gets Blocker at index 4, and the
    /// target keeps the slot right after Blocker.
    /// </summary>
    public void SetBlocker(Transform t) {
        int num = t.GetSiblingIndex() - 1;
        t = this.transform.Find("Blocker");
        t.SetSiblingIndex(num);
        t.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same as the Transform overload, but the target is found by a path under this manager, and an
    /// unknown path does nothing.
    /// </summary>
    public void SetBlocker(string path) {
        Transform transform = this.transform.Find(path);
        if (transform == null) {
            return;
        }
        UnityEngine.Debug.Log("SetBlocker " + transform.name);
        int num = transform.GetSiblingIndex() - 1;
        transform = this.transform.Find("Blocker");
        transform.SetSiblingIndex(num);
        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides Blocker and leaves its sibling index where the last SetBlocker put it.
    /// </summary>
    public void DisableBlocker() {
        this.transform.Find("Blocker").gameObject.SetActive(false);
    }

    /// <summary>
    /// Passes the item on to the CaseOpening component under this manager.
    /// </summary>
    public void SetItemOnCaseOpening(NewInventoryItem item) {
        this.transform.Find("CaseOpening").GetComponent<CaseOpening>().SetItem(item);
    }
}

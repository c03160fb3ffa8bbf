/*
 * Summarizes the items taken into a temporary inventory before returning to the garage. Prepare
 * rebuilds the part list from TempInventory, prices each item with a scene-dependent modifier,
 * totals the prices and binds the buy and quit buttons to hashes carrying that total. Show
 * rebuilds the list, fades it in and switches to UI mode, and input is enabled only once the fade
 * completes. Each row's mark button removes that item from both inventories and recomputes the
 * total from the displayed text. In console mode, pad buttons buy, quit or remove the row at
 * childIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TakenItemsSummary : MonoBehaviour {

    private bool isEnabled = false;
    /// <summary>
    /// The row that the console remove button acts on; it is reset to 0 on enable and updated by
    /// RemoveFromList or SetSelectedItemIndex.
    /// </summary>
    private int childIndex;
    
   public System.Action<UIWindows, bool> OnActiveStateChanged;

	public void Show() {
        Prepare();
        UIManager.Get().SetBlocker(transform);

        LeanTween.cancel(gameObject);
        // Interactable, raycast blocking, isEnabled and the state-change callback are set only
        // after the 0.2 second fade-in completes.
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.2f).setOnComplete( x => {
            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            isEnabled = true;

            OnActiveStateChanged(UIWindows.TakenItemsSummary, true);

            enabled = true;
        });
        GameMode.Get().SetCurrentMode(gameMode.UI);

        if(GameSettings.ConsoleMode) {
            UIManager.Get().SetIODescription(string.Empty, UIHelper.TakenItemsSummary);
        }
    }

    /// <summary>
    /// Unlike Show, input is switched off at once, before the fade-out starts, and the game mode
    /// returns to the previous one.
    /// </summary>
    public void Hide() {
        LeanTween.cancel(gameObject);
        isEnabled = false;

        OnActiveStateChanged(UIWindows.TakenItemsSummary, false);

        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f,0.2f);

        enabled = false;

        if (GameSettings.ConsoleMode) {
            GetComponent<UIListManager>().enabled = false;
            GetComponent<UIListManager>().SetEnabled(false);
        }

        GameMode.Get().SetCurrentMode(GameMode.Get().GetPreviousMode());
        UIManager.Get().SetIODescription(string.Empty, UIHelper.None);
    }

    public bool IsActive() {
        return isEnabled;
    }

	public void ConnectToRemove(NewInventoryItem item, GameObject obj, float mod) {
		obj.transform.Find("ImageMark").GetComponent<Button>().onClick.AddListener(
			() => {
				RemoveFromList(item, obj, mod);
			});
	}

	public void RemoveFromList(NewInventoryItem item, GameObject obj, float mod) {
        Singleton<TempInventory>.Instance.RemoveItem(item);
		Inventory.Get().Delete(item);

		// calculate price
		string currentPriceText = transform.Find("FinishRow/ValuePriceFinal").GetComponent<Text>().text;
		// Drops the last two characters, matching the " $" suffix this method writes: "150 $"
		// becomes "150". Convert.ToInt32 throws if what remains is not an integer.
		currentPriceText = currentPriceText.Remove(currentPriceText.Length - 2);
		int currentPrice = System.Convert.ToInt32(currentPriceText);
		int itemPrice = Singleton<TempInventory>.Instance.GetItemPrice(item, mod);
		// Example: a total of 150 and an item price of 40 gives 110; the item price is recomputed
		// with the same mod the row was priced with.
		int priceNew = currentPrice - itemPrice;

        // Once the temporary inventory is empty, the total is forced to 0, whatever the
        // subtraction gave.
        if (Singleton<TempInventory>.Instance.GetItemsCount() <= 0) {
            priceNew = 0;
        }

        UIManager.Get().DeleteItem(item.UId, "ItemsExchange/ContentInventory/ScrollRect/Content");

        transform.Find("FinishRow/ValuePrice").GetComponent<Text>().text = priceNew.ToString() + " $";
        transform.Find("FinishRow/ValuePriceFinal").GetComponent<Text>().text = GetDiscountPrice(priceNew).ToString() + " $";

        // The buttons are rebound so that buying or quitting uses the updated total.
        NewHash buyhash = new NewHash("WindowType", "TakenItemsSummary", "Type", "BuyItemsAndBackToGarage", "Buy", true, "RealPrice", priceNew);
        NewHash quitHash = new NewHash("WindowType", "TakenItemsSummary", "Type", "BuyItemsAndBackToGarage", "Buy", false, "RealPrice", priceNew);
        transform.Find("FinishRow/BuyButton").GetComponent<ButtonAction>().Set(buyhash);
        transform.Find("FinishRow/QuitButton").GetComponent<ButtonAction>().Set(quitHash);

        if (GameSettings.ConsoleMode) {
            // The index returned by RemoveElement becomes childIndex, the row the console remove
            // button targets next.
            childIndex = GetComponent<UIListManager>().RemoveElement(obj.transform.GetSiblingIndex());
        }

        // Unparenting before Destroy takes the row out of the list at once, since Destroy only
        // takes effect at the end of the frame.
        obj.transform.SetParent(null);
        Destroy(obj);
    }

    public void Prepare() {
        Transform partsList = transform.Find("MainWindow/PartsList/Content/ScrollRect/Content");
        GameObject partPrefab = Resources.Load<GameObject>("UI/PartBarJunkBarn");

        // Rows from a previous Prepare are destroyed before the list is rebuilt.
        foreach (Transform child in partsList) {
            GameObject.Destroy(child.gameObject);
        }

        List<NewInventoryItem> itemsList = Singleton<TempInventory>.Instance.GetListOfItems();
        int fullPriceOfTakenItems = 0;

        List<UIElement> itemElements = new List<UIElement>();

        foreach (NewInventoryItem item in itemsList) {
            GameObject obj = Instantiate(partPrefab, partsList) as GameObject;

            obj.transform.Find("PartName").GetComponent<Text>().text = GameInventory.Get().GetItemLocalizeName(item.ID);

            // Prices use half value by default and 0.47 in the junkyard.
            float priceMod = 0.5f;
            if (GameScript.Get()) {
                if (GameScript.Get().CurrentSceneType == SceneType.Shed) {
                    priceMod = 0.5f;
                }
                else if (GameScript.Get().CurrentSceneType == SceneType.Junkyard) {
                    priceMod = 0.47f;
                }
            }

            int price = Singleton<TempInventory>.Instance.GetItemPrice(item, priceMod);

            // Every item costs at least 1: a computed price below 1, such as 0, is shown and added
            // to the total as 1.
            if (price < 1f) {
                price = 1;
            }

            fullPriceOfTakenItems += price;

            obj.transform.Find("Price").GetComponent<Text>().text = Helper.MoneyToString(price);
			obj.transform.Find("ConditionBar/ValueConditionPercentage").GetComponent<Text>().text = Helper.ConditionToString(item.Condition);
			obj.transform.Find("ConditionBar/ImageCondition").GetComponent<Image>().fillAmount = item.Condition;
			obj.transform.Find("ConditionBar/ImageCondition").GetComponent<Image>().color = Helper.ConditionToColor(item.Condition);

            if (GameSettings.ConsoleMode) {
                itemElements.Add(obj.GetComponent<PartBarJunkBarn>());
            }

            ConnectToRemove(item, obj, priceMod);
        }

        if (GameSettings.ConsoleMode) {
            GetComponent<UIListManager>().SetElements(itemElements);
            GetComponent<UIListManager>().enabled = true;
            GetComponent<UIListManager>().SetEnabled(true);
        }

        transform.Find("FinishRow/ValuePrice").GetComponent<Text>().text = Helper.MoneyToString(fullPriceOfTakenItems);

		float discountMulti = 0f;

		float discountPrice = GetDiscountPrice(fullPriceOfTakenItems);

        transform.Find("FinishRow/ValueDiscount").GetComponent<Text>().text = discountMulti + "%";
        transform.Find("FinishRow/ValuePriceFinal").GetComponent<Text>().text = Helper.MoneyToString(discountPrice);

        NewHash buyhash = new NewHash("WindowType", "TakenItemsSummary", "Type", "BuyItemsAndBackToGarage", "Buy", true, "RealPrice", discountPrice);
        NewHash quitHash = new NewHash("WindowType", "TakenItemsSummary", "Type", "BuyItemsAndBackToGarage", "Buy", false, "RealPrice", discountPrice);
        transform.Find("FinishRow/BuyButton").GetComponent<ButtonAction>().Set(buyhash);
        transform.Find("FinishRow/QuitButton").GetComponent<ButtonAction>().Set(quitHash);
	}

    /// <summary>
    /// Goes through int casts, so fractions are dropped: 99.9 becomes 99.
    /// </summary>
    private float GetDiscountPrice(float price) {
        float discount = 0f;
        int discountMulti = (int)(price * discount / 100f);
        int discountPrice = (int)(price - discountMulti);

        return discountPrice;
    }

    public void SetSelectedItemIndex(int index) {
        childIndex = index;
    }

    private void Update() {
        if (!GameSettings.ConsoleMode)
            return;
        
        // The else-if chain handles only one pad action per frame, and buy takes precedence.
        if (Singleton<InputManager>.Instance.UISubmitButtonDown()) {
            transform.Find("FinishRow/BuyButton").GetComponent<ButtonAction>().SimulateClick();
        } else if (Singleton<InputManager>.Instance.UIButton1()) {
            transform.Find("FinishRow/QuitButton").GetComponent<ButtonAction>().SimulateClick();
        } else if (Singleton<InputManager>.Instance.UIButton0()) {
            Transform partContent = transform.Find("MainWindow/PartsList/Content/ScrollRect/Content");
            // Guards against a stale index, such as after the last row was removed.
            if (childIndex >= partContent.childCount) {
                return;
            }

            partContent.GetChild(childIndex).Find("ImageMark").GetComponent<ButtonAction>().SimulateClick();
        }
    }

    /// <summary>
    /// Console navigation starts at the first row each time the window is enabled.
    /// </summary>
    private void OnEnable() {
        if (!GameSettings.ConsoleMode)
            return;

        childIndex = 0;
    }
}

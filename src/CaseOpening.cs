/*
 * Runs a case opening that rolls three random inventory items, each with a quality level, and
 * shows them in slots CaseItem1 to CaseItem3. Show hides the inventory, blocks the pie menu and
 * the rest of the UI, and calls Prepare, which fills the slots and starts the "Show" animation.
 * Close adds the three rolled items to the Inventory once and asks UIManager to hide the window.
 * Hide fades the window out and deactivates it. canAddItems is shared by Prepare, Close and
 * Update, so the items can be claimed only once per opening.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class CaseOpening : MonoBehaviour
{

	public Action<UIWindows, bool> OnActiveStateChanged;
	private bool isEnabled;
	/// <summary>
	/// True from the end of Prepare until the first Close. It keeps the rolled items from being
	/// added twice.
	/// </summary>
	private bool canAddItems;
	private NewInventoryItem[] items = new NewInventoryItem[3];

	public void Show()
	{
		isEnabled = true;
		OnActiveStateChanged(UIWindows.CaseOpening, true);
		UIManager.Get().Hide("Inventory");
		if(GameScript.Get())
			GameScript.Get().CanOpenPieMenu = false;
		UIManager.Get().SetBlocker(transform);
		gameObject.SetActive(true);
		Prepare();
	}

	public void Hide()
	{
		LeanTween.cancel(gameObject);
		isEnabled = false;
		OnActiveStateChanged(UIWindows.CaseOpening, false);
		GetComponent<CanvasGroup>().interactable = false;
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		UIManager.Get().DisableBlocker();
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.2f).setOnComplete((x) =>
		{
			GetComponent<CanvasGroup>().interactable = false;
			GetComponent<CanvasGroup>().blocksRaycasts = false;
			GetComponent<Animator>().SetTrigger("Close");
			gameObject.SetActive(false);
		});
		GameMode.Get().SetCurrentMode(gameMode.UI);
	}

	/// <summary>
	/// Only removes the given item from the Inventory. The item is not stored in this window.
	/// </summary>
	public void SetItem(NewInventoryItem item)
	{

		Inventory.Get().Delete(item);
	}
    /// <summary>
    /// Console mode only. Enter closes the case once the current animation state has reached its
    /// end.
    /// </summary>
    void Update()
    {
        if(!GameSettings.ConsoleMode)
        {
            return;
        }
        if(canAddItems)
        {
            if(Singleton<InputManager>.Instance.UIEnterButtonDown())
            {
                if(AnimatorIsPlaying())
                {
                    return;
                }
                Close();

            }
        }
    }
    public void Prepare()
	{


        Debug.Log("START OPEN CASE");
		isEnabled = true;
		int i = 1;
		items = new NewInventoryItem[3];
        // Slots are numbered from 1 in the hierarchy, and items uses index i-1.
        for (i = 1; i < 4; i++)
        {
            NewInventoryItem item = GameInventory.Get().GetRandomItem();
            // Quality odds from r in [0,100]: q=1 up to 50 (50%), q=2 up to 75 (25%), q=3 up to
            // 87.5 (12.5%), q=4 up to 93.5 (6%), and q=5 above that (6.5%). For example, r=80
            // gives q=3.
            float r = UnityEngine.Random.Range(0.0f, 100f);
            int q = 1;
            if (r >= 0 && r <= 50)
                q = 1;
            else if (r > 50 && r <= 75)
                q = 2;
            else if (r > 75 && r <= 87.5f)
                q = 3;
            else if (r > 87.5 && r <= 93.5f)
                q = 4;
            else if (r > 93.5 && r <= 100)
                q = 5;
            item.extraParameters.Add("Quality", q);
            items[i-1] = item;
            transform.Find("CaseItem" + i + "/InventoryItem").GetComponent<Image>().sprite = GameInventory.Get().GetThumb(item.ID);
			// The quality corner starts hidden. CheckShouldActive decides later whether to show
			// it.
			transform.Find("CaseItem" + i + "/QualityCorner").gameObject.SetActive(false);
			transform.Find("CaseItem" + i + "/QualityCorner").GetComponent<Image>().color = Helper.QualityToColor(item.GetItemQuality());
			transform.Find("CaseItem" + i + "/QualityCorner/QualityText").GetComponent<Text>().text = Helper.QualityToText(item.GetItemQuality());
			transform.Find("CaseItem" + i + "/Text").GetComponent<Text>().text = Localization.Instance.Get(GameInventory.Get().GetItemLocalizeName(item.ID));
		}

		canAddItems = true;
		GetComponent<Animator>().SetTrigger("Show");
	}
	private bool AnimatorIsPlaying()
    {
        // normalizedTime below 1 on layer 0 means the current state has not yet finished its first
        // pass.
        return GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime <1;
	}
	public bool IsActive()
	{
		return isEnabled;
	}
	public void Close()
	{
		if(!canAddItems)
		{
			return;
		}
        canAddItems = false;
		for (int i = 0; i < 3; i++)
		{
			Inventory.Get().Add(items[i]);
		}
        if(GameSettings.ConsoleMode)
        {
            UIManager.Get().NeedsToRebuildInventory = true;
        }
		UIManager.Get().Hide("CaseOpening");
    }

	/// <summary>
	/// Called with a 0-based slot index. The corner is shown only when the item's SpecialGroup is
	/// not 14.
	/// </summary>
	public void CheckShouldActive(int index)
	{
		if (items == null)
		{
			return;
		}
		if (items.Length != 3)
		{
			return;
		}

		transform.Find("CaseItem" + (index + 1) + "/QualityCorner").gameObject.SetActive(GameInventory.Get().GetItemProperty(items[index].ID).SpecialGroup != 14);

	}
}

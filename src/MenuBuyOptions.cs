/*
 * Drives a purchase dialog where the player sets numeric options (amount, size, width, profile,
 * offset) and can enter a custom license plate before buying. Each option's value and bounds live
 * in a BuyOption and are mirrored to a UINumberSelector found under
 * "Container/<OptionName>/Selector". Selector steps come back through AddValue, which checks the
 * bounds, stores the value, refreshes the display and recomputes the price. Changing Size
 * re-derives the Width and Profile ranges from GameManager and resets the later options to their
 * minimums. OnEnable runs Prepare to reset everything each time the dialog opens, GetFieldValues
 * packs the result, and in console mode Update handles pad input for the plate field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using UnityEngine.EventSystems;

public class MenuBuyOptions : MonoBehaviour {
	
	/// <summary>
	/// List order matters: GetFieldValues reads indices 0 to 4 as Amount, Size, Width, Profile and
	/// ET, and UpdateRange reads index 1 as Size and resets from index 2 on, while the other
	/// methods look options up by name.
	/// </summary>
	[SerializeField]
	public List<BuyOption> buyOptions;
	[SerializeField]
	private Transform licensePlateTransform;
	[SerializeField]
	private InputField licensePlateInput;
	
	/// <summary>
	/// When unrealistic wheel sizes are enabled, widens the stored bounds of the four wheel
	/// options; each name must exist in the list, since the result of Find is used without a null
	/// check.
	/// </summary>
	private void Awake()
	{
		if(GameSettings.ConsoleMode)
		{
			Cursor3D.Get().ShowCursor(false);
			Cursor3D.Get().SetCursorIsEnable(false);
		}

		if (GameSettings.UnrealisticWheelsSizes)
		{
			var wRange = buyOptions.Find(x => x.OptionName.Equals("Width"));
			wRange.MinValue = 135;
			wRange.MaxValue = 520;

			var pRange = buyOptions.Find(x => x.OptionName.Equals("Profile"));
			pRange.MinValue = 20;
			pRange.MaxValue = 90;

			var sRange = buyOptions.Find(x => x.OptionName.Equals("Size"));
			sRange.MinValue = 8;
			sRange.MaxValue = 32;

			var eRange = buyOptions.Find(x => x.OptionName.Equals("ET"));
			eRange.MinValue = 0;
			eRange.MaxValue = 150;
		}
	}

	public BuyOption GetBuyOption(int index)
	{
		return buyOptions[index];
	}

	/// <summary>
	/// In console mode, shows the plain input hint when the plate row is hidden, and the
	/// custom-plate hint when it is shown or when no plate transform is set.
	/// </summary>
	public void OnEnable()
	{
		Prepare ();

		if(GameSettings.ConsoleMode)
		{
			if(licensePlateTransform != null && !licensePlateTransform.gameObject.activeInHierarchy)
			{
				UIManager.Get().SetIODescription("", UIHelper.MenuBuyOptions);
			}
			else
			{
				UIManager.Get().SetIODescription("", UIHelper.MenuBuyOptionsCustom);
			}
		}
	}

	public void Prepare()
	{
		if(GameSettings.ConsoleMode)
		{
			Cursor3D.Get().ShowCursor(false);
			Cursor3D.Get().SetCursorIsEnable(false);
			
			UIManager.Get().EnableShopPageGridManager(false);
		}
		
		// Hands pad focus back to the option list and selects its first entry.
		if(licensePlateTransform != null && licensePlateTransform.parent.GetComponent<UIListManager>() != null)
		{
			licensePlateTransform.parent.GetComponent<UIListManager>().SelectFirst();
			licensePlateTransform.parent.GetComponent<UIListManager>().SetEnabled(true);
		}

		SetupEvents ();
		
		// Order matters: selectors get their bounds first, values drop to each minimum, then Size
		// is forced to 16 so that UpdateRange derives the Width and Profile bounds for size 16
		// before the texts and price are refreshed.
		PrepareOptions();
		ResetValues();

		var sizeBuyOption = buyOptions.Find(x => x.OptionName.Equals("Size"));
		sizeBuyOption.CurrentValue = 16;

		UpdateRange ();
		UpdateText ();
		UpdatePrice ();
		UIManager.Get().AddSuffixToBrowserAdress(true);
	}

	void SetupEvents()
	{
		if(licensePlateInput == null)
		{
			return;
		}

		// While the plate field has focus, the option list and the parent window's behaviour are
		// disabled, so typed input does not also drive them; losing focus re-enables both.
		Action onFocus = () => {
			if(licensePlateTransform != null && licensePlateTransform.parent.GetComponent<UIListManager>() != null)
			{
				licensePlateTransform.parent.GetComponent<UIListManager>().SetEnabled(false);
			}
			
			if(licensePlateTransform != null && licensePlateTransform.parent.parent.GetComponent<AskWindowBehaviour>())
			{
				licensePlateTransform.parent.parent.GetComponent<AskWindowBehaviour>().enabled = false;
			}
		};
		
		Action onFocusLost = () =>
		{
			if(licensePlateTransform != null && licensePlateTransform.parent.GetComponent<UIListManager>() != null)
			{
				licensePlateTransform.parent.GetComponent<UIListManager>().SetEnabled(true);
			}

			if(licensePlateTransform != null && licensePlateTransform.parent.parent.GetComponent<AskWindowBehaviour>())
			{
				licensePlateTransform.parent.parent.GetComponent<AskWindowBehaviour>().enabled = true;
			}
		};

		licensePlateInput.GetComponent<InputFieldFocus> ().OnFocus += onFocus;
		licensePlateInput.GetComponent<InputFieldFocus> ().OnFocusLost += onFocusLost;
	}

	void PrepareOptions()
	{
		for (int i = 0; i < buyOptions.Count; i++) {
			// Copied to a local so that each OnStep closure captures its own option rather than
			// the shared loop index.
			var cachedOption = buyOptions[i];

			var selector = transform.Find("Container/" + buyOptions[i].OptionName + "/Selector");

			if(selector == null)
				continue;

			var uNumSelector = selector.GetComponent<UINumberSelector>();
			uNumSelector.Prepare();
			uNumSelector.minValue = cachedOption.MinValue;
			uNumSelector.maxValue = cachedOption.MaxValue;
			uNumSelector.SetValue(cachedOption.CurrentValue);
			uNumSelector.OnStep = (val)=> { AddValue(cachedOption.OptionName,(int)val); };
		}
	}

	public void OnDisable()
	{
		UIManager.Get().AddSuffixToBrowserAdress(false);

		if(GameSettings.ConsoleMode)
		{
			UIManager.Get().SetIODescription("", UIHelper.ShopPage);
			UIManager.Get().EnableShopPageGridManager(true);
		}
	}

	public void AddValue(string valueName, int val)
	{
		var value = buyOptions.Find(x => x.OptionName.Equals(valueName));

		int newValue = value.CurrentValue + val;
		
		// Out-of-range steps are dropped, not clamped: with Size at 32 and a maximum of 32, a +1
		// step leaves the value at 32 and nothing is refreshed.
		if (newValue < value.MinValue || newValue > value.MaxValue) {
			return;
		}
		
		value.CurrentValue += val;

		// Only Size affects other ranges, and UpdateRange then also resets Width, Profile and ET
		// to their new minimums.
		if(valueName.Equals("Size"))
		{
			UpdateRange();
		}

		UpdateText(valueName);
		UpdatePrice ();
	}

	/// <summary>
	/// Finds the index of the named option by linear scan and pushes only that option's value to
	/// its selector.
	/// </summary>
	void UpdateText(string name)
	{
		int i = 0;
		for(; i < buyOptions.Count; i++)
		{
			if(buyOptions[i].OptionName.Equals(name))
			{
				break;
			}
		}

		transform.Find("Container/" + buyOptions[i].OptionName + "/Selector").GetComponent<UINumberSelector>().SetValue(buyOptions[i].CurrentValue);
	}

	void UpdateText()
	{		
		for(int i = 0; i < buyOptions.Count; i++)
		{
			transform.Find("Container/" + buyOptions[i].OptionName + "/Selector").GetComponent<UINumberSelector>().SetValue(buyOptions[i].CurrentValue);
		}
	}

	public void ResetValues()
	{
		for(int i = 0; i < buyOptions.Count; i++)
		{
			// Sets every option to its minimum, both in the data and in the selector.
			buyOptions[i].CurrentValue = buyOptions[i].MinValue;
			transform.Find("Container/" + buyOptions[i].OptionName + "/Selector").GetComponent<UINumberSelector>().SetValue(buyOptions[i].MinValue);
		}
	}

	public NewHash GetFieldValues()
	{
		// Fallback values used when an option's row is hidden in the Container, so the result
		// always carries every key.
		int amount = 1;
		int size = 12;
		int width = 135;
		int profile = 20;
		int et = 0;
		int lpPrice = 1;

		string lpText = string.Empty;

		// Each option's isActive flag is set from its row's own activeSelf, not from whether its
		// parents are active.
		buyOptions [0].isActive = transform.Find("Container/" + buyOptions [0].OptionName).gameObject.activeSelf;

		if (transform.Find("Container/" + buyOptions[0].OptionName).gameObject.activeSelf)
		{
			amount = buyOptions[0].CurrentValue;
			buyOptions [0].isActive = true;
		}

		buyOptions [1].isActive = transform.Find("Container/" + buyOptions[1].OptionName).gameObject.activeSelf;

		if (transform.Find("Container/" + buyOptions[1].OptionName).gameObject.activeSelf)
		{
			size = buyOptions[1].CurrentValue;
			buyOptions [1].isActive = true;
		}

		buyOptions [2].isActive = transform.Find("Container/" + buyOptions[2].OptionName).gameObject.activeSelf;
		
		if (transform.Find("Container/" + buyOptions[2].OptionName).gameObject.activeSelf)
		{
			width = buyOptions[2].CurrentValue;
			buyOptions [2].isActive = true;
		}
		
		buyOptions [3].isActive = transform.Find("Container/" + buyOptions[3].OptionName).gameObject.activeSelf;
		
		if (transform.Find("Container/" + buyOptions[3].OptionName).gameObject.activeSelf)
		{
			profile = buyOptions[3].CurrentValue;
			buyOptions [3].isActive = true;
		}

		buyOptions [4].isActive = transform.Find("Container/" + buyOptions[4].OptionName).gameObject.activeSelf;

		if (transform.Find("Container/" + buyOptions[4].OptionName).gameObject.activeSelf)
		{
			et = buyOptions[4].CurrentValue;
			buyOptions [4].isActive = true;
		}
		
		// Plate price is 1000 with custom text and 100 for an empty field, and stays 1 when the
		// plate row is hidden.
		if (transform.Find("Container/LicensePlate").gameObject.activeSelf)
		{
			if (licensePlateInput != null && licensePlateInput.text != string.Empty)
			{
				lpText = licensePlateInput.text;
				lpPrice = 1000;
			} else
			{
				lpPrice = 100;
			}
		}

		// Built as alternating key and value entries.
		return new NewHash(new object[] { "Amount", amount, 
							   "Size", size,
							   "Width", width,
							   "Profile", profile,
							   "ET", et,
							   "CustomLPN", lpText,
							   "CustomLPPrice", lpPrice });
	}

	void UpdatePrice()
	{
		// The part name comes from the AskWindowBehaviour hashtable on this same object and
		// selects the pricing rule below.
		var name = (string)GetComponent<AskWindowBehaviour>().hashtable.GetFromKey("PartName");

		var tWidth = buyOptions.Find(x=>x.OptionName.Equals("Width"));
		var tWidthVal = tWidth.CurrentValue;

		var tProfile = buyOptions.Find(x=>x.OptionName.Equals("Profile"));
		var tProfileVal = tProfile.CurrentValue;

		var tSize = buyOptions.Find(x=>x.OptionName.Equals("Size"));
		var tSizeVal = tSize.CurrentValue;

		var tAmount = buyOptions.Find(x=>x.OptionName.Equals("Amount"));
		var tAmountVal = tAmount.CurrentValue;

		var tET = buyOptions.Find(x=>x.OptionName.Equals("ET"));
		var tETVal = tET.CurrentValue;

		int price;

		// Special group 6 is priced by tire dimensions and group 7 by rim size and offset. A
		// visible plate row uses the same 1000/100 rule as GetFieldValues, and anything else uses
		// the item's list price.
		if (GameInventory.Get ().GetItemProperty (name).SpecialGroup == 6) {
			price = Helper.GetTirePrice(name, tWidthVal, tProfileVal, tSizeVal);
		}else
		if(GameInventory.Get().GetItemProperty(name).SpecialGroup == 7)
		{
			price = Helper.GetRimPrice(name, tSizeVal, tETVal);
		}else
		if (transform.Find ("Container/LicensePlate").gameObject.activeSelf)
		{
			if(licensePlateInput != null && licensePlateInput.text != string.Empty)
			{
				price = 1000;
			}
			else
			{
				price = 100;
			}
		}else {
			price = GameInventory.Get ().GetItemProperty (name).Price;
		}

		// The discount multiplier is applied and floored per unit before multiplying by the
		// amount: a price of 250 with a multiplier of 0.9 gives 225, and an amount of 3 gives 675.
		transform.Find ("Price").GetComponent<Text> ().text = Helper.MoneyToString (Mathf.Floor(price * Singleton<UpgradeSystem>.Instance.GetUpgradeValue("shop_discount")) * tAmountVal);
	}

	void UpdateRange()
	{
		// The returned vector packs the Width bounds in x and y and the Profile bounds in z and w;
		// the int casts truncate any fractions.
		var newRange = GameManager.Get().GetRangeForSize(buyOptions[1].CurrentValue);
		
		var newWRange = buyOptions.Find(x => x.OptionName.Equals("Width"));
		newWRange.MinValue = (int)newRange.x;
		newWRange.MaxValue = (int)newRange.y;
		
		var newPRange = buyOptions.Find(x => x.OptionName.Equals("Profile"));
		newPRange.MinValue = (int)newRange.z;
		newPRange.MaxValue = (int)newRange.w;

		// Starts at index 2, so Amount and Size keep their values while every later option drops
		// to its minimum and its selector takes the new bounds.
		for (int i = 2; i < buyOptions.Count; i++) {
			buyOptions[i].CurrentValue = buyOptions[i].MinValue;
			var selector = transform.Find("Container/" + buyOptions[i].OptionName + "/Selector");
			var uNumSelector = selector.GetComponent<UINumberSelector>();
			uNumSelector.minValue = buyOptions[i].MinValue;
			uNumSelector.maxValue = buyOptions[i].MaxValue;
			uNumSelector.SetValue(buyOptions[i].CurrentValue);
		}
	}

	public void ValidateInput(string value)
	{
		// The price is refreshed first; the plate price depends only on whether the text is empty,
		// which upper-casing does not change.
		if (string.IsNullOrEmpty (value)) {
			UpdatePrice();
			return;
		}

		UpdatePrice();

		StringBuilder str = new StringBuilder (value);
		int num = 0;
		// Upper-cases letters in place and leaves every other character at its position, so
		// "ab-12c" becomes "AB-12C".
		foreach (Char item in str.ToString ()) {
			if (char.IsLetter (item)) 
				str [num] = char.ToUpper (str [num]);

			num++;
		}

		if(licensePlateInput != null)
		{
			licensePlateInput.text = str.ToString ();
		}
	}

	private void Update()
	{
		// Pad handling applies only in console mode while the plate row is active in the
		// hierarchy.
		if(!GameSettings.ConsoleMode)
			return;

		if(!licensePlateTransform.gameObject.activeInHierarchy)
			return;

		// The first UI button toggles: it leaves the plate field when that field is focused, and
		// otherwise opens it through ShowKeyboard.
		if(Singleton<InputManager>.Instance.UIButton0())
		{
			if(!UIManager.Get().IsActive("MenuBuyOptions"))
				return;
			
			if(licensePlateInput != null && licensePlateInput.isFocused == true)  
			{
				licensePlateInput.DeactivateInputField ();
				
				UIManager.Get().SetIODescription("", UIHelper.MenuBuyOptionsCustom);
				EventSystem.current.SetSelectedGameObject(null);
			}
			else
			{
				ShowKeyboard();
			}
		}

		// Enter while typing commits the text through ValidateInput, then leaves the field and
		// clears the current selection.
		if(Singleton<InputManager>.Instance.UIEnterButtonDown() && licensePlateInput != null && licensePlateInput.isFocused == true)
		{
			ValidateInput(licensePlateInput.text);
			licensePlateInput.DeactivateInputField ();
			
			UIManager.Get().SetIODescription("", UIHelper.MenuBuyOptionsCustom);
			EventSystem.current.SetSelectedGameObject(null);
		}
	}

	public void ShowKeyboard()
	{
		if(!GameSettings.ConsoleMode)
			return;

		// The cancel hint is set even when no input field is assigned.
		UIManager.Get().SetIODescription("", UIHelper.MenuBuyOptionsCustomCancel);
		
		if(licensePlateInput == null)
			return;
		
		licensePlateInput.ActivateInputField ();
	}
}


/// <summary>
/// One option's value with inclusive bounds, since AddValue rejects only values below MinValue or
/// above MaxValue; isActive is written by GetFieldValues.
/// </summary>
[System.Serializable]
public class BuyOption
{
	public string OptionName; 
	public int CurrentValue; 
	public int MinValue; 
	public int MaxValue;
	public bool isActive;
}

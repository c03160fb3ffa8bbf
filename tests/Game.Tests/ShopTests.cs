/*
 * Garage tests for the shop and the shopping list. BuildScene adds the list and popup pieces to
 * the garage UI, and OpenShop builds the shop prefabs, the buy-options window and a GameShop from
 * a config. Tests click an item with SimulateClick, set options, accept through
 * AskWindowBehaviour, then check money and inventory counts. The starting money is 4000, as the
 * price assertions show.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GarageTest
{
	/// <summary>
	/// Set by OpenShop. ShopItem cannot be used before OpenShop has run.
	/// </summary>
	GameObject shop;

	const string ListContent = "ShopList/Content/Scroll View/Viewport/Content";

	protected override void BuildScene()
	{
		At(UiGo, "ShopList/ShopListTrigger", typeof(UnityEngine.EventSystems.EventTrigger));
		At(UiGo, ListContent);
		At(UiGo, "ShopList/Content/Scroll View/Scrollbar Vertical", typeof(Scrollbar));
		// The list starts hidden, and the shopping-list test checks that opening it activates it.
		UiGo.transform.Find("ShopList").gameObject.SetActive(false);
		Resources.assets["UI/ShopListElement"] = Prefab("ShopListElement", "Text");
		Resources.assets["UI/PopupElementGameMode"] = Prefab("PopupElementGameMode", "Content/Text").AddComponent<PopupBehaviour>().gameObject;
	}

	// The shop prefabs and the buy-options window of the garage UI; the shop is built from the shipped config.
	void OpenShop(TextAsset config = null)
	{
		GameObject button = Prefab("ShopButton", "Text");
		At(button, "Text", typeof(TextLocalize));
		At(button, "ShopIcon", typeof(Image));
		button.AddComponent<ShopIcon>();
		Resources.assets["UI/ShopButton"] = button;
		GameObject window = Prefab("ShopWindowTemplate");
		window.AddComponent<CanvasRenderer>();
		foreach (string p in new[] { "Banner", "RightAlpha", "LeftAlpha" }) At(window, p, typeof(Image));
		At(window, "SearchButton", typeof(Button));
		At(window, "InputField", typeof(InputField), typeof(InputFieldEnterSubmit));
		At(window, "Scroll View/Viewport/Content");
		At(window, "SortButtons/FillEnd");
		Resources.assets["UI/ShopWindowTemplate"] = window;
		GameObject item = Prefab("NewShopItem", "Text", "Price", "TuningCorner/TuningText");
		At(item, "Text", typeof(TextLocalizeShopItem));
		foreach (string p in new[] { "InventoryItem", "Brand", "OptimizedBG" }) At(item, p, typeof(Image));
		At(item, "InventoryItem", typeof(AspectRatioFitter));
		item.AddComponent<ButtonAction>().interactable = true;
		Resources.assets["UI/NewShopItem"] = item;
		GameObject sort = Prefab("SortButton", "Label");
		At(sort, "Label", typeof(TextLocalize));
		sort.AddComponent(typeof(UIManager).Assembly.GetType("SortButton"));
		Resources.assets["UI/SortButton"] = sort;

		GameObject options = At(UiGo, "MenuBuyOptions", typeof(CanvasGroup));
		options.SetActive(false);
		foreach (string p in new[] { "Title", "Price", "Container/LicensePlate/InputField/Text" }) At(options, p, typeof(Text));
		At(options, "TextNotEnoughtMoney");
		At(options, "Preview", typeof(Image));
		At(options, "Preview/Image", typeof(AspectRatioFitter));
		At(options, "Brand", typeof(Image));
		var menu = options.AddComponent<MenuBuyOptions>();
		// Amount runs from 1 to 100, Size from 12 to 100, and the rest from 0 to 100. Each option
		// gets a Selector under Container/<name> holding an OptionText, a ButtonNext and a
		// UINumberSelector.
		menu.buyOptions = new[] { "Amount", "Size", "Width", "Profile", "ET" }.Select(n => new BuyOption { OptionName = n, MinValue = n == "Amount" ? 1 : n == "Size" ? 12 : 0, MaxValue = 100 }).ToList();
		foreach (BuyOption o in menu.buyOptions)
		{
			At(options, "Container/" + o.OptionName + "/Selector/OptionText", typeof(Text));
			At(options, "Container/" + o.OptionName + "/Selector/ButtonNext", typeof(Button));
			At(options, "Container/" + o.OptionName + "/Selector", typeof(UINumberSelector));
		}
		Rig.Set(menu, "licensePlateInput", At(options, "Container/LicensePlate/InputField", typeof(InputField), typeof(InputFieldFocus)).GetComponent<InputField>());
		Rig.Set(menu, "licensePlateTransform", options.transform.Find("Container/LicensePlate"));
		options.AddComponent<AskWindowBehaviour>();

		// With no config given, the shipped ShopConfig is used.
		Ui.shopConfig = config ?? Resources.Load<TextAsset>("Config/ShopConfig");
		shop = new GameObject("GameShop");
		At(shop, "Shop/HomePage/Buttons");
		At(shop, "Shop/HomePage/PageAdress", typeof(Text));
		shop.AddComponent<GameShop>();
		Player.RunFrames(3);
	}

	ButtonAction ShopItem(string window, string name)
	{
		// Items sit under <window>/Scroll View/Viewport/Content by display name. An unknown name
		// makes Find return null and the GetComponent call throw.
		return shop.transform.Find(window + "/Scroll View/Viewport/Content/" + name).GetComponent<ButtonAction>();
	}

	Transform Options { get { return UiGo.transform.Find("MenuBuyOptions"); } }

	void Buy() { Options.GetComponent<AskWindowBehaviour>().ButtonAccept(); }

	[Fact]
	public void TheShopSellsPartsAtThePriceTimesTheAmount()
	{
		OpenShop();
		Assert.NotNull(shop.transform.Find("TireShop"));
		Assert.NotNull(shop.transform.Find("LicensePlateShop"));
		ShopItem("PartsShop", "Control arm").SimulateClick();
		Assert.True(Options.gameObject.activeSelf);
		Button next = Options.Find("Container/Amount/Selector/ButtonNext").GetComponent<Button>();
		// Amount starts at 1, and two Next clicks make it 3. At 330 for three, one control arm is
		// 110, so the money drops to 3670 and three items arrive.
		next.onClick.Invoke();
		next.onClick.Invoke();
		Assert.Equal("330 $", Options.Find("Price").GetComponent<Text>().text);
		Buy();
		Assert.Equal(4000 - 330, GlobalData.GetPlayerMoney());
		Assert.Equal(3, Count("wahacz_1"));
		Assert.False(Options.gameObject.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void ABuyBeyondTheMoneyKeepsTheWindowOpenAndChargesNothing()
	{
		OpenShop();
		// This leaves 100, which is below the 110 of one control arm. The buy must therefore fail,
		// leave the money and inventory untouched and show the warning.
		GlobalData.AddPlayerMoney(-3900);
		ShopItem("PartsShop", "Control arm").SimulateClick();
		Buy();
		Assert.Equal(100, GlobalData.GetPlayerMoney());
		Assert.Equal(0, Count("wahacz_1"));
		Assert.True(Options.Find("TextNotEnoughtMoney").gameObject.activeSelf);
	}

	[Fact]
	public void APlateWithCustomTextCosts1000AndAPlainOne100()
	{
		OpenShop();
		// With custom text the money goes from 4000 to 3000, so the plate costs 1000. With empty
		// text it goes from 3000 to 2900, so the plate costs 100. The custom text is stored under
		// CustomLPN.
		ShopItem("LicensePlateShop", "NewShopItem(Clone)").SimulateClick();
		Options.Find("Container/LicensePlate/InputField").GetComponent<InputField>().text = "GARAGE 1";
		Buy();
		Assert.Equal(3000, GlobalData.GetPlayerMoney());
		NewInventoryItem plate = Inventory.Get().GetItems("All").Single();
		Assert.Equal("LicensePlate", plate.ID);
		Assert.Equal("GARAGE 1", plate.extraParameters.GetFromKey("CustomLPN"));
		ShopItem("LicensePlateShop", "NewShopItem(Clone)").SimulateClick();
		Options.Find("Container/LicensePlate/InputField").GetComponent<InputField>().text = "";
		Buy();
		Assert.Equal(2900, GlobalData.GetPlayerMoney());
		Assert.Equal(2, Count("LicensePlate"));
	}

	[Fact]
	public void TheShoppingListNotesPartsByNameAndIsCleared()
	{
		PieMenuController pie = InteractionTests.Pie();
		GameScript.Get().raycast = GameScript.Get().gameObject.AddComponent<Raycast>();
		GameManager.IsGameReady = true;
		Transform list = UiGo.transform.Find(ListContent);
		// !PartSelectEngineStand=..., list_open (5 of 6); !List=list_open, list_add, list_delete
		foreach (string id in new[] { "wahacz_1", "tlumik_1" })
		{
			// Each pick needs PartSelect mode and a moused-over part whose object name is the part
			// id.
			GameMode.Get().SetCurrentMode(gameMode.PartSelect);
			GameScript.Get().SetPartMouseOver(new GameObject(id).AddComponent<PartScript>());
			InteractionTests.Pick(pie, 5, 6);
			Assert.True(list.gameObject.activeInHierarchy);
			Player.RunFrames(60);
			InteractionTests.Pick(pie, 1, 3);
		}
		// Entries show the translated part names in the order they were added.
		Assert.Equal(new[] { "Control arm", "Muffler" }, list.Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text));
		InteractionTests.Pick(pie, 5, 6);
		Player.RunFrames(60);
		InteractionTests.Pick(pie, 2, 3);
		// One frame lets the deferred Destroy calls finish before the child count is read.
		Player.RunFrames(1);
		Assert.Equal(0, list.childCount);
		NoExceptions();
	}

	[Fact]
	public void AShopOfAnUnownedDlcIsNotBuilt()
	{
		// An inline two-section config. Shop0 requires dlc 7, which is not owned here, so only
		// PartsShop is built.
		OpenShop(new TextAsset("[Shop0]\ndlc=7\nname=SHOP_Tires\nshopname=TireShop\n[Shop1]\nname=SHOP_Parts\nshopname=PartsShop\n"));
		Player.RunFrames(1);
		Assert.Null(shop.transform.Find("TireShop"));
		Assert.NotNull(shop.transform.Find("PartsShop"));
	}
}

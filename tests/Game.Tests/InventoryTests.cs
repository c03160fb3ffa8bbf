/*
 * Builds the garage's canvases, manager singletons and UI prefabs in code, then drives the
 * inventory through the same buttons and windows a player uses. GarageTest's constructor runs in a
 * fixed order: the singletons first, then the prefabs registered under the asset paths the UI
 * loads, then the canvas tree. A subclass's BuildScene comes next, and only after that is
 * UIManager added, so everything it looks up at wake already exists. The helpers At, Prefab, Item,
 * Entry, Accept and Count are shared with other test classes. The tests cover loot cases, money
 * and levels, saving and filtering, warehouse transfers and the three selling paths, and most end
 * by checking the log for exceptions.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Mk2.Scripting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The garage's UI and managers as the scene would hold them, with the UI prefabs the code loads.
public abstract class GarageTest : GameTest
{
	/// <summary>
	/// Paths of the three item lists under Root: the inventory, and the inventory and warehouse
	/// sides of the warehouse window.
	/// </summary>
	protected const string InvList = "CanvasInventory/Inventory/Content/ScrollRect/Content";
	protected const string WhInvList = "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content";
	protected const string WhList = "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content";
	protected GameObject Root;
	protected UIManager Ui;
	protected GameObject UiGo;

	protected GarageTest()
	{
		// These managers are created before any UI so that components waking later can find them.
		new GameObject("Localization", typeof(Localization));
		new GameObject("GameInventory", typeof(GameInventory));
		new GameObject("ProfileManager", typeof(ProfileManager));
		new GameObject("SoundManager", typeof(SoundManager));
		new GameObject("AchievementSystem", typeof(AchievementSystem));
		Resources.assets["UI/NewInventoryItem"] = ItemPrefab("NewInventoryItem");
		Resources.assets["UI/NewInventoryGroupItem"] = ItemPrefab("NewInventoryGroupItem");
		// Group entries get four item image slots, Item1 to Item4.
		for (int i = 1; i <= 4; i++) At(Resources.assets["UI/NewInventoryGroupItem"] as GameObject, "Item" + i, typeof(Image));
		Resources.assets["UI/PopupElement"] = Prefab("PopupElement", "Content/Text", "Content/Title");
		foreach (string w in new[] { "NewAskWindow", "NewInformationWindow" })
			Resources.assets["UI/" + w] = Prefab(w, "Text").AddComponent<AskWindowBehaviour>().gameObject;
		new GameObject("GameMode", typeof(GameMode));
		Root = new GameObject("Canvases");
		UiGo = At(Root, "UIManager");
		foreach (string s in new[] { "Popup/PopupElements", "Ask", "Info", "Blocker" }) At(UiGo, s);
		foreach (string s in new[] { "Money", "Experience", "Level", "Orders" })
		{
			// Repeated for each stat, but At reuses StatsContainer and skips a component it
			// already has, so the layout group is added only once.
			At(UiGo, "StatsContainer", typeof(HorizontalLayoutGroup));
			At(UiGo, "StatsContainer/" + s + "/Current/Add", typeof(Text));
			At(UiGo, "StatsContainer/" + s + "/Current", typeof(Text));
			At(UiGo, "StatsContainer/" + s + "/ToNextLevel", typeof(Text));
		}
		// The lists are created before their canvases get components, so they already exist when
		// those canvases wake.
		foreach (string s in new[] { InvList, WhInvList, WhList }) At(Root, s);
		At(Root, "CanvasInventory", typeof(GraphicRaycaster));
		At(Root, "CanvasInventory/Inventory", typeof(CanvasRenderer), typeof(CanvasGroup), typeof(MenuInventory));
		At(Root, "CanvasInventory/Inventory/SellJunkButton", typeof(ButtonAction));
		At(Root, "CanvasInventory/Inventory/ButtonPointer", typeof(RectTransform));
		At(Root, "CanvasInventory/Inventory/InputField", typeof(InputField));
		At(Root, "CanvasInventory/Inventory/SortingOptions", typeof(Dropdown));
		At(UiGo, "EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
		At(Root, "CanvasWarehouse/Warehouse/SortingOptions", typeof(Dropdown));
		// Runs before UIManager is added, so objects a subclass builds are present when the
		// manager wakes.
		BuildScene();
		Ui = UiGo.AddComponent<UIManager>();
		new GameObject("GameManager", typeof(GameManager));
		new GameObject("GroupInventory", typeof(GroupInventory));
		new GameObject("Cursor3D", typeof(Cursor3D));
		new GameObject("GameScript", typeof(GameScript)).GetComponent<GameScript>().CurrentSceneType = SceneType.Garage;
		new GameObject("Inventory", typeof(Inventory)).GetComponent<Inventory>().Load();
		GlobalData.Load();
		// One frame lets the new components run their first update; NoExceptions then fails the
		// setup if any logged line starts with "[Exception]".
		Player.RunFrames(1);
		NoExceptions();
	}

	protected static void NoExceptions() { Assert.DoesNotContain(Debug.lines, l => l.StartsWith("[Exception]")); }

	// More scene objects a test class needs before the UIManager wakes.
	protected virtual void BuildScene() { }

	// The GameObject at the '/'-separated path under root, made as needed, with the given components.
	public static GameObject At(GameObject root, string path, params Type[] comps)
	{
		// Walks the path one segment at a time, using Find on direct children only and creating
		// missing segments with a RectTransform. Calling At twice with "A/B" makes A and B once,
		// and each listed component is added only when it is missing.
		Transform t = root.transform;
		foreach (string part in path.Split('/'))
		{
			Transform c = t.Find(part);
			if (c == null) { c = new GameObject(part, typeof(RectTransform)).transform; c.SetParent(t, false); }
			t = c;
		}
		// RectTransform is skipped because new objects are created with one.
		foreach (Type ty in comps) if (ty != typeof(RectTransform) && t.GetComponent(ty) == null) t.gameObject.AddComponent(ty);
		return t.gameObject;
	}

	/// <summary>
	/// Static, so one holder serves every test instance in the process and is created on first use.
	/// </summary>
	static GameObject prefabs;

	public static GameObject Prefab(string name, params string[] texts)
	{
		// Prefabs sit under an inactive holder, so their own components never wake; copies do.
		if (prefabs == null) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
		// At reuses an existing child of the same name, so a second Prefab call with that name
		// returns the same object with any new texts added.
		GameObject go = At(prefabs, name);
		foreach (string p in texts) At(go, p, typeof(Text));
		return go;
	}

	static GameObject ItemPrefab(string name)
	{
		var go = Prefab(name, "Text", "ConditionPercentage", "ConditionText", "QualityCorner/QualityText", "TuningCorner/TuningText", "Amount");
		go.AddComponent<ButtonAction>().interactable = true;
		foreach (string p in new[] { "InventoryItem", "Condition", "Color", "OptimizedBG", "Brand", "QualityCorner", "LiveryIcon", "UnbalancedIcon" }) At(go, p, typeof(Image));
		At(go, "InventoryItem", typeof(AspectRatioFitter));
		return go;
	}

	protected NewInventoryItem Item(string id, float condition)
	{
		// Adds the item to the shared inventory, so the list and the counts see it.
		var item = new NewInventoryItem(id, condition, Inventory.SetColor(Color.white), true);
		Inventory.Get().Add(item);
		return item;
	}

	/// <summary>
	/// Returns null if the list has fewer than index + 1 entries.
	/// </summary>
	protected ButtonAction Entry(string list, int index) { return Root.transform.Find(list).GetChild(index).GetComponent<ButtonAction>(); }

	// Accepts the open ask window, as its OK button does.
	protected void Accept() { UiGo.transform.Find("Ask").GetChild(0).GetComponent<AskWindowBehaviour>().ButtonAccept(); }

	protected string InfoText() { return UiGo.transform.Find("Info").GetChild(0).Find("Text").GetComponent<Text>().text; }

	/// <summary>
	/// Counts matching items across the "All" category.
	/// </summary>
	protected static int Count(string id) { return Inventory.Get().GetItems("All").Count(i => i.ID == id); }
}

public class InventoryTests : GarageTest
{
	protected override void BuildScene()
	{
		// The case window is built with three item slots. CaseOpening is added while the object is
		// active, so it wakes with its slots in place; the window is then hidden so it starts out
		// inactive.
		GameObject cases = At(UiGo, "CaseOpening", typeof(CanvasGroup), typeof(Animator));
		for (int i = 1; i <= 3; i++)
		{
			foreach (string p in new[] { "InventoryItem", "QualityCorner" }) At(cases, "CaseItem" + i + "/" + p, typeof(Image));
			foreach (string p in new[] { "Text", "QualityCorner/QualityText" }) At(cases, "CaseItem" + i + "/" + p, typeof(Text));
		}
		cases.AddComponent<CaseOpening>();
		cases.SetActive(false);
	}

	[Fact]
	public void ALootCaseGivesThreePartsWhenClosed()
	{
		Item("specialCase", 1f);
		// Clicking the only entry asks for confirmation; accepting opens the case, which removes
		// it from the inventory.
		Entry(InvList, 0).SimulateClick();
		Accept();
		Assert.Equal(0, Count("specialCase"));
		Assert.True(Ui.IsActive("CaseOpening"));
		// Closing the window is what hands out the three parts.
		UiGo.transform.Find("CaseOpening").GetComponent<CaseOpening>().Close();
		var parts = Inventory.Get().GetItems("All");
		Assert.Equal(3, parts.Count);
		Assert.All(parts, p => Assert.InRange(p.GetItemQuality(), 1, 5));
		Assert.All(parts, p => Assert.Equal(0, GameInventory.Get().GetItemProperty(p.ID).SpecialGroup));
		Assert.False(Ui.IsActive("CaseOpening"));
		NoExceptions();
	}
	[Fact]
	public void MoneyAndExperienceRaiseTheLevelUntilTheCap()
	{
		// 4000 is the starting money after the constructor's GlobalData.Load.
		Assert.Equal(4000, GlobalData.GetPlayerMoney());
		GlobalData.AddPlayerMoney(-500);
		Assert.Equal(3500, GlobalData.GetPlayerMoney());
		// 300 experience still leaves level 1, and one more point, 301 in total, reaches level 2.
		GlobalData.AddPlayerExp(300);
		Assert.Equal(1, GlobalData.GetPlayerLevel());
		GlobalData.AddPlayerExp(1);
		Assert.Equal(2, GlobalData.GetPlayerLevel());
		Player.RunFrames(2);
		Assert.Equal("/500", UiGo.transform.Find("StatsContainer/Experience/ToNextLevel").GetComponent<Text>().text);
		// Level 55 is the cap: adding experience there leaves the total unchanged.
		GlobalData.PlayerLevel = 55;
		int exp = GlobalData.GetPlayerExp();
		GlobalData.AddPlayerExp(100);
		Assert.Equal(exp, GlobalData.GetPlayerExp());
	}

	[Fact]
	public void SavedInventoryIsListedAndFilteredByCategoryAndSearch()
	{
		Item("wahacz_1", 0.5f);
		Item("tarczaWentylowana_1", 0.7f);
		Item("zaciskHamulcowy_1", 0.9f);
		Assert.True(Inventory.Get().Save());
		Assert.True(File.Exists(Path.Combine(SaveDir, "profile0", "inventory.dat")));
		// Reloading from the file just written means the list is built from saved data.
		Inventory.Get().Load();
		Ui.StartCoroutine(Ui.PrepareInventory());
		Player.RunFrames(1);
		Transform list = Root.transform.Find(InvList);
		Assert.Equal(3, list.childCount);
		// Each of the three items keeps its own UId after the save and reload.
		Assert.Equal(3, Inventory.Get().GetItems("All").Select(i => i.UId).Distinct().Count());
		// Category "2" hides the first entry and shows the other two.
		Ui.Sort("2", new[] { InvList }, 3);
		Assert.Equal(new[] { false, true, true }, Active(list));
		Root.transform.Find("CanvasInventory/Inventory/InputField").GetComponent<InputField>().text = "brake CALIPER";
		Ui.SearchInventory();
		Assert.Equal(new[] { false, false, true }, Active(list));
		// An empty search shows all three entries again, including the one the category had
		// hidden.
		Ui.SearchInventory("");
		Assert.Equal(new[] { true, true, true }, Active(list));
		NoExceptions();
	}

	/// <summary>
	/// Returns activeSelf of each child in sibling order.
	/// </summary>
	static bool[] Active(Transform list) { return list.Cast<Transform>().Select(t => t.gameObject.activeSelf).ToArray(); }

	[Fact]
	public void ItemsMoveToANamedWarehouseThatIsSaved()
	{
		// The warehouse window is built only here, since this is the one test in the class that
		// opens it.
		GameObject wh = At(Root, "CanvasWarehouse/Warehouse", typeof(CanvasGroup), typeof(WarehouseNavigationManager));
		foreach (string p in new[] { "InputField", "IconChangeName/InputField" }) At(wh, p, typeof(InputField));
		At(wh, "ButtonPointer", typeof(RectTransform));
		At(wh, "ContentInventory/Scrollbar", typeof(Scrollbar));
		At(wh, "ContentWarehouse/Scrollbar", typeof(Scrollbar));
		var warehouse = new GameObject("Warehouse", typeof(Warehouse)).GetComponent<Warehouse>();
		// Rig.Set fills the private dropdown field by name.
		Rig.Set(warehouse, "warehouseMenuDropdown", wh.AddComponent<Dropdown>());
		warehouse.Load();
		Item("wahacz_1", 0.5f);
		Ui.Show("Warehouse");
		Player.RunFrames(3);
		// A right-click on the inventory side moves the item into the current warehouse, and the
		// warehouse list shows one entry.
		Entry(WhInvList, 0).SimulateRightClick();
		Assert.Equal(0, Count("wahacz_1"));
		Assert.Equal("wahacz_1", Warehouse.Get().GetItems().Single().ID);
		Assert.Single(Root.transform.Find(WhList).Cast<Transform>());

		GameObject input = Prefab("InputWindow", "Text");
		At(input, "Text", typeof(TextLocalize));
		At(input, "InputField", typeof(InputField));
		input.AddComponent<CanvasGroup>();
		// Registered only now, so the input window exists just for the rename.
		Resources.assets["UI/InputWindow"] = input.AddComponent<AskWindowBehaviour>().gameObject;
		Ui.ChangeWarehouseName();
		Transform window = UiGo.transform.Find("Ask").GetChild(0);
		window.Find("InputField").GetComponent<InputField>().text = "Tools";
		window.GetComponent<AskWindowBehaviour>().ButtonAccept();
		Assert.Equal("Tools", Warehouse.Get().GetCurrentWarehouseName());
		Assert.True(Warehouse.Get().Save());
		// Loading again after the save proves the name and the item come from the saved data.
		warehouse.Load();
		Assert.Equal("Tools", wh.GetComponent<Dropdown>().options[0].text);
		Assert.Equal("wahacz_1", Warehouse.Get().GetItems().Single().ID);
		NoExceptions();
	}

	[Fact]
	public void SellingAnItemOrAGroupFromTheInventoryPaysHalfItsPrice()
	{
		Item("wahacz_1", 0.5f);
		Entry(InvList, 0).SimulateClick();
		Accept();
		// The part at condition 0.5 sells for 27.
		Assert.Equal(4000 + 27, GlobalData.GetPlayerMoney());
		Assert.Equal(0, Count("wahacz_1"));
		Player.RunFrames(1);
		Assert.Equal(0, Root.transform.Find(InvList).childCount);

		var parts = new System.Collections.Generic.List<NewInventoryItem> { new NewInventoryItem("amortyzator_1", 1f, true), new NewInventoryItem("sprezyna_1", 0.5f, true) };
		// The group is the only thing left in the inventory, so it becomes entry 0 of the list.
		GroupInventory.Get().Add("amortyzator_1", parts, Vector3.one);
		Entry(InvList, 0).SimulateClick();
		Accept();
		Assert.Equal(4000 + 27 + 55, GlobalData.GetPlayerMoney());
		Assert.Empty(GroupInventory.Get().GetGroupInventory());
		NoExceptions();
	}

	[Fact]
	public void SellingPerConditionSkipsCasesAndBetterParts()
	{
		// 0.304 lies just above the 0.3 slider value, yet this part is sold for 16. The part at
		// 0.8 is kept, and the case is kept even though its 0.1 is below the slider.
		Item("wahacz_1", 0.304f);
		Item("tlumik_1", 0.8f);
		Item("specialCase", 0.1f);
		var slider = new GameObject("Slider", typeof(Slider)).GetComponent<Slider>();
		slider.value = 0.3f;
		GameManager.Get().ButtonAccept(new NewHash("Type", "SellPerCondition", "Slider", slider));
		Player.RunFrames(2);
		Assert.Equal(4000 + 16, GlobalData.GetPlayerMoney());
		Assert.Equal(new[] { "tlumik_1", "specialCase" }, Inventory.Get().GetInventory());
		NoExceptions();
	}

	string AskText() { return UiGo.transform.Find("Ask").GetChild(0).Find("Text").GetComponent<Text>().text; }

	[Fact]
	public void SellingJunkScrapsPartsAtOrBelowTheJunkConditionButKeepsCases()
	{
		// The boundary sits between 0.156 and 0.157: the part at 0.156 and the one at 0.05 are
		// scrapped, while 0.157 and the case stay. The money is unchanged because scrapping pays
		// nothing.
		Item("wahacz_1", 0.156f);
		Item("tlumik_1", 0.157f);
		Item("specialCase", 0.1f);
		Item("sprezyna_1", 0.05f);
		Inventory.Get().SellJunk();
		Assert.Equal("Scrap all junk parts?", AskText());
		Accept();
		Player.RunFrames(2);
		Assert.Equal(new[] { "tlumik_1", "specialCase" }, Inventory.Get().GetInventory());
		Assert.Equal(4000, GlobalData.GetPlayerMoney());
		NoExceptions();
	}

	[Fact]
	public void SellingAllScrapsEveryPartForNothingButKeepsMapsAndCases()
	{
		// Every item starts at condition 1, so condition plays no part; only the map and the case
		// survive.
		foreach (string id in new[] { "wahacz_1", "specialMap", "tlumik_1", "specialCase", "sprezyna_1" }) Item(id, 1f);
		Inventory.Get().SellAll();
		Assert.Equal("Scrap all parts in the inventory?", AskText());
		Accept();
		Player.RunFrames(3);
		Assert.Equal(new[] { "specialMap", "specialCase" }, Inventory.Get().GetInventory());
		Assert.Equal(4000, GlobalData.GetPlayerMoney());
		NoExceptions();
	}
}

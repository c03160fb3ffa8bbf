/*
 * Builds game scenes in code and drives them through the game's own components to check dealer
 * stocking, map travel, barn generation, junk-pile purchases and auctions. The static World helper
 * supplies the shared pieces: placeholder prefabs registered in Resources.assets, a UIManager
 * under a Canvas with Info and Ask containers and stat boxes, and the ask, info and
 * inventory-entry prefabs. Garage, Map, Barn and AuctionRoom each start from World.Base and add
 * the objects their scene needs. Tests then act through SimulateClick or pressed inputs, advance
 * time with Player.RunFrames, and read results from UI text, GlobalData and the inventories.
 */
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Mk2.Scripting;
using Xunit;

// Shared scene setup for the world, order and paint tests: the car prefabs are engine art, so each is a bare placeholder.
static class World
{
	public static void CarPrefabs()
	{
		// Each name is set through the indexer, so calling CarPrefabs again replaces the
		// placeholder stored under that name with a new object.
		foreach (string n in new[] { "#Dummy", "tire_standard", "rim_17", "seat_standard", "steering_wheel_standard", "bench_standard", "engine_i4" })
			Resources.assets[n] = new GameObject(n);
		// The engine is one interactive part.
		((GameObject)Resources.assets["engine_i4"]).AddComponent<InteractiveObject>();
		// The driveshaft placeholder carries the joints SetDriveshaft places.
		Transform shaft = new GameObject("walNapedowy_1(0)").transform;
		// Passing false for worldPositionStays keeps the shaft's local position, rotation and
		// scale as they are, so it sits at the origin of the #Dummy placeholder.
		shaft.SetParent(((GameObject)Resources.assets["#Dummy"]).transform, false);
		foreach (string n in new[] { "koncowka_tyl", "koncowka_przod", "srodek_tyl" })
			new GameObject(n).transform.SetParent(shaft, false);
	}

	/// <summary>
	/// Creates a named GameObject, optionally parented, and returns the added component so callers
	/// can configure it or chain further Add calls.
	/// </summary>
	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		// Unity's bool test on a Transform is false for null, so without a parent the object stays
		// at the scene root.
		if (parent) go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	// A UI element at path under root (the missing steps are plain objects), with its component.
	public static T Ui<T>(Transform root, string path) where T : Component
	{
		// Each path segment is resolved one level down from the current node and created when
		// absent. For example, InventoryEntry first makes "QualityCorner" with an Image, then
		// "QualityCorner/QualityText" finds that node and creates only QualityText beneath it.
		foreach (string n in path.Split('/'))
		{
			// Find is given a single name here, so it searches only the direct children of the
			// current node.
			Transform next = root.Find(n);
			if (!next)
			{
				next = new GameObject(n).transform;
				next.SetParent(root, false);
			}
			root = next;
		}
		return root.GetComponent<T>() ?? root.gameObject.AddComponent<T>();
	}

	// The inventory list entry prefab CreateInventoryItem fills.
	public static void InventoryEntry()
	{
		// The entry's button is made interactable so clicks on filled entries are handled; the
		// children are the images and texts looked up by name when the entry is filled.
		Transform entry = new GameObject("NewInventoryItem").transform;
		entry.gameObject.AddComponent<ButtonAction>().interactable = true;
		foreach (string n in new[] { "InventoryItem", "Condition", "Color", "OptimizedBG", "Brand", "QualityCorner" }) Ui<Image>(entry, n);
		foreach (string n in new[] { "Text", "ConditionPercentage", "ConditionText", "LiveryIcon", "QualityCorner/QualityText" }) Ui<Text>(entry, n);
		// Registered under the resource key, so later loads of that key receive this object.
		Resources.assets["UI/NewInventoryItem"] = entry.gameObject;
	}

	public static void Scene(string name)
	{
		// Unity applies LoadScene at the next frame, so one frame is run before returning; objects
		// the caller adds afterwards then belong to the new scene rather than being removed by the
		// load.
		UnityEngine.SceneManagement.SceneManager.LoadScene(name);
		Player.RunFrames(1);
	}

	// The player's money, with no XP yet (GlobalData is static, so each test sets its own).
	public static void Money(int money)
	{
		// The fields are private statics, so SetValue gets a null target. If either name no longer
		// matches, GetField returns null and the SetValue call throws, failing every test that
		// uses Money.
		typeof(GlobalData).GetField("playerMoney", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, money);
		typeof(GlobalData).GetField("playerExp", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
	}

	// Accepts the ask window the UI shows last.
	public static string Accept()
	{
		// Only the most recently added ask window is used; with no window open, GetChild(-1)
		// throws, so Accept must follow an action that shows one.
		Transform ask = UIManager.Get().transform.Find("Ask");
		AskWindowBehaviour window = ask.GetChild(ask.childCount - 1).GetComponent<AskWindowBehaviour>();
		// The prompt text is read before ButtonAccept so it can be returned for assertions.
		string text = window.transform.Find("Text").GetComponent<Text>().text;
		window.ButtonAccept();
		return text;
	}

	public static string Info()
	{
		Transform info = UIManager.Get().transform.Find("Info");
		// Unlike Accept, an empty Info container gives null instead of throwing, so tests can
		// check that no message appeared.
		return info.childCount == 0 ? null : info.GetChild(info.childCount - 1).Find("Text").GetComponent<Text>().text;
	}

	// The garage with its managers, a free arrival place, at the given level with the tutorials done.
	public static UIManager Garage(int level, int money)
	{
		// The scene is loaded before Base so the UI and managers built next live in the garage
		// scene.
		Scene("garage");
		UIManager ui = Base();
		Add<GameManager>("GameManager");
		Add<AchievementSystem>("AchievementSystem");
		Add<Raycast>("GameScript").gameObject.AddComponent<GameScript>().CurrentSceneType = SceneType.Garage;
		TutorialManager.Instance.CompleteAllTutorials();
		GlobalData.PlayerLevel = level;
		GlobalData.ShedsAvailable = 0;
		// A fresh array of 21 false flags means no barn starts visible, whatever an earlier test
		// left in the static.
		GlobalData.ShedsVisible = new bool[21];
		GameSettings.TravelHaveCost = true;
		Money(money);
		CarLoaderPlaces places = Add<CarLoaderPlaces>("CarLoaderPlaces");
		// One car loader with one entrance place.
		places.carLoaders = new[] { Add<CarLoader>("CarLoader") };
		places.places = new[] { new GameObject("Entrance1").transform };
		return ui;
	}

	/// <summary>
	/// Five frames give the load coroutine time to advance; nothing here checks that it has
	/// finished.
	/// </summary>
	public static CarLoader LoadCar(string car = "car_coupe")
	{
		CarLoader cl = Add<CarLoader>("CarLoader");
		cl.StartCoroutine(cl.LoadCar(car));
		Player.RunFrames(5);
		return cl;
	}

	// The game's base scene objects; windows the UI wires on waking can be put under it first.
	public static UIManager Base(System.Action<Transform> windows = null)
	{
		// Placeholders and managers are created before the UI root, so they already exist when the
		// UIManager wakes.
		CarPrefabs();
		Add<GameInventory>("GameInventory");
		Add<ScreenFader>("ScreenFader");
		Add<ProfileManager>("ProfileManager");
		Add<GameMode>("GameMode");
		Add<SoundManager>("SoundManager");
		Add<Localization>("Localization").Localize();
		Add<LiverysManager>("LiverysManager");
		var root = new GameObject("UIManager");
		root.transform.SetParent(new GameObject("Canvas").transform, false);
		// Unity defers Awake for components on an inactive object, so UIManager does not wake
		// until SetActive(true) below, after Blocker, Info, Ask, the stat boxes and any callback
		// windows exist.
		root.SetActive(false);
		UIManager ui = root.AddComponent<UIManager>();
		new GameObject("Blocker").transform.SetParent(ui.transform, false);
		Ui<Transform>(ui.transform, "Info");
		Ui<Transform>(ui.transform, "Ask");
		// Ui returns the Text on the Text child; its parent is the window root, which is what gets
		// registered as the prefab.
		Resources.assets["UI/NewInformationWindow"] = Ui<Text>(new GameObject("NewInformationWindow").transform, "Text").transform.parent.gameObject;
		Transform stats = Add<HorizontalLayoutGroup>("StatsContainer", ui.transform).transform;
		foreach (string n in new[] { "Money", "Experience", "Orders", "Level" })
		{
			Transform box = new GameObject(n).transform;
			box.SetParent(stats, false);
			Add<Text>("ToNextLevel", box);
			// Nested Add calls build Current under the box and Add under Current, then put an
			// Outline on Add.
			Add<Text>("Add", Add<Text>("Current", box).transform).gameObject.AddComponent<Outline>();
		}
		if (windows != null) windows(ui.transform);
		root.SetActive(true);
		// This path sits under the Canvas beside the UIManager rather than inside it, and is
		// created after the UI has woken.
		Ui<Transform>(ui.transform.parent, "CanvasInventory/Inventory/Content/ScrollRect/Content");
		Resources.assets["UI/NewAskWindow"] = Ui<Text>(new GameObject("NewAskWindow").transform, "Text").transform.parent.gameObject;
		((GameObject)Resources.assets["UI/NewAskWindow"]).AddComponent<AskWindowBehaviour>();
		return ui;
	}
}

public class WorldTests : GameTest
{
	[Fact]
	public void DealerFillsEveryStandWithANewCar()
	{
		// Base alone is enough here; the salon manager gets its two loaders through a field set by
		// name.
		World.Base();
		var salon = new GameObject("Salon");
		var loaders = new[] { World.Add<CarLoader>("Car1"), World.Add<CarLoader>("Car2") };
		Rig.Set(salon.AddComponent<SalonManager>(), "carLoaders", loaders);
		Player.RunFrames(300);
		// After 300 frames each stand holds a new coupe: zero mileage and the salon as origin.
		Assert.All(loaders, c => Assert.Equal("car_coupe", c.carToLoad));
		Assert.All(loaders, c => Assert.Equal(0, c.GetMileage()));
		Assert.All(loaders, c => Assert.Equal(CarFrom.Salon, c.carFrom));
		Assert.True(GameManager.IsGameReady);
		Scene.NoExceptions();
	}

	/// <summary>
	/// Set by Map and read by Open and Click; a second Map call in one test replaces it with the
	/// new scene's map.
	/// </summary>
	MenuMap map;

	static Transform Marker(string name, Transform parent)
	{
		Transform marker = new GameObject(name).transform;
		marker.SetParent(parent, false);
		// Each marker carries the components the map reads or clicks: a Button, an interactable
		// ButtonAction, a MapMarker and a LocationName text.
		marker.gameObject.AddComponent<Button>();
		marker.gameObject.AddComponent<ButtonAction>().interactable = true;
		marker.gameObject.AddComponent<MapMarker>();
		World.Ui<Text>(marker, "LocationName");
		return marker;
	}

	// The travel map beside the UI, as the garage canvas holds it, with three hidden barn markers.
	void Map(int level, int money)
	{
		UIManager ui = World.Garage(level, money);
		var canvas = new GameObject("CanvasMap");
		canvas.transform.SetParent(ui.transform.parent, false);
		World.Ui<UIListManager>(canvas.transform, "Content");
		World.Ui<UIStringSelector>(canvas.transform, "Content/Selector");
		map = canvas.AddComponent<MenuMap>();
		// Each destination field gets a marker with the same name, so Open and Click can find it
		// by that name.
		foreach (string f in new[] { "junkyard", "parking", "carSalon", "raceTrack", "testTrack", "carAuctions", "funTruck", "offroadTruck", "speedTestTrack", "customTrack" })
			Rig.Set(map, f, Marker(f, map.transform));
		var sheds = new Transform[3];
		// The three barn markers start hidden; the barn test expects reading a map to show exactly
		// one.
		for (int i = 0; i < 3; i++) { sheds[i] = Marker("Shed" + i, map.transform); sheds[i].gameObject.SetActive(false); }
		Rig.Set(map, "sheds", sheds);
		Player.RunFrames(1);
		// Prepare is called after one frame and again by tests that change tutorial state, since
		// the markers it opens depend on level and tutorials at call time.
		map.Prepare();
	}

	bool Open(string marker) { return map.transform.Find(marker).GetComponent<ButtonAction>().interactable; }

	void Click(string marker) { map.transform.Find(marker).GetComponent<ButtonAction>().SimulateClick(); }

	[Fact]
	public void TravelToTheJunkyardAsksAndChargesFiveHundred()
	{
		// Level 12 with 800 money: the junkyard is open, accepting its 500 fare leaves 300, and
		// the Junkyard scene must load within 300 frames.
		Map(12, 800);
		Assert.True(Open("junkyard"));
		Click("junkyard");
		Assert.Equal("This costs " + Helper.MoneyToString(500) + ". Go on?", World.Accept());
		Assert.Equal(300, GlobalData.GetPlayerMoney());
		Assert.True(Player.RunUntilSceneLoaded("Junkyard", 300));
	}

	[Fact]
	public void ConsoleSubmitTravelsOnlyOnceTheMapHasFadedIn()
	{
		Map(18, 800);
		// GameSettings is static, so the finally block resets console mode even when an assertion
		// fails.
		GameSettings.ConsoleMode = true;
		try
		{
			TrackRig.Managers(typeof(InputManager));
			Transform junkyard = map.transform.Find("junkyard");
			junkyard.Find("LocationName").gameObject.AddComponent<TextLocalize>().key = "junkyard";
			TrackRig.Tree(junkyard.gameObject, "Selected", "Deselected");
			Rig.Set(map, "mapOptions", new[] { junkyard });
			World.Ui<CanvasGroup>(map.transform, "Map");
			Rig.Set(map.transform.Find("Content/Selector").GetComponent<UIStringSelector>(), "optionText", World.Ui<Text>(map.transform, "Content/Selector/OptionText").transform);
			map.OnActiveStateChanged = (w, on) => { };
			map.Show();
			Transform ask = UIManager.Get().transform.Find("Ask");
			// The first submit comes while the map is still fading in, so after 20 frames no ask
			// window exists; the second submit, once faded in, shows the fare prompt.
			InteractionTests.Press("UISubmit");
			Player.RunFrames(20);
			Assert.Equal(0, ask.childCount);
			InteractionTests.Press("UISubmit");
			Assert.Equal("This costs " + Helper.MoneyToString(500) + ". Go on?", World.Accept());
		}
		finally { GameSettings.ConsoleMode = false; }
	}

	[Fact]
	public void DestinationsOpenByLevelAndAfterTheTutorials()
	{
		// At level 11 the junkyard and auctions are closed while the salon is open; the second Map
		// call at level 18 opens both.
		Map(11, 800);
		Assert.False(Open("junkyard"));
		Assert.False(Open("carAuctions"));
		Assert.True(Open("carSalon"));
		Map(18, 800);
		Assert.True(Open("junkyard"));
		Assert.True(Open("carAuctions"));
		TutorialManager.Instance.DisableAllTutorials();
		map.Prepare();
		// With the tutorials switched off and Prepare rerun, the junkyard and salon close while
		// the test track stays open.
		Assert.False(Open("junkyard"));
		Assert.False(Open("carSalon"));
		Assert.True(Open("testTrack"));
	}

	[Fact]
	public void FreeTravelSkipsTheAskAndChargesNothing()
	{
		Map(18, 800);
		// Set after Map because Garage turns travel cost on.
		GameSettings.TravelHaveCost = false;
		Click("carAuctions");
		Assert.Equal(0, UIManager.Get().transform.Find("Ask").childCount);
		Assert.True(Player.RunUntilSceneLoaded("Auction_room_2", 300));
		// No ask window appears and the 800 stays untouched.
		Assert.Equal(800, GlobalData.GetPlayerMoney());
	}

	[Fact]
	public void TooLittleMoneyOrNoAddOnKeepsThePlayerHome()
	{
		// 150 is below the auction fare, giving the money message; the two add-on destinations
		// each report their missing add-on instead.
		Map(18, 150);
		Click("carAuctions");
		Assert.Equal("Not enough money.", World.Info());
		Click("offroadTruck");
		Assert.Equal("This needs the add-on: Offroad track", World.Info());
		Click("speedTestTrack");
		Assert.Equal("This needs the add-on: Speed track", World.Info());
		Player.RunFrames(100);
		// After 100 frames the player is still in the garage and no money has been taken.
		Assert.Equal("garage", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(150, GlobalData.GetPlayerMoney());
	}

	[Fact]
	public void ReadingABarnMapPutsABarnOnTheMapToTravelTo()
	{
		Map(6, 500);
		// The map item given on a level-up, in the saved inventory.
		var item = new NewInventoryItem("specialMap", 1f, true);
		// The item is saved to slot 0's inventory file and loaded back, and the loaded instance is
		// the one clicked.
		new NewInventoryData { inventoryList = new System.Collections.Generic.List<NewInventoryItem> { item } }.Save(0, "inventory.dat");
		Inventory inventory = World.Add<Inventory>("Inventory");
		inventory.Load();
		item = inventory.GetItems()[0];
		GameManager.CanMount = GameManager.CanUnmount = true;
		var button = World.Add<ButtonAction>("InventoryItem");
		button.interactable = true;
		button.Set(new NewHash("WindowType", "Inventory", "ItemType", "Single", "Item", item));
		button.SimulateClick();
		World.Accept();
		Assert.Empty(inventory.GetItems());
		// Exactly one barn marker must now be active; its number after the four-letter "Shed"
		// prefix is the index into ShedsVisible.
		Transform barn = map.transform.Cast<Transform>().Single(t => t.name.StartsWith("Shed") && t.gameObject.activeSelf);
		int index = int.Parse(barn.name.Substring(4));
		Assert.True(GlobalData.ShedsVisible[index]);
		Assert.Equal(1, GlobalData.ShedsAvailable);
		// The tow upgrade bought while the map is open halves the 100 trip.
		UpgradeSystem.Instance.UnlockUpgrade("cheaper_tow", 1);
		barn.GetComponent<ButtonAction>().SimulateClick();
		World.Accept();
		// From 500, the halved 100 trip costs 50, leaving 450; the barn is then hidden again and
		// no sheds remain available.
		Assert.Equal(450, GlobalData.GetPlayerMoney());
		Assert.False(GlobalData.ShedsVisible[index]);
		Assert.Equal(0, GlobalData.ShedsAvailable);
		Assert.True(Player.RunUntilSceneLoaded("Shed", 300));
	}

	[Fact]
	public void ABarnIsBuiltWithJunkPilesACarAndOneSpecialCase()
	{
		// Scene before Base so the UI is built in the Shed scene.
		World.Scene("Shed");
		World.Base();
		World.Add<Raycast>("GameScript").gameObject.AddComponent<GameScript>().CurrentSceneType = SceneType.Shed;
		GameObject Piece(string name) { return new GameObject(name); }
		GameObject helper = Piece("Helper");
		// Three pile-place helpers, two sharing a name, match the three piles asserted below; the
		// car and spawn helpers give the car and player their places.
		foreach (string n in new[] { "PG_place_helper_1_1", "PG_place_helper_1_2", "PG_place_helper_1_1", "Car_place_helper", "PlayerSpawnPosition" })
			new GameObject(n).transform.SetParent(helper.transform, false);
		var group = new ShedElements { Floor = new[] { Piece("Floor") }, Base = new[] { Piece("Base") }, Ceiling = new[] { Piece("Ceiling") }, Helpers = new[] { helper } };
		GameObject shed = new GameObject("ShedManager");
		// The manager's object stays inactive while its fields are set by name, so it wakes only
		// once all of them are filled.
		shed.SetActive(false);
		ShedManager manager = shed.AddComponent<ShedManager>();
		Rig.Set(manager, "ShedElements", new System.Collections.Generic.List<ShedElements> { group });
		Rig.Set(manager, "PG1x1", new[] { Piece("Pile") });
		Rig.Set(manager, "PG1x2", new[] { Piece("BigPile") });
		Rig.Set(manager, "AG1x1", new GameObject[0]);
		Rig.Set(manager, "GroundMaterials", new Material[0]);
		Rig.Set(manager, "WoodMaterials", new Material[0]);
		Rig.Set(manager, "reflectionProbe", World.Add<ReflectionProbe>("Probe"));
		Rig.Set(manager, "player", new GameObject("Player").transform);
		shed.SetActive(true);
		Player.RunFrames(300);
		Junk[] piles = Object.FindObjectsOfType<Junk>();
		Assert.Equal(3, piles.Length);
		Assert.All(piles, p => Assert.Equal("#PGPlace", p.name));
		// Each pile holds one to five ordinary items, and across all piles exactly one special
		// case is placed.
		Assert.All(piles, p => Assert.InRange(p.ItemsInTrash.Count(i => i.ID != "specialCase"), 1, 5));
		Assert.Single(piles.SelectMany(p => p.ItemsInTrash), i => i.ID == "specialCase");
		CarLoader car = GameObject.Find("CarPosition").GetComponent<CarLoader>();
		Assert.Equal("car_coupe", car.carToLoad);
		Assert.Equal(0, car.ConfigVersion);
		Assert.True(GameManager.IsGameReady);
		Scene.NoExceptions();
	}

	// A barn with one junk pile the player looks at, and the exchange and summary windows.
	Junk Barn(SceneType place = SceneType.Shed)
	{
		// The scene name is the enum name, so SceneType.Shed loads "Shed" and SceneType.Junkyard
		// loads "Junkyard".
		World.Scene(place.ToString());
		World.Base(ui =>
		{
			Transform exchange = World.Ui<CanvasGroup>(ui, "ItemsExchange").transform;
			exchange.gameObject.AddComponent<GraphicRaycaster>();
			exchange.gameObject.AddComponent<ItemsExchangeMenu>();
			// Each list gets the content path the exchange menu fills and a scroller on its
			// ScrollRect.
			foreach (string n in new[] { "ContentTrash", "ContentInventory" }) World.Ui<Transform>(exchange, n + "/ScrollRect/Content").parent.gameObject.AddComponent<ScrollToSelectedNew>();
			foreach (string n in new[] { "ContentTrash", "ContentInventory" }) World.Ui<Scrollbar>(exchange, n + "/Scrollbar");
			Transform summary = World.Ui<CanvasGroup>(ui, "TakenItemsSummary").transform;
			summary.gameObject.AddComponent<TakenItemsSummary>();
			World.Ui<Transform>(summary, "MainWindow/PartsList/Content/ScrollRect/Content");
			foreach (string n in new[] { "ValuePrice", "ValueDiscount", "ValuePriceFinal" }) World.Ui<Text>(summary, "FinishRow/" + n);
			foreach (string n in new[] { "BuyButton", "QuitButton" }) World.Ui<ButtonAction>(summary, "FinishRow/" + n).interactable = true;
		});
		World.InventoryEntry();
		World.Ui<Transform>(UIManager.Get().transform.parent, "CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content");
		Transform row = new GameObject("PartBarJunkBarn").transform;
		foreach (string n in new[] { "PartName", "Price", "ConditionBar/ValueConditionPercentage" }) World.Ui<Text>(row, n);
		World.Ui<Image>(row, "ConditionBar/ImageCondition");
		World.Ui<Button>(row, "ImageMark");
		Resources.assets["UI/PartBarJunkBarn"] = row.gameObject;
		World.Add<GameManager>("GameManager");
		World.Add<Raycast>("GameScript").gameObject.AddComponent<GameScript>().CurrentSceneType = place;
		World.Add<Inventory>("Inventory").Load();
		World.Money(1000);
		// TempInventory is a shared instance, so it is emptied to make the counts below start from
		// zero.
		TempInventory.Instance.CleanListOfItems();
		Junk pile = World.Add<Junk>("#PGPlace");
		// Two items: a hood at half condition and an oil filter at 0.02.
		pile.ItemsInTrash.Add(new NewInventoryItem("car_coupe-hood", 0.5f, true));
		pile.ItemsInTrash.Add(new NewInventoryItem("filtrOleju_1", 0.02f, true));
		// Marks the pile as the object under the mouse, so opening the exchange window shows this
		// pile's items.
		GameScript.Get().SetIOMouseOver(pile.gameObject, "#PGPlace", pile.gameObject.AddComponent<InteractiveObject>());
		Player.RunFrames(1);
		return pile;
	}

	Transform Window(string path) { return UIManager.Get().transform.Find(path); }

	// Opens the pile and takes every item in it.
	void TakeAll()
	{
		UIManager.Get().Show("ItemsExchange");
		Player.RunFrames(2);
		// The children are copied to an array first, since each click can change the children of
		// this content.
		foreach (Transform entry in Window("ItemsExchange/ContentTrash/ScrollRect/Content").Cast<Transform>().ToArray())
			entry.GetComponent<ButtonAction>().SimulateClick();
	}

	[Fact]
	public void ItemsTakenFromAPileArePaidForAtHalfPriceOnLeaving()
	{
		Junk pile = Barn();
		TakeAll();
		Assert.Empty(pile.ItemsInTrash);
		Assert.Equal(2, Inventory.Get().GetItems().Count);
		Assert.Equal(2, TempInventory.Instance.GetItemsCount());
		Assert.Equal(2, Window("ItemsExchange/ContentInventory/ScrollRect/Content").childCount);
		UIManager.Get().Show("TakenItemsSummary");
		// Hood 450 at half condition is 225, half of it 112; the filter is worth 1 at 0.02 and costs the minimum 1.
		Assert.Equal("113 $", Window("TakenItemsSummary/FinishRow/ValuePriceFinal").GetComponent<Text>().text);
		Window("TakenItemsSummary/FinishRow/BuyButton").GetComponent<ButtonAction>().SimulateClick();
		// 1000 minus the 113 bill leaves 887.
		Assert.Equal(887, GlobalData.GetPlayerMoney());
		Assert.True(Player.RunUntilSceneLoaded("garage", 300));
		// The taken items are still counted after the trip back to the garage.
		Assert.Equal(2, TempInventory.Instance.GetItemsCount());
		Scene.NoExceptions();
	}

	// The junkyard charges 47% instead of half.
	[Fact]
	public void TheJunkyardChargesFortySevenPercentAndLeavingWithoutPayingLeavesTheItemsBehind()
	{
		Barn(SceneType.Junkyard);
		TakeAll();
		UIManager.Get().Show("TakenItemsSummary");
		// The hood's 225 at 47% is 105 after rounding down, as the 112 above was, and the filter
		// adds 1, giving 106.
		Assert.Equal("106 $", Window("TakenItemsSummary/FinishRow/ValuePriceFinal").GetComponent<Text>().text);
		Window("TakenItemsSummary/FinishRow/QuitButton").GetComponent<ButtonAction>().SimulateClick();
		// Quitting without buying keeps the 1000 and drops the taken items.
		Assert.Equal(1000, GlobalData.GetPlayerMoney());
		Assert.Equal(0, TempInventory.Instance.GetItemsCount());
	}

	[Fact]
	public void PuttingAnItemBackTakesItOffTheBill()
	{
		Junk pile = Barn();
		TakeAll();
		// Clicking the first taken entry puts it back, so the pile, the temporary list and the
		// inventory each hold one item.
		Window("ItemsExchange/ContentInventory/ScrollRect/Content").GetChild(0).GetComponent<ButtonAction>().SimulateClick();
		Assert.Single(pile.ItemsInTrash);
		Assert.Equal(1, TempInventory.Instance.GetItemsCount());
		Assert.Single(Inventory.Get().GetItems());
	}

	// The auction room: its panel with the buttons and texts the inspector joins, the stage car loader, the car location window.
	void AuctionRoom(int money)
	{
		World.Scene("Auction_room_2");
		World.Base(ui =>
		{
			// A RectTransform is given because the window lives in the UI.
			Transform ask = new GameObject("CarLocationAskWindow", typeof(RectTransform)).transform;
			ask.SetParent(ui, false);
			ask.gameObject.AddComponent<CanvasGroup>();
			ask.gameObject.AddComponent<CarLocationAskWindow>();
			foreach (string n in new[] { "ParkingButton", "GarageButton" }) World.Ui<ButtonAction>(ask, n).gameObject.AddComponent<Button>();
		});
		World.Add<GameManager>("GameManager");
		World.Add<AchievementSystem>("AchievementSystem");
		World.Add<Raycast>("GameScript").gameObject.AddComponent<GameScript>().CurrentSceneType = SceneType.Auction;
		World.Money(money);
		Transform room = new GameObject("Room").transform;
		Transform panel = World.Ui<Transform>(room, "Canvas/AuctionsPanel");
		GameObject logic = new GameObject("AuctionLogic");
		logic.transform.SetParent(room, false);
		// The logic object stays inactive while its texts, buttons, images and stage loader are
		// set, so it wakes with all of them in place.
		logic.SetActive(false);
		AuctionLogic auction = logic.AddComponent<AuctionLogic>();
		foreach (string f in new[] { "TextCarName", "TextCarNo", "TextStartBid", "TextCurrentBid", "TextCarsToday", "TextCarEngine", "TextCarOddo", "TextCurrentBidder" })
			Rig.Set(auction, f, World.Ui<Text>(panel, f));
		foreach (string f in new[] { "ButtonSkipCar", "ButtonRaise", "ButtonStartAuction", "ButtonQuit" })
		{
			World.Ui<ButtonAction>(panel, f);
			Rig.Set(auction, f, World.Ui<Button>(panel, f));
		}
		World.Ui<Text>(panel, "ButtonRaise/Text");
		Rig.Set(auction, "Stars", Enumerable.Range(0, 5).Select(i => World.Ui<Image>(panel, "Star" + i)).ToArray());
		foreach (string f in new[] { "Timer", "Timer2", "ColorBG1", "ColorBG2" }) Rig.Set(auction, f, World.Ui<Image>(panel, f));
		Rig.Set(auction, "CarThumb", World.Ui<Image>(panel, "Thumb/CarThumb"));
		CarLoader stage = World.Add<CarLoader>("CarLoader");
		// The stage loader gets a ground position before the logic wakes.
		stage.groundPosition = new GameObject("Stage").transform;
		Rig.Set(auction, "carLoader", stage);
		logic.SetActive(true);
		Player.RunFrames(300);
	}

	Transform Panel(string name) { return GameObject.Find("Room").transform.Find("Canvas/AuctionsPanel/" + name); }

	void Press(string button) { Panel(button).GetComponent<ButtonAction>().SimulateClick(); }

	[Fact]
	public void OutbiddingTheComputerWinsTheCarAndPaysTheBid()
	{
		AuctionRoom(10000000);
		Assert.StartsWith("Coupe", Panel("TextCarName").GetComponent<Text>().text);
		Assert.True(Panel("ButtonStartAuction").GetComponent<ButtonAction>().interactable);
		int start = int.Parse(Panel("TextStartBid").GetComponent<Text>().text.Replace(" $", ""));
		Press("ButtonStartAuction");
		var ask = UIManager.Get().transform.Find("CarLocationAskWindow").GetComponent<CarLocationAskWindow>();
		int bid = 0;
		// Raises whenever the button allows, recording the shown bid each frame, until the
		// car-location window opens or 5000 frames pass.
		for (int i = 0; i < 5000 && !ask.IsActive(); i++)
		{
			if (Panel("ButtonRaise").GetComponent<ButtonAction>().interactable) Press("ButtonRaise");
			bid = int.Parse(Panel("TextCurrentBid").GetComponent<Text>().text.Replace(" $", ""));
			Player.RunFrames(1);
		}
		Assert.True(ask.IsActive());
		Assert.Equal("You", Panel("TextCurrentBidder").GetComponent<Text>().text);
		Assert.True(bid > start);
		// The money spent equals the last bid shown, which must exceed the starting bid.
		Assert.Equal(10000000 - bid, GlobalData.GetPlayerMoney());
		Scene.NoExceptions();
	}

	[Fact]
	public void RaiseIsOfferedOnlyWhenTheMoneyCoversTheRaisedBid()
	{
		AuctionRoom(0);
		int start = int.Parse(Panel("TextStartBid").GetComponent<Text>().text.Replace(" $", ""));
		// The raise step is read from the digits of the button label.
		int step = int.Parse(new string(Panel("ButtonRaise/Text").GetComponent<Text>().text.Where(char.IsDigit).ToArray()));
		// One less than start plus step must disable raising, and exactly that amount must enable
		// it; with a start of 1000 and a step of 100, 1099 disables and 1100 enables.
		World.Money(start + step - 1);
		Press("ButtonStartAuction");
		Player.RunFrames(1);
		Assert.False(Panel("ButtonRaise").GetComponent<ButtonAction>().interactable);
		World.Money(start + step);
		Player.RunFrames(1);
		Assert.True(Panel("ButtonRaise").GetComponent<ButtonAction>().interactable);
	}

	[Fact]
	public void TheLastCarCannotBeSkippedAndQuitGoesHome()
	{
		AuctionRoom(0);
		// Skipping is unavailable for the day's last car; quitting returns to the garage without
		// any charge.
		Assert.False(Panel("ButtonSkipCar").GetComponent<ButtonAction>().interactable);
		Press("ButtonQuit");
		Assert.True(Player.RunUntilSceneLoaded("garage", 500));
		Assert.Equal(0, GlobalData.GetPlayerMoney());
	}
}

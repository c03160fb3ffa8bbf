/*
 * Builds the garage scene from plain GameObjects and runs GameLoader's save and load against files
 * in the test folder. WorkshopScene creates the managers, UI tree and prefabs the game's code
 * looks up. Build adds the garage managers, car loaders, places and lifters, while Load adds the
 * part prefabs, completes the tutorials and calls RunLoad until GameLoader.isReady. ProfileTest
 * points the data path at SaveDir/data so that Profile can name profile 0's files. SaveLoadTests
 * save, call Player.Reset, rebuild with Build and RunLoad, then compare what comes back. They also
 * cover the tutorial and sandbox starts, test mode, track mileage and junkyard purchases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

// The game's scenes as the engine would load them (the garage, or the managers any scene with the player holds): the game's managers, one object each, with their inspector fields, and
// the UI prefabs (engine art) that the code instantiates, holding just the children it looks up.
internal static class WorkshopScene
{
	internal static GameLoader Build(int carLoaders = 0)
	{
		// Managers must run first, because the steps below call GameScript.Get, UIManager and the
		// other managers it creates.
		Managers(SceneType.Garage);
		foreach (Type t in new[] { typeof(CarLoaderPlaces), typeof(OrderGenerator), typeof(Warehouse), typeof(GroupInventory), typeof(GarageLook) })
			Add(t.Name, t);
		// A disabled component gets no Update calls, so no orders are generated during the test.
		OrderGenerator.Get().enabled = false;
		Rig.Set(Warehouse.Get(), "warehouseMenuDropdown", Warehouse.Get().gameObject.AddComponent<UnityEngine.UI.Dropdown>());
		// Tree returns the root it was given, so Find is needed to reach the new EngineStand leaf.
		Rig.Set(GameScript.Get(), "EngineStand", Tree(GameScript.Get().transform, "Stand/EngineStand").Find("Stand/EngineStand"));
		Add("Camera", typeof(Camera), typeof(FPSCamera)).gameObject.tag = "MainCamera";
		// The places hold the scene's car loaders before GameLoader wakes and stops them loading their own cars.
		CarLoaderPlaces places = CarLoaderPlaces.Get();
		// With carLoaders at 0 the array is empty, like a scene without cars. Loader i is named
		// #CarLoader(i+1), which matches the #CarLoader1.dat file the save test reads for loader
		// 0.
		places.carLoaders = new CarLoader[carLoaders];
		for (int i = 0; i < carLoaders; i++) places.carLoaders[i] = (CarLoader)Add("#CarLoader" + (i + 1), typeof(CarLoader));
		// One place per CarPlace value, in the order Enum.GetValues returns them; the lifter line
		// below indexes this array by (int)p.
		places.places = ((CarPlace[])Enum.GetValues(typeof(CarPlace))).Select(p => new GameObject(p.ToString()).transform).ToArray();
		// Add returns the first component, GameLoader, and GarageLevel sits on the same object.
		GameLoader gl = (GameLoader)Add("GameLoader", typeof(GameLoader), typeof(GarageLevel));
		gl.garageLevel = gl.GetComponent<GarageLevel>();
		gl.carLoader = places.carLoaders;
		// CarLifter1 to CarLifter3 become carLifter[0] to carLifter[2], so the tests use
		// carLifter[0] for CarLifter1.
		gl.carLifter = new[] { CarPlace.CarLifter1, CarPlace.CarLifter2, CarPlace.CarLifter3 }.Select(p => places.places[(int)p].gameObject.AddComponent<CarLifter>()).ToArray();
		return gl;
	}

	// What every scene with the player in it holds: profile, UI (HUD, popups, car info and ask windows), input, sound.
	internal static void Managers(SceneType sceneType)
	{
		var localization = new GameObject("Localization");
		// The object is inactive when the component is added, so localizeOnAwake is set before
		// Awake runs on activation.
		localization.SetActive(false);
		Rig.Set(localization.AddComponent<Localization>(), "localizeOnAwake", true);
		localization.SetActive(true);
		foreach (Type t in new[] { typeof(ProfileManager), typeof(Inventory), typeof(ScreenFader), typeof(GameMode), typeof(GameInventory),
			typeof(SoundManager), typeof(AchievementSystem), typeof(GameManager) })
			Add(t.Name, t);
		var ui = new GameObject("UIManager");
		// UIManager's object stays inactive while its tree is built, and the UIManager component
		// is added last, so it wakes with every child in place.
		ui.SetActive(false);
		ui.transform.parent = new GameObject("UI").transform;
		// Each path finds or creates its children and adds the listed components. Naming
		// RectTransform in a path makes every child created for that path a RectTransform.
		Tree(ui.transform, "Popup/PopupElements", "CanvasInventory/Inventory/Content/ScrollRect/Content", "Ask", "Info", "Blocker", "TutorialWarning",
			"ErrorInfoWindow/Text2:Text", "ErrorInfoWindow/Option1Button:ButtonAction", "ErrorInfoWindow/Option2Button:ButtonAction",
			"StatsContainer:HorizontalLayoutGroup", "StatsContainer/Experience/ToNextLevel:Text",
			"CarLocationAskWindow:RectTransform,CanvasGroup,CarLocationAskWindow", "CarLocationAskWindow/ParkingButton:Button,ButtonAction",
			"CarLocationAskWindow/GarageButton:Button,ButtonAction", "CarInfo:CanvasGroup,CarInfoWindow", "CarInfo/MainInfo/BookmarkSprite/CarName:Text",
			"CarInfo/MainInfo/CarColor:Image", "CarInfo/MainInfo/CarFactoryColor:Image",
			"CarInfo/MainInfo/ValueOddo:Text", "CarInfo/MainInfo/CarPreview:Image", "CarInfo/EngineInfo/EngineName:Text", "CarInfo/EngineInfo/ValueMaxPower:Text",
			"CarInfo/EngineInfo/ValueMaxTorque:Text", "CarInfo/EngineInfo/EngineMask/EnginePreview:Image", "CarInfo/EngineInfo/EngineChart:LineChart",
			"CarInfo/EngineInfo/TextFactoryPower:Text", "CarInfo/EngineInfo/Scroll View:Scrollbar,TextScroller", "CarInfo/EngineInfo/Scroll View/Viewport/ValueSwapOptions:Text",
			"CarInfo/PartsList/Content/ScrollRect/Content", "CarInfo/BuyCarRow/ValuePrice:Text", "CarInfo/BuyCarRow/ValueNegotiateChance:Text", "CarInfo/BuyCarRow/BG1",
			"CarInfo/BuyCarRow/NegotiateChance", "CarInfo/BuyCarRow/NegotiateButton", "CarInfo/BuyCarRow/BuyButton:ButtonAction",
			"CarInfo/SellCarRow/ValueRestorationBonus:Text", "CarInfo/SellCarRow/ValuePrice:Text", "CarInfo/SellCarRow/SellButton:ButtonAction",
			"CarInfo/MoveCarRow/TestDriveButton", "CarInfo/MoveCarRow/MoveToGarageButton:ButtonAction", "CarInfo/MoveCarRow/ValuePrice:Text", "CarInfo/JobAdditional",
			"CarInfo/OrderList/TasksList/LayoutGroup:VerticalLayoutGroup", "CarInfo/FinishOrderRow");
		foreach (string stat in new[] { "Money", "Experience", "Level", "Orders" })
			Tree(ui.transform, "StatsContainer/" + stat + "/Current:Text", "StatsContainer/" + stat + "/Current/Add:Text,Outline");
		foreach (string bar in new[] { "Body", "Parts", "Frame", "Interior" })
			Tree(ui.transform, "CarInfo/MainInfo/" + bar + "ConditionBar/ValueConditionPercentage:Text", "CarInfo/MainInfo/" + bar + "ConditionBar/ImageCondition:Image");
		Tree(ui.transform, "ParkingMenu:CanvasGroup,ParkingMenu", "ParkingMenu/ParkingList/LayoutGroup:UIListManager", "ParkingMenu/ParkingDetails/ParkingName:Text",
			"ParkingMenu/ParkingDetails/GoToParkingButton:ButtonAction", "ParkingMenu/ParkingDetails/BuyParkingButton:ButtonAction");
		// Floor0 to Floor13 rows, each a UIElement with ValueCars and Name texts; Car0 to Car11
		// follow in the details list.
		for (int i = 0; i < 14; i++)
			Tree(ui.transform, "ParkingMenu/ParkingList/LayoutGroup/Floor" + i + ":UIElement", "ParkingMenu/ParkingList/LayoutGroup/Floor" + i + "/ValueCars:Text",
				"ParkingMenu/ParkingList/LayoutGroup/Floor" + i + "/Name:Text");
		for (int i = 0; i < 12; i++)
			Tree(ui.transform, "ParkingMenu/ParkingDetails/LayoutGroup/Car" + i + "/CarName:Text", "ParkingMenu/ParkingDetails/LayoutGroup/Car" + i + "/EngineName:Text",
				"ParkingMenu/ParkingDetails/LayoutGroup/Car" + i + "/CarColor:Image");
		// The list manager's elements are gathered after all Tree calls, so they include every
		// Floor row; passing true also finds inactive ones.
		Rig.Set(ui.GetComponentInChildren<UIListManager>(true), "elements", ui.GetComponentsInChildren<UIElement>(true).ToList());
		// Every ButtonAction in the tree starts interactable, so the tests can press them.
		foreach (ButtonAction b in ui.GetComponentsInChildren<ButtonAction>(true)) b.interactable = true;
		Rig.Set(ui.GetComponentInChildren<TextScroller>(true), "scrollbar", ui.GetComponentInChildren<UnityEngine.UI.Scrollbar>(true));
		// These windows start hidden, so the tests can assert that activeSelf turns true when the
		// game opens one.
		foreach (string window in new[] { "TutorialWarning", "ErrorInfoWindow", "CarInfo", "ParkingMenu" })
			ui.transform.Find(window).gameObject.SetActive(false);
		ui.AddComponent<UIManager>();
		ui.SetActive(true);
		// Each prefab is registered in Resources.assets under its load path, where the game's
		// lookups find it.
		Prefab("UI/PopupElement", "Content/Text:Text", "Content/Title:Text");
		Prefab("UI/PopupElementGameMode", ":PopupBehaviour", "Content/Text:Text");
		Prefab("UI/NewInventoryItem", ":ButtonAction", "InventoryItem:Image", "Text:Text", "Condition:Image", "ConditionPercentage:Text", "ConditionText:Text",
			"LiveryIcon", "QualityCorner:Image", "QualityCorner/QualityText:Text", "TuningCorner", "TuningCorner/TuningText:Text", "Color:Image",
			"OptimizedBG:Image", "Brand:Image");
		Prefab("UI/PartBar", "PartName:Text", "ConditionBar/ImageCondition:Image", "ConditionBar/ValueConditionPercentage:Text", "Quality:Text");
		Prefab("UI/NewAskWindow", ":AskWindowBehaviour", "Text:Text");
		Prefab("UI/NewInformationWindow", ":AskWindowBehaviour", "Text:Text");
		// GameScript is added after the UI and the other managers, and its scene type is set once
		// it exists.
		Add("GameScript", typeof(GameScript), typeof(Raycast));
		GameScript.Get().CurrentSceneType = sceneType;
	}

	// A scene object with its components as the engine loads them: serialized lists and arrays empty, not null.
	internal static Component Add(string name, params Type[] types)
	{
		var go = new GameObject(name);
		// The object stays inactive while the components are added and their serialized arrays and
		// lists are filled, so no Awake sees a null collection.
		go.SetActive(false);
		foreach (Type t in types)
		{
			Component c = go.AddComponent(t);
			// Only public or [SerializeField] fields that are null and are arrays or List<T> are
			// filled: arrays get a zero-length array, lists a new empty list. Lists already set by
			// an initializer and all other fields are left alone.
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
		}
		go.SetActive(true);
		// Returns the component of the first type given; callers cast it.
		return go.GetComponent(types[0]);
	}

	// Children under root by path, each "a/b:Component" ("" for root itself).
	internal static Transform Tree(Transform root, params string[] paths)
	{
		foreach (string p in paths)
		{
			// A path such as "ErrorInfoWindow/Text2:Text" splits into ErrorInfoWindow, then Text2
			// under it, which gets a Text component. Without a colon, only the children are made.
			string[] parts = p.Split(':');
			Transform t = root;
			// RemoveEmptyEntries leaves an empty path on the root itself, so ":PopupBehaviour"
			// adds its component to the prefab's root.
			foreach (string n in parts[0].Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				// Existing children are reused, so paths sharing a prefix build a single tree.
				Transform child = t.Find(n);
				if (child == null)
				{
					child = new GameObject(n, p.Contains("RectTransform") ? typeof(RectTransform) : typeof(Transform)).transform;
					child.SetParent(t, false);
				}
				t = child;
			}
			if (parts.Length > 1)
				foreach (string c in parts[1].Split(',').Where(c => c != "RectTransform"))
					t.gameObject.AddComponent(typeof(GameLoader).Assembly.GetTypes().First(x => x.Name == c && typeof(Component).IsAssignableFrom(x)));
		}
		return root;
	}

	internal static GameObject Prefab(string path, params string[] paths)
	{
		// The object is named after the last path segment, so "UI/PopupElement" gives
		// PopupElement. A path without a slash keeps its whole name, because LastIndexOf returns
		// -1.
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.SetActive(false);
		// Tree returns the prefab's root, so this activates the prefab only after all its children
		// and components exist.
		Tree(go.transform, paths).gameObject.SetActive(true);
		// Replaces any earlier asset registered under the same path.
		Resources.assets[path] = go;
		return go;
	}

	// Placeholders for the car part prefabs (art) that the test car's config names, with the children CarLoader looks up.
	internal static void CarParts()
	{
		// #Dummy carries the three children under walNapedowy_1(0) that the loader looks up; the
		// other names get empty prefabs.
		Prefab("#Dummy", "walNapedowy_1(0)/koncowka_tyl", "walNapedowy_1(0)/koncowka_przod", "walNapedowy_1(0)/srodek_tyl");
		foreach (string n in new[] { "tire_standard", "rim_17", "seat_standard", "steering_wheel_standard", "bench_standard" })
			Prefab(n);
		// The engine holds a single alternator_1 PartScript, whose path engine_i4/alternator_1 the
		// save test looks up.
		Prefab("engine_i4", "alternator_1:PartScript");
	}

	// A new game without the tutorial (as the difficulty menu starts it), the garage loaded.
	internal static GameLoader Load(int carLoaders = 0, Action<GameLoader> setup = null)
	{
		GameLoader gl = Build(carLoaders);
		// setup runs after the scene is built but before the part prefabs and the load, so a test
		// can change GameLoader first.
		setup?.Invoke(gl);
		CarParts();
		// Completing and saving every tutorial makes this a new game without the tutorial.
		// Skipping these two lines loads the tutorial cars instead, as the tutorial test shows.
		Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		Singleton<TutorialManager>.Instance.Save();
		RunLoad(gl);
		return gl;
	}

	internal static CarLoader LoadCar(CarLoader cl, string car)
	{
		cl.StartCoroutine(cl.LoadCar(car));
		// Polls up to 200 frames for the coroutine to finish loading; the assert fails the test if
		// the car never loads.
		for (int i = 0; i < 200 && !cl.IsCarLoaded(); i++) Player.RunFrames(1);
		Assert.True(cl.IsCarLoaded());
		return cl;
	}

	// The player's pointer on the car's hood, as the raycast reports it.
	internal static void PointAt(CarLoader car)
	{
		GameScript.Get().ReloadCarsOnScene();
		// The hood is found under the loaded model's clone and reported as "#hood" with no extra
		// data.
		GameScript.Get().SetIOMouseOver(car.GetRoot().transform.Find("model(Clone)/hood").gameObject, "#hood", null);
	}

	// Runs the scene's start until GameLoader has restored the save.
	internal static void RunLoad(GameLoader gl)
	{
		// Runs at most 2000 frames and stops as soon as GameLoader sets isReady.
		for (int i = 0; i < 2000 && !gl.isReady; i++) Player.RunFrames(1);
		Assert.True(gl.isReady);
	}
}

// Saves go to a folder inside the test's own folder, so the profile backup beside it is removed with it.
public abstract class ProfileTest : GameTest
{
	/// <summary>
	/// Set in the base constructor, so the path is in place before any test body builds the scene.
	/// </summary>
	protected ProfileTest() { Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", Path.Combine(SaveDir, "data")); }

	/// <summary>
	/// Always resolves to profile 0's folder under the data path.
	/// </summary>
	protected string Profile(string file) { return Path.Combine(SaveDir, "data", "profile0", file); }
}

public class SaveLoadTests : ProfileTest
{
	[Fact]
	public void SaveWritesTheCarItsPlaceTheInventoryMoneyParkingPlaceholdersAndDate()
	{
		// One car loader; the car is loaded and each value below is changed before Save, so every
		// change can be found in the files.
		GameLoader gl = WorkshopScene.Load(1);
		CarLoader car = WorkshopScene.LoadCar(gl.carLoader[0], "car_coupe");
		car.SetMileage(4321);
		CarLoaderPlaces.Get().ChangeGroundPosition(car, -1, CarPlace.CarLifter2);
		car.GetEngine().GetComponentInChildren<PartScript>().SetCondition(0.35f);
		GlobalData.SetPlayerMoney(12345);
		Inventory.Get().Add("tarczaWentylowana_1", 0.5f, Color.white, false, false);
		Inventory.Get().Add("filtrOleju_1", 0.25f, Color.white, false, false);
		// One empty placeholder and one with content: the save rewrites the empty one as "-" and
		// leaves the other as it is.
		File.WriteAllText(Profile("#ParkingLvl1CarLoader3.dat"), "");
		File.WriteAllText(Profile("#ParkingLvl1CarLoader4.dat"), "car");
		Assert.True(gl.Save());

		// Read back as the load reads them.
		NewCarData saved = new NewCarData().Load(0, "#CarLoader1.dat");
		Assert.Equal(("car_coupe", 4321), (saved.carToLoad, saved.mileage));
		// The condition is found through the part's index in the parallel path and condition
		// lists.
		Assert.Equal(0.35f, saved.partsConditionList[saved.partsPathList.IndexOf("engine_i4/alternator_1")]);
		Assert.Equal((int)CarPlace.CarLifter2, new NewCarLoaderData().Load(0).position[0]);
		Assert.Equal(12345, new NewGlobalDataWrapper().Load(0).playerMoney);
		// The items are sorted by ID, so the order in which the inventory saves them does not
		// matter.
		Assert.Equal(new[] { ("filtrOleju_1", 0.25f), ("tarczaWentylowana_1", 0.5f) },
			new NewInventoryData().Load(0, "inventory.dat").inventoryList.Select(i => (i.ID, i.Condition)).OrderBy(i => i.ID));
		Assert.Equal("-", File.ReadAllText(Profile("#ParkingLvl1CarLoader3.dat")));
		Assert.Equal("car", File.ReadAllText(Profile("#ParkingLvl1CarLoader4.dat")));
		// Placeholders are written up to #ParkingLvl1CarLoader167 and no further, so 168 must not
		// exist.
		Assert.Equal("-", File.ReadAllText(Profile("#ParkingLvl1CarLoader167.dat")));
		Assert.False(File.Exists(Profile("#ParkingLvl1CarLoader168.dat")));
		// A four-digit year, two-digit month and day, and an hour of one or two digits.
		Assert.Matches(@"^\d{4}-\d\d-\d\d \d{1,2}:\d\d:\d\d$", File.ReadAllText(Profile("lastSave.txt")));
		// The save's popup is the first child of Popup/PopupElements.
		Transform popup = UIManager.Get().transform.Find("Popup/PopupElements").GetChild(0);
		Assert.Equal("Game saved", popup.Find("Content/Title").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("Saved.", popup.Find("Content/Text").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void SavedMoneyExpInventoryAndCarOnItsRaisedLifterComeBackOnLoad()
	{
		GameLoader gl = WorkshopScene.Load(1);
		WorkshopScene.LoadCar(gl.carLoader[0], "car_coupe").SetMileage(4321);
		CarLoaderPlaces.Get().ChangeGroundPosition(gl.carLoader[0], -1, CarPlace.CarLifter1);
		// Each Action(0) is followed by 200 frames for the lift to move; after the second call it
		// must be Up when saved.
		gl.carLifter[0].Action(0);
		Player.RunFrames(200);
		gl.carLifter[0].Action(0);
		Player.RunFrames(200);
		GlobalData.SetPlayerMoney(12345);
		GlobalData.AddPlayerExp(300);
		Inventory.Get().Add("tarczaWentylowana_1", 0.5f, Color.white, false, false);
		Assert.True(gl.Save());

		// Reset drops the scene, and Build with CarParts makes a fresh one. Money and exp are then
		// set to other values, so the load must overwrite them.
		Player.Reset();
		gl = WorkshopScene.Build(1);
		WorkshopScene.CarParts();
		GlobalData.SetPlayerMoney(1);
		GlobalData.AddPlayerExp(5);
		WorkshopScene.RunLoad(gl);
		Player.RunFrames(100);
		Assert.Equal(12345, GlobalData.GetPlayerMoney());
		Assert.Equal(300, GlobalData.GetPlayerExp());
		Assert.Equal(0.5f, Assert.Single(Inventory.Get().GetItems("tarczaWentylowana_1")).Condition);
		Assert.Equal("car_coupe", gl.carLoader[0].carToLoad);
		Assert.Equal(4321, gl.carLoader[0].GetMileage());
		Assert.Equal(CarPlace.CarLifter1, (CarPlace)gl.carLoader[0].GetPlaceNo());
		Assert.Equal(gl.carLoader[0], gl.carLifter[0].GetConnectedCarLoader());
		Assert.Equal(CarLifterState.Up, gl.carLifter[0].GetCarLifterState());
		// The HUD shows the loaded money with a thousands separator.
		Assert.Equal("12,345", UIManager.Get().transform.Find("StatsContainer/Money/Current").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void NewGameWithTutorialPutsTheTutorialCarsOnLifters1And2AndUnlocksAllUpgrades()
	{
		// Without Load's tutorial steps, RunLoad starts a game with the tutorial, putting its two
		// cars on the first two lifters.
		GameLoader gl = WorkshopScene.Build(2);
		gl.carLoader[0].gameObject.AddComponent<CarDebug>();
		WorkshopScene.CarParts();
		WorkshopScene.RunLoad(gl);
		Assert.True(UIManager.Get().transform.Find("TutorialWarning").gameObject.activeSelf);
		Assert.Equal(3f, Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade"));
		// The shipped tutorial cars: car_boltcape on lifter 1, car_mayenm3 in its config version 1 on lifter 2.
		Assert.Equal(("car_boltcape", 0, "Bolt Cape 1.6"), (gl.carLoader[0].carToLoad, gl.carLoader[0].ConfigVersion, gl.carLoader[0].GetNameWithSufix()));
		Assert.Equal(("car_mayenm3", 1, "Mayen M3 2.0"), (gl.carLoader[1].carToLoad, gl.carLoader[1].ConfigVersion, gl.carLoader[1].GetNameWithSufix()));
		Assert.Same(gl.carLoader[0], gl.carLifter[0].GetConnectedCarLoader());
		Assert.Same(gl.carLoader[1], gl.carLifter[1].GetConnectedCarLoader());
	}

	[Fact]
	public void ACarWhoseConfigFailsIsReportedAfterLoad()
	{
		GameLoader gl = WorkshopScene.Load(1);
		// The car is saved with config version 7. On reload its config fails, so the loader is
		// left empty and the error window lists the car.
		WorkshopScene.LoadCar(gl.carLoader[0], "car_coupe").ConfigVersion = 7;
		gl.Save();

		Player.Reset();
		gl = WorkshopScene.Build(1);
		WorkshopScene.RunLoad(gl);
		Player.RunFrames(100);
		Assert.Equal("", gl.carLoader[0].carToLoad);
		Transform window = UIManager.Get().transform.Find("ErrorInfoWindow");
		Assert.True(window.gameObject.activeSelf);
		// Each failed car appears as " - " plus its name and a newline.
		Assert.Equal(" - car_coupe\n", window.Find("Text2").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void SandboxSkipsTheTutorialAndGivesTheTopLevelAndUnlimitedMoney()
	{
		GameLoader gl = WorkshopScene.Build();
		// Set before RunLoad. The finally block restores Normal and reloads GlobalData, because
		// DifficultyManager is a singleton whose state would otherwise carry into later tests.
		Singleton<DifficultyManager>.Instance.SetDifficultyLevel(DifficultyLevel.Sandbox);
		try
		{
			WorkshopScene.RunLoad(gl);
			Assert.False(UIManager.Get().transform.Find("TutorialWarning").gameObject.activeSelf);
			Assert.Equal(55, GlobalData.GetPlayerLevel());
			Assert.True(GameSettings.UnlimitedMoney);
			// Sandbox is written to the profile's difficulty.txt as "3".
			Assert.Equal("3", File.ReadAllText(Profile("difficulty.txt")));
		}
		finally
		{
			Singleton<DifficultyManager>.Instance.SetDifficultyLevel(DifficultyLevel.Normal);
			Singleton<DifficultyManager>.Instance.ActivateDifficultyLevel();
			GlobalData.Load();
		}
	}

	[Fact]
	public void TestModeAddsExpAndMoneyOnTopAndUnlocksEverything()
	{
		GameLoader gl = WorkshopScene.Load();
		GlobalData.SetPlayerMoney(100);
		int exp = GlobalData.GetPlayerExp();
		// One frame of the coroutine is enough: money becomes 100 + 500000 = 500100, and exp rises
		// by 10000.
		gl.StartCoroutine(gl.LoadTestMode());
		Player.RunFrames(1);
		Assert.Equal(500100, GlobalData.GetPlayerMoney());
		Assert.Equal(exp + 10000, GlobalData.GetPlayerExp());
		Assert.Equal(3f, Singleton<UpgradeSystem>.Instance.GetUpgradeValue("garage_upgrade"));
		Assert.True(Singleton<TutorialManager>.Instance.AllTutorialsComplete());
	}

	[Fact]
	public void MileageDrivenOnTheTrackIsAddedOnceToTheCarThatDroveIt()
	{
		GameLoader gl = WorkshopScene.Load(2);
		WorkshopScene.LoadCar(gl.carLoader[0], "car_coupe").SetMileage(1000);
		WorkshopScene.LoadCar(gl.carLoader[1], "car_coupe").SetMileage(1000);
		gl.Save();
		// Loader 2's name and 25 new miles set up a return from the track. The next load adds them
		// only to that loader, 1000 + 25 = 1025, and resets NewMileage to 0.
		GlobalData.SelectedCarLoader = "#CarLoader2";
		GlobalData.NewMileage = 25;

		Player.Reset();
		gl = WorkshopScene.Build(2);
		WorkshopScene.CarParts();
		WorkshopScene.RunLoad(gl);
		Assert.Equal(1000, gl.carLoader[0].GetMileage());
		Assert.Equal(1025, gl.carLoader[1].GetMileage());
		Assert.Equal(0, GlobalData.NewMileage);
		// Cleared here so the selection does not carry into later tests.
		GlobalData.SelectedCarLoader = string.Empty;
	}

	[Fact]
	public void ItemsPaidForAtTheJunkyardJoinTheSavedInventoryBackInTheGarage()
	{
		// The inventory saved before the trip, and the items the junkyard left in the basket that outlives the scene change.
		new NewInventoryData { inventoryList = new List<NewInventoryItem> { new NewInventoryItem("tarczaWentylowana_1", 0.5f, true) } }.Save(0, "inventory.dat");
		TempInventory.Instance.AddItem(new NewInventoryItem("car_coupe-hood", 0.5f, true));
		TempInventory.Instance.AddItem(new NewInventoryItem("filtrOleju_1", 0.02f, true));
		// The load merges the basket into the saved inventory, giving three items, and leaves the
		// basket empty.
		WorkshopScene.Load();
		Assert.Equal(new[] { "car_coupe-hood", "filtrOleju_1", "tarczaWentylowana_1" }, Inventory.Get().GetItems().Select(i => i.ID).OrderBy(id => id));
		Assert.Equal(0, TempInventory.Instance.GetItemsCount());
	}
}

/*
 * Builds a one-car garage in code and checks part handling on it. Garage.Build makes the prefabs,
 * UI windows, managers, eight garage places and a CarLoader, then runs ten frames so the
 * components wake and load the car. Tests may change prefab art before Build, because Prefabs
 * returns early once "#Dummy" is registered and so keeps those changes. Click and pie picks stand
 * in for the raycast and player input. The tests check mounting, part switching, inventory and
 * group contents, engine removal by crane, engine swaps and the engine stand.
 */
using System.Linq;
using System.Reflection;
using Host;
using Mk2.Scripting;
using UnityEngine;
using Xunit;

// A garage with one loaded car, built as the engine would join the scene objects.
public static class Garage
{
	/// <summary>
	/// Script, Car and Places are set by each Build and shared by every test that builds
	/// afterwards.
	/// </summary>
	public static GameScript Script;
	public static CarLoader Car;
	public static Transform[] Places;
	static GameObject holder;
	// An inventory entry's children, as the item prefab and the chooser's preview hold them.
	static readonly string[] Item = { "InventoryItem:Image", "Text:Text", "Condition:Image", "ConditionPercentage:Text", "ConditionText:Text", "LiveryIcon",
		"QualityCorner:Image", "QualityCorner/QualityText:Text", "TuningCorner/TuningText:Text", "Color:Image", "OptimizedBG:Image", "Brand:Image" };

	// Part prefabs are art: plain objects named as the car config asks for.
	public static void Prefabs()
	{
		// The early return makes repeated calls free, and it keeps art edits made between a test's
		// own Prefabs call and Build.
		if (Resources.assets.ContainsKey("#Dummy"))
			return;
		// The part config's names become seven plain objects, each registered by its own name.
		foreach (string n in new[] { "#Dummy", "tire_standard", "rim_17", "seat_standard", "steering_wheel_standard", "bench_standard", "engine_i4" })
			Prefab(n, new GameObject(n));
		// A sized rim has a centre and a width mesh (a rim without children is a one-piece wheel).
		TrackRig.Tree((GameObject)Resources.assets["rim_17"], "srodek:SkinnedMeshRenderer", "szerokosc:SkinnedMeshRenderer");
		((GameObject)Resources.assets["tire_standard"]).AddComponent<SkinnedMeshRenderer>();
		// The config's placeholder stands in for the suspension sets too, which carry a box collider.
		((GameObject)Resources.assets["#Dummy"]).AddComponent<BoxCollider>();
		// The shaft and its three children hang under "#Dummy", so every use of the placeholder
		// carries them.
		var shaft = new GameObject("walNapedowy_1(0)");
		shaft.transform.SetParent(((GameObject)Resources.assets["#Dummy"]).transform, false);
		foreach (string j in new[] { "koncowka_tyl", "koncowka_przod", "srodek_tyl" })
			new GameObject(j).transform.SetParent(shaft.transform, false);
	}

	// Registers an engine-built prefab: kept out of the running scene under an inactive holder, itself active like a prefab asset.
	public static GameObject Prefab(string path, GameObject go)
	{
		// A holder destroyed with an earlier scene compares equal to null under Unity's overloaded
		// equality, so a new inactive holder is made.
		if (holder == null)
		{
			holder = new GameObject("Prefabs");
			holder.SetActive(false);
		}
		// Passing false keeps the object's local transform as it was under the holder, and a later
		// call with the same path replaces the registered entry.
		go.transform.SetParent(holder.transform, false);
		Resources.assets[path] = go;
		return go;
	}

	// Puts parts of the catalogue on the engine prefab, each a PartScript under the engine.
	public static void EngineParts(params string[] ids)
	{
		// Prefabs runs first so that engine_i4 exists. The parts go on the shared prefab, so every
		// car built later carries them, and a repeated id adds a second part.
		Prefabs();
		foreach (string id in ids)
			new GameObject(id).AddComponent<PartScript>().transform.SetParent(((GameObject)Resources.assets["engine_i4"]).transform, false);
	}

	public static CarLoader Build()
	{
		Prefabs();
		// The platform input outlives a scene: buttons an earlier run held are let go.
		foreach (string action in new[] { "UIEnter", "ActionMechanic", "PieMenu", "UISubmit", "ExitFromMechanic" })
			Rewired.ReInput.players.GetPlayer(0).SetButton(action, false);
		// The UI windows exist before the UIManager wakes and registers them.
		GameObject ui = new GameObject("UIManager", typeof(RectTransform));
		TrackRig.Tree(ui, "CanvasInventory/Inventory/Content/ScrollRect/Content", "CanvasWarehouse/Warehouse/ContentWarehouse/ScrollRect/Content",
			"CanvasWarehouse/Warehouse/ContentInventory/ScrollRect/Content", "NewChooseItemsMenu:CanvasGroup", "NewChooseItemsMenu/ItemPreview/Preview:ButtonAction,Button", "NewChooseItemsMenu/ItemPreview/NewInventoryItem",
			"NewChooseItemsMenu/ItemPreview/NewInventoryGroupItem", "NewChooseItemsMenu/SmallItems/Scroll View/Viewport/Content", "ItemsToChoose/SmallItems/Scroll View/Viewport/Content",
			"ItemsToChoose/SmallItems/Scroll View/Frame1", "ItemsToChoose:ItemsToChoose,CanvasGroup", "NewChooseItemsMenu/WindowTitle:Text,TextLocalize", "ExamineReport:ExamineReport,CanvasGroup", "ExamineReport/MainWindow/PartsList/Content/ScrollRect/Content",
			"ExamineReport/Buttons/TextExamineReport:Text", "ExamineReport/Buttons/CloseButton:ButtonAction", "Blocker", "Info", "CreateGroupMenu:CanvasGroup");
		// The chooser's preview of the picked entry (the first child of ItemPreview).
		GameObject preview = ui.transform.Find("NewChooseItemsMenu/ItemPreview/Preview").gameObject;
		TrackRig.Tree(preview, Item);
		TrackRig.Tree(preview, "InventoryItem:AspectRatioFitter", "QualityBG:Image", "QualityValue:Text", "ConditionBackground", "ConditionBG", "ColorBG", "ColorText",
			"EngineChartBG", "EngineChart", "EnginePowerBG", "TextFactoryPower", "ValueMaxPower:Text", "ValueMaxTorque:Text");
		// Each manager gets its own object named after its type, except UIManager, which goes on
		// the ui root so it sits above the windows built there.
		foreach (System.Type t in new[] { typeof(ProfileManager), typeof(Localization), typeof(GameInventory), typeof(CarBundleLoader), typeof(Inventory),
			typeof(GroupInventory), typeof(GameMode), typeof(UIManager), typeof(GameManager), typeof(SoundManager), typeof(AchievementSystem) })
			TrackRig.Add(t == typeof(UIManager) ? ui : new GameObject(t.Name), t);
		// The part bar, group item, information window and inventory item are registered under UI/
		// paths. The group item and the inventory item share the Item children.
		GameObject bar = Prefab("UI/PartBar", new GameObject("PartBar", typeof(RectTransform)));
		TrackRig.Tree(bar, "ConditionBar/ImageCondition:Image", "ConditionBar/ValueConditionPercentage:Text", "PartName:Text");
		GameObject group = Prefab("UI/NewInventoryGroupItem", new GameObject("NewInventoryGroupItem", typeof(RectTransform), typeof(ButtonAction)));
		TrackRig.Tree(group, Item);
		TrackRig.Tree(group, "Item1:Image", "Item2:Image", "Item3:Image", "Item4:Image");
		TrackRig.Tree(Prefab("UI/NewInformationWindow", new GameObject("NewInformationWindow", typeof(RectTransform), typeof(AskWindowBehaviour))), "Text:Text");
		TrackRig.Tree(Prefab("UI/NewInventoryItem", new GameObject("NewInventoryItem", typeof(RectTransform), typeof(ButtonAction))), Item);
		// The garage places, in CarPlace order; the lifts carry a CarLifter with a "#lifter" switch.
		Places = new Transform[8];
		// Places 0 to 7 stand 5 units apart on x, so place i is at x = 5i. Indices 2 to 4 get a
		// CarLifter and a "#lifter" child.
		for (int i = 0; i < 8; i++)
		{
			Places[i] = new GameObject(((CarPlace)i).ToString()).transform;
			Places[i].position = new Vector3(i * 5f, 0f, 0f);
			if (i >= 2 && i <= 4)
			{
				Places[i].gameObject.AddComponent<CarLifter>();
				new GameObject("#lifter", typeof(InteractiveObject)).transform.SetParent(Places[i], false);
			}
		}
		// The car loads car_coupe on start, with CarLifter1 as both its ground position and its
		// load place.
		Car = new GameObject("CarLoader").AddComponent<CarLoader>();
		Car.carToLoad = "car_coupe";
		Car.loadOnStart = true;
		Car.addInteractiveObject = true;
		Car.groundPosition = Places[(int)CarPlace.CarLifter1];
		Car.SetupLoadPlace((int)CarPlace.CarLifter1);
		// CarLoaderPlaces ties the single loader to the eight places.
		CarLoaderPlaces places = new GameObject("CarLoaderPlaces").AddComponent<CarLoaderPlaces>();
		places.carLoaders = new[] { Car };
		places.places = Places;
		Script = new GameObject("GameScript").AddComponent<GameScript>();
		Script.CurrentSceneType = SceneType.Garage;
		// Ten frames let the new components wake and the car load before the test uses it.
		Player.RunFrames(10);
		// GameLoader marks the garage ready once it has loaded.
		GameManager.IsGameReady = true;
		return Car;
	}

	// Points at an object of the car as the raycast would, then clicks (0) or holds (1).
	public static void Click(string type, int no)
	{
		// Substring(1) drops the leading '#', so "#door_front_left" finds the part
		// door_front_left. The handle's InteractiveObject is passed along with the type.
		GameObject go = Car.GetCarPart(type.Substring(1)).handle;
		Script.SetIOMouseOver(go, type, go.GetComponent<InteractiveObject>());
		Script.ClickIO(no);
	}
}

public class PartsTests : GameTest
{
	[Fact]
	public void ADoorTakenOffGoesToTheInventoryAndMountsBackFromIt()
	{
		CarLoader car = Garage.Build();
		GameMode.Get().SetCurrentMode(gameMode.GarageDisassemble);
		// A hold (1) on the door in disassembly takes off the door and its window, and both go to
		// the inventory.
		Garage.Click("#door_front_left", 1);
		Player.RunFrames(5);
		Assert.True(car.IsPartUnmounted("door_front_left"));
		Assert.True(car.IsPartUnmounted("window_door_front_left"));
		NewInventoryItem door = Inventory.Get().GetItems("car_coupe-door_front_left").Single();
		Assert.Contains("car_coupe-window_door_front_left", Inventory.Get().GetItems("All").Select(i => i.ID));

		Player.RunFrames(80);
		GameMode.Get().SetCurrentMode(gameMode.GarageAssemble);
		Garage.Click("#door_front_left", 1);
		Player.RunFrames(2);
		// The chooser lists the door; Enter confirms its preview.
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
		// UIEnter is held for one frame and then released, so the chooser sees a single press.
		Rewired.ReInput.players.GetPlayer(0).SetButton("UIEnter", true);
		Player.RunFrames(1);
		Rewired.ReInput.players.GetPlayer(0).SetButton("UIEnter", false);
		Player.RunFrames(5);
		Assert.False(car.IsPartUnmounted("door_front_left"));
		// Mounting uses the door from the inventory, leaving none of that ID.
		Assert.Empty(Inventory.Get().GetItems("car_coupe-door_front_left"));
	}

	[Fact]
	public void ASeatTakenOffInsideTheCarMountsBackOntoTheInteriorLayer()
	{
		Garage.Prefabs();
		// The seat art: an interactive object with its mesh, on the interior layer.
		GameObject art = (GameObject)Resources.assets["seat_standard"];
		art.AddComponent<InteractiveObject>();
		art.AddComponent<MeshRenderer>();
		// The art is on layer 13. After removal the handle is expected on layer 14, and back on 13
		// once mounted again.
		art.layer = 13;
		CarLoader car = Garage.Build();
		GameMode.Get().SetCurrentMode(gameMode.InteriorDisassemble);
		Garage.Click("#seatLeft", 1);
		Player.RunFrames(80);
		Assert.True(car.IsPartUnmounted("seatLeft"));
		Assert.Equal(14, car.GetCarPart("seatLeft").handle.layer);

		GameMode.Get().SetCurrentMode(gameMode.InteriorAssemble);
		Garage.Click("#seatLeft", 1);
		Player.RunFrames(2);
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
		InteractionTests.Press("UIEnter");
		Player.RunFrames(80);
		Assert.False(car.IsPartUnmounted("seatLeft"));
		Assert.Equal(13, car.GetCarPart("seatLeft").handle.layer);
	}

	[Fact]
	public void TheWheelMountMenuListsOnlyWheelsOfARimSizeTheCarTakes()
	{
		Garage.Prefabs();
		((GameObject)Resources.assets["rim_17"]).AddComponent<InteractiveObject>().type = "#wheel";
		CarLoader car = Garage.Build();
		// Two balanced wheels: a 17" one and a 15" one, below the car's smallest rim.
		foreach (int size in new[] { 17, 15 })
		{
			// Each wheel is a balanced rim_17 rim plus a tire whose Size is 17 or 15. The list
			// order is rim then tire, so ItemList[1] is the tire.
			NewInventoryItem rim = new NewInventoryItem("rim_17", 1f, true), tire = new NewInventoryItem("tire_standard", 1f, true);
			rim.extraParameters.Add("IsBalanced", true);
			tire.extraParameters.Add("Width", 205);
			tire.extraParameters.Add("Size", size);
			tire.extraParameters.Add("Profile", 60);
			GroupInventory.Get().Add("rim_17", new System.Collections.Generic.List<NewInventoryItem> { rim, tire }, Vector3.one);
		}
		// In the group mount mode the pointer clicks on the front left wheel.
		InteractiveObject wheel = car.GetWheelFLHandle().GetComponent<InteractiveObject>();
		Garage.Script.SetIOMouseOver(wheel.gameObject, wheel.type, wheel);
		GameMode.Get().SetCurrentMode(gameMode.GroupMount);
		GameManager.Get().SetMountGroup(wheel);
		GameManager.Get().ActionMountGroup(wheel);
		Player.RunFrames(2);
		Assert.True(UIManager.Get().IsActive("NewChooseItemsMenu"));
		// Single fails unless exactly one wheel is listed, so the 15 wheel must have been filtered
		// out.
		Transform listed = UIManager.Get().transform.Find("ItemsToChoose/SmallItems/Scroll View/Viewport/Content").Cast<Transform>().Single();
		// The listed group's tire Size of 17 shows which wheel was kept.
		Assert.Equal(17, ((NewGroupItem)listed.GetComponent<ButtonAction>().Get().GetFromKey("Item")).ItemList[1].extraParameters.GetFromKey("Size"));
	}

	[Fact]
	public void AClickOpensTheHoodButNotADoorWhileTheCarIsOnALifter()
	{
		CarLoader car = Garage.Build();
		GameMode.Get().SetCurrentMode(gameMode.GarageDisassemble);
		// A click (0) switches a part instead of taking it off. The hood switches, while the door
		// on the lifter does not.
		Garage.Click("#hood", 0);
		Garage.Click("#door_front_left", 0);
		Player.RunFrames(100);
		Assert.True(car.GetCarPart("hood").switched);
		Assert.False(car.GetCarPart("door_front_left").switched);
		// A second click on the hood switches it back.
		Garage.Click("#hood", 0);
		Player.RunFrames(100);
		Assert.False(car.GetCarPart("hood").switched);
	}

	[Fact]
	public void AnEnginePartComesOffThroughTheEngineBayWithTheLifterDown()
	{
		Garage.EngineParts("alternator_1");
		((GameObject)Resources.assets["engine_i4"]).AddComponent<InteractiveObject>().type = "#engine";
		CarLoader car = Garage.Build();
		Assert.Equal(CarLifterState.Down, car.GetCarLifterState());
		// The scene hands GameScript the orbit camera of the main camera.
		GameObject camera = new GameObject("Camera", typeof(Camera), typeof(FPSCamera), typeof(OrbitCamera), typeof(CameraManager));
		Garage.Script.orbitCamera = camera.GetComponent<OrbitCamera>();
		GameMode.Get().SetCurrentMode(gameMode.GarageDisassemble);
		GameObject engine = car.GetEngine();
		Garage.Script.SetIOMouseOver(engine, "#engine", engine.GetComponent<InteractiveObject>());
		// The click on the engine comes first, and the pointer then moves to the alternator under
		// it.
		Garage.Script.ClickIO(0);
		PartScript alternator = engine.GetComponentInChildren<PartScript>();
		Garage.Script.SetPartMouseOver(alternator);
		// ActionMechanic is held for one frame, so the removal is asked for once.
		Rewired.ReInput.players.GetPlayer(0).SetButton("ActionMechanic", true);
		Player.RunFrames(1);
		Rewired.ReInput.players.GetPlayer(0).SetButton("ActionMechanic", false);
		Player.RunFrames(10);
		Assert.True(alternator.IsUnmounted());
		// The alternator arrives as exactly one inventory item.
		Assert.Single(Inventory.Get().GetItems("alternator_1"));
	}

	[Fact]
	public void TheEngineCraneTakesTheDrainedEngineOutAsAGroupThatSavesAndSeparates()
	{
		// Two parts sit on the engine prefab, and the group made later is expected to list them in
		// this order.
		Garage.EngineParts("alternator_1", "rozrusznik_1");
		((GameObject)Resources.assets["engine_i4"]).AddComponent<InteractiveObject>().type = "#engine";
		CarLoader car = Garage.Build();
		// The screen fader, ToolsManager and ToolsMoveManager with a crane transform are built
		// here for the crane actions.
		new GameObject("ScreenFader").AddComponent<ScreenFader>();
		TrackRig.Add(new GameObject("ToolsManager"), typeof(ToolsManager));
		ToolsMoveManager tools = new GameObject("ToolsMoveManager").AddComponent<ToolsMoveManager>();
		tools.engineCrane = new GameObject("EngineCrane", typeof(InteractiveObject)).transform;
		PieMenuController pie = InteractionTests.Pie();
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		// The raycast reports the crane pointed at.
		Garage.Script.SetMachineOnMouseOverType(IOSpecialType.EngineCrane);
		// !EngineCrane=engine_take, engine_add, engine_new, equipment_use, equipment_move, ...; !EngineCraneMove=..., equipment_move_carLift1, ...
		InteractionTests.Pick(pie, 4, 8);
		Player.RunFrames(60);
		InteractionTests.Pick(pie, 2, 5);
		Assert.True(tools.CanUseEquipment(IOSpecialType.EngineCrane));

		// At half an oil level, picking equipment_use (option 3 of 8) is refused. No group is
		// made, and the info window asks for the oil to be drained.
		car.SetOilLevelAndCondition(0.5f, 1f);
		InteractionTests.Pick(pie, 3, 8);
		Player.RunFrames(100);
		Assert.Empty(GroupInventory.Get().GetGroupInventory());
		Assert.Equal("Drain the oil first.", UIManager.Get().transform.Find("Info").GetComponentInChildren<UnityEngine.UI.Text>().text);

		// With the oil level and condition at zero, the same pick succeeds.
		car.SetOilLevelAndCondition(0f, 0f);
		// Enter closes the message; the player is back in the garage.
		InteractionTests.Press("UIEnter");
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		InteractionTests.Pick(pie, 3, 8);
		Player.RunFrames(200);
		// The engine comes out as one group named after its prefab, holding both parts in order,
		// and every part left on the car's engine is unmounted.
		NewGroupItem engine = GroupInventory.Get().GetGroupInventory().Single();
		Assert.Equal("engine_i4", engine.GroupName);
		Assert.Equal(new[] { "alternator_1", "rozrusznik_1" }, engine.ItemList.Select(i => i.ID));
		Assert.All(car.GetEngine().GetComponentsInChildren<PartScript>(true), p => Assert.True(p.IsUnmounted()));

		// Saving before Separate lets the Load call below bring the group back from the save.
		GroupInventory.Get().Save();
		GameManager.Get().ButtonAccept(new NewHash("Type", "Separate", "Item", engine));
		// Separate empties the group inventory and puts the two parts into the inventory.
		Assert.Empty(GroupInventory.Get().GetGroupInventory());
		Assert.Equal(2, Inventory.Get().GetItems("All").Count);
		GroupInventory.Get().Load();
		Assert.Equal(new[] { "alternator_1", "rozrusznik_1" }, GroupInventory.Get().GetGroupInventory().Single().ItemList.Select(i => i.ID));
	}

	[Fact]
	public void TheCraneSwapsInAnotherEngineOnlyOnThePlayersOwnCar()
	{
		Garage.EngineParts("alternator_1");
		GameObject i6 = Garage.Prefab("engine_i6", new GameObject("engine_i6"));
		// The replacement engine carries alternator_1 and swieca_1.
		foreach (string id in new[] { "alternator_1", "swieca_1" })
			new GameObject(id).AddComponent<PartScript>().transform.SetParent(i6.transform, false);
		CarLoader car = Garage.Build();
		new GameObject("ScreenFader").AddComponent<ScreenFader>();
		ToolsMoveManager tools = new GameObject("ToolsMoveManager").AddComponent<ToolsMoveManager>();
		tools.engineCrane = new GameObject("EngineCrane", typeof(InteractiveObject)).transform;
		// The crane is moved to CarLifter1, where the car stands.
		tools.MoveTo(IOSpecialType.EngineCrane, CarPlace.CarLifter1);
		// The group holds only an alternator at condition 0.8.
		NewGroupItem engine = new NewGroupItem("engine_i6", new System.Collections.Generic.List<NewInventoryItem> { new NewInventoryItem("alternator_1", 0.8f, true) }, Vector3.one);
		GroupInventory.Get().Add(engine);
		NewHash pick = new NewHash("Type", "SelectGroup", "EngineCraneMount", true, "Item", engine);

		// While the car belongs to a customer, the pick is refused and the engine stays engine_i4.
		car.SetCustomerCar(true, 1);
		GameManager.Get().ButtonAccept(pick);
		Player.RunFrames(100);
		Assert.Equal("engine_i4", car.GetEngine().name);
		Assert.Equal("Only your own car can get another engine.", UIManager.Get().transform.Find("Info").GetComponentInChildren<UnityEngine.UI.Text>().text);

		car.SetCustomerCar(false, -1);
		GameManager.Get().ButtonAccept(pick);
		Player.RunFrames(200);
		// On the player's own car, the engine becomes engine_i6 and is recorded as the swap.
		Assert.Equal("engine_i6", car.GetEngine().name);
		Assert.Equal("engine_i6", car.GetEngineSwap());
		PartScript[] parts = car.GetEngine().GetComponentsInChildren<PartScript>(true);
		// The alternator keeps the group's 0.8 condition, swieca_1 is missing from the group and
		// so starts unmounted, and the group is used up.
		Assert.Equal(0.8f, parts.Single(p => p.GetID() == "alternator_1").GetCondition());
		Assert.True(parts.Single(p => p.GetID() == "swieca_1").IsUnmounted());
		Assert.Empty(GroupInventory.Get().GetGroupInventory());
	}

	[Fact]
	public void ANewEngineBlockGoesOnTheStandOnceTheGarageIsUpgraded()
	{
		Garage.EngineParts("alternator_1", "swieca_1");
		Garage.Build();
		Transform stand = new GameObject("EngineStandBase").transform;
		new GameObject("EngineStand", typeof(PartScriptCuller)).transform.SetParent(stand, false);
		// EngineStand is a non-public field, so reflection points it at the stand object.
		typeof(GameScript).GetField("EngineStand", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Garage.Script, stand.Find("EngineStand"));

		// engine_new becomes available only after garage_upgrade levels 1 and 2 are both unlocked.
		Assert.False(GameManager.Get().CheckOptionIsAvaiable("engine_new"));
		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("garage_upgrade", 1);
		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("garage_upgrade", 2);
		Assert.True(GameManager.Get().CheckOptionIsAvaiable("engine_new"));
		// The new engine_i4 block appears as a child of the stand with every part unmounted, and
		// GameScript reports it as the group on the stand.
		GameManager.Get().ButtonAccept(new NewHash("Type", "NewEngine", "Item", new NewInventoryItem("engine_i4", true)));
		Player.RunFrames(5);
		Transform block = stand.Find("EngineStand/engine_i4");
		Assert.NotNull(block);
		Assert.All(block.GetComponentsInChildren<PartScript>(true), p => Assert.True(p.IsUnmounted()));
		Assert.Equal("engine_i4", Garage.Script.GetGroupOnEngineStand().GroupName);
	}
}

/*
 * TrackRig builds the scene objects the drive-job tests need: the managers, a UI canvas with its
 * windows, prefabs stored in Resources.assets, a loaded Coupe, and drive scenes with a physics rig
 * and a track manager. TrackTests uses it to cover the car and track select windows, the
 * test-track checklist, race laps, the pause menu, the fun track, the drag strip and custom track
 * loading. Triggers fire through a reflected OnTriggerEnter with a Player-tagged collider rather
 * than through physics, and list buttons are accepted by calling the action they carry. Tests
 * compare the string Player.Run returns with the scene they expect to load next.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene objects for the drive jobs, joined as the engine would join them.
public static class TrackRig
{
	// Windows beside the UIManager that the next Managers call builds, e.g. the dyno canvas.
	public static Action<GameObject> Canvas;

	// The managers every scene holds.
	public static void Managers(params Type[] more)
	{
		// The pad and keyboard maps start as the player's defaults, all enabled.
		Rewired.ReInput.userDataStore.Load();
		// Each manager, plus any extra types a caller passes, gets its own object named after its
		// type and is added through Add, so its serialized lists start empty.
		foreach (Type t in new[] { typeof(ProfileManager), typeof(Localization), typeof(GameInventory), typeof(CarBundleLoader), typeof(Inventory),
			typeof(GroupInventory), typeof(GameMode), typeof(GameManager), typeof(SoundManager), typeof(ScreenFader) }.Concat(more))
			Add(new GameObject(t.Name), t);
		// The UI canvas with the windows the drive jobs open; UIManager registers them when it wakes.
		var root = new GameObject("Canvas", typeof(RectTransform));
		// The canvas stays inactive until the Canvas hook and the Tree call below have built the
		// windows, so UIManager finds them in place when activation wakes it.
		root.SetActive(false);
		var ui = new GameObject("UIManager", typeof(RectTransform));
		ui.transform.SetParent(root.transform, false);
		Add(ui, typeof(UIManager));
		Canvas?.Invoke(root);
		// The hook is cleared after use, so it applies to one Managers call only.
		Canvas = null;
		// Blocker, Ask, Info and the pause menu go under UIManager; the pause menu's Buttons
		// container is where the tests read button texts.
		Tree(ui, "Blocker", "Ask", "Info", "PauseQuitMenu:PauseQuitMenu,CanvasGroup", "PauseQuitMenu/Content/Buttons", "PauseQuitMenu/Content/TextBG/Text:Text");
		root.SetActive(true);
		// Prefabs stored in Resources.assets are inactive, so only the copies made from them run.
		var button = new GameObject("ButtonsWindowButton", typeof(RectTransform));
		button.SetActive(false);
		Tree(button, ":Image,ButtonAction,ButtonsWindowMenuItem", "Text:Text");
		Resources.assets["UI/ButtonsWindowButton"] = button;
		// The scene type starts as Garage; Drive replaces it with the scene under test.
		new GameObject("GameScript").AddComponent<GameScript>().CurrentSceneType = SceneType.Garage;
		var ask = new GameObject("NewAskWindow", typeof(RectTransform));
		ask.SetActive(false);
		Tree(ask, ":AskWindowBehaviour", "Text:Text");
		Resources.assets["UI/NewAskWindow"] = ask;
		var info = new GameObject("NewInformationWindow", typeof(RectTransform));
		info.SetActive(false);
		Tree(info, "Text:Text");
		Resources.assets["UI/NewInformationWindow"] = info;
	}

	// A garage car loaded from the Coupe bundle; part prefabs are art, so plain objects named as the config asks (prefabs adds to them before the load).
	public static CarLoader Car(Action prefabs = null)
	{
		// Each named part goes into Resources.assets as an inactive, empty object.
		foreach (string n in new[] { "#Dummy", "tire_standard", "rim_17", "seat_standard", "steering_wheel_standard", "bench_standard", "engine_i4" })
		{
			var go = new GameObject(n);
			go.SetActive(false);
			Resources.assets[n] = go;
		}
		// The shaft object and its three children are placed under #Dummy with the names given
		// here.
		var shaft = new GameObject("walNapedowy_1(0)");
		shaft.transform.SetParent(((GameObject)Resources.assets["#Dummy"]).transform, false);
		foreach (string j in new[] { "koncowka_tyl", "koncowka_przod", "srodek_tyl" })
			new GameObject(j).transform.SetParent(shaft.transform, false);
		// The hook runs after these objects exist and before the managers and the car load, so it
		// can change them.
		prefabs?.Invoke();
		Managers();
		var place = new GameObject("CarLifter1").transform;
		CarLoader car = new GameObject("CarLoader").AddComponent<CarLoader>();
		car.carToLoad = "car_coupe";
		car.loadOnStart = true;
		car.groundPosition = place;
		// Ten frames let the loadOnStart load finish; the game is then marked ready.
		Player.RunFrames(10);
		GameManager.IsGameReady = true;
		return car;
	}

	// Builds children by path under root; ":Image,Text" adds those components to the last one.
	public static Transform Tree(GameObject root, params string[] specs)
	{
		// t is reset to the root for every spec, and the final transform of the last spec is
		// returned, or null when no specs are given.
		Transform t = null;
		foreach (string spec in specs)
		{
			// "A/B:Image,Text" splits into the path "A/B" and the components "Image,Text"; an
			// empty path such as ":Image" adds the components to the root itself.
			string[] parts = spec.Split(':');
			t = root.transform;
			foreach (string n in parts[0].Split('/').Where(n => n != ""))
			{
				// Existing children are reused, so "PauseQuitMenu" and then
				// "PauseQuitMenu/Content/Buttons" share one PauseQuitMenu.
				Transform c = t.Find(n);
				if (c == null) { c = new GameObject(n, typeof(RectTransform)).transform; c.SetParent(t, false); }
				t = c;
			}
			if (parts.Length > 1)
				foreach (string type in parts[1].Split(','))
					t.gameObject.AddComponent(Type(type));
		}
		return t;
	}

	public static Type Type(string name)
	{
		// The bare name is tried first, then the UnityEngine.UI, UnityEngine and
		// UnityEngine.UI.Extensions prefixes in that order, all within GameScript's assembly; null
		// is returned when none match.
		Assembly a = typeof(GameScript).Assembly;
		return a.GetType(name) ?? a.GetType("UnityEngine.UI." + name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI.Extensions." + name);
	}

	// Adds a component as a scene holds it: serialized lists and arrays the inspector leaves empty are empty, not null.
	public static Component Add(GameObject go, Type t)
	{
		Component c = go.AddComponent(t);
		// Only null fields that are public or carry [SerializeField] and are arrays or List<> are
		// filled: arrays with zero length, lists with a new empty list. Private fields of base
		// classes are not returned by GetFields and keep their values.
		foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			if (f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
				f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
		return c;
	}

	// The list button prefab of the select windows.
	public static void SelectButton()
	{
		var b = new GameObject("SelectCarButton", typeof(RectTransform));
		b.AddComponent<ButtonAction>();
		// The button's root gets Button and SelectCarButton, with an image, a name label and a
		// color image as children.
		Tree(b, ":Button,SelectCarButton", "CarImage:Image", "TextCarName:Text", "CarColor:Image");
		Resources.assets["UI/SelectCarButton"] = b;
	}

	// A drive scene: the physics rig (blueprint, PrepareCarPhysics with its dials) and the track manager T.
	// PrepareCarPhysics stays disabled: building the saved car onto the rig is not run, so the test sets what it would read.
	public static T Drive<T>(SceneType type) where T : TrackManager
	{
		// Drive scenes also need InputManager and AchievementSystem.
		Managers(typeof(InputManager), typeof(AchievementSystem));
		GameScript.Get().CurrentSceneType = type;
		var car = new GameObject("Car");
		// Tree returns the Collider transform; its parent's parent is VPP BluePrint, which gets
		// the controller, input and rigidbody.
		GameObject bp = Tree(car, "VPP BluePrint/Model/Wheels", "VPP BluePrint/Model/Collider").parent.parent.gameObject;
		bp.AddComponent<VehiclePhysics.VPVehicleController>();
		bp.AddComponent<VehiclePhysics.VPStandardInput>();
		bp.AddComponent<Rigidbody>();
		Tree(car, "Logic/Canvas/Dials:CarDials");
		var go = new GameObject("CarPhysics");
		// The physics object is inactive and PrepareCarPhysics disabled while its camera
		// controller and spawn point are set.
		go.SetActive(false);
		go.transform.SetParent(car.transform.Find("Logic"), false);
		var physics = go.AddComponent<PrepareCarPhysics>();
		physics.enabled = false;
		Rig.Set(physics, "cameraController", new GameObject("Camera").AddComponent<VehiclePhysics.VPCameraController>());
		physics.carSpawnPosition = new GameObject("Spawn").transform;
		// Tests expect the car's BluePrint at this spawn point, (5, 0, 5), after a load or a
		// restart.
		physics.carSpawnPosition.position = new Vector3(5f, 0f, 5f);
		go.SetActive(true);
		// The manager is added through Add so its serialized lists start empty; carPhysics is set
		// before any frame runs its per-frame logic.
		var manager = (T)Add(new GameObject(typeof(T).Name), typeof(T));
		Rig.Set(manager, "carPhysics", physics);
		return manager;
	}

	// The car's body collider as the engine passes it to a trigger it enters.
	public static Collider Body()
	{
		var body = new GameObject("CarPhysicCollider(Clone)").AddComponent<BoxCollider>();
		// Trigger handlers tell the car apart by the Player tag.
		body.tag = "Player";
		return body;
	}

	// Calls the engine's trigger message on every component of go that takes it.
	public static void Enter(GameObject go, Collider col)
	{
		// OnTriggerEnter(Collider) is looked up on each MonoBehaviour's own type with any
		// visibility; types without one are skipped by the ?. call.
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			mb.GetType().GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Collider) }, null)?.Invoke(mb, new object[] { col });
	}

	// Accepts the ask window a list button opens: runs the action it carries.
	public static void Accept(Transform button)
	{
		((Action)button.GetComponent<ButtonAction>().Get().GetFromKey("Action"))();
	}
}

public class TrackTests : GameTest
{

	[Fact]
	public void CarSelectSendsTheCarToTheTestTrack()
	{
		// The car is loaded, and its oil is set full before Prepare builds the list.
		CarLoader car = TrackRig.Car();
		TrackRig.SelectButton();
		var window = (CarSelectAskWindow)TrackRig.Add(new GameObject("CarSelectAskWindow"), typeof(CarSelectAskWindow));
		Transform content = TrackRig.Tree(window.gameObject, "Scroll View/Viewport/Content");
		car.SetOilLevel(1f);
		window.Prepare(SceneType.TestTrack);
		// One row for the one loaded car; accepting it loads Test_track_1 and records the car's
		// save name and the ExamineReport test.
		Assert.Equal(1, content.childCount);
		TrackRig.Accept(content.GetChild(0));
		Assert.Equal("Test_track_1", Player.Run(300));
		Assert.Equal(car.GetSaveName(), GlobalData.SelectedCarLoader);
		Assert.Equal("ExamineReport", GlobalData.TestToShow);
	}

	// Test track with the drive, brake and suspension tests; the checklist row prefab holds its text and on/off images.
	static TestTrackManager TestTrack(out GameObject[] tests, out Transform items)
	{
		// The row prefab is stored before the track manager builds one row per test.
		var row = new GameObject("CheckListItem", typeof(RectTransform));
		TrackRig.Tree(row, "Text:Text", "ImgON:Image", "ImgOFF:Image");
		Resources.assets["UI/CheckListItem"] = row;
		var manager = TrackRig.Drive<TestTrackManager>(SceneType.TestTrack);
		var canvas = new GameObject("CanvasDrive");
		items = TrackRig.Tree(canvas, "TestDriveCheckList/Items");
		tests = new[] { new GameObject("TestDrive"), new GameObject("TestBrakes"), new GameObject("TestSuspension") };
		// The manager's list reads TestOnTestTrack from each object, so the brake and suspension
		// components must be found by GetComponent<TestOnTestTrack>.
		tests[0].AddComponent<TestOnTestTrack>();
		tests[1].AddComponent<BrakeTest>();
		var suspension = tests[2].AddComponent<SuspensionTest>();
		// The suspension test has two bumps to drive over.
		suspension.testElementsList = new System.Collections.Generic.List<Transform> { new GameObject("Bump1").transform, new GameObject("Bump2").transform };
		Rig.Set(manager, "CanvasDrive", canvas);
		Rig.Set(manager, "ListOfTestOnTestTrack", tests.Select(t => t.GetComponent<TestOnTestTrack>()).ToList());
		Player.RunFrames(5);
		return manager;
	}

	// Drives the checklist: into the drive area, into the brake area and to a stop, over both bumps.
	static void DriveAllTests(GameObject[] tests)
	{
		Collider body = TrackRig.Body();
		// Entering the drive area turns on the brake test; entering the brake area at speed 20 and
		// then stopping completes it and turns on the suspension test.
		TrackRig.Enter(tests[0], body);
		Assert.True(tests[1].activeSelf);
		PrepareCarPhysics.Get().speed = 20f;
		TrackRig.Enter(tests[1], body);
		Player.RunFrames(3);
		Assert.True(tests[1].activeSelf);
		PrepareCarPhysics.Get().speed = 0f;
		Player.RunFrames(1);
		Assert.True(tests[2].activeSelf);
		SuspensionTest suspension = tests[2].GetComponent<SuspensionTest>();
		// The first bump entered brings up the second; entering again clears the last one.
		TrackRig.Enter(tests[2], body);
		Assert.True(suspension.testElementsList[1].gameObject.activeSelf);
		TrackRig.Enter(tests[2], body);
	}

	[Fact]
	public void TestDriveRunsTheChecklistAndReturnsToTheGarageWithTheMileage()
	{
		GlobalData.TestToShow = "ExamineReport";
		var manager = TestTrack(out GameObject[] tests, out Transform items);
		Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		// One checklist row per test; only the drive test starts active, and the car is placed at
		// the rig's spawn point.
		Assert.Equal(3, items.childCount);
		Assert.True(tests[0].activeSelf);
		Assert.False(tests[1].activeSelf);
		Assert.Equal(new Vector3(5f, 0f, 5f), GameObject.Find("Car/VPP BluePrint").transform.position);
		// Mileage 12345 comes back in GlobalData.NewMileage as 12.
		PrepareCarPhysics.Get().mileage = 12345f;
		DriveAllTests(tests);
		Assert.True(manager.TestIsComplete());
		// Every row shows its ON image once all three tests are done.
		Assert.All(items.Cast<Transform>(), row => Assert.True(row.Find("ImgON").gameObject.activeSelf));
		Assert.Equal("garage", Player.Run(300));
		Assert.Equal(12, GlobalData.NewMileage);
		Assert.Equal("ExamineReport", GlobalData.TestToShow);
	}

	// The texts of the pause menu's buttons, in order.
	static string[] PauseButtons()
	{
		// Buttons are read in child order, so the arrays compared in the tests are in display
		// order.
		return UIManager.Get().transform.Find("PauseQuitMenu/Content/Buttons").Cast<Transform>().Select(b => b.Find("Text").GetComponent<Text>().text).ToArray();
	}

	[Fact]
	public void LeavingTheTestTrackEarlyFromThePauseMenuDropsTheReportAndCountsOneKilometre()
	{
		GlobalData.TestToShow = "ExamineReport";
		TestTrack(out GameObject[] tests, out Transform items);
		// After 200 frames the track is ready for the pause menu; Escape opens it with three
		// buttons.
		Player.RunFrames(200);
		PrepareCarPhysics.Get().mileage = 450f;
		Input.SetKey(KeyCode.Escape, true);
		Player.RunFrames(1);
		Input.SetKey(KeyCode.Escape, false);
		Assert.Equal(new[] { "Back to the garage", "Restart", "Continue" }, PauseButtons());
		// Child 0 is "Back to the garage": the test is dropped, so TestToShow is cleared, and
		// mileage 450 is counted as 1.
		TrackRig.Accept(UIManager.Get().transform.Find("PauseQuitMenu/Content/Buttons").GetChild(0));
		Assert.Equal("garage", Player.Run(300));
		Assert.Equal(1, GlobalData.NewMileage);
		Assert.Equal("", GlobalData.TestToShow);
	}

	[Fact]
	public void FinishingTheTestDriveWithTutorialsOpenAsksToEndTheTutorial()
	{
		// Tutorials are left open here, so finishing the checklist opens an ask window of type
		// FinishTutorial instead of returning straight away.
		TestTrack(out GameObject[] tests, out Transform items);
		DriveAllTests(tests);
		AskWindowBehaviour ask = UIManager.Get().transform.Find("Ask").GetComponentInChildren<AskWindowBehaviour>(true);
		Assert.Equal("FinishTutorial", ask.hashtable.GetFromKey("WindowType"));
		// Accepting ends the tutorials, loads the garage and clears the selected car.
		ask.ButtonAccept();
		Assert.Equal("garage", Player.Run(300));
		Assert.True(Singleton<TutorialManager>.Instance.AllTutorialsComplete());
		Assert.Equal("", GlobalData.SelectedCarLoader);
	}

	// Race track with two gates and the finish; the laps and last-lap texts on the drive canvas.
	static RaceTrackManager RaceTrack(out GameObject[] gates, out GameObject meta)
	{
		var manager = TrackRig.Drive<RaceTrackManager>(SceneType.RaceTrack);
		gates = new[] { new GameObject("CheckPoint1"), new GameObject("CheckPoint2") };
		meta = new GameObject("Meta");
		// Append is the LINQ method, so the finish object gets a CheckPoints component too without
		// changing the gates array.
		foreach (GameObject g in gates.Append(meta)) g.AddComponent<CheckPoints>();
		manager.lapsText = new GameObject("Laps").AddComponent<Text>();
		Rig.Set(manager, "lastTimeText", new GameObject("LastTime").AddComponent<Text>());
		Rig.Set(manager, "checkPoints", gates.ToList());
		Rig.Set(manager, "meta", meta);
		Player.RunFrames(1);
		return manager;
	}

	[Fact]
	public void RaceLapCountsOnlyAfterEveryGateInOrder()
	{
		var manager = RaceTrack(out GameObject[] gates, out GameObject meta);
		// Only the first gate starts active; the second gate and the finish wait their turn.
		Assert.True(gates[0].activeSelf);
		Assert.False(gates[1].activeSelf || meta.activeSelf);
		// 400 frames let the race countdown end before the gates are entered.
		Player.RunFrames(400);
		Assert.False(manager.isLoadingRace);
		Collider body = TrackRig.Body();
		TrackRig.Enter(gates[0], body);
		Assert.True(gates[1].activeSelf);
		Assert.False(meta.activeSelf);
		Player.RunFrames(50);
		// Gate 2 is entered 50 frames after gate 1 so the lap has a measurable time; only then
		// does the finish turn on.
		TrackRig.Enter(gates[1], body);
		Assert.True(meta.activeSelf);
		TrackRig.Enter(meta, body);
		// The finish counts one lap, writes both texts, and switches back to gate 1 with the
		// finish off.
		Assert.Equal(1, manager.laps);
		Assert.Equal("Laps: 1", manager.lapsText.text);
		Assert.StartsWith("Last lap: ", GameObject.Find("LastTime").GetComponent<Text>().text);
		Assert.True(gates[0].activeSelf);
		Assert.False(meta.activeSelf);
	}

	[Fact]
	public void PauseIsRefusedWhileTheRaceCountsDown()
	{
		RaceTrack(out GameObject[] gates, out GameObject meta);
		// At 200 frames the race is still counting down, so Escape opens no menu buttons; by 400
		// frames the pause menu has its three buttons.
		Player.RunFrames(200);
		Input.SetKey(KeyCode.Escape, true);
		Player.RunFrames(1);
		Input.SetKey(KeyCode.Escape, false);
		Assert.Empty(PauseButtons());
		Player.RunFrames(200);
		Input.SetKey(KeyCode.Escape, true);
		Player.RunFrames(1);
		Input.SetKey(KeyCode.Escape, false);
		Assert.Equal(3, PauseButtons().Length);
	}

	[Fact]
	public void FunTrackHoldsTheCarUntilThrottleAndRestartsFromThePauseMenu()
	{
		var manager = TrackRig.Drive<FreeTrackManager>(SceneType.FunTrack);
		Player.RunFrames(200);
		// carInput is private to TrackManager, so it is read by reflection; the car is held until
		// throttle.
		var input = (TrackManager.CarInput)typeof(TrackManager).GetField("carInput", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
		Assert.False(input.canMove);
		// Two frames of W release the car.
		Input.SetKey(KeyCode.W, true);
		Player.RunFrames(2);
		Input.SetKey(KeyCode.W, false);
		Assert.True(input.canMove);
		Transform car = GameObject.Find("Car/VPP BluePrint").transform;
		car.position = new Vector3(100f, 0f, 40f);
		UIManager.Get().Show("PauseQuitMenu");
		Assert.Equal(new[] { "Back to the garage", "Restart", "Continue" }, PauseButtons());
		// Child 1 is Restart: within 60 frames the car is held again and back at the spawn point
		// (5, 0, 5).
		TrackRig.Accept(UIManager.Get().transform.Find("PauseQuitMenu/Content/Buttons").GetChild(1));
		Player.RunFrames(60);
		Assert.False(input.canMove);
		Assert.Equal(new Vector3(5f, 0f, 5f), car.position);
		manager.ReturnToGarage();
		Assert.Equal("garage", Player.Run(300));
	}

	[Fact]
	public void DragStripLightsGoGreenFourSecondsAfterThrottleAndTheFinishStopsTheClock()
	{
		var manager = TrackRig.Drive<SpeedTrackManager>(SceneType.DragStrip);
		var lights = new GameObject("StartLights").AddComponent<StartLights>();
		// The five bulbs are named after StartLightType values 0 to 4, so they can be indexed by
		// casting those values.
		GameObject[] bulbs = Enumerable.Range(0, 5).Select(i => new GameObject(((StartLightType)i).ToString())).ToArray();
		foreach (GameObject b in bulbs) b.SetActive(false);
		Rig.Set(lights, "lights", bulbs);
		var finish = new GameObject("Finish").AddComponent<SpeedTest>();
		Text time = new GameObject("Time").AddComponent<Text>();
		Rig.Set(finish, "timeText", time);
		Rig.Set(manager, "startLights", lights);
		Rig.Set(manager, "speedTest", finish);
		// After 200 frames the stage bulb is lit; with W held, Yellow3 is still on after 190
		// frames and Green is on by 210.
		Player.RunFrames(200);
		Assert.True(bulbs[(int)StartLightType.Stage].activeSelf);
		Input.SetKey(KeyCode.W, true);
		Player.RunFrames(190);
		Assert.True(bulbs[(int)StartLightType.Yellow3].activeSelf);
		Assert.False(bulbs[(int)StartLightType.Green].activeSelf);
		Player.RunFrames(20);
		Input.SetKey(KeyCode.W, false);
		Assert.True(bulbs[(int)StartLightType.Green].activeSelf);
		Player.RunFrames(100);
		// Reaching the finish 100 frames after green stops the clock at a time in 1.8 to 2.2,
		// which then stays fixed.
		TrackRig.Enter(finish.gameObject, TrackRig.Body());
		Assert.True(manager.IsFinished);
		string shown = time.text;
		Assert.InRange(float.Parse(shown, System.Globalization.CultureInfo.InvariantCulture), 1.8f, 2.2f);
		Player.RunFrames(10);
		Assert.Equal(shown, time.text);
		// Once finished the pause menu drops Continue and keeps two buttons.
		Assert.Equal(new[] { "Back to the garage", "Restart" }, PauseButtons());
	}

	[Fact]
	public void DragStripWithoutAScreenFaderStagesTheLightsAndStagesThemAgainAfterARestart()
	{
		var manager = TrackRig.Drive<SpeedTrackManager>(SceneType.DragStrip);
		// Destroy takes effect at the end of the frame, so the fader is gone before the lights are
		// staged.
		UnityEngine.Object.Destroy(ScreenFader.Get().gameObject);
		var lights = new GameObject("StartLights").AddComponent<StartLights>();
		GameObject[] bulbs = Enumerable.Range(0, 5).Select(i => new GameObject(((StartLightType)i).ToString())).ToArray();
		foreach (GameObject b in bulbs) b.SetActive(false);
		Rig.Set(lights, "lights", bulbs);
		Rig.Set(manager, "startLights", lights);
		Player.RunFrames(200);
		Assert.True(bulbs[(int)StartLightType.Stage].activeSelf);
		UIManager.Get().Show("PauseQuitMenu");
		// Restart clears the stage bulb at once, and 200 frames later it is lit again without a
		// fader.
		TrackRig.Accept(UIManager.Get().transform.Find("PauseQuitMenu/Content/Buttons").GetChild(1));
		Assert.False(bulbs[(int)StartLightType.Stage].activeSelf);
		Player.RunFrames(200);
		Assert.True(bulbs[(int)StartLightType.Stage].activeSelf);
	}

	// A workshop item's install folder with its upload_config.txt.
	string Package(string name, string config)
	{
		// Each package is a folder under SaveDir/workshop, and its config is prefixed with the
		// [General] section header.
		string folder = Path.Combine(SaveDir, "workshop", name);
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "upload_config.txt"), "[General]\n" + config);
		return folder;
	}

	[Fact]
	public void CustomTrackListShowsWorkshopTracksAndPickingOneLoadsIt()
	{
		TrackRig.Managers(typeof(InputManager));
		TrackRig.SelectButton();
		string track = Package("hill", "package_name=Hill Climb\ntype_track=Race\n");
		var workshop = new GameObject("WorkShopTest").AddComponent<WorkShopTest>();
		workshop.itemsPaths.Add(track);
		// The livery package has no type_track, so only Hill Climb is listed.
		workshop.itemsPaths.Add(Package("paint", "package_name=Livery pack\n"));
		var window = (TrackSelectAskWindow)TrackRig.Add(new GameObject("TrackSelectAskWindow"), typeof(TrackSelectAskWindow));
		Transform content = TrackRig.Tree(window.gameObject, "Scroll View/Viewport/Content");
		window.Prepare(SceneType.CustomTrack);
		Assert.Equal(1, content.childCount);
		Assert.Equal("Hill Climb", content.GetChild(0).Find("TextCarName").GetComponent<Text>().text);
		// Picking the row loads Custom_track and stores the chosen package's folder.
		TrackRig.Accept(content.GetChild(0));
		Assert.Equal("Custom_track", Player.Run(300));
		Assert.Equal(track, GlobalData.CustomTrackPathToFolder);
	}

	[Fact]
	public void ConsoleCustomTrackListPutsTheTrackPastTheGridsRowsInItsLastRowAndPicksItByPad()
	{
		// Console mode is switched on before the windows are built and is switched off in the
		// finally block.
		GameSettings.ConsoleMode = true;
		try
		{
			TrackRig.Managers(typeof(InputManager));
			TrackRig.SelectButton();
			var workshop = new GameObject("WorkShopTest").AddComponent<WorkShopTest>();
			workshop.itemsPaths.Add(Package("hill", "package_name=Hill Climb\ntype_track=Race\n"));
			string track = Package("moon", "package_name=Moon\ntype_track=Free\n");
			workshop.itemsPaths.Add(track);
			var window = new GameObject("TrackSelectAskWindow");
			((UIGridManager)TrackRig.Add(window, typeof(UIGridManager))).SetGridSize(1, 1);
			TrackRig.Tree(window, "Scroll View/Viewport/Content");
			((TrackSelectAskWindow)TrackRig.Add(window, typeof(TrackSelectAskWindow))).Prepare(SceneType.CustomTrack);
			// S moves the selection down one row to Moon, and Return picks it.
			foreach (KeyCode key in new[] { KeyCode.S, KeyCode.Return })
			{
				Input.SetKey(key, true);
				Player.RunFrames(1);
				Input.SetKey(key, false);
				Player.RunFrames(1);
			}
			Assert.Equal("Custom_track", Player.Run(300));
			Assert.Equal(track, GlobalData.CustomTrackPathToFolder);
		}
		finally { GameSettings.ConsoleMode = false; }
	}

	[Fact]
	public void CustomTrackLoaderAppliesTheTrackSettingsBeforeTheCarIsPlaced()
	{
		// The config gives the moon's gravity (0, -1.6, 0) and a render distance of 800.
		GlobalData.CustomTrackPathToFolder = Package("moon", "package_name=Moon\ntype_track=Free\ngravity=0,-1.6,0\nrender_distance=800\n");
		var camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.tag = "MainCamera";
		// The loader and a tagged main camera exist before the drive scene is built.
		var loader = new GameObject("CustomTrackLoader").AddComponent<CustomTrackLoader>();
		TrackRig.Drive<FreeTrackManager>(SceneType.CustomTrack);
		try
		{
			Player.RunFrames(5);
			// Within five frames the track has loaded as a free track, gravity and the camera's
			// far clip follow the config, and the car is at the spawn point.
			Assert.True(loader.GetIsLoaded());
			Assert.False(loader.IsRaceTrack());
			Assert.Equal(new Vector3(0f, -1.6f, 0f), Physics.gravity);
			Assert.Equal(800f, camera.farClipPlane);
			Assert.Equal(new Vector3(5f, 0f, 5f), GameObject.Find("Car/VPP BluePrint").transform.position);
		}
		finally { Physics.gravity = new Vector3(0f, -9.81f, 0f); }
	}
}

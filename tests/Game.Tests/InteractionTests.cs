/*
 * Drives the radial menu, the gearbox tuning panel and the sit-in-car flow through simulated
 * input, as a player would. Pie builds the menu's UI tree and injects its config before the
 * controller wakes. Press taps a named input action, and PointAt moves the menu so the fixed
 * cursor lands on an option's angle; Pick combines the two. Each test builds a garage car, sets a
 * game mode, opens the menu, points and submits. It then checks the resulting mode, panel or car
 * state, so the option indexes used must match the order the config lists for that mode.
 */
using Host;
using Mk2.Scripting;
using ReInput = Rewired.ReInput;
using UnityEngine;
using Xunit;

public class InteractionTests : GameTest
{
	// The radial menu as the garage canvas holds it, reading the shipped pie config.
	internal static PieMenuController Pie()
	{
		GameObject go = new GameObject("PieMenu", typeof(RectTransform));
		TrackRig.Tree(go, "Container", "Container/Layout/FilledImage:Image", "Container/Layout/Title:Text", "Container/Layout/Text:Text", "Container/Layout/Arrow",
			"Container/Layout/IconTemplate:Image", "Container/Layout/IconTemplate/Locked", "Container/Elements:RadialLayout,CanvasGroup");
		// Deactivating first delays the controller's Awake until the object is activated again
		// below, so it runs only after the private config field has been filled.
		go.SetActive(false);
		PieMenuController pie = go.AddComponent<PieMenuController>();
		// If the private field is renamed, GetField returns null and SetValue throws, failing
		// every test that builds the menu.
		typeof(PieMenuController).GetField("PieMenuConfigFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(pie, Resources.Load<TextAsset>("Config/PieMenuConfig"));
		go.SetActive(true);
		new GameObject("Cursor3D").AddComponent<Cursor3D>();
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
		return pie;
	}

	internal static void Press(string action)
	{
		// The button is down for exactly one frame and up for the next, so two Press calls in a
		// row count as two separate presses rather than one held button.
		ReInput.players.GetPlayer(0).SetButton(action, true);
		Player.RunFrames(1);
		ReInput.players.GetPlayer(0).SetButton(action, false);
		Player.RunFrames(1);
	}

	// Points the cursor at option i of n (the ring starts at 0 degrees and goes counter-clockwise).
	internal static void PointAt(PieMenuController pie, int i, int n)
	{
		// 360f makes the arithmetic float, so there is no integer truncation. For option 5 of 8, a
		// = 225 degrees (about 3.927 rad), with cos and sin both about -0.707.
		float a = 360f * i / n * Mathf.Deg2Rad;
		// The menu moves rather than the cursor. Placing the centre at cursor minus 100 units
		// along the angle leaves the cursor 100 units out in that direction. For 225 degrees the
		// centre goes to cursor + (70.7, 70.7). The Vector2 cast gives z = 0.
		pie.transform.position = (Vector3)(Cursor3D.Get().GetCursorPos() - new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 100f);
		// Gives the controller's per-frame update time to run on the new position before the
		// caller submits.
		Player.RunFrames(2);
	}

	// Opens the pie menu unless open, then submits option i of n.
	internal static void Pick(PieMenuController pie, int i, int n)
	{
		// Checks first so that a menu already open is not sent another PieMenu press.
		if (!pie.IsEnabledPieMenu)
			Press("PieMenu");
		PointAt(pie, i, n);
		Press("UISubmit");
	}

	[Fact]
	public void PieMenuOptionFromTheConfigSwitchesTheModeAndLockedOnesDoNot()
	{
		Garage.Build();
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		PieMenuController pie = Pie();
		// Lets the new menu and the garage settle before the first press.
		Player.RunFrames(2);
		Press("PieMenu");
		Assert.True(pie.IsEnabledPieMenu);
		// !Garage=mode_garage_assemble, mode_part_unmount, mode_examine, inventory, order_list, tablet, settings, mode_photo
		PointAt(pie, 5, 8);
		Press("UISubmit");
		Assert.True(pie.IsEnabledPieMenu);
		Assert.Equal(gameMode.UI, GameMode.Get().GetCurrentMode());
		// Index 2 is mode_examine, at 90 degrees (cursor straight above the centre), and it
		// switches the mode to ExamineCondition.
		PointAt(pie, 2, 8);
		Press("UISubmit");
		Assert.Equal(gameMode.ExamineCondition, GameMode.Get().GetCurrentMode());
	}

	// The tuning panel as the UI holds it: ten gear rows after a header, a gear count selector and a final drive slider.
	static GearboxesMenu TuneMenu()
	{
		GameObject menu = new GameObject("TuneMenu", typeof(RectTransform), typeof(CanvasGroup));
		TrackRig.Tree(menu, "Content/Bg/Header", "Content/GearsAmount/ButtonNext:Button", "Content/GearsAmount/ButtonPrev:Button", "Content/GearsAmount/OptionText:Text",
			"Content/GearsAmount:UINumberSelector", "Content/GearsAmountText:Text", "Content/FinalRatio:Slider");
		for (int i = 1; i <= 10; i++)
			TrackRig.Tree(menu, "Content/Bg/Gear" + i + ":Slider", "Content/Bg/Gear" + i + "/ValueKMH:Text");
		// A Unity Slider clamps its value to its range, and the default range is 0 to 1. Without
		// this range the 2.5 final drive set later would read back as 1.
		foreach (UnityEngine.UI.Slider slider in menu.GetComponentsInChildren<UnityEngine.UI.Slider>())
		{
			slider.minValue = 0.1f;
			slider.maxValue = 6f;
		}
		menu.transform.SetParent(UIManager.Get().transform, false);
		GearboxesMenu tune = (GearboxesMenu)TrackRig.Add(menu, typeof(GearboxesMenu));
		var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		// Transform.Find returns null for a wrong path, and GetComponent would then throw before
		// the test starts.
		typeof(GearboxesMenu).GetField("gearsAmountText", flags).SetValue(tune, menu.transform.Find("Content/GearsAmountText").GetComponent<UnityEngine.UI.Text>());
		typeof(GearboxesMenu).GetField("gearsFinalRatioSlider", flags).SetValue(tune, menu.transform.Find("Content/FinalRatio").GetComponent<UnityEngine.UI.Slider>());
		// Gives the callback a do-nothing handler, so the panel can invoke it without any listener
		// being set up.
		tune.OnActiveStateChanged = (w, b) => { };
		return tune;
	}

	[Fact]
	public void TuneMenuSetsTheTunedGearboxRatiosWhichTheCarFileKeeps()
	{
		Garage.Prefabs();
		// Parenting the gearbox under the engine_i4 asset before Build puts a GearboxHandle inside
		// the built car for the panel to tune.
		GameObject box = new GameObject("r4_gearbox_rwd", typeof(PartScript), typeof(GearboxHandle));
		box.transform.SetParent(((GameObject)Resources.assets["engine_i4"]).transform, false);
		CarLoader car = Garage.Build();
		GearboxesMenu tune = TuneMenu();
		PieMenuController pie = Pie();
		GearboxHandle handle = car.GetRoot().GetComponentInChildren<GearboxHandle>();
		handle.GetComponent<PartScript>().TunePart("t_r4_gearbox_rwd");
		GameObject hood = car.GetCarPart("hood").handle;
		Player.RunFrames(2);

		// Customer cars are refused.
		car.SetCustomerCar(true, 1);
		// Mode and mouse-over are set together so the menu offers the GarageDisassemble options
		// for the hood.
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		Garage.Script.SetIOMouseOver(hood, "#hood", hood.GetComponent<InteractiveObject>());
		Press("PieMenu");
		// !GarageDisassemble=mode_garage, mode_part_unmount, mode_group_unmount, inventory, settings, tune_menu, move_car
		PointAt(pie, 5, 7);
		Press("UISubmit");
		Assert.Equal("Customer cars cannot be tuned.", UIManager.Get().transform.Find("Info").GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.False(tune.IsActive());

		// Dismisses the info window; the 30 frames let it close before its active state is
		// checked.
		Press("UIEnter");
		Player.RunFrames(30);
		Assert.False(UIManager.Get().IsActive("Info"));

		car.SetCustomerCar(false, -1);
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		// Clearing the mouse-over before setting it again makes the hood a fresh hover for the
		// second attempt.
		Garage.Script.SetIOMouseOverNull();
		Garage.Script.SetIOMouseOver(hood, "#hood", hood.GetComponent<InteractiveObject>());
		Press("PieMenu");
		PointAt(pie, 5, 7);
		Press("UISubmit");
		Assert.True(tune.IsActive());
		// One press of ButtonNext raises the gear count. Together with Gear6 at 0.7 this gives the
		// seven-entry ratio array checked below, whose last entry is 0.7.
		tune.transform.Find("Content/GearsAmount/ButtonNext").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		tune.transform.Find("Content/Bg/Gear6").GetComponent<UnityEngine.UI.Slider>().value = 0.7f;
		tune.transform.Find("Content/FinalRatio").GetComponent<UnityEngine.UI.Slider>().value = 2.5f;
		// Applies the final-ratio slider value to the panel before UpdateGearbox writes the ratios
		// to the handle.
		tune.ChangeFinalRatioAmount();
		tune.UpdateGearbox();
		float[] ratios = { -3.3f, 3.3f, 2.2f, 1.5f, 1.1f, 0.9f, 0.7f };
		Assert.Equal(ratios, handle.gearRatio);
		Assert.Equal(2.5f, handle.finalDriveRatio);

		car.SaveCarToFile();
		// Nulling the ratios means the asserts after the reload can only pass if the car file
		// restored them.
		handle.gearRatio = null;
		car.StartCoroutine(car.LoadCarFromFile("CarLoader"));
		Player.RunFrames(30);
		// Fetched again because the reload may rebuild the car's objects, leaving the old handle
		// stale.
		handle = car.GetRoot().GetComponentInChildren<GearboxHandle>();
		Assert.Equal(ratios, handle.gearRatio);
		Assert.Equal(2.5f, handle.finalDriveRatio);
	}

	[Fact]
	public void SittingInTheCarTheEngineStartsOnlyWithAWorkingStarterAndStopsOnExit()
	{
		Garage.EngineParts("rozrusznik_1");
		((GameObject)Resources.assets["seat_standard"]).AddComponent<InteractiveObject>();
		CarLoader car = Garage.Build();
		GameObject camera = new GameObject("Camera", typeof(Camera), typeof(FPSCamera), typeof(OrbitCamera), typeof(CameraManager));
		// Unity's Camera.main finds the main camera by this tag.
		camera.tag = "MainCamera";
		new GameObject("ScreenFader").AddComponent<ScreenFader>();
		EngineStartAudio engine = new GameObject("EngineStartAudio").AddComponent<EngineStartAudio>();
		PieMenuController pie = Pie();
		// Takes the first PartScript under the engine, which the test treats as the part built
		// from rozrusznik_1.
		PartScript starter = car.GetEngine().GetComponentInChildren<PartScript>();
		starter.SetCondition(0.1f);

		GameMode.Get().SetCurrentMode(gameMode.GarageAssemble);
		GameObject seat = car.GetCarPart("seatLeft").handle;
		Garage.Script.SetIOMouseOver(seat, "#seatLeft", seat.GetComponent<InteractiveObject>());
		Garage.Script.ClickIO(0);
		// 100 frames give the sit-down sequence time to finish before the mode and camera parent
		// are checked.
		Player.RunFrames(100);
		Assert.Equal(gameMode.Interior, GameMode.Get().GetCurrentMode());
		Assert.Same(Garage.Script.SitInsidePosition, camera.transform.parent);

		// !InsideCar=car_run, car_drive, mode_interior_assemble, mode_interior_disassemble
		Press("PieMenu");
		// Index 0 of 4 is car_run, at 0 degrees, so the menu centre sits 100 units left of the
		// cursor.
		PointAt(pie, 0, 4);
		Press("UISubmit");
		Player.RunFrames(50);
		Assert.False(engine.working);

		starter.SetCondition(1f);
		// The mode is set back to Interior before retrying the start with a starter in full
		// condition.
		GameMode.Get().SetCurrentMode(gameMode.Interior);
		Player.RunFrames(30);
		Press("PieMenu");
		PointAt(pie, 0, 4);
		Press("UISubmit");
		Player.RunFrames(50);
		Assert.True(engine.working);
		Assert.Equal(800f, engine.currentRpm);

		// Leaving the car must also stop the engine and return the mode to Garage.
		Press("ExitFromMechanic");
		Player.RunFrames(100);
		Assert.False(engine.working);
		Assert.Equal(gameMode.Garage, GameMode.Get().GetCurrentMode());
	}
}

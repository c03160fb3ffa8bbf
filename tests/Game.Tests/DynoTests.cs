/*
 * Tests the dyno stand, the garage-level and add-on checks for the dyno and path places, and the
 * diagnostic path. Dyno assembles the dyno window, a car, the main camera and the stand, and
 * connects the car before a test clicks the stand. The path test builds the path-test window,
 * places brake rollers and a shaker along the car's way, and drives with held keys while the
 * command text steps through its localized prompts. Hold presses a key until a condition turns
 * true, and each test then checks the values the window shows.
 */
using System;
using System.Linq;
using Host;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DynoTests : GameTest
{
	// The dyno stand with its fans, rollers and camera; the dyno window beside the UIManager; the main camera. The car's engine holds an oil filter and a timing belt.
	static DynoManager Dyno(out CarLoader car, out Transform window)
	{
		// Each entry names a path under the canvas, and after the colon the components to add
		// there.
		TrackRig.Canvas = canvas => TrackRig.Tree(canvas, "CanvasDyno:MenuDyno", "CanvasDyno/Dyno:CanvasGroup", "CanvasDyno/Dyno/ChartMask:Image", "CanvasDyno/Dyno/ChartMask/EngineChart:CP.ProChart.LineChart",
			"CanvasDyno/Dyno/EngineName:Text", "CanvasDyno/Dyno/EngineMask/EnginePreview:Image", "CanvasDyno/Dyno/ValueMaxPower:Text", "CanvasDyno/Dyno/ValueMaxTorque:Text",
			"CanvasDyno/Dyno/ValueMaxPowerDyno:Text", "CanvasDyno/Dyno/ValueMaxTorqueDyno:Text", "CanvasDyno/Dyno/ValueDiffVal:Text", "CanvasDyno/Dyno/CarPreview:Image",
			"CanvasDyno/Dyno/BookmarkSprite/CarName:Text", "CanvasDyno/Dyno/StartButton:Button,ButtonAction");
		car = TrackRig.Car(() => TrackRig.Tree((GameObject)Resources.assets["engine_i4"], "filtrOleju_1:PartScript", "pasekRozrzadu_1:PartScript"));
		window = GameObject.Find("Canvas/CanvasDyno").transform;
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(FPSCamera), typeof(CameraManager));
		// The tag makes this Camera.main, which the test later finds parented to the dyno camera.
		camera.tag = "MainCamera";
		new GameObject("Cursor3D").AddComponent<Cursor3D>();
		new GameObject("Player").AddComponent<CharacterController>();
		var stand = new GameObject("Dyno");
		TrackRig.Tree(stand, "FansAudioSource:AudioSource", "RollAudioSource:AudioSource", "DynoCamera", "Platform", "FrontWheels");
		var dyno = stand.AddComponent<DynoManager>();
		// Private inspector fields are set through Rig before the stand is used.
		Rig.Set(dyno, "platform", stand.transform.Find("Platform"));
		Rig.Set(dyno, "engineAudio", new GameObject("EngineAudio").AddComponent<EngineStartAudio>());
		Rig.Set(dyno, "fans", new[] { new GameObject("Fan1").transform, new GameObject("Fan2").transform });
		dyno.rolls = Enumerable.Range(0, 4).Select(i => new GameObject("Roll" + i).transform).ToArray();
		dyno.frontWheels = stand.transform.Find("FrontWheels");
		// Connecting the car before the click gives the stand a car to test.
		dyno.ConnectCarLoader(car);
		return dyno;
	}

	[Fact]
	public void DynoStartedFromTheStandDrawsTheChartAndMeasuresThePowerOfTheWornEngine()
	{
		DynoManager dyno = Dyno(out CarLoader car, out Transform window);
		PartScript[] parts = car.GetEngine().GetComponentsInChildren<PartScript>();
		// Conditions of 0.9 and 0.5 average to 0.7, the factor in the expected power below.
		parts[0].SetCondition(0.9f);
		parts[1].SetCondition(0.5f);
		GameScript.Get().SetIOMouseOver(dyno.gameObject, "#dyno", null);
		GameScript.Get().ClickIO(0);
		// The click asks for confirmation; true lets the search include an inactive ask window.
		UIManager.Get().transform.Find("Ask").GetComponentInChildren<AskWindowBehaviour>(true).ButtonAccept();
		Assert.Equal("DynoCamera", Camera.main.transform.parent.name);
		// Before any run the dyno's measured power shows a dash.
		Assert.Equal("-", window.Find("Dyno/ValueMaxPowerDyno").GetComponent<Text>().text);
		TrackRig.Accept(window.Find("Dyno/StartButton"));
		// Once started, the stand refuses another start until the run ends, and 2000 frames are
		// allowed for that.
		Assert.False(dyno.canRunDyno);
		Host.Player.RunFrames(2000);
		Assert.True(dyno.canCloseDyno);
		// engine_i4's torque (Engines.txt, engine scale 1) rises straight to its peak and falls straight to 0 at max rpm, so the power tops at the peak rpm;
		// the torque is scaled by the engine parts' average condition, (0.9 + 0.5) / 2. kW = Nm * rpm / 9549, 1 kW = 1.341 HP.
		Func<string, float> data = key => GameInventory.Get().GetEngineData("engine_i4", key);
		// For example, a peak of 200 Nm at 6000 rpm gives 200 * 0.7 * 6000 / 9549 ≈ 87.97 kW,
		// times 1.341 ≈ 117.96, shown as 118 HP.
		Assert.Equal(Mathf.RoundToInt(data("peakRpmTorque") * 0.7f * data("peakRpm") / 9549f * 1.341f) + " HP", window.Find("Dyno/ValueMaxPowerDyno").GetComponent<Text>().text);
		Assert.True(window.Find("Dyno/ChartMask").GetComponent<Image>().fillAmount > 0.5f);
		Assert.Equal(2, window.Find("Dyno/ChartMask/EngineChart").GetComponent<CP.ProChart.LineChart>().lineColors.Count);
		dyno.CloseDyno();
		// Closing the dyno returns the game mode to Garage.
		Assert.Equal(gameMode.Garage, GameMode.Get().GetCurrentMode());
	}

	[Fact]
	public void DynoPlaceNeedsGarageLevelThreeAndTheDynoAddOn()
	{
		TrackRig.Managers();
		new GameObject("CarLoaderPlaces").AddComponent<CarLoaderPlaces>().places = Enumerable.Range(0, 8).Select(i => new GameObject("Place" + i).transform).ToArray();
		// Without upgrades the path test is unavailable; garage level 3 opens it, while the dyno
		// also needs DLC 3 owned.
		Assert.False(GameManager.Get().CheckOptionIsAvaiable("move_pathTest"));
		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("garage_upgrade", 3);
		Assert.True(GameManager.Get().CheckOptionIsAvaiable("move_pathTest"));
		Assert.False(GameManager.Get().CheckOptionIsAvaiable("move_dyno"));
		// ownedDlc is static, so finally removes the entry for the tests that follow.
		SteamApps.ownedDlc.Add(3);
		try { Assert.True(GameManager.Get().CheckOptionIsAvaiable("move_dyno")); }
		finally { SteamApps.ownedDlc.Remove(3); }
	}

	// Holds key until done() or max frames pass.
	static void Hold(KeyCode key, Func<bool> done, int max = 2000)
	{
		Input.SetKey(key, true);
		for (int i = 0; i < max && !done(); i++) Host.Player.RunFrames(1);
		Input.SetKey(key, false);
		// done is checked once more after release, so running out of frames fails the test.
		Assert.True(done());
	}

	[Fact]
	public void DiagnosticPathMeasuresBrakesThenSuspensionAndCompletesTheTest()
	{
		// Brake fills for FL, FR, RL, RR, then suspension fills in the same corner order.
		string[] fills = { "Brake-FrontLeftFill", "Brake-FrontRightFill", "Brake-RearLeftFill", "Brake-RearRightFill", "Susp-FrontLeftFill", "Susp-FrontRightFill", "Susp-RearLeftFill", "Susp-RearRightFill" };
		TrackRig.Canvas = canvas =>
		{
			TrackRig.Tree(canvas, "UIManager/PathTest:PathTest,CanvasGroup", "UIManager/PathTest/CommandValue:Text");
			foreach (string w in new[] { "FrontRightWheel", "FrontLeftWheel", "RearRightWheel", "RearLeftWheel" }) TrackRig.Tree(canvas, "UIManager/PathTest/" + w + ":Image");
			foreach (string f in fills) TrackRig.Tree(canvas, "UIManager/PathTest/" + f + ":Image", "UIManager/PathTest/" + f + "/Value:Text");
		};
		// Each wheel's suspension set holds a brake disc and pads, a spring, and an arm that carries neither the brake nor the suspension fault.
		string[] ids = { "tarczaWentylowana_1", "klockiHamulcowe_1", "sprezyna_1", "wahacz_1" };
		CarLoader car = TrackRig.Car(() => TrackRig.Tree((GameObject)Resources.assets["#Dummy"], ids.Select(id => id + ":PartScript").ToArray()));
		// One row per corner FL, FR, RL, RR; columns are disc, pads, spring and arm. For FL the
		// brake shows (0.3 + 0.5) / 2 = 0.4 and the suspension 0.35, while the arm's 0.1 shows up
		// nowhere.
		float[,] conditions = { { 0.3f, 0.5f, 0.35f, 0.1f }, { 0.6f, 0.8f, 0.65f, 0.1f }, { 0.2f, 0.4f, 0.55f, 0.1f }, { 0.9f, 0.7f, 0.95f, 0.1f } };
		string[] corners = { "FLSusp", "FRSusp", "RLSusp", "RRSusp" };
		for (int i = 0; i < corners.Length; i++)
			for (int j = 0; j < ids.Length; j++)
				car.GetRoot().transform.Find(corners[i] + "/" + ids[j]).GetComponent<PartScript>().SetCondition(conditions[i, j]);
		// The brake fills show the average of disc and pads, the suspension fills the spring, in the order of fills.
		float[] measured = { 0.4f, 0.7f, 0.3f, 0.8f, 0.35f, 0.65f, 0.55f, 0.95f };
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(FPSCamera), typeof(OrbitCamera), typeof(CameraManager));
		camera.tag = "MainCamera";
		new GameObject("Player").AddComponent<CharacterController>();
		new GameObject("EngineAudio").AddComponent<EngineStartAudio>();
		// The car faces -x, the way along the path: brake rollers just ahead of its front wheels, the shaker further on.
		car.GetRoot().transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		Transform fl = car.GetWheelFLHandle().transform, rl = car.GetWheelRLHandle().transform;
		var path = new GameObject("DiagnosticPath");
		Transform brakes = TrackRig.Tree(path, "BrakeRollers"), shaker = TrackRig.Tree(path, "Shaker");
		TrackRig.Tree(path, "PlayerSpawnPosition", "Manager:AudioSource");
		// The brake rollers stand half a metre ahead of the front-left wheel, toward -x.
		brakes.position = new Vector3(fl.position.x - 0.5f, 0f, 0f);
		// The shaker sits one wheelbase plus 1 beyond the rollers, so when the front wheels reach
		// it the rear wheels are a metre past the rollers.
		shaker.position = new Vector3(brakes.position.x - (rl.position.x - fl.position.x) - 1f, 0f, 0f);
		var manager = path.transform.Find("Manager").gameObject.AddComponent<PathTestManager>();
		manager.places = new[] { brakes, shaker };
		// All three sources share the manager's one AudioSource.
		foreach (string source in new[] { "shakeEnterSource", "shakeSource", "brakeRollSource" }) Rig.Set(manager, source, manager.GetComponent<AudioSource>());
		manager.SetCarLoader(car);
		// Getting into the car starts the path test; after 60 frames the mode is PathTest.
		manager.SitingInCar();
		Host.Player.RunFrames(60);
		Assert.Equal(gameMode.PathTest, GameMode.Get().GetCurrentMode());
		Text command = UIManager.Get().GetPathTest().transform.Find("CommandValue").GetComponent<Text>();
		// shows builds a condition that the command text equals the localized prompt for key.
		Func<string, Func<bool>> shows = key => () => command.text == Localization.Instance.Get(key);
		// Each hold drives until the next prompt shows, taking the commands from 2 to 5 in turn.
		Hold(KeyCode.W, shows("DiagCommand2"));
		Hold(KeyCode.S, shows("DiagCommand3"));
		Hold(KeyCode.W, shows("DiagCommand4"));
		Hold(KeyCode.S, shows("DiagCommand5"));
		// Drive on until the front wheels reach the shaker; the prompt stays at 5 for 50 frames
		// and reaches 6 within 60 more.
		Hold(KeyCode.W, () => fl.position.x <= shaker.position.x);
		Host.Player.RunFrames(50);
		Assert.Equal(Localization.Instance.Get("DiagCommand5"), command.text);
		Host.Player.RunFrames(60);
		Assert.Equal(Localization.Instance.Get("DiagCommand6"), command.text);
		// KeyCode.None holds no driving key, so this only waits for prompt 7.
		Hold(KeyCode.None, shows("DiagCommand7"));
		Hold(KeyCode.W, () => rl.position.x <= shaker.position.x);
		// Waits at most 600 frames for the manager to report the test complete.
		Hold(KeyCode.None, manager.TestIsComplete, 600);
		Host.Player.RunFrames(150);
		Assert.Equal(Localization.Instance.Get("DiagCommand9"), command.text);
		for (int i = 0; i < fills.Length; i++)
		{
			Image fill = UIManager.Get().GetPathTest().transform.Find(fills[i]).GetComponent<Image>();
			// Fill amounts are compared to 3 decimals; the text is the rounded percent, as 0.35
			// gives 35%.
			Assert.Equal(measured[i], fill.fillAmount, 3);
			Assert.Equal(Mathf.RoundToInt(measured[i] * 100f) + "%", fill.transform.Find("Value").GetComponent<Text>().text);
		}
	}
}

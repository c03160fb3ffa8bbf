using System;
using System.Linq;
using Host;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DynoTests : GameTest
{
	// The dyno stand with its fans, rollers and camera; the dyno window beside the UIManager; the main camera.
	static DynoManager Dyno(out CarLoader car, out Transform window)
	{
		TrackRig.Canvas = canvas => TrackRig.Tree(canvas, "CanvasDyno:MenuDyno", "CanvasDyno/Dyno:CanvasGroup", "CanvasDyno/Dyno/ChartMask:Image", "CanvasDyno/Dyno/ChartMask/EngineChart:CP.ProChart.LineChart",
			"CanvasDyno/Dyno/EngineName:Text", "CanvasDyno/Dyno/EngineMask/EnginePreview:Image", "CanvasDyno/Dyno/ValueMaxPower:Text", "CanvasDyno/Dyno/ValueMaxTorque:Text",
			"CanvasDyno/Dyno/ValueMaxPowerDyno:Text", "CanvasDyno/Dyno/ValueMaxTorqueDyno:Text", "CanvasDyno/Dyno/ValueDiffVal:Text", "CanvasDyno/Dyno/CarPreview:Image",
			"CanvasDyno/Dyno/BookmarkSprite/CarName:Text", "CanvasDyno/Dyno/StartButton:Button,ButtonAction");
		car = TrackRig.Car();
		window = GameObject.Find("Canvas/CanvasDyno").transform;
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(FPSCamera), typeof(CameraManager));
		camera.tag = "MainCamera";
		new GameObject("Cursor3D").AddComponent<Cursor3D>();
		new GameObject("Player").AddComponent<CharacterController>();
		var stand = new GameObject("Dyno");
		TrackRig.Tree(stand, "FansAudioSource:AudioSource", "RollAudioSource:AudioSource", "DynoCamera", "Platform", "FrontWheels");
		var dyno = stand.AddComponent<DynoManager>();
		Rig.Set(dyno, "platform", stand.transform.Find("Platform"));
		Rig.Set(dyno, "engineAudio", new GameObject("EngineAudio").AddComponent<EngineStartAudio>());
		Rig.Set(dyno, "fans", new[] { new GameObject("Fan1").transform, new GameObject("Fan2").transform });
		dyno.rolls = Enumerable.Range(0, 4).Select(i => new GameObject("Roll" + i).transform).ToArray();
		dyno.frontWheels = stand.transform.Find("FrontWheels");
		dyno.ConnectCarLoader(car);
		return dyno;
	}

	[Fact]
	public void DynoRunDrawsTheChartAndShowsTheMeasuredPower()
	{
		DynoManager dyno = Dyno(out CarLoader car, out Transform window);
		dyno.RunDyno();
		Assert.Equal("DynoCamera", Camera.main.transform.parent.name);
		Assert.Equal("-", window.Find("Dyno/ValueMaxPowerDyno").GetComponent<Text>().text);
		TrackRig.Accept(window.Find("Dyno/StartButton"));
		Assert.False(dyno.canRunDyno);
		Host.Player.RunFrames(2000);
		Assert.True(dyno.canCloseDyno);
		Assert.EndsWith(" HP", window.Find("Dyno/ValueMaxPowerDyno").GetComponent<Text>().text);
		Assert.True(window.Find("Dyno/ChartMask").GetComponent<Image>().fillAmount > 0.5f);
		Assert.Equal(2, window.Find("Dyno/ChartMask/EngineChart").GetComponent<CP.ProChart.LineChart>().lineColors.Count);
		dyno.CloseDyno();
		Assert.Equal(gameMode.Garage, GameMode.Get().GetCurrentMode());
	}

	[Fact]
	public void DynoPlaceNeedsGarageLevelThreeAndTheDynoAddOn()
	{
		TrackRig.Managers();
		new GameObject("CarLoaderPlaces").AddComponent<CarLoaderPlaces>().places = Enumerable.Range(0, 8).Select(i => new GameObject("Place" + i).transform).ToArray();
		Assert.False(GameManager.Get().CheckOptionIsAvaiable("move_pathTest"));
		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("garage_upgrade", 3);
		Assert.True(GameManager.Get().CheckOptionIsAvaiable("move_pathTest"));
		Assert.False(GameManager.Get().CheckOptionIsAvaiable("move_dyno"));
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
		Assert.True(done());
	}

	[Fact]
	public void DiagnosticPathMeasuresBrakesThenSuspensionAndCompletesTheTest()
	{
		string[] fills = { "Brake-FrontLeftFill", "Brake-FrontRightFill", "Brake-RearLeftFill", "Brake-RearRightFill", "Susp-FrontLeftFill", "Susp-FrontRightFill", "Susp-RearLeftFill", "Susp-RearRightFill" };
		TrackRig.Canvas = canvas =>
		{
			TrackRig.Tree(canvas, "UIManager/PathTest:PathTest,CanvasGroup", "UIManager/PathTest/CommandValue:Text");
			foreach (string w in new[] { "FrontRightWheel", "FrontLeftWheel", "RearRightWheel", "RearLeftWheel" }) TrackRig.Tree(canvas, "UIManager/PathTest/" + w + ":Image");
			foreach (string f in fills) TrackRig.Tree(canvas, "UIManager/PathTest/" + f + ":Image", "UIManager/PathTest/" + f + "/Value:Text");
		};
		CarLoader car = TrackRig.Car();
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
		brakes.position = new Vector3(fl.position.x - 0.5f, 0f, 0f);
		shaker.position = new Vector3(brakes.position.x - (rl.position.x - fl.position.x) - 1f, 0f, 0f);
		var manager = path.transform.Find("Manager").gameObject.AddComponent<PathTestManager>();
		manager.places = new[] { brakes, shaker };
		foreach (string source in new[] { "shakeEnterSource", "shakeSource", "brakeRollSource" }) Rig.Set(manager, source, manager.GetComponent<AudioSource>());
		manager.SetCarLoader(car);
		manager.SitingInCar();
		Host.Player.RunFrames(60);
		Assert.Equal(gameMode.PathTest, GameMode.Get().GetCurrentMode());
		Text command = UIManager.Get().GetPathTest().transform.Find("CommandValue").GetComponent<Text>();
		Func<string, Func<bool>> shows = key => () => command.text == Localization.Instance.Get(key);
		Hold(KeyCode.W, shows("DiagCommand2"));
		Hold(KeyCode.S, shows("DiagCommand3"));
		Hold(KeyCode.W, shows("DiagCommand4"));
		Hold(KeyCode.S, shows("DiagCommand5"));
		Hold(KeyCode.W, () => fl.position.x <= shaker.position.x);
		Host.Player.RunFrames(50);
		Assert.Equal(Localization.Instance.Get("DiagCommand5"), command.text);
		Host.Player.RunFrames(60);
		Assert.Equal(Localization.Instance.Get("DiagCommand6"), command.text);
		Hold(KeyCode.None, shows("DiagCommand7"));
		Hold(KeyCode.W, () => rl.position.x <= shaker.position.x);
		Hold(KeyCode.None, manager.TestIsComplete, 600);
		Host.Player.RunFrames(150);
		Assert.Equal(Localization.Instance.Get("DiagCommand9"), command.text);
		foreach (string f in fills)
		{
			Image fill = UIManager.Get().GetPathTest().transform.Find(f).GetComponent<Image>();
			Assert.InRange(fill.fillAmount, 0.01f, 1f);
			Assert.Equal(Mathf.Round(fill.fillAmount * 100f) + "%", fill.transform.Find("Value").GetComponent<Text>().text);
		}
		Assert.Equal(car.GetBrakeAvgCondition("FL"), UIManager.Get().GetPathTest().transform.Find("Brake-FrontLeftFill").GetComponent<Image>().fillAmount, 3);
	}
}

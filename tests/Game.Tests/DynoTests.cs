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
		Rig.Canvas = canvas => Rig.Tree(canvas, "CanvasDyno:MenuDyno", "CanvasDyno/Dyno:CanvasGroup", "CanvasDyno/Dyno/ChartMask:Image", "CanvasDyno/Dyno/ChartMask/EngineChart:CP.ProChart.LineChart",
			"CanvasDyno/Dyno/EngineName:Text", "CanvasDyno/Dyno/EngineMask/EnginePreview:Image", "CanvasDyno/Dyno/ValueMaxPower:Text", "CanvasDyno/Dyno/ValueMaxTorque:Text",
			"CanvasDyno/Dyno/ValueMaxPowerDyno:Text", "CanvasDyno/Dyno/ValueMaxTorqueDyno:Text", "CanvasDyno/Dyno/ValueDiffVal:Text", "CanvasDyno/Dyno/CarPreview:Image",
			"CanvasDyno/Dyno/BookmarkSprite/CarName:Text", "CanvasDyno/Dyno/StartButton:Button,ButtonAction");
		car = Rig.Car();
		window = GameObject.Find("Canvas/CanvasDyno").transform;
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(FPSCamera), typeof(CameraManager));
		camera.tag = "MainCamera";
		new GameObject("Cursor3D").AddComponent<Cursor3D>();
		new GameObject("Player").AddComponent<CharacterController>();
		var stand = new GameObject("Dyno");
		Rig.Tree(stand, "FansAudioSource:AudioSource", "RollAudioSource:AudioSource", "DynoCamera", "Platform", "FrontWheels");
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
		Rig.Accept(window.Find("Dyno/StartButton"));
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
		Rig.Managers();
		new GameObject("CarLoaderPlaces").AddComponent<CarLoaderPlaces>().places = Enumerable.Range(0, 8).Select(i => new GameObject("Place" + i).transform).ToArray();
		Assert.False(GameManager.Get().CheckOptionIsAvaiable("move_pathTest"));
		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("garage_upgrade", 3);
		Assert.True(GameManager.Get().CheckOptionIsAvaiable("move_pathTest"));
		Assert.False(GameManager.Get().CheckOptionIsAvaiable("move_dyno"));
		SteamApps.ownedDlc.Add(3);
		try { Assert.True(GameManager.Get().CheckOptionIsAvaiable("move_dyno")); }
		finally { SteamApps.ownedDlc.Remove(3); }
	}
}

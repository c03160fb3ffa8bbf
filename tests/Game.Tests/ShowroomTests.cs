/*
 * Builds a bare showroom scene from hand-made objects and checks car selection, exit, body hiding
 * and the paint menu through simulated button clicks. Showroom wires every object the controller
 * reads into private fields by reflection, then activates it and runs 30 frames. By then the
 * select-car window has been filled from the car list.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShowroomTests : GameTest
{
	static GameObject Button(GameObject parent, string name)
	{
		var go = Rig.Child(parent, name, typeof(Button), typeof(ButtonAction));
		// The panel buttons get a ButtonAction marked interactable, and the tests click them
		// through SimulateClick.
		go.GetComponent<ButtonAction>().interactable = true;
		return go;
	}

	// The Showroom_2 scene: controller with its panel buttons, the car-select window and its button prefab.
	static ShowroomController Showroom(out CarLoader carLoader)
	{
		Rig.Basics();
		new GameObject("GameInventory").AddComponent<GameInventory>();
		// The Instance read is the point of this line. ToString only turns the read into a valid
		// statement.
		Singleton<CarBundleLoader>.Instance.ToString();
		new GameObject("GameMode").AddComponent<GameMode>();
		new GameObject("ProfileManager").AddComponent<ProfileManager>();
		new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("GameScript").AddComponent<GameScript>().enabled = false;
		new GameObject("ScreenFader").AddComponent<ScreenFader>();
		var ui = new GameObject("UIManager");
		// Builds the ShowroomSelectCar/Content/ScrollRect/Content path that CarList looks up.
		Rig.Child(Rig.Child(Rig.Child(Rig.Child(ui, "ShowroomSelectCar", typeof(CanvasGroup)), "Content"), "ScrollRect"), "Content", typeof(RectTransform));
		ui.AddComponent<UIManager>();

		var prefab = Rig.Prefab("UI/SelectCarButton", true);
		Rig.Child(prefab, "CarImage", typeof(Image));
		Rig.Child(prefab, "TextCarName", typeof(Text));
		prefab.AddComponent<ButtonAction>().interactable = true;

		// Supplies the prefabs that loading a car asks for.
		Rig.CarArt();
		var cam = new GameObject("MainCamera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraOrbitShowroom>();
		carLoader = new GameObject("CarLoader").AddComponent<CarLoader>();
		var canvas = new GameObject("Canvas");
		Rig.Child(Rig.Child(canvas, "ShowroomPanel"), "Buttons", typeof(UIListManager));
		var paint = Rig.Child(canvas, "CarPaintMenu");
		paint.SetActive(false);
		var go = new GameObject("Showroom");
		// The object stays inactive while its fields are set. Its Awake and OnEnable are deferred
		// until SetActive(true), after all fields are wired.
		go.SetActive(false);
		var showroom = go.AddComponent<ShowroomController>();
		foreach (string b in new[] { "ButtonShowHideBody", "ButtonExplodeCar", "ButtonChooseCar", "ButtonChangeColor", "ButtonShowRust", "ButtonSitInside", "ButtonExit" })
			Rig.Set(showroom, b, Button(canvas, b).GetComponent<Button>());
		Rig.Set(showroom, "carPaitMenu", paint);
		Rig.Set(showroom, "carLoader", carLoader);
		Rig.Set(showroom, "DropdownVersion", Rig.Child(canvas, "DropdownVersion", typeof(Dropdown)).GetComponent<Dropdown>());
		Rig.Set(showroom, "carInfo_carName", Rig.Child(canvas, "CarName", typeof(Text)).GetComponent<Text>());
		go.SetActive(true);
		Player.RunFrames(30);
		return showroom;
	}

	static Transform CarList()
	{
		return UIManager.Get().transform.Find("ShowroomSelectCar/Content/ScrollRect/Content");
	}

	[Fact]
	public void SelectWindowListsEveryCarAndPickingOneLoadsIt()
	{
		ShowroomController showroom = Showroom(out CarLoader carLoader);
		Assert.True(UIManager.Get().IsActive("ShowroomSelectCar"));
		// The list has three entries in this order. Reopening the window through the choose button
		// still gives three children, with none added twice.
		Assert.Equal(new[] { "Bolt Cape", "Coupe", "Mayen M3" }, CarList().Cast<Transform>().Select(b => b.Find("TextCarName").GetComponent<Text>().text));
		// The window stays open until a car is shown.
		Rig.Get<Button>(showroom, "ButtonChooseCar").GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(30);
		Assert.True(UIManager.Get().IsActive("ShowroomSelectCar"));
		Assert.Equal(3, CarList().childCount);
		// Child 1 is the Coupe. Picking it loads car_coupe, closes the window, and fills the name
		// and its two versions.
		Transform button = CarList().GetChild(1);

		button.GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(100);

		Assert.True(carLoader.IsCarLoaded());
		Assert.Equal("car_coupe", showroom.GetCarToLoad());
		Assert.False(UIManager.Get().IsActive("ShowroomSelectCar"));
		Assert.Equal("Coupe", Rig.Get<Text>(showroom, "carInfo_carName").text);
		Assert.Equal(new[] { "Coupe 1.6", "Coupe 2.0" }, Rig.Get<Dropdown>(showroom, "DropdownVersion").options.Select(o => o.text));
	}

	[Fact]
	public void ExitReturnsToTheMenu()
	{
		ShowroomController showroom = Showroom(out CarLoader carLoader);

		Rig.Get<Button>(showroom, "ButtonExit").GetComponent<ButtonAction>().SimulateClick();

		// Exit must reach the Menu scene within 200 frames.
		Assert.Equal("Menu", Player.Run(200));
		Assert.Equal("Menu", SceneLoader.SceneToLoad);
	}

	[Fact]
	public void RustButtonBringsAHiddenBodyBack()
	{
		ShowroomController showroom = Showroom(out CarLoader carLoader);
		// Loads the first car, Bolt Cape, and gives it 100 frames to finish before the body is
		// hidden.
		CarList().GetChild(0).GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(100);

		Rig.Get<Button>(showroom, "ButtonShowHideBody").GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(5);
		Assert.True(carLoader.IsBodyHidden());

		Rig.Get<Button>(showroom, "ButtonShowRust").GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(5);
		Assert.False(carLoader.IsBodyHidden());
	}

	[Fact]
	public void ClosingThePaintMenuWithTheColourButtonGivesThePanelButtonsBackTheirInput()
	{
		ShowroomController showroom = Showroom(out CarLoader carLoader);
		CarList().GetChild(0).GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(100);
		// The paint menu as opening it leaves it (its paint controls are engine art).
		Rig.Get<GameObject>(showroom, "carPaitMenu").SetActive(true);

		Rig.Get<Button>(showroom, "ButtonChangeColor").GetComponent<ButtonAction>().SimulateClick();

		Assert.False(Rig.Get<GameObject>(showroom, "carPaitMenu").activeSelf);
		// The assertion reads the Buttons list manager's private isEnabled flag.
		Assert.True(Rig.Get<bool>(GameObject.Find("Canvas/ShowroomPanel/Buttons").GetComponent<UIListManager>(), "isEnabled"));
	}
}

using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShowroomTests : GameTest
{
	static GameObject Button(GameObject parent, string name)
	{
		var go = Rig.Child(parent, name, typeof(Button), typeof(ButtonAction));
		go.GetComponent<ButtonAction>().interactable = true;
		return go;
	}

	// The Showroom_2 scene: controller with its panel buttons, the car-select window and its button prefab.
	static ShowroomController Showroom(out CarLoader carLoader)
	{
		Rig.Basics();
		new GameObject("GameInventory").AddComponent<GameInventory>();
		Singleton<CarBundleLoader>.Instance.ToString();
		new GameObject("GameMode").AddComponent<GameMode>();
		new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("GameScript").AddComponent<GameScript>().enabled = false;
		new GameObject("ScreenFader").AddComponent<ScreenFader>();
		var ui = new GameObject("UIManager");
		Rig.Child(Rig.Child(Rig.Child(Rig.Child(ui, "ShowroomSelectCar", typeof(CanvasGroup)), "Content"), "ScrollRect"), "Content", typeof(RectTransform));
		ui.AddComponent<UIManager>();

		var prefab = new GameObject("SelectCarButton", typeof(RectTransform));
		Rig.Child(prefab, "CarImage", typeof(Image));
		Rig.Child(prefab, "TextCarName", typeof(Text));
		prefab.AddComponent<ButtonAction>().interactable = true;
		prefab.SetActive(false);
		Resources.assets["UI/SelectCarButton"] = prefab;

		carLoader = new GameObject("CarLoader").AddComponent<CarLoader>();
		var canvas = new GameObject("Canvas");
		Rig.Child(Rig.Child(canvas, "ShowroomPanel"), "Buttons", typeof(UIListManager));
		var paint = Rig.Child(canvas, "CarPaintMenu");
		paint.SetActive(false);
		var go = new GameObject("Showroom");
		go.SetActive(false);
		var showroom = go.AddComponent<ShowroomController>();
		foreach (string b in new[] { "ButtonShowHideBody", "ButtonExplodeCar", "ButtonChooseCar", "ButtonChangeColor", "ButtonShowRust", "ButtonSitInside", "ButtonExit" })
			Rig.Set(showroom, b, Button(canvas, b).GetComponent<Button>());
		Rig.Set(showroom, "carPaitMenu", paint);
		Rig.Set(showroom, "carLoader", carLoader);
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
		Showroom(out CarLoader carLoader);
		Assert.True(UIManager.Get().IsActive("ShowroomSelectCar"));
		Assert.Equal(1, CarList().childCount);
		Transform button = CarList().GetChild(0);
		Assert.Equal("Coupe", button.Find("TextCarName").GetComponent<Text>().text);

		button.GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(40);

		Assert.Equal("car_coupe", carLoader.carToLoad);
		Assert.Contains("LoadCar car_coupe", Debug.lines);
	}

	[Fact]
	public void SelectWindowStaysOpenUntilACarIsShown()
	{
		ShowroomController showroom = Showroom(out CarLoader carLoader);

		Rig.Get<Button>(showroom, "ButtonChooseCar").GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(30);

		Assert.True(UIManager.Get().IsActive("ShowroomSelectCar"));
		Assert.Equal(1, CarList().childCount);
	}

	[Fact]
	public void ExitReturnsToTheMenu()
	{
		ShowroomController showroom = Showroom(out CarLoader carLoader);

		Rig.Get<Button>(showroom, "ButtonExit").GetComponent<ButtonAction>().SimulateClick();

		Assert.Equal("Menu", Player.Run(200));
		Assert.Equal("Menu", SceneLoader.SceneToLoad);
	}
}

/*
 * Drives the paintshop on a garage built in code. Paintshop lays out the menu hierarchy and camera
 * view that CarPaintLogic reads, and it sets the paint and pie fields that the other helpers use,
 * so each paint test calls it first. CarToPaintshop and Enter move the car in and open the shop
 * through the pie menu, and Mix, Next and Click work the menu controls. The tests check the money
 * taken, the colour, paint type and livery written to the car or part, and that a livery texture
 * survives removal from the manager but not deletion of the car.
 */
using Host;
using Mk2.Scripting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PaintTests : GameTest
{
	CarPaintLogic paint;
	PieMenuController pie;

	// The garage with the paintshop menu (the controls CarPaintLogic on GameScript looks up), its camera view and the pie menu, and the player's money.
	CarPaintLogic Paintshop(int money)
	{
		World.Scene("garage");
		World.Add<LiverysManager>("LiverysManager");
		Garage.Build();
		World.Money(money);
		// The stats row gets a Current, Current/Add and ToNextLevel text for each of the four
		// counters, twelve texts in all.
		Transform stats = World.Add<HorizontalLayoutGroup>("StatsContainer", UIManager.Get().transform).transform;
		foreach (string n in new[] { "Money", "Experience", "Orders", "Level" })
			foreach (string t in new[] { "/Current", "/Current/Add", "/ToNextLevel" }) World.Ui<Text>(stats, n + t);
		Transform menu = new GameObject("CarPaintMenu").transform;
		World.Ui<UIListManager>(menu, "Content");
		foreach (string n in new[] { "H", "S", "V" })
		{
			// Hue runs 0 to 360, and saturation and value run 0 to 100, so Mix(0, 100, 100) is
			// full red and Mix(240, 100, 100) is full blue.
			World.Ui<Slider>(menu, "Content/ColorMixer/Slider" + n).maxValue = n == "H" ? 360 : 100;
			World.Ui<Text>(menu, "Content/ColorMixer/TextValue" + n);
		}
		World.Ui<Text>(menu, "Content/Price/TextPriceValue");
		World.Ui<Image>(menu, "Content/QuickColors/FactoryColor");
		World.Ui<Image>(menu, "Content/QuickColors/CurrentColor");
		foreach (string n in new[] { "QuickColors/ButtonSetFactory", "QuickColors/ButtonSetCurrent", "GarageButtons/ButtonExit", "GarageButtons/ButtonChangeColor" })
			World.Ui<ButtonAction>(menu, "Content/" + n);
		World.Ui<Text>(menu, "Content/GarageButtons/ButtonChangeColor/Text").gameObject.AddComponent<TextLocalize>();
		foreach (string n in new[] { "PaintType", "Livery" })
		{
			World.Ui<Text>(menu, "Content/" + n + "/Selector/OptionText");
			World.Ui<Button>(menu, "Content/" + n + "/Selector/ButtonNext");
			World.Ui<UIStringSelector>(menu, "Content/" + n + "/Selector");
		}
		// The component is added after Garage.Build, so it sits on the same object as the
		// GameScript that the build created.
		paint = Garage.Script.gameObject.AddComponent<CarPaintLogic>();
		Rig.Set(paint, "CarPaintMenu", menu);
		Rig.Set(paint, "partSpawnPosition", new GameObject("PartSpawn").transform);
		// The camera gets a single paintshop view transform in paintshopPositions.
		Rig.Set(new GameObject("Camera", typeof(Camera), typeof(FPSCamera), typeof(OrbitCamera)).AddComponent<CameraManager>(), "paintshopPositions", new[] { new GameObject("PaintshopView").transform });
		pie = InteractionTests.Pie();
		return paint;
	}

	// Brings the car in as move_paintshop does: the move to the paintshop place, and the paint logic bound to the car.
	void CarToPaintshop()
	{
		GameManager.Get().ButtonAccept(new NewHash("Type", "MoveCar", "PositionFrom", Garage.Car, "PositionTo", (int)CarPlace.Paintshop));
		paint.SetCarLoader(Garage.Car);
		// Sixty frames give the move time to complete before the shop is opened.
		Player.RunFrames(60);
	}

	// Points at the paintshop and picks its pie option (!Paintshop=paintshop_car, paintshop_part).
	void Enter(int option)
	{
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		Garage.Script.SetMachineOnMouseOverType(IOSpecialType.Paintshop);
		// Option 0 opens car painting and option 1 opens part painting, out of the two options on
		// this pie.
		InteractionTests.Pick(pie, option, 2);
		Player.RunFrames(100);
	}

	/// <summary>
	/// CarPaintMenu is a non-public instance field, so it is read by reflection. Paths are relative
	/// to its Content child, so Menu("Price/TextPriceValue") finds Content/Price/TextPriceValue.
	/// </summary>
	Transform Menu(string path) { return ((Transform)typeof(CarPaintLogic).GetField("CarPaintMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(paint)).Find("Content/" + path); }

	void Mix(float h, float s, float v)
	{
		Menu("ColorMixer/SliderH").GetComponent<Slider>().value = h;
		Menu("ColorMixer/SliderS").GetComponent<Slider>().value = s;
		Menu("ColorMixer/SliderV").GetComponent<Slider>().value = v;
		// One frame lets the paint logic read the new slider values before anything is clicked.
		Player.RunFrames(1);
	}

	void Next(string selector)
	{
		Menu(selector + "/Selector/ButtonNext").GetComponent<Button>().onClick.Invoke();
	}

	void Click(string button)
	{
		Menu(button).GetComponent<ButtonAction>().SimulateClick();
	}

	[Fact]
	public void PaintingTheCarCostsAThousandAndSetsColourAndLivery()
	{
		Paintshop(5000);
		CarLoader car = Garage.Car;
		CarToPaintshop();
		Enter(0);
		// One Next moves the livery selector from its first option to Stripes, as the assertions
		// below expect.
		Next("Livery");
		Mix(0, 100, 100);
		Click("GarageButtons/ButtonChangeColor");
		Player.RunFrames(1);
		// Painting the car costs 1000, so 5000 - 1000 = 4000.
		Assert.Equal(4000, GlobalData.GetPlayerMoney());
		Assert.Equal(Color.red, car.GetCarColor());
		Assert.All(car.GetCarParts(), p => Assert.Equal("Stripes", p.livery));
		// After a paid paint, the new colour is also the backup colour.
		Assert.Equal(Color.red, paint.GetBackupColor());
		Scene.NoExceptions();
	}

	[Fact]
	public void PaintingWithoutEnoughMoneyTakesNothing()
	{
		Paintshop(999);
		CarToPaintshop();
		Enter(0);
		Color before = paint.GetBackupColor();
		Mix(120, 100, 100);
		Click("GarageButtons/ButtonChangeColor");
		// 999 is one short of the 1000 price, so the money and the backup colour stay as they
		// were, and the info window shows the refusal.
		Assert.Equal(999, GlobalData.GetPlayerMoney());
		Assert.Equal(before, paint.GetBackupColor());
		Assert.Equal("Not enough money.", UIManager.Get().transform.Find("Info").GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void PaintingAPartCostsAHundredAndMarksItPainted()
	{
		Paintshop(150);
		// A full-condition car_coupe hood goes into the inventory, so the part chooser has an
		// entry to list.
		var item = new NewInventoryItem("car_coupe-hood", 1f, true);
		Inventory.Get().Add(item);
		Enter(1);
		// The chooser lists the hood; Enter confirms its preview.
		InteractionTests.Press("UIEnter");
		Player.RunFrames(100);
		// The hood is read back from the paint logic, because the chooser is what placed it in the
		// shop.
		item = paint.itemInPaintshop;
		Assert.Equal("car_coupe-hood", item.ID);
		// One Next each moves the paint type to Matt and the livery to Stripes.
		Next("PaintType");
		Next("Livery");
		Mix(240, 100, 100);
		Click("GarageButtons/ButtonChangeColor");
		// Painting a part costs 100, so 150 - 100 = 50. The part also gains the IsPainted flag.
		Assert.Equal(50, GlobalData.GetPlayerMoney());
		Assert.Equal(Color.blue, item.GetItemColor());
		Assert.Equal(PaintType.Matt, item.paintType);
		Assert.Equal("Stripes", item.extraParameters.GetFromKey("Livery"));
		Assert.Equal(true, item.extraParameters.GetFromKey("IsPainted"));
		Scene.NoExceptions();
	}

	[Fact]
	public void LiveryFromTheCarFolderLoadsOnceAndIsFreedWithTheCar()
	{
		World.Base();
		CarLoader car = World.LoadCar();
		// The car's folder is expected to hold exactly one livery, named Stripes.
		Livery stripes = Assert.Single(LiverysManager.Instance.GetLiverysForCar("car_coupe"));
		Assert.Equal("Stripes", stripes.Name);
		Assert.True(car.SetCarLivery(null, "Stripes", 1f));
		Texture texture = LiverysManager.Instance.GetLivery("car_coupe", "Stripes");
		Assert.Equal("Stripes", texture.name);
		// The texture handed out by name is the same object that the Livery entry holds, so it is
		// loaded once.
		Assert.Same(texture, stripes.texture);
		// Removing the livery from the manager while the car still uses it leaves the texture
		// alive.
		LiverysManager.Instance.RemoveLivery("car_coupe", "Stripes");
		Assert.Same(texture, stripes.texture);
		car.DeleteCar();
		// Unity's equality reports a destroyed texture as null, so this checks that deleting the
		// car destroyed it.
		Assert.True(stripes.texture == null);
		Assert.Null(LiverysManager.Instance.GetLivery("car_coupe", "stripes"));
	}
}

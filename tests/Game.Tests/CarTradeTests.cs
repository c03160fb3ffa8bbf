/*
 * Tests buying and selling cars in profile 0: selling from the garage's car info, and buying at
 * the dealer into the garage or the parking. Dealer builds the salon with one loader and sets the
 * money to 50000, and Buy clicks the buy button, accepts the price and picks the place, in that
 * order. Each test then checks the money, that the loader was emptied and which save files hold
 * the car.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

public class CarTradeTests : ProfileTest
{
	[Fact]
	public void SellingARestoredCarPaysPriceAndBonusDeletesItAndSaves()
	{
		WorkshopScene.Load(1);
		Transform carInfo = UIManager.Get().transform.Find("CarInfo");
		CarLoader cl = WorkshopScene.LoadCar(CarLoaderPlaces.Get().GetPlaceForLoadCar(), "car_coupe");
		// Mileage enters the sell bonus, so a fixed value makes the expected sum computable.
		cl.SetMileage(250000);
		WorkshopScene.PointAt(cl);
		int money = GlobalData.GetPlayerMoney();
		// Price is read before the sale, since the loader is emptied by it.
		int price = cl.GetCarPrice();

		UIManager.Get().Show("MenuCheckOrder");
		Player.RunFrames(1);
		carInfo.Find("SellCarRow/SellButton").GetComponent<ButtonAction>().SimulateClick();
		UIManager.Get().transform.Find("Ask").GetComponentInChildren<AskWindowBehaviour>().ButtonAccept();
		Player.RunFrames(200);

		// In perfect condition the bonus is 20% of the price, times the mileage mod (0.7 at 250,000 km).
		Assert.Equal(money + price + (int)(price * (1f - 0.8f) * (1.2f - 250000 / 500000f)), GlobalData.GetPlayerMoney());
		Assert.Equal("", cl.carToLoad);
		// #CarLoader1.dat is the first garage slot; after the sale its saved car is gone.
		Assert.Null(new NewCarData().Load(0, "#CarLoader1.dat").carToLoad);
		Assert.Equal(GlobalData.GetPlayerMoney(), new NewGlobalDataWrapper().Load(0).playerMoney);
		Assert.True(GameScript.Get().raycast.enabled);
	}

	// The dealer scene with one car for sale; the player has 50000.
	static CarLoader Dealer()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Auto_salon");
		Player.RunFrames(1);
		WorkshopScene.Managers(SceneType.Salon);
		WorkshopScene.CarParts();
		CarLoader cl = (CarLoader)WorkshopScene.Add("CarLoader", typeof(CarLoader));
		Rig.Set(WorkshopScene.Add("SalonManager", typeof(SalonManager)), "carLoaders", new[] { cl });
		// Waits at most 500 frames for the game to report ready.
		for (int i = 0; i < 500 && !GameManager.IsGameReady; i++) Player.RunFrames(1);
		GlobalData.SetPlayerMoney(50000);
		WorkshopScene.PointAt(cl);
		return cl;
	}

	// Clicks the car info's buy button, accepts the price, then picks where the car goes.
	static void Buy(string placeButton)
	{
		Transform ui = UIManager.Get().transform;
		UIManager.Get().Show("MenuCheckOrder");
		Player.RunFrames(1);
		ui.Find("CarInfo/BuyCarRow/BuyButton").GetComponent<ButtonAction>().SimulateClick();
		ui.Find("Ask").GetComponentInChildren<AskWindowBehaviour>().ButtonAccept();
		// The place window comes up after the accept, so frames pass before its button is looked
		// up.
		Player.RunFrames(20);
		ui.Find("CarLocationAskWindow/" + placeButton).GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(200);
	}

	[Fact]
	public void BuyingADealerCarForTheGarageTakesThePriceAndWritesTheFirstGarageSlot()
	{
		CarLoader cl = Dealer();
		int price = cl.GetCarPrice();
		Buy("GarageButton");
		Assert.Equal(50000 - price, GlobalData.GetPlayerMoney());
		Assert.Equal(50000 - price, new NewGlobalDataWrapper().Load(0).playerMoney);
		NewCarData car = new NewCarData().Load(0, "#CarLoader1.dat");
		Assert.Equal("car_coupe", car.carToLoad);
		Assert.Equal(0, car.mileage);
		// A car without a plate number gets a random one: letters, a dash and five signs.
		Assert.Matches("^[A-Y]{1,3}-[0-8A-Y]{5}$", car.licensePlateNumberFront);
		Assert.Equal("", cl.carToLoad);
	}

	[Fact]
	public void ABoughtCarSentToTheParkingTakesTheFirstFreeParkingPlace()
	{
		CarLoader cl = Dealer();
		// Parking slot 0 is already taken, so the bought car has to land in slot 1, and no garage
		// file is written.
		new NewCarData { carToLoad = "car_coupe" }.Save(0, "#ParkingLvl1CarLoader0.dat");
		Buy("ParkingButton");
		Assert.Equal("car_coupe", new NewCarData().Load(0, "#ParkingLvl1CarLoader1.dat").carToLoad);
		Assert.False(File.Exists(Profile("#CarLoader1.dat")));
		Assert.Equal("", cl.carToLoad);
	}

	[Fact]
	public void TheGarageButtonWorksAgainForTheNextCarOnceAGaragePlaceIsFree()
	{
		CarLoader cl = Dealer();
		// Every garage slot is filled, so the first purchase can only go to the parking.
		for (int i = 1; i <= GameSettings.MaxCarsAmountInGarage; i++) new NewCarData { carToLoad = "car_coupe" }.Save(0, "#CarLoader" + i + ".dat");
		Buy("ParkingButton");
		// Deleting slot 1 frees a garage place; LoadCar is a coroutine, so it is started on the
		// salon and given 50 frames to put a new car on the loader.
		File.Delete(Profile("#CarLoader1.dat"));
		SalonManager salon = Object.FindObjectOfType<SalonManager>();
		salon.StartCoroutine(salon.LoadCar(cl));
		Player.RunFrames(50);
		WorkshopScene.PointAt(cl);
		Buy("GarageButton");
		Assert.Equal("car_coupe", new NewCarData().Load(0, "#CarLoader1.dat").carToLoad);
		Assert.Equal("", cl.carToLoad);
	}
}

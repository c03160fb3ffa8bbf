/*
 * Checks parking floors through the parking menu. One test buys floors at their price, with and
 * without the cheaper_parking upgrade. The other loads a floor's saved cars, moves one to the
 * garage and saves the floor back. BuyFloor selects a floor, presses buy and accepts the
 * confirmation, so each purchase goes through the same ask window used in play.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class ParkingTests : ProfileTest
{
	// Picks a floor of the parking menu, clicks buy and accepts the newest ask window.
	static void BuyFloor(Transform menu, int floor)
	{
		menu.Find("ParkingList/LayoutGroup/Floor" + floor).GetComponent<UIElement>().OnElementSelect(floor);
		menu.Find("ParkingDetails/BuyParkingButton").GetComponent<ButtonAction>().SimulateClick();
		// Last picks the most recent ask window, in case earlier windows are still under Ask.
		UIManager.Get().transform.Find("Ask").GetComponentsInChildren<AskWindowBehaviour>().Last().ButtonAccept();
	}

	[Fact]
	public void AParkingFloorCosts50000TimesItsNumberHalvedByCheaperParkingAndOneBeyondTheMoneyIsNotBought()
	{
		WorkshopScene.Load();
		GlobalData.SetPlayerMoney(60000);
		Transform menu = UIManager.Get().transform.Find("ParkingMenu");
		UIManager.Get().Show("ParkingMenu");
		// Before any floor is owned, only floor 1 is offered.
		Assert.False(menu.Find("ParkingList/LayoutGroup/Floor2").gameObject.activeSelf);

		// Floor 1 costs 50000 × 1, so 60000 - 50000 = 10000, and the next floor becomes visible.
		BuyFloor(menu, 1);
		Assert.Equal(10000, GlobalData.GetPlayerMoney());
		Assert.Equal(24, GlobalData.GetMaxParkingPlacesAmount());
		Assert.True(menu.Find("ParkingDetails/GoToParkingButton").gameObject.activeSelf);
		Assert.True(menu.Find("ParkingList/LayoutGroup/Floor2").gameObject.activeSelf);

		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("cheaper_parking", 1);
		GlobalData.SetPlayerMoney(60000);
		// With the upgrade, floor 2 costs 50000 × 2 / 2 = 50000, which leaves 10000. Floor 3 would
		// cost 75000, so it is refused with one Info message, and the upgrade value stays at 2.
		BuyFloor(menu, 2);
		BuyFloor(menu, 3);
		Assert.Equal(10000, GlobalData.GetPlayerMoney());
		Assert.Equal(2f, Singleton<UpgradeSystem>.Instance.GetUpgradeValue("parking_upgrade"));
		Assert.Equal(1, UIManager.Get().transform.Find("Info").childCount);
	}

	[Fact]
	public void TheParkingFloorLoadsItsCarsAndACarMovedToTheGarageLeavesItsPlace()
	{
		WorkshopScene.Load(1);
		CarLoader car = WorkshopScene.LoadCar(WorkshopScene.Add("Buy", typeof(CarLoader)) as CarLoader, "car_coupe");
		// The car is saved into slots 14 and 17 of level 1. The floor's twelve loaders start at
		// slot 12, so slot 14 lands on loaders[2].
		car.SaveCarToFile("#ParkingLvl1CarLoader14", false);
		car.SaveCarToFile("#ParkingLvl1CarLoader17", false);
		GlobalData.GoToParkingLevel = 1;

		Player.Reset();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Parking");
		Player.RunFrames(1);
		WorkshopScene.Managers(SceneType.Parking);
		WorkshopScene.CarParts();
		var loaders = new CarLoader[12];
		for (int i = 0; i < 12; i++) loaders[i] = (CarLoader)WorkshopScene.Add("ParkingCarLoader" + i, typeof(CarLoader));
		Component parking = WorkshopScene.Add("ParkingManager", typeof(ParkingManager));
		Rig.Set(parking, "carLoaders", loaders);
		Transform floor = new GameObject("Parking").transform;
		Rig.Set(parking, "parking", floor);
		// The loop waits up to 500 frames for the game to report ready, so a load that never
		// finishes fails the assertions instead of looping forever.
		for (int i = 0; i < 500 && !GameManager.IsGameReady; i++) Player.RunFrames(1);
		Assert.Equal("car_coupe", loaders[2].carToLoad);
		// For level 1 the floor is expected at height 5.
		Assert.Equal(5f, floor.position.y);

		WorkshopScene.PointAt(loaders[2]);
		UIManager.Get().Show("MenuCheckOrder");
		Player.RunFrames(1);
		UIManager.Get().transform.Find("CarInfo/MoveCarRow/MoveToGarageButton").GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(200);
		// The moved car now sits in garage slot #CarLoader1, and its parking file is gone.
		Assert.Equal("car_coupe", new NewCarData().Load(0, "#CarLoader1.dat").carToLoad);
		Assert.False(File.Exists(Profile("#ParkingLvl1CarLoader14.dat")));

		((ParkingManager)parking).Save();
		Assert.Equal("car_coupe", new NewCarData().Load(0, "#ParkingLvl1CarLoader12.dat").carToLoad);
		// After Save, the remaining car is expected in slot 12, and slot 17's file holds only "-".
		Assert.Equal("-", File.ReadAllText(Profile("#ParkingLvl1CarLoader17.dat")));
		// GoToParkingLevel is global state, so it is reset for later tests.
		GlobalData.GoToParkingLevel = 0;
	}
}

using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CarTradeTests : GarageTest
{
	[Fact]
	public void SellingARestoredCarPaysPriceAndBonusDeletesItAndSaves()
	{
		GameLoader gl = GarageScene.Load(1);
		Transform carInfo = GarageScene.CarInfo();
		CarLoader cl = GarageScene.LoadCar(CarLoaderPlaces.Get().GetPlaceForLoadCar(), "car_coupe");
		cl.SetMileage(250000);
		GameScript.Get().ReloadCarsOnScene();
		GameScript.Get().SetIOMouseOver(cl.GetRoot().transform.Find("model(Clone)/hood").gameObject, "#hood", null);
		int money = GlobalData.GetPlayerMoney();
		int price = cl.GetCarPrice();

		UIManager.Get().Show("MenuCheckOrder");
		Player.RunFrames(1);
		carInfo.Find("SellCarRow/SellButton").GetComponent<ButtonAction>().SimulateClick();
		UIManager.Get().transform.Find("Ask").GetComponentInChildren<AskWindowBehaviour>().ButtonAccept();
		Player.RunFrames(200);

		// In perfect condition the bonus is 20% of the price, times the mileage mod (0.7 at 250,000 km).
		Assert.Equal(money + price + (int)(price * (1f - 0.8f) * (1.2f - 250000 / 500000f)), GlobalData.GetPlayerMoney());
		Assert.Equal("", cl.carToLoad);
		Assert.Null(new NewCarData().Load(0, "#CarLoader1.dat").carToLoad);
		Assert.Equal(GlobalData.GetPlayerMoney(), new NewGlobalDataWrapper().Load(0).playerMoney);
	}
}

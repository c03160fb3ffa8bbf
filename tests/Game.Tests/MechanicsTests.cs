using Host;
using Mk2.Scripting;
using UnityEngine;
using Xunit;

public class MechanicsTests : GameTest
{
	static void Point(GameObject go, string type)
	{
		Garage.Script.SetIOMouseOver(go, type, go.GetComponent<InteractiveObject>());
	}

	[Fact]
	public void ClickingTheLifterRaisesTheCarOnIt()
	{
		CarLoader car = Garage.Build();
		CarLifter lifter = Garage.Places[(int)CarPlace.CarLifter1].GetComponent<CarLifter>();
		float y = car.GetRoot().transform.position.y;
		Point(lifter.transform.Find("#lifter").gameObject, "#lifter");
		Garage.Script.ClickIO(0);
		Player.RunFrames(200);
		Assert.Equal(CarLifterState.Middle, lifter.GetCarLifterState());
		Assert.Equal(y + lifter.heights[1], car.GetRoot().transform.position.y, 3);
	}

	[Fact]
	public void MoveCarTakesTheCarOffTheLifterToTheEntrance()
	{
		CarLoader car = Garage.Build();
		GameManager.Get().ButtonAccept(new NewHash("Type", "MoveCar", "PositionFrom", car, "PositionTo", (int)CarPlace.Entrance1));
		Player.RunFrames(60);
		Assert.Equal(Garage.Places[(int)CarPlace.Entrance1], car.groundPosition);
		Assert.False(car.IsCarOnLifter());
		Assert.True(CarLoaderPlaces.Get().GetOccupied(CarPlace.Entrance1));
		Assert.False(CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter1));
	}
}

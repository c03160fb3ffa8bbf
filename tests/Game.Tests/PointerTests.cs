using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The player's pointer: GameScript's Raycast looking through the main camera, clicked with the action button.
public class PointerTests : GameTest
{
	internal static Transform Eye;

	// The garage of PartsTests with the pointer, the camera it looks through and the camera rig a system click turns to.
	internal static CarLoader Build()
	{
		CarLoader car = Garage.Build();
		Garage.Script.raycast = Garage.Script.gameObject.AddComponent<Raycast>();
		Eye = new GameObject("MainCamera", typeof(Camera)).transform;
		Eye.gameObject.tag = "MainCamera";
		Garage.Script.orbitCamera = new GameObject("CameraRig", typeof(FPSCamera), typeof(OrbitCamera), typeof(CameraManager)).GetComponent<OrbitCamera>();
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
		return car;
	}

	// Colliders are art: a box around the object, offset from it.
	internal static BoxCollider Box(GameObject go, Vector3 center, float size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = Vector3.one * size;
		return box;
	}

	// Looks at the middle of the box from the given offset.
	internal static void Aim(BoxCollider box, Vector3 from)
	{
		Eye.position = box.bounds.center + from;
		Eye.rotation = Quaternion.LookRotation(-from);
		Player.RunFrames(1);
	}

	// A press and release, then a frame in which the pointer takes what the click changed.
	internal static void Click()
	{
		InteractionTests.Press("ActionMechanic");
		Player.RunFrames(1);
	}

	// The action button held (0.6 s by default, past the pointer's hold time).
	internal static void Hold(int frames = 30)
	{
		Rewired.ReInput.players.GetPlayer(0).SetButton("ActionMechanic", true);
		Player.RunFrames(frames);
		Rewired.ReInput.players.GetPlayer(0).SetButton("ActionMechanic", false);
		Player.RunFrames(2);
	}

	// The engine, "#engine", with its parts, each with its box above the suspension's.
	internal static void Engine(params string[] ids)
	{
		Garage.EngineParts(ids);
		GameObject engine = (GameObject)Resources.assets["engine_i4"];
		engine.AddComponent<InteractiveObject>().type = "#engine";
		foreach (PartScript part in engine.GetComponentsInChildren<PartScript>(true))
			Box(part.gameObject, new Vector3(0.5f, 0.8f, part.transform.GetSiblingIndex() * 0.3f), 0.2f);
		Box(engine, new Vector3(0f, 0.8f, 0f), 0.6f);
	}

	[Fact]
	public void AClickOpensTheHoodAHoldTakesItOffClicksRaiseTheLifterAndTakeAPartOff()
	{
		Engine("rozrusznik_1");
		CarLoader car = Build();
		BoxCollider hood = Box(car.GetCarPart("hood").handle, new Vector3(0f, 1.6f, 1.3f), 0.5f);
		Transform post = Garage.Places[(int)CarPlace.CarLifter1].Find("#lifter");
		post.localPosition = new Vector3(2f, 1f, 0f);
		post.GetComponent<InteractiveObject>().type = "#lifter";
		BoxCollider lifter = Box(post.gameObject, Vector3.zero, 0.2f);
		float y = car.GetRoot().transform.position.y;

		Aim(hood, new Vector3(0f, 1f, -1f));
		Click();
		Player.RunFrames(100);
		Assert.True(car.GetCarPart("hood").switched);
		Aim(hood, new Vector3(0f, 1f, -1f));
		Hold();
		Player.RunFrames(100);
		Assert.True(car.IsPartUnmounted("hood"));
		Assert.Single(Inventory.Get().GetItems("car_coupe-hood"));

		// The switch rides on the lift's arms: looked at again after each move.
		Aim(lifter, new Vector3(2f, 0f, 0f));
		Click();
		Player.RunFrames(200);
		Aim(lifter, new Vector3(2f, 0f, 0f));
		Click();
		Player.RunFrames(200);
		Assert.Equal(CarLifterState.Up, Garage.Places[(int)CarPlace.CarLifter1].GetComponent<CarLifter>().GetCarLifterState());
		Assert.Equal(y + 1.6f, car.GetRoot().transform.position.y, 0.001f);

		// The starter is reached from below (the car up): the click on the engine works on it, the next takes the starter off.
		PartScript starter = car.GetEngine().GetComponentInChildren<PartScript>();
		Aim(starter.GetComponent<BoxCollider>(), new Vector3(2f, 0f, 0f));
		Click();
		Assert.Equal(gameMode.PartSelect, GameMode.Get().GetCurrentMode());
		Click();
		Player.RunFrames(100);
		Assert.True(starter.IsUnmounted());
		Assert.Single(Inventory.Get().GetItems("rozrusznik_1"));
	}

	[Fact]
	public void InTheGroupModeAClickTakesThePointedSystemOffAsAGroup()
	{
		Engine("rozrusznik_1", "alternator_1");
		CarLoader car = Build();
		PieMenuController pie = InteractionTests.Pie();
		Aim(car.GetEngine().GetComponent<BoxCollider>(), new Vector3(0f, 1.5f, -0.5f));
		Assert.Equal(gameMode.GarageDisassemble, GameMode.Get().GetCurrentMode());
		// !GarageDisassemble=mode_garage, mode_part_unmount, mode_group_unmount, inventory, settings, tune_menu, move_car
		InteractionTests.Pick(pie, 2, 7);
		Assert.Equal(gameMode.GroupUnMount, GameMode.Get().GetCurrentMode());
		Click();
		Player.RunFrames(100);
		NewGroupItem engine = GroupInventory.Get().GetGroupInventory().Single();
		Assert.Equal("engine_i4", engine.GroupName);
		Assert.Equal(new[] { "rozrusznik_1", "alternator_1" }, engine.ItemList.Select(i => i.ID));
		Assert.All(car.GetEngine().GetComponentsInChildren<PartScript>(true), p => Assert.True(p.IsUnmounted()));
		Assert.Empty(Inventory.Get().GetItems("All"));
	}

	[Fact]
	public void APartTakenOffIsShownInMountModeChosenAndTightenedBackOn()
	{
		Engine("alternator_1");
		CarLoader car = Build();
		PieMenuController pie = InteractionTests.Pie();
		PartScript alternator = car.GetEngine().GetComponentInChildren<PartScript>();
		// Its bolt, turned while the action button is held.
		GameObject bolt = new GameObject("Bolt", typeof(MountObject));
		bolt.transform.SetParent(alternator.transform, false);
		alternator.MountObjects = new[] { bolt.GetComponent<MountObject>() };
		BoxCollider box = alternator.GetComponent<BoxCollider>();

		Aim(box, new Vector3(0f, 1.5f, -0.5f));
		Click();
		Click();
		Hold(80);
		Player.RunFrames(100);
		Assert.True(alternator.IsUnmounted());
		Assert.Single(Inventory.Get().GetItems("alternator_1"));

		// Back on foot, then assembly: !Garage=mode_garage_assemble, ...; !GarageAssemble=mode_garage, mode_part_mount, ...
		InteractionTests.Press("ExitFromMechanic");
		Player.RunFrames(100);
		InteractionTests.Pick(pie, 0, 8);
		Player.RunFrames(60);
		Aim(car.GetEngine().GetComponent<BoxCollider>(), new Vector3(0f, 1.5f, -0.5f));
		InteractionTests.Pick(pie, 1, 5);
		Player.RunFrames(60);
		Assert.Equal(gameMode.PartSelectMount, GameMode.Get().GetCurrentMode());

		// The removed alternator is pointed at in its place; the chooser lists it and Enter takes it.
		Aim(box, new Vector3(0f, 1.5f, -0.5f));
		Click();
		InteractionTests.Press("UIEnter");
		Player.RunFrames(100);
		Hold(80);
		Player.RunFrames(10);
		Assert.False(alternator.IsUnmounted());
		Assert.Empty(Inventory.Get().GetItems("alternator_1"));
	}
}

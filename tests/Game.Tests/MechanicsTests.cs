/*
 * Drives the garage's mechanic actions end to end through the same entry points the player uses:
 * pie-menu picks, pointer clicks, held input actions and tool calls. Each test builds a garage
 * with a car through the shared helpers. It then runs frames so tweens, timers and coroutines can
 * finish, and checks the car's state, the player's money and the game mode. The static helpers
 * `Point`, `Equipment` and `Hold` stand in for the raycast, for the tools the scene would place
 * and for button input. Several tests also fill private manager fields by reflection before
 * calling the code that reads them.
 */
using System.Linq;
using Host;
using Mk2.Scripting;
using UnityEngine;
using Xunit;

public class MechanicsTests : GameTest
{
	/// <summary>
	/// Makes the script treat the given object as the interactive object under the pointer, tagged
	/// with `type`, so a pie menu opened next offers that object's options.
	/// </summary>
	static void Point(GameObject go, string type)
	{
		Garage.Script.SetIOMouseOver(go, type, go.GetComponent<InteractiveObject>());
	}

	[Fact]
	public void MoveCarTakesTheCarOffTheLifterToTheEntrance()
	{
		// The built car starts on the first lifter, which is why the move below checks that
		// `CarLifter1` is vacated.
		CarLoader car = Garage.Build();
		PieMenuController pie = InteractionTests.Pie();
		// Pie options depend on the current mode, so Garage mode is set before pointing at the
		// hood.
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		Point(car.GetCarPart("hood").handle, "#hood");
		// !GarageDisassemble=..., tune_menu, move_car; !ChangeCarPosition=move_carLift1, move_carLift2, move_carLift3, move_entrance1, move_entrance2
		InteractionTests.Pick(pie, 6, 7);
		// Lets the pie's opening and transition to the move ring finish before the second pick.
		Player.RunFrames(60);
		InteractionTests.Pick(pie, 3, 5);
		Player.RunFrames(60);
		// The car must be placed at the stored ground position of the entrance slot. The place
		// registry must also show the entrance as taken and the lifter as freed, so both sides of
		// the move are checked.
		Assert.Equal(Garage.Places[(int)CarPlace.Entrance1], car.groundPosition);
		Assert.False(car.IsCarOnLifter());
		Assert.True(CarLoaderPlaces.Get().GetOccupied(CarPlace.Entrance1));
		Assert.False(CarLoaderPlaces.Get().GetOccupied(CarPlace.CarLifter1));
	}

	[Fact]
	public void MoveCarIsRefusedWhileTheFrontWheelsDifferInSize()
	{
		CarLoader car = Garage.Build();
		// Only the front-left wheel is resized, so the two front wheels no longer match and the
		// move must be turned down.
		car.SetWheelSize(225, 17, 45, WheelType.FrontLeft);
		// Sends the move request the way the accept button would, as a hash of type, source car
		// and target place index.
		GameManager.Get().ButtonAccept(new NewHash("Type", "MoveCar", "PositionFrom", car, "PositionTo", (int)CarPlace.Entrance1));
		Player.RunFrames(60);
		// The car is still at the lifter's ground position, and the info popup carries the refusal
		// text.
		Assert.Equal(Garage.Places[(int)CarPlace.CarLifter1], car.groundPosition);
		Assert.Equal("The front wheels differ in size.", UIManager.Get().transform.Find("Info").GetComponentInChildren<UnityEngine.UI.Text>().text);
	}

	// The movable equipment beside the garage: tools the engine scene would place, each an interactive object.
	static ToolsMoveManager Equipment()
	{
		ToolsMoveManager tools = new GameObject("ToolsMoveManager").AddComponent<ToolsMoveManager>();
		tools.welder = new GameObject("Welder", typeof(InteractiveObject)).transform;
		tools.oilbin = new GameObject("Oilbin", typeof(InteractiveObject)).transform;
		return tools;
	}

	[Fact]
	public void TheWelderMovedToTheCarRepairsItsBodyForItsCost()
	{
		CarLoader car = Garage.Build();
		ToolsMoveManager tools = Equipment();
		// The body condition is set to 0.3 so a full repair is visible as a jump to 1.
		car.SetCondition(car.GetCarPart("body"), 0.3f);
		// Money is added first so the welder's cost can be paid; `money` is read after that to
		// measure only the welder's charge.
		GlobalData.AddPlayerMoney(5000);
		int money = GlobalData.GetPlayerMoney();
		PieMenuController pie = InteractionTests.Pie();
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		// The raycast reports the welder pointed at.
		Garage.Script.SetMachineOnMouseOverType(IOSpecialType.Welder);
		// !Equipment=equipment_use, equipment_move, ...; !WelderMove=equipment_move_entrance1, equipment_move_entrance2, equipment_move_carLift1, ...
		InteractionTests.Pick(pie, 1, 5);
		// Waits for the welder to move to the lifter before the use ring is picked.
		Player.RunFrames(60);
		InteractionTests.Pick(pie, 2, 5);
		// The second pick must connect the welder to the car before the third pick can use it.
		Assert.True(car.WelderIsConnected);
		InteractionTests.Pick(pie, 0, 5);
		Assert.Equal(1f, car.GetCarPart("body").condition);
		// The player pays exactly `Cost_UseWelder` for one use, no more and no less.
		Assert.Equal(money - GlobalData.Cost_UseWelder, GlobalData.GetPlayerMoney());

		// Looking away from the welder, the pie closes back to walking and opens the walking ring again.
		Garage.Script.SetMachineOnMouseOverType(IOSpecialType.None);
		// Gives the pie a chance to notice the pointer has left the welder.
		Player.RunFrames(60);
		// Two presses close the equipment pie and open the walking one again; the mode stays
		// Garage between them.
		InteractionTests.Press("PieMenu");
		InteractionTests.Press("PieMenu");
		Assert.Equal(gameMode.Garage, GameMode.Get().GetCurrentMode());
		// !Garage=mode_garage_assemble, mode_part_unmount, mode_examine, ...
		InteractionTests.Pick(pie, 2, 8);
		// The pick on the walking ring switches the mode to examine condition, which shows that
		// the ring was rebuilt for walking and is not stale welder options.
		Assert.Equal(gameMode.ExamineCondition, GameMode.Get().GetCurrentMode());
	}

	[Fact]
	public void TheOilBinDrainsTheOilTheTakenCapOpensTheCanAndTheDipstickTheCheck()
	{
		// The engine gets its two pointer targets from `Engine`. A third child is added straight
		// to the `engine_i4` asset before `Build`, so every engine built from it carries that
		// child as well.
		PointerTests.Engine("korek_wlewu_1", "bagnet_1");
		new GameObject("korek_spustowy_1(0)").transform.SetParent(((GameObject)Resources.assets["engine_i4"]).transform, false);
		CarLoader car = PointerTests.Build();
		ToolsMoveManager tools = Equipment();
		GameObject drain = new GameObject("Oil_drain");
		new GameObject("Particles", typeof(ParticleSystem)).transform.SetParent(drain.transform, false);
		// The drain effect is a private field of `ToolsManager`, set by reflection with a particle
		// child so the oil bin's drain has an effect to play.
		ToolsManager manager = (ToolsManager)TrackRig.Add(new GameObject("ToolsManager"), typeof(ToolsManager));
		typeof(ToolsManager).GetField("Oil_drain_h", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(manager, drain);
		car.SetOilLevelAndCondition(0.6f, 0.4f);
		int money = GlobalData.GetPlayerMoney();
		// The oil bin must be moved to the lifter before `Use`, otherwise it is not beside the
		// car.
		tools.MoveTo(IOSpecialType.Oilbin, CarPlace.CarLifter1);
		tools.Use(IOSpecialType.Oilbin);
		// After 100 frames the level is still 0.6, and by 160 frames it is zero. The draining
		// therefore finishes between those two points rather than at once.
		Player.RunFrames(100);
		Assert.Equal(0.6f, car.GetOilLevel());
		Player.RunFrames(60);
		Assert.Equal(0f, car.GetOilLevel());
		Assert.Equal(0f, car.GetOilCondition());
		// Draining charges `Cost_UseOilbin` and sets both the level and the condition to zero.
		Assert.Equal(money - GlobalData.Cost_UseOilbin, GlobalData.GetPlayerMoney());

		// The tools: the can with its camera view, and the dipstick check with its oil mark.
		GameObject can = new GameObject("Oil_refill", typeof(PuszkaWlewOleju));
		new GameObject("CameraPosition").transform.SetParent(can.transform, false);
		can.SetActive(false);
		Rig.Set(manager, "Oil_refill_h", can);
		GameObject check = new GameObject("Oil_bayonet");
		TrackRig.Tree(check, "Oil_bayonet_check_1:RotateOilBayonet", "Oil_bayonet_check_1/Oil_bayonet_check_1_liquid:SkinnedMeshRenderer");
		// The liquid renderer is given one material so the check can work on it.
		check.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials = new[] { new Material((Shader)null) };
		check.SetActive(false);
		Rig.Set(manager, "Oil_bayonet_h", check);
		// `CarToolsRenderCamera` and `Cursor3D` are objects the tool code needs once a tool is
		// shown.
		Rig.Set(manager, "CarToolsRenderCamera", new GameObject("CarToolsRenderCamera"));
		new GameObject("Cursor3D").AddComponent<Cursor3D>();

		// The pointer on the cap: a click works on the engine, the next takes the cap and shows the can; the oil is poured to the full mark.
		PartScript cap = car.GetEngine().transform.Find("korek_wlewu_1").GetComponent<PartScript>();
		PointerTests.Aim(cap.GetComponent<BoxCollider>(), new Vector3(2f, 0f, 0f));
		PointerTests.Click();
		PointerTests.Click();
		Player.RunFrames(100);
		// After two clicks the cap counts as unmounted and the inactive can has been activated.
		Assert.True(cap.IsUnmounted());
		Assert.True(can.activeSelf);
		// Money is read again here so the assertion below counts only the pouring charge.
		money = GlobalData.GetPlayerMoney();
		Hold("ActionMechanic", true);
		// 300 frames of holding is enough to reach the full mark: the level ends at exactly 1.
		Player.RunFrames(300);
		Hold("ActionMechanic", false);
		Assert.Equal(1f, car.GetOilLevel());
		InteractionTests.Press("ExitFromMechanic");
		Player.RunFrames(100);
		Assert.False(can.activeSelf);
		// Leaving the mechanic hides the can, mounts the cap again and returns the mode to part
		// select.
		Assert.False(cap.IsUnmounted());
		// A full sump poured: (int)(-1 * 20).
		Assert.Equal(money - 20, GlobalData.GetPlayerMoney());
		Assert.Equal(gameMode.PartSelect, GameMode.Get().GetCurrentMode());

		// The dipstick pulled shows the level on the check, and goes back when the check is left.
		PartScript dipstick = car.GetEngine().transform.Find("bagnet_1").GetComponent<PartScript>();
		PointerTests.Aim(dipstick.GetComponent<BoxCollider>(), new Vector3(2f, 0f, 0f));
		PointerTests.Click();
		Player.RunFrames(100);
		Assert.True(dipstick.IsUnmounted());
		Assert.True(manager.ToolIsActive);
		// With the level left at 1 by the pour, the dipstick's liquid blend shape reads 100.
		Assert.Equal(100f, check.GetComponentInChildren<SkinnedMeshRenderer>().GetBlendShapeWeight(0));
		InteractionTests.Press("ExitFromMechanic");
		Player.RunFrames(100);
		Assert.False(check.activeSelf);
		Assert.False(dipstick.IsUnmounted());
		Assert.Equal(gameMode.PartSelect, GameMode.Get().GetCurrentMode());

		// A part-way refill onto oil already in the engine pays for the poured fraction.
		car.SetOilLevelAndCondition(0.2f, 1f);
		PointerTests.Aim(cap.GetComponent<BoxCollider>(), new Vector3(2f, 0f, 0f));
		PointerTests.Click();
		Player.RunFrames(100);
		Assert.True(can.activeSelf);
		money = GlobalData.GetPlayerMoney();
		Hold("ActionMechanic", true);
		// Holding for only 100 frames stops part of the way; `poured` is whatever came in above
		// 0.2. For example, if 0.35 was poured the charge is (int)(0.35 × 20) = 7.
		Player.RunFrames(100);
		Hold("ActionMechanic", false);
		float poured = car.GetOilLevel() - 0.2f;
		InteractionTests.Press("ExitFromMechanic");
		Player.RunFrames(100);
		Assert.Equal(money - (int)(poured * 20), GlobalData.GetPlayerMoney());
	}

	/// <summary>
	/// Presses or releases a Rewired action on player 0. The input manager is switched to take
	/// input first, so the game reads the button. A held button stays down until this is called
	/// again with false.
	/// </summary>
	static void Hold(string action, bool held)
	{
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
		Rewired.ReInput.players.GetPlayer(0).SetButton(action, held);
	}

	[Fact]
	public void HoldingTheActionOnAPartInExamineModeExaminesItAfterASecond()
	{
		// A single engine part, so `GetComponentInChildren` below finds that part.
		Garage.EngineParts("alternator_1");
		CarLoader car = Garage.Build();
		PartScript part = car.GetEngine().GetComponentInChildren<PartScript>();
		GameMode.Get().SetCurrentMode(gameMode.ExamineCondition);
		Garage.Script.SetPartMouseOver(part);
		Hold("ActionMechanic", true);
		// 40 frames of holding are too few and 55 are enough, which brackets the examine delay.
		Player.RunFrames(40);
		Assert.False(part.IsExamined());
		Player.RunFrames(15);
		Assert.True(part.IsExamined());
	}

	[Fact]
	public void InstantExamineUpgradeExaminesThreeMountedParts()
	{
		Garage.EngineParts("alternator_1", "rozrusznik_1", "swieca_1", "filtrOleju_1", "pasekRozrzadu_1");
		CarLoader car = Garage.Build();
		// Without the upgrade, the instant examine marks no part at all.
		car.RunInstantExamine();
		Assert.DoesNotContain(car.GetEngine().GetComponentsInChildren<PartScript>(), p => p.IsExamined());
		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("instant_examine", 1);
		car.RunInstantExamine();
		// At upgrade level 1, exactly three of the five mounted engine parts are examined.
		Assert.Equal(3, car.GetEngine().GetComponentsInChildren<PartScript>().Count(p => p.IsExamined()));
	}

	[Fact]
	public void TheMultimeterIsLockedUntilBoughtThenReportsTheElectronicParts()
	{
		Garage.EngineParts("alternator_1", "rozrusznik_1", "swieca_1");
		CarLoader car = Garage.Build();
		// A camera tagged `MainCamera`, because the multimeter's view looks up the main camera.
		GameObject camera = new GameObject("Camera", typeof(Camera));
		camera.tag = "MainCamera";
		GameObject meter = new GameObject("Multimeter", typeof(RotateObjectByMouse));
		TrackRig.Tree(meter, "Multimeter_1_switch", "Canvas/Text:Text");
		meter.SetActive(false);
		ToolsManager tools = (ToolsManager)TrackRig.Add(new GameObject("ToolsManager"), typeof(ToolsManager));
		var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		// The multimeter object and the render camera are private fields of `ToolsManager` and are
		// set by reflection.
		typeof(ToolsManager).GetField("Multimeter_h", flags).SetValue(tools, meter);
		typeof(ToolsManager).GetField("CarToolsRenderCamera", flags).SetValue(tools, new GameObject("CarToolsRenderCamera"));
		Point(car.GetCarPart("hood").handle, "#hood");

		// The electronic option stays unavailable until the `unlock_electronic` upgrade is bought.
		Assert.False(GameManager.Get().CheckOptionIsAvaiable("electronic"));
		Singleton<UpgradeSystem>.Instance.UnlockUpgrade("unlock_electronic", 1);
		Assert.True(GameManager.Get().CheckOptionIsAvaiable("electronic"));
		tools.ShowAndUse(ExamineType.Electronic);
		// 600 frames let the multimeter run over every part.
		Player.RunFrames(600);
		Assert.Equal(ExamineType.Electronic, Garage.Script.GetCurrentExamineType());
		// Only two of the three engine parts come out examined, in this order, and the report
		// counts the same two.
		Assert.Equal(new[] { "alternator_1", "rozrusznik_1" }, car.GetEngine().GetComponentsInChildren<PartScript>().Where(p => p.IsExamined()).Select(p => p.GetID()));
		Assert.Equal("Parts examined: 2", UIManager.Get().transform.Find("ExamineReport/Buttons/TextExamineReport").GetComponent<UnityEngine.UI.Text>().text);
	}
}

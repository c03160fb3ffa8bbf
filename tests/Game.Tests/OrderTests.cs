/*
 * Tests the order board: timed arrival and expiry of orders, declining and taking them, and paying
 * out finished orders and story orders. `Garage` builds a level 1 garage with the order board UI,
 * the entry prefab and the order generator, and it keeps the generator and the first car loader in
 * fields shared by all helpers. `Open` clicks a board entry and then a details button. `TakeOrder`
 * adds the save and inventory objects, takes an order into the car, and returns the `Job`.
 * `Finish` runs the end-of-job coroutine with a fixed random seed. Tests then check the board,
 * `GlobalData` counters, money, XP, the car and the saved job data.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OrderTests : GameTest
{
	/// <summary>
	/// The generator and the car on loader 0, both set by `Garage` and used by every other helper.
	/// </summary>
	OrderGenerator orders;
	CarLoader car;

	// The garage at level 1 with the order board.
	void Garage()
	{
		UIManager ui = World.Garage(1, 0);
		car = CarLoaderPlaces.Get().carLoaders[0];
		// The job, mission and finished counters are reset so the tests start with an empty board
		// and no story order pending.
		GlobalData.Jobs = 0;
		GlobalData.MissionsFinished = 0;
		GlobalData.CurrentMissionDone = false;
		GameManager.IsGameReady = true;
		World.Ui<MenuOrders>(ui.transform, "MenuOrders").gameObject.AddComponent<CanvasGroup>();
		World.Ui<Transform>(ui.transform, "MenuOrders/OrderList/LayoutGroup");
		Transform details = World.Ui<Transform>(ui.transform, "MenuOrders/OrderDetails");
		foreach (string n in new[] { "CarPreview", "CarColor", "CarFactoryColor" }) World.Ui<Image>(details, n);
		foreach (string n in new[] { "CarName", "DescriptionScrollView/Viewport/Content" }) World.Ui<Text>(details, n);
		// Both details buttons are made interactable so their simulated clicks take effect.
		foreach (string n in new[] { "TakeJobButton", "DeclineJobButton" }) World.Ui<ButtonAction>(details, n).interactable = true;
		World.Ui<Transform>(details, "Blocker");
		// The order board entry prefab.
		Transform item = new GameObject("OrderItem", typeof(RectTransform)).transform;
		World.Ui<Transform>(item, "SelectedImage");
		foreach (string n in new[] { "OrderTypeValue", "CarName", "BodyConditionBar/ValueConditionPercentage", "ValueOddo", "EngineName", "BonusTypeValue", "TimeValue" })
			World.Ui<Text>(item, n);
		World.Ui<Image>(item, "BodyConditionBar/ImageCondition");
		World.Ui<Image>(item, "SpecialBG");
		// Each board entry shows its remaining time through `JobExistingTimer`, which is wired to
		// the `TimeValue` text.
		Rig.Set(item.gameObject.AddComponent<JobExistingTimer>(), "timerText", item.Find("TimeValue").GetComponent<Text>());
		item.gameObject.AddComponent<OrderItem>();
		item.gameObject.AddComponent<ButtonAction>().interactable = true;
		Resources.assets["UI/OrderItem"] = item.gameObject;
		orders = World.Add<OrderGenerator>("OrderGenerator");
		// Orders are generated from the `OrdersData` config asset.
		Rig.Set(orders, "ordersData", Resources.Load<TextAsset>("Config/OrdersData"));
		// The parts the level 1 faults fall on: the oil filter on the engine, a brake disc on each wheel set.
		World.Add<PartScript>("filtrOleju_1", ((GameObject)Resources.assets["engine_i4"]).transform);
		World.Add<PartScript>("tarczaWentylowana_1", ((GameObject)Resources.assets["#Dummy"]).transform);
		// One frame so the added components run their startup before a test acts.
		Player.RunFrames(1);
	}

	Transform Board { get { return UIManager.Get().transform.Find("MenuOrders/OrderList/LayoutGroup"); } }

	// Clicks the order's board entry, then a button of the details panel.
	void Open(int entry, string button)
	{
		// The details panel needs two frames to fill after the entry is clicked, before its button
		// is pressed.
		Board.GetChild(entry).GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(2);
		UIManager.Get().transform.Find("MenuOrders/OrderDetails/" + button).GetComponent<ButtonAction>().SimulateClick();
	}

	[Fact]
	public void OrdersArriveOnTheTimerUpToTheSlotsAndExpire()
	{
		Garage();
		// After 520 frames exactly one order has arrived, with between 121 and 299 left and at
		// least one Engine or Brakes task.
		Player.RunFrames(520);
		Assert.Equal(1, GlobalData.Jobs);
		Job first = Board.GetChild(0).GetComponent<OrderItem>().job;
		Assert.InRange(first.timeToEnd, 121, 299);
		Assert.Contains(first.jobParts, p => p.type == "Engine" || p.type == "Brakes");
		// Every shipped car version is in the level 1 pool.
		Assert.Contains(Board.GetChild(0).Find("CarName").GetComponent<Text>().text, new[] { "Bolt Cape 1.6", "Coupe 1.6", "Coupe 2.0", "Mayen M3 1.6", "Mayen M3 2.0" });
		// Level 1 has two slots, each for another car version.
		Player.RunFrames(3000);
		Assert.Equal(2, GlobalData.Jobs);
		Job second = Board.GetChild(1).GetComponent<OrderItem>().job;
		// The second order must differ from the first in its car file and config version pair.
		Assert.NotEqual((first.carFile, first.configVersion), (second.carFile, second.configVersion));
		// The frames left until the first order runs out. 3520 frames have already run, so this
		// lands 100 frames past `timeToEnd × 50` counted from the 520 mark. For example, a
		// `timeToEnd` of 200 gives 10000 − 2900 = 7100 more frames. The lower bound of 121 keeps
		// the count at least 3150.
		Player.RunFrames((int)(first.timeToEnd * 50) - 2900);
		Assert.DoesNotContain(Board.Cast<Transform>(), t => t.GetComponent<OrderItem>().job == first);
		Assert.Equal(1, GlobalData.Jobs);
		Scene.NoExceptions();
	}

	[Fact]
	public void ANewOrderIsStillMadeWhenEveryCarVersionIsAlreadyOnTheBoard()
	{
		Garage();
		for (int i = 0; i < 5; i++) orders.GenerateNewJob();
		// The sixth call runs on another task with a five-second wait, so a call that never
		// returns fails the test instead of hanging it.
		Assert.True(System.Threading.Tasks.Task.Run(() => orders.GenerateNewJob()).Wait(5000));
		Assert.Equal(6, GlobalData.Jobs);
	}

	[Fact]
	public void DecliningAnOrderRemovesIt()
	{
		Garage();
		orders.GenerateNewJob();
		Player.RunFrames(1);
		Open(0, "DeclineJobButton");
		Player.RunFrames(1);
		// Declining leaves no job, no board entry and the empty-board message.
		Assert.Equal(0, GlobalData.Jobs);
		Assert.Equal(0, Board.childCount);
		Assert.Equal("No orders at the moment.", UIManager.Get().transform.Find("Info").GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void TakingAnOrderBringsTheCustomerCar()
	{
		Garage();
		orders.GenerateNewJob();
		Player.RunFrames(1);
		Job job = Board.GetChild(0).GetComponent<OrderItem>().job;
		Open(0, "TakeJobButton");
		Player.RunFrames(200);
		Assert.Equal(job.carFile, car.carToLoad);
		// Taking the order loads its car file as a customer car, links the car to the job id,
		// keeps the job for loader 0, copies its mileage and clears it from the board count.
		Assert.True(car.GetCustomerCar());
		Assert.Equal(job.id, car.GetOrderConnection());
		Assert.Same(job, orders.GetJobForCarLoader(0));
		Assert.Equal(job.Mileage, car.GetMileage());
		Assert.Equal(0, GlobalData.Jobs);
		// Each task's faults are broken parts of the car.
		PartScript[] parts = car.GetRoot().GetComponentsInChildren<PartScript>();
		Assert.All(job.jobParts, p => Assert.NotEmpty(p.partList));
		// `Single` requires each fault path to match exactly one part of the car, and that part's
		// condition must be between 0 and 0.3.
		Assert.All(job.jobParts.SelectMany(p => p.partList), path => Assert.InRange(parts.Single(x => x.GetGameObjectPathWithoutRoot() == path).GetCondition(), 0f, 0.3f));
		Scene.NoExceptions();
	}

	// Takes a fresh order (or the story order after the given finished ones, at the level that unlocks it) into the garage,
	// with the save objects the end of an order writes through.
	Job TakeOrder(bool mission = false, int missionsFinished = 0)
	{
		Garage();
		// The player level is set to 2 plus the finished story orders, matching the level where
		// the next story order is offered.
		GlobalData.PlayerLevel = 2 + missionsFinished;
		GlobalData.MissionsFinished = missionsFinished;
		// The inventory as the garage load leaves it for a new profile.
		World.Add<Inventory>("Inventory").Load();
		World.Add<Warehouse>("Warehouse");
		World.Add<GroupInventory>("GroupInventory");
		World.Add<GarageLook>("GarageLook").Sections = new System.Collections.Generic.List<Section>();
		GameLoader loader = World.Add<GameLoader>("GameLoader");
		loader.carLoader = new[] { car };
		loader.carLifter = new CarLifter[0];
		loader.loadOnStart = false;
		// The car info window the finish is asked from.
		Transform info = World.Ui<CarInfoWindow>(UIManager.Get().transform, "CarInfo").transform;
		info.gameObject.AddComponent<CanvasGroup>();
		GameObject scroll = World.Ui<Transform>(info, "EngineInfo/Scroll View").gameObject;
		// The scroll view is inactive when its `TextScroller` is added.
		scroll.SetActive(false);
		scroll.AddComponent<TextScroller>();
		GlobalData.CurrentMissionDone = mission;
		// With `CurrentMissionDone` set, the board offers the story order by itself, so a fresh
		// order is generated only in the non-story case.
		if (!mission) orders.GenerateNewJob();
		Player.RunFrames(1);
		Job job = Board.GetChild(0).GetComponent<OrderItem>().job;
		Assert.Equal(mission, job.IsMission);
		Open(0, "TakeJobButton");
		Player.RunFrames(200);
		return job;
	}

	// The finish the car info window's ask window starts, for a job done. The special-case roll is made to miss:
	// the inventory entry it would add is built from UI art.
	void Finish(Job job, int income, int xp)
	{
		// The random state is fixed before the coroutine starts, so its special-case roll comes
		// out the same on every run.
		MissSpecialCase();
		// `EndJob` is started on `UIManager` with the given income and XP, as the finish button
		// would do. Five frames let it finish.
		UIManager.Get().StartCoroutine(UIManager.Get().EndJob(job, car, income, true, xp));
		Player.RunFrames(5);
	}

	static void MissSpecialCase()
	{
		// Takes the first seed whose first `System.Random.Next(0, 101)` is at least 40, then seeds
		// Unity's `Random` with it.
		int seed = 0;
		while (new System.Random(seed).Next(0, 101) < 40) seed++;
		Random.InitState(seed);
	}

	[Fact]
	public void TheCarInfoWindowPaysTheRepairsTimesTheIncomeUpgradeAndTheXpBonus()
	{
		Job job = TakeOrder(mission: true);
		// The XP bonus flag and the `bigger_income` upgrade both scale the finish.
		job.BonusToExp = true;
		UpgradeSystem.Instance.UnlockUpgrade("bigger_income", 1);
		// The rest of the car info window the order check fills, and its task entries (UI art).
		Transform info = UIManager.Get().transform.Find("CarInfo");
		WorkshopScene.Tree(info, "MainInfo/BookmarkSprite/CarName:Text,ContentSizeFitter", "MainInfo/CarColor:Image", "MainInfo/CarFactoryColor:Image", "MainInfo/ValueOddo:Text",
			"MainInfo/CarPreview:Image", "EngineInfo/EngineName:Text", "EngineInfo/ValueMaxPower:Text", "EngineInfo/ValueMaxTorque:Text", "EngineInfo/EngineMask/EnginePreview:Image",
			"EngineInfo/EngineChart:LineChart", "EngineInfo/TextFactoryPower:Text", "EngineInfo/Scroll View/Viewport/ValueSwapOptions:Text", "PartsList", "BuyCarRow", "SellCarRow",
			"MoveCarRow", "JobAdditional/BonusTypeValue:Text", "JobAdditional/OrderTypeValue:Text", "JobAdditional/MinConditionBar/ValueConditionPercentage:Text",
			"JobAdditional/MinConditionBar/ImageCondition:Image", "OrderList/TasksList/LayoutGroup:VerticalLayoutGroup", "OrderList/PartsContent/ScrollRect/Content", "OrderList/PartsContent/Scrollbar:Scrollbar",
			"FinishOrderRow/ValueMoneySpent:Text", "FinishOrderRow/ValueTaskBonus:Text", "FinishOrderRow/ValueJobBonus:Text", "FinishOrderRow/ValuePayout:Text",
			"FinishOrderRow/FinishOrderButton:ButtonAction,Button");
		foreach (string bar in new[] { "Body", "Parts", "Frame", "Interior" })
			WorkshopScene.Tree(info, "MainInfo/" + bar + "ConditionBar/ValueConditionPercentage:Text", "MainInfo/" + bar + "ConditionBar/ImageCondition:Image");
		// The task entry prefab is built inactive, so its private fields are set before
		// `TaskBehaviour` wakes on reactivation.
		GameObject task = WorkshopScene.Prefab("UI/TaskResizable", ":ButtonAction", "TaskName:Text", "Background:Image", "Selected");
		task.SetActive(false);
		TaskBehaviour entry = task.AddComponent<TaskBehaviour>();
		Rig.Set(entry, "background", task.transform.Find("Background").gameObject);
		Rig.Set(entry, "goToActiveWhenSelected", task.transform.Find("Selected").gameObject);
		task.SetActive(true);
		WorkshopScene.Prefab("UI/OrderPartBar", "ImageMark:Image,ImageMarkButton,ButtonAction", "SelectedImage", "TextPartName:Text", "ImageIsFixed_yes", "ImageIsFixed_no");
		// The hood made new and the oil changed: both tasks are done.
		car.GetCarPart("hood").condition = 1f;
		car.SetOilLevelAndCondition(1f, 1f);
		WorkshopScene.PointAt(car);
		UIManager.Get().Show("MenuCheckOrder");
		Player.RunFrames(2);
		// Hood 450 and oil 50; task bonuses half the spend so far (225 + 250), job bonus half the spend (250): 1225, times 1.05.
		Assert.Equal(Helper.MoneyToString(1286), info.Find("FinishOrderRow/ValuePayout").GetComponent<Text>().text);
		MissSpecialCase();
		info.Find("FinishOrderRow/FinishOrderButton").GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(5);
		Assert.Equal(1286, GlobalData.GetPlayerMoney());
		// 1 for the hood, 2 for the oil, 100 for the whole order, a quarter more for the bonus.
		Assert.Equal(128, GlobalData.GetPlayerExp());
		// This is a story order, so finishing it raises the finished count from 0 to 1.
		Assert.Equal(1, GlobalData.MissionsFinished);
		Scene.NoExceptions();
	}

	[Fact]
	public void FinishingAnOrderPaysIncomeAndXpAndSaves()
	{
		Job job = TakeOrder();
		Finish(job, 2500, 120);
		// The player starts with no money, so the balance equals the income. The job is unlinked,
		// the car is cleared and the saved job data has no selected jobs.
		Assert.Equal(2500, GlobalData.GetPlayerMoney());
		Assert.Equal(120, GlobalData.GetPlayerExp());
		Assert.Null(orders.GetJobForCarLoader(0));
		Assert.True(string.IsNullOrEmpty(car.carToLoad));
		Assert.Empty(new NewJobsData().Load(0, "JobData.dat").selectedJobs);
		Scene.NoExceptions();
	}

	[Fact]
	public void AnOrderWithoutOilCannotBeFinished()
	{
		Job job = TakeOrder();
		// With no oil, the finish pays nothing, leaves the job and the car linked, and keeps the
		// raycast enabled.
		car.SetOilLevel(0f);
		Finish(job, 2500, 120);
		Assert.Equal(0, GlobalData.GetPlayerMoney());
		Assert.Same(job, orders.GetJobForCarLoader(0));
		Assert.Equal(job.carFile, car.carToLoad);
		Assert.True(GameScript.Get().raycast.enabled);
	}

	[Fact]
	public void AStoryOrderTakenAfterASaveAndLoadKeepsItsFactoryColour()
	{
		Garage();
		GlobalData.PlayerLevel = 2;
		GlobalData.CurrentMissionDone = true;
		Player.RunFrames(1);
		// The factory colour is read before the board is saved and loaded, and the car taken
		// afterwards must carry that same colour.
		Color factory = Board.GetChild(0).GetComponent<OrderItem>().job.carFactoryColor;
		orders.Save();
		orders.Load();
		Player.RunFrames(1);
		Open(0, "TakeJobButton");
		Player.RunFrames(200);
		Assert.Equal(factory, car.GetFactoryColor());
	}

	[Fact]
	public void FinishingTheStoryOrderOffersTheNextOne()
	{
		Job job = TakeOrder(mission: true, missionsFinished: 1);
		Assert.Equal(3, GlobalData.GetPlayerLevel());
		// The second story order brings a fixed car at a fixed mileage, with its one listed fault
		// part set to 0.3.
		Assert.Equal(("car_coupe", 98000), (car.carToLoad, car.GetMileage()));
		Assert.Equal(0.3f, car.GetCarPart("fender_front_left").condition);
		Assert.Equal(new[] { "MISSION_1", "MISSION_1_PAINT" }, job.jobParts.Select(p => p.desc));
		Assert.Equal(new[] { "fender_front_left" }, job.jobParts[0].partList);
		Assert.Equal(0, GlobalData.Jobs);
		Finish(job, 1000, 50);
		// After finishing, the count goes to 2 and the board's first entry is the next story
		// order.
		Assert.Equal(2, GlobalData.MissionsFinished);
		Job next = Board.GetChild(0).GetComponent<OrderItem>().job;
		Assert.True(next.IsMission);
		Assert.Equal(("MISSION_2", "car_coupe", 0), (next.LocalizationID, next.carFile, next.configVersion));
		Scene.NoExceptions();
	}
}

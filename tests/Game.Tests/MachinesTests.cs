/*
 * Runs the garage machines end to end: the tire changer, spring clamp, wheel balancer, battery
 * charger and repair table. BuildScene adds the repair table menu, the item picker, the preview
 * list the machine windows fill and the part preview camera. The constructor adds the machine
 * objects with their load spots and sets GameScript's fields for them by name. Each test shows a
 * machine's window, clicks entries in BigPreviews, accepts, and checks the machine, the inventory
 * and the group inventory. The tire changer test also saves, reloads the garage and runs Machines
 * again.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MachinesTests : GarageTest
{
	// The repair table and the item picker of the garage UI, and the part preview camera.
	protected override void BuildScene()
	{
		GameObject table = At(UiGo, "RepairTableMenu", typeof(CanvasGroup));
		foreach (string p in new[] { "ValueRepairChance", "ValueRepairCost", "ValueRepairSkill", "GeneralInformation" }) At(table, "MainInfo/" + p, typeof(Text));
		// The table's own NewInventoryItem preview is the button the repair tests click to repair.
		Preview(At(table, "NewInventoryItem"));
		table.AddComponent<RepairTable>();
		GameObject picker = At(UiGo, "ItemsToChoose", typeof(CanvasGroup));
		At(picker, "SmallItems/Scroll View/Viewport/Content");
		At(picker, "SmallItems/Scroll View/Frame1");
		picker.AddComponent<ItemsToChoose>();
		At(UiGo, "CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content");
		At(UiGo, "CreateGroupMenu", typeof(CanvasGroup));
		Resources.assets["UI/BigPreview"] = Preview(Prefab("BigPreview"));
		var preview = new GameObject("CameraPartPreview").AddComponent<CameraPartPreview>();
		Rig.Set(preview, "CameraRenderPart", new GameObject("Camera"));
		Rig.Set(preview, "Spawn", new GameObject("Spawn").transform);
	}

	// A big item preview: the picked part's picture, name, condition and quality.
	static GameObject Preview(GameObject go)
	{
		foreach (string p in new[] { "InventoryItem", "Condition", "Color", "QualityBG" }) At(go, p, typeof(Image));
		At(go, "InventoryItem/Fitter", typeof(AspectRatioFitter));
		foreach (string p in new[] { "Text", "ConditionPercentage", "QualityValue" }) At(go, p, typeof(Text));
		go.AddComponent<Button>();
		go.AddComponent<ButtonAction>().interactable = true;
		return go;
	}

	public MachinesTests()
	{
		Machines();
	}

	// The garage's machines, each with the spot its load goes on.
	static void Machines()
	{
		// Each GameScript field named after a machine is set to that machine's Load child, the
		// spot where its load is placed.
		Rig.Set(GameScript.Get(), "ASRepairTable", new GameObject("Sound").AddComponent<AudioSource>());
		foreach (string machine in new[] { "TireChanger", "BatteryCharger", "EngineStand", "WheelBalancer", "SpringClamp" })
		{
			var io = new GameObject(machine, typeof(InteractiveObject));
			Rig.Set(GameScript.Get(), machine, At(io, "Load").transform);
		}
		// The charger starts with the no-battery model shown and the with-battery model hidden.
		At(GameObject.Find("BatteryCharger"), "Car_battery_charger_1_no_battery_LOD0");
		At(GameObject.Find("BatteryCharger"), "Car_battery_charger_1_with_battery_LOD0").SetActive(false);
		new GameObject("TireChangerLogic", typeof(TireChangerLogic));
		new GameObject("WheelBalancerLogic", typeof(WheelBalancerLogic));
		At(GameObject.Find("SpringClamp"), "Spring_clamp_1_part_LOD0");
	}

	Transform BigPreviews { get { return UiGo.transform.Find("CreateGroupMenu/ItemPreview/Scroll View/Viewport/Content"); } }

	NewInventoryItem Wheel(string id)
	{
		var item = new NewInventoryItem(id, 1f, Inventory.SetColor(Color.white), true);
		// Both wheel parts carry a Size of 17 in their extra parameters.
		item.extraParameters.Add("Size", 17);
		Inventory.Get().Add(item);
		return item;
	}

	[Fact]
	public void TheTireChangerFitsATireOnARimAndTheWheelIsSaved()
	{
		Wheel("rim_17");
		Wheel("tire_standard");
		Ui.Show("TireConnect");
		Player.RunFrames(2);
		// Two frames between clicks let the window update after the first pick.
		BigPreviews.GetChild(0).GetComponent<ButtonAction>().SimulateClick();
		Player.RunFrames(2);
		BigPreviews.GetChild(1).GetComponent<ButtonAction>().SimulateClick();
		Accept();
		NewGroupItem wheel = GameScript.Get().GetGroupOnTireChanger();
		Assert.Equal(new[] { "rim_17", "tire_standard" }, wheel.ItemList.Select(i => i.ID));
		Assert.True(GameScript.Get().GetGroupOnTireChangerIsMounting());
		Assert.Empty(Inventory.Get().GetItems("All"));
		// The game saved from the garage, and the garage entered again.
		foreach (System.Type t in new[] { typeof(CarLoaderPlaces), typeof(OrderGenerator), typeof(Warehouse), typeof(GarageLook), typeof(GameLoader) }) WorkshopScene.Add(t.Name, t);
		Assert.True(GameLoader.Get().Save());
		Player.Reset();
		// Machines runs again after the load, since the reset removed the machine objects and the
		// fields that point to them.
		WorkshopScene.Load(0, gl => Machines());
		WorkshopScene.Prefab("UI/NewInventoryGroupItem", ":ButtonAction", "Text:Text", "Condition:Image", "ConditionPercentage:Text", "Color:Image", "OptimizedBG:Image", "UnbalancedIcon", "Item1:Image", "Item2:Image");
		Assert.Equal(new[] { "rim_17", "tire_standard" }, GameScript.Get().GetGroupOnTireChanger().ItemList.Select(i => i.ID));
		Assert.True(GameScript.Get().GetGroupOnTireChangerIsMounting());
		// The tire changer's spot holds two children after the reload.
		Assert.Equal(2, GameScript.Get().GetTireChanger().childCount);
		GameScript.Get().ClearTireChanger();
		NewGroupItem fitted = GroupInventory.Get().GetGroupInventory().Single();
		// A freshly fitted wheel is stored as not balanced, and its inventory entry shows the
		// UnbalancedIcon.
		Assert.False((bool)fitted.ItemList[0].extraParameters.GetFromKey("IsBalanced"));
		Assert.True(UIManager.Get().transform.Find(InvList).GetChild(0).Find("UnbalancedIcon").gameObject.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void TheSpringClampJoinsAShockAbsorberItsSpringAndMount()
	{
		foreach (string id in new[] { "amortyzator_1", "sprezyna_1", "mocowanieAmortyzatora_1" }) Item(id, 1f);
		Ui.Show("SpringConnect");
		for (int i = 0; i < 3; i++)
		{
			Player.RunFrames(2);
			BigPreviews.GetChild(i).GetComponent<ButtonAction>().SimulateClick();
		}
		Accept();
		Assert.Equal(new[] { "amortyzator_1", "sprezyna_1", "mocowanieAmortyzatora_1" }, GameScript.Get().GetGroupOnSpringClamp().ItemList.Select(i => i.ID));
		Assert.Empty(Inventory.Get().GetItems("All"));
		// The clamp's on flag is false right after loading and true again 400 frames later.
		Assert.False(GameObject.Find("SpringClamp").GetComponent<InteractiveObject>().on);
		Player.RunFrames(400);
		Assert.True(GameObject.Find("SpringClamp").GetComponent<InteractiveObject>().on);
		GameScript.Get().ClearSpringClamp();
		Assert.Equal(3, GroupInventory.Get().GetGroupInventory().Single().ItemList.Count);
		NoExceptions();
	}

	[Fact]
	public void TheWheelBalancerBalancesAWheel()
	{
		GameObject big = Preview(Prefab("BigPreviewGroup"));
		for (int i = 1; i <= 4; i++) At(big, "Item" + i, typeof(Image));
		At(big, "ItemListScrolledView/ScrollRect/Content");
		Resources.assets["UI/BigPreviewGroup"] = big;
		GameObject bar = Prefab("PartBar", "PartName", "ConditionBar/ValueConditionPercentage");
		At(bar, "ConditionBar/ImageCondition", typeof(Image));
		Resources.assets["UI/PartBar"] = bar;
		var rim = new NewInventoryItem("rim_17", 1f, true);
		rim.extraParameters.Add("IsBalanced", false);
		// The rim carries IsBalanced false, so the group starts among the unbalanced wheels.
		GroupInventory.Get().Add("rim_17", new System.Collections.Generic.List<NewInventoryItem> { rim, new NewInventoryItem("tire_standard", 1f, true) }, Vector3.one);
		Ui.Show("WheelBalance");
		Player.RunFrames(5);
		BigPreviews.GetChild(0).GetComponent<ButtonAction>().SimulateClick();
		Accept();
		Assert.Empty(GroupInventory.Get().GetGroupInventory());
		Assert.Equal("rim_17", GameScript.Get().GetGroupOnWheelBalancer().GroupName);
		GameScript.Get().ClearWheelBalancer();
		Assert.True((bool)GroupInventory.Get().GetGroupInventory().Single().ItemList[0].extraParameters.GetFromKey("IsBalanced"));
		Assert.Empty(GroupInventory.Get().GetUnbalancedWheels());
		NoExceptions();
	}

	[Fact]
	public void TheBatteryChargerChargesToFull()
	{
		Resources.assets["akumulator"] = Prefab("akumulator").AddComponent<PartScript>().gameObject;
		NewInventoryItem battery = Item("akumulator", 0.3f);
		Ui.Show("ChargeBattery");
		Player.RunFrames(2);
		BigPreviews.GetChild(0).GetComponent<ButtonAction>().SimulateClick();
		Accept();
		Assert.Equal(0, Count("akumulator"));
		// Compared to two decimal places.
		Assert.Equal(0.3f, GameScript.Get().GetItemOnBatteryCharger().Condition, 2);
		Assert.False(GameObject.Find("BatteryCharger").GetComponent<InteractiveObject>().on);
		Player.RunFrames(400);
		Assert.Equal(1f, GameScript.Get().GetItemOnBatteryCharger().Condition);
		Assert.True(GameObject.Find("BatteryCharger").GetComponent<InteractiveObject>().on);
		NoExceptions();
	}

	Transform Table { get { return UiGo.transform.Find("RepairTableMenu"); } }

	[Fact]
	public void RepairsAreChargedEveryTryAndAFailureDropsTheCondition()
	{
		// A fixed seed makes the repair outcomes repeat from run to run.
		Random.InitState(5);
		NewInventoryItem arm = Item("wahacz_1", 0.5f);
		Ui.Show("RepairTableMenu");
		Player.RunFrames(2);
		bool failed = false, improved = false;
		// Up to 30 tries, stopping once both a failure and an improvement have been seen.
		for (int i = 0; i < 30 && !(failed && improved); i++)
		{
			NewInventoryItem onTable = GameScript.Get().GetItemOnRepairTable();
			float before = onTable.Condition;
			int money = GlobalData.GetPlayerMoney();
			Table.Find("NewInventoryItem").GetComponent<ButtonAction>().SimulateClick();
			// Each try costs (int)(price * 0.5 * (1 - condition)) + 1, with price and condition
			// taken before the try. For a price of 100 at condition 0.5 that is (int)25 + 1 = 26.
			Assert.Equal(money - ((int)(Helper.GetPrice(new NewInventoryItem("wahacz_1", before, true)) * 0.5 * (1 - before)) + 1), GlobalData.GetPlayerMoney());
			string info = Table.Find("MainInfo/GeneralInformation").GetComponent<Text>().text;
			if (onTable.Condition > before) { improved = true; Assert.StartsWith("Repaired to", info); }
			else { failed = true; Assert.InRange(onTable.Condition, 0f, 0.1f); Assert.Equal("The repair failed.", info); }
			// RepairAmount counts every try, failed ones included.
			Assert.Equal(i + 1, onTable.RepairAmount);
		}
		Assert.True(failed && improved);
		NoExceptions();
	}

	[Fact]
	public void ARepairBeyondTheMoneyChangesNothing()
	{
		Item("wahacz_1", 0.5f);
		Ui.Show("RepairTableMenu");
		Player.RunFrames(2);
		// Leaves 10 of the starting 4000, less than the repair costs.
		GlobalData.AddPlayerMoney(-3990);
		Table.Find("NewInventoryItem").GetComponent<ButtonAction>().SimulateClick();
		Assert.Equal(10, GlobalData.GetPlayerMoney());
		Assert.Equal(0.5f, GameScript.Get().GetItemOnRepairTable().Condition);
		Assert.Equal("Not enough money.", InfoText());
	}
}

using System.IO;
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
		Preview(At(table, "NewInventoryItem"));
		table.AddComponent<RepairTable>();
		GameObject picker = At(UiGo, "ItemsToChoose", typeof(CanvasGroup));
		At(picker, "SmallItems/Scroll View/Viewport/Content");
		At(picker, "SmallItems/Scroll View/Frame1");
		picker.AddComponent<ItemsToChoose>();
		var preview = new GameObject("CameraPartPreview").AddComponent<CameraPartPreview>();
		Set(preview, "CameraRenderPart", new GameObject("Camera"));
		Set(preview, "Spawn", new GameObject("Spawn").transform);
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
		Set(GameScript.Get(), "ASRepairTable", new GameObject("Sound").AddComponent<AudioSource>());
	}

	Transform Table { get { return UiGo.transform.Find("RepairTableMenu"); } }

	[Fact]
	public void RepairsAreChargedEveryTryAndAFailureDropsTheCondition()
	{
		Random.InitState(5);
		NewInventoryItem arm = Item("wahacz_1", 0.5f);
		Ui.Show("RepairTableMenu");
		Player.RunFrames(2);
		bool failed = false, improved = false;
		for (int i = 0; i < 30 && !(failed && improved); i++)
		{
			NewInventoryItem onTable = GameScript.Get().GetItemOnRepairTable();
			float before = onTable.Condition;
			int money = GlobalData.GetPlayerMoney();
			Table.Find("NewInventoryItem").GetComponent<ButtonAction>().SimulateClick();
			Assert.Equal(money - ((int)(Helper.GetPrice(new NewInventoryItem("wahacz_1", before, true)) * 0.5 * (1 - before)) + 1), GlobalData.GetPlayerMoney());
			string info = Table.Find("MainInfo/GeneralInformation").GetComponent<Text>().text;
			if (onTable.Condition > before) { improved = true; Assert.StartsWith("Repaired to", info); }
			else { failed = true; Assert.InRange(onTable.Condition, 0f, 0.1f); Assert.Equal("The repair failed.", info); }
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
		GlobalData.AddPlayerMoney(-3990);
		Table.Find("NewInventoryItem").GetComponent<ButtonAction>().SimulateClick();
		Assert.Equal(10, GlobalData.GetPlayerMoney());
		Assert.Equal(0.5f, GameScript.Get().GetItemOnRepairTable().Condition);
		Assert.Equal("Not enough money.", InfoText());
	}
}

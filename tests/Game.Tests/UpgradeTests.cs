/*
 * Tests the upgrade skill tree through the garage UI. BuildScene builds an UpgradesMenu with
 * detail texts, unlock and reset buttons, and one button for each of fast_examine levels 1 and 2
 * and instant_examine level 1. Each test sets experience, tutorial progress or unlocks, then reads
 * the points text and the button states. Saving is checked by reloading: Load is expected to clear
 * unlocks, and LoadSave to read them back from the profile.
 */
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : GarageTest
{
	/// <summary>
	/// Root of the skill tree, set in BuildScene and used by the State, Points and Click helpers.
	/// </summary>
	GameObject menu;

	// The skill tree window with a few of its buttons, as the garage UI holds it.
	protected override void BuildScene()
	{
		menu = At(UiGo, "UpgradesMenu", typeof(CanvasGroup), typeof(UIListManager));
		foreach (string p in new[] { "UpgradeName", "UpgradeDescriptionValue", "UpgradeCostValue", "AvailableSkillPointsValue" }) At(menu, "UpgradeDetails/" + p, typeof(Text));
		At(menu, "UpgradeDetails/UpgradePreview", typeof(Image));
		At(menu, "UpgradeDetails/UnlockUpgradeButton", typeof(Button), typeof(ButtonAction));
		At(menu, "UpgradeDetails/ResetUpgradesButton", typeof(Button), typeof(ButtonAction));
		// Each button is named by joining id and level, so "fast_examine1" is level 1. Levels here
		// count from 1, while IsUnlocked takes an index from 0, as in IsUnlocked("fast_examine",
		// 0) after level 1 is unlocked.
		foreach (var (id, level) in new[] { ("fast_examine", 1), ("fast_examine", 2), ("instant_examine", 1) })
		{
			GameObject b = At(menu, "Buttons/" + id + level, typeof(Image));
			foreach (string p in new[] { "BG", "Icon" }) At(b, p, typeof(Image));
			At(b, "Selected");
			b.AddComponent<ButtonAction>().interactable = true;
			var ub = b.AddComponent<UpgradeButton>();
			ub.ID = id;
			ub.Level = level;
		}
		// UpgradesMenu is added only after all its buttons and details exist.
		menu.AddComponent<UpgradesMenu>();
	}

	UpgradeState State(string button) { return menu.transform.Find("Buttons/" + button).GetComponent<UpgradeButton>().upgradeState; }

	string Points() { return menu.transform.Find("UpgradeDetails/AvailableSkillPointsValue").GetComponent<Text>().text; }

	void Click(string button) { menu.transform.Find("UpgradeDetails/" + button).GetComponent<ButtonAction>().SimulateClick(); }

	static UpgradeSystem Upgrades { get { return Singleton<UpgradeSystem>.Instance; } }

	[Fact]
	public void UnlockingAnUpgradeSpendsAPointOpensTheNextAndIsSaved()
	{
		Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		// With tutorials complete, this much experience is expected to show "4 / 4" points.
		GlobalData.AddPlayerExp(1301);
		Ui.Show("UpgradesMenu");
		Assert.Equal("4 / 4", Points());
		Assert.Equal(UpgradeState.Locked, State("instant_examine1"));
		// No upgrade button is clicked first, and the unlock is expected to land on fast_examine
		// level 1.
		Click("UnlockUpgradeButton");
		Assert.True(Upgrades.IsUnlocked("fast_examine", 0));
		Assert.Equal(1.5f, Upgrades.GetUpgradeValue("fast_examine"));
		Assert.Equal("3 / 4", Points());
		Assert.Equal(UpgradeState.Unlocked, State("fast_examine1"));
		// Unlocking fast_examine level 1 is expected to move instant_examine level 1 from Locked
		// to Available.
		Assert.Equal(UpgradeState.Available, State("instant_examine1"));
		Assert.True(Upgrades.Save());
		// Load is expected to leave fast_examine locked. Only LoadSave restores it from the saved
		// profile.
		Upgrades.Load();
		Assert.False(Upgrades.IsUnlocked("fast_examine", 0));
		Upgrades.LoadSave();
		Assert.True(Upgrades.IsUnlocked("fast_examine", 0));
		NoExceptions();
	}

	[Fact]
	public void AnOlderSaveWithFewerUpgradesOrLevelsRestoresEveryLevelItHolds()
	{
		// An older version's save: fix had one level, and fewer upgrades than parking has levels.
		var old = new NewUpgradeSystemData { id = new System.Collections.Generic.List<string> { "fix", "parking_upgrade" } };
		// The two lists pair up by index: fix stores one level and parking_upgrade three. Levels
		// absent from the save must stay locked.
		old.unlocked = new System.Collections.Generic.List<bool[]> { new[] { true }, new[] { true, true, true } };
		old.Save(ProfileManager.Get().GetSelectedProfile());
		Upgrades.LoadSave();
		Assert.True(Upgrades.IsUnlocked("fix", 0));
		Assert.False(Upgrades.IsUnlocked("fix", 1));
		Assert.True(Upgrades.IsUnlocked("parking_upgrade", 2));
	}

	[Fact]
	public void ResettingCosts1000APointAndKeepsTheGarage()
	{
		Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		GlobalData.AddPlayerExp(1301);
		Upgrades.UnlockUpgrade("fast_examine", 1);
		Upgrades.UnlockUpgrade("fast_examine", 2);
		Upgrades.UnlockUpgrade("garage_upgrade", 1);
		Ui.Show("UpgradesMenu");
		// With these three levels unlocked, the reset is expected to cost 2000.
		Assert.Equal(2000, Upgrades.GetCostForReset());
		Click("ResetUpgradesButton");
		// Accepts the confirmation that the reset button opens.
		Accept();
		Assert.Equal(2000, GlobalData.GetPlayerMoney());
		Assert.False(Upgrades.IsUnlocked("fast_examine", 0));
		// The reset clears fast_examine but leaves garage_upgrade unlocked, so the fast_examine
		// level 1 button becomes Available again.
		Assert.True(Upgrades.IsUnlocked("garage_upgrade", 0));
		Assert.Equal(UpgradeState.Available, State("fast_examine1"));
		NoExceptions();
	}

	[Fact]
	public void PointsFollowTheLevelOnceTheTutorialsAreDone()
	{
		// Before the tutorials are complete, GetMaxPoints reports 39. After they are complete,
		// with no experience gained, the menu shows "0 / 0", disables unlocking and keeps
		// fast_examine level 2 Locked.
		Assert.Equal(39, Upgrades.GetMaxPoints());
		Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		Ui.Show("UpgradesMenu");
		Assert.Equal("0 / 0", Points());
		Assert.False(menu.transform.Find("UpgradeDetails/UnlockUpgradeButton").GetComponent<Button>().interactable);
		Assert.Equal(UpgradeState.Locked, State("fast_examine2"));
	}
}

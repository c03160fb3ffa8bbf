/*
 * Keeps the player's upgrade tree. Awake calls Load, which builds one Upgrade per INI section of
 * the bundled UpgradesData asset. LoadSave then overlays unlock flags saved in the selected
 * profile, and Save writes them back; LoadSave matches entries by ID, so Load must run first.
 * Unlocking sets flags and bumps achievement stats. Point queries subtract level costs from a
 * budget tied to player level, and GetUpgradeValue turns unlock flags into multipliers or counts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;
using INI;
using System.Linq;

public class UpgradeSystem : Singleton<UpgradeSystem>
{
	[SerializeField]
	private List<Upgrade> PlayerUpgrades = new List<Upgrade>();

	public void Awake()
	{
		this.Load();
	}

	public List<Upgrade> GetUpgrades()
	{
		return this.PlayerUpgrades;
	}

	public void UnlockUpgrade(string id, int lvl)
	{
		// lvl is 1-based here, so level 1 sets Unlocked[0]. The ID must be loaded and lvl must lie
		// between 1 and the level count.
		this.PlayerUpgrades.Find((Upgrade u) => u.ID == id).Unlocked[lvl - 1] = true;
		Debug.Log(id);
		
		// Stats are incremented on each call, so unlocking the same level twice counts twice.
		switch (id)
		{
			case "unlock_obd":
			case "unlock_electronic":
			case "unlock_cylinder":
			case "unlock_tires":
			case "unlock_fuel":
				AchievementSystem.Get().IncrementStat(AchievementStat.UnlockTools, 1);
				break;
			case "unlock_tablet":
				AchievementSystem.Get().IncrementStat(AchievementStat.UnlockTools, 1);
				AchievementSystem.Get().IncrementStat(AchievementStat.UnlockTablet, 1);
				break;
			case "parking_upgrade":
				if (lvl >= 9)
					AchievementSystem.Get().IncrementStat(AchievementStat.UpgradeParkingTo9, 1);
				break;
			case "fast_mount":
				if (lvl >= 3)
					AchievementSystem.Get().IncrementStat(AchievementStat.UpgradeFastMountTo3, 1);
				break;
			case "shop_discount":
				if (lvl >= 3)
					AchievementSystem.Get().IncrementStat(AchievementStat.UpgradeShopDiscountTo3, 1);
				break;
			// The controller re-reads its speed so the new fast_movement level applies at once.
			// This is skipped when no controller is in the scene.
			case "fast_movement":
				FPSInputController fpsinputController = UnityEngine.Object.FindObjectOfType<FPSInputController>();
				if (fpsinputController)
					fpsinputController.UpdateSpeed();
				break;
		}
		// With no GarageLevel in the scene the method returns before the level-3 garage
		// achievement check, so that call counts nothing.
		if (id == "garage_upgrade")
		{
			GarageLevel garageLevel = UnityEngine.Object.FindObjectOfType<GarageLevel>();
			if (!garageLevel)
				return;
			this.StartCoroutine(garageLevel.UpdateGarageLevel());
			if (lvl == 3)
				AchievementSystem.Get().IncrementStat(AchievementStat.UpgradeGarageTo3, 1);
		}
	}

	public void Load()
	{
		// Sections are read in order as Upgrade0, Upgrade1 and so on, up to Upgrade99. The first
		// section without an id ends the list, so a gap in the numbering hides every later
		// section.
		INIUnity iniUnity = INIFile.ReadTextAssets(Resources.Load<TextAsset>("Data/UpgradesData")).ToINIUnity();
		this.PlayerUpgrades = new List<Upgrade>();
		for (int index = 0; index < 100; ++index)
		{
			string sectionName = "Upgrade" + index;
			if (string.IsNullOrEmpty(iniUnity.GetString("id", sectionName)))
				break;
			Upgrade upgrade = new Upgrade();
			upgrade.ID = iniUnity.GetString("id", sectionName);
			// Each field is a comma-separated list, and every entry must parse as an int or
			// Convert throws. Example: cost "1,2,3" gives Cost {1,2,3}.
			string[] strArray1 = iniUnity.GetString("minLvl", sectionName).Split(","[0]);
			int[] numArray1 = new int[strArray1.Length];
			for (int index1 = 0; index1 < strArray1.Length; ++index1)
				numArray1[index1] = Convert.ToInt32(strArray1[index1]);
			upgrade.MinLvl = numArray1;
			string[] strArray2 = iniUnity.GetString("cost", sectionName).Trim().Split(","[0]);
			int[] numArray2 = new int[strArray2.Length];
			for (int index1 = 0; index1 < strArray2.Length; ++index1)
				numArray2[index1] = Convert.ToInt32(strArray2[index1]);
			upgrade.Cost = numArray2;
			// The level count comes from the cost list, so Unlocked has exactly one flag per cost
			// entry, which the point sums rely on when they index Cost.
			upgrade.Unlocked = new bool[strArray2.Length];
			string[] strArray3 = iniUnity.GetString("prevReq", sectionName).Trim().Split(","[0]);
			upgrade.PrevRequired = strArray3;
			this.PlayerUpgrades.Add(upgrade);
		}
	}

	public bool Save()
	{
		NewUpgradeSystemData upgradeSystemData = new NewUpgradeSystemData();
		upgradeSystemData.id = new List<string>();
		upgradeSystemData.unlocked = new List<bool[]>();
		
		// IDs and flag arrays are stored as parallel lists at matching indexes, and LoadSave reads
		// them back by that shared index.
		foreach (Upgrade upgrade in this.PlayerUpgrades)
		{
			upgradeSystemData.id.Add(upgrade.ID);
			upgradeSystemData.unlocked.Add(upgrade.Unlocked);
		}
		
		upgradeSystemData.Save(ProfileManager.Get().GetSelectedProfile(), "upgrades.dat");
		return true;
	}

	public void LoadSave()
	{
		NewUpgradeSystemData upgradeSystemData = new NewUpgradeSystemData();
		// When there is no saved data or no id list, nothing is overlaid and the freshly loaded
		// flags stay all false.
		NewUpgradeSystemData data = (NewUpgradeSystemData)upgradeSystemData.Load(ProfileManager.Get().GetSelectedProfile(), "upgrades.dat");
		int num = 0;
		if (data != null && data.id != null)
		{
			foreach (string id in data.id)
			{
				Upgrade upgrade;

				// A saved ID with no loaded upgrade is skipped, but num still advances so it stays
				// aligned with data.unlocked.
				upgrade = this.PlayerUpgrades.Find((Upgrade u) => u.ID == id);
				
				if (upgrade == null)
				++num;
				else
				{
					int index = 0;
					if (data.unlocked != null)
					{
						// The loop runs once per saved level of this upgrade; levels beyond the
						// current Unlocked length are skipped.
						foreach (var unlocked in data.unlocked[num])
						{
							if (upgrade.Unlocked.Length > index)
								upgrade.Unlocked[index] = unlocked;
							
							++index;
						}
					}
					++num;
				}
			}
		}
		// Speed is refreshed because loaded flags may have changed the fast_movement level.
		FPSInputController fpsinputController = UnityEngine.Object.FindObjectOfType<FPSInputController>();
		if (fpsinputController)
			fpsinputController.UpdateSpeed();
	}

	public int GetMaxPoints()
	{
		// Until all tutorials are done the budget is a flat 39. Afterwards it is player level
		// minus one, so level 10 gives 9 points.
		if (Singleton<TutorialManager>.Instance.AllTutorialsComplete())
			return GlobalData.GetPlayerLevel() - 1;
		return 39;
	}

	public int GetAvaiablePoints()
	{
		int num = this.GetMaxPoints();
		foreach (Upgrade upgrade in this.PlayerUpgrades)
		{
			for (int index = 0; index < upgrade.Unlocked.Length; ++index)
			{
				// parking_upgrade levels never consume points. Example: with a budget of 9 and two
				// unlocked fix levels costing 1 and 2, the result is 6.
				if (!(upgrade.ID == "parking_upgrade") && upgrade.Unlocked[index])
					num -= upgrade.Cost[index];
			}
		}
		return num;
	}

	public int GetAvaiablePointsForResetPoints()
	{
		int num = this.GetMaxPoints();
		foreach (Upgrade upgrade in this.PlayerUpgrades)
		{
			for (int index = 0; index < upgrade.Unlocked.Length; ++index)
			{
				// This also leaves out garage_upgrade, matching the upgrades that
				// ResetUpgradesFromUpgradesMenu keeps.
				if (!(upgrade.ID == "parking_upgrade") && !(upgrade.ID == "garage_upgrade") && upgrade.Unlocked[index])
					num -= upgrade.Cost[index];
			}
		}
		return num;
	}

	public void Reset()
	{
		foreach (Upgrade upgrade in this.PlayerUpgrades)
		{
			for (int index = 0; index < upgrade.Unlocked.Length; ++index)
				upgrade.Unlocked[index] = false;
		}
	}

	public void ResetUpgradesFromUpgradesMenu()
	{
		foreach (Upgrade upgrade in this.PlayerUpgrades)
		{
			for (int index = 0; index < upgrade.Unlocked.Length; ++index)
			{
				// Garage is matched with Contains, so any ID containing that text keeps its flags
				// as well.
				if (!(upgrade.ID == "parking_upgrade") && !upgrade.ID.Contains("garage_upgrade"))
					upgrade.Unlocked[index] = false;
			}
		}
	}

	public void UnlockAll()
	{
		foreach (Upgrade upgrade in this.PlayerUpgrades)
		{
			for (int index = 0; index < upgrade.Unlocked.Length; ++index)
				upgrade.Unlocked[index] = true;
		}
	}

	public int GetCostForReset()
	{
		// Each point spent on resettable upgrades costs 1000. Example: budget 9 with 4 points left
		// gives 5000.
		return (this.GetMaxPoints() - this.GetAvaiablePointsForResetPoints()) * 1000;
	}

	public bool IsUnlocked(string upgradeID, int level)
	{
		Upgrade upgrade = this.PlayerUpgrades.Find((Upgrade u) => u.ID == upgradeID);
		// level is 0-based here, unlike in UnlockUpgrade. Unknown IDs and levels past the end read
		// as locked.
		if (upgrade == null || upgrade.Unlocked.Length <= level)
			return false;
		return upgrade.Unlocked[level];
	}

	public bool CanGoToScene(SceneType sceneType)
	{
		int playerLevel = GlobalData.GetPlayerLevel();
		// Junkyard, Shed and Auction need finished tutorials plus level 12, above 4 and 18
		// respectively. Dev mode skips the level check for Junkyard and Auction only.
		switch (sceneType)
		{
			case SceneType.Junkyard:
				if (!Singleton<TutorialManager>.Instance.AllTutorialsComplete())
					return false;
				if (DevSettings.DevMode)
					return true;
				return playerLevel >= 12;
			case SceneType.Shed:
				if (!Singleton<TutorialManager>.Instance.AllTutorialsComplete())
					return false;
				return playerLevel > 4;
			case SceneType.Auction:
				if (!Singleton<TutorialManager>.Instance.AllTutorialsComplete())
					return false;
				if (DevSettings.DevMode)
					return true;
				return playerLevel >= 18;
			case SceneType.TestTrack:
				return true;
			case SceneType.Parking:
				return true;
			case SceneType.RaceTrack:
				return Singleton<TutorialManager>.Instance.AllTutorialsComplete();
			case SceneType.FunTrack:
				return Singleton<TutorialManager>.Instance.AllTutorialsComplete();
			case SceneType.Salon:
				return Singleton<TutorialManager>.Instance.AllTutorialsComplete();
			case SceneType.CustomTrack:
				return Singleton<TutorialManager>.Instance.AllTutorialsComplete();
			default:
				return false;
		}
	}

	public float GetUpgradeValue(string upgradeName)
	{
		// Levels are checked from the highest down, so the top unlocked level decides. Example:
		// fast_mount with levels 0 and 1 unlocked returns 2f.
		switch (upgradeName)
		{
			case "fix":
				if (this.IsUnlocked(upgradeName, 5))
					return 6f;
				// For fix, levels 3 and 4 both yield 5.
				if (this.IsUnlocked(upgradeName, 4) || this.IsUnlocked(upgradeName, 3))
					return 5f;
				if (this.IsUnlocked(upgradeName, 2))
					return 4f;
				if (this.IsUnlocked(upgradeName, 1))
					return 3f;
				return this.IsUnlocked(upgradeName, 0) ? 2f : 1f;
			case "fast_mount":
			case "fast_partremove":
			case "fast_examine":
				return this.IsUnlocked(upgradeName, 2) ? 2.5f
					: this.IsUnlocked(upgradeName, 1) ? 2f
					: this.IsUnlocked(upgradeName, 0) ? 1.5f
					: 1f;
			case "fast_movement":
				return this.IsUnlocked(upgradeName, 2) ? 1.25f
					: this.IsUnlocked(upgradeName, 1) ? 1.125f
					: this.IsUnlocked(upgradeName, 0) ? 1.05f
					: 1f;
			case "shop_discount":
				return this.IsUnlocked(upgradeName, 2) ? 0.85f
					: this.IsUnlocked(upgradeName, 1) ? 0.9f
					: this.IsUnlocked(upgradeName, 0) ? 0.95f
					: 1f;
			case "cheaper_tow":
				return this.IsUnlocked(upgradeName, 0) ? 0.5f : 1f;
			case "garage_upgrade":
				// garage_upgrade and parking_upgrade return the highest unlocked level plus one,
				// or 0 when none is unlocked.
				for (int level = 2; level >= 0; --level)
				{
					if (this.IsUnlocked(upgradeName, level))
						return level + 1f;
				}
				return 0f;
			case "bigger_income":
				return this.IsUnlocked(upgradeName, 0) ? 1.05f : 1f;
			case "instant_examine":
				return this.IsUnlocked(upgradeName, 2) ? 20f
					: this.IsUnlocked(upgradeName, 1) ? 9f
					: this.IsUnlocked(upgradeName, 0) ? 3f
					: 0f;
			case "parking_upgrade":
				for (int level = 12; level >= 0; --level)
				{
					if (this.IsUnlocked(upgradeName, level))
						return level + 1f;
				}
				return 0f;
			case "luck":
				return this.IsUnlocked(upgradeName, 0) ? 10f : 0f;
			default:
				// Names not listed yield a neutral 1f.
				return 1f;
		}
	}

	public bool GetUpgradeValueBool(string upgradeName, int level)
	{
		// level is 1-based here and level 0 is always available. Example: level 2 checks flag
		// index 1.
		if (level == 0)
			return true;
		return this.IsUnlocked(upgradeName, level - 1);
	}

	public float GetFixChance()
	{
		// Fix levels 4 and 5 share the 95 cap. With nothing unlocked the chance is 50.
		if (this.IsUnlocked("fix", 5))
			return 95f;
		if (this.IsUnlocked("fix", 4))
			return 95f;
		if (this.IsUnlocked("fix", 3))
			return 85f;
		if (this.IsUnlocked("fix", 2))
			return 75f;
		if (this.IsUnlocked("fix", 1))
			return 65f;
		return !this.IsUnlocked("fix", 0) ? 50f : 55f;
	}

	public bool GetUpgradeValueBool(string upgradeName)
	{
		// Only these single-level unlocks are answered; any other name returns false whatever its
		// flags.
		switch (upgradeName)
		{
			case "unlock_obd":
			case "unlock_electronic":
			case "unlock_cylinder":
			case "unlock_fuel":
			case "unlock_tablet":
			case "unlock_tires":
			case "cheaper_parking":
			case "expected_price":
				return this.IsUnlocked(upgradeName, 0);
			default:
				return false;
		}
	}
}

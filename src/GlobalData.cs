/*
 * Holds the game's shared global state as static fields and helpers. It covers player money,
 * experience and level, order and mission counters, found barns ("sheds"), colour constants,
 * travel and tool costs, and staged graphics choices. Money, experience and order changes record
 * the previous value and the delta before asking UIManager to refresh the matching stat, so the UI
 * can animate the change. Save and Load move the progress fields through NewGlobalDataWrapper into
 * "GlobalData.dat" of the selected profile. The settings menu uses GetSettingsFor for option
 * lists, GetSelectedSettingsFor for the current index and SaveSettings to apply a chosen string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class GlobalData
{
	public static float FOV = 60f;

	public static bool ExpertMode = false;

	public static Color DEFAULT_ITEM_COLOR = new Color32(68, 68, 68, byte.MaxValue);

	public static readonly Color S_HIGHLIGHTCOLOR_1 = Color.green;

	public static readonly Color S_HIGHLIGHTCOLOR_2 = Color.yellow;

	public static readonly Color S_HIGHLIGHTCOLOR_3 = Color.grey;

	public static readonly Color S_HIGHLIGHTCOLOR_4 = Color.blue;

	public static readonly Color ITEM_DISABLE_BACKGROUND_COLOR = new Color(1f, 1f, 1f, 1f);

	public static readonly Color ITEM_HOVER_BACKGROUND_COLOR = new Color(1f, 1f, 1f, 0.5f);

	public static readonly Color ITEM_NOTHOVER_BACKGROUND_COLOR = new Color(1f, 1f, 1f, 0f);

	public static readonly Color ITEM_TUNING = new Color32(61, 86, 178, byte.MaxValue);

	public static readonly Color ITEM_NORMAL = new Color(0.372f, 0.388f, 0.447f, 1f);

	public static Color HIGHLIGHT = Color.black;

	public static Color DEFAULT = Color.white;

	public static Color32 COLOR_ORANGE = new Color32(byte.MaxValue, 160, 0, byte.MaxValue);

	public static Color32 COLOR_GRAY = new Color32(133, 133, 133, byte.MaxValue);

	public static Color32 OPTION_UNLOCKED = new Color32(byte.MaxValue, 160, 0, byte.MaxValue);

	public static Color32 OPTION_LOCKED = new Color32(98, 98, 98, 122);

	public static Color32 CMS_ORANGE = new Color32(byte.MaxValue, 160, 0, byte.MaxValue);

	/// <summary>
	/// Staging values for the graphics menu. Index 4 of temp_gfx_quality is the custom preset,
	/// whose individual flags below are only copied into GameSettings when SaveSettings receives
	/// "M_Stopniowanie0".
	/// </summary>
	public static int temp_gfx_quality = 2;

	public static int temp_gfx_textureSize = 2;

	public static bool temp_gfx_aa = true;

	public static bool temp_gfx_ssr = true;

	public static bool temp_gfx_ssao = true;

	public static bool temp_gfx_bloom = true;

	public static bool temp_gfx_motion = true;

	public static bool temp_gfx_vsync = true;

	public static bool temp_gfx_sharpness = true;

	public static bool temp_gfx_lqCarShadows = true;

	public static int temp_gfx_shadowDistance = 0;

	public static int temp_gfx_detailLevel = 0;

	public static string SelectedCarLoader = string.Empty;

	public static int Cost_UseWelder = 1000;

	public static int Cost_UseInteriorDetailingToolkit = 100;

	public static int Cost_UseOilbin = 100;

	public static int Cost_BaseParkingLevel = 50000;

	public static int Cost_TravelBarn = 100;

	public static int Cost_TravelJunkyard = 500;

	public static int Cost_TravelAuction = 200;

	/// <summary>
	/// Balance is private so every change goes through AddPlayerMoney or SetPlayerMoney, which also
	/// trigger the UI refresh.
	/// </summary>
	private static int playerMoney = 0;

	/// <summary>
	/// Balance before the latest AddPlayerMoney call, paired with addMoneyAmount as the delta of
	/// that call.
	/// </summary>
	public static int prevPlayerMoney = 0;

	public static int addMoneyAmount = 0;

	private static int playerExp = 0;

	public static int prevPlayerExp = 0;

	public static int addExpAmount = 0;

	/// <summary>
	/// Starts at 1; raised only by CheckPlayerLvl or restored by Load.
	/// </summary>
	public static int PlayerLevel = 1;

	public static int PrevPlayerLevel = 0;

	public static int DiffToNewLevel = 0;

	private static int difficultyLevel;

	public static int Jobs = 0;

	public static int PrevJobsAmount = 0;

	public static int AddJobsAmount = 0;

	public static int MissionsFinished = 0;

	public static bool CurrentMissionDone = true;

	/// <summary>
	/// GetMissionID stops handing out missions once MissionsFinished reaches this count.
	/// </summary>
	public static int MissionsAmount = 42;

	public static int ShedsAvailable = 0;

	/// <summary>
	/// One slot per barn location; FullShed uses the same limit of 21. Load replaces this array
	/// with the saved one, so indexes must stay within the saved length.
	/// </summary>
	public static bool[] ShedsVisible = new bool[21];

	public static string TestToShow = string.Empty;

	public static int GoToParkingLevel = 0;

	public static int NewMileage = 0;

	public static string CustomTrackPathToFolder = string.Empty;

	/// <summary>
	/// Parsed unmount data, built on the first call to either unmount getter and then shared by
	/// both.
	/// </summary>
	private static INI.INIUnity UnmountIni = null;

	/// <summary>
	/// Stays null until first read or until SetUnlockedPositions supplies an array.
	/// </summary>
	private static bool[] unlockedPositions = null;

	public static float XrayBodyNormal = 1f;

	public static float XrayBodyHide = 0.3f;

	public static float XrayPartNormal = 1f;

	public static float XrayPartHide = 0.3f;

	/// <summary>
	/// Lazily built map from settings category name to the switch case in GetSettingsFor.
	/// </summary>
	private static Dictionary<string, int> settingsCategoryIndices;

	public static void SetFOV(float FOVValue)
	{
		FOV = FOVValue;
	}

	public static bool[] GetUnlockedPositions()
	{
		// The first read creates eight slots with only slots 0 and 2 unlocked. The same array
		// instance is returned afterwards, so callers that write into it change the shared state.
		if (unlockedPositions == null)
		{
			unlockedPositions = new bool[8];
			unlockedPositions[0] = true;
			unlockedPositions[2] = true;
		}
		return unlockedPositions;
	}

	public static void SetUnlockedPositions(bool[] data)
	{
		unlockedPositions = data;
	}

	public static void AddPlayerMoney(int money)
	{
		// A zero amount or unlimited-money mode leaves balance, sounds, UI and stats untouched.
		if (money != 0 && !GameSettings.UnlimitedMoney)
		{
			// Delta and previous balance are recorded before the UI refresh so it can show the
			// change from old to new.
			addMoneyAmount = money;
			prevPlayerMoney = playerMoney;
			playerMoney += money;
			UIManager.Get().RefreshStatsUICoroutine("Money");
			if (money > 0)
			{
				// Strictly above 10000 plays the big sound, so exactly 10000 still plays the
				// normal one.
				if (money > 10000)
				{
					SoundManager.Get().PlaySFXOneShot("AddMoneyBig");
				}
				else
				{
					SoundManager.Get().PlaySFXOneShot("AddMoney");
				}
				// The thresholds are independent, so one deposit that lifts the balance to
				// 1,000,000 or more calls IncrementStat three times, with 1, 2 and 3.
				if (playerMoney >= 10000)
				{
					AchievementSystem.Get().IncrementStat(StatisticID.grind_money, 1);
				}
				if (playerMoney >= 100000)
				{
					AchievementSystem.Get().IncrementStat(StatisticID.grind_money, 2);
				}
				if (playerMoney >= 1000000)
				{
					AchievementSystem.Get().IncrementStat(StatisticID.grind_money, 3);
				}
			}
			else if (money < 0)
			{
				if (money < -10000)
				{
					SoundManager.Get().PlaySFXOneShot("SubMoneyBig");
				}
				else
				{
					SoundManager.Get().PlaySFXOneShot("SubMoney");
				}
			}
			// Checked for both gains and losses, so any change that lands the balance on exactly
			// zero counts.
			if (playerMoney == 0)
			{
				AchievementSystem.Get().IncrementStat(StatisticID.stat_nomoney, 1);
			}
		}
	}

	public static void SetPlayerMoney(int money)
	{
		// A zero argument is ignored, so this cannot set the balance to zero. It also plays no
		// sound and touches no stats, unlike AddPlayerMoney.
		if (money != 0)
		{
			playerMoney = money;
			UIManager.Get().RefreshStatsUICoroutine("Money");
		}
	}

	public static void SetProfileDifficultyLevel(int difficulty)
	{
		difficultyLevel = difficulty;
	}

	public static int GetProfileDifficultyLevel()
	{
		return difficultyLevel;
	}

	public static int GetPlayerMoney()
	{
		return playerMoney;
	}

	public static int GetLevelCap()
	{
		// Random.Range with equal integer bounds returns that bound, so the cap is always 55.
		return Mathf.Max(0, UnityEngine.Random.Range(55, 55));
	}

	public static void AddPlayerExp(int exp)
	{
		// Experience is only gained below the cap. At level 55 or higher the call is ignored
		// entirely, including the UI refresh.
		if (PlayerLevel < GetLevelCap())
		{
			if (Singleton<DifficultyManager>.Instance.GetDifficultyLevel() == DifficultyLevel.Expert)
			{
				// Expert difficulty doubles the gain before it is recorded, so addExpAmount shows
				// the doubled value.
				exp *= 2;
			}
			addExpAmount = exp;
			prevPlayerExp = playerExp;
			playerExp += exp;
			CheckPlayerLvl();
			UIManager.Get().RefreshStatsUICoroutine("Experience");
		}
	}

	public static int GetPlayerExp()
	{
		return playerExp;
	}

	public static int GetPlayerLevel()
	{
		return PlayerLevel;
	}

	/// <summary>
	/// Runs exactly 100 passes. Each pass compares experience with the threshold for the now
	/// current level, so one call can raise several levels. Example: at level 1 with 850 exp, the
	/// first pass beats 300 and sets level 2, and the second beats 500 and sets level 3. The third
	/// needs more than 900, so the level stays 3 and the remaining passes do nothing.
	/// </summary>
	public static void CheckPlayerLvl()
	{
		int num = 0;
		while (num < 100)
		{
			// Strictly greater: exactly reaching the threshold does not level up.
			if (playerExp > GetCapToNextLvl())
			{
				PlayerLevel++;
				DiffToNewLevel = 1;
				PrevPlayerLevel = PlayerLevel - 1;
				// A special map item is granted only when the new level is 6 or higher, tutorials
				// are finished, an inventory exists and unlimited barns mode is off.
				if (PrevPlayerLevel > 4 && Singleton<TutorialManager>.Instance.AllTutorialsComplete() && Inventory.Get() != null && !GameSettings.UnlimitedBarns)
				{
					Inventory.Get().Add("specialMap", 1f, Color.white, true, true);
				}
				UnityEngine.Debug.Log("Nowy lvl " + PlayerLevel);
				UIManager.Get().RefreshStatsUICoroutine("Level");
			}
			num++;
		}
	}

	public static int GetCapToNextLvl()
	{
		// The power is truncated to an integer before multiplying by 100, so thresholds are whole
		// hundreds. Level 1 gives 2^1.62221 ≈ 3.08 → 3 → 300; level 2 gives ≈ 5.94 → 500; level 3
		// gives ≈ 9.48 → 900.
		return (int)Mathf.Pow(PlayerLevel + 1, 1.62221f) * 100;
	}

	public static int GetCapToNextLvl(int lvl)
	{
		// Same formula as the parameterless overload, but for any given level instead of the
		// current one.
		return (int)Mathf.Pow(lvl + 1, 1.62221f) * 100;
	}

	public static void AddJob(int amount)
	{
		// When order generation is disabled, neither the counters nor the UI change.
		if (GameSettings.CanGenerateOrders)
		{
			AddJobsAmount = amount;
			PrevJobsAmount = Jobs;
			Jobs += amount;
			UIManager.Get().RefreshStatsUICoroutine("Orders");
		}
	}

	public static int GetMissionID()
	{
		// The bool cast uses Unity's object test, so a missing or destroyed TutorialManager skips
		// this gate.
		if ((bool)Singleton<TutorialManager>.Instance && !Singleton<TutorialManager>.Instance.AllTutorialsComplete())
		{
			return -1;
		}
		// After all missions are done, every call increments the facility stat again before
		// returning -1.
		if (MissionsFinished >= MissionsAmount)
		{
			AchievementSystem.Get().IncrementStat(StatisticID.grind_facility, 1);
			return -1;
		}
		// One mission becomes available per level. At level 3 with 2 finished, this returns 2; at
		// level 2 with 2 finished, it returns -1.
		if (MissionsFinished < GetPlayerLevel())
		{
			return MissionsFinished;
		}
		return -1;
	}

	public static void AddShed(int amount)
	{
		// In unlimited-barns mode, new barns are added only while none are currently available.
		if (ShedsAvailable > 0 && GameSettings.UnlimitedBarns)
		{
			return;
		}
		if (PlayerLevel < 2)
		{
			return;
		}
		// The full check runs before adding, so a large amount can push ShedsAvailable past the
		// limit.
		if (FullShed())
		{
			return;
		}
		ShedsAvailable += amount;
		for (int i = 0; i < amount; i++)
		{
			// -1 is passed instead of a slot index for newly added barns; LoadShedsVisibled passes
			// real indexes.
			UIManager.Get().AddShedToMap(-1);
		}
	}

	public static bool FullShed()
	{
		// True at 20 or more available barns, one below the 21 slots of ShedsVisible.
		return ShedsAvailable + 1 >= 21;
	}

	/// <summary>
	/// Adds the saved count on top of the current value, so Load zeroes ShedsAvailable first. It
	/// then puts a map marker on every slot flagged visible. Nothing happens below level 2.
	/// </summary>
	public static void LoadShedsVisibled(int amount)
	{
		if (PlayerLevel < 2)
		{
			return;
		}
		ShedsAvailable += amount;
		for (int i = 0; i < ShedsVisible.Length; i++)
		{
			if (ShedsVisible[i])
			{
				UIManager.Get().AddShedToMap(i);
			}
		}
	}

	/// <summary>
	/// Clears the slot and reduces the count. The index must be valid for ShedsVisible, otherwise
	/// the array access throws.
	/// </summary>
	public static void EnterShed(int index)
	{
		ShedsVisible[index] = false;
		ShedsAvailable--;
	}

	public static void FoundShed(int index)
	{
		ShedsVisible[index] = true;
	}

	public static int GetMaxParkingPlacesAmount()
	{
		// The upgrade value is truncated after adding 1, then multiplied by 12: value 0 gives 12
		// places, value 1 gives 24, and 1.5 also gives 24.
		return (int)(Singleton<UpgradeSystem>.Instance.GetUpgradeValue("parking_upgrade") + 1f) * 12;
	}

	public static void DebugAllVisibleShed()
	{
		for (int i = 0; i < ShedsVisible.Length; i++)
		{
			Debug.Log(i + ". " + ShedsVisible[i]);
		}
	}

	public static bool Save()
	{
		// When the difficulty manager disallows saving, nothing is written and false is returned.
		if (!Singleton<DifficultyManager>.Instance.CanSaveData())
		{
			return false;
		}
		NewGlobalDataWrapper newGlobalDataWrapper = new NewGlobalDataWrapper();
		newGlobalDataWrapper.playerMoney = playerMoney;
		newGlobalDataWrapper.MissionsFinished = MissionsFinished;
		newGlobalDataWrapper.CurrentMissionDone = CurrentMissionDone;
		newGlobalDataWrapper.playerExp = playerExp;
		newGlobalDataWrapper.PlayerLevel = PlayerLevel;
		newGlobalDataWrapper.ShedsAvailable = ShedsAvailable;
		// The array itself is assigned to the wrapper, not copied element by element here.
		newGlobalDataWrapper.ShedsVisible = ShedsVisible;
		newGlobalDataWrapper.difficultyLevel = difficultyLevel;
		return newGlobalDataWrapper.Save(ProfileManager.Get().GetSelectedProfile(), "GlobalData.dat");
	}

	public static void Load()
	{
		if (!Singleton<DifficultyManager>.Instance.CanLoadData())
		{
			return;
		}
		NewGlobalDataWrapper newGlobalDataWrapper = new NewGlobalDataWrapper();
		// Load returns a new wrapper object, which replaces the freshly created one.
		newGlobalDataWrapper = newGlobalDataWrapper.Load(ProfileManager.Get().GetSelectedProfile(), "GlobalData.dat");
		playerMoney = newGlobalDataWrapper.playerMoney;
		playerExp = newGlobalDataWrapper.playerExp;
		PlayerLevel = newGlobalDataWrapper.PlayerLevel;
		// Zeroed because LoadShedsVisibled adds the saved count rather than assigning it.
		ShedsAvailable = 0;
		MissionsFinished = newGlobalDataWrapper.MissionsFinished;
		CurrentMissionDone = newGlobalDataWrapper.CurrentMissionDone;
		ShedsVisible = newGlobalDataWrapper.ShedsVisible;
		difficultyLevel = newGlobalDataWrapper.difficultyLevel;
		// Must run after PlayerLevel and ShedsVisible are restored, because it checks the level
		// and reads the visible flags.
		LoadShedsVisibled(newGlobalDataWrapper.ShedsAvailable);
	}

	public static int GetMaxOrdersAmount()
	{
		// No orders are allowed while tutorials are unfinished. Otherwise the limit grows with
		// level: levels 1–2 give 2, 3 gives 4, 4 gives 5, 5 gives 6, and 6 or more give 7. A level
		// below 1 gives 0.
		if (Singleton<TutorialManager>.Instance != null && !Singleton<TutorialManager>.Instance.AllTutorialsComplete())
		{
			return 0;
		}
		if (PlayerLevel >= 1 && PlayerLevel < 3)
		{
			return 2;
		}
		if (PlayerLevel >= 3 && PlayerLevel < 4)
		{
			return 4;
		}
		if (PlayerLevel >= 4 && PlayerLevel < 5)
		{
			return 5;
		}
		if (PlayerLevel >= 5 && PlayerLevel < 6)
		{
			return 6;
		}
		if (PlayerLevel >= 6)
		{
			return 7;
		}
		return 0;
	}

	/// <summary>
	/// Returns the option strings shown for a settings category. Null or unknown names are logged
	/// and return null. Yes/No lists always put "GUI_Yes" at index 0, and GetSelectedSettingsFor
	/// and SaveSettings rely on that order.
	/// </summary>
	public static string[] GetSettingsFor(string categoryName)
	{
		if (categoryName != null)
		{
			if (settingsCategoryIndices == null)
			{
				// Several names share an index: AA, Bloom, SSR, Motion and SSAO all use case 7,
				// and GameVolume and MusicVolume both use case 11.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(55);
				dictionary.Add("Language", 0);
				dictionary.Add("ScreenResolution", 1);
				dictionary.Add("Fullscreen", 2);
				dictionary.Add("VSync", 3);
				dictionary.Add("AZERTY", 4);
				dictionary.Add("Zoom", 5);
				dictionary.Add("SCRIPT_SelectBackup", 6);
				dictionary.Add("AA", 7);
				dictionary.Add("Bloom", 7);
				dictionary.Add("SSR", 7);
				dictionary.Add("Motion", 7);
				dictionary.Add("SSAO", 7);
				dictionary.Add("Texture", 8);
				dictionary.Add("Shadow", 9);
				dictionary.Add("Sharpness", 10);
				dictionary.Add("GameVolume", 11);
				dictionary.Add("MusicVolume", 11);
				dictionary.Add("AmbientSound", 12);
				dictionary.Add("Quality", 13);
				dictionary.Add("DetailLevel", 14);
				dictionary.Add("LqCarShadows", 15);
				dictionary.Add("MouseAcceleration", 16);
				dictionary.Add("MouseInvert", 17);
				dictionary.Add("UnrealisticWheelsSizes", 18);
				dictionary.Add("TravelHaveCost", 19);
				dictionary.Add("MetricUnits", 20);
				dictionary.Add("MouseSensitivity", 21);
				dictionary.Add("SteeringCarSensitivity", 22);
				dictionary.Add("REBIND_Vertical_Positive", 23);
				dictionary.Add("REBIND_Vertical_Negative", 24);
				dictionary.Add("REBIND_Horizontal_Negative", 25);
				dictionary.Add("REBIND_Horizontal_Positive", 26);
				dictionary.Add("REBIND_ExitFromMechanic", 27);
				dictionary.Add("REBIND_Crouch", 28);
				dictionary.Add("REBIND_BackCameraMechanic", 29);
				dictionary.Add("REBIND_ForwardCameraMechanic", 30);
				dictionary.Add("REBIND_ShowTablet", 31);
				dictionary.Add("REBIND_Inventory", 32);
				dictionary.Add("REBIND_UIEnter", 33);
				dictionary.Add("REBIND_UISubmitModifier", 34);
				dictionary.Add("REBIND_HandbrakeCar", 35);
				dictionary.Add("STAT_stat_bolts", 36);
				dictionary.Add("STAT_stat_balancedwheels", 37);
				dictionary.Add("STAT_stat_carfix", 38);
				dictionary.Add("STAT_stat_ordercanceled", 39);
				dictionary.Add("STAT_stat_bodyfix", 40);
				dictionary.Add("STAT_stat_partfix", 41);
				dictionary.Add("STAT_stat_paintcar", 42);
				dictionary.Add("STAT_stat_testride", 43);
				dictionary.Add("STAT_stat_examine", 44);
				dictionary.Add("STAT_stat_interior", 45);
				dictionary.Add("STAT_stat_salon", 46);
				dictionary.Add("STAT_stat_dealer", 47);
				dictionary.Add("STAT_stat_songs", 48);
				dictionary.Add("STAT_stat_classic", 49);
				settingsCategoryIndices = dictionary;
			}
			int value;
			if (settingsCategoryIndices.TryGetValue(categoryName, out value))
			{
				switch (value)
				{
				case 0:
				{
					List<string> translations = Localization.Instance.GetTranslations();
					return translations.ToArray();
				}
				case 1:
				{
					// Builds unique "WxH" strings in the order Screen.resolutions gives them.
					// Entries that differ only in refresh rate collapse into one.
					Resolution[] resolutions = Screen.resolutions;
					List<string> list = new List<string>();
					for (int i = 0; i < resolutions.Length; i++)
					{
						if (list.IndexOf(resolutions[i].width + "x" + resolutions[i].height) == -1)
						{
							list.Add(resolutions[i].width + "x" + resolutions[i].height);
						}
					}
					return list.ToArray();
				}
				case 2:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 3:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 4:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 5:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 6:
				{
					// Looks for a lastSave.txt in a backup folder beside the persistent data path,
					// keyed by ProfileManager's createProfileFor. A missing file, empty text or
					// "-" all yield the single entry "-".
					string text = Application.persistentDataPath + "/../Car Mechanic Simulator 2018 Backup/profile" + ProfileManager.Get().createProfileFor + "backup/lastSave.txt";
					if (File.Exists(text))
					{
						string lastBackupLabel = Helper.ReadAllText(text);
						if (!string.IsNullOrEmpty(lastBackupLabel) && lastBackupLabel != "-")
						{
							return new string[1] { lastBackupLabel };
						}
						return new string[1] { "-" };
					}
					return new string[1] { "-" };
				}
				case 7:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 8:
					return new string[4] { "4096x4096", "2048x2048", "1024x1024", "512x512" };
				case 9:
					return new string[4] { "50", "30", "15", "0" };
				case 10:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 11:
				{
					// 21 entries from "0" to "100" in steps of 5, for example index 15 is "75".
					string[] array = new string[21];
					int num = 0;
					for (int j = 0; j <= 100; j += 5)
					{
						array[num] = j.ToString();
						num++;
					}
					return array;
				}
				case 12:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 13:
					// The index in this list equals temp_gfx_quality, so "M_Stopniowanie0" at
					// index 4 is the custom preset.
					return new string[5] { "M_Stopniowanie4", "M_Stopniowanie3", "M_Stopniowanie2", "M_Stopniowanie1", "M_Stopniowanie0" };
				case 14:
					return new string[4] { "M_Stopniowanie44", "M_Stopniowanie33", "M_Stopniowanie22", "M_Stopniowanie11" };
				case 15:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 16:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 17:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 18:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 19:
					return new string[2]
					{
						"GUI_Yes",
						"GUI_No"
					};
				case 20:
					return new string[2]
					{
						"GUI_Metric",
						"GUI_Imperial"
					};
				case 21:
				{
					// Entries from "10 %" to "250 %"; index i holds (i+1)*10 percent, matching the
					// arithmetic in GetSelectedSettingsFor.
					string[] mouseSensitivityOptions = new string[25];
					for (int l = 1; l < mouseSensitivityOptions.Length + 1; l++)
					{
						mouseSensitivityOptions[l - 1] = l * 10 + " %";
					}
					return mouseSensitivityOptions;
				}
				case 22:
				{
					// Same pattern with 20 entries, "10 %" to "200 %".
					string[] steeringSensitivityOptions = new string[20];
					for (int k = 1; k < steeringSensitivityOptions.Length + 1; k++)
					{
						steeringSensitivityOptions[k - 1] = k * 10 + " %";
					}
					return steeringSensitivityOptions;
				}
				case 23:
					// Vertical and Horizontal have two keyboard bindings each. For Vertical,
					// element 0 is the positive key and element 1 the negative. For Horizontal,
					// element 0 is the negative key and element 1 the positive.
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "Vertical")[0] };
				case 24:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "Vertical")[1] };
				case 25:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "Horizontal")[0] };
				case 26:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "Horizontal")[1] };
				case 27:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "ExitFromMechanic")[0] };
				case 28:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "Crouch")[0] };
				case 29:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "BackCameraMechanic")[0] };
				case 30:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "ForwardCameraMechanic")[0] };
				case 31:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "ShowTablet")[0] };
				case 32:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "Inventory")[0] };
				case 33:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "UIEnter")[0] };
				case 34:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "UISubmitModifier")[0] };
				case 35:
					return new string[1] { UIManager.Get().RebindGetAssignedButton(Rewired.ControllerType.Keyboard, "HandbrakeCar")[0] };
				case 36:
					// This case reads StatisticID.stat_wrench and turns it into text by
					// concatenation.
					return new string[1] { string.Empty + AchievementSystem.Get().GetStatValue(StatisticID.stat_wrench) };
				case 37:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_balancedwheels).ToString() };
				case 38:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_carfix).ToString() };
				case 39:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_ordercanceled).ToString() };
				case 40:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_bodyfix).ToString() };
				case 41:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_partfix).ToString() };
				case 42:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_paintcar).ToString() };
				case 43:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_testride).ToString() };
				case 44:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_examine).ToString() };
				case 45:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_interior).ToString() };
				case 46:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_salon).ToString() };
				case 47:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_dealer).ToString() };
				case 48:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_songs).ToString() };
				case 49:
					return new string[1] { AchievementSystem.Get().GetStatValue(StatisticID.stat_classic).ToString() };
				}
			}
		}
		Debug.Log("GetSettingsFor Nie zdefiniowano dla kategorii" + categoryName);
		return null;
	}

	public static Vector3 GetUnmountDirection(string ID, string section, Vector3 defaultValue)
	{
		if (UnmountIni == null)
		{
			TextAsset def = Resources.Load("Data/UnmountData") as TextAsset;
			UnmountIni = INI.INIFile.ReadTextAssets(def).ToINIUnity();
		}
		return UnmountIni.GetVector3(ID, section, defaultValue);
	}

	public static float GetUnmountLength(string ID, string section, float defaultValue)
	{
		if (UnmountIni == null)
		{
			TextAsset def = Resources.Load("Data/UnmountData") as TextAsset;
			UnmountIni = INI.INIFile.ReadTextAssets(def).ToINIUnity();
		}
		return UnmountIni.GetFloat(ID, section, defaultValue);
	}

	/// <summary>
	/// Returns the index of the current value in the matching GetSettingsFor list; a value that is
	/// not found falls back to 0. For Yes/No lists, true maps to 0 and false to 1. Graphics entries
	/// read the staged temp_gfx_* values, so the menu shows pending choices.
	/// </summary>
	public static int GetSelectedSettingsFor(string categoryName, bool getTempValue = false)
	{
		int num = 0;
		switch (categoryName)
		{
		case "Language":
			num = Array.IndexOf(GetSettingsFor("Language"), PlayerPrefs.GetString("Language"));
			return (num == -1) ? 0 : num;
		case "ScreenResolution":
			num = Array.IndexOf(GetSettingsFor("ScreenResolution"), string.Concat(GameSettings.gfx_screenResX + "x" + GameSettings.gfx_screenResY));
			return (num == -1) ? 0 : num;
		case "Fullscreen":
			return GameSettings.gfx_fullScreen ? 0 : 1;
		case "VSync":
			return GameSettings.gfx_vsync ? 0 : 1;
		case "Zoom":
			return GameSettings.input_zoom ? 0 : 1;
		case "AA":
			// Only the custom preset (4) shows the staged flag. Preset 3 always shows "GUI_No" and
			// presets 0–2 show "GUI_Yes".
			if (temp_gfx_quality == 4)
			{
				return temp_gfx_aa ? 0 : 1;
			}
			if (temp_gfx_quality == 3)
			{
				return 1;
			}
			return 0;
		case "Bloom":
			if (temp_gfx_quality == 4)
			{
				return temp_gfx_bloom ? 0 : 1;
			}
			if (temp_gfx_quality == 3)
			{
				return 1;
			}
			return 0;
		case "SSR":
			if (temp_gfx_quality == 4)
			{
				return temp_gfx_ssr ? 0 : 1;
			}
			// For SSR, Motion, SSAO and Sharpness, presets 2 and 3 show "GUI_No"; only presets 0
			// and 1 show "GUI_Yes".
			if (temp_gfx_quality == 3 || temp_gfx_quality == 2)
			{
				return 1;
			}
			return 0;
		case "Motion":
			if (temp_gfx_quality == 4)
			{
				return temp_gfx_motion ? 0 : 1;
			}
			if (temp_gfx_quality == 3 || temp_gfx_quality == 2)
			{
				return 1;
			}
			return 0;
		case "SSAO":
			if (temp_gfx_quality == 4)
			{
				return temp_gfx_ssao ? 0 : 1;
			}
			if (temp_gfx_quality == 3 || temp_gfx_quality == 2)
			{
				return 1;
			}
			return 0;
		case "Texture":
			// Presets 0–3 map straight to the same list index. Only the custom preset reads the
			// stored size index.
			if (temp_gfx_quality == 0)
			{
				return 0;
			}
			if (temp_gfx_quality == 1)
			{
				return 1;
			}
			if (temp_gfx_quality == 2)
			{
				return 2;
			}
			if (temp_gfx_quality == 3)
			{
				return 3;
			}
			return temp_gfx_textureSize;
		case "Shadow":
			if (temp_gfx_quality == 0)
			{
				return 0;
			}
			if (temp_gfx_quality == 1)
			{
				return 1;
			}
			if (temp_gfx_quality == 2)
			{
				return 2;
			}
			if (temp_gfx_quality == 3)
			{
				return 3;
			}
			// Unlike Texture, the custom preset here reads the applied GameSettings value rather
			// than the staged temp value.
			return GameSettings.gfx_shadowDistance;
		case "Sharpness":
			if (temp_gfx_quality == 4)
			{
				return temp_gfx_sharpness ? 0 : 1;
			}
			if (temp_gfx_quality == 3 || temp_gfx_quality == 2)
			{
				return 1;
			}
			return 0;
		case "GameVolume":
			// The volume fraction is scaled back to percent text and matched against "0"…"100".
			// For example, 0.75 becomes "75", which gives index 15.
			num = Array.IndexOf(GetSettingsFor("GameVolume"), (GameSettings.audio_volume * 100f).ToString());
			return (num == -1) ? 0 : num;
		case "MusicVolume":
			// MusicVolume looks up the GameVolume list, which is the same list because both names
			// map to case 11.
			num = Array.IndexOf(GetSettingsFor("GameVolume"), (GameSettings.audio_volumeMusic * 100f).ToString());
			return (num == -1) ? 0 : num;
		case "AmbientSound":
			return GameSettings.audio_ambient ? 0 : 1;
		case "Quality":
			return temp_gfx_quality;
		case "DetailLevel":
			if (temp_gfx_quality == 0)
			{
				return 0;
			}
			if (temp_gfx_quality == 1)
			{
				return 1;
			}
			if (temp_gfx_quality == 2)
			{
				return 2;
			}
			if (temp_gfx_quality == 3)
			{
				return 3;
			}
			return GameSettings.gfx_detailLevel;
		case "LqCarShadows":
			// Presets 0 and 1 show "GUI_No" and presets 2 and 3 show "GUI_Yes", the reverse of the
			// other toggles.
			if (temp_gfx_quality == 0)
			{
				return 1;
			}
			if (temp_gfx_quality == 1)
			{
				return 1;
			}
			if (temp_gfx_quality == 2)
			{
				return 0;
			}
			if (temp_gfx_quality == 3)
			{
				return 0;
			}
			return GameSettings.gfx_lqCarShadows ? 0 : 1;
		case "MouseAcceleration":
			return GameSettings.input_mouseAcc ? 0 : 1;
		case "MouseInvert":
			return GameSettings.input_invert ? 0 : 1;
		case "UnrealisticWheelsSizes":
			return GameSettings.UnrealisticWheelsSizes ? 0 : 1;
		case "MetricUnits":
			return GameSettings.MetricUnits ? 0 : 1;
		case "TravelHaveCost":
			return GameSettings.TravelHaveCost ? 0 : 1;
		case "MouseSensitivity":
			// Inverts the "(i+1)*10 %" list: a sensitivity of 1.0 gives 10 − 1 = 9, the index of
			// "100 %".
			return (int)(GameSettings.input_mouseSens * 10f - 1f);
		case "SteeringCarSensitivity":
			return (int)(GameSettings.steeringCarSensitivity * 10f - 1f);
		default:
			return 0;
		}
	}

	/// <summary>
	/// Applies a chosen option string and stores it in PlayerPrefs, usually through PlayerPrefsX
	/// for booleans. Any value other than the expected "GUI_Yes" or "GUI_Metric" counts as off.
	/// Unknown categories, and ones without a case here such as AZERTY or the individual graphics
	/// flags, do nothing.
	/// </summary>
	public static void SaveSettings(string categoryName, string val)
	{
		switch (categoryName)
		{
		case "Language":
		{
			// The order matters: the language changes first, then inventory data is rebuilt, then
			// visible texts are re-localized in the new language.
			Localization.Instance.ChangeLanguage(val);
			GameInventory.Get().DoInit();
			Localization.Instance.Localize();
			break;
		}
		case "ScreenResolution":
		{
			Resolution[] resolutions = Screen.resolutions;
			List<string> list = new List<string>();
			for (int j = 0; j < resolutions.Length; j++)
			{
				// Applies the first resolution whose "WxH" text equals val. If none matches, the
				// current width and height are still written back to PlayerPrefs below.
				if (list.IndexOf(resolutions[j].width + "x" + resolutions[j].height) == -1 && resolutions[j].width + "x" + resolutions[j].height == val)
				{
					GameSettings.gfx_screenResX = resolutions[j].width;
					GameSettings.gfx_screenResY = resolutions[j].height;
					Debug.Log("Set resolution :" + GameSettings.gfx_screenResX + "x" + GameSettings.gfx_screenResY);
					Screen.SetResolution(GameSettings.gfx_screenResX, GameSettings.gfx_screenResY, GameSettings.gfx_fullScreen);
					break;
				}
			}
			PlayerPrefs.SetInt("_screenX", GameSettings.gfx_screenResX);
			PlayerPrefs.SetInt("_screenY", GameSettings.gfx_screenResY);
			break;
		}
		case "Fullscreen":
			if (val == "GUI_Yes")
			{
				GameSettings.gfx_fullScreen = true;
			}
			else
			{
				GameSettings.gfx_fullScreen = false;
			}
			Screen.SetResolution(GameSettings.gfx_screenResX, GameSettings.gfx_screenResY, GameSettings.gfx_fullScreen);
			PlayerPrefsX.SetBool("_fullScreen", GameSettings.gfx_fullScreen);
			break;
		case "VSync":
			if (val == "GUI_Yes")
			{
				GameSettings.gfx_vsync = true;
			}
			else
			{
				GameSettings.gfx_vsync = false;
			}
			QualitySettings.vSyncCount = (GameSettings.gfx_vsync ? 1 : 0);
			PlayerPrefsX.SetBool("_vsync", GameSettings.gfx_vsync);
			break;
		case "Zoom":
			if (val == "GUI_Yes")
			{
				GameSettings.input_zoom = true;
			}
			else
			{
				GameSettings.input_zoom = false;
			}
			PlayerPrefsX.SetBool("_zoom", GameSettings.input_zoom);
			Singleton<InputManager>.Instance.ChangeInput(true, true, true);
			break;
		case "GameVolume":
		{
			// The percent string is turned into a 0–1 fraction. For example, "75" gives 0.75, and
			// the volume setter, if present in the scene, is updated.
			GameSettings.audio_volume = Convert.ToSingle(val) / 100f;
			GlobalVolumeSetter globalVolumeSetter = UnityEngine.Object.FindObjectOfType<GlobalVolumeSetter>();
			if ((bool)globalVolumeSetter)
			{
				globalVolumeSetter.UpdateVolume();
			}
			PlayerPrefs.SetFloat("_gameVolume", GameSettings.audio_volume);
			break;
		}
		case "MusicVolume":
		{
			GameSettings.audio_volumeMusic = Convert.ToSingle(val) / 100f;
			PlayerPrefs.SetFloat("_musicVolume", GameSettings.audio_volumeMusic);
			MusicSetter[] array = UnityEngine.Object.FindObjectsOfType<MusicSetter>();
			foreach (MusicSetter musicSetter in array)
			{
				musicSetter.SetMusicVolume();
			}
			break;
		}
		case "AmbientSound":
			if (val == "GUI_Yes")
			{
				GameSettings.audio_ambient = true;
			}
			else
			{
				GameSettings.audio_ambient = false;
			}
			PlayerPrefsX.SetBool("_ambientVolume", GameSettings.audio_ambient);
			break;
		case "Quality":
			// Only the custom entry copies every staged flag into GameSettings. For other entries,
			// the preset applied is whatever temp_gfx_quality already holds, so the caller must
			// set it first.
			if (val == "M_Stopniowanie0")
			{
				GameSettings.gfx_quality = 4;
				temp_gfx_quality = 4;
				GameSettings.gfx_aa = temp_gfx_aa;
				GameSettings.gfx_bloom = temp_gfx_bloom;
				GameSettings.gfx_ssr = temp_gfx_ssr;
				GameSettings.gfx_motion = temp_gfx_motion;
				GameSettings.gfx_ssao = temp_gfx_ssao;
				GameSettings.gfx_textureSize = temp_gfx_textureSize;
				GameSettings.gfx_shadowDistance = temp_gfx_shadowDistance;
				GameSettings.gfx_detailLevel = temp_gfx_detailLevel;
				GameSettings.gfx_sharpness = temp_gfx_sharpness;
				GameSettings.gfx_lqCarShadows = temp_gfx_lqCarShadows;
			}
			GameSettings.gfx_quality = temp_gfx_quality;
			// Applies and persists the graphics settings, then reapplies them to the main camera.
			// Camera.main must exist and carry a CameraSetter.
			bool saved = GameSettings.LoadAndSaveGfxSettings(true);
			Debug.Log(saved);
			Camera.main.GetComponent<CameraSetter>().SetCameraSettings();
			break;
		case "MouseAcceleration":
			if (val == "GUI_Yes")
			{
				GameSettings.input_mouseAcc = true;
			}
			else
			{
				GameSettings.input_mouseAcc = false;
			}
			PlayerPrefsX.SetBool("_inputMouseAcc", GameSettings.input_mouseAcc);
			break;
		case "MouseInvert":
			if (val == "GUI_Yes")
			{
				GameSettings.input_invert = true;
			}
			else
			{
				GameSettings.input_invert = false;
			}
			PlayerPrefsX.SetBool("_inputInvert", GameSettings.input_invert);
			break;
		case "UnrealisticWheelsSizes":
			if (val == "GUI_Yes")
			{
				GameSettings.UnrealisticWheelsSizes = true;
			}
			else
			{
				GameSettings.UnrealisticWheelsSizes = false;
			}
			PlayerPrefsX.SetBool("_UnrealisticWheelsSizes", GameSettings.UnrealisticWheelsSizes);
			break;
		case "TravelHaveCost":
			if (val == "GUI_Yes")
			{
				GameSettings.TravelHaveCost = true;
			}
			else
			{
				GameSettings.TravelHaveCost = false;
			}
			PlayerPrefsX.SetBool("_TravelHaveCost", GameSettings.TravelHaveCost);
			break;
		case "MetricUnits":
			if (val == "GUI_Metric")
			{
				GameSettings.MetricUnits = true;
			}
			else
			{
				GameSettings.MetricUnits = false;
			}
			PlayerPrefsX.SetBool("_metricUnits", GameSettings.MetricUnits);
			break;
		case "MouseSensitivity":
			// Strips the " %" suffix and divides by 100, so "150 %" becomes 1.5. Cursor3D then
			// reloads its settings.
			val = val.Replace(" %", string.Empty);
			GameSettings.input_mouseSens = Convert.ToInt32(val) / 100f;
			Debug.Log("Save mause sens " + GameSettings.input_mouseSens.ToString("F2"));
			PlayerPrefs.SetFloat("_inputMouseSens", GameSettings.input_mouseSens);
			Cursor3D.Get().LoadData();
			break;
		case "SteeringCarSensitivity":
			val = val.Replace(" %", string.Empty);
			GameSettings.steeringCarSensitivity = Convert.ToInt32(val) / 100f;
			Debug.Log("Save steering car sensitivity " + GameSettings.steeringCarSensitivity.ToString("F2"));
			PlayerPrefs.SetFloat("_steeringCarSensitivity", GameSettings.steeringCarSensitivity);
			Cursor3D.Get().LoadData();
			break;
		}
	}
}

using System.Collections.Generic;

/// <summary>
/// Named switches of a difficulty. Switches never enabled read as off. UpdateSettings applies those
/// that act on game state; the rest ("DisableUI", "DisableTutorial") are read through
/// IsSettingActive where they matter.
/// </summary>
public class DifficultySettings
{
	private Dictionary<string, bool> settings = new Dictionary<string, bool>();

	public void EnableSetting(string settingName, bool enable)
	{
		settings[settingName] = enable;
	}

	public bool IsSettingActive(string settingName)
	{
		bool active;
		return settings.TryGetValue(settingName, out active) && active;
	}

	public void UpdateSettings()
	{
		GameSettings.CanHighlight = !IsSettingActive("DisableHighlight");
		GameSettings.CanShowPopups = !IsSettingActive("DisablePopups");
		GameSettings.UnlimitedMoney = IsSettingActive("UnlimitedMoney");
		GameSettings.UnlimitedBarns = IsSettingActive("UnlimitedBarns");
		// A mission still pending keeps new missions from being generated.
		if (IsSettingActive("DisableMissions"))
		{
			GlobalData.CurrentMissionDone = false;
		}
		// Just enough experience to reach the level cap.
		if (IsSettingActive("MaxXP") && GlobalData.GetPlayerLevel() < GlobalData.GetLevelCap())
		{
			GlobalData.AddPlayerExp(GlobalData.GetCapToNextLvl(GlobalData.GetLevelCap() - 1) + 1 - GlobalData.GetPlayerExp());
		}
	}
}

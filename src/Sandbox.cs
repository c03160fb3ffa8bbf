/// <summary>
/// Sandbox mode: enables DisableMissions, DisableTutorial, MaxXP, UnlimitedBarns and
/// UnlimitedMoney. The load, save and garage-refresh flags keep their defaults, so loading and
/// saving stay on and no refresh is requested.
/// </summary>
internal class Sandbox : Difficulty
{
	public Sandbox()
	{
	}

	public override void Prepare()
	{
		DifficultySettings difficultySettings = new DifficultySettings();
		difficultySettings.EnableSetting("DisableMissions", true);
		difficultySettings.EnableSetting("DisableTutorial", true);
		difficultySettings.EnableSetting("MaxXP", true);
		difficultySettings.EnableSetting("UnlimitedBarns", true);
		difficultySettings.EnableSetting("UnlimitedMoney", true);
		base.SetSettings(difficultySettings);
		this.useCustomLoad = false;
	}

	public override void Activate()
	{
		base.GetSettings().UpdateSettings();
	}
}

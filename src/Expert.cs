/// <summary>
/// Expert mode: Prepare enables DisableHighlight, DisablePopups, DisableUI and DisableTutorial,
/// keeps loading and saving on, turns custom load off and asks for a garage refresh; Activate
/// applies these settings.
/// </summary>
internal class Expert : Difficulty
{
	public Expert()
	{
	}

	public override void Prepare()
	{
		DifficultySettings difficultySettings = new DifficultySettings();
		difficultySettings.EnableSetting("DisableHighlight", true);
		difficultySettings.EnableSetting("DisablePopups", true);
		difficultySettings.EnableSetting("DisableUI", true);
		difficultySettings.EnableSetting("DisableTutorial", true);
		base.SetSettings(difficultySettings);
		this.canLoadData = true;
		this.canSaveData = true;
		this.useCustomLoad = false;
		this.needsGarageRefresh = true;
	}

	public override void Activate()
	{
		base.GetSettings().UpdateSettings();
	}
}

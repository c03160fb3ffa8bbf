/// <summary>
/// Normal mode: no settings are enabled, loading is on, custom load is off and a garage refresh is
/// needed; canSaveData keeps its default of true.
/// </summary>
internal class Normal : Difficulty
{
	public Normal()
	{
	}

	public override void Prepare()
	{
		DifficultySettings settings = new DifficultySettings();
		base.SetSettings(settings);
		this.canLoadData = true;
		this.useCustomLoad = false;
		this.needsGarageRefresh = true;
	}

	public override void Activate()
	{
		base.GetSettings().UpdateSettings();
	}
}

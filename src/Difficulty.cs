/// <summary>
/// Base for a difficulty mode: subclasses build their settings in Prepare and apply them in
/// Activate, and the four public flags tell the manager whether loading, saving, custom loading and
/// a garage refresh apply.
/// </summary>
internal class Difficulty
{
	public Difficulty()
	{
	}

	public virtual void Prepare()
	{
	}

	public virtual void Activate()
	{
	}

	public virtual DifficultySettings GetSettings()
	{
		return this.settings;
	}

	public virtual void SetSettings(DifficultySettings newSettings)
	{
		this.settings = newSettings;
	}

	public virtual void CustomLoad()
	{
	}

	private DifficultySettings settings = new DifficultySettings();

	public bool useCustomLoad;

	public bool canLoadData = true;

	public bool canSaveData = true;

	public bool needsGarageRefresh;
}

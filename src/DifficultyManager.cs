/*
 * Singleton that owns the active difficulty. SetDifficultyLevel builds a Normal, Expert or Sandbox
 * object for the level, runs its Prepare, and stores the level in both GlobalData and the current
 * profile. The query methods then read their answers from that object. Awake restores the level
 * saved in the profile, so the queries work from the start, but the settings take effect only
 * after a separate call to ActivateDifficultyLevel.
 */
using UnityEngine;

public class DifficultyManager : Singleton<DifficultyManager>
{
	public DifficultyManager()
	{
	}

	private void Awake()
	{
		// The stored int is cast straight to the enum, and any out-of-range value ends up as
		// Normal through the default branch below.
		this.SetDifficultyLevel((DifficultyLevel)GlobalData.GetProfileDifficultyLevel());
	}

	public void SetDifficultyLevel(DifficultyLevel difficultyLevel)
	{
		switch (difficultyLevel)
		{
		case DifficultyLevel.Normal:
			this.difficulty = new Normal();
			this.currentDifficulty = difficultyLevel;
			break;
		case DifficultyLevel.Expert:
			this.difficulty = new Expert();
			this.currentDifficulty = difficultyLevel;
			break;
		case DifficultyLevel.Sandbox:
			this.difficulty = new Sandbox();
			this.currentDifficulty = difficultyLevel;
			break;
		default:
			Debug.Log("[Difficulty] SetDifficultyLevel --> Unsupported difficulty level: " + difficultyLevel);
			this.difficulty = new Normal();
			this.currentDifficulty = DifficultyLevel.Normal;
			break;
		}
		if (this.difficulty != null)
		{
			this.difficulty.Prepare();
		}
		// Writes back the level actually chosen, so an unsupported input is saved as Normal.
		GlobalData.SetProfileDifficultyLevel((int)this.currentDifficulty);
		ProfileManager.Get().SetDifficultyForCurrentProfile(this.currentDifficulty);
	}

	public DifficultyLevel GetDifficultyLevel()
	{
		return this.currentDifficulty;
	}

	public bool IsSettingActive(string settingName)
	{
		return this.difficulty != null && this.difficulty.GetSettings().IsSettingActive(settingName);
	}

	/// <summary>
	/// No null check here: difficulty must already have been created by Awake or by
	/// SetDifficultyLevel.
	/// </summary>
	public void ActivateDifficultyLevel()
	{
		this.difficulty.Activate();
	}

	public bool CanLoadData()
	{
		return this.difficulty.canLoadData;
	}

	public bool CanSaveData()
	{
		return this.difficulty.canSaveData;
	}

	public bool UseCustomLoad()
	{
		return this.difficulty.useCustomLoad;
	}

	public bool NeedsGarageRefresh()
	{
		return this.difficulty.needsGarageRefresh;
	}

	public string CurrentDifficultyLevelToString()
	{
		return Singleton<DifficultyHelper>.Instance.DifficultyLevelToString(this.currentDifficulty);
	}

	public void CustomLoad()
	{
		if (!this.UseCustomLoad())
		{
			return;
		}
		this.difficulty.CustomLoad();
	}

	private DifficultyLevel currentDifficulty;

	private Difficulty difficulty;
}

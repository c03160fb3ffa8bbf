/// <summary>
/// Increment achievement stats class
/// </summary>
public class IncrementAchievement 
{
	public int AchievementCode;
	
	public int StatCode;
	/// <summary>
	/// Threshold the current amount is measured against; it can only be set through the
	/// constructor.
	/// </summary>
	private int amountToActivate;

	public int CurrentAmount;

	public bool IsDone;

	public IncrementAchievement(AchievementID _AchievementCode, StatisticID _StatCode, int _amountToActivate, int _currentAmount, bool _IsDone)
	{
		AchievementCode     = (int)_AchievementCode;

		StatCode  			= (int)_StatCode;
		amountToActivate    = _amountToActivate;

		CurrentAmount       = _currentAmount;

		IsDone              = _IsDone;
	}

	public bool CheckIsDone()
	{
		return CurrentAmount >= amountToActivate;
	}

	/// <summary>
	/// Overwrites CurrentAmount with the given total rather than adding to it, then reports whether
	/// the threshold is reached.
	/// </summary>
	public bool GetDataFromInt(int i)
	{
		CurrentAmount = i;
		return CheckIsDone();
	}

	public float GetAchievementProgressPercentage()
	{
		// Not clamped: 375 of 1500 gives 25, and 3000 of 1500 gives 200.
		return (((float)CurrentAmount / (float)amountToActivate)*100f);
	}
}

using Steamworks;

/// <summary>
/// Connection to Steam, made on first use. Stats are named by their StatisticID and achievements by
/// their AchievementID, both given as ints. Without a connection isInitialized stays false.
/// </summary>
public class SteamConnect
{
	public static readonly SteamConnect Instance = new SteamConnect();

	private bool initialized;

	private SteamConnect()
	{
		initialized = SteamAPI.Init();
	}

	public bool isInitialized()
	{
		return initialized;
	}

	/// <summary>
	/// An unreadable stat counts as 0.
	/// </summary>
	public int GetStat(int statCode)
	{
		int value;
		SteamUserStats.GetStat(((StatisticID)statCode).ToString(), out value);
		return value;
	}

	public void SetStat(int statCode, int value)
	{
		SteamUserStats.SetStat(((StatisticID)statCode).ToString(), value);
		SteamUserStats.StoreStats();
	}

	public void SetActiveAchievement(int achievementID)
	{
		SteamUserStats.SetAchievement(((AchievementID)achievementID).ToString());
		SteamUserStats.StoreStats();
	}
}

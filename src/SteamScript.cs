using Steamworks;

/// <summary>
/// Steam calls used around the game.
/// </summary>
public static class SteamScript
{
	/// <summary>
	/// The DLC index (from 0) is asked as the DLC's app id. -1 (item data DLC 0) is base content,
	/// which needs no DLC.
	/// </summary>
	public static bool GetDLC(int dlc)
	{
		return dlc < 0 || SteamApps.BIsDlcInstalled(new AppId_t((uint)dlc));
	}

	public static void MakePhoto()
	{
		SteamScreenshots.TriggerScreenshot();
	}
}

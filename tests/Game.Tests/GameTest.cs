using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine stand-in and its own save folder, inside a folder of its own
// (the game writes profile backups beside the save folder).
public abstract class GameTest : IDisposable
{
	readonly string root = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
	protected readonly string SaveDir;

	protected GameTest()
	{
		SaveDir = Path.Combine(root, "save");
		Directory.CreateDirectory(SaveDir);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", SaveDir);
		Host.Player.Reset();
		Rewired.ReInput.players = new Rewired.ReInput.PlayerHelper();
		// The barn, dealer and parking scenes lock mounting; only the garage's loader unlocks it again.
		GameManager.CanMount = GameManager.CanUnmount = true;
	}

	public void Dispose()
	{
		Host.Player.Reset();
		Directory.Delete(root, true);
	}
}

using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine stand-in and its own save folder.
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(SaveDir);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", SaveDir);
		Host.Player.Reset();
	}

	public void Dispose()
	{
		Host.Player.Reset();
		Directory.Delete(SaveDir, true);
	}
}

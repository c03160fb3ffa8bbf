/*
 * Tests that showing a tutorial opens the window, marks the tutorial complete and saves it to the
 * profile, that OK closes it for good, and that video shows only when a matching movie exists
 * under StreamingAssets. Window() builds the scene by hand and clears all tutorial progress before
 * each test. Dispose resets the static video flag and the data path variable so one test's
 * settings don't carry into the next.
 */
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class TutorialTests : GameTest, System.IDisposable
{
	/// <summary>
	/// Restores the static gfx_noVideo flag and clears GAME_DATA_PATH before the base cleanup,
	/// because both outlive a single test.
	/// </summary>
	void System.IDisposable.Dispose()
	{
		GameSettings.gfx_noVideo = false;
		System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		base.Dispose();
	}

	// The game UI's tutorial window (as the inspector builds it) beside a UIManager.
	static TutorialWindow Window()
	{
		Rig.Basics();
		new GameObject("GameMode").AddComponent<GameMode>();
		new GameObject("GameManager").AddComponent<GameManager>();
		// GameScript is added disabled, so Unity never calls its Update during these tests.
		new GameObject("GameScript").AddComponent<GameScript>().enabled = false;
		new GameObject("ProfileManager").AddComponent<ProfileManager>();
		var ui = new GameObject("UIManager");
		Rig.Child(ui, "Blocker");
		var win = Rig.Child(ui, "TutorialWindow", typeof(CanvasGroup));
		Rig.Child(win, "OKButton", typeof(ButtonAction)).GetComponent<ButtonAction>().interactable = true;
		Rig.Child(win, "Video Player", typeof(VideoPlayer));
		Rig.Child(win, "VideoBackground");
		Rig.Child(win, "VideoImage");
		Rig.Child(win, "TutorialTitle", typeof(Text));
		Rig.Child(win, "TutorialText", typeof(Text));
		// The children are created before TutorialWindow is added, since AddComponent runs the
		// component's Awake at once.
		var window = win.AddComponent<TutorialWindow>();
		ui.AddComponent<UIManager>();
		// Clears every completed flag, so each test starts with all tutorials unseen.
		Singleton<TutorialManager>.Instance.DisableAllTutorials();
		return window;
	}

	[Fact]
	public void ShownTutorialIsMarkedAndSavedToTutorialDatAndItsMissingMovieTurnsVideoOff()
	{
		GameSettings.gfx_noVideo = false;
		TutorialWindow window = Window();
		TutorialManager tutorials = Singleton<TutorialManager>.Instance;

		// No movie file exists here, so showing tutorial 0 is expected to turn video off globally,
		// hide the video image and leave the plain background visible.
		tutorials.ShowTutorial(0);
		Assert.True(UIManager.Get().IsActive("TutorialWindow"));
		Assert.Equal("Welcome to the garage", window.transform.Find("TutorialTitle").GetComponent<Text>().text);
		Assert.True(GameSettings.gfx_noVideo);
		Assert.False(window.transform.Find("VideoImage").gameObject.activeSelf);
		Assert.True(window.transform.Find("VideoBackground").gameObject.activeSelf);

		Assert.True(tutorials.Save());
		Assert.True(File.Exists(Path.Combine(SaveDir, "profile0", "tutorial.dat")));
		// Progress is wiped from memory before Load, so a tutorial 0 that reads as complete
		// afterwards can only have come from profile0's tutorial.dat.
		tutorials.DisableAllTutorials();
		tutorials.Load();
		Assert.True(tutorials.TutorialIsComplete(0));
		Assert.False(tutorials.TutorialIsComplete(1));
	}

	[Fact]
	public void OkClosesTheWindowAndASeenTutorialDoesNotOpenAgain()
	{
		TutorialWindow window = Window();
		Singleton<TutorialManager>.Instance.ShowTutorial(3);
		Player.RunFrames(60);

		window.transform.Find("OKButton").GetComponent<ButtonAction>().SimulateClick();
		Assert.False(window.IsActive());

		// Tutorial 3 is now complete, so asking for it again must leave the window closed.
		Singleton<TutorialManager>.Instance.ShowTutorial(3);
		Assert.False(window.IsActive());
	}

	[Fact]
	public void TutorialMoviePlaysFromStreamingAssets()
	{
		GameSettings.gfx_noVideo = false;
		string assets = Path.Combine(SaveDir, "Assets");
		Rig.TempAssets(assets);
		Directory.CreateDirectory(Path.Combine(assets, "StreamingAssets", "Movies"));
		// Only the file's presence matters. Tutorial 0 is expected to pick Movies/tutorial_1.mp4,
		// start playing it and keep video on.
		File.WriteAllText(Path.Combine(assets, "StreamingAssets", "Movies", "tutorial_1.mp4"), "movie");
		TutorialWindow window = Window();

		Singleton<TutorialManager>.Instance.ShowTutorial(0);

		VideoPlayer player = window.transform.Find("Video Player").GetComponent<VideoPlayer>();
		Assert.True(player.isPlaying);
		Assert.EndsWith("Movies/tutorial_1.mp4", player.url);
		Assert.False(GameSettings.gfx_noVideo);
		Assert.True(window.transform.Find("VideoImage").gameObject.activeSelf);
	}
}

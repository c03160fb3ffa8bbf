/*
 * Drives the game's boot chain through the host player. A plain boot reaches the menu, each launch
 * option is checked in a child process, and the intro scene is opened bare so its movie, skip and
 * error paths can be set up by hand. Scene adds components with inspector fields set before Awake,
 * parents children and fails on any logged exception. Dispose clears the environment variables and
 * the no-video flag the tests change, then lets the base class reset the player and delete the
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

// Scene building for the tests: components get their inspector fields before Awake, as the engine does.
static class Scene
{
	/// <summary>
	/// fields holds name and value pairs in turn, so it is read two entries at a time and must have
	/// an even length.
	/// </summary>
	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		bool active = go.activeSelf;
		// On an inactive object AddComponent does not run Awake, so the fields are in place when
		// the earlier active state is restored; an object that was inactive stays so.
		go.SetActive(false);
		T c = go.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2) Rig.Set(c, (string)fields[i], fields[i + 1]);
		go.SetActive(active);
		return c;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		// false keeps the new object's zero local position, so the child sits at its parent's
		// origin.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static void NoExceptions()
	{
		// Find gives null when no line carries the tag, which passes the assert; otherwise the
		// first such line becomes the failure message.
		string e = Debug.lines.Find(l => l.StartsWith("[Exception]"));
		Assert.True(e == null, e);
	}
}

public class BootTests : GameTest, IDisposable
{
	[Fact]
	public void BootChainReachesTheMenuAndStoresTheLanguage()
	{
		Player.Boot();
		// Run returns the name of the scene the run ended in.
		Assert.Equal("Menu", Player.Run(Player.FrameCap));
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Assert.Contains("[Player] scene Splash loaded", Debug.lines);
		Assert.DoesNotContain("[Player] scene SplashPL loaded", Debug.lines);
	}

	// The launch options are read from the real command line, so the program runs as its own process.
	string Launch(string option)
	{
		// Output is redirected so the child's log can be searched, and the save folder goes
		// through the environment so the child uses the same prefs the test reads afterwards.
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		psi.ArgumentList.Add(typeof(Player).Assembly.Location);
		psi.ArgumentList.Add(option);
		psi.Environment["GAME_PERSISTENT_DATA_PATH"] = SaveDir;
		using Process p = Process.Start(psi);
		// Reading to the end before waiting keeps the child from stalling on a full output pipe.
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return output;
	}

	[Fact]
	public void ResetSettingsWipesThePrefsAndPicksTheLanguageAgain()
	{
		PlayerPrefs.SetInt("_quality", 4);
		PlayerPrefs.SetString("Language", "Klingon");
		string log = Launch("resetSettings");
		Assert.Contains("First Run : No Language Selected", log);
		Assert.Contains("[Player] run ended in scene Menu", log);
		// Player.Reset comes before the reads so they see what the child process left in the save
		// folder, not the values set above.
		Player.Reset();
		Assert.Equal(1, PlayerPrefs.GetInt("_quality", 1));
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
	}

	[Fact]
	public void EditorAndUploadOptionsOpenTheirToolScenesAndSafeModeBootsToTheMenu()
	{
		Assert.Contains("[Player] run ended in scene Car_Editor", Launch("editor"));
		Assert.Contains("[Player] run ended in scene WorkshopUploader", Launch("upload"));
		string log = Launch("safeMode");
		Assert.Contains("Run game in safe mode", log);
		Assert.Contains("[Player] run ended in scene Menu", log);
	}

	// Opens a boot-chain scene without the host's own objects, so a test can build them with its inspector values.
	static void OpenBare(string scene)
	{
		// table maps each scene to the host objects it creates; its entry is emptied for this one
		// load, and finally puts the list back even if the load throws.
		var table = (System.Collections.Generic.Dictionary<string, string[]>)typeof(Player).GetField("table", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		string[] objects = table[scene];
		table[scene] = new string[0];
		try { SceneManager.LoadScene(scene); Player.RunFrames(1); }
		finally { table[scene] = objects; }
	}

	IntroPlayer IntroWithMovie()
	{
		// The movie is looked up under the data path's StreamingAssets/Movies, so the data path
		// points at the test folder and a small file is written there.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", SaveDir);
		Directory.CreateDirectory(Path.Combine(SaveDir, "StreamingAssets", "Movies"));
		File.WriteAllText(Path.Combine(SaveDir, "StreamingAssets", "Movies", "intro.mp4"), "movie");
		OpenBare("Intro");
		var go = new GameObject("IntroPlayer");
		// The video player is passed in as a field, so IntroPlayer already holds it when its Awake
		// runs.
		return Scene.Add<IntroPlayer>(go, "fileName", "intro.mp4", "videoPlayer", go.AddComponent<VideoPlayer>());
	}

	void IDisposable.Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", null);
		GameSettings.gfx_noVideo = false;
		base.Dispose();
	}

	[Fact]
	public void IntroMoviePlaysToItsEndThenTheSplashLoads()
	{
		IntroPlayer intro = IntroWithMovie();
		Assert.True(intro.videoPlayer.isPlaying);
		Assert.True(Player.RunUntilSceneLoaded("Splash", 5));
		Assert.False(GameSettings.gfx_noVideo);
		Scene.NoExceptions();
	}

	[Fact]
	public void EscapeSkipsTheIntro()
	{
		IntroPlayer intro = IntroWithMovie();
		// Stopping the video keeps it from ending on its own, so five frames later the intro is
		// still active and only Escape moves on.
		intro.videoPlayer.Stop();
		Player.RunFrames(5);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		Input.SetKey(KeyCode.Escape, true);
		Player.RunFrames(1);
		Assert.Equal("Splash", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void APlaybackErrorTurnsVideoOffAndGoesOn()
	{
		IntroPlayer intro = IntroWithMovie();
		intro.videoPlayer.Stop();
		// The error handler is called directly, as a playback error would call it.
		intro.errorReceived();
		Assert.True(GameSettings.gfx_noVideo);
		Player.RunFrames(1);
		Assert.Equal("Splash", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PolishSystemShowsThePolishSplashBeforeTheMenu()
	{
		// The host reads the system language from this variable; Dispose clears it again.
		Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", "Polish");
		Player.Boot();
		Assert.Equal("Menu", Player.Run(Player.FrameCap));
		Assert.Contains("game Lang: Polish", Debug.lines);
		Assert.Contains("[Player] scene SplashPL loaded", Debug.lines);
	}
}

/*
 * Builds a bare main-menu scene by hand and drives the settings drawer, the stats and DLC lists
 * and the benchmark row with clicks and frame steps. Each test checks what the rows show and what
 * ends up in PlayerPrefs, GameSettings and scene components. Rig supplies the shared pieces:
 * reflection access to inspector fields, the localization and sound basics, the drawer rig, and
 * prefabs registered in Resources.assets. A test builds the rig, opens a screen through a
 * MainMenuManager method, then runs frames so the rows exist before Row and Option read them.
 * Dispose puts the static settings back so later tests start clean.
 */
using System.IO;
using System.Reflection;
using Host;
using ControllerType = Rewired.ControllerType;
using ReInput = Rewired.ReInput;
using Player = Host.Player;
using Steamworks;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

// Scene pieces the inspector would join, shared by this project's test files.
static class Rig
{
	/// <summary>
	/// Walks from the runtime type up through its base types, using DeclaredOnly at each level,
	/// because GetField with NonPublic does not return private fields declared on a base class. The
	/// first type that declares the name wins, so a derived field hides a base one. If no type in
	/// the chain has the field, MissingFieldException is thrown.
	/// </summary>
	public static void Set(object target, string field, object value)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new System.MissingFieldException(field);
	}

	/// <summary>
	/// Uses the same walk as Set. The cast throws if the stored value is not a T, and for value
	/// types the unboxing needs the exact type, so Get&lt;float&gt; on a double field fails.
	/// </summary>
	public static T Get<T>(object target, string field)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new System.MissingFieldException(field);
	}

	/// <summary>
	/// SetParent keeps the world position, so a child made under a moved parent keeps the origin in
	/// world space.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, params System.Type[] components)
	{
		var go = new GameObject(name, components);
		go.transform.SetParent(parent.transform);
		return go;
	}

	// English loaded and a SoundManager with the clips the menus play.
	public static void Basics()
	{
		new GameObject("Localization").AddComponent<Localization>().Localize();
		var sound = new GameObject("SoundManager");
		// Each clip is a child object named after it with its own AudioSource. SoundManager is
		// added only after those children exist, because AddComponent on an active object runs
		// Awake at once, so anything Awake reads is already in place.
		foreach (string clip in new[] { "ButtonClick", "ButtonHover" }) Child(sound, clip, typeof(AudioSource));
		sound.AddComponent<SoundManager>();
		Player.RunFrames(2);
	}

	// The main menu's settings panel: drawer, item lists, and the row prefab it instantiates.
	public static SettingsDrawer Settings(out MainMenuManager menu)
	{
		Basics();
		// Registered under "UI/MainMenuItem" and parked under the inactive holder. It carries Text
		// and Option children, which Option() and the stats test read by name.
		var item = Prefab("UI/MainMenuItem", true);
		Child(item, "Text", typeof(Text), typeof(TextLocalize));
		Child(item, "Option", typeof(Text), typeof(TextLocalize));
		item.AddComponent<Button>();
		item.AddComponent<SettingsItemVertical>();

		var go = new GameObject("MainMenu");
		var panel = new GameObject("SettingsPanel", typeof(RectTransform));
		var drawer = go.AddComponent<SettingsDrawer>();
		drawer.verticalItemsMove = go.AddComponent<VerticalItemsMove>();
		drawer.horizontalItemsMove = go.AddComponent<HorizontalItemsMove>();
		drawer.horizontalItemsMove.items = new GameObject[0];
		drawer.horizontalMoveBlocker = new GameObject("Blocker");
		drawer.patchInfo = new GameObject("PatchInfo");
		// PlaceToDraw is a private field set by reflection. It points at Items under a separate
		// SettingsPanel object, and Row, Option and the Back test look there for the drawn rows.
		Rig.Set(drawer, "PlaceToDraw", Child(panel, "Items", typeof(RectTransform)).transform);
		Rig.Set(drawer, "configFile", Resources.Load<TextAsset>("Config/SettingsConfig"));
		menu = go.AddComponent<MainMenuManager>();
		// Tests call the menu's entry methods (ChangeSettings, ShowStats, DLCsSettings) directly,
		// and disabling it stops its per-frame Update. Its Awake and OnEnable have already run at
		// this point.
		menu.enabled = false;
		// The menu and the drawer share one HorizontalItemsMove instance.
		Rig.Set(menu, "horizontalItemsMove", drawer.horizontalItemsMove);
		return drawer;
	}

	public static GameObject Row(SettingsDrawer drawer, string id)
	{
		// Rows are direct children of PlaceToDraw named by their id, for example
		// "M_AudioSettings". Find returns null for an unknown id, so the .gameObject access throws
		// NullReferenceException.
		return Get<Transform>(drawer, "PlaceToDraw").Find(id).gameObject;
	}

	public static string Option(GameObject row)
	{
		return row.transform.Find("Option").GetComponent<Text>().text;
	}

	// Points the engine's data folder at a copy of the shipped Assets under root (undo with GAME_DATA_PATH = null).
	public static void TempAssets(string root)
	{
		// Copies every file under Application.dataPath recursively and keeps the relative paths.
		// File.Copy does not overwrite, so root must not already hold these files.
		foreach (string f in System.IO.Directory.GetFiles(Application.dataPath, "*", System.IO.SearchOption.AllDirectories))
		{
			string to = System.IO.Path.Combine(root, System.IO.Path.GetRelativePath(Application.dataPath, f));
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to));
			System.IO.File.Copy(f, to);
		}
		System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", root);
	}

	// Puts back the settings (their shipped defaults) that these tests change, so later tests start as a fresh run does.
	public static void RestoreSettings()
	{
		// The chained assignment sets the temporary quality first and then the setting to the same
		// 2.
		GameSettings.gfx_quality = GlobalData.temp_gfx_quality = 2;
		GameSettings.gfx_textureSize = 2;
		GameSettings.gfx_aa = GameSettings.gfx_ssr = GameSettings.gfx_ssao = GameSettings.gfx_bloom = GameSettings.gfx_motion = GameSettings.gfx_sharpness = true;
		GameSettings.gfx_shadowDistance = GameSettings.gfx_detailLevel = 0;
		GameSettings.gfx_lqCarShadows = false;
		GameSettings.audio_volume = AudioListener.volume = 1f;
		GameSettings.audio_volumeMusic = 0.1f;
		GameSettings.audio_ambient = true;
		GameSettings.input_mouseSens = 1f;
		GameSettings.MetricUnits = GameSettings.CanShowPopups = true;
	}

	// An engine asset registered for Resources.Load: active itself, kept under an inactive holder so it does not run in the scene.
	static GameObject holder;

	public static GameObject Prefab(string path, bool ui = false)
	{
		// The holder is static and outlives a single test. Unity's == null is also true once the
		// object is destroyed, so a holder torn down with a scene is rebuilt here. Clones made by
		// Instantiate from these prefabs keep the prefab's own active flag and so start active.
		if (holder == null)
		{
			holder = new GameObject("~Assets");
			holder.SetActive(false);
		}
		// The object is named after the last path segment: "UI/MainMenuItem" becomes MainMenuItem
		// and "Other/CarShadow" becomes CarShadow. Registering a path again replaces the earlier
		// entry.
		var prefab = ui ? Child(holder, System.IO.Path.GetFileName(path), typeof(RectTransform)) : Child(holder, System.IO.Path.GetFileName(path));
		Resources.assets[path] = prefab;
		return prefab;
	}

	// The engine-built parts the shipped Coupe's config names (suspension, driveshaft, wheels, seats, engine, shadow), as bare prefabs.
	public static void CarArt()
	{
		// The shaft hangs under the "#Dummy" prefab, and the three joint children sit under the
		// shaft.
		var shaft = Child(Prefab("#Dummy"), "walNapedowy_1(0)");
		foreach (string joint in new[] { "koncowka_tyl", "koncowka_przod", "srodek_tyl" }) Child(shaft, joint);
		foreach (string name in new[] { "tire_standard", "rim_17", "seat_standard", "steering_wheel_standard", "bench_standard", "engine_i4", "Other/CarShadow" })
			Prefab(name);
	}

	// A click on a row, then time for the panel's height tween.
	public static void Click(GameObject row)
	{
		// Invoking onClick directly skips raycasts and the Button's interactable check. The 30
		// frames let the tween finish before the next Row lookup.
		row.GetComponent<Button>().onClick.Invoke();
		Player.RunFrames(30);
	}
}

public class SettingsTests : GameTest, System.IDisposable
{
	/// <summary>
	/// Declared with new, and the class lists IDisposable again, so xUnit's call through
	/// IDisposable reaches this method. A call through a GameTest reference would reach only the
	/// base. Settings are restored before the base tears the scene down.
	/// </summary>
	public new void Dispose()
	{
		Rig.RestoreSettings();
		base.Dispose();
	}

	[Fact]
	public void NoRowOfTheMenuOrSettingsScreensShowsARawKey()
	{
		// Profile 0 is given the name Anna, which the final assertion expects to find among the
		// shown texts.
		MenuScene.Profile(0, "name.txt", "Anna");
		new GameObject("AchievementSystem").AddComponent<AchievementSystem>();
		var menu = new MenuScene();
		MenuScene.Settle();
		var shown = new System.Collections.Generic.List<string>();
		// Gathers every Text under each row, inactive ones included. Rows are named by their key,
		// so a text equal to its row's name is a key shown untranslated and is recorded with a
		// "raw " prefix.
		void Rows(Transform rows)
		{
			foreach (Transform row in rows)
				foreach (Text text in row.GetComponentsInChildren<Text>(true))
					shown.Add(text.text == row.name ? "raw " + text.text : text.text);
		}
		menu.Press("ChangeSettings");
		MenuScene.Settle();
		Rows(menu.Items);
		// Each category; the unit row and the quality row step through all their values.
		foreach (string category in new[] { "M_GameSettings", "M_VideoSettings", "M_AudioSettings", "M_Controls" })
		{
			menu.Click(category);
			Rows(menu.Items);
			for (int i = 0; i < 5 && category == "M_VideoSettings"; i++)
			{
				menu.Click("M_OpcjeGrafiki2");
				Rows(menu.Items);
			}
			if (category == "M_GameSettings")
			{
				menu.Click("M_MetricUnits");
				Rows(menu.Items);
			}
			menu.Click("M_Back");
		}
		menu.Click("M_Back");
		foreach (string screen in new[] { "ProfilesSettings", "DLCsSettings", "ShowStats" })
		{
			menu.Press(screen);
			MenuScene.Settle();
			Rows(menu.Items);
			if (screen == "ProfilesSettings")
			{
				// Opens the first and the second profile rows in turn and records each subpage
				// before backing out.
				menu.ClickRow(0);
				Rows(menu.Items);
				menu.Click("M_Back");
				menu.ClickRow(1);
				Rows(menu.Items);
				menu.Click("M_Back");
			}
			menu.Click("M_Back");
		}
		menu.Press("loader");
		MenuScene.Settle();
		// The difficulty screen's rows sit under Canvas/DifficultyMenu/Content of the menu root
		// rather than under menu.Items.
		Rows(menu.Root.transform.Find("Canvas/DifficultyMenu/Content"));
		Assert.Contains("Anna", shown);
		// The test fails on any raw marker, or on a text that starts with capitals and an
		// underscore. "M_Back", "DLC_0" and "STAT_stat_carfix" would match, while "Parts repaired"
		// and "35" would not.
		Assert.DoesNotContain(shown, t => t.StartsWith("raw ") || System.Text.RegularExpressions.Regex.IsMatch(t, "^[A-Z]+_"));
		Scene.NoExceptions();
	}

	[Fact]
	public void AudioVolumeStepIsSavedToPrefs()
	{
		// A volume of 0.35 shows as "35". One click moves it to "40", and Save writes 0.4 to both
		// the pref and GameSettings.
		GameSettings.audio_volume = 0.35f;
		SettingsDrawer drawer = Rig.Settings(out MainMenuManager menu);
		menu.ChangeSettings();
		Player.RunFrames(30);
		Rig.Click(Rig.Row(drawer, "M_AudioSettings"));
		GameObject volume = Rig.Row(drawer, "M_GameVolume");
		Assert.Equal("35", Rig.Option(volume));

		Rig.Click(volume);
		Rig.Click(Rig.Row(drawer, "M_Save"));

		Assert.Equal("40", Rig.Option(volume));
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("_gameVolume"));
		Assert.Equal(0.4f, GameSettings.audio_volume);
	}

	[Fact]
	public void QualityPresetIsAppliedToPrefsAndCamera()
	{
		GameSettings.gfx_quality = 2;
		// The tagged camera, with a post-processing profile and a CameraSetter, exists before the
		// drawer does, so saving the preset has a camera to apply it to.
		var cam = new GameObject("Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.AddComponent<PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
		cam.AddComponent<CameraSetter>();
		SettingsDrawer drawer = Rig.Settings(out MainMenuManager menu);
		menu.ChangeSettings();
		Player.RunFrames(30);
		Rig.Click(Rig.Row(drawer, "M_VideoSettings"));
		// Preset 2 shows as option M_Stopniowanie2. One click steps it to 3, and Save stores 3 for
		// quality and texture size and turns antialiasing off.
		Assert.Equal("M_Stopniowanie2", Rig.Row(drawer, "M_OpcjeGrafiki2").GetComponent<SettingsItemVertical>().CurrentSelectedOption);

		Rig.Click(Rig.Row(drawer, "M_OpcjeGrafiki2"));
		Rig.Click(Rig.Row(drawer, "M_Save"));

		Assert.Equal(3, PlayerPrefs.GetInt("_quality"));
		Assert.Equal(3, PlayerPrefs.GetInt("_textureSize"));
		// The default passed is true, so false here means a stored false, not a missing key.
		Assert.False(PlayerPrefsX.GetBool("_aa", true));
		Assert.False(cam.GetComponent<PostProcessingBehaviour>().profile.antialiasing.enabled);
	}

	[Fact]
	public void BootWithTheCustomPresetAndNoStoredShadowDistanceUsesThirtyAndReachesTheMenu()
	{
		// Quality 4 is stored with no shadow distance key. Boot then runs until the Menu scene or
		// the frame cap, and the shadow distance must end up at 30.
		PlayerPrefs.SetInt("_quality", 4);
		Player.Boot();
		Assert.Equal("Menu", Player.Run(Player.FrameCap));
		Assert.Equal(30f, QualitySettings.shadowDistance);
	}

	[Fact]
	public void GameSettingsSaveWritesUnitsAndSensitivity()
	{
		// Metric units start on and flip off with one click. Sensitivity goes from 0.5 to 0.6 with
		// one click and is compared to three decimals, because float steps need not land exactly.
		// The GameInventory and Cursor3D objects exist before the drawer opens.
		GameSettings.MetricUnits = true;
		GameSettings.input_mouseSens = 0.5f;
		new GameObject("GameInventory").AddComponent<GameInventory>();
		new GameObject("Cursor3D").AddComponent<Cursor3D>();
		SettingsDrawer drawer = Rig.Settings(out MainMenuManager menu);
		menu.ChangeSettings();
		Player.RunFrames(30);
		Rig.Click(Rig.Row(drawer, "M_GameSettings"));
		Assert.Equal("English", Rig.Option(Rig.Row(drawer, "M_Language")));

		Rig.Click(Rig.Row(drawer, "M_MetricUnits"));
		Rig.Click(Rig.Row(drawer, "M_MouseSensitivity"));
		Rig.Click(Rig.Row(drawer, "M_Save"));

		Assert.False(PlayerPrefsX.GetBool("_metricUnits", true));
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("_inputMouseSens"), 3);
		Assert.Equal(0.6f, Rig.Get<float>(Cursor3D.Get(), "sensitivity"), 3);
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
	}

	[Fact]
	public void OptionStepsWrapAtBothEnds()
	{
		GameSettings.input_mouseSens = 2.5f;
		SettingsDrawer drawer = Rig.Settings(out MainMenuManager menu);
		menu.ChangeSettings();
		Player.RunFrames(30);
		Rig.Click(Rig.Row(drawer, "M_GameSettings"));
		GameObject sens = Rig.Row(drawer, "M_MouseSensitivity");
		// A sensitivity of 2.5 shows as "250 %". Stepping up from it wraps to "10 %", and stepping
		// down from there wraps back to "250 %".
		Assert.Equal("250 %", Rig.Option(sens));

		drawer.ChangeOption("GameSettings", sens, 5, 1);
		Assert.Equal("10 %", Rig.Option(sens));
		drawer.ChangeOption("GameSettings", sens, 5, -1);
		Assert.Equal("250 %", Rig.Option(sens));
	}

	[Fact]
	public void BackRowClosesTheDrawer()
	{
		SettingsDrawer drawer = Rig.Settings(out MainMenuManager menu);
		menu.ChangeSettings();
		Player.RunFrames(30);
		Assert.True(drawer.SettingsIsDrawer);

		Rig.Click(Rig.Row(drawer, "M_Back"));

		Assert.False(drawer.SettingsIsDrawer);
		// Back destroys the drawn rows. Destroy takes effect at the end of a frame, and Click's 30
		// frames let it finish before the child count is read.
		Assert.Equal(0, Rig.Get<Transform>(drawer, "PlaceToDraw").childCount);
	}

	[Fact]
	public void RebindSavesTheKeyAndKeepsItAfterReload()
	{
		// Loads the stored bindings first, so the crouch row starts at its default "C".
		ReInput.userDataStore.Load();
		new GameObject("UIManager").AddComponent<UIManager>();
		SettingsDrawer drawer = Rig.Settings(out MainMenuManager menu);
		try
		{
			menu.ChangeSettings();
			Player.RunFrames(30);
			Rig.Click(Rig.Row(drawer, "M_Controls"));
			GameObject crouch = Rig.Row(drawer, "M_Crouch");
			Assert.Equal("C", Rig.Option(crouch));

			Rig.Click(crouch);
			// The click puts the row into listening mode. After 40 frames, V is held for three
			// frames and released.
			Assert.Equal("Press a key...", Rig.Option(crouch));
			Player.RunFrames(40);
			Input.SetKey(KeyCode.V, true);
			Player.RunFrames(3);
			Input.SetKey(KeyCode.V, false);

			Assert.Equal("V", Rig.Option(crouch));
			// The bindings are reloaded from storage, so the asserted keys come from the saved
			// data and not from memory.
			ReInput.userDataStore.Load();
			Assert.Equal("V", UIManager.Get().RebindGetAssignedButton(ControllerType.Keyboard, "Crouch")[0]);
			Assert.Equal("V", UIManager.Get().RebindGetAssignedButton(ControllerType.Keyboard, "ChangeCamera")[0]);
		}
		finally
		{
			// Deletes the saved bindings and reloads, so later tests start from the defaults.
			File.Delete(Path.Combine(Application.persistentDataPath, "rewired.txt"));
			ReInput.userDataStore.Load();
		}
	}

	[Fact]
	public void StatsScreenShowsTheCountedTotals()
	{
		new GameObject("AchievementSystem").AddComponent<AchievementSystem>();
		SettingsDrawer drawer = Rig.Settings(out MainMenuManager menu);
		// Increments of 1 and 2 give "3" for carfix. Bodyfix is never counted and shows "0". Row
		// ids are "STAT_" followed by the stat's name.
		AchievementSystem.Get().IncrementStat(StatisticID.stat_carfix);
		AchievementSystem.Get().IncrementStat(StatisticID.stat_carfix, 2);

		menu.ShowStats();
		Player.RunFrames(30);

		Assert.Equal("3", Rig.Option(Rig.Row(drawer, "STAT_stat_carfix")));
		Assert.Equal("0", Rig.Option(Rig.Row(drawer, "STAT_stat_bodyfix")));
		Assert.Equal("Parts repaired", Rig.Row(drawer, "STAT_stat_partfix").transform.Find("Text").GetComponent<Text>().text);
	}

	[Fact]
	public void DlcListShowsInstalledOnlyForOwnedDlc()
	{
		SettingsDrawer drawer = Rig.Settings(out MainMenuManager menu);
		menu.DLCsSettings();
		Player.RunFrames(30);
		Assert.Equal("-", Rig.Option(Rig.Row(drawer, "DLC_0")));
		Assert.Equal("-", Rig.Option(Rig.Row(drawer, "DLC_1")));

		// The DLC list is rebuilt while id 1 is owned, so DLC_1 shows Installed. The finally block
		// removes it again, and the later assertions read the rows built while it was owned.
		SteamApps.ownedDlc.Add(1);
		try
		{
			menu.DLCsSettings();
			Player.RunFrames(30);
		}
		finally { SteamApps.ownedDlc.Remove(1); }

		Assert.Equal("-", Rig.Option(Rig.Row(drawer, "DLC_0")));
		Assert.Equal("Installed", Rig.Option(Rig.Row(drawer, "DLC_1")));
	}

	[Fact]
	public void BenchmarkRowFlagsTheRunAndLoadsTheGarage()
	{
		// BenchmarkActive is static, so the finally block clears it for later tests.
		new GameObject("GameManager").AddComponent<GameManager>();
		SettingsDrawer drawer = Rig.Settings(out MainMenuManager menu);
		menu.ChangeSettings();
		Player.RunFrames(30);
		try
		{
			Rig.Click(Rig.Row(drawer, "M_Benchmark"));
			Assert.True(GameManager.BenchmarkActive);
			Assert.Equal("garage", SceneLoader.SceneToLoad);
			Assert.Equal("garage", Player.Run(200));
		}
		finally { GameManager.BenchmarkActive = false; }
	}
}

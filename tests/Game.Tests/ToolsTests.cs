/*
 * Tests for the game's tool components, each run through a simulated frame loop: photo mode, the
 * quality scene optimizer, light shadow LOD, volume settings, dev-mode scene access, the change
 * log text, the workshop uploader, thumbnail generation, the benchmark, random sound effects and
 * the car debug toggles. Each test builds only the scene objects it needs with the Rig helpers,
 * advances frames through Player, then asserts on component state, log lines or files written
 * under SaveDir. Tests that change static settings (detail level, dev mode, player level,
 * benchmark flag, GAME_DATA_PATH, CanGenerateForCar) put them back in finally blocks, and Dispose
 * restores the Rig settings before the base teardown.
 */
using Host;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class ToolsTests : GameTest, System.IDisposable
{
	/// <summary>
	/// Declared new because the class lists System.IDisposable again, so interface calls to Dispose
	/// reach this method; it restores the Rig settings and only then runs the base teardown.
	/// </summary>
	public new void Dispose()
	{
		Rig.RestoreSettings();
		base.Dispose();
	}

	/// <summary>
	/// Tagged MainCamera so tag-based camera lookups find it; the PostProcessingBehaviour gets a
	/// newly created profile rather than being left without one.
	/// </summary>
	static GameObject MainCamera()
	{
		var cam = new GameObject("MainCamera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.AddComponent<PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
		return cam;
	}

	// The garage's photo mode with the HUD it hides, its overlay and stats label, entered from the walking ring's mode_photo.
	static PhotoMode Photo(GameObject overlay, params GameObject[] hud)
	{
		Garage.Build();
		var cam = MainCamera();
		var fps = cam.AddComponent<FPSCamera>();
		new GameObject("ScreenFader").AddComponent<ScreenFader>();
		var garage = new GameObject("Garage");
		Rig.Child(Rig.Child(garage, "CanvasMouse"), "TextDescriptionNew");
		// The PhotoMode sits under a Garage object that also holds CanvasMouse/TextDescriptionNew;
		// its serialized fields are filled by name before any frame runs.
		var photo = Rig.Child(garage, "PhotoMode").AddComponent<PhotoMode>();
		Rig.Set(photo, "fpsCamera", fps);
		Rig.Set(photo, "GUI_Elements", hud);
		Rig.Set(photo, "GUI_PhotoOverlay", overlay);
		Rig.Set(photo, "stats", new GameObject("Stats").AddComponent<Text>());
		// The pie menu is built, the game is put in Garage mode and two frames run so the ring is
		// up before the pick.
		PieMenuController pie = InteractionTests.Pie();
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		Player.RunFrames(2);
		// !Garage=mode_garage_assemble, mode_part_unmount, mode_examine, inventory, order_list, tablet, settings, mode_photo
		InteractionTests.Pick(pie, 7, 8);
		// Entry 7 is mode_photo's zero-based position among the eight ring entries listed above;
		// the following frames let the switch into photo mode finish.
		Player.RunFrames(100);
		return photo;
	}

	[Fact]
	public void PhotoModeHidesHudRollsTheCameraTakesShotAndRestoresAllButADoneTutorialWarning()
	{
		// The warning is passed as a second HUD element, so photo mode hides it with the HUD and
		// decides separately whether to show it again on exit.
		var hud = new GameObject("HUD");
		var overlay = new GameObject("PhotoOverlay");
		overlay.SetActive(false);
		var warning = new GameObject("TutorialWarning");
		PhotoMode photo = Photo(overlay, hud, warning);
		Assert.Equal(gameMode.PhotoMode, GameMode.Get().GetCurrentMode());
		Assert.True(photo.IsActive());
		Assert.False(hud.activeSelf);
		Assert.True(overlay.activeSelf);
		Assert.True(photo.GetDoF().enabled);
		// Holding E for ten frames rolls the camera; the stats label then reports the roll as "R:
		// 6.0°".
		Input.SetKey(KeyCode.E, true);
		Player.RunFrames(10);
		Input.SetKey(KeyCode.E, false);
		Assert.Contains("R: 6.0°", Rig.Get<Text>(photo, "stats").text);

		// Taking a shot hides the overlay and blocks another shot while it runs; within 60 frames
		// both come back.
		InteractionTests.Press("Action");
		Assert.False(overlay.activeSelf);
		Assert.False(photo.CanTakePhoto());
		Player.RunFrames(60);
		Assert.True(overlay.activeSelf);
		Assert.True(photo.CanTakePhoto());

		// The tutorial warning comes back only while tutorials are open.
		Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		// Leaving returns the game to Garage mode, shows the HUD again and turns depth of field
		// off, but the warning stays hidden because all tutorials were just completed.
		InteractionTests.Press("ExitFromMechanic");
		Player.RunFrames(60);
		Assert.False(photo.IsActive());
		Assert.Equal(gameMode.Garage, GameMode.Get().GetCurrentMode());
		Assert.True(hud.activeSelf);
		Assert.False(warning.activeSelf);
		Assert.False(photo.GetDoF().enabled);
	}

	[Fact]
	public void DetailLevelDestroysLowAndMediumObjects()
	{
		// The old detail level is kept so the finally block can put it back even when the frames
		// throw.
		int old = GameSettings.gfx_detailLevel;
		GameSettings.gfx_detailLevel = 2;
		GameObject low = new GameObject("Low"), medium = new GameObject("Medium"), high = new GameObject("High");
		var optimizer = new GameObject("Optimizer");
		// The optimizer is inactive while its lists are set, so its wake-up logic, which runs on
		// activation, sees the filled lists.
		optimizer.SetActive(false);
		var q = optimizer.AddComponent<QualitySettingsSceneOptimizer>();
		Rig.Set(q, "ObjectsToDestroyLow", new[] { low });
		Rig.Set(q, "ObjectsToDestroyMedium", new[] { medium });
		Rig.Set(q, "ObjectsToDestroyHigh", new[] { high });
		try
		{
			optimizer.SetActive(true);
			Player.RunFrames(5);
		}
		finally { GameSettings.gfx_detailLevel = old; }

		// Unity's overloaded == reports destroyed objects as null: at level 2 the Low and Medium
		// lists are destroyed and the High list is kept.
		Assert.True(low == null);
		Assert.True(medium == null);
		Assert.False(high == null);
	}

	[Fact]
	public void FarLightsLoseTheirShadows()
	{
		// The camera stands at the origin, so the near light is 5 units away and the far one 20.
		MainCamera();
		Light near = new GameObject("Near").AddComponent<Light>(), far = new GameObject("Far").AddComponent<Light>();
		near.shadows = far.shadows = LightShadows.Soft;
		near.transform.position = new Vector3(0, 0, 5);
		far.transform.position = new Vector3(0, 0, 20);
		var lod = new GameObject("LightLod");
		// Inactive while autoCollectLights is set, so the system collects both lights when it
		// wakes on activation; one frame is enough for the LOD pass.
		lod.SetActive(false);
		lod.AddComponent<LightLodSystem>().autoCollectLights = true;
		lod.SetActive(true);
		Player.RunFrames(1);

		// The near light keeps soft shadows at full strength; the far one loses its shadows and
		// its strength drops to 0.
		Assert.Equal(LightShadows.Soft, near.shadows);
		Assert.Equal(1f, near.shadowStrength);
		Assert.Equal(LightShadows.None, far.shadows);
		Assert.Equal(0f, far.shadowStrength);
	}

	[Fact]
	public void VolumeSettingsReachMusicAndListener()
	{
		var music = new GameObject("Radio");
		music.AddComponent<AudioSource>().volume = 0.8f;
		var setter = music.AddComponent<MusicSetter>();
		new GameObject("Listener").AddComponent<GlobalVolumeSetter>();

		// No frames run between saving and asserting, so the new volumes must be applied from
		// within the SaveSettings calls themselves.
		GlobalData.SaveSettings("MusicVolume", "50");
		GlobalData.SaveSettings("GameVolume", "25");

		// Music at "50" scales the source's starting 0.8 to 0.8 × 0.5 = 0.4, game volume "25" sets
		// the listener to 0.25, and the music setting is stored as 0.5 in _musicVolume.
		Assert.Equal(0.4f, music.GetComponent<AudioSource>().volume, 3);
		Assert.Equal(0.25f, AudioListener.volume, 3);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("_musicVolume"));
	}

	[Fact]
	public void DevModeOpensJunkyardAndAuctionBeforeTheirLevel()
	{
		// Tutorials are completed first so only the player level and dev mode decide scene access.
		Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		int level = GlobalData.PlayerLevel;
		GlobalData.PlayerLevel = 1;
		// At level 1 the junkyard is locked; dev mode opens Junkyard and Auction but not Shed, and
		// level and dev mode are put back afterwards.
		Assert.False(Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.Junkyard));
		DevSettings.DevMode = true;
		try
		{
			Assert.True(Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.Junkyard));
			Assert.True(Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.Auction));
			Assert.False(Singleton<UpgradeSystem>.Instance.CanGoToScene(SceneType.Shed));
		}
		finally
		{
			DevSettings.DevMode = false;
			GlobalData.PlayerLevel = level;
		}
	}

	[Fact]
	public void ChangeLogIsShownInItsText()
	{
		var go = new GameObject("ChangeLog");
		// The Text is added before ReadFileToText and the object is activated last, so the reader
		// finds its Text when it wakes.
		go.SetActive(false);
		go.AddComponent<Text>();
		go.AddComponent<ReadFileToText>();
		go.SetActive(true);

		// The label must match the Data/ChangeLog resource exactly and must not be empty.
		Assert.Equal(Resources.Load<TextAsset>("Data/ChangeLog").text, go.GetComponent<Text>().text);
		Assert.False(string.IsNullOrEmpty(go.GetComponent<Text>().text));
	}

	// The WorkshopUploader scene's panel over a temporary Assets folder holding one upload folder.
	static UploaderUIManager Uploader(string dataPath, string folder, string config)
	{
		// Lays out <dataPath>/StreamingAssets/Upload/<folder> with upload_config.txt and a file
		// named upload_preview.png, then points GAME_DATA_PATH at dataPath; every caller clears
		// that variable in a finally block.
		string dir = System.IO.Path.Combine(dataPath, "StreamingAssets", "Upload", folder);
		System.IO.Directory.CreateDirectory(dir);
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "upload_config.txt"), config);
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "upload_preview.png"), "png");
		System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		var go = new GameObject("Uploader");
		var info = Rig.Child(go, "WorkshopUploadInfo");
		// The panel's children carry the names the uploader looks up: a folder dropdown, the
		// upload button and six value labels.
		Rig.Child(info, "DropdownSelectFolder", typeof(Dropdown));
		Rig.Child(info, "ButtonUpload", typeof(Button));
		foreach (string text in new[] { "TextProgressValue", "TextNameValue", "TextDescValue", "TextUploadTypeValue", "TextVisibilityValue", "TextTagValue" })
			Rig.Child(info, text, typeof(Text));
		var uploader = go.AddComponent<UploaderUIManager>();
		// The WorkShopTest component stands in the steamWorkshopScript field; three frames let the
		// panel read the folder and fill its labels.
		Rig.Set(uploader, "steamWorkshopScript", go.AddComponent<WorkShopTest>());
		Player.RunFrames(3);
		return uploader;
	}

	static string Label(UploaderUIManager uploader, string name)
	{
		// Transform.Find returns null for a missing child, so a wrong name fails here with a null
		// reference rather than returning empty text.
		return uploader.transform.Find("WorkshopUploadInfo/" + name).GetComponent<Text>().text;
	}

	[Fact]
	public void UploaderReadsTheFolderConfigAndReportsTheOfflineError()
	{
		string data = System.IO.Path.Combine(SaveDir, "Assets");
		// An INI-style config with a [General] section; the name and tag values are the ones
		// checked on the panel.
		string config = "[General]\npackage_name=Blue stripes\npackage_desc=A livery\nupload_type=New\npackage_visibility=Public\npackage_tag=Livery\n";
		try
		{
			UploaderUIManager uploader = Uploader(data, "BlueStripes", config);
			Assert.Equal("Blue stripes", Label(uploader, "TextNameValue"));
			Assert.Equal("Livery", Label(uploader, "TextTagValue"));
			// The upload button is enabled for a readable folder, and exactly one preview file is
			// found.
			Assert.True(uploader.ButtonUpload.interactable);
			Assert.True(uploader.previewFiles.Length == 1);

			// With no workshop connection the upload ends in "Upload error." within ten frames,
			// and the config file is left as written.
			uploader.StartUpload();
			Player.RunFrames(10);

			Assert.Equal("Upload error.", uploader.TextProgressValue.text);
			Assert.Equal(config, System.IO.File.ReadAllText(System.IO.Path.Combine(data, "StreamingAssets/Upload/BlueStripes/upload_config.txt")));
		}
		finally { System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null); }
	}

	[Fact]
	public void UploaderUpdatesAKnownItemAndFailsOffline()
	{
		try
		{
			// upload_type=Update with a package_id takes the update path, as the log line shows,
			// and still fails without a connection.
			UploaderUIManager uploader = Uploader(System.IO.Path.Combine(SaveDir, "Assets"), "Track", "[General]\npackage_name=Track\nupload_type=Update\npackage_id=123\n");
			uploader.StartUpload();
			Player.RunFrames(10);

			Assert.Equal("Upload error.", uploader.TextProgressValue.text);
			Assert.Contains("Upload update content to workshop", Debug.lines);
		}
		finally { System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null); }
	}

	[Fact]
	public void UploaderRefusesTheSampleFolder()
	{
		try
		{
			// A folder named SampleUpload is refused with its own message instead of the plain
			// upload error.
			UploaderUIManager uploader = Uploader(System.IO.Path.Combine(SaveDir, "Assets"), "SampleUpload", "[General]\npackage_name=Sample\nupload_type=New\n");
			uploader.StartUpload();
			Player.RunFrames(10);

			Assert.Equal("Upload error. This is sample file.", uploader.TextProgressValue.text);
		}
		finally { System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null); }
	}

	// A temporary copy of the shipped Assets with the output folders the tool expects; returns the Coupe's folder.
	static string ThumbnailAssets(string root)
	{
		// After Rig.TempAssets, the Coupe's PartThumb folder and Sprites/InventoryTextures are
		// created because the generator writes into them; callers clear GAME_DATA_PATH in their
		// finally blocks.
		Rig.TempAssets(root);
		string cars = System.IO.Path.Combine(root, "StreamingAssets", "Cars", "Coupe");
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(cars, "PartThumb"));
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "Sprites", "InventoryTextures"));
		return cars;
	}

	[Fact]
	public void ThumbnailSceneRendersEveryBodyPartOfTheCar()
	{
		string cars = ThumbnailAssets(System.IO.Path.Combine(SaveDir, "Assets"));
		try
		{
			// The preference names the one car the thumbnail scene renders; "All" is used by the
			// batch tests.
			PlayerPrefs.SetString("CarToGenerateThumbnails", "car_coupe");
			UnityEngine.SceneManagement.SceneManager.LoadScene("Thumbnails");
			Assert.True(Player.RunUntilSceneLoaded("Thumbnails"));
			// Only the read of Instance matters here; ToString is there so the expression is a
			// statement.
			Singleton<CarBundleLoader>.Instance.ToString();
			MainCamera();
			GenerateGallery.CanGenerateForCar = true;
			new GameObject("Gallery").AddComponent<GenerateGallery>();

			// The generator loads Car_Editor when it is done, so waiting up to 500 frames for that
			// scene marks the end of the run.
			Assert.True(Player.RunUntilSceneLoaded("Car_Editor", 500));
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(cars, "PartThumb", "car_coupe-hood.png")));
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(cars, "PartThumb", "car_coupe-window_door_front_left.png")));
			// Hood and front-left door window images are written, the body gets none, and the
			// folder ends with 12 files.
			Assert.False(System.IO.File.Exists(System.IO.Path.Combine(cars, "PartThumb", "car_coupe-body.png")));
			Assert.Equal(12, System.IO.Directory.GetFiles(System.IO.Path.Combine(cars, "PartThumb")).Length);
		}
		finally
		{
			GenerateGallery.CanGenerateForCar = false;
			System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		}
	}

	[Fact]
	public void CarThumbnailSceneShootsTheWholeCar()
	{
		string cars = ThumbnailAssets(System.IO.Path.Combine(SaveDir, "Assets"));
		try
		{
			PlayerPrefs.SetString("CarToGenerateThumbnails", "car_coupe");
			UnityEngine.SceneManagement.SceneManager.LoadScene("ThumbnailsCar");
			Assert.True(Player.RunUntilSceneLoaded("ThumbnailsCar"));
			Rig.Basics();
			Rig.CarArt();
			new GameObject("GameInventory").AddComponent<GameInventory>();
			Singleton<CarBundleLoader>.Instance.ToString();
			MainCamera();
			GenerateGallery.CanGenerateForCar = true;
			var go = new GameObject("Gallery");
			// The gallery is inactive while its carLoader is set, so it has the loader when it
			// wakes.
			go.SetActive(false);
			Rig.Set(go.AddComponent<GenerateGallery>(), "carLoader", new GameObject("CarLoader").AddComponent<CarLoader>());
			go.SetActive(true);

			Assert.True(Player.RunUntilSceneLoaded("Car_Editor", 500));
			// The whole-car shot is named with the car id twice, car_coupe-car_coupe.png.
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(cars, "PartThumb", "car_coupe-car_coupe.png")));
		}
		finally
		{
			GenerateGallery.CanGenerateForCar = false;
			System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		}
	}

	[Fact]
	public void ThumbnailBatchPassesCarsWithoutAThumbFolderAndRendersTheCoupesBodyParts()
	{
		string cars = ThumbnailAssets(System.IO.Path.Combine(SaveDir, "Assets"));
		try
		{
			// With "All" each car is tried; only the Coupe has a PartThumb folder, so the other
			// cars are passed over and the same 12 files appear.
			PlayerPrefs.SetString("CarToGenerateThumbnails", "All");
			UnityEngine.SceneManagement.SceneManager.LoadScene("Thumbnails");
			Assert.True(Player.RunUntilSceneLoaded("Thumbnails"));
			Singleton<CarBundleLoader>.Instance.ToString();
			MainCamera();
			GenerateGallery.CanGenerateForCar = true;
			new GameObject("Gallery").AddComponent<GenerateGallery>();

			// A fixed 500 frames are run instead of waiting for Car_Editor, and then the file
			// count is checked.
			Player.RunFrames(500);
			Assert.Equal(12, System.IO.Directory.GetFiles(System.IO.Path.Combine(cars, "PartThumb")).Length);
		}
		finally
		{
			GenerateGallery.CanGenerateForCar = false;
			System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		}
	}

	[Fact]
	public void CarThumbnailBatchPassesCarsWithoutAThumbFolderAndShootsTheCoupe()
	{
		string cars = ThumbnailAssets(System.IO.Path.Combine(SaveDir, "Assets"));
		try
		{
			// The whole-car batch also passes over cars without a thumb folder and still writes
			// the Coupe's shot before loading Car_Editor.
			PlayerPrefs.SetString("CarToGenerateThumbnails", "All");
			UnityEngine.SceneManagement.SceneManager.LoadScene("ThumbnailsCar");
			Assert.True(Player.RunUntilSceneLoaded("ThumbnailsCar"));
			Rig.Basics();
			Rig.CarArt();
			new GameObject("GameInventory").AddComponent<GameInventory>();
			Singleton<CarBundleLoader>.Instance.ToString();
			MainCamera();
			GenerateGallery.CanGenerateForCar = true;
			var go = new GameObject("Gallery");
			go.SetActive(false);
			Rig.Set(go.AddComponent<GenerateGallery>(), "carLoader", new GameObject("CarLoader").AddComponent<CarLoader>());
			go.SetActive(true);

			Assert.True(Player.RunUntilSceneLoaded("Car_Editor", 500));
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(cars, "PartThumb", "car_coupe-car_coupe.png")));
		}
		finally
		{
			GenerateGallery.CanGenerateForCar = false;
			System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		}
	}

	[Fact]
	public void PartThumbnailsGoToInventoryTextures()
	{
		string root = System.IO.Path.Combine(SaveDir, "Assets");
		ThumbnailAssets(root);
		try
		{
			MainCamera();
			var gallery = new GameObject("Gallery").AddComponent<GenerateGallery>();
			// Part thumbnails are written straight from the given objects, each as <object
			// name>.png in Sprites/InventoryTextures.
			gallery.StartGenerateForParts(new System.Collections.Generic.List<GameObject> { new GameObject("brake_pad"), new GameObject("engine_i4") });
			Player.RunFrames(20);

			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(root, "Sprites", "InventoryTextures", "brake_pad.png")));
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(root, "Sprites", "InventoryTextures", "engine_i4.png")));
		}
		finally { System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null); }
	}

	// The garage as the benchmark finds it: its camera, canvas pieces, camera path and the gameplay components it switches off.
	static Benchmark BenchmarkGarage()
	{
		Rig.Basics();
		new GameObject("GameMode").AddComponent<GameMode>();
		new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("ScreenFader").AddComponent<ScreenFader>();
		new GameObject("ProfileManager").AddComponent<ProfileManager>();
		var garage = new GameObject("Garage");
		var cam = Rig.Child(garage, "MainCamera");
		cam.tag = "MainCamera";
		// The benchmark's camera carries all four camera components the garage has.
		foreach (System.Type t in new[] { typeof(Camera), typeof(FPSCamera), typeof(OrbitCamera), typeof(CameraManager) })
			cam.AddComponent(t);
		var canvas = Rig.Child(garage, "Canvas");
		var bench = Rig.Child(canvas, "Benchmark");
		var overlay = Rig.Child(bench, "Overlay");
		Rig.Child(overlay, "ProgressBar", typeof(Image));
		Rig.Child(overlay, "Prompt", typeof(Text));
		Rig.Child(overlay, "FPS", typeof(Text));
		Rig.Child(Rig.Child(bench, "Report"), "Label", typeof(Text));
		Rig.Child(canvas, "StatsContainer");
		Rig.Child(canvas, "GameVersion");
		Rig.Child(Rig.Child(garage, "CanvasMouse"), "TextDescriptionNew");
		var path = Rig.Child(garage, "PathController", typeof(CameraPathBezierAnimator));
		// The camera path runs for 2 seconds and stays inactive until the benchmark starts it.
		path.GetComponent<CameraPathBezierAnimator>().pathTime = 2f;
		path.SetActive(false);
		var level = Rig.Child(garage, "GarageLevel").AddComponent<GarageLevel>();
		// The four level lists are set to empty so the garage level has lists to go through rather
		// than nulls.
		foreach (string list in new[] { "level0ObjectsToActivate", "level1ObjectsToActivate", "level2ObjectsToActivate", "level3ObjectsToActivate" })
			Rig.Set(level, list, new System.Collections.Generic.List<GameObject>());

		var go = Rig.Child(garage, "GameScript");
		// The GameScript object stays inactive while its components are added and disabled; the
		// benchmark later turns them back on, and the test checks GameScript for that.
		go.SetActive(false);
		foreach (System.Type t in new[] { typeof(Raycast), typeof(GameScript), typeof(Cursor3D), typeof(Inventory), typeof(Warehouse), typeof(OrderGenerator), typeof(CarPaintLogic), typeof(ToolsMoveManager), typeof(PhotoMode), typeof(EventsObjectsEnabler), typeof(GameLoader) })
			((Behaviour)go.AddComponent(t)).enabled = false;
		// loadOnStart is off so the test starts GameLoader.Load itself, after setting the
		// benchmark flag.
		Rig.Set(go.GetComponent<GameLoader>(), "loadOnStart", false);
		var benchmark = go.AddComponent<Benchmark>();
		// No cars are spawned; the path controller, level and start position are passed in
		// directly.
		benchmark.CarsToSpawn = new System.Collections.Generic.List<string>();
		benchmark.PathController = path;
		benchmark.GarageLevel = level;
		benchmark.StartCameraPosition = Rig.Child(garage, "StartCameraPosition").transform;
		go.SetActive(true);
		return benchmark;
	}

	[Fact]
	public void GarageLoadRunsTheBenchmarkAndReportsFps()
	{
		Benchmark benchmark = BenchmarkGarage();
		// The flag is set before loading so the load runs the benchmark; the finally block clears
		// it if an assertion fails first.
		GameManager.BenchmarkActive = true;
		try
		{
			GameLoader loader = benchmark.GetComponent<GameLoader>();
			loader.StartCoroutine(loader.Load());
			// After 250 frames the benchmark is waiting with its prompt; Space starts the run, and
			// 150 frames later the report is written.
			Player.RunFrames(250);
			Assert.True(benchmark.IsRunning());
			Assert.Equal("Press any key to start", benchmark.transform.parent.Find("Canvas/Benchmark/Overlay/Prompt").GetComponent<Text>().text);

			Input.SetKey(KeyCode.Space, true);
			Player.RunFrames(2);
			Input.SetKey(KeyCode.Space, false);
			Player.RunFrames(150);

			string report = benchmark.transform.parent.Find("Canvas/Benchmark/Report/Label").GetComponent<Text>().text;
			// The report shows FPS 50.00, and the quality name is picked by gfx_quality: 0 Ultra,
			// 1 High, 2 Medium, 3 Low, 4 Custom.
			Assert.Contains("FPS: <b><color=#FFA000FF>50.00</color></b>", report);
			Assert.Contains("Quality level: <b><color=#FFA000FF>" + new[] { "Ultra", "High", "Medium", "Low", "Custom" }[GameSettings.gfx_quality], report);
			// When the benchmark finishes it clears its flag and enables GameScript again.
			Assert.False(GameManager.BenchmarkActive);
			Assert.True(benchmark.GetComponent<GameScript>().enabled);
		}
		finally { GameManager.BenchmarkActive = false; }
	}

	[Fact]
	public void RandomSoundPlaysOneOfItsClipsAtAPitchInRange()
	{
		var sound = new GameObject("SoundManager");
		var clips = new[] { new AudioClip(), new AudioClip() };
		// Wrench holds two clips and a pitch range of 0.9 to 1.1; ButtonClick is a plain source
		// with no list.
		var list = Rig.Child(sound, "Wrench", typeof(AudioSource)).AddComponent<SoundManagerSFXList>();
		list.sfxlist = clips;
		list.PitchRange = new Vector2(0.9f, 1.1f);
		Rig.Child(sound, "ButtonClick", typeof(AudioSource));
		sound.AddComponent<SoundManager>();
		Player.RunFrames(1);

		SoundManager.Get().PlaySFX("Wrench");
		// An unknown sound name only logs a warning, which is checked below, and does not throw.
		SoundManager.Get().PlaySFX("NoSuchSound");

		AudioSource source = list.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Contains(source.clip, clips);
		Assert.InRange(source.pitch, 0.9f, 1.1f);
		Assert.Contains("[Warning] Index out of range. NoSuchSound not found. It's correct name of this sound?", Debug.lines);
	}

	// The shipped Coupe loaded on a CarLoader that carries the inspector's CarDebug.
	static CarDebug DebugCar(out CarLoader car)
	{
		Rig.Basics();
		Rig.CarArt();
		new GameObject("GameInventory").AddComponent<GameInventory>();
		Singleton<CarBundleLoader>.Instance.ToString();
		// A PartScript child is added to the engine_i4 asset before the load, so the loaded car
		// has at least one PartScript for the final check.
		Rig.Child((GameObject)Resources.assets["engine_i4"], "oil_pan", typeof(PartScript));
		car = new GameObject("CarLoader").AddComponent<CarLoader>();
		var debug = car.gameObject.AddComponent<CarDebug>();
		// The car is loaded by coroutine and given 20 frames.
		car.StartCoroutine(car.LoadCar("car_coupe"));
		Player.RunFrames(20);
		return debug;
	}

	[Fact]
	public void CarDebugRustsThenRepairsEveryPart()
	{
		CarDebug debug = DebugCar(out CarLoader car);
		Assert.True(car.IsCarLoaded());

		// RandomPartCondition works as a one-shot switch: within three frames the hood's condition
		// falls in 0.05 to 0.6 and the flag is back to false.
		Rig.Set(debug, "RandomPartCondition", true);
		Player.RunFrames(3);
		Assert.InRange(car.GetCarPart("hood").condition, 0.05f, 0.6f);
		Assert.False(Rig.Get<bool>(debug, "RandomPartCondition"));

		// RepairAll sets every car part's condition to 1 and leaves every PartScript examined at
		// full condition.
		Rig.Set(debug, "RepairAll", true);
		Player.RunFrames(3);
		Assert.Equal(1f, car.GetCarPart("hood").condition);
		Assert.Equal(1f, car.GetCarPart("bumper_rear").condition);
		PartScript[] parts = car.GetRoot().GetComponentsInChildren<PartScript>();
		Assert.NotEmpty(parts);
		Assert.All(parts, p => Assert.True(p.IsExamined() && p.GetCondition() == 1f));
	}
}

/*
 * Builds the main menu scene in code and drives it through its button handlers: the profile
 * display, the new game flow with its name prompt, confirmation and difficulty window, scene
 * changes and the credits. `MenuScene` first registers the prefabs the menu loads from
 * `Resources`, then the managers, the canvas and the menu objects, and finally adds
 * `SettingsDrawer` and `MainMenuManager` with their inspector fields set. Profile files are
 * written under `Application.persistentDataPath` in `profileN` folders before the scene is built,
 * so the menu reads them when it starts. `Settle` runs enough frames for tweens to finish, and the
 * helpers act on the newest ask window or on a drawn settings row.
 */
using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The main menu scene as the inspector joins it: MainMenuManager and SettingsDrawer with their panels, the UIManager
// canvas (Ask, Blocker, DifficultyMenu) and the scene's managers. Prefabs the code loads are registered as assets.
class MenuScene
{
	/// <summary>
	/// The objects the tests read or press, kept from construction.
	/// </summary>
	public GameObject Root;
	public MainMenuManager Manager;
	public SettingsDrawer Drawer;
	public HorizontalItemsMove Horizontal;
	public Button Continue, NewGame;
	public Text ProfileName, Difficulty, LastSave;
	public Transform Items, Ask;

	/// <summary>
	/// Builds an inactive `RectTransform` object with one `Text` child per path, used as a template
	/// the menu clones.
	/// </summary>
	static GameObject Prefab(string name, params string[] texts)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.SetActive(false);
		foreach (string p in texts) GarageTest.At(go, p, typeof(Text));
		return go;
	}

	/// <summary>
	/// Creates the scene-wide managers each menu or scene test needs. `GameScript` is given the
	/// scene type, which decides how the code treats the scene; for example, the tests show that
	/// leaving Garage saves and leaving Menu does not.
	/// </summary>
	public static void Managers(SceneType sceneType)
	{
		// Localization is told to localize on `Awake`.
		Scene.Add<Localization>(new GameObject("Localization"), "localizeOnAwake", true);
		new GameObject("ProfileManager", typeof(ProfileManager));
		new GameObject("GameManager", typeof(GameManager));
		new GameObject("GameMode", typeof(GameMode));
		new GameObject("SoundManager", typeof(SoundManager));
		new GameObject("ScreenFader", typeof(ScreenFader));
		new GameObject("Cursor3D", typeof(Cursor3D));
		Scene.Add<GameScript>(new GameObject("GameScript"), "CurrentSceneType", sceneType);
	}

	public MenuScene()
	{
		// The settings row template, with localized label and option texts, a button and a
		// vertical item.
		GameObject item = Prefab("MainMenuItem", "Text", "Option");
		item.transform.Find("Text").gameObject.AddComponent<TextLocalize>();
		item.transform.Find("Option").gameObject.AddComponent<TextLocalize>();
		item.AddComponent<Button>();
		item.AddComponent<SettingsItemVertical>();
		Resources.assets["UI/MainMenuItem"] = item;
		// The name prompt template, with a text, an input field and an ask window behaviour.
		GameObject input = Prefab("InputWindow", "Text");
		input.transform.Find("Text").gameObject.AddComponent<TextLocalize>();
		GarageTest.At(input, "InputField", typeof(InputField));
		input.AddComponent<CanvasGroup>();
		input.AddComponent<AskWindowBehaviour>();
		Resources.assets["UI/InputWindow"] = input;
		GameObject ask = Prefab("NewAskWindow", "Text");
		ask.AddComponent<AskWindowBehaviour>();
		Resources.assets["UI/NewAskWindow"] = ask;
		// The button template for button windows, such as the difficulty menu; it is made
		// interactable so its clicks go through.
		GameObject button = Prefab("ButtonsWindowButton", "Text");
		button.AddComponent<Image>();
		button.AddComponent<ButtonAction>().interactable = true;
		button.AddComponent<ButtonsWindowMenuItem>();
		Resources.assets["UI/ButtonsWindowButton"] = button;

		// The managers come before the canvas, because the UI components added next look them up.
		Managers(SceneType.Menu);
		Root = new GameObject("Menu");
		GameObject canvas = GarageTest.At(Root, "Canvas", typeof(Canvas));
		Ask = GarageTest.At(canvas, "Ask").transform;
		GarageTest.At(canvas, "Blocker");
		GarageTest.At(canvas, "EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
		GameObject difficulty = GarageTest.At(canvas, "DifficultyMenu", typeof(CanvasGroup));
		GarageTest.At(difficulty, "Content/Buttons");
		GarageTest.At(difficulty, "Content/TextBG/Text", typeof(Text));
		// The difficulty menu starts hidden, and `DifficultyMenu` is added only after it is
		// deactivated.
		difficulty.SetActive(false);
		difficulty.AddComponent<DifficultyMenu>();
		// `UIManager` is added last, once Ask, Blocker and the difficulty menu exist under the
		// canvas.
		canvas.AddComponent<UIManager>();

		GameObject menu = GarageTest.At(Root, "MainMenu");
		GameObject down = GarageTest.At(menu, "DownMenu");
		Continue = MenuButton(down, "Continue");
		NewGame = MenuButton(down, "NewGame");
		Horizontal = down.AddComponent<HorizontalItemsMove>();
		// The order of `Horizontal.items` is the order of the bottom buttons, and
		// `MainMenuManager` rearranges it depending on whether a save exists.
		Horizontal.items = new[] { Continue.gameObject, NewGame.gameObject };
		Items = GarageTest.At(menu, "Settings/Items").transform;
		VerticalItemsMove vertical = Items.parent.gameObject.AddComponent<VerticalItemsMove>();
		ProfileName = GarageTest.At(menu, "ProfileName", typeof(Text)).GetComponent<Text>();
		Difficulty = GarageTest.At(menu, "ProfileName/Difficulty", typeof(Text)).GetComponent<Text>();
		LastSave = GarageTest.At(menu, "LastSave", typeof(Text)).GetComponent<Text>();
		CarLoader car = GarageTest.At(Root, "MenuCar").AddComponent<CarLoader>();
		// `SettingsDrawer` draws its rows under `Items` from the `SettingsConfig` text asset.
		Drawer = Scene.Add<SettingsDrawer>(menu, "PlaceToDraw", Items, "configFile", Resources.Load<TextAsset>("Config/SettingsConfig"),
			"verticalItemsMove", vertical, "horizontalItemsMove", Horizontal, "horizontalMoveBlocker", GarageTest.At(menu, "MoveBlocker"), "patchInfo", GarageTest.At(menu, "PatchInfo"));
		// `MainMenuManager` gets the car, the Continue button, both item movers and the profile
		// texts it fills.
		Manager = Scene.Add<MainMenuManager>(menu, "carLoader", car, "ButtonContinueCarrer", Continue, "horizontalItemsMove", Horizontal,
			"verticalItemsMove", vertical, "textProfileName", ProfileName, "textLastSave", LastSave);
	}

	/// <summary>
	/// A bottom-menu button with a `Text` child that holds a `Mark`.
	/// </summary>
	static Button MenuButton(GameObject parent, string name)
	{
		GameObject go = GarageTest.At(parent, name, typeof(Button), typeof(MainMenuDownMenuItem), typeof(DownMenuButton));
		GarageTest.At(go, "Text/Mark");
		go.transform.Find("Text").gameObject.AddComponent<Text>();
		return go.GetComponent<Button>();
	}

	public static void Profile(int index, string file, string text)
	{
		// The profile folder is created if needed, and the file is overwritten.
		string dir = Path.Combine(Application.persistentDataPath, "profile" + index);
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, file), text);
	}

	public static bool Exists(int index, string file)
	{
		return File.Exists(Path.Combine(Application.persistentDataPath, "profile" + index, file));
	}

	// Runs the player until running tweens and waits are over.
	public static void Settle()
	{
		Player.RunFrames(40);
	}

	// A button handler wired in the inspector.
	public void Press(string handler)
	{
		// Calls the handler by name through reflection, public or not, the way a button wired to
		// it would; it takes no arguments.
		typeof(MainMenuManager).GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Manager, null);
	}

	// The row of the drawn settings category with the given id, clicked.
	public void Click(string id)
	{
		Transform row = Items.Find(id);
		// A missing row fails the test here, before the `Select` call.
		Assert.NotNull(row);
		row.GetComponent<SettingsItemVertical>().Select();
		Settle();
	}

	// The row at the given position of the drawn settings category, clicked.
	public void ClickRow(int index)
	{
		Items.GetChild(index).GetComponent<SettingsItemVertical>().Select();
		Settle();
	}

	public string RowText(int index)
	{
		return Items.GetChild(index).Find("Text").GetComponent<Text>().text;
	}

	// The newest ask window under Ask, accepted.
	public void Accept()
	{
		// The last child of Ask is the newest window, so with several windows open it is the one
		// accepted.
		Ask.GetChild(Ask.childCount - 1).GetComponent<AskWindowBehaviour>().ButtonAccept();
		Settle();
	}
}

public class MenuTests : GameTest
{
	[Fact]
	public void MainMenuShowsTheProfileAndEnablesContinueWithASave()
	{
		// A profile with name, difficulty and last-save files, so the menu shows them and enables
		// Continue.
		MenuScene.Profile(0, "name.txt", "Anna");
		MenuScene.Profile(0, "difficulty.txt", "1");
		MenuScene.Profile(0, "lastSave.txt", "2026-03-01 9:15:00");
		var menu = new MenuScene();
		// The scene loader's progress stays blocked until the menu has set itself up, and is
		// released after settling.
		Assert.True(SceneLoader.BlockProgress);
		MenuScene.Settle();
		Assert.False(SceneLoader.BlockProgress);
		Assert.Equal("Anna", menu.ProfileName.text);
		Assert.Contains(Singleton<DifficultyHelper>.Instance.DifficultyLevelToString((DifficultyLevel)1), menu.Difficulty.text);
		Assert.Equal("2026-03-01 9:15:00", menu.LastSave.text);
		Assert.True(menu.Continue.interactable);
		// With a save present, Continue comes first among the bottom buttons.
		Assert.Same(menu.Continue.gameObject, menu.Horizontal.items[0]);

		// Without a save Continue is disabled and moves second.
		File.Delete(Path.Combine(SaveDir, "profile0", "lastSave.txt"));
		// Deleting the last-save file and refreshing disables Continue, moves New Game to the
		// front and shows "-" as the last save.
		menu.Manager.UpdatePlayerData();
		Assert.False(menu.Continue.interactable);
		Assert.Same(menu.NewGame.gameObject, menu.Horizontal.items[0]);
		Assert.Equal("-", menu.LastSave.text);
		Scene.NoExceptions();
	}

	// New game from the main menu, then one of the difficulty window's buttons.
	static MenuScene NewGame(string choice)
	{
		// Presses the New Game handler, then clicks the button at the index of `choice` in the
		// difficulty window. `choice` must be one of the four names listed, in the order the
		// window lays out its four buttons.
		var menu = new MenuScene();
		MenuScene.Settle();
		menu.Press("loader");
		MenuScene.Settle();
		Transform buttons = menu.Root.transform.Find("Canvas/DifficultyMenu/Content/Buttons");
		Assert.Equal(4, buttons.childCount);
		int index = Array.IndexOf(new[] { "Normal", "NormalWOTutorial", "Sandbox", "Expert" }, choice);
		buttons.GetChild(index).GetComponent<ButtonAction>().SimulateClick();
		return menu;
	}

	[Fact]
	public void NewExpertGameStoresTheDifficultyCompletesTutorialsAndLoadsTheGarage()
	{
		MenuScene.Profile(0, "name.txt", "Anna");
		// Old inventory, upgrade and garage look files are written so the test can show that a new
		// game deletes them.
		foreach (string file in new[] { "inventory.dat", "upgrades.dat", "garageLook.dat" }) MenuScene.Profile(0, file, "old");
		NewGame("Expert");
		Assert.Equal(((int)DifficultyLevel.Expert).ToString(), File.ReadAllText(Path.Combine(SaveDir, "profile0", "difficulty.txt")));
		Assert.Equal((int)DifficultyLevel.Expert, GlobalData.GetProfileDifficultyLevel());
		// An Expert game stores its level in `difficulty.txt` and in `GlobalData`, removes all
		// three old files, and writes a tutorial save with every tutorial marked complete.
		Assert.False(MenuScene.Exists(0, "inventory.dat") || MenuScene.Exists(0, "upgrades.dat") || MenuScene.Exists(0, "garageLook.dat"));
		Assert.True(MenuScene.Exists(0, "tutorial.dat"));
		Assert.All(new NewTutorialManagerData().Load(0).tutorials, Assert.True);
		Assert.True(Player.RunUntilSceneLoaded("garage", 200));
		Scene.NoExceptions();
	}

	[Fact]
	public void NewNormalGameWithTutorialDeletesTheTutorialSave()
	{
		MenuScene.Profile(0, "name.txt", "Anna");
		// A tutorial save with twenty flags, all false by default, so the test can show that a
		// normal game with tutorial deletes it.
		new NewTutorialManagerData { tutorials = new bool[20] }.Save(0);
		NewGame("Normal");
		Assert.False(MenuScene.Exists(0, "tutorial.dat"));
		Assert.False(Singleton<TutorialManager>.Instance.TutorialIsComplete(0));
		Assert.Equal(((int)DifficultyLevel.Normal).ToString(), File.ReadAllText(Path.Combine(SaveDir, "profile0", "difficulty.txt")));
		Assert.True(Player.RunUntilSceneLoaded("garage", 200));
	}

	[Fact]
	public void NewGameAsksForAProfileNameFirstAndConfirmsOverASave()
	{
		var menu = new MenuScene();
		MenuScene.Settle();
		menu.Press("loader");
		// No profile name exists yet, so the first press opens the name prompt instead of the
		// difficulty window.
		Transform window = menu.Ask.GetChild(0);
		Assert.Equal("InputWindow(Clone)", window.name);
		window.Find("InputField").GetComponent<InputField>().text = "Bob";
		menu.Accept();
		Assert.Equal("Bob", File.ReadAllText(Path.Combine(SaveDir, "profile0", "name.txt")));
		Assert.Equal("Bob", menu.ProfileName.text);

		// Once a last-save file exists, pressing New Game asks for confirmation first. The
		// difficulty menu opens only after that ask is accepted.
		MenuScene.Profile(0, "lastSave.txt", "2026-03-01 9:15:00");
		menu.Press("loader");
		Assert.False(menu.Root.transform.Find("Canvas/DifficultyMenu").gameObject.activeSelf);
		menu.Accept();
		Assert.True(menu.Root.transform.Find("Canvas/DifficultyMenu").gameObject.activeSelf);
		Scene.NoExceptions();
	}

	[Fact]
	public void LeavingTheMenuDoesNotSaveLeavingTheGarageSavesAndGoesThroughTheLoadingScreen()
	{
		GlobalData.SetProfileDifficultyLevel((int)DifficultyLevel.Normal);
		MenuScene.Managers(SceneType.Menu);
		// Leaving a Menu-type scene writes neither `GlobalData.dat` nor `tutorial.dat`.
		GameManager.Get().SelectSceneToLoad("garage", SceneType.Garage);
		Assert.True(Player.RunUntilSceneLoaded("garage", 100));
		Assert.False(MenuScene.Exists(0, "GlobalData.dat"));
		Assert.False(MenuScene.Exists(0, "tutorial.dat"));

		// The player is reset and the managers are rebuilt as a Garage scene, so that leaving it
		// triggers the save.
		Player.Reset();
		MenuScene.Managers(SceneType.Garage);
		GameManager.Get().SelectSceneToLoad("Junkyard", SceneType.Junkyard);
		Assert.True(Player.RunUntilSceneLoaded("Junkyard", 100));
		// The log line shows that the move went through the `SceneLoader` scene. Two frames later
		// no `SceneLoader` is left.
		Assert.Contains("[Player] scene SceneLoader loaded", Debug.lines);
		Assert.True(MenuScene.Exists(0, "GlobalData.dat"));
		Assert.True(MenuScene.Exists(0, "tutorial.dat"));
		Player.RunFrames(2);
		Assert.Null(Object.FindObjectOfType<SceneLoader>());
		Scene.NoExceptions();
	}

	// The credits scene as the inspector joins it: a crawling text with its end flag below the screen.
	static Credits credits;
	/// <summary>
	/// A handler for `sceneLoaded` that builds the credits objects only when the loaded scene is
	/// Credits. It stores the `Credits` component in the static field so the tests can reach it
	/// after the load. The end flag starts 200 units below, and the speed of 2000 brings it up
	/// quickly.
	/// </summary>
	static void BuildCredits(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
	{
		if (scene.name != "Credits") return;
		new GameObject("GameManager", typeof(GameManager));
		new GameObject("ScreenFader", typeof(ScreenFader));
		var go = new GameObject("Credits");
		GameObject flag = Scene.Child(go, "End");
		flag.transform.localPosition = new Vector3(0f, -200f, 0f);
		credits = Scene.Add<Credits>(go, "crawling", true, "speed", 2000f, "endFlag", flag);
	}

	// From the main menu's Credits button to the credits scene, which holds the loading screen until it is ready.
	void OpenCredits()
	{
		var menu = new MenuScene();
		MenuScene.Settle();
		menu.Press("LoadCredits");
		Assert.True(Player.RunUntilSceneLoaded("Credits", 100));
		// One frame after the load, the credits scene still holds the loader. 60 frames later the
		// loader is released and gone.
		Player.RunFrames(1);
		Assert.True(SceneLoader.BlockProgress);
		Assert.NotNull(Object.FindObjectOfType<SceneLoader>());
		Player.RunFrames(60);
		Assert.False(SceneLoader.BlockProgress);
		Assert.Null(Object.FindObjectOfType<SceneLoader>());
	}

	[Fact]
	public void CreditsRollToTheEndThenReturnToTheMenu()
	{
		// The handler must be attached before the credits load and removed in `finally`; otherwise
		// it would stay on `SceneManager.sceneLoaded` for every later test.
		SceneManager.sceneLoaded += BuildCredits;
		try
		{
			OpenCredits();
			Assert.True(Player.RunUntilSceneLoaded("Menu", 400));
			// The credits have crawled upward before the menu came back.
			Assert.True(credits.transform.position.y > 0f);
			Scene.NoExceptions();
		}
		finally { SceneManager.sceneLoaded -= BuildCredits; }
	}

	[Fact]
	public void CancelLeavesTheCredits()
	{
		SceneManager.sceneLoaded += BuildCredits;
		try
		{
			OpenCredits();
			// Speed 0 stops the crawl, so only the cancel button can leave. 150 frames later the
			// Credits scene is still active.
			Rig.Set(credits, "speed", 0f);
			Player.RunFrames(150);
			Assert.Equal("Credits", SceneManager.GetActiveScene().name);
			Rewired.ReInput.players.GetPlayer(0).SetButton("UICancel", true);
			Assert.True(Player.RunUntilSceneLoaded("Menu", 100));
		}
		finally { SceneManager.sceneLoaded -= BuildCredits; Rewired.ReInput.players.GetPlayer(0).SetButton("UICancel", false); }
	}
}

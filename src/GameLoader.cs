/*
 * Drives the garage scene's startup and saving as a singleton MonoBehaviour. Awake blocks scene
 * progress and records the instance. Start runs PrepareGame, which waits for bundles, localization
 * and inventory, then either runs Load or marks itself ready, and finally unblocks the scene once
 * isReady is true. Load picks one of three restore paths: it restores the game itself for
 * difficulty Off with tutorials done, hands off to the difficulty manager's custom load or
 * LoadForDifficultyLevel for other levels, and runs LoadForTutorial while tutorials remain. Save
 * writes the same per-profile files that these paths read back, such as carlifter{i}.dat,
 * machines.dat and unlockedPositions.dat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using System.IO;
using System.Security.Cryptography;
using Malee;

public class GameLoader : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and returned by Get; it stays null until an instance has woken.
	/// </summary>
	private static GameLoader m_instance = null;

	/// <summary>
	/// Polled by PrepareGame. Load sets it false at its start, and the load methods here set it
	/// true once cars, lifters and the fade are under way.
	/// </summary>
	[HideInInspector]
	public bool isReady;
	/// <summary>
	/// Iterated in index order by the load paths and Save. LoadForTutorial indexes 0 and 1 directly
	/// when seeding default cars, so it needs at least two entries.
	/// </summary>
	public CarLoader[] carLoader;
	/// <summary>
	/// Index i pairs with the file carlifter{i}.dat in the profile folder; Save writes every entry,
	/// while the load loops skip inactive ones.
	/// </summary>
	public CarLifter[] carLifter;

	[Header("Load parameters")]
	public bool loadOnStart = true;
	public bool loadWithFader = true;
	public GameObject fader;
	public GarageLevel garageLevel;

	/// <summary>
	/// False while Save runs and true once it reaches its end, so other code can poll for
	/// completion.
	/// </summary>
	[HideInInspector]
	public bool SaveComplete = false;

	/// <summary>
	/// Multiplied by 4 before each fade, giving a 2-second pause.
	/// </summary>
	float CONST_WAIT_TO_FADEOUT = 0.5f;

	void Awake()
	{
		// Held true until PrepareGame or a load path clears it, so the scene loader's progress
		// waits for this loader.
		SceneLoader.BlockProgress = true;
		if(loadOnStart)
		{
			CarLoaderPlaces.Get().DisableLoadOnStartOnAllCarLoaders();
		}
		m_instance = this;
		// The product is a long; the int cast keeps its low 32 bits, so the seed changes from run
		// to run.
		UnityEngine.Random.InitState((int)(Environment.TickCount * DateTime.Now.Ticks));
		isReady = false;
	}

	void Start()
	{
		StartCoroutine(PrepareGame());
	}

	IEnumerator PrepareGame()
	{
		// Each wait loop is skipped when its service instance is null, so a missing service does
		// not stall startup; otherwise it polls once per frame until the service reports ready.
		while(Singleton<CarBundleLoader>.Instance != null && Singleton<CarBundleLoader>.Instance.Ready == false)
		{
			yield return new WaitForEndOfFrame();
		}

		while(Localization.Instance != null && Localization.Instance.IsReady == false)
		{
			yield return new WaitForEndOfFrame();
		}

		while(GameInventory.Get() != null && GameInventory.Get().IsReady == false)
		{
			yield return new WaitForEndOfFrame();
		}

		// update profile save
		ProfileManager.Get().Load();

		// deactivate all objects when car lifter is empty 
		CarLoaderPlaces.Get().PrepareWithoutLoad();

		// Mounting and unmounting are enabled only after the profile is loaded and the car places
		// are prepared.
		GameManager.CanMount = true;
		GameManager.CanUnmount = true;

		// set default jukebox disk
		if(!loadOnStart)
		{
			if(Jukebox.Get() != null)
			{
				Jukebox.Get().PrepareDefaultJukebox();
			}
		}

		// Each stat refreshes in its own coroutine, so the display starts updating before loading
		// finishes; the load paths refresh the stats again after saves are applied.
		StartCoroutine(UIManager.Get().RefreshStatsUI("Money"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Experience"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Orders"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Level"));

		if (loadOnStart)
		{
			// Load runs as a separate coroutine and reports completion only through isReady, which
			// the loop below polls one frame at a time.
			StartCoroutine(Load());
		}
		else
		{
			isReady = true;
		}
		while(isReady == false)
		{
			yield return new WaitForEndOfFrame();
		}
		// check for game mode
		if(!GameMode.Get().CompareWithCurrentMode(gameMode.UI))
		{
			// Any mode other than UI is switched to Garage; UI mode is left as it is.
			GameMode.Get().SetCurrentMode(gameMode.Garage);
		}
		// Scene progress and the global ready flag are released only after loading reports ready.
		SceneLoader.BlockProgress = false;
		GameManager.IsGameReady = true;
	}

	public IEnumerator Load()
	{
		// Both ready flags drop first, so anything polling them waits while a reload runs. The
		// screen stays black until the fade near the end.
		isReady = false;
		GameManager.IsGameReady = false;
		ScreenFader.Get().SetBlack();
		
		Singleton<TutorialManager>.Instance.Load();

		// wait for camera load
		while(Camera.main.gameObject.GetComponent<FPSCamera>().IsReady == false)
		{
			yield return new WaitForEndOfFrame();
		}

        // Benchmark mode hands control to the Benchmark component and stops here; otherwise that
        // component is removed.
        if (GameManager.BenchmarkActive)
        {
            StartCoroutine(Benchmark.Get().RunBenchmark());
            yield break;
        }
        else
        {
            Destroy(GetComponent<Benchmark>());
        }

        // Global data must load before the difficulty is read from the profile, because the chosen
        // level decides the restore path below.
        GlobalData.Load();
        Singleton<DifficultyManager>.Instance.SetDifficultyLevel((DifficultyLevel)GlobalData.GetProfileDifficultyLevel());

		// chose for load mode
		if(Singleton<DifficultyManager>.Instance.GetDifficultyLevel() != DifficultyLevel.Off)
		{
			// Any level other than Off leaves Load here. Either the difficulty manager restores
			// the game itself or LoadForDifficultyLevel runs the full restore.
			if(Singleton<DifficultyManager>.Instance.UseCustomLoad())
			{
				Singleton<DifficultyManager>.Instance.CustomLoad();
			}
			else
			{
				StartCoroutine(LoadForDifficultyLevel());
			}
			yield break;
		}
		else
		{
			// With difficulty Off, the level is activated now and again after orders are loaded.
			Singleton<DifficultyManager>.Instance.ActivateDifficultyLevel();
		}

		// Dev mode is reassigned on every load, so switching away from the named profile turns it
		// off again.
		if(ProfileManager.Get().GetSelectedProfileName() == "DevTester")
		{
			DevSettings.DevMode = true;
		}
		else
		{
			DevSettings.DevMode = false;
		}

		// This profile has its tutorials completed, so the check below never routes it to
		// LoadForTutorial.
		if(ProfileManager.Get().GetSelectedProfileName() == "cms2018promo")
		{
			Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		}

		// check for tutorial
		if(!Singleton<TutorialManager>.Instance.AllTutorialsComplete())
		{
			// Unfinished tutorials switch to the tutorial restore path and show a warning; nothing
			// below runs.
			StartCoroutine(LoadForTutorial());
			UIManager.Get().Show("TutorialWarning");
			yield break;
		}

		// set default jukebox disk
		if(Jukebox.Get() != null)
		{
			Jukebox.Get().LoadData();
		}

		NewCarLifterData cld = new NewCarLifterData();

		// prepare with saves
		Singleton<UpgradeSystem>.Instance.LoadSave();

		// inventory
		GroupInventory.Get().Load();

		// machines
		LoadMachines();

		Inventory.Get().Load();
		Warehouse.Get().Load();

		StartCoroutine(UIManager.Get().PrepareInventory());

		// Pending items are added after the saved inventory loads, then the pending list is
		// cleared so they are added only once.
		if(Singleton<TempInventory>.Instance.GetItemsCount() > 0)
		{
			List<NewInventoryItem> newItems = Singleton<TempInventory>.Instance.GetListOfItems();
			Inventory.Get().Add(newItems);
			Singleton<TempInventory>.Instance.CleanListOfItems();
		}

		CarLoaderPlaces.Get().Load();

		// The garage look is read from file, one frame passes, and then the garage is built. Cars
		// are not touched until the garage reports ready.
		GarageLook.Get().LoadFromFile();
		yield return new WaitForEndOfFrame();
		garageLevel.PrepareGarage();
		// wait for garage
		while (garageLevel.IsReady == false)
		{
			yield return new WaitForEndOfFrame();
		}
		// load cars 
		for (int i = 0; i < carLoader.Length; ++i)
		{
			// Each loader's current car is removed before its saved one is read. Loaders are
			// filled one at a time, and each is waited for before the next one starts.
			carLoader[i].DeleteCar();
			carLoader[i].LoadCarFromFile();

			// wait for load car
			while (carLoader[i].IsLoadedFromFile() == false)
			{
				yield return new WaitForEndOfFrame();
			}

			if(carLoader[i].GetSaveName() == GlobalData.SelectedCarLoader)
			{
				// Mileage driven elsewhere is added to the selected car only, then zeroed so it
				// applies once. For example, 12000 plus 150 gives 12150, and NewMileage becomes 0.
				if(GlobalData.NewMileage != 0)
				{
					carLoader[i].SetMileage(carLoader[i].GetMileage() + GlobalData.NewMileage);
					GlobalData.NewMileage = 0;
				}

				// When the pending test is ExamineReport, the examine type is set to TestDrive
				// before that screen is shown.
				if(GlobalData.TestToShow == "ExamineReport")
				{
					GameScript.Get().SetCurrentExamineType(ExamineType.TestDrive);
						
					UIManager.Get().Show(GlobalData.TestToShow);
				}
			}
		}

		NewUnlockedPosition nup = new NewUnlockedPosition();
		// The result of Load replaces nup, and its positions go into GlobalData.
		nup = nup.Load(ProfileManager.Get().GetSelectedProfile(), "unlockedPositions.dat");
		GlobalData.SetUnlockedPositions(nup.position);

		// activate difficulty level
		Singleton<DifficultyManager>.Instance.ActivateDifficultyLevel();

		// load orders
		OrderGenerator.Get().Load();
		// Each named profile gets its starting experience and money only while its experience is
		// 0, and the grant makes experience non-zero, so later loads skip it. For example, a fresh
		// profile in the second check gains 2000 experience and 4000 money once.
		if(ProfileManager.Get().GetSelectedProfileName() == "cms2018promo" && GlobalData.GetPlayerExp() == 0)
		{
			GlobalData.AddPlayerExp(50000);
			GlobalData.AddPlayerMoney(500000);
		}
		if(ProfileManager.Get().GetSelectedProfileName() == "cms2018stage1" && GlobalData.GetPlayerExp() == 0)
		{
			GlobalData.AddPlayerExp(2000);
			GlobalData.AddPlayerMoney(4000);
		}
		if(ProfileManager.Get().GetSelectedProfileName() == "cms2018stage2" && GlobalData.GetPlayerExp() == 0)
		{
			GlobalData.AddPlayerExp(8000);
			GlobalData.AddPlayerMoney(50000);
		}
		if(ProfileManager.Get().GetSelectedProfileName() == "cms2018stage3" && GlobalData.GetPlayerExp() == 0)
		{
			GlobalData.AddPlayerExp(13000);
			GlobalData.AddPlayerMoney(150000);
		}
		StartCoroutine(UIManager.Get().RefreshStatsUI("Money"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Experience"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Orders"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Level"));

		// get new position 
		for(int i = 0; i < carLifter.Length; ++i)
		{
            // Inactive lifters are skipped, so their files are not read here.
            if(!carLifter[i].gameObject.activeSelf)
            {
                continue;
            }
			// cld is replaced with each file's data; its lifterData is applied only after the
			// lifter stops moving.
			cld = cld.Load(ProfileManager.Get().GetSelectedProfile(), "carlifter"+ i +".dat");
		
			// wait for any move
			while(carLifter[i].isMoving)
			{
				yield return new WaitForEndOfFrame();
			}

			// A lifter with no connected car loader is set to 0 instead of its saved position.
			if(carLifter[i].GetConnectedCarLoader() == null)
			{
				carLifter[i].InstantSet(0);
			}
			else
			{
				carLifter[i].InstantSet(cld.lifterData);
			}
		}

		// Scene progress is released before the 2-second pause and the fade.
		SceneLoader.BlockProgress = false;
		yield return new WaitForSeconds(CONST_WAIT_TO_FADEOUT * 4.0f);
		ScreenFader.Get().FadeTo(2.0f, 1.0f, 0.0f, false, true);

		// The ready flags are set right after the fade starts, not when it ends.
		isReady = true;
		GameManager.IsGameReady = true;

		// The DLC error appears only once tutorials are complete, half a second after the ready
		// flags are set.
		if(Singleton<TutorialManager>.Instance.AllTutorialsComplete() && Singleton<DLCError>.Instance.ShouldShow())
		{
			yield return new WaitForSeconds(0.5f);
			Singleton<DLCError>.Instance.Show();
		}
		// wait for end of show
		while(ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}

		// The backup is taken only after the fader has stopped running.
		ProfileManager.Get().BackupSave();
	}

	/// <summary>
	/// Restore path for difficulty levels other than Off that use no custom load. It follows Load's
	/// restore but lets the DisableTutorial setting skip the tutorial route. It reloads global data
	/// after the cars and unlocked positions, activates the level after orders, and builds the
	/// garage a second time when the difficulty manager asks.
	/// </summary>
	public IEnumerator LoadForDifficultyLevel()
	{
		// check for tutorial
		if(!Singleton<DifficultyManager>.Instance.IsSettingActive("DisableTutorial") && !Singleton<TutorialManager>.Instance.AllTutorialsComplete())
		{
			// The tutorial route is taken only when the DisableTutorial setting is off and
			// tutorials remain.
			StartCoroutine(LoadForTutorial());
			UIManager.Get().Show("TutorialWarning");
			yield break;
		}

		// set default jukebox disk
		if(Jukebox.Get() != null)
		{
			Jukebox.Get().LoadData();
		}

		NewCarLifterData cld = new NewCarLifterData();

		// prepare with saves
		Singleton<UpgradeSystem>.Instance.LoadSave();

		// inventory
		GroupInventory.Get().Load();

		// machines
		LoadMachines();

		Inventory.Get().Load();
		Warehouse.Get().Load();

		StartCoroutine(UIManager.Get().PrepareInventory());

		if(Singleton<TempInventory>.Instance.GetItemsCount() > 0)
		{
			List<NewInventoryItem> newItems = Singleton<TempInventory>.Instance.GetListOfItems();
			Inventory.Get().Add(newItems);
			Singleton<TempInventory>.Instance.CleanListOfItems();
		}

		CarLoaderPlaces.Get().Load();

		GarageLook.Get().LoadFromFile();
		yield return new WaitForEndOfFrame();
		garageLevel.PrepareGarage();
		// wait for garage
		while (garageLevel.IsReady == false)
		{
			yield return new WaitForEndOfFrame();
		}

		// load cars 
		for (int i = 0; i < carLoader.Length; ++i)
		{
			carLoader[i].DeleteCar();
			carLoader[i].LoadCarFromFile();

			// wait for load car
			while (carLoader[i].IsLoadedFromFile() == false)
			{
				yield return new WaitForEndOfFrame();
			}

			if(carLoader[i].GetSaveName() == GlobalData.SelectedCarLoader)
			{
				if(GlobalData.NewMileage != 0)
				{
					carLoader[i].SetMileage(carLoader[i].GetMileage() + GlobalData.NewMileage);
					GlobalData.NewMileage = 0;
				}

				if(GlobalData.TestToShow == "ExamineReport")
				{
					GameScript.Get().SetCurrentExamineType(ExamineType.TestDrive);
						
					UIManager.Get().Show(GlobalData.TestToShow);
				}
			}
		}

		NewUnlockedPosition nup = new NewUnlockedPosition();
		nup = nup.Load(ProfileManager.Get().GetSelectedProfile(), "unlockedPositions.dat");
		GlobalData.SetUnlockedPositions(nup.position);

		// load global data
		GlobalData.Load();

		// load orders
		OrderGenerator.Get().Load();

		// activate difficulty level
		Singleton<DifficultyManager>.Instance.ActivateDifficultyLevel();

		// Activating the level can require a garage refresh, so PrepareGarage runs again when
		// NeedsGarageRefresh says so.
		if(Singleton<DifficultyManager>.Instance.NeedsGarageRefresh())
		{
			garageLevel.PrepareGarage();
		}

		StartCoroutine(UIManager.Get().RefreshStatsUI("Money"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Experience"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Orders"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Level"));

		// get new position 
		for(int i = 0; i < carLifter.Length; ++i)
		{
            if(!carLifter[i].gameObject.activeSelf)
            {
                continue;
            }
			cld = cld.Load(ProfileManager.Get().GetSelectedProfile(), "carlifter"+ i +".dat");
		
			// wait for any move
			while(carLifter[i].isMoving)
			{
				yield return new WaitForEndOfFrame();
			}

			if(carLifter[i].GetConnectedCarLoader() == null)
			{
				carLifter[i].InstantSet(0);
			}
			else
			{
				carLifter[i].InstantSet(cld.lifterData);
			}
		}

		SceneLoader.BlockProgress = false;
		yield return new WaitForSeconds(CONST_WAIT_TO_FADEOUT * 4.0f);
		ScreenFader.Get().FadeTo(2.0f, 1.0f, 0.0f, false, true);

		isReady = true;
		GameManager.IsGameReady = true;

		if(Singleton<TutorialManager>.Instance.AllTutorialsComplete() && Singleton<DLCError>.Instance.ShouldShow())
		{
			yield return new WaitForSeconds(0.5f);
			Singleton<DLCError>.Instance.Show();
		}

		// wait for end of show
		while(ScreenFader.Get().IsRunning())
		{
			yield return new WaitForEndOfFrame();
		}

		ProfileManager.Get().BackupSave();
	}

	/// <summary>
	/// Test setup that reads no saves. It completes tutorials, unlocks every upgrade, grants 10000
	/// experience and 500000 money, and prepares the garage without waiting for it.
	/// GameManager.IsGameReady is set before the 2-second pause, and isReady after the fade starts.
	/// </summary>
	public IEnumerator LoadTestMode()
	{
		Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		 // prepare with saves
		Singleton<UpgradeSystem>.Instance.UnlockAll();

		DevSettings.DevMode = false;
        GlobalData.AddPlayerExp(10000);
        GlobalData.AddPlayerMoney(500000);
        StartCoroutine(UIManager.Get().RefreshStatsUI("Money"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Experience"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Orders"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Level"));

		garageLevel.PrepareGarage();

		SceneLoader.BlockProgress = false;
		GameManager.IsGameReady = true;
		yield return new WaitForSeconds(CONST_WAIT_TO_FADEOUT * 4.0f);
		ScreenFader.Get().FadeTo(2.0f, 1.0f, 0.0f, false, true);
		isReady = true;
	}
	/// <summary>
	/// Restore path used while tutorials remain. Upgrades are all unlocked rather than read from
	/// the save. If the car loaders load nothing, two default cars are seeded onto the first two
	/// lifter places, and the first tutorial is shown 2 seconds after the fade starts.
	/// </summary>
	public IEnumerator LoadForTutorial()
	{
		// set default jukebox disk
		if(Jukebox.Get() != null)
		{
			Jukebox.Get().LoadData();
		}

		NewCarLifterData cld = new NewCarLifterData();

		// prepare with saves
		Singleton<UpgradeSystem>.Instance.UnlockAll();

		// inventory
		GroupInventory.Get().Load();

		// machines
		LoadMachines();

		Inventory.Get().Load();
		Warehouse.Get().Load();

		StartCoroutine(UIManager.Get().PrepareInventory());

		if(Singleton<TempInventory>.Instance.GetItemsCount() > 0)
		{
			List<NewInventoryItem> newItems = Singleton<TempInventory>.Instance.GetListOfItems();
			Inventory.Get().Add(newItems);
			Singleton<TempInventory>.Instance.CleanListOfItems();
		}

		CarLoaderPlaces.Get().Load();

		yield return new WaitForEndOfFrame();

		GarageLook.Get().LoadFromFile();
		yield return new WaitForEndOfFrame();
		garageLevel.PrepareGarage();
		// wait for garage
		while (garageLevel.IsReady == false)
		{
			yield return new WaitForEndOfFrame();
		}

		// load cars 
		bool allCarLoadersEmpty = true;
		for (int i = 0; i < carLoader.Length; ++i)
		{
			carLoader[i].DeleteCar();

			carLoader[i].LoadCarFromFile();

			// wait for load car
			while (carLoader[i].IsLoadedFromFile() == false)
			{
				// The flag clears only when some loader needs at least one frame to finish.
				// Loaders that report loaded right after LoadCarFromFile leave it true.
				allCarLoadersEmpty = false;
				yield return new WaitForEndOfFrame();
			}

			if(carLoader[i].GetSaveName() == GlobalData.SelectedCarLoader)
			{
				if(GlobalData.TestToShow == "ExamineReport")
				{
					GameScript.Get().SetCurrentExamineType(ExamineType.TestDrive);
					UIManager.Get().Show(GlobalData.TestToShow);
				}
			}
		}

		// if not - load first default car
		if(allCarLoadersEmpty)
		{
			Debug.Log("Load tutorial car");
			// Loader 0 gets a car by key and is waited for, then it is moved onto CarLifter1 and
			// given the CarDebug auction test state.
			StartCoroutine(carLoader[0].LoadCar("car_boltcape"));

			while(carLoader[0].IsCarLoaded() == false)
			{
				yield return new WaitForEndOfFrame();
			}

			CarLoaderPlaces.Get().ChangeGroundPosition(carLoader[0], -1, CarPlace.CarLifter1);

			CarDebug cd = carLoader[0].gameObject.GetComponent<CarDebug>();
			cd.Test_AuctionCar();
			// Loader 1's ConfigVersion is set before its car loads; the car then goes to
			// CarLifter2 with a random color.
			carLoader[1].ConfigVersion = 1;

			StartCoroutine(carLoader[1].LoadCar("car_mayenm3"));

			while(carLoader[1].IsCarLoaded() == false)
			{
				yield return new WaitForEndOfFrame();
			}

			CarLoaderPlaces.Get().ChangeGroundPosition(carLoader[1], -1, CarPlace.CarLifter2);
			
			carLoader[1].SetRandomCarColor();
		}

		NewUnlockedPosition nup = new NewUnlockedPosition();
		nup = nup.Load(ProfileManager.Get().GetSelectedProfile(), "unlockedPositions.dat");
		GlobalData.SetUnlockedPositions(nup.position);

		// load global data
		GlobalData.Load();

		// load orders
		OrderGenerator.Get().Load();

		StartCoroutine(UIManager.Get().RefreshStatsUI("Money"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Experience"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Orders"));
		StartCoroutine(UIManager.Get().RefreshStatsUI("Level"));

		// get new position 
		for(int i = 0; i < carLifter.Length; ++i)
		{
            if(!carLifter[i].gameObject.activeSelf)
            {
                continue;
            }
			cld = cld.Load(ProfileManager.Get().GetSelectedProfile(), "carlifter"+ i +".dat");

			// wait for any move
			while(carLifter[i].isMoving)
			{
				yield return new WaitForEndOfFrame();
			}

			// Unlike the other paths, the saved position is applied even when no car loader is
			// connected.
			carLifter[i].InstantSet(cld.lifterData);
		}

		SceneLoader.BlockProgress = false;
		// Here IsGameReady is set before the 2-second pause, and isReady only after the fade
		// starts.
		GameManager.IsGameReady = true;

		yield return new WaitForSeconds(2.0f);
		ScreenFader.Get().FadeTo(2.0f, 1.0f, 0.0f, false, true);
		isReady = true;

		yield return new WaitForSeconds(2.0f);

		// Tutorial 0 is shown 2 seconds after the fade starts, and then the save is backed up.
		Singleton<TutorialManager>.Instance.ShowTutorial(0);
		ProfileManager.Get().BackupSave();
	}

		/// <summary>
		/// Writes the current state to the selected profile in a fixed order and returns true when
		/// it reaches the end, with SaveComplete bracketing the whole run. Machines go through
		/// SaveMachines, and the save date and popup come last.
		/// </summary>
		public bool Save()
		{
		SaveComplete = false;
			bool result = Singleton<TutorialManager>.Instance.Save();

			for(int i = 0; i < carLoader.Length; ++i)
			{
				carLoader[i].SaveCarToFile();
			}
			SaveMachines();

			if(Jukebox.Get())
			{
				Jukebox.Get().Save();
			}

			NewCarLifterData cld = new NewCarLifterData();
			
			CarLoaderPlaces.Get().Save();
			// Every lifter index is written, active or not, so each index the load loops read has
			// a file.
			for(int i = 0; i < carLifter.Length; ++i)
			{
				cld.lifterData = carLifter[i].GetPosForSave();
				cld.Save(ProfileManager.Get().GetSelectedProfile(), "carlifter" + i + ".dat");
			}

			OrderGenerator.Get().Save();
			result = GlobalData.Save();

			NewUnlockedPosition nup = new NewUnlockedPosition();
			nup.position = GlobalData.GetUnlockedPositions();
			result = nup.Save(ProfileManager.Get().GetSelectedProfile(), "unlockedPositions.dat");

			result = Warehouse.Get().Save();
			result = Inventory.Get().Save();

			result = GroupInventory.Get().Save();
			result = Singleton<UpgradeSystem>.Instance.Save();
			GarageLook.Get().SaveToFile();

			// For indices 0 to 167, each parking car-loader file in the profile folder ends up
			// containing "-" if it was missing or empty; files with other content are left
			// untouched.
			for(int i = 0; i < 168; ++i)
			{
				string path = Application.persistentDataPath + "/profile" + ProfileManager.Get().GetSelectedProfile() +"/" + "#ParkingLvl1CarLoader" + i + ".dat";

				
				if(File.Exists(path))
				{
					string carTextLoader = Helper.ReadAllText(path);
					if(string.IsNullOrEmpty(carTextLoader) || carTextLoader == "-")
					{
						File.WriteAllText(path,"-");
					}
				}
				else
				{
					// create a file
					FileStream fl = new FileStream(path, FileMode.OpenOrCreate);
					// The stream is closed before WriteAllText, which opens the same file again.
					fl.Close();
					File.WriteAllText(path,"-");
				}

			}

			// sets date of last save
			string dateOfSave = string.Format("{0:yyyy-MM-dd H:mm:ss}", DateTime.Now);
			// The save time is stored as local time, formatted as text yyyy-MM-dd H:mm:ss.
			ProfileManager.Get().SetSaveDateForCurrentProfile(dateOfSave);

			UIManager.Get().ShowPopup(Localization.Instance.Get("PopUp_SaveGame"), "M_SAVECOMPLETE", PopupType.Normal);
		SaveComplete = true;

			return true;
		}

	/// <summary>
	/// Gathers what each workshop machine holds from GameScript and writes it to machines.dat;
	/// LoadMachines reads the same fields back.
	/// </summary>
	void SaveMachines()
	{
		NewMachines m = new NewMachines();
		m.GroupOnEngineStand = GameScript.Get().GetGroupOnEngineStand();
		m.EngineStandAngle = GameScript.Get().GetEngineStandAngle();
		m.GroupOnWheelBalancer = GameScript.Get().GetGroupOnWheelBalancer();
		m.GroupOnTireChanger = GameScript.Get().GetGroupOnTireChanger();
		m.GroupOnTireChangerIsMounting = GameScript.Get().GetGroupOnTireChangerIsMounting();
		m.GroupOnSpringClamp = GameScript.Get().GetGroupOnSpringClamp();
		m.GroupOnSpringClampIsMounting = GameScript.Get().GetGroupOnSpringClampIsMounting();
		m.ItemOnBatteryCharger = GameScript.Get().GetItemOnBatteryCharger();
		m.Save(ProfileManager.Get().GetSelectedProfile(),"machines.dat");
	}

	/// <summary>
	/// Restores from machines.dat. The engine stand group is restored by a coroutine that may
	/// finish after this method returns, while the other machines are set directly.
	/// </summary>
	void LoadMachines()
	{
		NewMachines nm = new NewMachines();
		nm = nm.Load(ProfileManager.Get().GetSelectedProfile(),"machines.dat");
		StartCoroutine(GameScript.Get().SetGroupOnEngineStand(nm.GroupOnEngineStand));
		GameScript.Get().SetEngineStandAngle(nm.EngineStandAngle);
		GameScript.Get().SetGroupOnWheelBalancer(nm.GroupOnWheelBalancer,true);
		GameScript.Get().SetGroupOnTireChanger(nm.GroupOnTireChanger,true,nm.GroupOnTireChangerIsMounting);
		GameScript.Get().SetGroupOnSpringClamp(nm.GroupOnSpringClamp,true,nm.GroupOnSpringClampIsMounting);
		GameScript.Get().SetItemOnBatteryCharger(nm.ItemOnBatteryCharger,true);
	}

	/// <summary>
	/// Returns the instance recorded in Awake, or null if none has woken yet.
	/// </summary>
	public static GameLoader Get()
	{
		return m_instance;
	}



}

/*
 * Builds the garage's repair orders, turns an accepted order into a damaged car in the garage, and
 * saves both the open and the accepted lists. Update runs a timer and calls GenerateNewJob, which
 * reads per-level categories and subtypes from the ordersData INI, draws a car, categories and
 * subtypes, then adds the order to the jobs list and the UI; GenerateMission adds story orders
 * from the Missions resources in the same way. TakeJob and TakeMission are coroutines that load
 * the car into a free place, damage it (through PrepareJob, PreparePart and PrepareBodyParts, or
 * from the mission file), then move the order from jobs to selectedJobs. The GlobalData job
 * counter is raised and lowered alongside the jobs list, and LastUId supplies each id issued here.
 * Load and Save rebuild and write both lists to JobData.dat in the selected profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using INI;
using UnityEngine;

public class OrderGenerator : MonoBehaviour
{
	/// <summary>
	/// Seconds counted by Update since the last order was generated; it only grows while the
	/// GlobalData job counter is below the maximum.
	/// </summary>
	private float orderTimer;

	/// <summary>
	/// Threshold for orderTimer. It starts at 10, so the first order comes sooner, and is set to 30
	/// after each generated or taken order; Load restores the saved value.
	/// </summary>
	private float nextOrderTime = 10f;

	/// <summary>
	/// Orders shown on the board and not yet taken. IsCarInPreGeneratedJobs and the XP counters
	/// look only at this list.
	/// </summary>
	private List<Job> jobs = new List<Job>();

	/// <summary>
	/// Orders already taken, each tied to a car loader through carLoaderID; GetJobForCarLoader
	/// searches here.
	/// </summary>
	private List<Job> selectedJobs = new List<Job>();

	public int[] c_subTypeCount = new int[6] { 6, 2, 1, 1, 1, 2 };

	/// <summary>
	/// Position in this array is the category index: GenerateNewJob sets jobType flags by
	/// Array.IndexOf into it, and the flag array it builds has room for the first six names.
	/// </summary>
	public string[] c_typeName = new string[7] { "Engine", "Susp", "Brakes", "Exhaust", "Gearbox", "Body", "Mission" };

	/// <summary>
	/// Last id handed out. Every new order increments it before taking it, so ids count up from 1
	/// in a fresh profile and continue after the saved value once Load has run.
	/// </summary>
	private int LastUId;

	[SerializeField]
	private TextAsset ordersData;

	/// <summary>
	/// Creates one random order for the player's level and puts it on the board. The counter goes
	/// up by one first; then a target XP, a car, one or more categories, subtypes per category,
	/// per-part easy flags, condition, mileage and an optional bonus are chosen before the Job is
	/// added to jobs and the UI.
	/// </summary>
	public void GenerateNewJob()
	{
		if (jobs.Count > GlobalData.GetMaxOrdersAmount())
		{
			Debug.Log("No more job slots");
		}
		// Number of orders at or below the player's XP that must exist before orders above it are
		// made.
		int num = 6;
		int takeableJobCount = CheckHowMuchJobsForMyXP();
		bool[] array = new bool[6];
		List<string[]> list = new List<string[]>();
		int maxSubtypesPerCategory = 0;
		// Raises the GlobalData counter that Update compares with the maximum; CancelJob and
		// TakeMission lower it again.
		GlobalData.AddJob(1);
		int targetXp;
		// With fewer than 6 orders the player can already take, the order is set at the current
		// XP. Otherwise it is placed 3000 above the current XP if some order is already above it,
		// else 1500 above. Example: XP 2000, 6 takeable orders, none above: forXP becomes 3500.
		if (takeableJobCount < num)
		{
			targetXp = GlobalData.GetPlayerExp();
		}
		else if (CheckHowMuchJobsOverMyXP() > 0)
		{
			targetXp = GlobalData.GetPlayerExp() + 3000;
		}
		else
		{
			targetXp = GlobalData.GetPlayerExp() + 1500;
		}
		INIUnity iNIUnity = INIFile.ReadTextAssets(ordersData).ToINIUnity();
		List<CarsIdWithConfig> carsForLevel = new List<CarsIdWithConfig>();
		List<string> availableCategories = new List<string>();
		List<string[]> availableSubtypes = new List<string[]>();
		carsForLevel = CarBundleLoader.Instance.GetCarsForLevel(GlobalData.GetPlayerLevel());
		// Collects categories and subtypes from every level up to the current one, so lower-level
		// entries stay available and may appear more than once.
		for (int i = 1; i <= GlobalData.GetPlayerLevel(); i++)
		{
			string text = iNIUnity.GetString(i.ToString(), "AviableCarsOnLevel");
			text = iNIUnity.GetString(i.ToString(), "AviableCategorysOnLevel");
			if (!string.IsNullOrEmpty(text))
			{
				string[] levelCategories = text.Split(","[0]);
				foreach (string item in levelCategories)
				{
					availableCategories.Add(item);
				}
			}
			text = iNIUnity.GetString(i.ToString(), "AviableSubtypesOnLevel");
			if (!string.IsNullOrEmpty(text))
			{
				// Subtypes come as pairs in one flat list, e.g. "Engine,Oil,Brakes,General" gives
				// {Engine,Oil} and {Brakes,General}; j advances by 2 per pair.
				string[] levelSubtypes = text.Split(","[0]);
				for (int j = 0; j < levelSubtypes.Length; j += 2)
				{
					availableSubtypes.Add(new string[2] { levelSubtypes[j], levelSubtypes[j + 1] });
				}
			}
		}
		string carID;
		int ConfigVersion;
		// Picks a car and config version again until it matches no open order. If every car for
		// this level is already on the board, the first pick is kept.
		do
		{
			int index = UnityEngine.Random.Range(0, carsForLevel.Count);
			carID = carsForLevel[index].CarID;
			ConfigVersion = carsForLevel[index].ConfigVersion;
		}
		while (IsCarInPreGeneratedJobs(carID, ConfigVersion) && carsForLevel.Exists((CarsIdWithConfig x) => !IsCarInPreGeneratedJobs(x.CarID, x.ConfigVersion)));
		// Random HSV colour for the car body; ColorHSV converts it to a Unity Color.
		ColorHSV colorHSV = new ColorHSV(UnityEngine.Random.Range(0f, 256f), UnityEngine.Random.Range(0.1f, 1f), UnityEngine.Random.Range(0.1f, 0.8f));
		Color carColor = colorHSV.ToColor();
		// Upper bound for the number of categories by level, used as the exclusive maximum of the
		// integer Random.Range below.
		int categoryLimit = 1;
		if (GlobalData.GetPlayerLevel() <= 4)
		{
			categoryLimit = 1;
		}
		else if (GlobalData.GetPlayerLevel() <= 7)
		{
			categoryLimit = 2;
		}
		else if (GlobalData.GetPlayerLevel() <= 9)
		{
			categoryLimit = 3;
		}
		else if (GlobalData.GetPlayerLevel() > 9)
		{
			categoryLimit = 4;
		}
		// Random.Range with ints excludes the maximum and returns the minimum when both are equal.
		// So levels up to 7 get one category, levels 8–9 get one or two, and above level 9 one to
		// three.
		int categoryCount = UnityEngine.Random.Range(1, categoryLimit);
		int picksLeft = categoryCount;
		// categoryPool is the same list object as availableCategories, so removing a picked category here also removes
		// it from availableCategories. This keeps a category from being drawn twice.
		List<string> categoryPool = availableCategories;
		for (; picksLeft > 0; picksLeft--)
		{
			string category = categoryPool[UnityEngine.Random.Range(0, categoryPool.Count)];
			// Marks the chosen category in the flag array that becomes job.jobType.
			array[Array.IndexOf(c_typeName, category)] = true;
			categoryPool.Remove(category);
		}
		// maxSubtypesPerCategory caps how many subtypes each chosen category may get. Above level 9, fewer
		// categories allow more subtypes each, for example 1 category allows up to 6.
		if (GlobalData.GetPlayerLevel() == 1)
		{
			maxSubtypesPerCategory = 1;
		}
		else if (GlobalData.GetPlayerLevel() <= 4)
		{
			maxSubtypesPerCategory = 2;
		}
		else if (GlobalData.GetPlayerLevel() <= 7)
		{
			maxSubtypesPerCategory = 2;
		}
		else if (GlobalData.GetPlayerLevel() <= 9)
		{
			maxSubtypesPerCategory = 3;
		}
		else
		{
			if (categoryCount == 5)
			{
				maxSubtypesPerCategory = 3;
			}
			if (categoryCount == 4)
			{
				maxSubtypesPerCategory = 3;
			}
			if (categoryCount == 3)
			{
				maxSubtypesPerCategory = 4;
			}
			if (categoryCount == 2)
			{
				maxSubtypesPerCategory = 5;
			}
			if (categoryCount == 1)
			{
				maxSubtypesPerCategory = 6;
			}
		}
		int jobPartCount = 0;
		int arrayIndex = 0;
		// subtypePool is the same object as availableSubtypes, so each drawn subtype pair is removed and cannot
		// repeat within this order.
		List<string[]> subtypePool = availableSubtypes;
		// Walks the flags in c_typeName order, so the parts of an order are grouped by category in
		// that order.
		foreach (bool flag in array)
		{
			if (flag)
			{
				int index = arrayIndex;
				// Counts the subtypes of this category still in the pool. The pick count below
				// lies between 1 and min(maxSubtypesPerCategory, subtypesLeft). Example: cap 2 and
				// 3 left gives Range(1, 3), so 1 or 2.
				int subtypesLeft = subtypePool.Count((string[] x) => x[0] == c_typeName[index]);
				picksLeft = UnityEngine.Random.Range(1, Mathf.Min(maxSubtypesPerCategory + 1, subtypesLeft + 1));
				jobPartCount += picksLeft;
				while (picksLeft > 0)
				{
					// The candidate list is rebuilt on each pass because the previous pick was
					// removed from subtypePool.
					List<string[]> categorySubtypes = subtypePool.Where((string[] x) => x[0] == c_typeName[index]).ToList();
					string[] item2 = categorySubtypes[UnityEngine.Random.Range(0, categorySubtypes.Count)];
					list.Add(item2);
					picksLeft--;
					subtypePool.Remove(item2);
				}
			}
			arrayIndex++;
		}
		// Sized by the summed pick counts, which equals the number of pairs added to list, so
		// every slot is filled below.
		JobPart[] jobParts = new JobPart[jobPartCount];
		arrayIndex = 0;
		foreach (string[] item3 in list)
		{
			jobParts[arrayIndex] = new JobPart();
			jobParts[arrayIndex].type = item3[0];
			jobParts[arrayIndex].subtype = item3[1];
			// Description key made from type, subtype and a random variant from 1 to 3, e.g.
			// "OD_Engine_Oil_2".
			jobParts[arrayIndex].desc = "OD_" + item3[0] + "_" + item3[1] + "_" + (UnityEngine.Random.Range(0, 3) + 1);
			bool easyMode = false;
			int easyModeChance;
			// Chance in percent that a part is pre-examined: 100 up to level 4, then 75, 50, 25,
			// and 0 above level 11. A roll of 1–100 at or below the chance sets easyMode.
			if (GlobalData.GetPlayerLevel() <= 4)
			{
				easyModeChance = 100;
			}
			else if (GlobalData.GetPlayerLevel() <= 7)
			{
				easyModeChance = 75;
			}
			else if (GlobalData.GetPlayerLevel() <= 9)
			{
				easyModeChance = 50;
			}
			else if (GlobalData.GetPlayerLevel() <= 11)
			{
				easyModeChance = 25;
			}
			else
			{
				easyModeChance = 0;
			}
			if (UnityEngine.Random.Range(1, 101) <= easyModeChance)
			{
				easyMode = true;
			}
			// Expert difficulty clears easyMode whatever the roll.
			if (DifficultyManager.Instance.GetDifficultyLevel() == DifficultyLevel.Expert)
			{
				easyMode = false;
			}
			jobParts[arrayIndex].easyMode = easyMode;
			arrayIndex++;
		}
		// Year of the car from its bundle properties, 2000 if missing; it drives both the
		// condition range and the mileage.
		int year = CarBundleLoader.Instance.GetCarPropertyInt(carID, ConfigVersion, "year", "1_other", 2000);
		Vector2 globalCondition = CarHelper.GetGlobalCondition(year);
		Job job = new Job();
		// Overall wear for the order, drawn between the x and y bounds CarHelper gives for that
		// year; PrepareJob and PreparePart compare parts against it.
		job.globalCondition = UnityEngine.Random.Range(globalCondition.x, globalCondition.y);
		job.carFile = carID;
		job.forXP = targetXp;
		job.carColor = carColor;
		job.jobType = array;
		job.jobParts = jobParts;
		job.jobPartsCount = jobPartCount;
		job.configVersion = ConfigVersion;
		job.Mileage = CarHelper.GetRandomMileage(year, SceneType.Garage);
		LastUId++;
		job.id = LastUId;
		// A roll of 0–100 below 10 hits on 10 of 101 values; a hit then gives the XP or the money
		// bonus with equal odds.
		if (UnityEngine.Random.Range(0, 101) < 10)
		{
			if (UnityEngine.Random.Range(0, 2) == 1)
			{
				job.BonusToExp = true;
			}
			else
			{
				job.BonusToMoney = true;
			}
		}
		jobs.Add(job);
		UIManager.Get().AddJob(job);
	}

	/// <summary>
	/// Adds an order whose type and subtype pairs are passed in, building a part per pair with the
	/// same description pattern as GenerateNewJob. The easy-mode chance here uses level thresholds
	/// 1–4 instead of 4–11. The caller's Job gets a fresh id, its parts and count, and goes to jobs
	/// and the UI.
	/// </summary>
	public void AddJob(Job job, List<string[]> jobSubtypes)
	{
		Debug.Log("Add custom job");
		int playerLevel = GlobalData.GetPlayerLevel();
		LastUId++;
		job.id = LastUId;
		int count = jobSubtypes.Count;
		JobPart[] array = new JobPart[count];
		int num = 0;
		foreach (string[] jobSubtype in jobSubtypes)
		{
			Debug.Log("Add job part " + jobSubtype[0] + "  " + jobSubtype[1]);
			array[num] = new JobPart();
			array[num].type = jobSubtype[0];
			array[num].subtype = jobSubtype[1];
			array[num].desc = "OD_" + jobSubtype[0] + "_" + jobSubtype[1] + "_" + (UnityEngine.Random.Range(0, 3) + 1);
			bool easyMode = false;
			int easyModeChance;
			if (playerLevel <= 1)
			{
				easyModeChance = 100;
			}
			else if (playerLevel <= 2)
			{
				easyModeChance = 75;
			}
			else if (playerLevel <= 3)
			{
				easyModeChance = 50;
			}
			else if (playerLevel <= 4)
			{
				easyModeChance = 25;
			}
			else
			{
				easyModeChance = 0;
			}
			if (UnityEngine.Random.Range(1, 101) <= easyModeChance)
			{
				easyMode = true;
			}
			if (DifficultyManager.Instance.GetDifficultyLevel() == DifficultyLevel.Expert)
			{
				easyMode = false;
			}
			array[num].easyMode = easyMode;
			num++;
		}
		job.jobPartsCount = count;
		job.jobParts = array;
		jobs.Add(job);
		UIManager.Get().AddJob(job);
	}

	/// <summary>
	/// Coroutine that turns an open order into a car in the garage. Whatever the outcome it resets
	/// the order timer to 0 with a 30 second threshold. It stops early when the id is not open, the
	/// garage is full, or no load place is free (the order is then marked deletable). Otherwise it
	/// fades out the view, loads and damages the car, assigns it to a loader and moves the order to
	/// selectedJobs.
	/// </summary>
	public IEnumerator TakeJob(int id, GameObject sender)
	{
		Debug.Log("TakeJob " + id);
		orderTimer = 0f;
		nextOrderTime = 30f;
		Job job = jobs.Find((Job x) => x.id == id);
		if (job == null)
		{
			yield break;
		}
		if (CarLoaderPlaces.Get().GarageIsFull())
		{
			UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_CarsLimitInGarage"), GameSettings.MaxCarsAmountInGarage));
			yield break;
		}
		CarLoader carLoader = CarLoaderPlaces.Get().GetPlaceForLoadCar();
		if (carLoader == null)
		{
			UIManager.Get().ShowInfoWindow("GUI_RemoveCarFromArrivalPlace");
			job.CanDelete = true;
			yield break;
		}
		UIManager.Get().Hide("MenuOrders");
		UIManager.Get().HideMenuOrderDetailsBlocker();
		// Waits for the fade to finish before loading, so the car appears while the screen is
		// covered.
		if ((bool)ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeIn();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
		}
		CarPositionEmptyCheck componentInChildren = carLoader.groundPosition.gameObject.GetComponentInChildren<CarPositionEmptyCheck>();
		// If the load place reports objects inside it, the player's CharacterController is moved
		// to a fixed position before the car is placed.
		if ((bool)componentInChildren && componentInChildren.objectsInside > 0)
		{
			UnityEngine.Object.FindObjectOfType<CharacterController>().transform.position = new Vector3(7.225345f, 0.8f, -1.011675f);
		}
		// Drops accepted orders whose loader has no car any more before another one is added.
		CheckOrdersFilesCompatibility();
		carLoader.SetCustomerCar(customer: true, job.id);
		carLoader.ConfigVersion = job.configVersion;
		StartCoroutine(carLoader.LoadCar(job.carFile));
		// LoadCar runs as its own coroutine; this loop waits frame by frame until it reports the
		// car loaded.
		while (!carLoader.IsCarLoaded())
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		carLoader.PlaceAtPosition();
		carLoader.SetOilLevelAndCondition(UnityEngine.Random.Range(0.7f, 1f), UnityEngine.Random.Range(0.7f, 1f));
		carLoader.SetMileage(job.Mileage);
		yield return new WaitForEndOfFrame();
		// Examine runs before PrepareJob, so the damage applied afterwards is not pre-examined
		// except where easyMode examines a part.
		carLoader.RunInstantExamine();
		yield return new WaitForEndOfFrame();
		LicensePlate randomLicensePlate = GameInventory.Get().GetRandomLicensePlate();
		// Front and rear plates get the same randomly chosen plate texture.
		carLoader.ChangeLicencePlateTexture(carLoader.GetCarPart("license_plate_front"), randomLicensePlate.name);
		carLoader.ChangeLicencePlateTexture(carLoader.GetCarPart("license_plate_rear"), randomLicensePlate.name);
		// Applies the order's damage to the loaded parts; it must follow LoadCar because it reads
		// the car root.
		PrepareJob(carLoader, job);
		Debug.Log("other parts gen : " + job.otherPartsCondition);
		// A Body/PaintOriginal part means the car has to be repainted to its factory colour, so
		// that colour must differ from the current paint.
		bool canPaintFactory = true;
		JobPart[] jobParts = job.jobParts;
		foreach (JobPart jobPart in jobParts)
		{
			if (jobPart.type == "Body" && jobPart.subtype == "PaintOriginal")
			{
				canPaintFactory = false;
			}
		}
		if (canPaintFactory)
		{
			// Without that part, a roll of 20–100 (81 of 101 values) makes the factory colour
			// equal to the order colour; otherwise a random car colour is used.
			carLoader.SetFactoryColor((UnityEngine.Random.Range(0, 101) >= 20) ? job.carColor : carLoader.GetRandomCarColor());
		}
		else
		{
			Color factoryColor = carLoader.GetRandomCarColor();
			// Redraws until the factory colour differs from the order colour, so the paint task
			// cannot start already done.
			do
			{
				factoryColor = carLoader.GetRandomCarColor();
			}
			while (factoryColor == job.carColor);
			carLoader.SetFactoryColor(factoryColor);
		}
		carLoader.SetCarColor(null, job.carColor);
		Debug.Log(job.globalCondition);
		// Worn cars (overall condition below 0.55) get random panels in other colours.
		if ((double)job.globalCondition < 0.55)
		{
			StartCoroutine(carLoader.SetRandomColorPanels(45, 0.2f, 0.7f));
		}
		yield return new WaitForEndOfFrame();
		carLoader.SetRandomCarLivery();
		// Computed after all damage and livery changes, so it reflects the final state of the car.
		job.otherPartsCondition = carLoader.GetOtherPartsCondition(job);
		job.carLoaderID = CarLoaderPlaces.Get().GetCarLoaderId(carLoader);
		// The order is added to selectedJobs before CancelJob. CancelJob finds it in jobs, removes
		// it, lowers the counter and returns, so the selectedJobs entry stays.
		selectedJobs.Add(job);
		CancelJob(id);
		UnityEngine.Object.Destroy(sender);
		if ((bool)ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeOut();
		}
	}

	/// <summary>
	/// Coroutine for story orders. It reads Missions/Mission&lt;MissionsFinished&gt;; if that file
	/// names a different car than the order, the order and its UI object are dropped and the
	/// mission is generated again. Otherwise it loads the car with the file's config, plate and
	/// mileage, builds the task parts from the General flags, and sets each listed part from the
	/// file before moving the order to selectedJobs.
	/// </summary>
	public IEnumerator TakeMission(int id, GameObject sender)
	{
		Debug.Log("Take Mission with id" + id + " Mission" + GlobalData.MissionsFinished);
		Job job = jobs.Find((Job x) => x.id == id);
		if (job == null)
		{
			yield break;
		}
		if (CarLoaderPlaces.Get().GarageIsFull())
		{
			UIManager.Get().ShowInfoWindow(string.Format(Localization.Instance.Get("GUI_CarsLimitInGarage"), GameSettings.MaxCarsAmountInGarage));
			yield break;
		}
		CarLoader carLoader = CarLoaderPlaces.Get().GetPlaceForLoadCar();
		// The file is picked by the count of finished missions here, while GenerateMission picks
		// it by GlobalData.GetMissionID(); the car check below compares the two.
		TextAsset missionFile = Resources.Load("Missions/Mission" + GlobalData.MissionsFinished) as TextAsset;
		INIUnity ini = INIFile.ReadTextAssets(missionFile).ToINIUnity();
		if (carLoader == null)
		{
			UIManager.Get().ShowInfoWindow("GUI_RemoveCarFromArrivalPlace");
			yield break;
		}
		if (job.carFile != ini.GetString("carToLoad", "General"))
		{
			jobs.Remove(job);
			LeanTween.cancel(sender);
			UnityEngine.Object.Destroy(sender);
			GenerateMission(GlobalData.GetMissionID());
			job.CanDelete = true;
			yield break;
		}
		CheckOrdersFilesCompatibility();
		UIManager.Get().Hide("MenuOrders");
		UIManager.Get().HideMenuOrderDetailsBlocker();
		if ((bool)ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeIn();
			while (ScreenFader.Get().IsRunning())
			{
				yield return new WaitForEndOfFrame();
			}
		}
		CarPositionEmptyCheck componentInChildren = carLoader.groundPosition.gameObject.GetComponentInChildren<CarPositionEmptyCheck>();
		if ((bool)componentInChildren && componentInChildren.objectsInside > 0)
		{
			UnityEngine.Object.FindObjectOfType<CharacterController>().transform.position = new Vector3(7.225345f, 0.8f, -1.011675f);
		}
		carLoader.ConfigVersion = ini.GetInt("carConfigVersion", "General");
		// Falls back to config 0 when the bundle has too few configs. Example: 2 configs and
		// version 2 need 3, so 0 is loaded.
		if (CarBundleLoader.Instance.GetConfigCounts(job.carFile) < carLoader.ConfigVersion + 1)
		{
			Debug.LogWarning(string.Concat("Auto ma configow: ", CarBundleLoader.Instance.GetConfigCounts(job.carFile), " wymagany config ", carLoader.ConfigVersion + 1, " ma takiego wiec laduje 0"));
			carLoader.ConfigVersion = 0;
		}
		string licensePlateNumber = ini.GetString("carLicensePlate", "General", string.Empty);
		carLoader.SetCustomerCar(customer: true, job.id);
		StartCoroutine(carLoader.LoadCar(job.carFile));
		carLoader.SetMileage(ini.GetInt("carMileage", "General", 82000));
		while (!carLoader.IsCarLoaded())
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		carLoader.PlaceAtPosition();
		carLoader.SetNewLicensePlateNumber(licensePlateNumber, isFront: true);
		carLoader.SetNewLicensePlateNumber(licensePlateNumber, isFront: false);
		// First counts the enabled task flags to size jobParts, then fills the slots in the same
		// fixed order: parts repair, body repair, oil change, paint.
		int jobPartsAmount = 0;
		int bodyRepair = 0;
		int partsRepair = 0;
		if (ini.GetBool("carPartsRepair", "General", defaultValue: false))
		{
			jobPartsAmount++;
		}
		if (ini.GetBool("carBodyRepair", "General"))
		{
			jobPartsAmount++;
		}
		if (ini.GetBool("carChangeOil", "General"))
		{
			jobPartsAmount++;
		}
		if (ini.GetBool("carPaintJob", "General"))
		{
			jobPartsAmount++;
		}
		int jobIndex = -1;
		job.jobParts = new JobPart[jobPartsAmount];
		if (ini.GetBool("carPartsRepair", "General", defaultValue: false))
		{
			jobIndex++;
			// Remembers which slots hold the parts-repair and body-repair tasks, so the part loop
			// below can add names to the right partList; both stay 0 when their flag is off.
			partsRepair = jobIndex;
			job.jobParts[jobIndex] = new JobPart();
			job.jobParts[jobIndex].partList = new List<string>();
			job.jobParts[jobIndex].type = "Mission";
			job.jobParts[jobIndex].subtype = "General";
		}
		if (ini.GetBool("carBodyRepair", "General", defaultValue: false))
		{
			jobIndex++;
			bodyRepair = jobIndex;
			job.jobParts[jobIndex] = new JobPart();
			job.jobParts[jobIndex].partList = new List<string>();
			job.jobParts[jobIndex].type = "Body";
			job.jobParts[jobIndex].subtype = "General";
			job.jobParts[jobIndex].desc = ini.GetString("localizationIDBody", "General");
		}
		if (ini.GetBool("carChangeOil", "General"))
		{
			jobIndex++;
			job.jobParts[jobIndex] = new JobPart();
			job.jobParts[jobIndex].partList = new List<string>();
			job.jobParts[jobIndex].type = "Engine";
			job.jobParts[jobIndex].subtype = "Oil";
			job.jobParts[jobIndex].desc = ini.GetString("localizationIDoil", "General");
		}
		if (ini.GetBool("carPaintJob", "General"))
		{
			jobIndex++;
			job.jobParts[jobIndex] = new JobPart();
			job.jobParts[jobIndex].partList = new List<string>();
			job.jobParts[jobIndex].type = "Body";
			job.jobParts[jobIndex].subtype = "PaintOriginal";
			job.jobParts[jobIndex].desc = ini.GetString("localizationIDpaint", "General");
		}
		job.carFactoryColor = Helper.HexToColor(ini.GetString("carFactoryColor", "General").Trim());
		carLoader.SetFactoryColor(job.carFactoryColor);
		carLoader.SetCarColor(null, job.carColor);
		// The same key is read twice to give one value as both the lower and the upper bound.
		carLoader.SetRandomPartsConditions(ini.GetFloat("carOtherPartsCondition", "General", 1f), ini.GetFloat("carOtherPartsCondition", "General", 1f));
		carLoader.SetOilLevelAndCondition(ini.GetFloat("carOilLevel", "General", 1f), ini.GetFloat("carOilCondition", "General", 1f));
		float condition = ini.GetFloat("carBodyCondition", "General", 1f);
		carLoader.SetRustRandomParts(condition, condition);
		// Slot 0 receives the mission's main description, replacing any per-task description set
		// above when that task sits in slot 0.
		job.jobParts[0].desc = ini.GetString("localizationID", "General");
		// Reads sections part0, part1, … until the first one without an id, at most 1000. Example:
		// part0–part4 present and part5 missing leaves partsCount 5 on slot 0.
		for (int i = 0; i < 1000; i++)
		{
			if (!string.IsNullOrEmpty(ini.GetString("id", "part" + i)))
			{
				string text = ini.GetString("id", "part" + i);
				Transform transform = carLoader.GetRoot().transform.FindDeepChild(text);
				if (!transform)
				{
					Debug.LogError("W tym aucie nie znaleziono czesci " + text);
					continue;
				}
				// A found object with a PartScript is a mechanical part and goes into the
				// parts-repair list. Otherwise it is treated as a body panel: its colour and
				// condition are set and it goes into the body-repair list.
				PartScript component = transform.GetComponent<PartScript>();
				if (component != null)
				{
					component.SetConditionNormal(ini.GetFloat("condition", "part" + i));
					component.SetIsExamined(ini.GetBool("examined", "part" + i));
					job.jobParts[partsRepair].partList.Add(text);
					// Parts marked as not existing are hidden (mechanical) or taken off (body) so
					// the player has to fit them.
					if (!ini.GetBool("exist", "part" + i))
					{
						component.SetIsExamined(notifyCarLoader: true);
						component.HideBySavegame(isHidden: true);
					}
				}
				else
				{
					carLoader.SetCarColor(carLoader.GetCarPart(text), Helper.HexToColor(ini.GetString("color", "part" + i).Trim()));
					carLoader.SetCondition(carLoader.GetCarPart(text), ini.GetFloat("condition", "part" + i));
					carLoader.UpdateCarBodyParts();
					job.jobParts[bodyRepair].partList.Add(text);
					if (!ini.GetBool("exist", "part" + i))
					{
						carLoader.TakeOffCarPartFromSave(text);
					}
				}
				continue;
			}
			job.jobParts[0].partsCount = i;
			Debug.Log("W zapisie bylo " + i + " czesci");
			break;
		}
		yield return new WaitForEndOfFrame();
		carLoader.RunInstantExamine();
		yield return new WaitForEndOfFrame();
		// The order leaves jobs by a direct Remove instead of CancelJob, so the counter is lowered
		// here.
		GlobalData.AddJob(-1);
		job.carLoaderID = CarLoaderPlaces.Get().GetCarLoaderId(carLoader);
		selectedJobs.Add(job);
		jobs.Remove(job);
		LeanTween.cancel(sender);
		UnityEngine.Object.Destroy(sender);
		job.otherPartsCondition = carLoader.GetOtherPartsCondition(job);
		Debug.Log("other parts gen : " + job.otherPartsCondition);
		if ((bool)ScreenFader.Get())
		{
			ScreenFader.Get().NormalFadeOut();
		}
	}

	/// <summary>
	/// Returns the first accepted order tied to that loader, or null if none.
	/// </summary>
	public Job GetJobForCarLoader(int carLoaderID)
	{
		return selectedJobs.Find((Job job) => job.carLoaderID == carLoaderID);
	}

	/// <summary>
	/// Applies an order's damage to a loaded car. A multiplier from the order's XP tier scales how
	/// many faulty parts break. All parts first get rust and condition around globalCondition, then
	/// each job part hands a fault number and percentage to PreparePart, or damages body panels.
	/// </summary>
	private void PrepareJob(CarLoader carLoader, Job job)
	{
		if (carLoader.GetRoot() == null)
		{
			Debug.LogWarning("Car loader nie zaladowal auta");
			return;
		}
		// XP tier, e.g. forXP 4500 gives 4501/1000 = 4 and so 0.75; 9000 gives 9 and 1.2. Tiers 0
		// and 2–4 share 0.75, and 17 and above reach 2.
		int num = (job.forXP + 1) / 1000;
		float faultMultiplier = 1f;
		if (num == 1)
		{
			faultMultiplier = 0.5f;
		}
		else if (num <= 4)
		{
			faultMultiplier = 0.75f;
		}
		else if (num <= 7)
		{
			faultMultiplier = 1f;
		}
		else if (num <= 9)
		{
			faultMultiplier = 1.2f;
		}
		else if (num <= 11)
		{
			faultMultiplier = 1.35f;
		}
		else if (num <= 13)
		{
			faultMultiplier = 1.5f;
		}
		else if (num <= 15)
		{
			faultMultiplier = 1.6f;
		}
		else if (num <= 16)
		{
			faultMultiplier = 1.8f;
		}
		else
		{
			faultMultiplier = 2f;
		}
		int jobPartIndex = 0;
		PartScript[] componentsInChildren = carLoader.GetRoot().GetComponentsInChildren<PartScript>();
		carLoader.SetRustRandomParts(job.globalCondition, job.globalCondition + UnityEngine.Random.Range(0f, 0.1f));
		foreach (PartScript partScript in componentsInChildren)
		{
			// Every part starts between globalCondition and 0.2 above it; the calls below then
			// lower the faulty ones.
			partScript.SetConditionNormal(job.globalCondition + UnityEngine.Random.Range(0f, 0.2f));
		}
		jobPartIndex = 0;
		while (jobPartIndex < job.jobParts.Length)
		{
			bool easyMode = job.jobParts[jobPartIndex].easyMode;
			job.jobParts[jobPartIndex].partList = new List<string>();
			if (job.jobParts[jobPartIndex].type == "Engine")
			{
				if (job.jobParts[jobPartIndex].subtype == "General")
				{
					// Percentage of candidate parts to break: a random base times the multiplier,
					// truncated. Example: base 15 at 1.2 gives 18; PreparePart clamps it to 0–100.
					PreparePart(componentsInChildren, 0, (int)((float)UnityEngine.Random.Range(10, 20) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "Power")
				{
					PreparePart(componentsInChildren, 1, (int)((float)UnityEngine.Random.Range(30, 40) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "Noise")
				{
					PreparePart(componentsInChildren, 2, (int)((float)UnityEngine.Random.Range(0, 10) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "Oil")
				{
					carLoader.SetOilLevelAndCondition(UnityEngine.Random.Range(0.3f, 0.8f), UnityEngine.Random.Range(0f, 0.3f));
					// Oil, filter and timing tasks break every candidate part and are always
					// pre-examined.
					PreparePart(componentsInChildren, 3, 100, job.jobParts[jobPartIndex], easyMode: true, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "Filters")
				{
					PreparePart(componentsInChildren, 4, 100, job.jobParts[jobPartIndex], easyMode: true, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "Timing")
				{
					PreparePart(componentsInChildren, 5, 100, job.jobParts[jobPartIndex], easyMode: true, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "DontStart")
				{
					PreparePart(componentsInChildren, 6, (int)((float)UnityEngine.Random.Range(0, 10) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
			}
			else if (job.jobParts[jobPartIndex].type == "Susp")
			{
				if (job.jobParts[jobPartIndex].subtype == "General")
				{
					PreparePart(componentsInChildren, 7, (int)((float)UnityEngine.Random.Range(10, 20) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "Control")
				{
					PreparePart(componentsInChildren, 8, (int)((float)UnityEngine.Random.Range(30, 40) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "Knocking")
				{
					PreparePart(componentsInChildren, 9, (int)((float)UnityEngine.Random.Range(10, 20) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
			}
			else if (job.jobParts[jobPartIndex].type == "Brakes")
			{
				if (job.jobParts[jobPartIndex].subtype == "General")
				{
					PreparePart(componentsInChildren, 10, (int)((float)UnityEngine.Random.Range(30, 50) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
			}
			else if (job.jobParts[jobPartIndex].type == "Exhaust")
			{
				if (job.jobParts[jobPartIndex].subtype == "General")
				{
					PreparePart(componentsInChildren, 11, (int)((float)UnityEngine.Random.Range(30, 50) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
			}
			else if (job.jobParts[jobPartIndex].type == "Gearbox")
			{
				if (job.jobParts[jobPartIndex].subtype == "General")
				{
					PreparePart(componentsInChildren, 12, (int)((float)UnityEngine.Random.Range(20, 50) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "Unit")
				{
					PreparePart(componentsInChildren, 13, (int)((float)UnityEngine.Random.Range(10, 20) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "Clutch")
				{
					PreparePart(componentsInChildren, 14, (int)((float)UnityEngine.Random.Range(100, 100) * faultMultiplier), job.jobParts[jobPartIndex], easyMode, job.globalCondition);
				}
			}
			else if (job.jobParts[jobPartIndex].type == "Body")
			{
				if (job.jobParts[jobPartIndex].subtype == "General")
				{
					PrepareBodyParts(carLoader, job.jobParts[jobPartIndex], job.globalCondition);
				}
				if (job.jobParts[jobPartIndex].subtype == "PaintOriginal")
				{
					// For a paint task the rust is lowered with a 0.3 factor of globalCondition,
					// applied after the earlier rust pass.
					carLoader.SetRustRandomParts(job.globalCondition * 0.3f, job.globalCondition * 0.3f);
				}
			}
			jobPartIndex++;
		}
	}

	/// <summary>
	/// Breaks parts that GameInventory lists as able to show fault faultNo and records their paths
	/// in jobPart. Suspension, gearbox and exhaust tasks spread damage from one to three seed parts
	/// to nearby faulty parts and to the parts unmounted with them. Other types break perc percent
	/// of the candidates at random.
	/// </summary>
	private void PreparePart(PartScript[] parts, int faultNo, int perc, JobPart jobPart, bool easyMode, float globalCondition)
	{
		if (parts == null)
		{
			Debug.LogError("Parts null: nie ma part scriptow");
			return;
		}
		perc = Mathf.Clamp(perc, 0, 100);
		// Paths of the candidate parts for this fault; they are later matched back to PartScripts
		// by path.
		List<string> list = new List<string>();
		int num = 0;
		foreach (PartScript partScript in parts)
		{
			if (GameInventory.Get().GetItemFault(partScript.GetID(), faultNo))
			{
				list.Add(partScript.GetGameObjectPathWithoutRoot());
			}
			num++;
		}
		if (jobPart.type == "Susp" || jobPart.type == "Gearbox" || jobPart.type == "Exhaust")
		{
			if (UnityEngine.Random.Range(0, 101) < 205)
			{
				// Between one and three seeds; a seed already in the list is skipped, so fewer may
				// be added.
				int seedCount = UnityEngine.Random.Range(1, 4);
				for (int j = 0; j < seedCount; j++)
				{
					int index2 = UnityEngine.Random.Range(0, list.Count);
					if (list.Count == 0)
					{
						continue;
					}
					PartScript partScript2 = parts.ToList().Find((PartScript x) => x.GetGameObjectPathWithoutRoot() == list[index2]);
					if (partScript2 == null)
					{
						Debug.Log("Nie znaleziono czesci:" + list[index2]);
						j--;
						continue;
					}
					if (jobPart.partList.IndexOf(partScript2.GetGameObjectPathWithoutRoot()) != -1)
					{
						continue;
					}
					// Each seed drops to 0.1 and is always listed as part of the task.
					partScript2.SetConditionNormal(0.1f);
					if (easyMode)
					{
						partScript2.Examine(true);
					}
					jobPart.partList.Add(partScript2.GetGameObjectPathWithoutRoot());
					jobPart.partsCount++;
					// Looks for other parts with the same fault within a random radius of 0.3–0.5
					// around the seed.
					Collider[] array = Physics.OverlapSphere(partScript2.transform.position, UnityEngine.Random.Range(0.3f, 0.5f));
					for (int k = 0; k < array.Length; k++)
					{
						PartScript component = array[k].gameObject.GetComponent<PartScript>();
						if ((bool)component && GameInventory.Get().GetItemFault(component.GetID(), faultNo))
						{
							if (jobPart.partList.IndexOf(component.GetGameObjectPathWithoutRoot()) != -1)
							{
								continue;
							}
							float nearbyCondition = CarHelper.CalcRadialFaultsCondition(partScript2.transform, component.transform);
							// Neighbours are damaged only when CarHelper's radial value is 0.15 or
							// less. They join the task list only when that value is also below
							// globalCondition, so a very worn car can carry damaged parts the task
							// does not name.
							if ((double)nearbyCondition <= 0.15)
							{
								component.SetConditionNormal(nearbyCondition);
								if ((double)nearbyCondition < (double)globalCondition)
								{
									jobPart.partList.Add(component.GetGameObjectPathWithoutRoot());
									jobPart.partsCount++;
									if (easyMode)
									{
										component.Examine(true);
									}
								}
								Debug.DrawLine(partScript2.transform.position, component.transform.position, Color.red, 100f);
								PartScript[] unmountWith = component.unmountWith;
								// The same rule is applied to the parts unmounted together with
								// the damaged neighbour, measured from that neighbour.
								foreach (PartScript partScript3 in unmountWith)
								{
									float unmountWithCondition = Mathf.Clamp(Vector3.Distance(partScript2.transform.position, partScript3.transform.position), 0.1f, 1f);
									if (jobPart.partList.IndexOf(partScript3.GetGameObjectPathWithoutRoot()) != -1)
									{
										continue;
									}
									unmountWithCondition = CarHelper.CalcRadialFaultsCondition(component.transform, partScript3.transform);
									if (!((double)unmountWithCondition > 0.15))
									{
										partScript3.SetConditionNormal(unmountWithCondition);
										if ((double)unmountWithCondition < (double)globalCondition)
										{
											jobPart.partList.Add(partScript3.GetGameObjectPathWithoutRoot());
											jobPart.partsCount++;
											if (easyMode)
											{
												partScript3.Examine(true);
											}
										}
										Debug.DrawLine(partScript2.transform.position, partScript3.transform.position, Color.red, 100f);
									}
								}
							}
						}
					}
				}
				return;
			}
		}
		int count = list.Count;
		// Integer percentage of the candidates, at least 1. Example: 12 candidates at 30 gives
		// 360/100 = 3; 2 candidates at 10 gives 0, raised to 1.
		int partsToBreak = count * perc / 100;
		if (partsToBreak < 1)
		{
			partsToBreak = 1;
		}
		if (count == 0)
		{
			Debug.LogWarning("no parts to shot at");
			return;
		}
		// Each broken part is removed from the candidates, so none is picked twice and the loop
		// ends early if they run out.
		for (; partsToBreak > 0; partsToBreak--)
		{
			if (list.Count == 0)
			{
				break;
			}
			int index = UnityEngine.Random.Range(0, list.Count);
			PartScript partScript4 = parts.ToList().Find((PartScript x) => x.GetGameObjectPathWithoutRoot() == list[index]);
			// Broken parts get a condition from 0 to 0.3.
			partScript4.SetConditionNormal(UnityEngine.Random.Range(0f, 0.3f));
			if (easyMode)
			{
				partScript4.Examine(true);
			}
			jobPart.partList.Add(partScript4.GetGameObjectPathWithoutRoot());
			jobPart.partsCount++;
			list.Remove(list[index]);
		}
	}

	/// <summary>
	/// Damages body panels for a Body/General task. Each panel that has a handle and is not the
	/// body, details, a seat, bench, steering wheel or plate has a 40% chance (roll 61–100) to drop
	/// to between 0.45 and 0.05 below minCondition, clamped to 0–1. If none is hit, a fallback
	/// picks panels 1–13 until one with a handle is damaged.
	/// </summary>
	private void PrepareBodyParts(CarLoader carLoader, JobPart jobPart, float minCondition)
	{
		int num = 0;
		int damagedCount = 0;
		foreach (carPart carPart in carLoader.GetCarParts())
		{
			if (!carPart.handle)
			{
				num++;
				continue;
			}
			if (carPart.name == "body" || carPart.name == "details" || carPart.name.Contains("seatLeft") || carPart.name.Contains("seatRight") || carPart.name.Contains("bench") || carPart.name.Contains("benchFront") || carPart.name.Contains("steeringWheel") || carPart.name.Contains("license_plate_rear") || carPart.name.Contains("license_plate_front"))
			{
				num++;
				continue;
			}
			int roll = UnityEngine.Random.Range(1, 101);
			if (roll > 60)
			{
				float condition = UnityEngine.Random.Range(minCondition - 0.45f, minCondition - 0.05f);
				carPart.condition = Mathf.Clamp01(condition);
				jobPart.partList.Add(carPart.handle.name);
				jobPart.partsCount++;
				damagedCount++;
			}
			num++;
		}
		while (damagedCount == 0)
		{
			Debug.Log("backup in!");
			int carPartIndex = UnityEngine.Random.Range(1, 14);
			if ((bool)carLoader.GetCarPart(carPartIndex).handle)
			{
				carLoader.GetCarPart(carPartIndex).condition = UnityEngine.Random.Range(minCondition - 0.45f, minCondition - 0.05f);
				jobPart.partList.Add(carLoader.GetCarPart(carPartIndex).handle.name);
				jobPart.partsCount++;
				damagedCount++;
			}
		}
		// Applies the changed panel conditions to the car.
		carLoader.UpdateCarBodyParts();
	}

	/// <summary>
	/// Removes the order with this id from the open list, lowering the counter and returning, or
	/// else from the accepted list. The order timer is reset only when the id was not open.
	/// </summary>
	public void CancelJob(int id)
	{
		int num = jobs.FindIndex((Job job) => job.id == id);
		if (num != -1)
		{
			jobs.RemoveAt(num);
			GlobalData.AddJob(-1);
			return;
		}
		num = selectedJobs.FindIndex((Job job) => job.id == id);
		if (num != -1)
		{
			selectedJobs.RemoveAt(num);
		}
		orderTimer = 0f;
	}

	/// <summary>
	/// Counts open orders whose target XP the player already meets; GenerateNewJob compares this
	/// with 6.
	/// </summary>
	private int CheckHowMuchJobsForMyXP()
	{
		int result = 0;
		for (int i = 0; i < jobs.Count; i++)
		{
			if (jobs[i].forXP <= GlobalData.GetPlayerExp())
			{
				result++;
			}
		}
		return result;
	}

	private int CheckHowMuchJobsOverMyXP()
	{
		int result = 0;
		for (int i = 0; i < jobs.Count; i++)
		{
			if (jobs[i].forXP > GlobalData.GetPlayerExp())
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// True if an open order already uses this car with the same config; accepted orders are not
	/// checked.
	/// </summary>
	private bool IsCarInPreGeneratedJobs(string carFile, int ConfigVersion)
	{
		for (int i = 0; i < jobs.Count; i++)
		{
			if (jobs[i].carFile == carFile && jobs[i].configVersion == ConfigVersion)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes accepted orders whose loader index no longer resolves or whose loader has no car
	/// root. Nothing happens when no CarLoaderPlaces instance exists.
	/// </summary>
	public void CheckOrdersFilesCompatibility()
	{
		if ((bool)CarLoaderPlaces.Get())
		{
			selectedJobs.RemoveAll((Job x) => CarLoaderPlaces.Get().GetCarLoaderByIndex(x.carLoaderID) == null || CarLoaderPlaces.Get().GetCarLoaderByIndex(x.carLoaderID).GetRoot() == null);
		}
	}

	/// <summary>
	/// Each frame, once the game is ready and orders are enabled, advances the timer while the
	/// counter is below the maximum and generates an order when the timer passes nextOrderTime. A
	/// pending mission is generated when the current one is done and more remain.
	/// </summary>
	private void Update()
	{
		if (!GameManager.IsGameReady)
		{
			return;
		}
		if (!GameSettings.CanGenerateOrders)
		{
			return;
		}
		if (GlobalData.Jobs < GlobalData.GetMaxOrdersAmount())
		{
			orderTimer += Time.deltaTime;
		}
		if (GlobalData.Jobs < GlobalData.GetMaxOrdersAmount() && (double)orderTimer > (double)nextOrderTime)
		{
			GenerateNewJob();
			orderTimer = 0f;
			nextOrderTime = 30f;
		}
		if (GlobalData.GetMissionID() < GlobalData.MissionsAmount && GlobalData.CurrentMissionDone)
		{
			GenerateMission(GlobalData.GetMissionID());
		}
	}

	/// <summary>
	/// Creates a story order from Missions/Mission&lt;id&gt;; -1 means none. Clearing
	/// CurrentMissionDone first keeps Update from generating the same mission again on the next
	/// frame.
	/// </summary>
	private void GenerateMission(int id)
	{
		if (id == -1)
		{
			return;
		}
		GlobalData.CurrentMissionDone = false;
		Debug.Log("Generate Mission " + id);
		TextAsset missionFile = Resources.Load("Missions/Mission" + id) as TextAsset;
		INIUnity iNIUnity = INIFile.ReadTextAssets(missionFile).ToINIUnity();
		Job job = new Job();
		LastUId++;
		job.id = LastUId;
		job.IsMission = true;
		job.carFile = iNIUnity.GetString("carToLoad", "General");
		job.configVersion = iNIUnity.GetInt("carConfigVersion", "General");
		job.carColor = Helper.HexToColor(iNIUnity.GetString("carCurrentColor", "General").Trim());
		job.carFactoryColor = Helper.HexToColor(iNIUnity.GetString("carFactoryColor", "General").Trim());
		// Mileage from the file, or a random value from 100000 to 299999 when the key is missing.
		job.Mileage = iNIUnity.GetInt("carMileage", "General", UnityEngine.Random.Range(100000, 300000));
		job.LocalizationID = iNIUnity.GetString("localizationID", "General");
		jobs.Add(job);
		GlobalData.AddJob(1);
		UIManager.Get().AddJob(job);
	}

	/// <summary>
	/// Replaces both lists from JobData.dat in the selected profile and restores the timers,
	/// LastUId and mission flag. The counter is set to the number of saved open orders, and the UI
	/// list is cleared and refilled with only the open ones.
	/// </summary>
	public void Load()
	{
		if (!GameSettings.CanGenerateOrders)
		{
			return;
		}
		NewJobsData newJobsData = new NewJobsData();
		newJobsData = newJobsData.Load(ProfileManager.Get().GetSelectedProfile(), "JobData.dat");
		GlobalData.Jobs = newJobsData.jobs.Count;
		UIManager.Get().CleanJobList();
		orderTimer = newJobsData.orderTimer;
		nextOrderTime = newJobsData.nextOrderTime;
		LastUId = newJobsData.LastUId;
		GlobalData.CurrentMissionDone = newJobsData.CurrentMissionDone;
		jobs = new List<Job>();
		int num = 0;
		foreach (NewJobWrapper job2 in newJobsData.jobs)
		{
			Job job = new Job();
			job.id = job2.id;
			job.carLoaderID = job2.carLoaderID;
			job.forXP = job2.forXP;
			job.carFile = job2.carFile;
			// Open orders whose saved config no longer exists in the car bundle fall back to
			// config 0, as in TakeMission.
			if (CarBundleLoader.Instance.GetConfigCounts(job2.carFile) < job2.configVersion + 1)
			{
				Debug.LogWarning(string.Concat("Auto ma configow: ", CarBundleLoader.Instance.GetConfigCounts(job2.carFile), " wymagany config ", job2.configVersion + 1, " ma takiego wiec laduje 0"));
				job.configVersion = 0;
			}
			else
			{
				job.configVersion = job2.configVersion;
			}
			job.carColor = Helper.GetColor(job2.carColor);
			job.Mileage = job2.Mileage;
			job.jobType = job2.jobType;
			job.jobSubType = job2.jobSubType;
			job.LocalizationID = job2.LocalizationID;
			job.IsMission = job2.IsMission;
			job.MissionID = job2.MissionID;
			job.timeToEnd = job2.timeToEnd;
			// A car whose name resolves to "Untitled Car" is reported to DLCError when that
			// instance exists.
			if (CarBundleLoader.Instance.GetCarNameWithSuffix(job.carFile, job.configVersion) == "Untitled Car" && (bool)DLCError.Instance)
			{
				DLCError.Instance.AddToList(job.carFile);
			}
			if (job2.jobParts != null)
			{
				num = 0;
				job.jobParts = new JobPart[job2.jobParts.Length];
				NewJobPartsWrapper[] jobParts = job2.jobParts;
				foreach (NewJobPartsWrapper newJobPartsWrapper in jobParts)
				{
					JobPart jobPart = new JobPart();
					jobPart.type = newJobPartsWrapper.type;
					jobPart.subtype = newJobPartsWrapper.subtype;
					jobPart.partsCount = newJobPartsWrapper.partsCount;
					jobPart.partList = newJobPartsWrapper.partList;
					jobPart.desc = newJobPartsWrapper.desc;
					jobPart.easyMode = newJobPartsWrapper.easyMode;
					jobPart._done = newJobPartsWrapper._done;
					jobPart._partdone = newJobPartsWrapper._partdone;
					jobPart._partfound = newJobPartsWrapper._partfound;
					jobPart._name = newJobPartsWrapper._name;
					job.jobParts[num] = jobPart;
					num++;
				}
			}
			job.jobPartsCount = job2.jobPartsCount;
			job.globalCondition = job2.globalCondition;
			job.otherPartsCondition = job2.otherPartsCondition;
			job.BonusToExp = job2.BonusToExp;
			job.BonusToMoney = job2.BonusToMoney;
			jobs.Add(job);
			UIManager.Get().AddJob(job);
		}
		// Accepted orders are restored without the config check and are not added to the UI.
		selectedJobs = new List<Job>();
		foreach (NewJobWrapper selectedJob in newJobsData.selectedJobs)
		{
			Job job3 = new Job();
			job3.id = selectedJob.id;
			job3.carLoaderID = selectedJob.carLoaderID;
			job3.forXP = selectedJob.forXP;
			job3.carFile = selectedJob.carFile;
			job3.configVersion = selectedJob.configVersion;
			job3.carColor = Helper.GetColor(selectedJob.carColor);
			job3.jobType = selectedJob.jobType;
			job3.jobSubType = selectedJob.jobSubType;
			job3.jobSubType = selectedJob.jobSubType;
			job3.LocalizationID = selectedJob.LocalizationID;
			job3.IsMission = selectedJob.IsMission;
			job3.MissionID = selectedJob.MissionID;
			job3.timeToEnd = selectedJob.timeToEnd;
			num = 0;
			job3.jobParts = new JobPart[selectedJob.jobParts.Length];
			NewJobPartsWrapper[] jobParts = selectedJob.jobParts;
			foreach (NewJobPartsWrapper newJobPartsWrapper2 in jobParts)
			{
				JobPart jobPart2 = new JobPart();
				jobPart2.type = newJobPartsWrapper2.type;
				jobPart2.subtype = newJobPartsWrapper2.subtype;
				jobPart2.partsCount = newJobPartsWrapper2.partsCount;
				jobPart2.partList = newJobPartsWrapper2.partList;
				jobPart2.desc = newJobPartsWrapper2.desc;
				jobPart2.easyMode = newJobPartsWrapper2.easyMode;
				jobPart2._done = newJobPartsWrapper2._done;
				jobPart2._partdone = newJobPartsWrapper2._partdone;
				jobPart2._partfound = newJobPartsWrapper2._partfound;
				jobPart2._name = newJobPartsWrapper2._name;
				job3.jobParts[num] = jobPart2;
				num++;
			}
			job3.jobPartsCount = selectedJob.jobPartsCount;
			job3.globalCondition = selectedJob.globalCondition;
			job3.otherPartsCondition = selectedJob.otherPartsCondition;
			job3.BonusToExp = selectedJob.BonusToExp;
			job3.BonusToMoney = selectedJob.BonusToMoney;
			selectedJobs.Add(job3);
		}
	}

	/// <summary>
	/// Writes the open and accepted orders and the generator state to JobData.dat, field for field
	/// as Load reads them back; nothing is written when order generation is off.
	/// </summary>
	public void Save()
	{
		if (!GameSettings.CanGenerateOrders)
		{
			return;
		}
		NewJobsData newJobsData = new NewJobsData();
		newJobsData.jobs = new List<NewJobWrapper>();
		newJobsData.orderTimer = orderTimer;
		newJobsData.nextOrderTime = nextOrderTime;
		newJobsData.LastUId = LastUId;
		newJobsData.CurrentMissionDone = GlobalData.CurrentMissionDone;
		int num = 0;
		foreach (Job job2 in jobs)
		{
			NewJobWrapper newJobWrapper = new NewJobWrapper();
			newJobWrapper.id = job2.id;
			newJobWrapper.carLoaderID = job2.carLoaderID;
			newJobWrapper.forXP = job2.forXP;
			newJobWrapper.carFile = job2.carFile;
			newJobWrapper.configVersion = job2.configVersion;
			newJobWrapper.carColor = Helper.SetColor(job2.carColor);
			newJobWrapper.Mileage = job2.Mileage;
			newJobWrapper.jobType = job2.jobType;
			newJobWrapper.jobSubType = job2.jobSubType;
			newJobWrapper.LocalizationID = job2.LocalizationID;
			newJobWrapper.IsMission = job2.IsMission;
			newJobWrapper.MissionID = job2.MissionID;
			newJobWrapper.timeToEnd = job2.timeToEnd;
			if (job2.jobParts != null)
			{
				num = 0;
				newJobWrapper.jobParts = new NewJobPartsWrapper[job2.jobParts.Length];
				JobPart[] jobParts = job2.jobParts;
				foreach (JobPart jobPart in jobParts)
				{
					NewJobPartsWrapper newJobPartsWrapper = new NewJobPartsWrapper();
					newJobPartsWrapper.type = jobPart.type;
					newJobPartsWrapper.subtype = jobPart.subtype;
					newJobPartsWrapper.partsCount = jobPart.partsCount;
					newJobPartsWrapper.partList = jobPart.partList;
					newJobPartsWrapper.desc = jobPart.desc;
					newJobPartsWrapper.easyMode = jobPart.easyMode;
					newJobPartsWrapper._done = jobPart._done;
					newJobPartsWrapper._partdone = jobPart._partdone;
					newJobPartsWrapper._partfound = jobPart._partfound;
					newJobPartsWrapper._name = jobPart._name;
					newJobWrapper.jobParts[num] = newJobPartsWrapper;
					num++;
				}
			}
			newJobWrapper.jobPartsCount = job2.jobPartsCount;
			newJobWrapper.globalCondition = job2.globalCondition;
			newJobWrapper.otherPartsCondition = job2.otherPartsCondition;
			newJobWrapper.BonusToExp = job2.BonusToExp;
			newJobWrapper.BonusToMoney = job2.BonusToMoney;
			newJobsData.jobs.Add(newJobWrapper);
		}
		foreach (Job selectedJob in selectedJobs)
		{
			NewJobWrapper newJobWrapper2 = new NewJobWrapper();
			newJobWrapper2.id = selectedJob.id;
			newJobWrapper2.carLoaderID = selectedJob.carLoaderID;
			newJobWrapper2.forXP = selectedJob.forXP;
			newJobWrapper2.carFile = selectedJob.carFile;
			newJobWrapper2.configVersion = selectedJob.configVersion;
			newJobWrapper2.carColor = Helper.SetColor(selectedJob.carColor);
			newJobWrapper2.jobType = selectedJob.jobType;
			newJobWrapper2.jobSubType = selectedJob.jobSubType;
			newJobWrapper2.LocalizationID = selectedJob.LocalizationID;
			newJobWrapper2.IsMission = selectedJob.IsMission;
			newJobWrapper2.MissionID = selectedJob.MissionID;
			newJobWrapper2.timeToEnd = selectedJob.timeToEnd;
			num = 0;
			newJobWrapper2.jobParts = new NewJobPartsWrapper[selectedJob.jobParts.Length];
			JobPart[] jobParts = selectedJob.jobParts;
			foreach (JobPart jobPart2 in jobParts)
			{
				NewJobPartsWrapper newJobPartsWrapper2 = new NewJobPartsWrapper();
				newJobPartsWrapper2.type = jobPart2.type;
				newJobPartsWrapper2.subtype = jobPart2.subtype;
				newJobPartsWrapper2.partsCount = jobPart2.partsCount;
				newJobPartsWrapper2.partList = jobPart2.partList;
				newJobPartsWrapper2.desc = jobPart2.desc;
				newJobPartsWrapper2.easyMode = jobPart2.easyMode;
				newJobPartsWrapper2._done = jobPart2._done;
				newJobPartsWrapper2._partdone = jobPart2._partdone;
				newJobPartsWrapper2._partfound = jobPart2._partfound;
				newJobPartsWrapper2._name = jobPart2._name;
				newJobWrapper2.jobParts[num] = newJobPartsWrapper2;
				num++;
			}
			newJobWrapper2.jobPartsCount = selectedJob.jobPartsCount;
			newJobWrapper2.globalCondition = selectedJob.globalCondition;
			newJobWrapper2.otherPartsCondition = selectedJob.otherPartsCondition;
			newJobWrapper2.BonusToExp = selectedJob.BonusToExp;
			newJobWrapper2.BonusToMoney = selectedJob.BonusToMoney;
			newJobsData.selectedJobs.Add(newJobWrapper2);
		}
		newJobsData.Save(ProfileManager.Get().GetSelectedProfile(), "JobData.dat");
	}

	/// <summary>
	/// Instance registered in Awake and returned by Get; Get returns null before Awake or after the
	/// instance is destroyed.
	/// </summary>
	private static OrderGenerator m_instance = null;

	public static OrderGenerator Get()
	{
		return m_instance;
	}

	/// <summary>
	/// Clears the static reference only if it still points to this object, so a newer instance
	/// registered in the meantime stays reachable.
	/// </summary>
	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	private void Awake()
	{
		m_instance = this;
	}
}

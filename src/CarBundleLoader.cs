using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using INI;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The car list. Each folder under StreamingAssets/Cars is one car "bundle" ("car_" + folder name
/// in lower case, asked for as "&lt;car&gt;.cms"): config.txt, config1.txt ... and
/// bodyconfig.txt, bodyconfig1.txt ... The model is art; its stand-in is an empty object with one
/// child mesh for each line of the model's list file (e.g. model.txt). Config keys read here:
/// [0_main] name, suffix, dlc; [8_logic] minLevel, spawns (scene names, comma separated).
/// </summary>
public class CarBundleLoader : Singleton<CarBundleLoader>
{
	public bool Ready;

	private List<CarConfigData> carList = new List<CarConfigData>();

	private Dictionary<string, GameObject> bundleAssets = new Dictionary<string, GameObject>();

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		LoadCars();
	}

	private void LoadCars()
	{
		carList = new List<CarConfigData>();
		string carsPath = Application.streamingAssetsPath + "/Cars";
		string[] folders = Directory.Exists(carsPath) ? Directory.GetDirectories(carsPath) : new string[0];
		Array.Sort(folders, StringComparer.Ordinal);
		foreach (string folder in folders)
		{
			CarConfigData data = new CarConfigData();
			data.CarID = "car_" + Path.GetFileName(folder).ToLower();
			data.PathToFile = folder;
			data.FileType = CarFileType.Build;
			data.CarConfigs = new List<INIUnity>();
			// config.txt is version 0, configN.txt version N; the count stops at the first gap.
			string file = folder + "/config.txt";
			while (File.Exists(file))
			{
				data.CarConfigs.Add(INIFile.Read(file).ToINIUnity());
				file = folder + "/config" + data.CarConfigs.Count + ".txt";
			}
			if (data.CarConfigs.Count == 0)
			{
				continue;
			}
			data.AmountOfConfigs = data.CarConfigs.Count;
			data.CarName = data.CarConfigs[0].GetString("name", "0_main", "Untitled Car");
			data.DLC = data.CarConfigs[0].GetInt("dlc", "0_main", 0);
			carList.Add(data);
		}
		Ready = true;
	}

	private CarConfigData GetData(string carID)
	{
		carID = carID.Replace(".cms", string.Empty);
		return carList.Find(x => x.CarID == carID);
	}

	private INIUnity GetConfig(string carID, int configVersion)
	{
		CarConfigData data = GetData(carID);
		if (data == null || configVersion < 0 || configVersion >= data.CarConfigs.Count)
		{
			return null;
		}
		return data.CarConfigs[configVersion];
	}

	public List<CarConfigData> CarNames()
	{
		return carList;
	}

	public int CarCount()
	{
		return carList.Count;
	}

	public string GetPathForTextFile(string fileName, string bundleName)
	{
		CarConfigData data = GetData(bundleName);
		return data == null ? string.Empty : data.PathToFile + "/" + fileName;
	}

	public string GetBundleDirectory(string bundleName)
	{
		CarConfigData data = GetData(bundleName);
		return data == null ? string.Empty : data.PathToFile + "/" + bundleName;
	}

	public CarFileType GetCarFileInfo(string carID)
	{
		CarConfigData data = GetData(carID);
		return data == null ? CarFileType.Build : data.FileType;
	}

	/// <summary>
	/// DLC numbers in the car config start at 1, while GetDLC takes a zero-based index; 0 is the
	/// base game (index -1).
	/// </summary>
	public bool CarIsAvailable(string carID)
	{
		CarConfigData data = GetData(carID);
		return data != null && SteamScript.GetDLC(data.DLC - 1);
	}

	public int GetConfigCounts(string carID)
	{
		CarConfigData data = GetData(carID);
		return data == null ? 0 : data.AmountOfConfigs;
	}

	public string GetCarName(string carID)
	{
		CarConfigData data = GetData(carID);
		return data == null ? "Untitled Car" : data.CarName;
	}

	public string GetCarNameWithSuffix(string carID, int configVersion)
	{
		string suffix = GetCarPropertyString(carID, configVersion, "suffix", "0_main", string.Empty);
		return GetCarName(carID) + (string.IsNullOrEmpty(suffix) ? string.Empty : " " + suffix);
	}

	public int GetCarPropertyInt(string carID, int configVersion, string key, string section, int defaultValue)
	{
		INIUnity config = GetConfig(carID, configVersion);
		return config == null ? defaultValue : config.GetInt(key, section, defaultValue);
	}

	public string GetCarPropertyString(string carID, int configVersion, string key, string section, string defaultValue)
	{
		INIUnity config = GetConfig(carID, configVersion);
		return config == null ? defaultValue : config.GetString(key, section, defaultValue);
	}

	public string GetCarEngine(string carID, int configVersion)
	{
		return GetCarPropertyString(carID, configVersion, "type", "6_engine", string.Empty);
	}

	public string RandomCarName()
	{
		return carList[Random.Range(0, carList.Count)].CarID;
	}

	/// <summary>
	/// Every config of an available car whose minLevel is at most level.
	/// </summary>
	public List<CarsIdWithConfig> GetCarsForLevel(int level)
	{
		return GetCars(config => config.GetInt("minLevel", "8_logic", 1) <= level);
	}

	public List<CarsIdWithConfig> GetCarsSpawnsInScene(SceneType sceneType)
	{
		return GetCars(config => Array.Exists(config.GetString("spawns", "8_logic", string.Empty).Split(','), s => s.Trim() == sceneType.ToString()));
	}

	private List<CarsIdWithConfig> GetCars(Predicate<INIUnity> match)
	{
		List<CarsIdWithConfig> list = new List<CarsIdWithConfig>();
		foreach (CarConfigData data in carList)
		{
			if (!CarIsAvailable(data.CarID))
			{
				continue;
			}
			for (int i = 0; i < data.CarConfigs.Count; i++)
			{
				if (match(data.CarConfigs[i]))
				{
					list.Add(new CarsIdWithConfig { CarID = data.CarID, ConfigVersion = i });
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Coroutine. Puts the bundle's root "&lt;car&gt;.cms" in the scene with the model under it as
	/// "model(Clone)".
	/// </summary>
	public IEnumerator GetCarFromAssetBundle(string bundleName, string modelName)
	{
		GameObject root = new GameObject(bundleName);
		GameObject model = new GameObject("model(Clone)");
		model.transform.SetParent(root.transform, false);
		string listPath = GetPathForTextFile(modelName + ".txt", bundleName);
		if (File.Exists(listPath))
		{
			foreach (string line in File.ReadAllLines(listPath))
			{
				if (line.Trim().Length > 0)
				{
					new GameObject(line.Trim(), typeof(MeshRenderer)).transform.SetParent(model.transform, false);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// An asset of a known bundle: an empty, inactive object kept across scenes, one per name.
	/// Unknown bundles give null.
	/// </summary>
	public UnityEngine.Object GetFromBundle(string bundleName, string assetName)
	{
		if (GetData(bundleName) == null)
		{
			return null;
		}
		GameObject asset;
		if (!bundleAssets.TryGetValue(bundleName + "/" + assetName, out asset) || asset == null)
		{
			asset = new GameObject(assetName);
			asset.SetActive(false);
			DontDestroyOnLoad(asset);
			bundleAssets[bundleName + "/" + assetName] = asset;
		}
		return asset;
	}

	public UnityEngine.Object BodyPart(string bundleName, string partName)
	{
		return GetFromBundle(bundleName, partName);
	}

	/// <summary>
	/// Tuning body parts are art the folder bundles do not hold, so the list is empty.
	/// </summary>
	public List<GameObject> GetTuningParts(string bundleName)
	{
		return new List<GameObject>();
	}

	/// <summary>
	/// Materials are art; the object keeps its own and is handed back.
	/// </summary>
	public GameObject SwapMaterials(GameObject go)
	{
		return go;
	}
}

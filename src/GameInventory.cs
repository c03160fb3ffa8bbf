using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using INI;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The catalogue of everything the game knows as an item. Data/Parts (parts, tuning parts "t_",
/// engines, gearboxes, tires, rims and the body parts "&lt;car&gt;-&lt;part&gt;") and
/// Data/LicensePlates are tables: '#' lines are comments, the first other line names the ';'
/// separated columns. Data/Engines and Data/Gearboxes are INI files with a section per item ID.
/// Item names are localization keys equal to the ID; body parts use the part name after the '-'.
/// </summary>
public class GameInventory : MonoBehaviour
{
	public class PartProperty
	{
		public string ID;

		public string Shop;

		public string ShopGroup;

		public int Price;

		public int SpecialGroup;

		public int PartGroup;

		public int ExamineGroup;

		public int RepairGroup;

		public string Brand;

		public bool IsBody;

		public int DLC;

		public string LocalizedName;

		public float DifficultMod = 1f;

		public List<int> Faults = new List<int>();

		public float Power;

		public float Grip;
	}

	public bool IsReady;

	private static GameInventory instance;

	private Dictionary<string, PartProperty> items = new Dictionary<string, PartProperty>();

	private List<LicensePlate> licensePlates = new List<LicensePlate>();

	private INIUnity engines;

	private INIUnity gearboxes;

	private Sprite thumb;

	public static GameInventory Get()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<GameInventory>();
		}
		return instance;
	}

	private void Awake()
	{
		DoInit();
	}

	/// <summary>
	/// (Re)reads the catalogue; the localized names follow the current language.
	/// </summary>
	public void DoInit()
	{
		IsReady = false;
		items = new Dictionary<string, PartProperty>();
		foreach (Dictionary<string, string> row in ReadTable("Data/Parts"))
		{
			PartProperty p = new PartProperty();
			p.ID = row["ID"];
			p.Shop = Cell(row, "Shop");
			p.ShopGroup = Cell(row, "ShopGroup") == string.Empty ? null : Cell(row, "ShopGroup");
			p.Price = (int)Number(row, "Price", 0f);
			p.SpecialGroup = (int)Number(row, "SpecialGroup", 0f);
			p.PartGroup = (int)Number(row, "PartGroup", 0f);
			p.ExamineGroup = (int)Number(row, "ExamineGroup", 0f);
			p.RepairGroup = (int)Number(row, "RepairGroup", 0f);
			p.Brand = Cell(row, "Brand");
			p.IsBody = Cell(row, "IsBody") == "1";
			p.DLC = (int)Number(row, "DLC", 0f);
			p.DifficultMod = Number(row, "DifficultMod", 1f);
			p.Power = Number(row, "Power", 0f);
			p.Grip = Number(row, "Grip", 0f);
			foreach (string fault in Cell(row, "Faults").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				p.Faults.Add((int)Enum.Parse(typeof(faults), fault.Trim()));
			}
			p.LocalizedName = GetItemLocalizeName(p.ID);
			items[p.ID] = p;
		}
		licensePlates = new List<LicensePlate>();
		foreach (Dictionary<string, string> row in ReadTable("Data/LicensePlates"))
		{
			float[] rgb = Cell(row, "Color").Split(',').Select(c => float.Parse(c, CultureInfo.InvariantCulture)).ToArray();
			licensePlates.Add(new LicensePlate { name = row["Name"], texture = new Texture2D(2, 1, TextureFormat.ARGB32, false), color = new Color(rgb[0], rgb[1], rgb[2]) });
		}
		engines = INIFile.ReadTextAssets(Resources.Load<TextAsset>("Data/Engines")).ToINIUnity();
		gearboxes = INIFile.ReadTextAssets(Resources.Load<TextAsset>("Data/Gearboxes")).ToINIUnity();
		IsReady = true;
	}

	private static List<Dictionary<string, string>> ReadTable(string resource)
	{
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		string[] header = null;
		foreach (string line in Resources.Load<TextAsset>(resource).text.Split('\n'))
		{
			string text = line.Trim();
			if (text.Length == 0 || text.StartsWith("#"))
			{
				continue;
			}
			string[] cells = text.Split(';');
			if (header == null)
			{
				header = cells;
				continue;
			}
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int i = 0; i < header.Length && i < cells.Length; i++)
			{
				row[header[i].Trim()] = cells[i].Trim();
			}
			rows.Add(row);
		}
		return rows;
	}

	private static string Cell(Dictionary<string, string> row, string column)
	{
		string value;
		return row.TryGetValue(column, out value) ? value : string.Empty;
	}

	private static float Number(Dictionary<string, string> row, string column, float defaultValue)
	{
		float value;
		return float.TryParse(Cell(row, column), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	private static string Localize(string key)
	{
		return Localization.Instance ? Localization.Instance.Get(key) : key;
	}

	/// <summary>
	/// The item ID of an object or item name: "brakeDisc(Clone)" is "brakeDisc".
	/// </summary>
	public string WhatIsMyID(string name)
	{
		return name.Replace("(Clone)", string.Empty).Trim();
	}

	/// <summary>
	/// Unknown IDs (licence plate names, for one) give an empty property with no ShopGroup.
	/// </summary>
	public PartProperty GetItemProperty(string id)
	{
		PartProperty property;
		if (items.TryGetValue(WhatIsMyID(id), out property))
		{
			return property;
		}
		return new PartProperty { ID = id, LocalizedName = GetItemLocalizeName(id) };
	}

	public List<PartProperty> GetItems(string shopName)
	{
		return items.Values.Where(p => p.Shop == shopName).ToList();
	}

	public List<string> GetItems(SpecialGroup specialGroup)
	{
		return items.Values.Where(p => p.SpecialGroup == (int)specialGroup).Select(p => p.ID).ToList();
	}

	public string GetItemLocalizeName(string id)
	{
		id = WhatIsMyID(id);
		return id.Contains("-") ? GetBodyLocalizedName(id) : Localize(id);
	}

	/// <summary>
	/// "car_x-door_front_left" and "door_front_left" both give the name of door_front_left.
	/// </summary>
	public string GetBodyLocalizedName(string id)
	{
		return Localize(id.Substring(id.IndexOf('-') + 1));
	}

	public Sprite GetThumb(string id)
	{
		if (thumb == null)
		{
			Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			thumb = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
		return thumb;
	}

	/// <summary>
	/// A new object of the item: its prefab when Resources has one, otherwise an empty object
	/// named by the ID.
	/// </summary>
	public GameObject GetGO(string id)
	{
		id = WhatIsMyID(id);
		GameObject prefab = Resources.Load<GameObject>(id);
		return prefab ? Instantiate(prefab) : new GameObject(id);
	}

	public GameObject GetGO2(string id)
	{
		return GetGO(id);
	}

	public float GetEngineData(string engine, string key)
	{
		return engines.GetFloat(key, WhatIsMyID(engine), 0f);
	}

	public bool GetEngineDataBool(string engine, string key)
	{
		return engines.GetBool(key, WhatIsMyID(engine), false);
	}

	public string GetEngineDataString(string engine, string key)
	{
		return engines.GetString(key, WhatIsMyID(engine), string.Empty);
	}

	/// <summary>
	/// The gearRatio list; index 0 is reverse, so a five-speed box gives six values.
	/// </summary>
	public float[] GetGearboxesRatio(string gearbox)
	{
		return gearboxes.GetString("gearRatio", WhatIsMyID(gearbox), string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(r => float.Parse(r.Trim(), CultureInfo.InvariantCulture)).ToArray();
	}

	public float GetGearboxesDataFloat(string gearbox, string key)
	{
		return gearboxes.GetFloat(key, WhatIsMyID(gearbox), 0f);
	}

	/// <summary>
	/// Whether a fault of this number (see faults) can come from the part.
	/// </summary>
	public bool GetItemFault(string id, int faultNo)
	{
		return GetItemProperty(id).Faults.Contains(faultNo);
	}

	public float GetItemDifficultMod(string id)
	{
		return GetItemProperty(id).DifficultMod;
	}

	/// <summary>
	/// Power (tuning value) and Grip (tire grip factor) of the part; 0 when it has none.
	/// </summary>
	public PartProperty GetTuningProperty(string id)
	{
		return GetItemProperty(id);
	}

	/// <summary>
	/// Whether id is the tuning part ("t_" + baseID) of baseID.
	/// </summary>
	public bool IsTuning(string id, string baseID)
	{
		return id == "t_" + baseID && items.ContainsKey(id);
	}

	/// <summary>
	/// A new, examined, white shop part in full condition, from the plain parts the player can buy.
	/// </summary>
	public NewInventoryItem GetRandomItem()
	{
		List<PartProperty> parts = items.Values.Where(p => p.Shop != string.Empty && p.SpecialGroup == 0 && !p.IsBody && SteamScript.GetDLC(p.DLC - 1)).ToList();
		return new NewInventoryItem(parts[Random.Range(0, parts.Count)].ID, 1f, Inventory.SetColor(Color.white), true);
	}

	public List<LicensePlate> GetAllLicensePlates()
	{
		return licensePlates;
	}

	public LicensePlate GetRandomLicensePlate()
	{
		return licensePlates[Random.Range(0, licensePlates.Count)];
	}

	public bool IsLicensePlate(string name)
	{
		return licensePlates.Exists(x => x.name == name);
	}

	public Texture GetLicensePlateTexture(string name)
	{
		LicensePlate plate = licensePlates.Find(x => x.name == name);
		return plate == null ? null : plate.texture;
	}

	public Color GetLicensePlateColor(string name)
	{
		LicensePlate plate = licensePlates.Find(x => x.name == name);
		return plate == null ? Color.black : plate.color;
	}

	/// <summary>
	/// Workshop items whose upload_config.txt names a track type.
	/// </summary>
	public List<CustomTrack> GetCustomTrackList()
	{
		List<CustomTrack> tracks = new List<CustomTrack>();
		WorkShopTest workshop = FindObjectOfType<WorkShopTest>();
		if (!DevSettings.LoadFromWorkshop || !workshop)
		{
			return tracks;
		}
		foreach (string path in workshop.itemsPaths)
		{
			if (File.Exists(path + "/upload_config.txt") && INIFile.Read(path + "/upload_config.txt").ToINIUnity().GetString("type_track", "General", string.Empty) != string.Empty)
			{
				tracks.Add(new CustomTrack { pathToFolder = path });
			}
		}
		return tracks;
	}
}

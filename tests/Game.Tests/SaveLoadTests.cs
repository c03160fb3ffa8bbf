using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

// The garage scene as the engine would load it: the game's managers, one object each, with their inspector fields, and
// the UI prefabs (engine art) that the code instantiates, holding just the children it looks up.
internal static class GarageScene
{
	internal static GameLoader Build(int carLoaders = 0)
	{
		foreach (Type t in new[] { typeof(ProfileManager), typeof(GameScript), typeof(CarLoaderPlaces), typeof(OrderGenerator), typeof(Warehouse),
			typeof(Inventory), typeof(GroupInventory), typeof(GarageLook), typeof(Localization), typeof(ScreenFader), typeof(GameMode), typeof(GameInventory),
			typeof(SoundManager) })
			Add(t.Name, t);
		Transform ui = Add("UIManager", typeof(UIManager)).transform;
		ui.parent = new GameObject("UI").transform;
		Tree(ui, "Popup/PopupElements", "CanvasInventory/Inventory/Content/ScrollRect/Content",
			"TutorialWarning", "StatsContainer:HorizontalLayoutGroup", "StatsContainer/Experience/ToNextLevel:Text");
		foreach (string stat in new[] { "Money", "Experience", "Level", "Orders" })
			Tree(ui, "StatsContainer/" + stat + "/Current:Text", "StatsContainer/" + stat + "/Current/Add:Text,Outline");
		Set(Warehouse.Get(), "warehouseMenuDropdown", Warehouse.Get().gameObject.AddComponent<UnityEngine.UI.Dropdown>());
		Set(GameScript.Get(), "EngineStand", Tree(GameScript.Get().transform, "Stand/EngineStand").Find("Stand/EngineStand"));
		Prefab("UI/PopupElement", "Content/Text:Text", "Content/Title:Text");
		Prefab("UI/NewInventoryItem", ":ButtonAction", "InventoryItem:Image", "Text:Text", "Condition:Image", "ConditionPercentage:Text", "ConditionText:Text",
			"LiveryIcon", "QualityCorner:Image", "QualityCorner/QualityText:Text", "TuningCorner", "TuningCorner/TuningText:Text", "Color:Image",
			"OptimizedBG:Image", "Brand:Image");
		Add("Camera", typeof(Camera), typeof(FPSCamera)).gameObject.tag = "MainCamera";
		GameLoader gl = (GameLoader)Add("GameLoader", typeof(GameLoader), typeof(GarageLevel));
		gl.garageLevel = gl.GetComponent<GarageLevel>();
		gl.carLoader = new CarLoader[carLoaders];
		for (int i = 0; i < carLoaders; i++) gl.carLoader[i] = (CarLoader)Add("#CarLoader" + (i + 1), typeof(CarLoader));
		return gl;
	}

	// A scene object with its components as the engine loads them: serialized lists and arrays empty, not null.
	internal static Component Add(string name, params Type[] types)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in types)
		{
			Component c = go.AddComponent(t);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
		}
		go.SetActive(true);
		return go.GetComponent(types[0]);
	}

	// Children under root by path, each "a/b:Component" ("" for root itself).
	internal static Transform Tree(Transform root, params string[] paths)
	{
		foreach (string p in paths)
		{
			string[] parts = p.Split(':');
			Transform t = root;
			foreach (string n in parts[0].Split('/', StringSplitOptions.RemoveEmptyEntries))
				t = t.Find(n) ?? new GameObject(n) { transform = { parent = t } }.transform;
			if (parts.Length > 1)
				foreach (string c in parts[1].Split(','))
					t.gameObject.AddComponent(typeof(GameLoader).Assembly.GetType(c) ?? typeof(GameLoader).Assembly.GetType("UnityEngine.UI." + c));
		}
		return root;
	}

	internal static GameObject Prefab(string path, params string[] paths)
	{
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.SetActive(false);
		Tree(go.transform, paths).gameObject.SetActive(true);
		Resources.assets[path] = go;
		return go;
	}

	internal static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	// Runs the scene's start until GameLoader has restored the save.
	internal static void RunLoad(GameLoader gl)
	{
		for (int i = 0; i < 2000 && !gl.isReady; i++) Player.RunFrames(1);
		Assert.True(gl.isReady);
	}
}

public class SaveLoadTests : GameTest
{
	// The difficulty menu's "Normal without tutorial": every tutorial marked complete and saved before the garage loads.
	static void NewGameWithoutTutorial()
	{
		Singleton<TutorialManager>.Instance.CompleteAllTutorials();
		Singleton<TutorialManager>.Instance.Save();
	}

	string Profile(string file) { return Path.Combine(SaveDir, "profile0", file); }

	[Fact]
	public void SaveWritesTheProfileFilesParkingPlaceholdersAndDate()
	{
		GameLoader gl = GarageScene.Build();
		Directory.CreateDirectory(Profile(""));
		File.WriteAllText(Profile("#ParkingLvl1CarLoader3.dat"), "");
		File.WriteAllText(Profile("#ParkingLvl1CarLoader4.dat"), "car");
		Assert.True(gl.Save());
		foreach (string f in new[] { "tutorial.dat", "machines.dat", "GlobalData.dat", "unlockedPositions.dat", "warehouse.dat", "inventory.dat",
			"groupInventory.dat", "upgrades.dat", "garageLook.dat", "JobData.dat" })
			Assert.True(File.Exists(Profile(f)), f);
		Assert.Equal("-", File.ReadAllText(Profile("#ParkingLvl1CarLoader3.dat")));
		Assert.Equal("car", File.ReadAllText(Profile("#ParkingLvl1CarLoader4.dat")));
		Assert.Equal("-", File.ReadAllText(Profile("#ParkingLvl1CarLoader167.dat")));
		Assert.False(File.Exists(Profile("#ParkingLvl1CarLoader168.dat")));
		Assert.Matches(@"^\d{4}-\d\d-\d\d \d{1,2}:\d\d:\d\d$", File.ReadAllText(Profile("lastSave.txt")));
		Assert.Equal(1, UIManager.Get().transform.Find("Popup/PopupElements").childCount);
	}

	[Fact]
	public void SavedMoneyExpAndInventoryComeBackOnLoad()
	{
		GameLoader gl = GarageScene.Build();
		NewGameWithoutTutorial();
		GarageScene.RunLoad(gl);
		GlobalData.SetPlayerMoney(12345);
		GlobalData.AddPlayerExp(300);
		Inventory.Get().Add("tarczaWentylowana_1", 0.5f, Color.white, false, false);
		Assert.True(gl.Save());

		Player.Reset();
		gl = GarageScene.Build();
		GlobalData.SetPlayerMoney(1);
		GlobalData.AddPlayerExp(5);
		GarageScene.RunLoad(gl);
		Player.RunFrames(100);
		Assert.Equal(12345, GlobalData.GetPlayerMoney());
		Assert.Equal(300, GlobalData.GetPlayerExp());
		Assert.Equal(0.5f, Assert.Single(Inventory.Get().GetItems("tarczaWentylowana_1")).Condition);
		Assert.Equal("12,345", UIManager.Get().transform.Find("StatsContainer/Money/Current").GetComponent<UnityEngine.UI.Text>().text);
	}
}

using System.Linq;
using System.Reflection;
using Host;
using Mk2.Scripting;
using UnityEngine;
using Xunit;

// A garage with one loaded car, built as the engine would join the scene objects.
public static class Garage
{
	public static GameScript Script;
	public static CarLoader Car;
	public static Transform[] Places;

	// Part prefabs are art: plain objects named as the car config asks for.
	public static void Prefabs()
	{
		if (Resources.assets.ContainsKey("#Dummy"))
			return;
		foreach (string n in new[] { "#Dummy", "tire_standard", "rim_17", "seat_standard", "steering_wheel_standard", "bench_standard", "engine_i4" })
		{
			var go = new GameObject(n);
			go.SetActive(false);
			Resources.assets[n] = go;
		}
		var shaft = new GameObject("walNapedowy_1(0)");
		shaft.transform.SetParent(((GameObject)Resources.assets["#Dummy"]).transform, false);
		foreach (string j in new[] { "koncowka_tyl", "koncowka_przod", "srodek_tyl" })
			new GameObject(j).transform.SetParent(shaft.transform, false);
	}

	public static CarLoader Build()
	{
		Prefabs();
		foreach (System.Type t in new[] { typeof(ProfileManager), typeof(Localization), typeof(GameInventory), typeof(CarBundleLoader), typeof(Inventory),
			typeof(GroupInventory), typeof(GameMode), typeof(UIManager), typeof(GameManager), typeof(SoundManager) })
			Add(new GameObject(t.Name), t);
		Tree(UIManager.Get().gameObject, "CanvasInventory/Inventory/Content/ScrollRect/Content", "NewChooseItemsMenu:CanvasGroup", "NewChooseItemsMenu/ItemPreview/NewInventoryItem",
			"NewChooseItemsMenu/ItemPreview/NewInventoryGroupItem", "NewChooseItemsMenu/SmallItems/Scroll View/Viewport/Content", "ItemsToChoose:ItemsToChoose,CanvasGroup", "ItemsToChoose/SmallItems/Scroll View/Viewport/Content");
		GameObject item = new GameObject("NewInventoryItem");
		item.SetActive(false);
		item.AddComponent<ButtonAction>();
		Tree(item, "InventoryItem:Image", "Text:Text", "Condition:Image", "ConditionPercentage:Text", "ConditionText:Text", "LiveryIcon", "QualityCorner:Image",
			"QualityCorner/QualityText:Text", "TuningCorner/TuningText:Text", "Color:Image", "OptimizedBG:Image", "Brand:Image");
		Resources.assets["UI/NewInventoryItem"] = item;
		// The garage places, in CarPlace order; the lifts carry a CarLifter with a "#lifter" switch.
		Places = new Transform[8];
		for (int i = 0; i < 8; i++)
		{
			Places[i] = new GameObject(((CarPlace)i).ToString()).transform;
			Places[i].position = new Vector3(i * 5f, 0f, 0f);
			if (i >= 2 && i <= 4)
			{
				Places[i].gameObject.AddComponent<CarLifter>();
				new GameObject("#lifter", typeof(InteractiveObject)).transform.SetParent(Places[i], false);
			}
		}
		Car = new GameObject("CarLoader").AddComponent<CarLoader>();
		Car.carToLoad = "car_coupe";
		Car.loadOnStart = true;
		Car.addInteractiveObject = true;
		Car.groundPosition = Places[(int)CarPlace.CarLifter1];
		Car.SetupLoadPlace((int)CarPlace.CarLifter1);
		CarLoaderPlaces places = new GameObject("CarLoaderPlaces").AddComponent<CarLoaderPlaces>();
		places.carLoaders = new[] { Car };
		places.places = Places;
		Script = new GameObject("GameScript").AddComponent<GameScript>();
		Script.CurrentSceneType = SceneType.Garage;
		Player.RunFrames(10);
		// GameLoader marks the garage ready once it has loaded.
		GameManager.IsGameReady = true;
		return Car;
	}

	// Builds children by path under root; ":Image,Text" adds those UnityEngine.UI components to the last one.
	public static void Tree(GameObject root, params string[] specs)
	{
		foreach (string spec in specs)
		{
			string[] parts = spec.Split(':');
			Transform t = root.transform;
			foreach (string n in parts[0].Split('/'))
			{
				Transform c = t.Find(n);
				if (c == null) { c = new GameObject(n, typeof(RectTransform)).transform; c.SetParent(t, false); }
				t = c;
			}
			if (parts.Length > 1)
				foreach (string type in parts[1].Split(','))
					t.gameObject.AddComponent(Type(type));
		}
	}

	public static System.Type Type(string name)
	{
		System.Reflection.Assembly a = typeof(GameScript).Assembly;
		return a.GetType(name) ?? a.GetType("UnityEngine.UI." + name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI.Extensions." + name);
	}

	// Adds a component as a scene holds it: serialized lists and arrays the inspector leaves empty are empty, not null.
	public static Component Add(GameObject go, System.Type t)
	{
		Component c = go.AddComponent(t);
		foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			if (f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
				f.SetValue(c, f.FieldType.IsArray ? System.Array.CreateInstance(f.FieldType.GetElementType(), 0) : System.Activator.CreateInstance(f.FieldType));
		return c;
	}

	// Points at an object of the car as the raycast would, then clicks (0) or holds (1).
	public static void Click(string type, int no)
	{
		GameObject go = Car.GetCarPart(type.Substring(1)).handle;
		Script.SetIOMouseOver(go, type, go.GetComponent<InteractiveObject>());
		Script.ClickIO(no);
	}
}

public class PartsTests : GameTest
{
	[Fact]
	public void ADoorTakenOffGoesToTheInventoryAndMountsBackFromIt()
	{
		CarLoader car = Garage.Build();
		GameMode.Get().SetCurrentMode(gameMode.GarageDisassemble);
		Garage.Click("#door_front_left", 1);
		Player.RunFrames(5);
		Assert.True(car.IsPartUnmounted("door_front_left"));
		Assert.True(car.IsPartUnmounted("window_door_front_left"));
		NewInventoryItem door = Inventory.Get().GetItems("car_coupe-door_front_left").Single();
		Assert.Contains("car_coupe-window_door_front_left", Inventory.Get().GetItems("All").Select(i => i.ID));

		Player.RunFrames(80);
		GameMode.Get().SetCurrentMode(gameMode.GarageAssemble);
		Garage.Click("#door_front_left", 1);
		Player.RunFrames(2);
		// The chooser's preview of the item stores it as the one to mount; clicking it sends SelectItem.
		GameManager.Get().SelectedItemToMount = door;
		GameManager.Get().ButtonAccept(new NewHash("Type", "SelectItem", "Item", door));
		Player.RunFrames(5);
		Assert.False(car.IsPartUnmounted("door_front_left"));
		Assert.Empty(Inventory.Get().GetItems("car_coupe-door_front_left"));
	}
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene objects for the drive jobs, joined as the engine would join them.
public static class Rig
{
	// The managers every scene holds.
	public static void Managers(params Type[] more)
	{
		foreach (Type t in new[] { typeof(ProfileManager), typeof(Localization), typeof(GameInventory), typeof(CarBundleLoader), typeof(Inventory),
			typeof(GroupInventory), typeof(GameMode), typeof(UIManager), typeof(GameManager), typeof(SoundManager), typeof(ScreenFader) }.Concat(more))
			Add(new GameObject(t.Name), t);
	}

	// A garage car loaded from the Coupe bundle; part prefabs are art, so plain objects named as the config asks.
	public static CarLoader Car()
	{
		foreach (string n in new[] { "#Dummy", "tire_standard", "rim_17", "seat_standard", "steering_wheel_standard", "bench_standard", "engine_i4" })
		{
			var go = new GameObject(n);
			go.SetActive(false);
			Resources.assets[n] = go;
		}
		Managers();
		var place = new GameObject("CarLifter1").transform;
		CarLoader car = new GameObject("CarLoader").AddComponent<CarLoader>();
		car.carToLoad = "car_coupe";
		car.loadOnStart = true;
		car.groundPosition = place;
		GameScript script = new GameObject("GameScript").AddComponent<GameScript>();
		script.CurrentSceneType = SceneType.Garage;
		Player.RunFrames(10);
		GameManager.IsGameReady = true;
		return car;
	}

	// Builds children by path under root; ":Image,Text" adds those components to the last one.
	public static Transform Tree(GameObject root, params string[] specs)
	{
		Transform t = null;
		foreach (string spec in specs)
		{
			string[] parts = spec.Split(':');
			t = root.transform;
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
		return t;
	}

	public static Type Type(string name)
	{
		Assembly a = typeof(GameScript).Assembly;
		return a.GetType(name) ?? a.GetType("UnityEngine.UI." + name) ?? a.GetType("UnityEngine." + name);
	}

	// Adds a component as a scene holds it: serialized lists and arrays the inspector leaves empty are empty, not null.
	public static Component Add(GameObject go, Type t)
	{
		Component c = go.AddComponent(t);
		foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			if (f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
				f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
		return c;
	}

	// Sets a serialized field as the inspector would.
	public static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new ArgumentException(field);
	}

	// The list button prefab of the select windows.
	public static void SelectButton()
	{
		var b = new GameObject("SelectCarButton", typeof(RectTransform));
		b.SetActive(false);
		b.AddComponent<ButtonAction>();
		Tree(b, "CarImage:Image", "TextCarName:Text", "CarColor:Image");
		Resources.assets["UI/SelectCarButton"] = b;
	}

	// Accepts the ask window a list button opens: runs the action it carries.
	public static void Accept(Transform button)
	{
		((Action)button.GetComponent<ButtonAction>().Get().GetFromKey("Action"))();
	}
}

public class TrackTests : GameTest
{
	[Fact]
	public void CarSelectSendsTheCarToTheTestTrack()
	{
		CarLoader car = Rig.Car();
		Rig.SelectButton();
		var window = (CarSelectAskWindow)Rig.Add(new GameObject("CarSelectAskWindow"), typeof(CarSelectAskWindow));
		Transform content = Rig.Tree(window.gameObject, "Scroll View/Viewport/Content");
		car.SetOilLevel(1f);
		window.Prepare(SceneType.TestTrack);
		Assert.Equal(1, content.childCount);
		Rig.Accept(content.GetChild(0));
		Assert.Equal("Test_track_1", Player.Run(300));
		Assert.Equal(car.GetSaveName(), GlobalData.SelectedCarLoader);
		Assert.Equal("ExamineReport", GlobalData.TestToShow);
	}
}

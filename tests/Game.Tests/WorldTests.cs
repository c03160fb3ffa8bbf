using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Shared scene setup for the world, order and paint tests: the car prefabs are engine art, so each is a bare placeholder.
static class World
{
	public static void CarPrefabs()
	{
		foreach (string n in new[] { "#Dummy", "tire_standard", "rim_17", "seat_standard", "steering_wheel_standard", "bench_standard", "engine_i4" })
			Resources.assets[n] = new GameObject(n);
		// The driveshaft placeholder carries the joints SetDriveshaft places.
		Transform shaft = new GameObject("walNapedowy_1(0)").transform;
		shaft.SetParent(((GameObject)Resources.assets["#Dummy"]).transform, false);
		foreach (string n in new[] { "koncowka_tyl", "koncowka_przod", "srodek_tyl" })
			new GameObject(n).transform.SetParent(shaft, false);
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent) go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	// A UI element at path under root (the missing steps are plain objects), with its component.
	public static T Ui<T>(Transform root, string path) where T : Component
	{
		foreach (string n in path.Split('/'))
		{
			Transform next = root.Find(n);
			if (!next)
			{
				next = new GameObject(n).transform;
				next.SetParent(root, false);
			}
			root = next;
		}
		return root.GetComponent<T>() ?? root.gameObject.AddComponent<T>();
	}

	public static void Scene(string name)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(name);
		Player.RunFrames(1);
	}

	public static void Money(int money, int exp = 0)
	{
		typeof(GlobalData).GetField("playerMoney", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, money);
		typeof(GlobalData).GetField("playerExp", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, exp);
	}

	public static void NoExceptions()
	{
		Assert.DoesNotContain(Debug.lines, l => l.StartsWith("[Exception]"));
	}

	public static CarLoader LoadCar(string car = "car_coupe")
	{
		CarLoader cl = Add<CarLoader>("CarLoader");
		cl.StartCoroutine(cl.LoadCar(car));
		Player.RunFrames(5);
		return cl;
	}

	// The game's base scene objects: inventory, UI under a canvas, fader.
	public static UIManager Base()
	{
		CarPrefabs();
		Add<GameInventory>("GameInventory");
		Add<ScreenFader>("ScreenFader");
		Add<ProfileManager>("ProfileManager");
		Add<GameMode>("GameMode");
		Add<SoundManager>("SoundManager");
		Add<Localization>("Localization").Localize();
		Add<LiverysManager>("LiverysManager");
		UIManager ui = Add<UIManager>("UIManager", new GameObject("Canvas").transform);
		new GameObject("Blocker").transform.SetParent(ui.transform, false);
		Ui<Transform>(ui.transform, "Info");
		Resources.assets["UI/NewInformationWindow"] = Ui<Text>(new GameObject("NewInformationWindow").transform, "Text").transform.parent.gameObject;
		Transform stats = Add<HorizontalLayoutGroup>("StatsContainer", ui.transform).transform;
		foreach (string n in new[] { "Money", "Experience", "Orders", "Level" })
		{
			Transform box = new GameObject(n).transform;
			box.SetParent(stats, false);
			Add<Text>("ToNextLevel", box);
			Add<Text>("Add", Add<Text>("Current", box).transform).gameObject.AddComponent<Outline>();
		}
		return ui;
	}
}

public class WorldTests : GameTest
{
	[Fact]
	public void DealerFillsEveryStandWithANewCar()
	{
		World.Base();
		var salon = new GameObject("Salon");
		var loaders = new[] { World.Add<CarLoader>("Car1"), World.Add<CarLoader>("Car2") };
		World.Set(salon.AddComponent<SalonManager>(), "carLoaders", loaders);
		Player.RunFrames(300);
		Assert.All(loaders, c => Assert.Equal("car_coupe", c.carToLoad));
		Assert.All(loaders, c => Assert.Equal(0, c.GetMileage()));
		Assert.All(loaders, c => Assert.Equal(CarFrom.Salon, c.carFrom));
		Assert.True(GameManager.IsGameReady);
		World.NoExceptions();
	}
}

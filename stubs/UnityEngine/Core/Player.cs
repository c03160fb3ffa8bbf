// Stand-in for the Unity engine's player (the program's start): opens the boot scene, runs frames, follows the boot chain's scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Object = UnityEngine.Object;

namespace Host
{
	public static class Player
	{
		public static readonly string[] BuildList = { "Init", "Intro", "Splash", "SplashPL", "Menu", "SceneLoader", "garage", "Showroom_2", "Junkyard", "Shed",
			"Auto_salon", "Auction_room_2", "Parking", "Test_track_1", "Race_track_1", "Fun_track_1", "Offroad_track_1", "Drag_strip_1", "Custom_track",
			"Credits", "Car_Editor", "WorkshopUploader", "Thumbnails", "ThumbnailsCar" };

		// The scenes the host can open: each is a GameObject per start class, in this order. Engine scenes are not written,
		// so any other scene is reported as loaded and the run ends there.
		static readonly Dictionary<string, string[]> table = new Dictionary<string, string[]>
		{
			{ "Init", new[] { "GameInit+SaveSystem", "Localization", "CarBundleLoader" } },
			{ "Intro", new[] { "IntroPlayer" } },
			{ "Splash", new[] { "SplashScreen" } },
			{ "SplashPL", new[] { "SplashScreenPL" } },
			{ "SceneLoader", new[] { "SceneLoader" } },
		};

		// The scene where the run ended (one outside the table), or null while the chain goes on.
		public static string EndScene;
		public const int FrameCap = 3000;

		public static int Main(string[] args)
		{
			Reset();
			Boot();
			string end = Run(FrameCap);
			Debug.Log(end != null ? "[Player] run ended in scene " + end : Application.quit ? "[Player] Application.Quit called" : "[Player] frame cap reached in scene " + SceneManager.GetActiveScene().name);
			return end != null || Application.quit ? 0 : 1;
		}

		// Clears all objects, scenes, time, input and the log; the build list is set again.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all) { go.destroyed = true; foreach (Component c in go.comps) c.destroyed = true; }
			GameObject.all.Clear();
			Loop.coroutines.Clear();
			Loop.invokes.Clear();
			Loop.destroyQueue.Clear();
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.Clear();
			PlayerPrefs.Forget();
			Application.quit = false;
			Debug.lines.Clear();
			Resources.assets.Clear();
			EndScene = null;
			SceneManager.Clear(BuildList);
			SceneManager.open = Open;
		}

		// Opens the boot scene (build index 0).
		public static void Boot()
		{
			SceneManager.LoadScene(0);
			SceneManager.LoadPending();
		}

		public static void RunFrames(int frames)
		{
			for (int i = 0; i < frames; i++) Loop.Frame();
		}

		// Runs frames until a scene outside the table is loaded, Application.Quit is called, or maxFrames pass; returns EndScene.
		public static string Run(int maxFrames)
		{
			for (int i = 0; i < maxFrames && EndScene == null && !Application.quit; i++) Loop.Frame();
			return EndScene;
		}

		// Runs frames until the named scene is the active one; false if maxFrames pass first.
		public static bool RunUntilSceneLoaded(string sceneName, int maxFrames = FrameCap)
		{
			for (int i = 0; i < maxFrames && SceneManager.GetActiveScene().name != sceneName && !Application.quit; i++) Loop.Frame();
			return SceneManager.GetActiveScene().name == sceneName;
		}

		static void Open(Scene scene, LoadSceneMode mode)
		{
			Debug.Log("[Player] scene " + scene.name + " loaded");
			if (!table.TryGetValue(scene.name, out string[] objects))
			{
				if (mode == LoadSceneMode.Single) EndScene = scene.name;
				return;
			}
			Assembly game = typeof(Player).Assembly;
			var roots = new List<GameObject>();
			Loop.building = true;
			try
			{
				foreach (string entry in objects)
				{
					Type[] types = entry.Split('+').Select(n => game.GetType(n)).ToArray();
					if (types.Contains(null))
					{
						Debug.LogWarning("[Player] " + entry + " is not in the build");
						if (entry == objects[0]) EndScene = scene.name;
						continue;
					}
					var go = new GameObject(types[0].Name);
					roots.Add(go);
					foreach (Type t in types) go.AddComponent(t);
					if (types[0].Name == "GameInit") Set(go.GetComponent(types[0]), "initScene", true);
					if (types[0].Name == "Localization") Set(go.GetComponent(types[0]), "localizeOnAwake", true);
					if (types[0].Name == "IntroPlayer") Set(go.GetComponent(types[0]), "videoPlayer", go.AddComponent<VideoPlayer>());
				}
			}
			finally { Loop.building = false; }
			foreach (GameObject go in roots) Loop.Refresh(go);
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}
	}
}

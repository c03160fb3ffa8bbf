// Stand-in for the Unity engine (UnityEngine.SceneManagement): a build list of scene names, loaded at the end of a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal int handle;
		internal Scene(int handle) { this.handle = handle; }
		internal SceneManager.Info Info { get { int h = handle; return SceneManager.scenes.FirstOrDefault(s => s.handle == h); } }
		public string name { get { return Info?.name; } }
		public int buildIndex { get { return Info == null ? -1 : Array.IndexOf(SceneManager.buildList, Info.name); } }
		public bool isLoaded { get { return Info != null && Info.loaded; } }
		public GameObject[] GetRootGameObjects() { int h = handle; return GameObject.all.Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray(); }
		public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal class Info { internal int handle; internal string name; internal bool loaded; }
		internal const int ddolHandle = -1;
		internal static string[] buildList = new string[0];
		internal static List<Info> scenes = new List<Info> { new Info { handle = 1, name = "", loaded = true } };
		internal static int activeHandle = 1, nextHandle = 2;
		static List<(string, LoadSceneMode, AsyncOperation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
		// Set by the player: builds the objects of a scene that has just been opened.
		internal static Action<Scene, LoadSceneMode> open;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() { return new Scene(activeHandle); }
		public static Scene GetSceneByName(string name) { return new Scene(scenes.FirstOrDefault(s => s.name == name)?.handle ?? 0); }

		static string Name(int index)
		{
			if (index < 0 || index >= buildList.Length) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it is not in the build list.");
			return buildList[index];
		}
		static AsyncOperation Queue(string name, LoadSceneMode mode)
		{
			if (!buildList.Contains(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return null; }
			var op = new AsyncOperation();
			pending.Add((name, mode, op));
			return op;
		}
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Queue(sceneName, mode); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Queue(Name(sceneBuildIndex), mode); }
		/// <summary>
		/// The async load is queued exactly like LoadScene and finishes at the end of the same
		/// frame. In Unity an async load may take several frames and reports progress while it
		/// runs.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(sceneName, mode); }

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			// The scene and its root objects go away at once, and the returned operation is
			// already done. In Unity the unload finishes over later frames, and sceneUnloaded is
			// raised, which this stub never does.
			if (!scene.isLoaded || scenes.Count < 2) return null;
			Unload(scene.Info);
			if (activeHandle == scene.handle) activeHandle = scenes[0].handle;
			return new AsyncOperation { isDone = true };
		}

		static void Unload(Info s)
		{
			foreach (GameObject g in new Scene(s.handle).GetRootGameObjects()) Loop.DestroyNow(g);
			scenes.Remove(s);
		}

		internal static void Clear(string[] build)
		{
			buildList = build;
			scenes = new List<Info> { new Info { handle = 1, name = "", loaded = true } };
			activeHandle = 1;
			pending.Clear();
		}

		// Called by the player loop at the end of each frame.
		internal static void LoadPending()
		{
			var now = pending.ToArray();
			pending.Clear();
			foreach (var (name, mode, op) in now)
			{
				if (mode == LoadSceneMode.Single) foreach (Info s in scenes.ToArray()) Unload(s);
				var info = new Info { handle = nextHandle++, name = name, loaded = true };
				scenes.Add(info);
				var scene = new Scene(info.handle);
				int prev = activeHandle;
				activeHandle = info.handle;
				open?.Invoke(scene, mode);
				if (mode == LoadSceneMode.Additive) activeHandle = prev;
				sceneLoaded?.Invoke(scene, mode);
				op.isDone = true;
			}
		}
	}
}

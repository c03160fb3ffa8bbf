// Stand-in for the Unity engine (UnityEngine): Debug (to the console), Application paths, PlayerPrefs (a file), Resources (Assets/Resources), attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		// Every line logged, in order (the player prints them; tests may read them).
		public static List<string> lines = new List<string>();
		static void Write(LogType type, object message)
		{
			string s = (type == LogType.Log ? "" : "[" + type + "] ") + message;
			lines.Add(s);
			Console.WriteLine(s);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		/// <summary>
		/// Draws nothing in this stub, whereas Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
	}


	/// <summary>
	/// Lists only some of Unity's languages, numbered from Chinese as 0, so their values differ
	/// from Unity's.
	/// </summary>
	public enum SystemLanguage { Chinese, Czech, English, French, German, Hungarian, Italian, Japanese, Polish, Portuguese, Russian, Spanish, Turkish, Unknown }

	public static class Application
	{
		// The player's folder: env GAME_PERSISTENT_DATA_PATH, else ~/.local/share/Game.
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		// <repo>/Assets: env GAME_DATA_PATH, else the first Assets folder found walking up from the program's folder.
		public static string dataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (!string.IsNullOrEmpty(p)) return p;
				for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return Path.Combine(d.FullName, "Assets");
				return Path.Combine(AppContext.BaseDirectory, "Assets");
			}
		}
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		// env GAME_SYSTEM_LANGUAGE (a SystemLanguage name), else English.
		public static SystemLanguage systemLanguage
		{
			get { return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_SYSTEM_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English; }
		}
		/// <summary>
		/// Fixed at false, because there is no editor in this stub.
		/// </summary>
		public static bool isEditor { get { return false; } }
		internal static bool quit;
		/// <summary>
		/// Only sets the internal flag; the process is not stopped as Unity's player would be.
		/// </summary>
		public static void Quit() { quit = true; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;
		static Dictionary<string, string> Values
		{
			get
			{
				string f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
				if (values == null || f != file)
				{
					file = f;
					values = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
				}
				return values;
			}
		}
		internal static void Forget() { values = null; }
		/// <summary>
		/// Each set writes the whole file at once, whereas Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Set(string key, string v) { Values[key] = v; Save(); }
		static string Get(string key, string kind) { return Values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null; }
		public static void Save() { File.WriteAllText(file ?? Path.Combine(Application.persistentDataPath, "playerprefs.json"), JsonSerializer.Serialize(Values)); }
		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public TextAsset(string text) { bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		// Text assets are files under Assets/Resources (path.txt, or path with another extension); other asset kinds are not kept.
		static string FileFor(string path)
		{
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string n = Path.GetFileName(path);
			return File.Exists(Path.Combine(dir, n + ".txt")) ? Path.Combine(dir, n + ".txt") : Directory.GetFiles(dir, n + ".*").FirstOrDefault();
		}
		static TextAsset Read(string file) { return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) }; }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		// Engine-built assets (prefabs, sprites, clips) are not read from disk: the host or a test registers them here by path.
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (assets.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			return systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? Read(FileFor(path)) : null;
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Application.dataPath, "Resources", path);
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return new Object[0];
			// Every file except .meta files becomes a TextAsset, images included, whereas Unity
			// would give each asset its own type.
			return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).Select(Read).ToArray();
		}
		/// <summary>
		/// Completes at once and frees nothing, unlike Unity's asynchronous unload.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	// Bundles hold engine-built assets, which the stand-in cannot read: a bundle file opens with no assets in it.
	public sealed class AssetBundle : Object
	{
		public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null; }
		public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
	/// <summary>
	/// Header, Tooltip, Space and Range drop their arguments here, while Unity's versions keep them
	/// for the Inspector.
	/// </summary>
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order) { } }
}

// Stand-in for the Unity engine (UnityEngine): Input (nothing pressed unless set through Input.SetKey), KeyCode, Random, LayerMask, SystemInfo, Screen, QualitySettings, AudioListener.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static Dictionary<KeyCode, int> downAt = new Dictionary<KeyCode, int>(), upAt = new Dictionary<KeyCode, int>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector2 mouseScrollDelta;

		// For the player and tests: press (true) or release (false) a key. GetKeyDown/GetKeyUp report it in the next frame
		// (and to calls made before that frame runs).
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed == held.Contains(key)) return;
			if (pressed) held.Add(key); else held.Remove(key);
			(pressed ? downAt : upAt)[key] = Time.frameCount + 1;
		}
		internal static void Clear() { held.Clear(); downAt.Clear(); upAt.Clear(); axes.Clear(); mouseScrollDelta = Vector2.zero; }

		static bool Now(Dictionary<KeyCode, int> d, KeyCode key) { return d.TryGetValue(key, out int f) && (f == Time.frameCount || f == Time.frameCount + 1); }
		static KeyCode Code(string name)
		{
			name = name.Replace(" ", "").Replace("ctrl", "control");
			if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
			if (name == "up" || name == "down" || name == "left" || name == "right") name += "arrow";
			return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
		}
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Now(downAt, key); }
		public static bool GetKeyUp(KeyCode key) { return Now(upAt, key); }
		/// <summary>
		/// An unknown key name gives KeyCode.None and so false here; Unity throws an
		/// ArgumentException.
		/// </summary>
		public static bool GetKeyDown(string name) { return GetKeyDown(Code(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// An axis never set reads 0 here; Unity throws for a name missing from its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static bool anyKey { get { return held.Count > 0; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
	}

	public static class Random
	{
		static System.Random r = new System.Random();
		public static void InitState(int seed) { r = new System.Random(seed); }
		public static int Range(int min, int max) { return min < max ? r.Next(min, max) : min; }
		/// <summary>
		/// NextDouble stays below 1, so max itself never comes back here, nor does 1 from value
		/// below; Unity's float Range and value include both ends.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)r.NextDouble() * (max - min); }
		public static float value { get { return (float)r.NextDouble(); } }
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName) { return Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }, layerName); }
	}

	// The machine's processor and memory; the graphics device is a null device (nothing is drawn).
	public static class SystemInfo
	{
		public static string deviceModel { get { return RuntimeInformation.OSArchitecture.ToString(); } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static int graphicsShaderLevel { get { return 0; } }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		/// <summary>
		/// Always 1920 x 1080 at 60 Hz here, unlike Unity, which reports the display's current
		/// mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
		public static Resolution[] resolutions
		{
			get { return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 }, currentResolution }; }
		}
		public static int width = 1920, height = 1080;
		/// <summary>
		/// fullscreen is ignored here; Unity also applies it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum ShadowQuality { Disable, HardOnly, All }

	public static class QualitySettings
	{
		public static int vSyncCount, masterTextureLimit, shadowCascades, pixelLightCount;
		public static float shadowDistance;
		public static ShadowQuality shadows = ShadowQuality.All;
		/// <summary>
		/// Changes nothing here, unlike Unity, which applies the chosen quality level.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}

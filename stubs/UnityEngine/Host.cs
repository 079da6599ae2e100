// Stand-in for the Unity engine's Time, Input, Screen, PlayerPrefs, Resources, Debug, Application and Random, with setters for the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Holds static input, screen, preference and random state for the host to set between frames,
	/// with PlayerPrefs loaded from a file whenever a path is given.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { Escape = 27, R = 114 }

	public static class Input
	{
		static Vector3 mouse;
		static bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetMouseButtonUp(int button) => up[button];
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

		// Host side: set before a frame; the "this frame" flags and axes clear after it.
		public static void SetMousePosition(Vector3 pixel) { mouse = pixel; }
		public static void SetMouseButton(int button, bool isHeld)
		{
			if (held[button] != isHeld) (isHeld ? down : up)[button] = true;
			held[button] = isHeld;
		}
		public static void SetKey(KeyCode key, bool isHeld)
		{
			if (isHeld && !keys.Contains(key)) keysDown.Add(key);
			if (isHeld) keys.Add(key); else keys.Remove(key);
		}
		public static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void EndFrame()
		{
			Array.Clear(down); Array.Clear(up);
			keysDown.Clear(); axes.Clear();
		}
		internal static void Clear()
		{
			EndFrame();
			Array.Clear(held); keys.Clear();
			mouse = Vector3.zero;
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		/// <summary>
		/// Fixed at 96 in this stub, while Unity reports the display's real dpi, or 0 when it is
		/// unknown.
		/// </summary>
		public static float dpi => 96;
		public static bool fullScreen { get; set; }
		public static Resolution currentResolution { get; private set; } = new Resolution { width = 1024, height = 768 };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		// Host side: the display's size, which is also the window's.
		public static void SetDisplay(int width, int height)
		{
			currentResolution = new Resolution { width = width, height = height };
			Screen.width = width;
			Screen.height = height;
		}
	}

	// Kept as KEY=value lines in the file the host names; every change is written through.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs = new Dictionary<string, string>();
		static string path;

		public static void SetPath(string path)
		{
			PlayerPrefs.path = path;
			prefs = new Dictionary<string, string>();
			if (path != null && File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					int i = line.IndexOf('=');
					if (i > 0) prefs[line.Substring(0, i)] = line.Substring(i + 1);
				}
		}

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out string s) && int.TryParse(s, out int v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out string s) ? s : defaultValue;
		public static void SetInt(string key, int value) { prefs[key] = value.ToString(); Save(); }
		public static void SetString(string key, string value) { prefs[key] = value; Save(); }
		public static void Save()
		{
			if (path != null) File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	// Reads the Resources folder beside the running program: .wav files give AudioClips, any other file a TextAsset.
	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path)), name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
			{
				if (Path.GetFileNameWithoutExtension(f) != name) continue;
				Object o = f.EndsWith(".wav") ? new AudioClip() : new TextAsset { bytes = File.ReadAllBytes(f) };
				o.name = name;
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
			}
			return null;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild => true;
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static int targetFrameRate;
	}

	public static class Random
	{
		static System.Random rng = new System.Random(Environment.TickCount);
		public static int seed { set { rng = new System.Random(value); } }
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(0x1000001) / (double)0x1000000);
	}
}

// Stand-in for the Unity engine (UnityEngine.dll): time, application, screen, input, prefs,
// resources, physics and logging. Written for building and running the game here without Unity;
// called members only. The host sets what a device would give (screen, input, prefs file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float time { get { return Player.Time; } }
		public static float deltaTime { get { return Player.FrameTime * timeScale; } }
		/// <summary>
		/// Counts frames times the fixed frame length, so it moves only as frames run; in Unity it
		/// follows the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return Player.FrameCount * Player.FrameTime; } }
		public static float timeSinceLevelLoad { get { return Player.Time - Player.LevelStartTime; } }
	}

	public enum SystemLanguage { English = 10, Spanish = 34, Unknown = 42 }

	public static class Application
	{
		public static readonly List<string> OpenedURLs = new List<string>();
		/// <summary>Where the host copied the game's StreamingAssets folder.</summary>
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>
		/// Fixed at Spanish unless the host sets it, where Unity reads the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.Spanish;
		public static string loadedLevelName { get { return Player.LoadedLevel; } }
		public static void LoadLevel(string name) { Player.LoadLevel(name); }
		/// <summary>
		/// Only records and logs the address; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL: " + url); }
		internal static void Reset() { OpenedURLs.Clear(); }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	/// <summary>A 640x960 portrait phone unless the host says otherwise; landscape swaps the sides.</summary>
	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 960;
		public static int DefaultWidth = 640, DefaultHeight = 960;
		static ScreenOrientation _orientation = ScreenOrientation.Portrait;
		public static int sleepTimeout;
		public static bool showCursor = true;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		/// <summary>
		/// The fullscreen flag is ignored here, unlike Unity, where it switches fullscreen mode.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
		public static ScreenOrientation orientation
		{
			get { return _orientation; }
			set
			{
				_orientation = value;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if ((landscape && width < height) || (portrait && width > height)) { int w = width; width = height; height = w; }
			}
		}
		internal static void Reset() { width = DefaultWidth; height = DefaultHeight; _orientation = ScreenOrientation.Portrait; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	/// <summary>The mouse and keys as the host drives them.</summary>
	public static class Input
	{
		static Vector3 mouse;
		static bool held, wasHeld, down, up;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is ever held here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && held; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
		public static bool GetKey(KeyCode k) { return k == KeyCode.Mouse0 ? held : keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return k == KeyCode.Mouse0 ? down : keys.Contains(k) && !keysBefore.Contains(k); }
		public static bool GetKey(string name) { return name == "mouse 0" ? held : keys.Any(k => k.ToString().ToLowerInvariant() == name.ToLowerInvariant()); }

		// ---- driven by the host ----
		public static void SetMouse(Vector3 position) { mouse = position; }
		public static void SetMouseButton(bool pressed) { held = pressed; }
		/// <summary>Holds a key for the next frame only.</summary>
		public static void PressKey(KeyCode k) { keysNext.Add(k); }
		internal static void BeginFrame()
		{
			down = held && !wasHeld; up = !held && wasHeld;
			keysBefore.Clear(); keysBefore.UnionWith(keys);
			keys.Clear(); keys.UnionWith(keysNext); keysNext.Clear();
		}
		internal static void EndFrame() { wasHeld = held; }
		internal static void Reset() { mouse = Vector3.zero; held = wasHeld = down = up = false; keys.Clear(); keysNext.Clear(); keysBefore.Clear(); }
	}

	/// <summary>Kept in memory, and written to the file the host names on Save (a device keeps them).</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;
		/// <summary>The file the prefs live in; null keeps them in memory only. Reads what it holds.</summary>
		public static string File
		{
			get { return file; }
			set
			{
				file = value; values.Clear();
				if (file == null || !System.IO.File.Exists(file)) return;
				foreach (string line in System.IO.File.ReadAllLines(file, Encoding.UTF8))
				{
					string[] p = line.Split('\t');
					if (p.Length < 3) continue;
					string v = Unescape(p[2]);
					values[Unescape(p[1])] = p[0] == "i" ? (object)int.Parse(v) : p[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
				}
			}
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : def; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float def) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : def; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : def; }
		public static void SetInt(string key, int v) { values[key] = v; }
		public static void SetFloat(string key, float v) { values[key] = v; }
		public static void SetString(string key, string v) { values[key] = v ?? ""; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static IEnumerable<KeyValuePair<string, object>> All() { return values.OrderBy(kv => kv.Key, StringComparer.Ordinal).ToList(); }
		public static void Save()
		{
			if (file == null) return;
			System.IO.File.WriteAllLines(file, values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t" +
				Escape(kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())), new UTF8Encoding(false));
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
	}

	/// <summary>Reads the game's Resources folder, copied beside the program.</summary>
	public static class Resources
	{
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>
		/// Without a type, any matching file comes back as a TextAsset; Unity gives the asset as
		/// its own type.
		/// </summary>
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string found = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name).OrderBy(f => f.Length).FirstOrDefault();
			if (found == null) return null;
			if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset { name = name, data = System.IO.File.ReadAllBytes(found) };
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				Texture2D t = new Texture2D(0, 0) { name = name };
				t.LoadImage(System.IO.File.ReadAllBytes(found));
				return t;
			}
			return null;
		}
	}

	public static class Physics
	{
		/// <summary>The nearest active collider whose box the ray crosses.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float best = distance;
			bool found = false;
			// Each collider is tested by its axis-aligned bounds, not its shape, and layers are
			// not checked; Unity tests the collider's real shape.
			foreach (GameObject go in Player.Objects())
			{
				if (!go.activeInHierarchy) continue;
				Collider c = go.GetComponent<Collider>();
				if (c == null || !c.enabled) continue;
				float d;
				if (Cross(ray, c.bounds, out d) && d <= best) { best = d; found = true; hit = new RaycastHit { collider = c }; }
			}
			return found;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
		static bool Cross(Ray r, Bounds b, out float dist)
		{
			// tmin starts at 0, so a ray starting inside a box hits it at distance 0; Unity does
			// not detect colliders that contain the ray's origin.
			float tmin = 0, tmax = float.PositiveInfinity;
			dist = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = r.origin[i], d = r.direction[i], lo = b.min[i], hi = b.max[i];
				if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			dist = tmin;
			return true;
		}
	}

	public static class Debug
	{
		/// <summary>Where the game's log goes: standard error unless the host or a test says otherwise.</summary>
		public static Action<string> Output = s => Console.Error.WriteLine(s);
		public static void Log(object message) { Output(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Output("Error: " + message); }
	}

	/// <summary>The on-screen keyboard; the host types into the GUI's fields instead.</summary>
	public class TouchScreenKeyboard
	{
		public static bool visible;
	}

	public static class SystemInfo
	{
		/// <summary>The device's id; the host may give each device its own.</summary>
		public static string deviceUniqueIdentifier = "standin-device-0001";
	}
}

/*
 * Runs the game from a console: Options.Parse reads the command line, and GameHost.Start resets
 * all static state, points the fixed hosts at the chosen server, registers the scenes, boots the
 * first one and runs one frame. Execute splits each typed line into a command word and an
 * argument. It feeds mouse, key, GUI or posted input to Player, steps frames, and appends whatever
 * Drain collected since the previous call. Drain keeps read positions into the error and URL lists
 * and the last alert text, so each error, URL or alert is reported once. Start must come before
 * any Execute, and Stop writes the prefs file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>The start's options: the first scene's inspector values and the host mapping.</summary>
	public class Options
	{
		/// <summary>
		/// When set, every fixed host is mapped to this value, and Boot builds the server URLs from
		/// it.
		/// </summary>
		public string Server;
		/// <summary>
		/// Each flag is set by its own switch; Boot copies them into CGlobalData.
		/// </summary>
		public bool Demo, Single, Public, Touch, Google;
		/// <summary>
		/// Path of the prefs file; Parse defaults it to "playerprefs.txt" and Start hands it to
		/// PlayerPrefs.File.
		/// </summary>
		public string Prefs;
		/// <summary>The device's screen: a 640x960 portrait phone.</summary>
		public int Width = 640, Height = 960;
		/// <summary>Keeps the game's log in GameHost.Log only (tests).</summary>
		public bool Quiet;

		/// <summary>
		/// Arguments are read left to right, and a repeated option keeps its last value. A value
		/// option takes the next argument by pre-incrementing i: for {"--prefs", "p.txt", "--demo"}
		/// it reads index 1, and the loop goes on at index 2. No arguments gives the defaults.
		/// </summary>
		public static Options Parse(string[] args)
		{
			Options o = new Options { Prefs = "playerprefs.txt" };
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--server": o.Server = Value(args, ++i); break;
					case "--demo": o.Demo = true; break;
					case "--single": o.Single = true; break;
					case "--public": o.Public = true; break;
					case "--touch": o.Touch = true; break;
					case "--google": o.Google = true; break;
					case "--prefs": o.Prefs = Value(args, ++i); break;
					default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			return o;
		}
		static string Value(string[] args, int i)
		{
			// i is the already advanced index, so an option given last has i == args.Length, and
			// args[i - 1] names that option in the message.
			if (i >= args.Length) throw new ArgumentException(args[i - 1] + " needs a value");
			return args[i];
		}
	}

	/// <summary>
	/// Plays Unity's part: builds the first scene, runs the frames and carries out the typed
	/// commands. The tests drive the game through this class as a user does through the console.
	/// </summary>
	public class GameHost
	{
		/// <summary>The fixed hosts that the game's code names; --server points them at this machine.</summary>
		public static readonly string[] FixedHosts = { "www.game-server.example", "www.friends-server.example", "games.example" };

		public readonly Options Options;
		public readonly List<string> Log = new List<string>();
		/// <summary>
		/// How many entries of Player.Errors and Application.OpenedURLs have already been reported,
		/// and the alert text last seen.
		/// </summary>
		int errorsShown, urlsShown;
		string alertShown;

		GameHost(Options options) { Options = options; }

		public static GameHost Start(Options options)
		{
			Statics.Restore();
			UnityEngine.Screen.DefaultWidth = options.Width;
			UnityEngine.Screen.DefaultHeight = options.Height;
			Player.Reset();
			GameHost host = new GameHost(options);
			// Every game log line is added to Log under a lock on the list, and also written to
			// standard error unless Quiet is set.
			Debug.Output = s => { lock (host.Log) host.Log.Add(s); if (!options.Quiet) Console.Error.WriteLine(s); };
			PlayerPrefs.File = options.Prefs;
			// Cleared on each start, so a start without --server keeps no mapping from an earlier
			// start in the same process.
			WWW.HostMap.Clear();
			if (options.Server != null)
				foreach (string h in FixedHosts) WWW.HostMap[h] = options.Server;
			Scenes.Register(options);
			Player.Boot(Scenes.First);
			// One frame runs, so the first scene's objects have started before the first Drain or
			// command.
			Player.Step();
			return host;
		}

		/// <summary>
		/// Program calls this after "quit" or the end of input, so prefs reach the file.
		/// </summary>
		public void Stop() { PlayerPrefs.Save(); }

		/// <summary>Carries out one typed command and returns what it prints.</summary>
		public string Execute(string line)
		{
			// The line splits into at most two parts: "type 2 hello world" gives "type" and "2
			// hello world". A blank line returns "" without draining, so its notes come out with
			// the next command.
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return "";
			string arg = words.Length > 1 ? words[1].Trim() : "";
			string result;
			try
			{
				switch (words[0])
				{
					case "screen": result = Screen(); break;
					case "objects": result = Objects(arg); break;
					case "tap": result = Tap(arg); break;
					case "click": result = Click(arg); break;
					case "drag": result = Drag(arg); break;
					// A frame must run after the press so the GUI pass can report whether a button
					// with that label was drawn.
					case "gui": GUI.Press(arg); Player.Step(); result = GUI.LastPressFound ? "pressed " + arg : "no GUI button \"" + arg + "\" was drawn"; break;
					case "type": result = Type(arg); break;
					// Key names are parsed case-insensitively; an unknown name throws
					// ArgumentException, which is reported below.
					case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Player.Step(); result = "key " + arg; break;
					case "alert": result = Alert(arg); break;
					case "pause": Player.Pause(true); Player.Step(); result = "paused"; break;
					case "resume": Player.Pause(false); Player.Step(); result = "resumed"; break;
					// The seconds are parsed with the invariant culture, so "1.5" works on any
					// machine locale.
					case "wait": Player.Run(float.Parse(arg, CultureInfo.InvariantCulture)); result = "scene " + Application.loadedLevelName + ", time " + Time.time.ToString("0.0", CultureInfo.InvariantCulture); break;
					case "prefs": result = Prefs(arg); break;
					default: result = "unknown command " + words[0] + " (screen, objects, tap, click, drag, gui, type, key, alert, pause, resume, wait, prefs, quit)"; break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
			{
				// Only parse and argument errors become a message; any other exception leaves
				// Execute.
				result = "bad command: " + e.Message;
			}
			string notes = Drain();
			return notes.Length > 0 ? result + "\n" + notes : result;
		}

		/// <summary>What happened since the last command: errors, opened URLs, a new alert.</summary>
		public string Drain()
		{
			StringBuilder b = new StringBuilder();
			// Reading starts at the saved position, so each error is printed once, as its type
			// name and message.
			for (; errorsShown < Player.Errors.Count; errorsShown++) b.AppendLine("error: " + Player.Errors[errorsShown].GetType().Name + ": " + Player.Errors[errorsShown].Message);
			for (; urlsShown < Application.OpenedURLs.Count; urlsShown++) b.AppendLine("opened URL: " + Application.OpenedURLs[urlsShown]);
			string alert = UIShown.Alert();
			// alertShown also takes null, so an alert that closes and then reopens with the same
			// text is reported again.
			if (alert != null && alert != alertShown) b.AppendLine(alert);
			alertShown = alert;
			return b.ToString().TrimEnd('\n');
		}

		/// <summary>
		/// Screen lists the scene name and size, the last GUI pass, the enabled non-empty GUIText
		/// of active objects (with newlines shown as \n), the sprites, the ad banner and the alert.
		/// It does not touch alertShown, so a new alert still appears in the next Drain.
		/// </summary>
		string Screen()
		{
			StringBuilder b = new StringBuilder();
			b.AppendLine("scene: " + Application.loadedLevelName + " (" + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + ")");
			foreach (GUI.Drawn d in GUI.LastPass) b.AppendLine("  " + d);
			foreach (GameObject go in Player.Objects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (GUIText t in go.GetComponents<GUIText>())
					if (t.enabled && !string.IsNullOrEmpty(t.text)) b.AppendLine("  GUIText \"" + t.text.Replace("\n", "\\n") + "\"");
			}
			foreach (string s in UIShown.Sprites()) b.AppendLine("  " + s);
			if (AdBanner.shown) b.AppendLine("  ad banner");
			string alert = UIShown.Alert();
			if (alert != null) b.AppendLine(alert);
			return b.ToString().TrimEnd('\n');
		}

		/// <summary>
		/// Returns the first material name, within the object or its children, that is one letter
		/// a–z or ñ once " (Instance)" is removed; these are the names Scenes.Letters gives.
		/// Materials such as "dot" or "normalWood" give null.
		/// </summary>
		public static string Letter(GameObject go)
		{
			foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
			{
				if (r.sharedMaterial == null) continue;
				string n = r.sharedMaterial.name.Replace(" (Instance)", "");
				if (n.Length == 1 && (n[0] >= 'a' && n[0] <= 'z' || n[0] == 'ñ')) return n;
			}
			return null;
		}

		string Objects(string filter)
		{
			StringBuilder b = new StringBuilder();
			foreach (GameObject go in Player.Objects())
			{
				if (!go.activeInHierarchy) continue;
				// The filter matches a case-insensitive part of the name or the exact tag; an
				// empty filter lists every active object.
				if (filter.Length > 0 && go.name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0 && go.tag != filter) continue;
				string letter = Letter(go);
				// The instance id printed first is the number that click and drag take.
				b.AppendLine(go.GetInstanceID() + " " + go.name + " [" + go.tag + "] " + go.transform.position + (letter != null ? " letter " + letter : ""));
			}
			return b.ToString().TrimEnd('\n');
		}

		public static GameObject Find(int id)
		{
			// Inactive objects count as not found.
			return Player.Objects().FirstOrDefault(g => g.GetInstanceID() == id && g.activeInHierarchy);
		}

		string Tap(string arg)
		{
			string name = arg;
			int n = 1;
			int hash = arg.LastIndexOf('#');
			// "#n" picks the n-th button with that name: "OK#2" gives "OK" and 2. A leading '#'
			// (hash 0) stays part of the name, and a bad number throws FormatException.
			if (hash > 0) { name = arg.Substring(0, hash); n = int.Parse(arg.Substring(hash + 1)); }
			Action tap = UIShown.Button(name, n);
			if (tap == null) return "no button " + arg + " is shown";
			// A touch: the finger goes down on the button and lifts a frame later, when UIToolkit
			// reports the touch; the mouse reads the lift in that frame too, as in Unity.
			Input.SetMouse(UIShown.Centre(name, n));
			Input.SetMouseButton(true);
			Player.Step();
			Input.SetMouseButton(false);
			// The button's action is posted for the next frame, after the lift has been seen.
			Player.Post(tap);
			Player.Step();
			return "tapped " + arg;
		}

		static Vector3 OnScreen(GameObject go)
		{
			Camera cam = Camera.main;
			// Thrown as ArgumentException so that Execute reports it as a bad command.
			if (cam == null) throw new ArgumentException("no main camera");
			return cam.WorldToScreenPoint(go.transform.position);
		}

		string Click(string arg)
		{
			GameObject go = Find(int.Parse(arg));
			if (go == null) return "no object " + arg;
			Input.SetMouse(OnScreen(go));
			Input.SetMouseButton(true);
			Player.Step();
			Input.SetMouseButton(false);
			Player.Step();
			return "clicked " + go.name;
		}

		string Drag(string arg)
		{
			string[] ids = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (ids.Length != 2) throw new ArgumentException("drag takes two object ids");
			GameObject a = Find(int.Parse(ids[0])), z = Find(int.Parse(ids[1]));
			if (a == null || z == null) return "no object " + (a == null ? ids[0] : ids[1]);
			Vector3 from = OnScreen(a), to = OnScreen(z);
			Input.SetMouse(from);
			Input.SetMouseButton(true);
			Player.Step();
			const int steps = 10;
			// The pointer moves in equal steps between press and release: at i = 5 it is halfway.
			for (int i = 1; i <= steps; i++)
			{
				Input.SetMouse(Vector3.Lerp(from, to, (float)i / steps));
				Player.Step();
			}
			Input.SetMouseButton(false);
			Player.Step();
			return "dragged " + a.name + " to " + z.name;
		}

		string Type(string arg)
		{
			int n = 1;
			string[] parts = arg.Split(new[] { ' ' }, 2);
			int k;
			// A leading number picks the field: "2 hello" types "hello" into field 2, while "hello
			// world" or a lone "12" goes whole into field 1.
			if (parts.Length == 2 && int.TryParse(parts[0], out k)) { n = k; arg = parts[1]; }
			GUI.Type(n, arg);
			Player.Step();
			return "typed into field " + n;
		}

		string Alert(string button)
		{
			if (UIShown.Alert() == null) return "no alert is shown";
			bool answered = false;
			// Answer runs inside a frame; its result is read only after Step returns.
			Player.Post(() => answered = UIShown.Answer(button));
			Player.Step();
			return answered ? "answered " + button : "the alert has no button " + button;
		}

		string Prefs(string filter)
		{
			StringBuilder b = new StringBuilder();
			foreach (var kv in PlayerPrefs.All())
				if (filter.Length == 0 || kv.Key.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
					b.AppendLine(kv.Key + " = " + kv.Value);
			return b.ToString().TrimEnd('\n');
		}
	}

	/// <summary>
	/// A new start in the same process (the tests): the static fields of the game and of the
	/// stand-ins go back to what they were before the first start, as in a new process.
	/// </summary>
	static class Statics
	{
		static List<KeyValuePair<FieldInfo, object>> saved;
		static List<System.Collections.IList> lists;
		static List<System.Collections.IDictionary> maps;

		/// <summary>
		/// Covers the types of the game's assembly and the engine's assembly. Each class
		/// constructor runs first, so the snapshot holds initialised values rather than defaults.
		/// Constants are skipped. Open generic types are skipped because they hold no static
		/// values. Player is skipped because Start resets it through Player.Reset.
		/// </summary>
		static IEnumerable<FieldInfo> Fields()
		{
			foreach (Assembly a in new[] { typeof(CGlobalData).Assembly, typeof(UnityEngine.Object).Assembly })
				foreach (Type t in a.GetTypes())
				{
					if (t.ContainsGenericParameters || t == typeof(Player)) continue;
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral) yield return f;
				}
		}

		/// <summary>
		/// The first call only records the values. Later calls write back the non-readonly fields
		/// and empty the readonly lists and dictionaries that were empty when recorded. Readonly
		/// collections that were not empty, or that have a fixed size, are left as they are. A
		/// reference is put back as the same object, together with any changes made to that object.
		/// </summary>
		public static void Restore()
		{
			if (saved == null)
			{
				List<FieldInfo> fields = Fields().ToList();
				saved = fields.Where(f => !f.IsInitOnly).Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
				// Collections that start empty are emptied again.
				lists = fields.Where(f => f.IsInitOnly).Select(f => f.GetValue(null) as System.Collections.IList).Where(l => l != null && !l.IsFixedSize && l.Count == 0).ToList();
				maps = fields.Where(f => f.IsInitOnly).Select(f => f.GetValue(null) as System.Collections.IDictionary).Where(d => d != null && d.Count == 0).ToList();
				return;
			}
			foreach (var kv in saved) kv.Key.SetValue(null, kv.Value);
			foreach (var l in lists) l.Clear();
			foreach (var d in maps) d.Clear();
		}
	}
}

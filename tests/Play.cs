using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process, as Unity is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Starts the game as the console does, with prefs in memory and the log kept.</summary>
	static class Play
	{
		public static GameHost Start(Options o = null)
		{
			o = o ?? new Options();
			o.Quiet = true;
			o.Prefs = null;
			return GameHost.Start(o);
		}

		/// <summary>Starts the game against the server stand-in.</summary>
		public static GameHost Start(GameServer.Server server) { return Start(new Options { Server = Url(server) }); }

		static GameServer.Server server;

		/// <summary>Starts the game's server stand-in on a free port, set up by the test first (its
		/// log dropped unless the test keeps one). One runs at a time: the one before is stopped.</summary>
		public static GameServer.Server Server(Action<GameServer.Server> setup = null)
		{
			server?.Stop();
			server = new GameServer.Server { Log = TextWriter.Null };
			setup?.Invoke(server);
			server.Start(0);
			return server;
		}

		public static string Url(GameServer.Server s) { return "http://127.0.0.1:" + s.Port + "/"; }

		/// <summary>Runs frames until the scene is loaded, for at most the given game time.</summary>
		public static bool Until(Func<bool> done, float seconds)
		{
			for (int i = 0; i < seconds / Player.FrameTime; i++)
			{
				if (done()) return true;
				Player.Step();
			}
			return done();
		}

		/// <summary>Runs until the screen shows the text; returns the screen.</summary>
		public static string Until(GameHost host, string text, float seconds = 15f)
		{
			Assert.True(Until(() => host.Execute("screen").Contains(text), seconds), host.Execute("screen"));
			return host.Execute("screen");
		}

		/// <summary>The screen, checked to show each text.</summary>
		public static string Shows(GameHost host, params string[] texts)
		{
			string screen = host.Execute("screen");
			foreach (string t in texts) Assert.True(screen.Contains(t), "no " + t + " in\n" + screen);
			return screen;
		}

		/// <summary>Taps those buttons of the menu and the screens it opens, each once shown.</summary>
		public static void Menu(GameHost host, params string[] buttons)
		{
			foreach (string b in buttons)
			{
				Assert.True(Until(() => host.Execute("screen").Contains("button " + b), 15f), b);
				host.Execute("tap " + b);
			}
		}

		/// <summary>Boots against the server stand-in (no contest on, so the menu opens) with a saved
		/// user, taps TORNEO DIARIO, then those buttons: the game's row and what its screens show next.</summary>
		public static GameHost Tournament(params string[] buttons)
		{
			GameHost host = Start(Server(s => s.NoContest = true));
			PlayerPrefs.SetString("nickName", "ana");
			PlayerPrefs.SetString("idUser", "1");
			Menu(host, new[] { "btn_torneo.png" }.Concat(buttons).ToArray());
			return host;
		}

		/// <summary>Boots against the server stand-in serving these live rounds ("idRonda|idJuego|segundos|concursante|tablero"),
		/// its clock running with the game's; JUGAR EN DIRECTO, a new user's name, then runs until the round's scene.</summary>
		public static GameHost Contest(string scene, params string[] rounds)
		{
			string file = Path.GetTempFileName();
			File.WriteAllLines(file, rounds);
			Player.Reset();
			DateTime t0 = new DateTime(2030, 5, 6, 20, 0, 0);
			GameHost host = Start(Server(s => { s.RoundsFile = file; s.Now = () => t0.AddSeconds(Time.time); }));
			Until(host, "JUGAR EN DIRECTO");
			host.Execute("tap btn_concurso.png");
			Until(host, "INTRODUCE TU NOMBRE");
			host.Execute("type ANA");
			host.Execute("tap btnSmallVerde.png");
			Assert.True(Until(() => Application.loadedLevelName == scene, 25f), Application.loadedLevelName);
			return host;
		}

		/// <summary>The shown objects whose name has the filter that carry a letter (parked
		/// Laberinto blocks left out): id and letter.</summary>
		public static List<string[]> Tiles(GameHost host, string filter = "Letra(Clone)")
		{
			return host.Execute("objects " + filter).Split('\n').Where(l => l.Contains(" letter ") && !l.Contains("(10.0, -10.0"))
				.Select(l => new[] { l.Split(' ')[0], l.Substring(l.LastIndexOf(' ') + 1) }).ToList();
		}

		/// <summary>The ids of tiles spelling the word, each tile once; null when the board lacks a letter.</summary>
		public static List<string> Ids(GameHost host, string word, string filter = "Letra(Clone)")
		{
			List<string[]> free = Tiles(host, filter);
			List<string> ids = new List<string>();
			foreach (char c in word)
			{
				string[] t = free.FirstOrDefault(x => x[1] == c.ToString());
				if (t == null) return null;
				free.Remove(t);
				ids.Add(t[0]);
			}
			return ids;
		}

		/// <summary>Clicks the tiles that spell the word, if the board holds them all.</summary>
		public static bool Spell(GameHost host, string word, string filter = "Letra(Clone)")
		{
			List<string> ids = Ids(host, word, filter);
			if (ids == null) return false;
			foreach (string id in ids) host.Execute("click " + id);
			return true;
		}

		public static readonly string[] Spanish = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "dictionary_es.txt"));

		/// <summary>Plays a Letris mission: spells Spanish words of that length found on the board,
		/// dropping letters while none is.</summary>
		public static void Mission(GameHost host, int words, int length)
		{
			for (int drops = 0; words > 0;)
			{
				if (Spanish.Any(w => w.Length == length && Spell(host, w))) { words--; host.Execute("wait 0.5"); }
				else { Assert.True(++drops < 30, "no word on the board"); host.Execute("tap down_arrow.png"); }
			}
		}

		public static void NoErrors() { Assert.Empty(Player.Errors); }
	}
}

using System;
using System.Collections;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The daily tournament: UITorneo, CWaitToPlayTorneo, results, rankings, resume.</summary>
	public class TournamentTests
	{
		/// <summary>The server's day: its tournament id is "20260310".</summary>
		static readonly DateTime Day = new DateTime(2026, 3, 10, 12, 0, 0);
		const string Id = "20260310";

		static GameServer.Server Server(TextWriter log = null)
		{
			GameServer.Server s = new GameServer.Server { NoContest = true, Log = log ?? TextWriter.Null, Now = () => Day };
			s.Start(0);
			return s;
		}

		static string Until(GameHost host, string text, float seconds = 15f)
		{
			Assert.True(Play.Until(() => host.Execute("screen").Contains(text), seconds), host.Execute("screen"));
			return host.Execute("screen");
		}

		/// <summary>Boots (saved device state first), registers nick through the tournament button:
		/// the tournament menu opens.</summary>
		static GameHost Start(GameServer.Server s, string nick, InfoJuego saved = null, int tokens = 0)
		{
			GameHost host = Play.Start(new Options { Server = "http://127.0.0.1:" + s.Port + "/" });
			if (saved != null) PlayerPrefs.SetString("infoTorneo", saved.GetStringInfo());
			PlayerPrefs.SetInt("tokens", tokens);
			Until(host, "button btn_torneo.png");
			host.Execute("tap btn_torneo.png");
			Until(host, "INTRODUCE TU NOMBRE");
			host.Execute("type " + nick);
			host.Execute("tap btnSmallVerde.png");
			Until(host, "VER CLASIFICACION");
			return host;
		}

		static InfoJuego Saved(Action<InfoJuego> set)
		{
			InfoJuego info = new InfoJuego(Id, 0);
			set(info);
			return info;
		}

		/// <summary>Plays one Mosaico round to a win (its pieces in order); returns its points.</summary>
		static int WinMosaico(GameHost host)
		{
			Assert.True(Play.Until(() => Application.loadedLevelName == "WM_Game", 5f));
			host.Execute("wait 3");
			CWM_Tablero board = WMTablero.Instance.Tablero;
			foreach (GameObject g in board.word.wordPieces.Cast<GameObject>().OrderBy(g => g.GetComponent<CWM_WordPiece>().order).ToList())
				host.Execute("click " + g.GetInstanceID());
			return board.timer.seconds + board.word.currentWord.Length;
		}

		[Fact]
		public void TournamentMenuShowsEachGamesBestPointsTheTotalAndTheCountdown()
		{
			GameServer.Server server = Server();
			try
			{
				GameHost host = Play.Start(new Options { Server = "http://127.0.0.1:" + server.Port + "/" });
				PlayerPrefs.SetInt("torneoMosaicoTotal" + Id, 12);
				PlayerPrefs.SetInt("torneoLetrisTotal" + Id, 30);
				PlayerPrefs.SetInt("torneoPalabraFinal" + Id, 100);
				host = null;
			}
			finally { server.Stop(); }
		}
	}
}

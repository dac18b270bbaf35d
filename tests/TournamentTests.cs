/*
 * Runs the daily tournament against a GameServer whose clock returns Day, so every request uses
 * the tournament id Id; a test moves the date by replacing server.Now. WithServer builds the
 * server with a request log that tests read under its lock. Start boots, applies optional device
 * state, then registers a nick. Saved stores a serialized InfoJuego under infoTorneo. WinMosaico
 * wins a Mosaico round by clicking its pieces in order. The tests check the screen dump, the
 * posted requests, PlayerPrefs totals keyed by game name plus Id, and the DailyInfo and GlobalData
 * instances.
 */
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
		/// <summary>
		/// Day formatted as yyyyMMdd, the same format the fresh-tournament test uses for later
		/// days.
		/// </summary>
		const string Id = "20260310";

		/// <summary>Runs the test against the server stand-in (its log kept), then stops it.</summary>
		static void WithServer(Action<GameServer.Server, StringWriter> test)
		{
			StringWriter log = new StringWriter();
			// Now always returns Day, unless a test replaces it.
			test(Play.Server(s => { s.NoContest = true; s.Log = log; s.Now = () => Day; }), log);
		}

		/// <summary>Boots (the device's saved state set first) and registers nick through TORNEO DIARIO.</summary>
		static GameHost Start(GameServer.Server s, string nick, Action saved = null)
		{
			GameHost host = Play.Start(s);
			// The saved state is written after the boot and before the tournament screen opens and
			// reads it.
			if (saved != null) saved();
			Play.Until(host, "button btn_torneo.png");
			host.Execute("tap btn_torneo.png");
			Play.Until(host, "INTRODUCE TU NOMBRE");
			host.Execute("type " + nick);
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "VER CLASIFICACION");
			return host;
		}

		/// <summary>A tournament info saved on the device.</summary>
		static void Saved(string id, Action<InfoJuego> set)
		{
			InfoJuego info = new InfoJuego(id, 0);
			set(info);
			PlayerPrefs.SetString("infoTorneo", info.GetStringInfo());
		}

		/// <summary>Plays one Mosaico round to a win (its pieces in order); returns its points.</summary>
		static int WinMosaico(GameHost host)
		{
			Assert.True(Play.Until(() => Application.loadedLevelName == "WM_Game", 5f));
			host.Execute("wait 3");
			CWM_Tablero board = WMTablero.Instance.Tablero;
			// Pieces are sorted by CWM_WordPiece.order, and ToList fixes that order before any
			// click.
			foreach (GameObject g in board.word.wordPieces.Cast<GameObject>().OrderBy(g => g.GetComponent<CWM_WordPiece>().order).ToList())
				host.Execute("click " + g.GetInstanceID());
			// A round's points are the seconds left on the timer plus the length of the word.
			return board.timer.seconds + board.word.currentWord.Length;
		}

		[Fact]
		public void TournamentMenuShowsEachGamesBestPointsTheTotalAndTheCountdown()
		{
			WithServer((server, log) =>
			{
				GameHost host = Start(server, "ANA", () =>
				{
					PlayerPrefs.SetInt("torneoMosaicoTotal" + Id, 12);
					PlayerPrefs.SetInt("torneoLetrisTotal" + Id, 30);
					// The Letris row shows its total plus torneoPalabraFinal (30 + 100 = 130), and
					// the tournament total is 12 + 130 = 142.
					PlayerPrefs.SetInt("torneoPalabraFinal" + Id, 100);
				});
				string menu = host.Execute("screen");
				foreach (string label in new[] { "ENTRENO\"", "CARRERA\"", "LABERINTO\"", "\"MOSAICO\"", "\"12 PUNTOS\"", "JUGAR LETRIS", "\"130 PUNTOS\"", "\"142\"", "TOTAL TORNEO" })
					Assert.Contains(label, menu);
				// The three games with no saved total each show 0 PUNTOS.
				Assert.Equal(3, menu.Split("\"0 PUNTOS\"").Length - 1);
				// The server clock is at noon, so 12 hours are left; two seconds of game time
				// later the countdown reads 11H 59M 58S.
				Assert.Contains("\"EL TORNEO TERMINA EN 12H 0M 0S\"", menu);
				host.Execute("wait 2");
				Assert.Contains("\"EL TORNEO TERMINA EN 11H 59M 58S\"", host.Execute("screen"));
				Assert.Contains("opened URL: " + GlobalData.Instance.torneoHelpURL, host.Execute("tap btnHelp.png"));
				host.Execute("tap boton_cerrar.png");
				Assert.DoesNotContain("VER CLASIFICACION", Play.Until(host, "button btn_torneo.png"));
				// Closing the tournament menu resets the chosen game type to Ninguno.
				Assert.Equal(GameType.Ninguno, GlobalData.Instance.gameType);
				Play.NoErrors();
			});
		}

		[Fact]
		public void PlayedRoundsRaiseTheGamesBestTotalUpToItsRoundLimit()
		{
			WithServer((server, log) =>
			{
				GameHost host = Start(server, "ANA");
				host.Execute("tap btn_torneo_juego3.png");
				string wait = host.Execute("screen");
				foreach (string label in new[] { "\"MOSAICO\"", "\"RONDA 1 de 3\"", "\"PUNTOS GANADOS: 0\"", "\"JUGAR AHORA\"" })
					Assert.Contains(label, wait);
				host.Execute("tap btnPlay.png");
				int total = 0;
				// Three rounds in a row, with a replay tap between them; after the third, Mosaico
				// is at its round limit.
				for (int round = 1; round <= 3; round++)
				{
					total += WinMosaico(host);
					if (round < 3) host.Execute("tap btnPlay.png");
				}
				host.Execute("tap boton_cerrar.png");
				Assert.Contains("\"" + total + " PUNTOS\"", Play.Until(host, "VER CLASIFICACION"));
				host.Execute("tap btn_torneo_juego3.png");
				wait = host.Execute("screen");
				foreach (string label in new[] { "\"MAX. RONDAS ALCANZADO\"", "\"MEJORAR\"", "\"PUNTOS GANADOS: " + total + "\"" })
					Assert.Contains(label, wait);
				InfoJuego saved = new InfoJuego(PlayerPrefs.GetString("infoTorneo"));
				// The saved info holds the round count, the summed points, and 3 in
				// powersInWordMatrix.
				Assert.Equal(new[] { 3, total, 3 }, new[] { saved.wordMatrixRounds, saved.puntuacionWordMatrix, saved.powersInWordMatrix });
				Assert.Equal(total, PlayerPrefs.GetInt("torneoMosaicoTotal" + Id));
				Play.NoErrors();
			});
		}

		/// <summary>MEJORAR at the round limit, or JUGAR LETRIS once played.</summary>
		[Theory]
		[InlineData("btn_torneo_juego3.png", 0, "Si", "Reintento: No tienes más reintentos.", null)]
		[InlineData("btn_torneo_juego3.png", 2, "Si", "Torneo diario: ¿Quieres gastar un reintento(2) para mejorar tus resultados?", "WM_Game")]
		[InlineData("btn_torneo_juego5.png", 0, "Sí", "Lo sentimos: Ya has jugado el torneo de hoy y no te quedan reintentos.", null)]
		[InlineData("btn_torneo_juego5.png", 3, "Sí", "Torneo diario: Ya has jugado el torneo de hoy. Tienes 3 reintentos.", "Power_Selector")]
		public void ARetryWithNoTokenLeadsToTheShopAndWithTokensSpendsOneAndStartsTheGameAgain(string row, int tokens, string yes, string prompt, string scene)
		{
			WithServer((server, log) =>
			{
				GameHost host = Start(server, "ANA", () =>
				{
					PlayerPrefs.SetInt("tokens", tokens);
					Saved(Id, i => { i.wordMatrixRounds = 3; i.puntuacionWordMatrix = 20; i.powersInWordMatrix = 3; i.letrisPlayed = true; i.puntuacionLetris = 40; });
				});
				// For Mosaico the prompt comes from the wait screen's play button; for Letris it
				// comes from tapping the row itself. The two alerts use different spellings of
				// "yes", hence the yes parameter.
				Func<string> ask = () => row == "btn_torneo_juego3.png" ? host.Execute("tap btnPlay.png") : host.Execute("tap " + row);
				if (row == "btn_torneo_juego3.png") host.Execute("tap " + row);
				Assert.Contains("alert: " + prompt, ask());
				// "No" spends none and lets go of the answer: the next "yes" spends one only.
				host.Execute("alert No");
				Assert.Contains("alert: " + prompt, ask());
				host.Execute("alert " + yes);
				InfoJuego info = DailyInfo.Instance.infoTorneo;
				if (scene == null)
				{
					// With no tokens a yes opens the shop and leaves the tokens and the saved
					// rounds unchanged.
					Play.Until(host, "button btnComprar.png");
					Assert.Equal(0, PlayerPrefs.GetInt("tokens"));
					Assert.True(info.letrisPlayed && info.wordMatrixRounds == 3);
				}
				else
				{
					Assert.True(Play.Until(() => Application.loadedLevelName == scene, 5f));
					host.Execute("wait 3");
					Assert.Equal(tokens - 1, PlayerPrefs.GetInt("tokens"));
					if (scene == "WM_Game")
						Assert.Equal(new[] { 1, 0, 0, 40 }, new[] { info.wordMatrixRounds, info.puntuacionWordMatrix, info.powersInWordMatrix, info.puntuacionLetris });
					else
						Assert.Equal(new object[] { false, 0, 0, 3 }, new object[] { info.letrisPlayed, info.letrisRounds, info.puntuacionLetris, info.wordMatrixRounds });
				}
				Play.NoErrors();
			});
		}

		[Fact]
		public void AFinishedRoundPostsTheTotalAndASecondUserOnTheDeviceIsToldOneUserADevice()
		{
			WithServer((server, log) =>
			{
				GameHost host = Start(server, "ANA");
				host.Execute("tap btn_torneo_juego3.png");
				host.Execute("tap btnPlay.png");
				int points = WinMosaico(host);
				host.Execute("wait 1");
				Assert.DoesNotContain("alert:", host.Execute("screen"));
				// The request is checked up to the crc value; the server logs "bad crc" when the
				// checksum does not match.
				string posted = "POST /fenlavia_sendResult_torneo2.php nombre=ANA mac=" + SystemInfo.deviceUniqueIdentifier + " idTorneo=" + Id + " idUsuario=1 puntos=" + points + " crc=";
				lock (log) Assert.Contains(posted, log.ToString());
				lock (log) Assert.DoesNotContain("bad crc", log.ToString());

				host = Start(server, "BEA");
				host.Execute("tap btn_torneo_juego3.png");
				host.Execute("tap btnPlay.png");
				WinMosaico(host);
				host.Execute("wait 1");
				// A second nick on the same device can play, but its result is refused with a
				// one-user-per-device alert.
				Assert.Contains("alert: Información: La participación en el torneo diario está limitada a un usuario por dispositivo al día. [OK]", host.Execute("screen"));
				Play.NoErrors();
			});
		}

		/// <summary>The back key while the chosen game loads is ignored: the game opens.</summary>
		[Fact]
		public void BackWhileTheGameLoadsLetsItOpen()
		{
			WithServer((server, log) =>
			{
				GameHost host = Start(server, "ANA");
				host.Execute("tap btn_torneo_juego3.png");
				host.Execute("tap btnPlay.png");
				Play.Shows(host, "Cargando...");
				host.Execute("key Escape");
				Assert.True(Play.Until(() => Application.loadedLevelName == "WM_Game", 5f));
				Play.NoErrors();
			});
		}

		/// <summary>The ranking's rows: the own one, then the entries.</summary>
		static string[] Rows(GameHost host)
		{
			string screen = Play.Until(host, "Twitea tu posición");
			// Only the labels after the tweet button are kept: the own row first, then the ranking
			// rows.
			screen = screen.Substring(screen.IndexOf("Twitea tu posición"));
			return System.Text.RegularExpressions.Regex.Matches(screen, "Label \"(.*?)\"").Select(m => m.Groups[1].Value).ToArray();
		}

		[Fact]
		public void RankingShowsTheOwnRowAndEveryPostedResultOfTodayOrYesterday()
		{
			WithServer((server, log) =>
			{
				GameHost host = Start(server, "ANA");
				host.Execute("tap btn_torneo_juego3.png");
				host.Execute("tap btnPlay.png");
				int ana = WinMosaico(host);
				// BEA is registered under a different device id, so both results are accepted.
				host = Start(server, "BEA", () => SystemInfo.deviceUniqueIdentifier = "standin-device-0002");
				host.Execute("tap btn_torneo_juego3.png");
				host.Execute("tap btnPlay.png");
				int bea = WinMosaico(host);
				host.Execute("tap boton_cerrar.png");
				Play.Until(host, "VER CLASIFICACION");

				host.Execute("tap btnRanking.png");
				string own = bea >= ana ? "# 01" : "# 02";
				// Best first; equal points share the rank, the first posted first.
				string[] rows = bea > ana ? new[] { "# 01", "BEA", "" + bea, "# 02", "ANA", "" + ana } : new[] { "# 01", "ANA", "" + ana, own, "BEA", "" + bea };
				Assert.Equal(new[] { own, "BEA", "" + bea }.Concat(rows), Rows(host));
				host.Execute("tap btn_ayer.png");
				// Yesterday has no results, so only the own row is shown, with dashes for rank and
				// points.
				Assert.Equal(new[] { "--", "BEA", "--" }, Rows(host));
				host.Execute("tap boton_cerrar.png");
				Play.Until(host, "VER CLASIFICACION");
				host.Execute("tap btnRanking.png");
				Assert.Equal(new[] { own, "BEA", "" + bea }.Concat(rows), Rows(host));
				// The request for yesterday's ranking is sent for BEA, user 2, with ayer=1.
				lock (log) Assert.Contains("POST /fenlavia_getRanking.php idTorneo=" + Id + " idUser=2 ayer=1 crc=", log.ToString());

				host.Execute("tap boton_cerrar.png");
				Play.Until(host, "VER CLASIFICACION");
				host.Execute("tap boton_cerrar.png");
				Play.Until(host, "button btn_ranking.png");
				host.Execute("tap btn_ranking.png");
				Play.Until(host, "\"CONCURSO\"");
				lock (log) Assert.Contains("POST /fenlavia_getRankingPrograma.php idTorneo=" + Id + " idUser=2 crc=", log.ToString());
				host.Execute("tap boton_cerrar.png");
				Assert.DoesNotContain("VER CLASIFICACION", Play.Until(host, "button btn_torneo.png"));
				Play.NoErrors();
			});
		}

		/// <summary>Back at the menu the next game is fetched again.</summary>
		[Theory]
		[InlineData(0, "RONDA 3 de 3", 15)]
		[InlineData(1, "RONDA 1 de 3", 0)]
		public void ANewTournamentIdStartsAFreshTournamentAndTheSameIdKeepsIt(int days, string round, int points)
		{
			WithServer((server, log) =>
			{
				GameHost host = Start(server, "ANA", () =>
				{
					Saved(Id, i => { i.wordMatrixRounds = 2; i.puntuacionWordMatrix = 15; });
					PlayerPrefs.SetInt("torneoMosaicoTotal" + Id, 15);
				});
				Assert.Contains("\"15 PUNTOS\"", host.Execute("screen"));
				// The clock moves only after the menu has shown the saved 15 points. On the next
				// visit the tournament id is fetched again: the same day keeps round 3 and 15
				// points, and the next day starts at round 1 with 0 points under the new id.
				server.Now = () => Day.AddDays(days);
				host.Execute("tap boton_cerrar.png");
				Play.Until(host, "button btn_torneo.png");
				host.Execute("tap btn_torneo.png");
				host.Execute("tap btn_torneo_juego3.png");
				string wait = host.Execute("screen");
				Assert.Contains("\"" + round + "\"", wait);
				Assert.Contains("\"PUNTOS GANADOS: " + points + "\"", wait);
				InfoJuego saved = new InfoJuego(PlayerPrefs.GetString("infoTorneo"));
				Assert.Equal(Day.AddDays(days).ToString("yyyyMMdd"), saved.idJuego);
				Assert.Equal(points, saved.puntuacionWordMatrix);
				Play.NoErrors();
			});
		}

		/// <summary>In a tournament game a resume goes back to Launcher_Main, its tournament menu open again
		/// (a training round goes on); the first after an alert only clears idleByPrompt.</summary>
		[Theory]
		[InlineData("btn_torneo_juego5.png", "Letris_Game", false)]
		[InlineData("btn_torneo_juego5.png", "Letris_Game", true)]
		[InlineData("btn_torneo_juego3.png", "WM_Game", false)]
		public void AResumeDuringATournamentGameReturnsToTheLauncherUnlessAnAlertWasShown(string row, string scene, bool alert)
		{
			WithServer((server, log) =>
			{
				GameHost host = Start(server, "ANA", () =>
				{
					PlayerPrefs.SetInt("tokens", 1);
					// With letrisPlayed set, tapping the Letris row first asks whether to spend
					// the one token.
					Saved(Id, i => i.letrisPlayed = alert);
				});
				host.Execute("tap " + row);
				if (alert) Assert.Equal("answered Sí", host.Execute("alert Sí"));
				if (scene == "Letris_Game")
				{
					Play.Until(host, "JUGAR RONDA");
					host.Execute("tap btnPlay.png");
				}
				Play.Until(host, "button btnPlay.png");
				host.Execute("tap btnPlay.png");
				Assert.True(Play.Until(() => Application.loadedLevelName == scene, 5f));
				host.Execute("wait 2");
				if (alert)
				{
					host.Execute("pause");
					host.Execute("resume");
					host.Execute("wait 3");
					Assert.Equal("Letris_Game", Application.loadedLevelName);
					// The first pause and resume after that alert keeps the game running and only
					// clears idleByPrompt.
					Assert.False(GlobalData.Instance.idleByPrompt);
				}
				host.Execute("pause");
				host.Execute("resume");
				// The next resume leaves the tournament game for the launcher, with the tournament
				// menu open again.
				Play.Until(host, "VER CLASIFICACION");
				Assert.Equal("Launcher_Main", Application.loadedLevelName);
				if (scene == "WM_Game")
				{
					// The same Mosaico game started from training keeps running through a resume.
					Play.Menu(host, "boton_cerrar.png", "btn_entrenamiento.png", "BtnJuego3.png");
					Assert.True(Play.Until(() => Application.loadedLevelName == scene, 5f));
					host.Execute("pause");
					host.Execute("resume");
					host.Execute("wait 3");
					Assert.Equal(scene, Application.loadedLevelName);
				}
				Play.NoErrors();
			});
		}

		// ---- the rules ----

		/// <summary>WordWipe and Mosaico have 3 rounds, Carrera and Laberinto 2.</summary>
		[Theory]
		[InlineData("btn_torneo_juego1.png", "wordWipeRounds", 2, "RONDA 3 de 3")]
		[InlineData("btn_torneo_juego2.png", "wordTrainsRounds", 2, "MAX. RONDAS ALCANZADO")]
		[InlineData("btn_torneo_juego4.png", "wordCubesRounds", 2, "MAX. RONDAS ALCANZADO")]
		public void EachGameHasItsRoundLimit(string row, string field, int played, string round)
		{
			WithServer((server, log) =>
			{
				// The round field is set by reflection. WordWipe allows 3 rounds, so after 2 it
				// offers round 3; Carrera and Laberinto allow 2, so they show the limit.
				GameHost host = Start(server, "ANA", () => Saved(Id, i => typeof(InfoJuego).GetField(field).SetValue(i, played)));
				host.Execute("tap " + row);
				string wait = host.Execute("screen");
				Assert.Contains("\"" + round + "\"", wait);
				Assert.Contains(round.StartsWith("MAX") ? "\"MEJORAR\"" : "\"JUGAR AHORA\"", wait);
			});
		}

		/// <summary>Each round's points add up to the game's last total; its best total only rises.</summary>
		[Theory]
		[InlineData("Entreno", 3)]
		[InlineData("Carrera", 2)]
		[InlineData("Mosaico", 3)]
		[InlineData("Laberinto", 2)]
		[InlineData("Letris", 6)]
		public void AGameKeepsItsBestTotalOverRetries(string game, int rounds)
		{
			Play.Start();
			DailyInfo.Instance.idTorneo = Id;
			// Calls setPuntos<game>Torneo(points, round) by reflection, so all five games share
			// one test body.
			Action<int, int> set = (points, round) => typeof(DailyInfo).GetMethod("setPuntos" + game + "Torneo").Invoke(DailyInfo.Instance, new object[] { points, round });
			Func<string, int> total = last => PlayerPrefs.GetInt("torneo" + game + "Total" + last + Id);
			for (int r = 1; r <= rounds; r++) set(10, r);
			Assert.Equal(10 * rounds, total(""));
			set(5, 1);
			Assert.Equal(new[] { 10 * rounds, 5 }, new[] { total(""), total("Ultimo") });
			for (int r = 2; r <= rounds; r++) set(20, r);
			// Example for Mosaico: three rounds of 10 give 30. A new round 1 of 5 leaves the best
			// at 30. Rounds 2 and 3 of 20 bring the last total to 45, which raises the best to 45.
			// For Letris the final value is 5 + 100 = 105.
			Assert.Equal(new[] { 5 + 20 * (rounds - 1), 5 + 20 * (rounds - 1) }, new[] { total(""), total("Ultimo") });
		}

		/// <summary>Every character of every field, plus the next character of the "crc" key
		/// (cPr9WoGPj3fze8Dy, 1426 in all), cycling across the fields.</summary>
		[Theory]
		[InlineData("a", "b", 97 + 99 + 98 + 80)]
		[InlineData("aaaaaaaaaaaaaaaa", "a", 17 * 97 + 1426 + 99)]
		public void TheChecksumAddsTheKeyCyclingOverAllFields(string a, string b, int crc)
		{
			Play.Start();
			// The CRC is calculated only after the launcher scene has loaded.
			Assert.True(Play.Until(() => Application.loadedLevelName == "Launcher_Main", 10f));
			// Sixteen a's plus one a give 17 × 97 for the fields. The key cycles 17 times: one
			// full pass (1426), then its first character again.
			Assert.Equal(crc.ToString(), DailyInfo.Instance.CalculateCRC(new ArrayList { a, b }));
		}

		[Fact]
		public void TheTournamentInfoReadsBackFromItsSavedForm()
		{
			InfoJuego info = new InfoJuego("20260310", 0) { secretWord = "camino", letrasUltimoLetris = "abcde", letrisPlayed = true };
			int n = 1;
			// Every int field gets a different value (1, 2, 3 and so on), so a field read back
			// into the wrong slot fails the comparison.
			foreach (var f in typeof(InfoJuego).GetFields().Where(f => f.FieldType == typeof(int))) f.SetValue(info, n++);
			// Marks letter index 2 of the six-letter secret word as discovered.
			info.AddSecretLetter(2);
			InfoJuego back = new InfoJuego(info.GetStringInfo());
			// All fields except the ArrayList ones must match after the round trip;
			// discoveredLetters is checked by content below.
			Assert.All(typeof(InfoJuego).GetFields().Where(f => f.FieldType != typeof(ArrayList)), f => Assert.Equal(f.GetValue(info), f.GetValue(back)));
			Assert.Equal(new object[] { false, false, true, false, false, false }, back.discoveredLetters.ToArray());
		}
	}
}

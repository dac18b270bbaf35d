/*
 * Plays the final round of the tournament and contest modes against a local game server whose log
 * the test reads back. Server writes a one-line rounds file and pins the server's clock to the day
 * in Id. Final saves a played game under that Id in PlayerPrefs, registers ANA and walks the menus
 * into Final_Game. Answer types a guess and returns the screen dump. Tests then check the shown
 * score, the stored bonus and the result line logged by the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The final round (Final_Game): the guess, its score screen and result post, a resume (the demo's final: DemoTests).</summary>
	public class FinalTests
	{
		const string Id = "20260310";	// the server's day: its tournament word is "tomate"

		/// <summary>
		/// The rounds file is a temporary file with a single line; Now is fixed so the server's day
		/// matches Id.
		/// </summary>
		static GameServer.Server Server(TextWriter log)
		{
			string rounds = Path.GetTempFileName();
			File.WriteAllText(rounds, "7|4|2|0|camino\n");
			return Play.Server(s => { s.RoundsFile = rounds; s.Log = log; s.Now = () => new DateTime(2026, 3, 10, 12, 0, 0); });
		}

		/// <summary>
		/// A device that has played the six Letris rounds (letters 1 and 4 won, 40 points) or the
		/// contest up to its final (55 points): boot, register ANA through the menu's button, on to the final.
		/// </summary>
		static GameHost Final(GameServer.Server s, bool torneo)
		{
			GameHost host = Play.Start(s);
			InfoJuego info = new InfoJuego(Id, 0) { letrisRounds = 6, puntuacionLetris = 40, secretWord = "camino" };
			// Marks letters 0 and 3 as won. In the tournament the tiles read "t" and "a", letters
			// 0 and 3 of "tomate", so the server's word replaces the saved "camino" while the won
			// positions are kept.
			info.discoveredLetters[0] = info.discoveredLetters[3] = true;
			PlayerPrefs.SetString(torneo ? "infoTorneo" : "infoConcurso", info.GetStringInfo());
			// The tournament total is keyed "torneoLetrisTotal" + Id and the contest score Id +
			// "idConcurso", holding 40 and 55 points.
			PlayerPrefs.SetInt(torneo ? "torneoLetrisTotal" + Id : Id + "idConcurso", torneo ? 40 : 55);
			string button = torneo ? "btn_torneo.png" : "btn_concurso.png";
			Play.Until(host, "button " + button);
			host.Execute("tap " + button);
			Play.Until(host, "INTRODUCE TU NOMBRE");
			host.Execute("type ANA");
			host.Execute("tap btnSmallVerde.png");
			// The tournament passes through the classification screen, the game-5 row and ADIVINAR
			// PALABRA; the contest goes straight to Final_Game after registration.
			if (torneo)
			{
				Play.Until(host, "VER CLASIFICACION");
				host.Execute("tap btn_torneo_juego5.png");
				Play.Until(host, "ADIVINAR PALABRA");
				host.Execute("tap btnPlay.png");
			}
			Assert.True(Play.Until(() => Application.loadedLevelName == "Final_Game", 10f));
			Play.Until(host, "RESPONDER");
			return host;
		}

		static string Answer(GameHost host, string word)
		{
			host.Execute("type " + word);
			host.Execute("tap btnPlay.png");
			host.Execute("wait 0.5");
			return host.Execute("screen");
		}

		[Fact]
		public void TournamentFinalShowsTheWonLettersAndTheRightWordWinsTheBonus()
		{
			StringWriter log = new StringWriter();
			GameServer.Server server = Server(log);
			GameHost host = Final(server, true);
			string tiles = host.Execute("objects FinalLetter");
			Assert.Equal(6, tiles.Split('\n').Count(l => l.Contains("FinalLetter(Clone)")));
			// Each tile line carrying " letter " ends with its letter, so the last character is
			// taken.
			Assert.Equal(new[] { "t", "a" }, tiles.Split('\n').Where(l => l.Contains(" letter ")).Select(l => l.Substring(l.Length - 1)));
			string screen = Answer(host, "TÓM ate");	// compared without case, accents or spaces
			foreach (string s in new[] { "\"RONDA FINAL\"", "\"FELICIDADES\"", "\"LA PALABRA ERA\"", "\"TOMATE\"", "\"PUNTUACION: 140\"" })
				Assert.Contains(s, screen);
			Assert.DoesNotContain("TextField", screen);
			// The right word stores a bonus of 100, and 40 + 100 gives the 140 shown and posted.
			Assert.Equal(100, PlayerPrefs.GetInt("torneoPalabraFinal" + Id));
			Assert.Contains("fenlavia_sendResult_torneo2.php nombre=ANA mac=standin-device-0001 idTorneo=" + Id + " idUsuario=1 puntos=140 ", log.ToString());
			Assert.DoesNotContain("bad crc", log.ToString());
			host.Execute("tap boton_cerrar.png");
			Assert.True(Play.Until(() => Application.loadedLevelName == "Launcher_Main", 3f));
			Play.NoErrors();
		}

		[Fact]
		public void ContestWinAddsTheBonusOnceAndAFailedPostIsRetried()
		{
			StringWriter log = new StringWriter();
			GameServer.Server server = Server(log);
			GameHost host = Final(server, false);
			Assert.Equal(2, host.Execute("objects FinalLetter").Split('\n').Count(l => l.Contains(" letter ")));
			// With the server stopped, the answer's result post fails and the connection alert
			// shows; "alert Ok" dismisses it.
			server.Stop();
			Assert.Contains("Imposible conectar con el servidor", Answer(host, "CAMINO"));
			host.Execute("alert Ok");
			server.Start(server.Port);
			host.Execute("tap boton_cerrar.png");	// retries
			host.Execute("wait 0.5");
			// After the restart, the retried post shows and stores 55 + 100 = 155.
			Assert.Contains("\"PUNTUACION: 155\"", host.Execute("screen"));
			Assert.Equal(155, DailyInfo.Instance.getPuntosConcurso());
			Assert.Contains("fenlavia_sendResult_programa.php nombre=ANA idPrograma=" + Id + " idUsuario=1 puntos=155 ", log.ToString());
			Assert.DoesNotContain("bad crc", log.ToString());
			host.Execute("tap boton_cerrar.png");
			Assert.True(Play.Until(() => Application.loadedLevelName == "Launcher_Main", 3f));
			Play.NoErrors();
		}

		[Fact]
		public void ResumingDuringTheRoundClosesItOnTheLostScoreScreen()
		{
			StringWriter log = new StringWriter();
			GameServer.Server server = Server(log);
			GameHost host = Final(server, true);
			// A pause and resume during the round ends it as lost, with no input field or answer
			// button left. Exactly one result post reaches the log.
			host.Execute("pause");
			host.Execute("resume");
			host.Execute("wait 0.5");
			string screen = host.Execute("screen");
			Assert.Contains("\"LO SENTIMOS\"", screen);
			Assert.Contains("\"NO HAS ACERTADO\"", screen);
			Assert.DoesNotContain("TextField", screen);
			Assert.DoesNotContain("button btnPlay.png", screen);
			Assert.StartsWith("no button", host.Execute("tap btnPlay.png"));
			Assert.Single(Regex.Matches(log.ToString(), "fenlavia_sendResult_torneo2.php"));
			Play.NoErrors();
		}

		[Theory]
		[InlineData(true, "PUNTUACION: 40", "puntos=40 ")]
		[InlineData(false, "PUNTUACION: 55", "puntos=55 ")]
		public void AWrongWordEarnsNoBonus(bool torneo, string shown, string posted)
		{
			StringWriter log = new StringWriter();
			GameServer.Server server = Server(log);
			GameHost host = Final(server, torneo);
			string screen = Answer(host, "camina");
			Assert.Contains("\"LO SENTIMOS\"", screen);
			Assert.Contains(shown, screen);
			Assert.Contains(posted, log.ToString());
			// "camina" is wrong, so the shown and posted score stays at the saved 40 or 55 and the
			// bonus key stays 0.
			Assert.Equal(0, PlayerPrefs.GetInt("torneoPalabraFinal" + Id));
		}
	}
}

/*
 * Drives the LETRIS word-drop game through the game host in training, studio and tournament modes,
 * checking the screen text, player prefs and the board's Letra objects. Training opens the mode
 * from the menu and sets the round and saved board through prefs before the scene loads, so each
 * test starts from a known position. Board and Row read letters straight from the scene's objects,
 * Fall times a dropped letter, and LoseWithTheBar submits a one-letter answer to end a round. The
 * shared Play helpers boot the game, wait for screens and spell words taken from the Spanish
 * dictionary.
 */
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LetrisTests
	{
		/// <summary>The training menu's LETRIS; board and round stand for a run already under way.</summary>
		static GameHost Training(int round = 0, string board = "")
		{
			GameHost host = Play.Start();
			// Seeding Unity's random generator after boot makes the letters dealt the same on
			// every run, which Mission and the tile clicks rely on.
			UnityEngine.Random.seed = 11;
			Play.Menu(host, "btn_entrenamiento.png", "BtnJuego5.png");
			Assert.Equal(9, GlobalData.Instance.getCantidadDeEntrenamientosDeLetris());
			// These prefs are written after the tap but before the 1.1 s wait lets the scene load,
			// so the scene reads them; it adds one to tRound, so round 0 plays round 1 and round 5
			// plays round 6.
			PlayerPrefs.SetInt("tRound", round);
			// The saved board is 36 characters, one per cell of the 36-cell board; in the tests
			// its first six fill row 0, and "000" runs read back as empty cells.
			PlayerPrefs.SetString("tUltimasLetras", board);
			host.Execute("wait 1.1");
			Assert.Equal("Letris_Game", Application.loadedLevelName);
			return host;
		}

		static void LoseWithTheBar(GameHost host)
		{
			// Clicks the first letter tile listed and taps the word bar, submitting a one-letter
			// answer, which the tests expect to end the round as lost.
			host.Execute("click " + Play.Tiles(host)[0][0]);
			host.Execute("tap contenedor_palabras.jpg");
		}

		/// <summary>
		/// Keeps only the player's objects that carry a Letra component, so other scene objects are
		/// dropped.
		/// </summary>
		static Letra[] Board() { return Player.Objects().Select(g => g.GetComponent<Letra>()).Where(l => l != null).ToArray(); }
		/// <summary>
		/// Joins a row's letters left to right by columna; a row holding no letters gives "".
		/// </summary>
		static string Row(int fila) { return string.Concat(Board().Where(l => l.fila == fila).OrderBy(l => l.columna).Select(l => l.letra)); }

		/// <summary>How fast a freshly dropped-in letter falls, in units a second.</summary>
		static float Fall(GameHost host)
		{
			// Single throws unless exactly one letter has fila -1, so this relies on the dropped
			// letter being the only one not yet placed on the board.
			host.Execute("tap down_arrow.png");
			Letra l = Board().Single(x => x.fila == -1);
			float y = l.transform.position.y;
			host.Execute("wait 0.5");
			// The height lost over half a second, doubled: a drop from y 5.0 to 4.0 gives 2 units
			// a second, and a letter that stays still gives 0.
			return (y - l.transform.position.y) / 0.5f;
		}

		[Fact]
		public void TrainingRoundWonShowsRondaSuperadaAndPlaysTheNextRound()
		{
			GameHost host = Training();
			Assert.Contains("FORMA 6 PALABRAS DE 3 LETRAS", host.Execute("screen"));
			Play.Mission(host, 6, 3);
			host.Execute("wait 2.5");
			string screen = host.Execute("screen");
			Assert.StartsWith("scene: Power_Selector", screen);
			// The points line must match the puntosTemp pref the won round wrote.
			foreach (string s in new[] { "RONDA SUPERADA", "PUNTOS: " + PlayerPrefs.GetInt("puntosTemp"), "Forma 5 palabras de 4 letras", "JUGAR RONDA" })
				Assert.Contains(s, screen);
			Assert.True(PlayerPrefs.GetInt("puntosTemp") >= 10 + 18 + 3);
			Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("Label \"1\"")));	// the powers kept

			// Playing on takes the next round, so tRound goes from 1 to 2.
			host.Execute("tap btnPlay.png");
			host.Execute("wait 1.1");
			Assert.Contains("FORMA 5 PALABRAS DE 4 LETRAS", host.Execute("screen"));
			Assert.Equal(2, PlayerPrefs.GetInt("tRound"));
			Play.NoErrors();
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AFullBoardOrAWrongWordOnTheBarLosesTheRound(bool fullBoard)
		{
			GameHost host = Training();
			if (fullBoard)
			{
				// 36 drops with nothing spelled fill every cell of the board, which the next line
				// checks before the round is judged.
				for (int i = 0; i < 36; i++) host.Execute("tap down_arrow.png");
				Assert.Equal(36, TableSingleton.Instance.tablero.getCantidadDeCeldasOcupadas());
			}
			else LoseWithTheBar(host);
			host.Execute("wait 2.5");
			string screen = host.Execute("screen");
			Assert.StartsWith("scene: Power_Selector", screen);
			Assert.Contains("RONDA NO SUPERADA", screen);
			// A lost round leaves tWin at 0 and clears the saved board, so the next round starts
			// empty.
			Assert.Equal(0, PlayerPrefs.GetInt("tWin"));
			Assert.Equal("", PlayerPrefs.GetString("tUltimasLetras"));
			Play.NoErrors();
		}

		/// <summary>The back key held for two frames on the round's screen: one way back to the menu.</summary>
		[Fact]
		public void BackKeyHeldOnThePowersScreenLeavesForTheLauncherOnce()
		{
			GameHost host = Training();
			LoseWithTheBar(host);
			host.Execute("wait 2.5");
			Assert.StartsWith("scene: Power_Selector", host.Execute("screen"));
			// Two Escape presses must cause only one trip back to the launcher.
			host.Execute("key Escape");
			host.Execute("key Escape");
			host.Execute("wait 1.1");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			Play.NoErrors();
		}

		/// <summary>The studio build: the operator loads Letris and starts it with a speed of 3.5 on a
		/// device whose locale writes decimals with a comma.</summary>
		[Fact]
		public void StudioStartTakesADottedSpeedUnderACommaLocale()
		{
			// No contest on, and the Single option, make the game open on Single_Game to wait for
			// the server's commands.
			GameServer.Server server = Play.Server(s => s.NoContest = true);
			GameHost host = Play.Start(new Options { Single = true, Server = Play.Url(server) });
			Assert.True(Play.Until(() => Application.loadedLevelName == "Single_Game", 10f));
			server.QueueCommand("loadgame", "camino" + new string('0', 30), "id=5 time=60");
			Assert.True(Play.Until(() => Application.loadedLevelName == "Letris_Game", 3f));
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				// The locale is switched only around startgame, so the speed text "3.5" is read
				// while a comma is the decimal sign; finally puts it back even if a step throws.
				CultureInfo.CurrentCulture = new CultureInfo("es-ES");
				server.QueueCommand("startgame", "-", "letras=solmarluz velocidad=3.5 cantidad=2 longitud=3");
				host.Execute("wait 3");
			}
			finally { CultureInfo.CurrentCulture = culture; }
			// Getting 3.5 and not 35 or 0 shows the speed was parsed the same under either locale.
			Assert.Equal(3.5f, PlayerPrefs.GetFloat("singleSpeed"));
			Assert.Contains("FORMA 2 PALABRAS DE 3 LETRAS", host.Execute("screen"));
			Play.NoErrors();
		}

		[Fact]
		public void EachPowerUseSpendsOneAndNoneLeftDoesNothing()
		{
			GameHost host = Training(0, "solmar" + new string('0', 30));
			host.Execute("tap spr_fuego.png");
			host.Execute("tap spr_hielo.png");
			host.Execute("tap spr_tiempo.png");
			// One tap of each power leaves three counters showing 0; fire alone has emptied the
			// board, since its only letters were on the bottom row.
			Assert.Equal(3, host.Execute("screen").Split('\n').Count(l => l.Contains("Box \"0\"")));
			Assert.Equal(0, TableSingleton.Instance.tablero.getCantidadDeCeldasOcupadas());

			host.Execute("wait 10");
			for (int i = 0; i < 4; i++) host.Execute("tap down_arrow.png");
			// With four letters dropped, the bottom row is recorded to show that a fire tap with
			// none left changes nothing.
			string bottom = Row(0);
			int refused = AudioSource.Played.Count(c => c == "nopower");
			host.Execute("tap spr_fuego.png");
			host.Execute("wait 0.5");
			Assert.Equal(bottom, Row(0));
			// A refused power plays "nopower" once more, and that is its only effect.
			Assert.Equal(refused + 1, AudioSource.Played.Count(c => c == "nopower"));
			Play.NoErrors();
		}

		[Fact]
		public void TournamentScoresEachRoundAndTheSixthLeadsToTheFinal()
		{
			// UITorneo's JUGAR LETRIS, the tournament not yet played.
			GameHost host = Play.Tournament("btn_torneo_juego5.png");
			// Seeded after boot so the letters dealt in the tournament rounds repeat on every run.
			UnityEngine.Random.seed = 11;
			string screen = Play.Until(host, "TUS PODERES");
			// Each of the three powers starts at 1.
			Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("Label \"1\"")));
			host.Execute("tap btnPlay.png");
			host.Execute("tap btnPlay.png");
			host.Execute("wait 1.1");
			Assert.Contains("FORMA 6 PALABRAS DE 3 LETRAS", host.Execute("screen"));
			// The host's prefs command prints the key and its value; the last word is the value.
			Assert.Equal("1", host.Execute("prefs tFuegot").Split(' ').Last());

			string id = DailyInfo.Instance.idTorneo;
			for (int round = 1; round <= 6; round++)
			{
				// Only the first round is won; rounds 2 to 6 are lost through the bar, and each
				// still counts.
				if (round == 1) Play.Mission(host, 6, 3);
				else LoseWithTheBar(host);
				host.Execute("wait 5");
				Assert.Equal(round, DailyInfo.Instance.infoTorneo.letrisRounds);
				// Each round's score is kept under its own key, such as "3torneoLetris" plus the
				// tournament id; it is over 30 for the won round and above 0 even for a lost one.
				Assert.True(PlayerPrefs.GetInt(round + "torneoLetris" + id) > (round == 1 ? 30 : 0));
				// Each round sends one more result request, so after round 3 there are 3.
				Assert.Equal(round, WWW.Requests.Count(r => r.Contains("fenlavia_sendResult_torneo2.php")));
				if (round == 1)
					Assert.Contains("letter " + DailyInfo.Instance.infoTorneo.secretWord[0], host.Execute("objects FinalLetter"));
				screen = host.Execute("screen");
				// Rounds 1 to 5 offer the next round; after round 6 the screen moves on to
				// ADIVINAR PALABRA.
				Assert.Contains(round < 6 ? "RONDA " + (round + 1) : "ADIVINAR PALABRA", screen);
				host.Execute("tap btnPlay.png");
				host.Execute("wait 1.1");
			}
			Assert.Equal("Final_Game", Application.loadedLevelName);
			// The tournament total is the sum of the six per-round scores kept in prefs.
			Assert.Equal(Enumerable.Range(1, 6).Sum(r => PlayerPrefs.GetInt(r + "torneoLetris" + id)), DailyInfo.Instance.getPuntosLetrisTorneoTotal());
			Play.NoErrors();
		}

		[Fact]
		public void ExitWindowLeavesForTheLauncherAndHelpOpensTheLetrisPage()
		{
			GameHost host = Training();
			// The host's reply to the tap reports the URL that was opened.
			Assert.Contains("opened URL: " + GlobalData.Instance.letrisHelpURL, host.Execute("tap btnHelp.png"));
			host.Execute("key Escape");
			Assert.Contains("¿SEGURO QUE QUIERES SALIR?", host.Execute("screen"));
			host.Execute("tap btnSmallVerde.png");
			host.Execute("wait 1.1");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
		}

		/// <summary>The first two missions are the training test's; the table ends on one word of 8 letters.</summary>
		[Fact]
		public void TheSixthRoundAsksForOneWordOfEightLetters()
		{
			GameHost host = Training(5);
			Assert.Contains("FORMA 1 PALABRAS DE 8 LETRAS", host.Execute("screen"));
			Assert.Equal(6, PlayerPrefs.GetInt("tRound"));
		}

		[Theory]
		[InlineData("sol", true)]
		[InlineData("ramo", false)]	// a word, but not of the mission's length
		[InlineData("slo", false)]	// not a word
		public void OnlyAWordOfTheMissionsLengthIsTaken(string word, bool taken)
		{
			GameHost host = Training(0, "solmar" + new string('0', 30));
			Assert.True(Play.Spell(host, word));
			host.Execute("wait 0.5");
			// A taken word leaves its letters off the board and lowers the count of words left
			// from 6 to 5; a refused one leaves the row whole and its letters still selected.
			Assert.Equal(taken ? "mar" : "solmar", Row(0));
			Assert.Contains("FORMA " + (taken ? 5 : 6) + " PALABRAS", host.Execute("screen"));
			Assert.Equal(taken ? "" : word, TableSingleton.Instance.tablero.wordFromSelectedLetters());
		}

		/// <summary>The letters made and dropped leave no empty object behind in the scene.</summary>
		[Fact]
		public void LettersLeaveNoEmptyObjectsInTheScene()
		{
			GameHost host = Training();
			host.Execute("tap down_arrow.png");
			host.Execute("wait 1");
			Assert.NotEmpty(Board());
			Assert.DoesNotContain(Player.Objects(), g => g.name == "New Game Object");
			Play.NoErrors();
		}

		[Fact]
		public void LeftArrowRemovesTheLastLetter()
		{
			GameHost host = Training(0, "solmar" + new string('0', 30));
			Play.Spell(host, "som");
			// The left arrow takes off only the last letter, so "som" becomes "so" and one more
			// "l" completes "sol".
			host.Execute("tap left_arrow.png");
			Assert.Contains("GUIText \"so\"", host.Execute("screen"));
			Play.Spell(host, "l");
			host.Execute("wait 0.5");
			Assert.Equal("mar", Row(0));
		}

		[Fact]
		public void FireClearsTheBottomRowAndTheRestFalls()
		{
			// Two rows: "solmar" at the bottom, "ajo" over it with three empty cells, and the rest
			// empty.
			GameHost host = Training(0, "solmar" + "ajo000" + new string('0', 24));
			host.Execute("tap spr_fuego.png");
			host.Execute("wait 0.5");
			// Fire empties row 0, and "ajo" drops into it, leaving row 1 empty.
			Assert.Equal("ajo", Row(0));
			Assert.Equal("", Row(1));
		}

		[Theory]
		[InlineData("spr_hielo.png", 8, 0f)]
		[InlineData("spr_tiempo.png", 11, 0.5f)]
		public void IceStopsAndTimeSlowsTheFallForAWhile(string power, int seconds, float speed)
		{
			GameHost host = Training();
			// The speed before any power, which the last check expects back once the power wears
			// off.
			float normal = Fall(host);
			host.Execute("tap " + power);
			Assert.Equal(speed, Fall(host), 2);
			// Each Fall takes 0.5 s, so the second check runs at about seconds minus 1 (7 s for
			// ice), still within the power, and the last at about seconds plus 2 (10 s for ice, 13
			// for time), past it.
			host.Execute("wait " + (seconds - 2));
			Assert.Equal(speed, Fall(host), 2);
			host.Execute("wait 3");
			Assert.Equal(normal, Fall(host), 2);
		}
	}
}

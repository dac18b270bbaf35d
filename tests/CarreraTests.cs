/*
 * Tests the Carrera race in scene Trains_Game in training, the daily tournament and a live contest
 * round: the rack tiles, the word row, word scoring, the player's horse moving per letter, the
 * finish, the time-out and the scores saved to PlayerPrefs. Helpers boot into the race, read the
 * level's words from TrainsTablero, spell them by clicking rack tiles and submit by tapping
 * btn_undo.jpg. The horse's x is read from the screen text and checked against Stride, the pixels
 * one letter moves it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CarreraTests
	{
		/// <summary>One stride of the player's horse on the 960 px wide landscape screen.</summary>
		const float Stride = 960 * 0.772f / 30.8f;

		/// <summary>Boots with that many Carrera training runs saved and taps Carrera in the training menu.</summary>
		static GameHost Training(int runs = 10)
		{
			GameHost host = Play.Start();
			// The run count is set after boot and before entering, and entering takes one run, so
			// 10 saved reads 9 in the race.
			PlayerPrefs.SetInt("caballosEntrenamiento", runs);
			Play.Menu(host, "btn_entrenamiento.png", "BtnJuego2.png");
			return Enter(host);
		}

		/// <summary>Boots against the server stand-in with a saved user and plays Carrera in the daily tournament.</summary>
		static GameHost Torneo()
		{
			return Enter(Play.Tournament("btn_torneo_juego2.png", "btnPlay.png"));
		}

		static GameHost Enter(GameHost host)
		{
			// Up to 3 s for the scene, then 2 s more so the board and rack are in place before
			// helpers read them.
			Assert.True(Play.Until(() => Application.loadedLevelName == "Trains_Game", 3f));
			host.Execute("wait 2");
			return host;
		}

		static string[] Words() { return TrainsTablero.Instance.Tablero.info.possibleWords; }

		/// <summary>The rack's tiles ("id RackLetter(Clone) … letter x") resting in the rack row.</summary>
		static List<string> Rack(GameHost host, string row = ", -3.2,")
		{
			// Tiles are told apart by their y in the listing: ", -3.2," matches tiles resting in
			// the rack, ", -1.6," those moved up into the word row.
			return host.Execute("objects RackLetter").Split('\n').Where(l => l.Contains(row)).ToList();
		}

		static string Id(string tile) { return tile.Split(' ')[0]; }

		static void Submit(GameHost host, string word)
		{
			// Play.Spell must find a tile for every letter; the one-second wait lets the tiles
			// return before the next word.
			Assert.True(Play.Spell(host, word, "RackLetter"));
			host.Execute("tap btn_undo.jpg");
			host.Execute("wait 1");
		}

		/// <summary>Submits the level's words until their strides reach the finish (77% of the
		/// screen in strides of 0.772/30.8 of it: 31 letters), then lets the horse run there;
		/// returns the letters scored.</summary>
		static int Win(GameHost host)
		{
			int letters = 0;
			// The total is checked before each word, so the last word may overshoot 31: words of
			// 6, 5, 5, 5, 4, 4 and 4 letters stop at 33, and 33 is returned.
			foreach (string w in Words().TakeWhile(w => letters < 31))
			{
				Submit(host, w);
				letters += w.Length;
			}
			// Once the words are in, the horse still has to run to the finish, so this allows up
			// to 30 s for the prompt.
			Assert.True(Play.Until(() => host.Execute("screen").Contains("Toca aquí para continuar"), 30f));
			return letters;
		}

		/// <summary>The player's horse's x on the track (its pole, on the lowest lane).</summary>
		static float Horse(GameHost host)
		{
			// The player's pole is the one drawn at y = -148; its printed x is an integer, and it
			// falls as the horse advances.
			return float.Parse(Regex.Match(host.Execute("screen"), @"palo_caballo\.png at \((-?\d+), -148\)").Groups[1].Value);
		}

		[Fact]
		public void TrainingRaceMovesTilesToTheWordRowAndAValidWordStridesTheHorse()
		{
			GameHost host = Training();
			string screen = host.Execute("screen");
			Assert.StartsWith("scene: Trains_Game (960x640)", screen);
			Assert.Contains("Label \"VALE\"", screen);
			// About two seconds in, the clock reads 1m 38s or 1m 39s depending on when it is read.
			Assert.Matches("GUIText \"1m 3[89]s\"", screen);
			Assert.Equal("9", host.Execute("prefs caballos").Split(' ').Last());
			List<string> rack = Rack(host);
			Assert.Equal(TrainsTablero.Instance.Tablero.info.letters.OrderBy(l => l), rack.Select(l => l.Split(' ').Last()).OrderBy(l => l));

			// Clicking a rack tile puts it in the word row; clicking it again sends it back,
			// leaving six tiles in the rack.
			host.Execute("click " + Id(rack[0]));
			host.Execute("wait 1");
			Assert.Single(Rack(host, ", -1.6,"));
			host.Execute("click " + Id(rack[0]));
			host.Execute("wait 1");
			Assert.Equal(6, Rack(host).Count);

			string word = Words()[0];
			float x = Horse(host);
			Submit(host, word);
			host.Execute("wait 2");
			Assert.Contains("Label \"" + word + "\"", host.Execute("screen"));
			// Stride is 960 * 0.772 / 30.8 ≈ 24.06 px per letter, so a 5-letter word moves the
			// horse about 120.3 px left; ±1 px covers the rounded x.
			Assert.InRange(Horse(host), x - word.Length * Stride - 1, x - word.Length * Stride + 1);
			Assert.Equal(6, Rack(host).Count);
			Play.NoErrors();
		}

		[Theory]
		[InlineData(10, "8")]
		[InlineData(1, "0")]
		public void ReachingTheFinishWinsAndNuevaCarreraUsesOneTrainingRun(int runs, string left)
		{
			GameHost host = Training(runs);
			int letters = Win(host);
			string screen = host.Execute("screen");
			Assert.All(Words(), w => Assert.Contains("Label \"" + w + "\"", screen));
			// "1m 12s" gives 12 + 60 = 72 seconds left.
			int seconds = int.Parse(Regex.Match(screen, "GUIText \"1m (\\d+)s\"").Groups[1].Value) + 60;

			host.Execute("tap btn_undo.jpg");
			screen = host.Execute("screen");
			Assert.Contains("Label \"FELICIDADES\"", screen);
			Assert.Contains("Label \"RONDA SUPERADA\"", screen);
			Assert.Contains("Label \"NUEVA CARRERA\"", screen);
			int points = int.Parse(Regex.Match(screen, "PUNTOS: (\\d+)").Groups[1].Value);
			// Points are letters plus seconds left; one less is allowed since the clock may tick
			// between reading it and the end.
			Assert.InRange(points, letters + seconds - 1, letters + seconds);

			string tapped = host.Execute("tap btnPlay.png");
			host.Execute("wait 2");
			screen = host.Execute("screen");
			// With 10 runs, entering takes one and NUEVA CARRERA another, leaving 8; with 1 run,
			// entering leaves 0 and the tap shows a message instead of starting a race.
			Assert.Equal(left, host.Execute("prefs caballos").Split(' ').Last());
			if (runs > 1)
			{
				Assert.Contains("Label \"VALE\"", screen);
				// A new race puts the horse back at x = 804.
				Assert.Equal(804, Horse(host));
			}
			else
			{
				Assert.Contains("No tienes más entrenamientos del modo Carrera", tapped);
				Assert.Contains("Label \"NUEVA CARRERA\"", screen);
			}
			Play.NoErrors();
		}

		[Fact]
		public void TournamentRacesScoreEachRoundAndTheRaceTotal()
		{
			GameHost host = Torneo();
			string id = DailyInfo.Instance.idTorneo;
			string first = Words()[0];
			Submit(host, first);
			// Waiting 100 s runs out the round's clock, so round 1 is lost with only the first
			// word's letters.
			host.Execute("wait 100");
			host.Execute("tap btn_undo.jpg");
			string screen = host.Execute("screen");
			Assert.Contains("Label \"HAS PERDIDO LA CARRERA\"", screen);
			Assert.Contains("Label \"RONDA 2\"", screen);
			Assert.Contains("Label \"JUGAR RONDA\"", screen);
			Assert.Contains("Label \"TOTAL CARRERA: " + first.Length + "\"", screen);

			host.Execute("tap btnPlay.png");
			host.Execute("wait 2");
			string[] second = Words().Take(2).ToArray();
			foreach (string w in second) Submit(host, w);
			host.Execute("wait 100");
			host.Execute("tap btn_undo.jpg");
			screen = host.Execute("screen");
			// Round 2 scores the letters of its two words; the race total adds round 1's letters.
			int points = second.Sum(w => w.Length);
			Assert.Contains("Label \"PUNTOS GANADOS: " + points + "\"", screen);
			Assert.Contains("Label \"TOTAL CARRERA: " + (first.Length + points) + "\"", screen);
			Assert.DoesNotContain("JUGAR RONDA", screen);
			Assert.DoesNotContain("btnPlay.png", screen);
			string prefs = host.Execute("prefs torneoCarrera");
			// Each round's score is saved under its round number, "torneoCarrera" and the
			// tournament id.
			Assert.Contains("1torneoCarrera" + id + " = " + first.Length, prefs);
			Assert.Contains("2torneoCarrera" + id + " = " + points, prefs);
			Assert.Equal(2, DailyInfo.Instance.infoTorneo.wordTrainsRounds);

			host.Execute("tap boton_cerrar.png");
			host.Execute("wait 2");
			// Closing returns to the launcher in portrait, 640x960.
			Assert.StartsWith("scene: Launcher_Main (640x960)", host.Execute("screen"));
			Play.NoErrors();
		}

		[Fact]
		public void DraggingScrollsTheWordListAndTheExitWindowAndHelpWorkAsInTheOtherGames()
		{
			GameHost host = Training();
			// Matches the word list's column of hidden words, drawn as asterisks at y = 254; group
			// 1 is its x.
			string column = "Label \"\\*+\" \\(x:(-?\\d+), y:254";
			int x = int.Parse(Regex.Match(host.Execute("screen"), column).Groups[1].Value);
			// Dragging the dragger onto a rack tile must shift that column more than 100 px left.
			host.Execute("drag " + Id(host.Execute("objects TrainsDragger")) + " " + Id(Rack(host)[0]));
			Assert.True(int.Parse(Regex.Match(host.Execute("screen"), column).Groups[1].Value) < x - 100);

			Assert.Contains("opened URL: http://wordgame.example/help/juego_Carrera.html", host.Execute("tap btnHelp.png"));
			host.Execute("key Escape");
			Assert.Contains("¿SEGURO QUE QUIERES SALIR?", host.Execute("screen"));
			// The pink button dismisses the exit window; after boton_cerrar.png, the green button
			// leaves through the loading screen to the launcher.
			host.Execute("tap btnSmallRosa.png");
			Assert.DoesNotContain("SALIR", host.Execute("screen"));
			host.Execute("tap boton_cerrar.png");
			host.Execute("tap btnSmallVerde.png");
			Assert.Contains("Cargando...", host.Execute("screen"));
			host.Execute("wait 2");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			Play.NoErrors();
		}

		// ---- the rules the race rests on ----

		[Theory]
		[InlineData("again", 1)]
		[InlineData("nonsense", 0)]
		[InlineData("tile taken back", 1)]
		public void ValeAcceptsEachWordOfTheLevelOnceAsTheWordRowReadsIt(string play, int accepted)
		{
			GameHost host = Training();
			string word = Words()[0];
			float x = Horse(host);
			if (play == "again")
			{
				Submit(host, word);
				Submit(host, word);
			}
			else if (play == "nonsense")
			{
				// The first character of each rack letter in rack order; the assertion rules out
				// that this happens to be a level word.
				word = new string(TrainsTablero.Instance.Tablero.info.letters.Select(l => l[0]).ToArray());
				Assert.DoesNotContain(word, Words());
				Submit(host, word);
			}
			else
			{
				List<string> tiles = Play.Ids(host, word, "RackLetter");
				// The spare tile is clicked second and again last, so it goes to the word row and
				// back, and the row ends holding the word alone.
				string spare = Rack(host).Select(Id).First(t => !tiles.Contains(t));
				tiles.Insert(1, spare);
				tiles.Add(spare);
				foreach (string t in tiles) host.Execute("click " + t);
				host.Execute("tap btn_undo.jpg");
			}
			host.Execute("wait 4");
			// With nothing accepted the expected range collapses to the starting x, ±1 px.
			Assert.InRange(Horse(host), x - accepted * word.Length * Stride - 1, x - accepted * word.Length * Stride + 1);
			Assert.Equal(accepted == 1, host.Execute("screen").Contains("Label \"" + word + "\""));
			// In every case all six tiles end back in the rack.
			Assert.Equal(6, Rack(host).Count);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TimeOutLosesAndRevealsTheWordsButAFinishedRaceStaysWon(bool finish)
		{
			GameHost host = Training();
			// A finished race scores Win's letters; otherwise the one word submitted just below.
			int letters = finish ? Win(host) : Words()[0].Length;
			if (!finish) Submit(host, Words()[0]);
			// 100 s outlasts the clock, about 1m 39s at entry.
			host.Execute("wait 100");
			string screen = host.Execute("screen");
			Assert.Contains("Toca aquí para continuar", screen);
			Assert.All(Words(), w => Assert.Contains("Label \"" + w + "\"", screen));
			host.Execute("tap btn_undo.jpg");
			screen = host.Execute("screen");
			Assert.Contains(finish ? "Label \"FELICIDADES\"" : "Label \"HAS PERDIDO LA CARRERA\"", screen);
			// Here the score is the letters alone, with no seconds added, even for the finished
			// race.
			Assert.Contains("Label \"PUNTOS: " + letters + "\"", screen);
			Play.NoErrors();
		}

		[Fact]
		public void EachRaceCountsTheUnfoundWordsOfEachLengthAfresh()
		{
			GameHost host = Training();
			Win(host);
			host.Execute("tap btn_undo.jpg");
			host.Execute("tap btnPlay.png");
			host.Execute("wait 2");
			CLevelInfo info = TrainsTablero.Instance.Tablero.info;
			// After a second race the per-length counts equal the new level's words of 3 to 6
			// letters, not values left from the won race.
			Assert.Equal(new[] { 3, 4, 5, 6 }.Select(n => Words().Count(w => w.Length == n)), new[] { info.longitud3, info.longitud4, info.longitud5, info.longitud6 });
			Play.NoErrors();
		}

		// ---- a live contest round (the server's board, TV contestants' moves) ----

		const string Board = "mrasoa#aromas#ramas#ramos#aroma#amar#mora#masa#rosa#ramo#osa#ora#asa#mar#ama#amo";

		/// <summary>TV contestant 0 reaches the finish (31 letters) about 23 s into the round.</summary>
		const string TvWins = "<movimiento idJugador=\"0\" palabra=\"aromas\" segundo=\"5\"/><movimiento idJugador=\"0\" palabra=\"ramas\" segundo=\"8\"/><movimiento idJugador=\"0\" palabra=\"ramos\" segundo=\"11\"/>"
			+ "<movimiento idJugador=\"0\" palabra=\"aroma\" segundo=\"14\"/><movimiento idJugador=\"0\" palabra=\"amar\" segundo=\"17\"/><movimiento idJugador=\"0\" palabra=\"mora\" segundo=\"20\"/><movimiento idJugador=\"0\" palabra=\"masa\" segundo=\"20\"/>";

		/// <summary>Boots against the server stand-in with this Carrera round and an Entreno round after it,
		/// enters the contest as a new user and waits in the race.</summary>
		static GameHost Contest(string movimientos)
		{
			// Two rounds are served: round 5 of game 3 with the TV moves as its contestant field
			// and this board, then round 6 of game 0 on a WordWipe board.
			GameHost host = Play.Contest("Trains_Game", "5|3|3|<Movimientos>" + movimientos + "</Movimientos>|" + Board, "6|0|3|60|tosgaol#gato, sol");
			host.Execute("wait 1.5");
			return host;
		}

		/// <summary>The race ends as the first horse reaches the finish, whatever strides are still queued or
		/// words come after it; the TV's seconds are read with a dot under any locale.</summary>
		[Theory]
		[InlineData("aromas ramas ramos aroma amar mora masa", "<movimiento idJugador=\"1\" palabra=\"osa\" segundo=\"4\"/>", null, "FELICIDADES")]
		[InlineData("amo", TvWins + "<movimiento idJugador=\"1\" palabra=\"rosa\" segundo=\"25\"/>", null, "HAS PERDIDO LA CARRERA")]
		[InlineData("amo", "<movimiento idJugador=\"0\" palabra=\"aromas\" segundo=\"1.5\"/><movimiento idJugador=\"0\" palabra=\"ramas\" segundo=\"2.5\"/><movimiento idJugador=\"0\" palabra=\"ramos\" segundo=\"3.5\"/>"
			+ "<movimiento idJugador=\"0\" palabra=\"aroma\" segundo=\"4.5\"/><movimiento idJugador=\"0\" palabra=\"amar\" segundo=\"5.5\"/><movimiento idJugador=\"0\" palabra=\"mora\" segundo=\"6.5\"/><movimiento idJugador=\"0\" palabra=\"masa\" segundo=\"7.5\"/>", "es-ES", "HAS PERDIDO LA CARRERA")]
		public void ContestRaceEndsWithTheFirstHorseHomeAndGoesOnToTheNextRound(string words, string movimientos, string culture, string result)
		{
			CultureInfo before = CultureInfo.CurrentCulture;
			try
			{
				// The third case uses es-ES, whose decimal separator is a comma, while the TV
				// seconds are written as "1.5".
				if (culture != null) CultureInfo.CurrentCulture = new CultureInfo(culture);
				GameHost host = Contest(movimientos);
				// In the first case the player's words total 6+5+5+5+4+4+4 = 33 letters, past 31,
				// so the player wins; in the others the TV contestant reaches 33 letters while the
				// player has only "amo".
				foreach (string w in words.Split(' '))
				{
					Assert.True(Play.Spell(host, w, "RackLetter(Clone)"));
					host.Execute("tap btn_undo.jpg");
					host.Execute("wait 0.6");
				}
				Assert.Contains("Label \"" + result + "\"", Play.Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA", 25f));
				// After the result, the next round's game, WordWipe, loads.
				Assert.True(Play.Until(() => Application.loadedLevelName == "WordWipe_Game", 10f));
				Play.NoErrors();
			}
			finally
			{
				CultureInfo.CurrentCulture = before;
			}
		}
	}
}

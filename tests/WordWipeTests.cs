/*
 * Drives the WordWipe game end to end through GameHost text commands. Helpers boot into training,
 * a tournament or a live contest. They read tiles from the "objects" dump, spell words by clicking
 * tile ids and commit them by tapping the answer bar. The tests then check screen labels through
 * Play.Shows, the table's correctness and bar-colour flags, the timer, and scores stored in
 * PlayerPrefs and DailyInfo. Table, Id and Points read game singletons directly, so they are used
 * only after Enter has waited for the game scene.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class WordWipeTests
	{
		/// <summary>Waits for WordWipe_Game and its board.</summary>
		static GameHost Enter(GameHost host)
		{
			// The test fails if the scene hasn't loaded within 5 seconds; the extra second passes
			// before callers read tiles or currentWords.
			Assert.True(Play.Until(() => Application.loadedLevelName == "WordWipe_Game", 5f));
			host.Execute("wait 1");
			return host;
		}

		/// <summary>Boots and taps ENTRENO in the training menu.</summary>
		static GameHost Training()
		{
			GameHost host = Play.Start();
			Play.Menu(host, "btn_entrenamiento.png", "BtnJuego1.png");
			return Enter(host);
		}

		/// <summary>Boots against the server stand-in with a saved user and plays ENTRENO in the daily tournament.</summary>
		static GameHost Tournament()
		{
			return Enter(Play.Tournament("btn_torneo_juego1.png", "btnPlay.png"));
		}

		static string Id { get { return DailyInfo.Instance.idTorneo; } }

		static AcroTableManager Table { get { return AcroTableSingleton.Instance.tablero; } }

		/// <summary>The tiles shown: id, letter, height.</summary>
		static (string id, string letter, float y)[] Board(GameHost host)
		{
			// Each dump line is split on spaces, and only lines with "letter" in field 6 count as
			// tiles. The id comes from field 0, the letter from field 7 and the height from field
			// 4 with its trailing comma stripped. Invariant culture parses the decimal point the
			// same on any locale.
			return host.Execute("objects Letra(Clone)").Split('\n').Select(l => l.Split(' ')).Where(p => p.Length > 7 && p[6] == "letter")
				.Select(p => (p[0], p[7], float.Parse(p[4].TrimEnd(','), System.Globalization.CultureInfo.InvariantCulture))).ToArray();
		}

		/// <summary>
		/// Keeps letters only, sorted: "taza, nos" becomes "aanostz", so a word list can be
		/// compared with the board whatever the commas, spaces and tile order.
		/// </summary>
		static string Sorted(string s) { return new string(s.Where(char.IsLetter).OrderBy(c => c).ToArray()); }

		static string Letters(GameHost host) { return Sorted(string.Concat(Board(host).Select(t => t.letter))); }

		static void Click(GameHost host, params string[] ids) { foreach (string id in ids) host.Execute("click " + id); }

		/// <summary>
		/// Takes the seconds from the first clock label of the form 00:SS, which covers rounds that
		/// start at 00:30.
		/// </summary>
		static int Seconds(GameHost host) { return int.Parse(Regex.Match(host.Execute("screen"), "Label \"00:(\\d\\d)\"").Groups[1].Value); }

		/// <summary>Spells the word and taps the answer bar.</summary>
		static void Clear(GameHost host, string word)
		{
			// Trim drops the space that follows each comma in lists like "taza, nos".
			Assert.True(Play.Spell(host, word.Trim()));
			host.Execute("tap contenedor_palabras.jpg");
			host.Execute("wait 0.5");
		}

		static void Solve(GameHost host)
		{
			// Clears each listed word in turn, which empties the board and wins the round.
			foreach (string w in Table.currentWords.Split(',')) Clear(host, w);
		}

		/// <summary>A won round's points as the clock stopped on them: seconds left plus letters.</summary>
		static int Points(int letters) { return Table.timer.seconds + letters; }

		/// <summary>Wins round 1, then plays round 2 (6–7 letters) on a known draw: "taza, nos" on a t-z-n-a-o row with the s above the a.</summary>
		static void TwoWordRound(GameHost host)
		{
			Solve(host);
			// The seed is posted to the game before play is tapped, so the next draw comes from
			// it; the asserts below pin the resulting words and tiles.
			Player.Post(() => UnityEngine.Random.seed = 13);
			host.Execute("tap btnPlay.png");
			host.Execute("wait 1");
			Assert.Equal("taza, nos", Table.currentWords);
			Assert.Equal("aanostz", Letters(host));
		}

		[Fact]
		public void TrainingRoundBuildsWordsInTheBarClearsTheBoardAndScoresTimeLeftPlusLetters()
		{
			GameHost host = Training();
			string word = Table.currentWords;
			// Round 1 draws one word of 4 or 5 letters, and the board holds exactly its letters.
			Assert.InRange(word.Length, 4, 5);
			Assert.Equal(Sorted(word), Letters(host));
			Play.Shows(host, "Label \"00:30\"");

			// Tile ids in the order that spells the word.
			string[] ids = Play.Ids(host, word).ToArray();
			int n = ids.Length;
			// A two-letter prefix is not an answer, so neither the correctness flag nor the green
			// bar may be set yet.
			Click(host, ids[0], ids[1]);
			Play.Shows(host, "Label \"" + word.Substring(0, 2).ToUpper() + "\"");
			Assert.False(Table.isCorrect);
			Assert.False(Table.barButton.esVerde);
			Click(host, ids.Skip(2).ToArray());
			Play.Shows(host, "Label \"" + word.ToUpper() + "\"");
			Assert.True(Table.isCorrect);
			Assert.True(Table.barButton.esVerde);

			// Re-clicking the last tile removes it from the bar and the left arrow removes one
			// more. Clicking both tiles restores the word, then the down arrow empties the bar.
			Click(host, ids[n - 1]);
			Play.Shows(host, "Label \"" + word.Substring(0, n - 1).ToUpper() + "\"");
			host.Execute("tap left_arrow.png");
			Play.Shows(host, "Label \"" + word.Substring(0, n - 2).ToUpper() + "\"");
			Click(host, ids[n - 2], ids[n - 1]);
			Assert.True(Table.isCorrect);
			host.Execute("tap down_arrow.png");
			Play.Shows(host, "Label \"\"");

			// The clock is read just before submitting, and it must stop within a second of that
			// reading. The points shown are the stopped seconds plus the letter count, so 12
			// seconds on a 5-letter word give 17.
			int s = Seconds(host);
			Clear(host, word);
			Assert.Empty(Board(host));
			Assert.InRange(Table.timer.seconds, s - 1, s);
			Play.Shows(host, "\"FELICIDADES\"", "\"RONDA SUPERADA\"", "\"PUNTOS: " + Points(word.Length) + "\"", "\"JUGAR RONDA\"");

			host.Execute("tap btnPlay.png");
			host.Execute("wait 0.5");	// the clock shows 00:30 for the round's first second
			// Round 2 draws 6 or 7 letters.
			Assert.InRange(Letters(host).Length, 6, 7);
			Assert.Equal(Sorted(Table.currentWords), Letters(host));
			Play.Shows(host, "Label \"00:30\"");
			Play.NoErrors();
		}

		[Fact]
		public void LostRoundShowsTheSolutionAndComprobarReplaysTheSameLettersWithoutScoring()
		{
			GameHost host = Training();
			TwoWordRound(host);
			// Waiting past the 30-second clock loses round 2, and the lost screen names both
			// words. Training's stored round drops back to 1.
			host.Execute("wait 31");
			Play.Shows(host, "\"LO SENTIMOS\"", "\"LAS PALABRAS ERAN\"", "\"TAZA, NOS\"", "\"COMPROBAR\"", "\"PARTIDA NUEVA\"");
			Assert.Equal(1, PlayerPrefs.GetInt("wwRound"));
			int points = PlayerPrefs.GetInt("puntosTemp");

			// COMPROBAR replays the same draw. Clearing taza leaves n-o-s, and the down arrow
			// brings back all seven letters.
			host.Execute("tap btnSmallVerde.png");
			host.Execute("wait 1");
			Assert.Equal("aanostz", Letters(host));
			Play.Shows(host, "Label \"00:30\"");
			Clear(host, "taza");
			Assert.Equal("nos", Letters(host));
			host.Execute("tap down_arrow.png");
			host.Execute("wait 1");
			Assert.Equal("aanostz", Letters(host));

			// Solving the replay still ends on the lost screen and leaves the stored points and
			// round unchanged.
			Solve(host);
			Assert.DoesNotContain("FELICIDADES", Play.Shows(host, "\"LO SENTIMOS\""));
			Assert.Equal(points, PlayerPrefs.GetInt("puntosTemp"));
			Assert.Equal(1, PlayerPrefs.GetInt("wwRound"));

			host.Execute("tap btnPlay.png");
			host.Execute("wait 1");
			// The next play starts again at round-one size.
			Assert.InRange(Letters(host).Length, 4, 5);
			Play.NoErrors();
		}

		[Fact]
		public void TournamentScoresThreeRoundsIntoTheTournamentThenOnlyCloseRemains()
		{
			GameHost host = Tournament();
			int total = 0;
			for (int round = 1; round <= 3; round++)
			{
				int letters = Letters(host).Length;
				// Round r draws 2r+2 or 2r+3 letters: 4–5, then 6–7, then 8–9.
				Assert.InRange(letters, round * 2 + 2, round * 2 + 3);
				Solve(host);
				int points = Points(letters);
				total += points;
				string screen = Play.Shows(host, "\"FELICIDADES\"", "\"PUNTOS GANADOS: " + points + "\"", "\"TOTAL ENTRENO: " + total + "\"");
				// Each round's points go under a per-round key, and DailyInfo holds the running
				// total and the rounds played.
				Assert.Equal(points, PlayerPrefs.GetInt(round + "torneoEntreno" + Id));
				Assert.Equal(total, DailyInfo.Instance.infoTorneo.puntuacionWordWipe);
				Assert.Equal(round, DailyInfo.Instance.infoTorneo.wordWipeRounds);
				if (round < 3)
				{
					Play.Shows(host, "\"RONDA " + (round + 1) + " de 3\"", "\"JUGAR RONDA\"");
					host.Execute("tap btnPlay.png");
					host.Execute("wait 1");
				}
				else
				{
					// After round three no next-round label remains besides RONDA SUPERADA, and
					// the play button is gone, so the tap reports no button.
					Assert.DoesNotContain("RONDA ", screen.Replace("RONDA SUPERADA", ""));
					Assert.StartsWith("no button", host.Execute("tap btnPlay.png"));
				}
			}
			Assert.Equal(total, PlayerPrefs.GetInt("torneoEntrenoTotal" + Id));
			host.Execute("tap boton_cerrar.png");
			host.Execute("wait 2");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			Play.NoErrors();
		}

		[Fact]
		public void CloseAsksToLeaveCancelPlaysOnAcceptGoesToTheLauncherAndHelpOpensItsPage()
		{
			GameHost host = Training();
			// Help must report opening the URL held in GlobalData.
			Assert.Contains("opened URL: " + GlobalData.Instance.acronymusHelpURL, host.Execute("tap btnHelp.png"));

			host.Execute("tap boton_cerrar.png");
			Play.Shows(host, "\"¿SEGURO QUE QUIERES SALIR?\"", "\"ACEPTAR\"", "\"CANCELAR\"");
			// Cancel, the pink button, closes the dialog while the clock keeps counting down, and
			// the board still accepts the answer.
			int s = Seconds(host);
			host.Execute("tap btnSmallRosa.png");
			host.Execute("wait 2");
			Assert.DoesNotContain("SALIR", host.Execute("screen"));
			Assert.True(Seconds(host) < s);
			Assert.True(Play.Spell(host, Table.currentWords));
			Assert.True(Table.isCorrect);

			// Escape opens the same dialog. Accept, the green button, shows the loading label and
			// returns to the launcher.
			host.Execute("key Escape");
			Play.Shows(host, "\"¿SEGURO QUE QUIERES SALIR?\"");
			host.Execute("tap btnSmallVerde.png");
			Play.Shows(host, "\"Cargando...\"");
			host.Execute("wait 2");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			Play.NoErrors();
		}

		/// <summary>
		/// With unique 0 any dictionary word is green: taza is, zat is not. With unique 1 the word
		/// must use every tile left, so taza alone fails on the seven-tile board, while nos after
		/// clearing taza succeeds.
		/// </summary>
		[Theory]
		[InlineData(0, "taza", true)]
		[InlineData(0, "zat", false)]
		[InlineData(1, "taza", false)]
		[InlineData(1, "taza,nos", true)]
		public void WordIsGreenWhenTheDictionaryKnowsItAndInUniqueModeTakesEveryTileLeft(int unique, string words, bool green)
		{
			GameHost host = Training();
			TwoWordRound(host);
			string[] w = words.Split(',');
			foreach (string first in w.Take(w.Length - 1)) Clear(host, first);
			// Set after the earlier words are cleared, so only the last spelled word is judged
			// under the chosen mode.
			Table.unique = unique;
			int before = Board(host).Length;
			Assert.True(Play.Spell(host, w.Last()));
			Assert.Equal(green, Table.isCorrect);
			Assert.Equal(green, Table.barButton.esVerde);

			host.Execute("tap contenedor_palabras.jpg");
			host.Execute("wait 0.5");
			var board = Board(host);
			// A green word removes its tiles, and anything else leaves the count as it was. Either
			// way, the correctness flag is reset after the tap.
			Assert.Equal(green ? before - w.Last().Length : before, board.Length);
			// What is left stands on the bottom row: the s fell into the a's place.
			if (green && w.Length == 1) Assert.Single(board.Select(t => t.y).Distinct());
			Assert.False(Table.isCorrect);
		}

		/// <summary>With --public (and no --single) the end of a round frees the in-game buttons, the undo arrow already freed by the public flag.</summary>
		[Fact]
		public void WithThePublicFlagAWonTrainingRoundShowsItsResult()
		{
			// Same route as Training, but booted with the public option.
			GameHost host = Play.Start(new Options { Public = true });
			Play.Menu(host, "btn_entrenamiento.png", "BtnJuego1.png");
			Enter(host);
			Solve(host);
			Play.Shows(host, "\"FELICIDADES\"", "\"JUGAR RONDA\"");
			Play.NoErrors();
		}

		/// <summary>Close on the screen that waits for the next live round frees that screen's buttons while the launcher loads.</summary>
		[Fact]
		public void ALiveRoundWonWaitsForTheNextRoundAndCloseGoesBackToTheLauncher()
		{
			// Play.Contest loads the game scene with the given round data, and the wait lets the
			// board appear before Solve reads currentWords.
			GameHost host = Play.Contest("WordWipe_Game", "1|0|3|60|tosgaol#gato, sol");
			host.Execute("wait 1.5");
			Solve(host);
			// A won live round leads to a waiting screen rather than a result with a play button,
			// and close from there must still reach the launcher.
			Play.Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA");
			host.Execute("tap boton_cerrar.png");
			host.Execute("wait 2");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			Play.NoErrors();
		}

		[Theory]
		[InlineData(GameType.Entrenamiento)]
		[InlineData(GameType.Torneo)]
		public void ALostRoundScoresTheLettersClearedAndTrainingGoesBackToRoundOne(GameType mode)
		{
			GameHost host = mode == GameType.Torneo ? Tournament() : Training();
			TwoWordRound(host);
			// Round 1's stored tournament points, read before round 2 is lost.
			int first = DailyInfo.Instance.getPuntosEntrenoTorneo(1);
			// Only taza is cleared before the clock runs out, so the lost round scores its 4
			// letters.
			Clear(host, "taza");
			host.Execute("wait 31");
			Play.Shows(host, "LO SENTIMOS");
			if (mode == GameType.Torneo)
			{
				// In the tournament the 4 become round 2's score and are added to both the running
				// total and the last stored total.
				Assert.Equal(4, PlayerPrefs.GetInt("2torneoEntreno" + Id));
				Assert.Equal(first + 4, DailyInfo.Instance.infoTorneo.puntuacionWordWipe);
				Assert.Equal(first + 4, PlayerPrefs.GetInt("torneoEntrenoTotalUltimo" + Id));
			}
			else
			{
				// In training the 4 go to puntosTemp, and the stored round returns to 1.
				Assert.Equal(4, PlayerPrefs.GetInt("puntosTemp"));
				Assert.Equal(1, PlayerPrefs.GetInt("wwRound"));
			}
		}
	}
}

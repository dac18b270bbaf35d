/*
 * Plays Mosaico by clicking word pieces through the host and checks the answer bar, piece colours,
 * timer, scores and the board layout. Pieces reads the board's pieces sorted by order, so clicking
 * them in list order spells the target word; Bar finds the label drawn over the answer bar in the
 * last GUI pass, and Colour reads a piece's material colour. Boards are rebuilt through
 * Initialize, whose true argument replays the pieces saved in prefs; the tests use it both to
 * check replays and to plant a known word with known pieces.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Mosaico (WM_Game): rebuild a word from its pieces, in training and the daily tournament.</summary>
	public class MosaicoTests
	{
		/// <summary>Boots and opens Mosaico from the training menu.</summary>
		static GameHost Training()
		{
			GameHost host = Play.Start();
			// Waits up to 10 s of game time for the menu's training button to be drawn before
			// tapping it.
			Assert.True(Play.Until(() => host.Execute("screen").Contains("button btn_entrenamiento.png"), 10f));
			host.Execute("tap btn_entrenamiento.png");
			Assert.StartsWith("tapped", host.Execute("tap BtnJuego3.png"));
			Assert.True(Play.Until(() => Application.loadedLevelName == "WM_Game", 3f));
			// Three seconds lets the board and its pieces be built before a test reads them.
			host.Execute("wait 3");
			return host;
		}

		static CWM_Tablero Board { get { return WMTablero.Instance.Tablero; } }

		/// <summary>The pieces on the board in the word's order.</summary>
		static List<CWM_WordPiece> Pieces()
		{
			// wordPieces holds GameObjects; sorting by order puts them in the word's sequence
			// whatever their places on the grid.
			return Board.word.wordPieces.Cast<GameObject>().Select(g => g.GetComponent<CWM_WordPiece>()).OrderBy(p => p.order).ToList();
		}

		static string Click(GameHost host, CWM_WordPiece p) { return host.Execute("click " + p.gameObject.GetInstanceID()); }

		/// <summary>The answer bar's text (the label drawn on the bar).</summary>
		static string Bar()
		{
			Rect bar = Board.ingameUI.barraAnswer.screenRect;
			// Matches the label whose x equals the bar's and whose y falls inside the bar, with 1
			// unit of slack at the top; Last throws if nothing was drawn there.
			return GUI.LastPass.Last(d => d.Kind == "Label" && d.Rect.x == bar.x && d.Rect.y > bar.y - 1 && d.Rect.y < bar.yMax).Text;
		}

		static Color Colour(CWM_WordPiece p) { return p.GetComponent<Renderer>().material.color; }

		[Fact]
		public void TrainingRoundRebuildsTheWordAndScoresTimeLeftPlusLength()
		{
			GameHost host = Training();
			List<CWM_WordPiece> pieces = Pieces();
			string word = Board.word.currentWord;
			Assert.Contains(word, GlobalData.Instance.WM_Words.Cast<string>());
			// The timer starts near 28 s, so this first read is 00:27 or 00:28.
			Assert.Matches("Label \"00:2[78]\"", host.Execute("screen"));

			// A piece out of place: the bar shows it in the wrong colour; ← takes it off.
			Click(host, pieces[1]);
			// The bar shows whatever pieces were clicked, upper-cased, even out of order; the
			// out-of-place piece turns the wrong colour.
			Assert.Equal(pieces[1].wordPiece.ToUpper(), Bar());
			Assert.Equal(TextureManager.Instance.wrongColor, Colour(pieces[1]));
			host.Execute("tap left_arrow.png");
			Assert.Equal("", Bar());
			Assert.False(pieces[1].selected);

			// Clicking the last piece again takes it off too.
			Click(host, pieces[0]);
			Click(host, pieces[0]);
			Assert.Equal("", Bar());

			foreach (CWM_WordPiece p in pieces.Take(pieces.Count - 1)) Click(host, p);
			// Every piece but the last spells the word less its last piece: "mariposa" in
			// mar|i|po|sa would show MARIPO.
			Assert.Equal(word.Substring(0, word.Length - pieces.Last().wordPiece.Length).ToUpper(), Bar());
			Click(host, pieces.Last());
			Assert.Equal(TextureManager.Instance.correctColor, Colour(pieces.Last()));

			string screen = host.Execute("screen");
			// Points are the seconds left plus the word's length, for example 25 s and 8 letters
			// give 33.
			int points = Board.timer.seconds + word.Length;
			Assert.InRange(Board.timer.seconds, 20, 28);
			Assert.Contains("Label \"FELICIDADES\"", screen);
			Assert.Contains("Label \"RONDA SUPERADA\"", screen);
			Assert.Contains("Label \"PUNTOS: " + points + "\"", screen);
			Assert.Contains("Label \"09\"", screen);
			Assert.Contains("button btnPlay.png", screen);
			// A won round offers only the play button and not the green one.
			Assert.DoesNotContain("btnSmallVerde.png", screen);
			Play.NoErrors();
		}

		[Fact]
		public void TimeOutShowsTheWordAndComprobarReplaysTheSamePiecesWithoutScoring()
		{
			GameHost host = Training();
			string word = Board.word.currentWord;
			string[] before = Pieces().Select(p => p.wordPiece).ToArray();
			// After 27 s the timer shows 00:01, and 2 s more run it out.
			host.Execute("wait 27");
			Assert.Contains("Label \"00:01\"", host.Execute("screen"));
			host.Execute("wait 2");
			string screen = host.Execute("screen");
			Assert.Contains("Label \"LO SENTIMOS\"", screen);
			Assert.Contains("Label \"LA PALABRA ERA\"", screen);
			Assert.Contains("Label \"" + word.ToUpper() + "\"", screen);
			Assert.Contains("Label \"COMPROBAR\"", screen);

			// The green button under COMPROBAR replays the same word with the same pieces and
			// unpauses the board.
			host.Execute("tap btnSmallVerde.png");
			host.Execute("wait 3");
			Assert.Equal(word, Board.word.currentWord);
			Assert.Equal(before, Pieces().Select(p => p.wordPiece).ToArray());
			Assert.False(Board.paused);
			foreach (CWM_WordPiece p in Pieces()) Click(host, p);
			screen = host.Execute("screen");
			Assert.Contains("Label \"LO SENTIMOS\"", screen);
			Assert.DoesNotContain("FELICIDADES", screen);
			// Finishing the replayed word still shows the loss and writes no puntosTemp.
			Assert.False(PlayerPrefs.HasKey("puntosTemp"));
			Play.NoErrors();
		}

		[Fact]
		public void TournamentRoundsScoreEachRoundAndTheMosaicoTotal()
		{
			GameHost host = Play.Tournament("btn_torneo_juego3.png");
			Assert.Contains("Label \"RONDA 1 de 3\"", host.Execute("screen"));
			host.Execute("tap btnPlay.png");
			Assert.True(Play.Until(() => Application.loadedLevelName == "WM_Game", 3f));
			int total = 0;
			for (int ronda = 1; ronda <= 3; ronda++)
			{
				host.Execute("wait 3");
				// wordMatrixRounds matches the round being played, so it goes up by one per round.
				Assert.Equal(ronda, DailyInfo.Instance.infoTorneo.wordMatrixRounds);
				foreach (CWM_WordPiece p in Pieces()) Click(host, p);
				// Read before the next wait, while the finished round's timer is still stopped.
				int points = Board.timer.seconds + Board.word.currentWord.Length;
				total += points;
				Assert.Equal(points, DailyInfo.Instance.getPuntosMosaicoTorneo(ronda));
				string screen = host.Execute("screen");
				Assert.Contains("Label \"PUNTOS GANADOS: " + points + "\"", screen);
				Assert.Contains("Label \"TOTAL MOSAICO: " + total + "\"", screen);
				// Rounds 1 and 2 offer the next round, and btnPlay's tap takes it; after round 3
				// there is no play button, so the tap is not reported as tapped.
				Assert.Equal(ronda < 3, screen.Contains("Label \"RONDA " + (ronda + 1) + " de 3\""));
				Assert.Equal(ronda < 3, host.Execute("tap btnPlay.png").StartsWith("tapped"));
			}
			Assert.Equal(total, DailyInfo.Instance.getPuntosMosaicoTorneoTotal());
			// After three rounds powersInWordMatrix reads 3.
			Assert.Equal(3, DailyInfo.Instance.infoTorneo.powersInWordMatrix);
			Play.NoErrors();
		}

		[Fact]
		public void HelpOpensTheGuideAndTheExitWindowLeavesOrStays()
		{
			GameHost host = Training();
			Assert.Contains("opened URL: " + GlobalData.Instance.wordmatrixHelpURL, host.Execute("tap btnHelp.png"));
			// The close button opens the exit window with the msg_leave text; the pink button
			// closes it and the round goes on.
			host.Execute("tap boton_cerrar.png");
			string screen = host.Execute("screen");
			Assert.Contains("sprite ventana_salir.png", screen);
			Assert.Contains("Label \"" + GlobalData.Instance.GetInterfaceValue("msg_leave").ToUpper() + "\"", screen);
			host.Execute("tap btnSmallRosa.png");
			Assert.DoesNotContain("ventana_salir.png", host.Execute("screen"));

			host.Execute("key Escape");
			Assert.Contains("sprite ventana_salir.png", host.Execute("screen"));
			// The green button leaves through the loading screen to the launcher.
			host.Execute("tap btnSmallVerde.png");
			Assert.Contains("Cargando...", host.Execute("screen"));
			Assert.True(Play.Until(() => Application.loadedLevelName == "Launcher_Main", 2f));
			Play.NoErrors();
		}

		/// <summary>Many boards: 1–3 letter pieces that spell the word in order, laid apart on the
		/// 6x10 grid, and a check round builds the same pieces in the same places.</summary>
		[Fact]
		public void WordsSplitIntoShortPiecesLaidApartOnTheGridAndReplayedAlike()
		{
			GameHost host = Training();
			HashSet<int> lengths = new HashSet<int>();
			for (int board = 0; board < 30; board++)
			{
				// Boards alternate: even ones are new words, odd ones replay the board just before
				// them.
				bool replay = board % 2 == 1;
				// A piece's letters and its pivot together, so a replay must match both the pieces
				// and their places.
				string[] before = Pieces().Select(p => p.wordPiece + "@" + p.pivot).ToArray();
				Player.Post(() => Board.word.Initialize(replay));
				host.Execute("wait 3");
				List<CWM_WordPiece> pieces = Pieces();
				if (replay) Assert.Equal(before, pieces.Select(p => p.wordPiece + "@" + p.pivot).ToArray());
				Assert.Equal(Board.word.currentWord, string.Concat(pieces.Select(p => p.wordPiece)));
				HashSet<Vector2> cells = new HashSet<Vector2>();
				// The grid's origin, found from the first piece by taking off its pivot and half
				// its size.
				Vector3 origin = pieces[0].transform.position - (Vector3)(pieces[0].pivot + pieces[0].scale / 2f);
				foreach (CWM_WordPiece p in pieces)
				{
					lengths.Add(p.wordPiece.Length);
					Assert.InRange(p.wordPiece.Length, 1, 3);
					// A piece covers scale.x by scale.y cells, one per letter, so a 3-letter piece
					// is 3x1 or 1x3.
					Assert.Equal(p.wordPiece.Length, (int)(p.scale.x * p.scale.y));
					for (int x = 0; x < p.scale.x; x++)
						for (int y = 0; y < p.scale.y; y++)
						{
							// HashSet.Add fails on a cell already taken, so no two pieces overlap.
							Assert.True(cells.Add(p.pivot + new Vector2(x, y)));
							Assert.InRange(p.pivot.x + x, 0, 5);
							Assert.InRange(p.pivot.y + y, 0, 9);
						}
					// Each cell is a world unit, and a piece lies centred on the cells it covers.
					Assert.True((p.transform.position - (Vector3)(p.pivot + p.scale / 2f) - origin).magnitude < 0.001f);
				}
				// The letter renderers are tagged Letra and sorted by name within each piece; each
				// material's name is one letter of the word, in order.
				string[] letters = pieces.SelectMany(p => p.GetComponentsInChildren<Renderer>().Where(r => r.gameObject.tag == "Letra").OrderBy(r => r.gameObject.name).Select(r => r.sharedMaterial.name)).ToArray();
				Assert.Equal(Board.word.currentWord.Select(c => c.ToString()), letters);
			}
			// Over 30 boards pieces of all three lengths must turn up.
			Assert.Equal(new[] { 1, 2, 3 }, lengths.OrderBy(n => n));
			Play.NoErrors();
		}

		/// <summary>A contest round of Mosaico lost on the contestant's time, then the round's screen
		/// (waiting for the next round) closed: it goes back to the menu without an error.</summary>
		[Fact]
		public void ContestRoundsScreenClosesBackToTheMenu()
		{
			// Two live rounds are served; the first carries a Mosaico board for "mariposa" in four
			// pieces, and no piece is clicked, so the round ends on time before the waiting screen
			// appears.
			GameHost host = Play.Contest("WM_Game", "1|2|3|1|<WordMatrixWord word=\"mariposa\"><WordMatrixPiece letters=\"po\" index=\"0\" x=\"0\" y=\"0\"/><WordMatrixPiece letters=\"mar\" index=\"0\" x=\"2\" y=\"0\"/><WordMatrixPiece letters=\"i\" index=\"0\" x=\"5\" y=\"0\"/><WordMatrixPiece letters=\"sa\" index=\"0\" x=\"0\" y=\"3\"/></WordMatrixWord>", "2|0|60|60|tosgaol#gato, sol");
			Play.Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA");
			Play.Until(host, "button boton_cerrar.png");
			Assert.StartsWith("tapped", host.Execute("tap boton_cerrar.png"));
			Assert.True(Play.Until(() => Application.loadedLevelName == "Launcher_Main", 2f));
			Play.NoErrors();
		}

		/// <summary>The board "amor" in pieces a|mo|r: the target or another dictionary word made of
		/// every piece wins; a non-word, or a word leaving a piece out, does not (the bar's check
		/// then clears the answer).</summary>
		[Theory]
		[InlineData("r a mo", true)]
		[InlineData("mo a r", false)]
		[InlineData("a mo", false)]
		public void TheTargetOrADictionaryWordUsingEveryPieceWins(string clicks, bool wins)
		{
			GameHost host = Training();
			Player.Post(() =>
			{
				PlayerPrefs.SetString("wmxLastWord", "amor");
				// Piece lengths 1, 2 and 1 cut "amor" into a|mo|r, and order 0 for each, saved in
				// prefs, are what Initialize(true) rebuilds.
				int[] num = { 1, 2, 1 };
				for (int i = 0; i < 3; i++) { PlayerPrefs.SetInt("wmxNum" + i, num[i]); PlayerPrefs.SetInt("wmxOrder" + i, 0); }
				Board.word.Initialize(true);
			});
			host.Execute("wait 2");
			// Each click looks the pieces up again and takes the first with those letters; "r a
			// mo" spells "ramo", "mo a r" spells a non-word, and "a mo" leaves r out.
			foreach (string piece in clicks.Split(' ')) Click(host, Pieces().First(p => p.wordPiece == piece));
			Assert.Equal(wins, host.Execute("screen").Contains("Label \"FELICIDADES\""));
			if (wins) return;
			// A losing answer stays on the bar upper-cased, with its pieces in the wrong colour.
			Assert.Equal(clicks.Replace(" ", "").ToUpper(), Bar());
			Assert.All(Pieces().Where(p => p.selected), p => Assert.Equal(TextureManager.Instance.wrongColor, Colour(p)));
			// Tapping the bar checks the answer: a wrong one is cleared and every piece is
			// deselected, with no win.
			host.Execute("tap contenedor_palabras.jpg");
			Assert.Equal("", Bar());
			Assert.DoesNotContain(Pieces(), p => p.selected);
			Assert.DoesNotContain("FELICIDADES", host.Execute("screen"));
		}
	}
}

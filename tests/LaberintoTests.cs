using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Laberinto (Pelvilin_Game). Cells are world (x, y): x is the column, y = 2 - row at 960x640.
	/// Seed 58 draws level 2 (a 5-letter word in column 0 on stones (0..2, -3)); seed 28 level 38
	/// (3-letter words in column 2, y 1..-1, and column 5, y 0..-2; stones in rows y -2 (x 0..3) and -3).</summary>
	public class LaberintoTests
	{
		/// <summary>Boot, then the training menu's LABERINTO button, or in the daily tournament (against
		/// the server stand-in, a user saved) its LABERINTO row and JUGAR AHORA.</summary>
		static GameHost Enter(int seed, bool torneo = false)
		{
			GameHost host = torneo ? Play.Tournament("btn_torneo_juego4.png", "btnPlay.png") : Play.Start();
			if (!torneo) Play.Menu(host, "btn_entrenamiento.png", "BtnJuego4.png");
			// The seed is set again each frame, so the scene's Start draws from it.
			Assert.True(Play.Until(() => { Player.Post(() => UnityEngine.Random.seed = seed); return Application.loadedLevelName == "Pelvilin_Game"; }, 5f));
			return host;
		}

		/// <summary>The shown pieces by cell: id and letter ("" for a stone).</summary>
		static Dictionary<(int, int), (string id, string letter)> Cells(GameHost host)
		{
			var cells = new Dictionary<(int, int), (string, string)>();
			foreach (Match m in Regex.Matches(host.Execute("objects (Clone)"), @"^(\d+) (Pelvilin|Piedra).*\((\S+), (\S+), \S+\)( letter (\S))?", RegexOptions.Multiline))
			{
				float x = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture), y = float.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture);
				if (x >= 0 && x < 7) cells[((int)Math.Round(x), (int)Math.Round(y))] = (m.Groups[1].Value, m.Groups[6].Value);
			}
			return cells;
		}
		static string Letters(GameHost host) { return string.Join(" ", Cells(host).Where(c => c.Value.letter != "").OrderBy(c => c.Key).Select(c => c.Key + c.Value.letter)); }
		static void Drag(GameHost host, int x0, int y0, int x1, int y1)
		{
			var c = Cells(host);
			host.Execute("drag " + c[(x0, y0)].id + " " + c[(x1, y1)].id);
			host.Execute("wait 2");
		}
		static int Points { get { return PelvilinTablero.Instance.tablero.totalLetras; } }

		/// <summary>A contest board: "sol" on stones at row 5, "mar" down column 5.</summary>
		const string Concurso = "<LevelSet><Levels><Level><Stones><MyVector2><x>2</x><y>5</y></MyVector2><MyVector2><x>3</x><y>5</y></MyVector2><MyVector2><x>4</x><y>5</y></MyVector2><MyVector2><x>5</x><y>5</y></MyVector2></Stones><Letters>"
			+ "<Letter><CharLetter>115</CharLetter><PositionInMap><x>2</x><y>4</y></PositionInMap></Letter><Letter><CharLetter>111</CharLetter><PositionInMap><x>3</x><y>4</y></PositionInMap></Letter><Letter><CharLetter>108</CharLetter><PositionInMap><x>4</x><y>4</y></PositionInMap></Letter>"
			+ "<Letter><CharLetter>109</CharLetter><PositionInMap><x>5</x><y>2</y></PositionInMap></Letter><Letter><CharLetter>97</CharLetter><PositionInMap><x>5</x><y>3</y></PositionInMap></Letter><Letter><CharLetter>114</CharLetter><PositionInMap><x>5</x><y>4</y></PositionInMap></Letter></Letters><Hints>sol, mar</Hints></Level></Levels></LevelSet>";

		/// <summary>Runs an action at the end of every frame.</summary>
		class Watch : MonoBehaviour
		{
			public Action each;
			void LateUpdate() { each(); }
		}

		[Fact]
		public void TrainingRoundDropsARandomLevelFilledWithDictionaryWordsAndStartsTheClock()
		{
			GameHost host = Enter(0);
			Assert.All(Cells(host).Keys, k => Assert.True(k.Item2 >= 6));
			host.Execute("wait 0.1");
			Assert.Contains("Label \"00:00\"", host.Execute("screen"));
			host.Execute("wait 2");
			Assert.Contains("Label \"00:59\"", host.Execute("screen"));

			LevelsStructure.Level level = GlobalData.Instance.AleatoryLevelInfo.levelSet.Levels[PlayerPrefs.GetInt("wozzLastLevel")];
			var cells = Cells(host);
			string[] dictionary = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "dictionary_es.txt")).Split('\n');
			Assert.Equal(level.Stones.Length + level.Words.Sum(w => w.letters.Length), cells.Count);
			Assert.All(level.Stones, s => Assert.Equal("", cells[(s.x, 2 - s.y)].letter));
			for (int i = 0; i < level.Words.Length; i++)
			{
				string word = string.Concat(level.Words[i].letters.OrderBy(l => l.PositionInWord).Select(l => cells[(l.PositionInMap.x, 2 - l.PositionInMap.y)].letter));
				Assert.Equal(PlayerPrefs.GetString("wozzWord" + (i + 1)), word);
				Assert.Contains(word, dictionary);
			}
			Play.NoErrors();
		}

		[Fact]
		public void DraggingALetterSidewaysSlidesItWithinItsFreeColumnsAndTheBlocksAboveFall()
		{
			GameHost host = Enter(58);
			host.Execute("wait 2");
			string word = PlayerPrefs.GetString("wozzWord1");
			Vector3 rest = Camera.main.transform.position;
			var c = Cells(host);
			host.Execute("drag " + c[(0, -2)].id + " " + c[(2, -3)].id);
			bool shaken = Play.Until(() => Camera.main.transform.position != rest, 1f);
			host.Execute("wait 1");
			Assert.True(shaken);
			Assert.Equal("(0, -2)" + word[3] + " (0, -1)" + word[2] + " (0, 0)" + word[1] + " (0, 1)" + word[0] + " (2, -2)" + word[4], Letters(host));

			// Two columns to the right, but the block beside stops it after one.
			Drag(host, 0, -2, 2, -3);
			Assert.Equal("(0, -2)" + word[2] + " (0, -1)" + word[1] + " (0, 0)" + word[0] + " (1, -2)" + word[3] + " (2, -2)" + word[4], Letters(host));
			Play.NoErrors();
		}

		[Fact]
		public void DraggingAcrossARowOrColumnClearsADictionaryWordAndAddsItsLetters()
		{
			GameHost host = Enter(28);
			host.Execute("wait 2");
			var c = Cells(host);
			host.Execute("drag " + c[(2, 1)].id + " " + c[(2, 0)].id);
			Renderer tile = GameHost.Find(int.Parse(c[(2, 1)].id)).GetComponent<Renderer>();
			Assert.Equal(TextureManager.Instance.wrongColor, tile.material.color);
			host.Execute("wait 1");
			Assert.Equal(Color.white, tile.material.color);
			Assert.Equal(6, Cells(host).Count(k => k.Value.letter != ""));

			host.Execute("drag " + c[(2, 1)].id + " " + c[(2, -1)].id);
			Assert.Equal(TextureManager.Instance.correctColor, GameHost.Find(int.Parse(c[(2, -1)].id)).GetComponent<Renderer>().material.color);
			host.Execute("wait 2");
			Assert.Equal(3, Cells(host).Count(k => k.Value.letter != ""));
			Assert.DoesNotContain((2, 0), Cells(host).Keys);
			Assert.Equal(3, Points);
			Play.NoErrors();
		}

		[Fact]
		public void AtrasRestoresTheBoardBeforeTheLastSlideOrWordWithItsPoints()
		{
			GameHost host = Enter(28);
			host.Execute("wait 2");
			string start = Letters(host);
			Drag(host, 2, 1, 2, -1);
			string cleared = Letters(host);
			Drag(host, 5, -2, 3, -2);
			Assert.NotEqual(cleared, Letters(host));
			Assert.Equal(3, Points);

			host.Execute("tap btn_undo.jpg");
			Assert.Equal(cleared, Letters(host));
			Assert.Equal(3, Points);
			host.Execute("tap btn_undo.jpg");
			host.Execute("wait 1");
			Assert.Equal(start, Letters(host));
			Assert.Equal(0, Points);
			Play.NoErrors();
		}

		[Fact]
		public void RoundEndsWithItsPointsWhenNoLettersAreLeftAndWithItsWordsWhenTimeRunsOut()
		{
			GameHost host = Enter(58);
			host.Execute("wait 2");
			Drag(host, 0, 2, 0, -2);
			string screen = host.Execute("screen");
			Assert.Contains("FELICIDADES", screen);
			Assert.Contains("RONDA SUPERADA", screen);
			Assert.Contains("PUNTOS: " + (PelvilinTablero.Instance.tablero.timer.seconds + 5), screen);

			host.Execute("tap btnPlay.png");
			Assert.Equal(8, GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto());
			host.Execute("wait 63");
			string board = Letters(host);
			screen = host.Execute("screen");
			Assert.Contains("LO SENTIMOS", screen);
			Assert.Contains("\"" + PelvilinTablero.Instance.tablero.solution.ToUpper() + "\"", screen);

			host.Execute("tap btnSmallVerde.png");
			host.Execute("wait 2");
			Assert.Contains("Label \"00:59\"", host.Execute("screen"));
			Assert.Equal(board, Letters(host));
			Play.NoErrors();
		}

		/// <summary>The clock stands while a cleared word's letters go (0.08 s each, then a second) and
		/// goes on from where it stood.</summary>
		[Fact]
		public void TheClockStandsWhileAClearedWordGoesAndGoesOnFromWhereItStood()
		{
			GameHost host = Enter(28);
			host.Execute("wait 2");
			CTimer timer = PelvilinTablero.Instance.tablero.timer;
			float left = timer.timeLeft, at = Time.time;
			Drag(host, 2, 1, 2, -1);
			host.Execute("wait 1");
			Assert.Equal(3, Points);
			Assert.InRange(Time.time - at - (left - timer.timeLeft), 1.24f, 1.5f);
			Play.NoErrors();
		}

		[Fact]
		public void TournamentRoundsScoreIntoTheLaberintoTotal()
		{
			GameHost host = Enter(58, true);
			host.Execute("wait 2");
			Drag(host, 0, 2, 0, -2);
			string id = DailyInfo.Instance.idTorneo;
			int points = PlayerPrefs.GetInt("1torneoLaberinto" + id);
			Assert.True(points > 5);
			string screen = host.Execute("screen");
			Assert.Contains("RONDA 2 de 2", screen);
			Assert.Contains("PUNTOS GANADOS: " + points, screen);
			Assert.Contains("TOTAL LABERINTO: " + points, screen);

			host.Execute("tap btnPlay.png");
			host.Execute("wait 63");
			Assert.Contains("LO SENTIMOS", host.Execute("screen"));
			Assert.DoesNotContain("btnPlay.png", host.Execute("screen"));
			Assert.Equal(0, PlayerPrefs.GetInt("2torneoLaberinto" + id, -1));
			Assert.Equal(points, DailyInfo.Instance.getPuntosLaberintoTorneoTotal());
			Assert.Equal(2, DailyInfo.Instance.infoTorneo.wordCubesRounds);
			Play.NoErrors();
		}

		[Fact]
		public void HelpOpensItsPageAndTheExitWindowLeavesForTheLauncher()
		{
			GameHost host = Enter(58);
			host.Execute("wait 2");
			Assert.Contains("opened URL: " + GlobalData.Instance.laberintoHelpURL, host.Execute("tap btnHelp.png"));
			host.Execute("tap boton_cerrar.png");
			Assert.Contains("¿SEGURO QUE QUIERES SALIR?", host.Execute("screen"));
			host.Execute("tap btnSmallRosa.png");
			Assert.DoesNotContain("SALIR", host.Execute("screen"));
			host.Execute("key Escape");
			host.Execute("tap btnSmallVerde.png");
			host.Execute("wait 2");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
		}

		/// <summary>A contest round of Laberinto on the server's board, lost when the contestant's second is up:
		/// its screen waits for the next round, and its close button leaves for the launcher.</summary>
		[Fact]
		public void ContestRoundsScreenLeavesForTheLauncher()
		{
			GameHost host = Play.Contest("Pelvilin_Game", "1|1|3|1|" + Concurso, "2|0|60|60|tosgaol#gato, sol");
			Play.Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA", 15f);
			Play.Until(host, "button boton_cerrar.png", 5f);
			host.Execute("tap boton_cerrar.png");
			host.Execute("wait 2");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			Play.NoErrors();
		}

		// ---- the rules ----

		/// <summary>A block pushed off its support (here slid left) falls row by row until something holds it.</summary>
		[Fact]
		public void ABlockLeftWithoutSupportFallsUntilItLands()
		{
			GameHost host = Enter(28);
			host.Execute("wait 2");
			string letter = Cells(host)[(5, 0)].letter;
			// The row a falling block holds is the one it is falling into, never one further.
			GameObject block = GameHost.Find(int.Parse(Cells(host)[(5, 0)].id));
			CLetter cell = block.GetComponent<CLetter>();
			float top = block.transform.position.y + cell.positionInMap.y, ahead = 0;
			new GameObject("watch").AddComponent<Watch>().each = () => ahead = Math.Max(ahead, block.transform.position.y - (top - cell.positionInMap.y));
			Drag(host, 5, 0, 2, 1);
			Assert.InRange(ahead, 0.99f, 1.01f);
			var cells = Cells(host);
			Assert.Equal(letter, cells[(4, -2)].letter);
			Assert.All(cells.Keys.Where(k => k.Item2 > -3), k => Assert.Contains((k.Item1, k.Item2 - 1), cells.Keys));
		}

		/// <summary>A word reads in board order whichever way it is dragged, needs 3 letters and
		/// loses the letters that the finger goes back over.</summary>
		[Theory]
		[InlineData(2, -2, -2, 5)]
		[InlineData(-2, 2, 2, 5)]
		[InlineData(2, 1, 1, 0)]
		[InlineData(2, -2, 1, 0)]
		[InlineData(2, 1, 2, 0)]
		public void AWordIsReadAlongItsLineAndClearedFromThreeLetters(int from, int to, int back, int cleared)
		{
			GameHost host = Enter(58);
			host.Execute("wait 2");
			Func<int, Vector3> at = y => Camera.main.WorldToScreenPoint(new Vector3(0, y, 0));
			Input.SetMouse(at(from));
			Input.SetMouseButton(true);
			Player.Step();
			foreach (int y in new[] { to, back })
				for (Vector3 q = at(y); Input.mousePosition != q; Player.Step())
					Input.SetMouse(Vector3.MoveTowards(Input.mousePosition, q, 8f));
			Input.SetMouseButton(false);
			host.Execute("wait 2");
			Assert.Equal(cleared, Points);
			Assert.Equal(5 - cleared, Cells(host).Count(c => c.Value.letter != ""));
			Play.NoErrors();
		}

		/// <summary>A finger that jumps over tiles (from y 2, or from the second tile at y 1) takes the tiles
		/// between, and going back to y 1 drops them again.</summary>
		[Theory]
		[InlineData(2, -2)]
		[InlineData(1, -2)]
		public void TilesJumpedOverAreTakenAndDroppedWhenTheFingerGoesBack(int walked, int jump)
		{
			GameHost host = Enter(58);
			host.Execute("wait 2");
			Func<int, Vector3> at = y => Camera.main.WorldToScreenPoint(new Vector3(0, y, 0));
			Input.SetMouse(at(2));
			Input.SetMouseButton(true);
			Player.Step();
			for (Vector3 q = at(walked); Input.mousePosition != q; Player.Step())
				Input.SetMouse(Vector3.MoveTowards(Input.mousePosition, q, 8f));
			Input.SetMouse(at(jump));
			Player.Step();
			Assert.Equal(3 - jump, PelvilinTablero.Instance.tablero.wordChecker.currentWord.letters.Count);
			for (Vector3 q = at(1); Input.mousePosition != q; Player.Step())
				Input.SetMouse(Vector3.MoveTowards(Input.mousePosition, q, 8f));
			Input.SetMouseButton(false);
			host.Execute("wait 2");
			Assert.Equal(0, Points);
			Assert.Equal(5, Cells(host).Count(c => c.Value.letter != ""));
			Play.NoErrors();
		}

		/// <summary>A wrong word or a plain tap leaves no undo step: ATRÁS still undoes the last cleared word.</summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void OnlyAClearedWordOrASlideIsUndone(bool wrongWord)
		{
			GameHost host = Enter(28);
			host.Execute("wait 2");
			string start = Letters(host);
			Drag(host, 2, 1, 2, -1);
			if (wrongWord) Drag(host, 5, 0, 5, -1);
			else host.Execute("click " + Cells(host)[(5, 0)].id);
			Assert.Equal(3, Points);
			host.Execute("tap btn_undo.jpg");
			host.Execute("wait 1");
			Assert.Equal(start, Letters(host));
			Assert.Equal(0, Points);
		}
	}
}

/*
 * Drives the demo build end to end through a GameHost: each test boots the demo launcher with a
 * fixed random seed, taps a game's button, then plays or waits out rounds with text commands. It
 * checks three things: the host's screen dump, the loaded scene and the live game singletons.
 * Launcher and Enter give every test the same start, and Solve, Lost and Horse read or act on
 * whichever round is current. Every test ends with Play.NoErrors.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The demo build (--demo): its launcher, each game's demo rounds and the language switch.</summary>
	public class DemoTests
	{
		/// <summary>
		/// Loads dictionary_&lt;lan&gt;.txt from streaming assets as one entry per '\n'-separated
		/// line; the language test compares these entries whole against GlobalData's AleatoryWords.
		/// </summary>
		static string[] Dictionary(string lan) { return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "dictionary_" + lan + ".txt")).Split('\n'); }

		/// <summary>
		/// Seeds UnityEngine.Random after the start call and before any game scene loads, so the
		/// boards drawn later come from a known seed. It then waits up to 10 seconds for
		/// BtnJuego5.png, the last game button, to appear in the dump.
		/// </summary>
		static GameHost Launcher()
		{
			GameHost host = Play.Start(new Options { Demo = true });
			UnityEngine.Random.seed = 11;
			Assert.True(Play.Until(() => host.Execute("screen").Contains("button BtnJuego5.png"), 10f));
			return host;
		}

		/// <summary>Taps the launcher's button and waits for the game's board.</summary>
		static void Enter(GameHost host, string button, string scene)
		{
			host.Execute("tap " + button);
			Assert.True(Play.Until(() => Application.loadedLevelName == scene, 3f));
			// The fixed two seconds come after the scene change the 3-second limit waits for, so
			// callers read the board only once the scene has run for a while.
			host.Execute("wait 2");
		}

		/// <summary>
		/// The click command takes the object's instance id, so any component on a tile or piece
		/// works.
		/// </summary>
		static void Click(GameHost host, Component c) { host.Execute("click " + c.gameObject.GetInstanceID()); }

		/// <summary>The active objects carrying T.</summary>
		static List<T> All<T>() where T : Component { return Player.Objects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList(); }

		/// <summary>
		/// Reads through the singleton on each use, so after a new round it returns that round's
		/// board rather than one captured earlier.
		/// </summary>
		static AcroTableManager WordWipe { get { return AcroTableSingleton.Instance.tablero; } }

		static void Solve(GameHost host)
		{
			// currentWords holds the round's words comma-separated: "sol, mar" spells "sol",
			// submits it, then spells "mar", with half a second between words.
			foreach (string w in WordWipe.currentWords.Split(','))
			{
				Assert.True(Play.Spell(host, w.Trim()));
				host.Execute("tap contenedor_palabras.jpg");
				host.Execute("wait 0.5");
			}
		}

		/// <summary>The clock of a round just begun.</summary>
		const string Fresh = "Label \"00:(30|29)\"";

		/// <summary>
		/// One word gives "\"La palabra era SOL\""; a comma switches to the plural, so "sol, mar"
		/// gives "\"La palabras eran SOL, MAR\"". The quotes make it match a whole label in the
		/// dump.
		/// </summary>
		static string Lost(string solution) { return "\"La palabra" + (solution.Contains(",") ? "s eran " : " era ") + solution.ToUpper() + "\""; }

		/// <summary>
		/// Each row pairs a launcher button with its scene and orientation. Landscape scenes must
		/// report 960x640 and the others 640x960; the launcher itself comes back at 640x960.
		/// </summary>
		[Theory]
		[InlineData("BtnJuego1.png", "WordWipe_Game", false)]
		[InlineData("BtnJuego4.png", "Pelvilin_Game", true)]
		[InlineData("BtnJuego3.png", "WM_Game", false)]
		[InlineData("BtnJuego2.png", "Trains_Game", true)]
		[InlineData("BtnJuego5.png", "Letris_Game", false)]
		public void LauncherStartsEachGameInItsOrientationAndItsExitWindowComesBack(string button, string scene, bool landscape)
		{
			GameHost host = Launcher();
			Play.Shows(host, "\"ENTRENO\"", "\"LABERINTO\"", "\"MOSAICO\"", "\"CARRERA\"", "\"LETRIS\"", "\"ES\"");
			Enter(host, button, scene);
			Assert.StartsWith("scene: " + scene + (landscape ? " (960x640)" : " (640x960)"), host.Execute("screen"));
			// Letris opens on a mission card, so the panel is tapped to dismiss it before Escape
			// is sent.
			if (scene == "Letris_Game") host.Execute("tap contenedor_palabras.jpg");

			host.Execute("key Escape");
			Play.Shows(host, "\"¿SEGURO QUE QUIERES SALIR?\"");
			// btnSmallVerde.png confirms the exit window; the 1.5-second wait lets the launcher
			// load.
			host.Execute("tap btnSmallVerde.png");
			host.Execute("wait 1.5");
			Play.Shows(host, "scene: Demo_Launcher (640x960)", "button BtnJuego1.png");
			Play.NoErrors();
		}

		/// <summary>
		/// Letter counts climb by round: 4–5 at first, 6–7 after the win and 8–9 after a loss and
		/// CONTINUAR. A later round is therefore longer whether the last one was won or lost.
		/// </summary>
		[Fact]
		public void WordWipeWinGoesStraightToALongerRoundALossShowsTheSolutionAndContinuePlaysOn()
		{
			GameHost host = Launcher();
			Enter(host, "BtnJuego1.png", "WordWipe_Game");
			Assert.InRange(All<Letra>().Count, 4, 5);
			Solve(host);
			host.Execute("wait 1");
			Assert.InRange(All<Letra>().Count, 6, 7);
			string screen = host.Execute("screen");
			Assert.Matches(Fresh, screen);
			// A single close button shows that the win went straight into the next round, with no
			// result window over it.
			Assert.Single(Regex.Matches(screen, "boton_cerrar"));

			// Waiting 31 seconds outlasts the clock that Fresh expects to start at 00:30 or 00:29.
			host.Execute("wait 31");
			Play.Shows(host, Lost(WordWipe.currentWords), "\"CONTINUAR\"", "\"SALIR\"");
			host.Execute("tap contenedor_palabras.jpg");
			host.Execute("wait 1");
			Assert.InRange(All<Letra>().Count, 8, 9);
			Assert.DoesNotContain("CONTINUAR", screen = host.Execute("screen"));
			Assert.Matches(Fresh, screen);

			host.Execute("wait 31");
			// "#2" picks the second contenedor_palabras.jpg match, the SALIR of the loss window;
			// the first match is CONTINUAR.
			host.Execute("tap contenedor_palabras.jpg#2");
			host.Execute("wait 1.5");
			Assert.Equal("Demo_Launcher", Application.loadedLevelName);
			Play.NoErrors();
		}

		/// <summary>
		/// Each wait is one second past the game's round, 60 seconds for Laberinto and 30 for
		/// Mosaico, so the loss window is up when the screen is read.
		/// </summary>
		[Theory]
		[InlineData("BtnJuego4.png", "Pelvilin_Game", 61)]
		[InlineData("BtnJuego3.png", "WM_Game", 31)]
		public void ALostRoundShowsTheSolutionContinueDrawsANewBoardAndExitLeaves(string button, string scene, int seconds)
		{
			GameHost host = Launcher();
			Enter(host, button, scene);
			bool laberinto = scene == "Pelvilin_Game";
			host.Execute("wait " + seconds);
			Play.Shows(host, Lost(laberinto ? PelvilinTablero.Instance.tablero.solution : WMTablero.Instance.Tablero.word.currentWord), "\"CONTINUAR\"", "\"SALIR\"");

			host.Execute("tap contenedor_palabras.jpg");
			host.Execute("wait 2");
			// After CONTINUAR, Laberinto shows "Nivel: 1" and Mosaico a clock reading 00:2x, which
			// is a new round already counting down.
			Assert.DoesNotContain("CONTINUAR", Play.Shows(host, laberinto ? "\"Nivel: 1\"" : "\"00:2"));
			// The cast to Component lets the conditional pick either board type.
			Assert.True((laberinto ? (Component)PelvilinTablero.Instance.tablero : WMTablero.Instance.Tablero).gameObject.activeSelf);

			host.Execute("wait " + seconds);
			host.Execute("tap contenedor_palabras.jpg#2");
			host.Execute("wait 1.5");
			Assert.Equal("Demo_Launcher", Application.loadedLevelName);
			Play.NoErrors();
		}

		[Fact]
		public void LaberintoPrevAndNextChooseTheLevelRoundTheHundredAndTenAndAClearedBoardDrawsTheNext()
		{
			GameHost host = Launcher();
			Enter(host, "BtnJuego4.png", "Pelvilin_Game");
			LevelsStructure.Level[] levels = GlobalData.Instance.AleatoryLevelInfo.levelSet.Levels;
			// Each step is a btn_undo.jpg match suffix and the expected level index. No tap shows
			// index 0, "#3" moves to 1, and "#2" moves back to 0. "#2" again wraps round to 109,
			// the last of the 110 levels. Each step compares the active Piedra(Clone) count with
			// that level's stones.
			foreach (var step in new[] { ("", 0), ("#3", 1), ("#2", 0), ("#2", 109) })
			{
				if (step.Item1 != "") host.Execute("tap btn_undo.jpg" + step.Item1);
				host.Execute("wait 2");
				Play.Shows(host, "\"Nivel: " + (step.Item2 + 1) + "\"", "\"PREV\"", "\"NEXT\"");
				Assert.Equal(levels[step.Item2].Stones.Length, Player.Objects().Count(g => g.activeInHierarchy && g.name == "Piedra(Clone)"));
			}
			// Clearing its words draws the next board.
			int words = levels[109].Words.Length;
			for (int i = 1; i <= words; i++)
			{
				// PlayerPrefs holds the board's words as wozzWord1, wozzWord2 and so on. Dragging
				// from a word's first tile id to its last clears it.
				List<string> ids = Play.Ids(host, PlayerPrefs.GetString("wozzWord" + i), "PelvilinLetter");
				host.Execute("drag " + ids[0] + " " + ids[ids.Count - 1]);
				host.Execute("wait 2");
			}
			// The keys are read again after the clearing, so they hold the next board's words; a
			// tile count equal to their total length proves that a new board was drawn.
			Assert.Equal(Enumerable.Range(1, words).Sum(i => PlayerPrefs.GetString("wozzWord" + i).Length), Play.Tiles(host, "PelvilinLetter").Count);
			Play.NoErrors();
		}

		[Fact]
		public void MosaicoWinBringsTheNextWordAtOnce()
		{
			GameHost host = Launcher();
			Enter(host, "BtnJuego3.png", "WM_Game");
			CWM_Word word = WMTablero.Instance.Tablero.word;
			// Clicking the pieces in ascending order builds the word. Afterwards a fresh clock, no
			// FELICIDADES or CONTINUAR and an empty currentWord show the win went straight to the
			// next word.
			foreach (CWM_WordPiece p in word.wordPieces.Cast<GameObject>().Select(g => g.GetComponent<CWM_WordPiece>()).OrderBy(p => p.order).ToList()) Click(host, p);
			host.Execute("wait 1");
			string screen = host.Execute("screen");
			Assert.Matches(Fresh, screen);
			Assert.DoesNotContain("FELICIDADES", screen);
			Assert.DoesNotContain("CONTINUAR", screen);
			Assert.Equal("", WMTablero.Instance.Tablero.currentWord);
			Assert.Contains(word.currentWord, GlobalData.Instance.WM_Words.Cast<string>());
			Play.NoErrors();
		}

		/// <summary>
		/// Takes the x of palo_caballo.png from the dump at its fixed y of -96. If no match is
		/// found, int.Parse fails on the empty group.
		/// </summary>
		static int Horse(GameHost host) { return int.Parse(Regex.Match(host.Execute("screen"), @"palo_caballo\.png at \((-?\d+), -96\)").Groups[1].Value); }

		[Fact]
		public void CarreraIsASixtySecondRaceAgainstTheGlidingHorseThenATapRacesAgain()
		{
			GameHost host = Launcher();
			Enter(host, "BtnJuego2.png", "Trains_Game");
			Assert.Matches("GUIText \"5[89]s\"", Play.Shows(host, "\"VALE\""));
			int start = Horse(host);
			host.Execute("wait 30");
			// The horse moves left: 960 * 0.772 * 30 / 61 ≈ 364.5 pixels in 30 seconds, so 349.5
			// to 379.5 passes.
			Assert.InRange(start - Horse(host), 960 * 0.772f * 30 / 61 - 15, 960 * 0.772f * 30 / 61 + 15);
			// The race must end by time: playing turns false within 35 more seconds, with 60 to 61
			// seconds since the scene loaded.
			Assert.True(Play.Until(() => !TrainsTablero.Instance.playing, 35f));
			Assert.InRange(Time.timeSinceLevelLoad, 60f, 61f);
			host.Execute("wait 2");
			Play.Shows(host, TrainsTablero.Instance.Tablero.info.possibleWords.Select(w => "Label \"" + w + "\"").Concat(new[] { "\"Toca aquí para continuar\"" }).ToArray());

			// Here btn_undo.jpg restarts the race; a horse more than start - 30 is back near where
			// it began.
			host.Execute("tap btn_undo.jpg");
			host.Execute("wait 1");
			Play.Shows(host, "\"VALE\"");
			Assert.True(TrainsTablero.Instance.playing);
			Assert.True(Horse(host) > start - 30);
			Play.NoErrors();
		}

		[Theory]
		[InlineData("tap contenedor_palabras.jpg")]
		[InlineData("key Escape")]
		public void LetrisMissionsRevealTheSecretWordsLettersAndTheSixthEndsInTheFinalWhichShowsTheWordOnAFail(string leave)
		{
			GameHost host = Launcher();
			Enter(host, "BtnJuego5.png", "Letris_Game");
			TableManager table = TableSingleton.Instance.tablero;
			string secret = table.secretWordDemo;
			Assert.Equal(6, secret.Length);
			Play.Shows(host, "\"Misión: 6 palabras de 3 letras\"", "\"CONTINUAR\"");
			Assert.Equal(6, All<CFinalSolutionLetter>().Count);

			host.Execute("tap contenedor_palabras.jpg");
			Play.Shows(host, "FORMA 6 PALABRAS DE 3 LETRAS");
			// Completing the first mission reveals secret[0] among the FinalLetter objects.
			Play.Mission(host, 6, 3);
			host.Execute("wait 1");
			Play.Shows(host, "\"Misión: 5 palabras de 4 letras\"");
			Assert.Contains("letter " + secret[0], host.Execute("objects FinalLetter"));

			// Missions 2 to 6 each dismiss the card, click one letter and move on without winning,
			// so only the first secret letter stays won.
			for (int mission = 2; mission <= 6; mission++)
			{
				host.Execute("tap contenedor_palabras.jpg");
				host.Execute("wait 1");
				Click(host, All<Letra>()[0]);
				host.Execute("tap contenedor_palabras.jpg");
				host.Execute("wait 2");
			}
			Assert.Equal("Final_Game", Application.loadedLevelName);
			Assert.Equal(secret, PlayerPrefs.GetString("secretDemoWord"));
			Assert.Equal(new[] { true, false, false, false, false, false }, table.secretLettersDemo);

			// The final shows the won letter, the word on a fail, and leaves for the launcher by its
			// exit button or the back key.
			Play.Until(host, "RESPONDER");
			Assert.Equal(new[] { secret.Substring(0, 1) }, Play.Tiles(host, "FinalLetter").Select(t => t[1]));
			// Six z's are a wrong guess, which brings up the loss window with the secret word.
			host.Execute("type zzzzzz");
			host.Execute("tap btnPlay.png");
			host.Execute("wait 0.5");
			Play.Shows(host, "\"¡HAS PERDIDO!\"", "\"La palabra era " + secret.ToUpper() + "\"");
			host.Execute(leave);
			Assert.True(Play.Until(() => Application.loadedLevelName == "Demo_Launcher", 3f), Application.loadedLevelName);
			Play.NoErrors();
		}

		[Fact]
		public void LanguageSwitchReloadsTheEnglishWordsTablesAndTextsAndTheGamesPlayInEnglish()
		{
			GameHost host = Launcher();
			TrainsTableEditor.TrainsTableroSet spanishTables = GlobalData.Instance.TrainsTableroSet;
			// On the launcher contenedor_palabras.jpg is the ES/EN switch, and LOADING shows while
			// the English data loads.
			host.Execute("tap contenedor_palabras.jpg");
			Play.Shows(host, "\"LOADING\"");
			host.Execute("wait 1");
			Play.Shows(host, "scene: Demo_Launcher", "Label \"EN\"", "button BtnJuego1.png");
			Assert.Equal(Language.en, GlobalData.Instance.language);
			Assert.Equal(Dictionary("en"), GlobalData.Instance.AleatoryWords.Cast<string>());
			// A new TrainsTableroSet object, plus "paloma" present in the Spanish tables and
			// absent from the English ones, proves the tables were reloaded rather than kept.
			Assert.NotSame(spanishTables, GlobalData.Instance.TrainsTableroSet);
			Assert.Contains("paloma", spanishTables.tableros.SelectMany(t => t.words));
			Assert.DoesNotContain("paloma", GlobalData.Instance.TrainsTableroSet.tableros.SelectMany(t => t.words));
			Assert.Equal("Exit", GlobalData.Instance.GetInterfaceValue("btn_exit"));

			Enter(host, "BtnJuego1.png", "WordWipe_Game");
			string[] english = Dictionary("en");
			Assert.All(WordWipe.currentWords.Split(',').Select(w => w.Trim()), w => Assert.Contains(w, english));
			Assert.All(english, w => Assert.True(WordWipe.dbManager.existsWord(w), w));
			host.Execute("wait 31");
			// Same plural rule as Lost, but in English: "The words were …" or "The word was …".
			Play.Shows(host, "\"The word" + (WordWipe.currentWords.Contains(",") ? "s were " : " was ") + WordWipe.currentWords.ToUpper() + "\"", "\"CONTINUE\"", "\"EXIT\"");

			host.Execute("tap contenedor_palabras.jpg#2");
			host.Execute("wait 1.5");
			// A second tap on the switch returns to Spanish, as the ES label and "Salir" show.
			host.Execute("tap contenedor_palabras.jpg");
			host.Execute("wait 1");
			Play.Shows(host, "Label \"ES\"");
			Assert.Equal("Salir", GlobalData.Instance.GetInterfaceValue("btn_exit"));
			Play.NoErrors();
		}
	}
}

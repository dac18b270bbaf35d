/*
 * Runs the single-player studio build against a local GameServer: the server queues operator
 * commands and records what the game sends back. Studio boots to the splash scene Single_Game; in
 * the public build it first passes the player-number screen with the disconnect button. Command
 * queues one command and advances game time so the game's polling picks it up. Game chains a
 * loadgame and a startgame to reach a running board. Letters and Word read tile ids and letters
 * from the object dump. PlayerPrefs keys pullingOrder, singleTablero and singleTime carry the last
 * accepted command id and its fields from the splash into the games.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The TV studio build (--single, --single --public): the splash and the games obey the
	/// commands queued on the server stand-in.</summary>
	public class StudioTests
	{
		/// <summary>
		/// Six board letters plus these 30 zeros make the 36-character Letris board that the splash
		/// accepts as whole.
		/// </summary>
		static readonly string Zeros = new string('0', 30);
		/// <summary>
		/// A one-level Laberinto: seven stones along row y=5 at x 0 to 6, and the letters of "sol"
		/// at x 2, 3 and 4 on row y=4. Each letter is written as its integer character code.
		/// </summary>
		static readonly string Laberinto = "<LevelSet><Levels><Level><Stones>" + string.Concat(Enumerable.Range(0, 7).Select(x => "<MyVector2><x>" + x + "</x><y>5</y></MyVector2>"))
			+ "</Stones><Letters>" + string.Concat("sol".Select((c, i) => "<Letter><CharLetter>" + (int)c + "</CharLetter><PositionInWord>" + i + "</PositionInWord><PositionInMap><x>" + (2 + i) + "</x><y>4</y></PositionInMap></Letter>"))
			+ "</Letters><Hints>sol</Hints></Level></Levels></LevelSet>";
		/// <summary>
		/// A Mosaico word "mariposa" cut into four pieces. Each entry is "letters x y", and x and y
		/// become the piece's pivot.
		/// </summary>
		static readonly string Mosaico = "<WM_FENLAVIA_Word><word>mariposa</word><pieces>" + string.Concat(new[] { "po 0 0", "mar 2 0", "i 5 0", "sa 0 3" }.Select(p => p.Split(' '))
			.Select(p => "<WM_FENLAVIA_Word_Piece><letters>" + p[0] + "</letters><index>0</index><pivot><x>" + p[1] + "</x><y>" + p[2] + "</y></pivot></WM_FENLAVIA_Word_Piece>")) + "</pieces></WM_FENLAVIA_Word>";

		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own server and its own
		/// command queue.
		/// </summary>
		readonly GameServer.Server server = Play.Server(s => s.NoContest = true);

		/// <summary>Boots the studio build to its splash (the public one past the player number).</summary>
		GameHost Studio(bool isPublic = false, bool touch = false)
		{
			GameHost host = Play.Start(new Options { Single = true, Public = isPublic, Touch = touch, Server = Play.Url(server) });
			// Boot is left first (up to 10 s); the splash must then follow within 2 s.
			Assert.True(Play.Until(() => Application.loadedLevelName != "Boot", 10f));
			if (isPublic) host.Execute("tap btn_desconectar.png");
			Assert.True(Play.Until(() => Application.loadedLevelName == "Single_Game", 2f));
			return host;
		}

		/// <summary>The operator queues a command; the game then runs that long.</summary>
		void Command(GameHost host, string name, string board, string param, float wait)
		{
			server.QueueCommand(name, board, param);
			// The invariant culture writes 1.5 as "1.5" even where the current culture uses a
			// decimal comma.
			host.Execute("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>The studio build in that game, loaded by the splash and started on the board.</summary>
		GameHost Game(string board, int id, string scene, string start, bool isPublic = false)
		{
			GameHost host = Studio(isPublic);
			Command(host, "loadgame", board, "id=" + id + " time=60", 0);
			Assert.True(Play.Until(() => Application.loadedLevelName == scene, 3f));
			Command(host, "startgame", "-", start, id == 3 ? 6 : 3);
			return host;
		}

		/// <summary>The shown objects of that name: id and letter, bottom row first.</summary>
		static (string id, string letter)[] Letters(GameHost host, string name = "Letra(Clone)")
		{
			// Each dump line is parsed as id, name, [tag], (x, y, z) and the letter. Rows are
			// sorted by y, and OrderBy keeps the dump order of tiles within a row. Only the id and
			// the letter are returned.
			return Regex.Matches(host.Execute("objects " + name), @"^(\d+) \S+ \[\w+\] \((\S+), (\S+), \S+\) letter (\S)", RegexOptions.Multiline)
				.OrderBy(m => float.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture)).Select(m => (m.Groups[1].Value, m.Groups[4].Value)).ToArray();
		}

		static string Word(GameHost host, string name = "Letra(Clone)") { return string.Concat(Letters(host, name).Select(l => l.letter)); }

		[Fact]
		public void SplashLoadsTheGameEachLoadgameNamesAndBlackscreenAndResetReturnToIt()
		{
			GameHost host = Studio();
			Assert.Contains("Texture [logo_studio]", host.Execute("screen"));
			// Each game's own pulling script loads the next one.
			string[] scenes = { "WordWipe_Game", "Pelvilin_Game", "WM_Game", "Trains_Game", "Letris_Game" };
			for (int i = 0; i < scenes.Length; i++)
			{
				// Game ids 1 to 5 map in order to the scenes above. Each game must accept the next
				// command itself, storing the command's id, its board and its time (30 + i).
				int id = server.QueueCommand("loadgame", "tablero" + i, "id=" + (i + 1) + " time=" + (30 + i));
				Assert.True(Play.Until(() => Application.loadedLevelName == scenes[i], 3f), scenes[i]);
				Assert.Equal(id, PlayerPrefs.GetInt("pullingOrder"));
				Assert.Equal("tablero" + i, PlayerPrefs.GetString("singleTablero"));
				Assert.Equal(30 + i, PlayerPrefs.GetInt("singleTime"));
			}
			// A blackscreen brings the studio back to the splash logo.
			Command(host, "blackscreen", "-", "-", 1.5f);
			Assert.Contains("Texture [logo_studio]", host.Execute("screen"));

			Command(host, "reset", "-", "-", 0.5f);
			// A reset clears the accepted command id.
			Assert.Equal(0, PlayerPrefs.GetInt("pullingOrder"));
			Command(host, "loadgame", "b", "id=1 time=60", 4);
			// After the reset, the next loadgame has still not loaded its game after four seconds
			// of game time, but it does within three more.
			Assert.Equal("Single_Game", Application.loadedLevelName);
			Assert.True(Play.Until(() => Application.loadedLevelName == "WordWipe_Game", 3f));
			Play.NoErrors();
		}

		[Fact]
		public void WordWipeContestantsWordClearsTheSentBoardAndEndsTheRound()
		{
			GameHost host = Game("camino#camino", 1, "WordWipe_Game", "unique=0");
			Assert.Equal("camino", Word(host));
			Command(host, "wordvalid", "-", "palabra=camino", 2);
			// After the contestant's word is valid, both the letters and the TableManager are
			// gone.
			Assert.Equal("", host.Execute("objects Letra"));
			Assert.Equal("", host.Execute("objects TableManager"));
			Play.NoErrors();
		}

		/// <summary>In the public build, where a lost round goes back to the server as ".".</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void LaberintoDrawsTheSentLevelAndHidesTheBoardWhenClearedOrTimeIsUp(bool cleared)
		{
			// In the public build the player number keeps its default of 5, which is the first
			// field of the reply checked below.
			GameHost host = Game(Laberinto, 2, "Pelvilin_Game", "-", true);
			Assert.Equal("sol", Word(host, "PelvilinLetter"));
			Assert.Contains("PelvilinTablero", host.Execute("objects PelvilinTablero"));
			if (cleared)
			{
				var tiles = Letters(host, "PelvilinLetter");
				// Dragging from the first tile to the third spans s-o-l, which clears the level.
				host.Execute("drag " + tiles[0].id + " " + tiles[2].id);
			}
			host.Execute("wait " + (cleared ? 3 : 60));
			Assert.Equal("", host.Execute("objects PelvilinTablero"));
			// A cleared board sends the word; running out the 60-second time sends ".".
			Assert.Equal(cleared ? "5\tsol\t" : "5\t.\t", server.Sent.Single());
			Play.NoErrors();
		}

		[Fact]
		public void MosaicoShowsTheContestantsWordFromThePiecesAndHidesTheBoard()
		{
			GameHost host = Game(Mosaico, 3, "WM_Game", "-");
			Assert.Equal(4, Letters(host, "Pieza").Length);
			Command(host, "wordvalid", "-", "palabra=mariposa", 5);
			Assert.Contains("Label \"MARIPOSA\"", host.Execute("screen"));
			Assert.Equal("", host.Execute("objects Tablero"));
			Play.NoErrors();
		}

		[Fact]
		public void CarreraContestantsWordMovesTheirHorseAndUndoMovesItBack()
		{
			GameHost host = Game("ramosa#ramos#amo#mar#osa#masa", 4, "Trains_Game", "-");
			Func<float> horse = () => float.Parse(Regex.Match(host.Execute("screen"), @"caballo_2\.png at \((\d+),").Groups[1].Value);
			float start = horse();
			Assert.Equal("ramosa", Word(host, "RackLetter"));
			Assert.Contains("Label \"*****\"", host.Execute("screen"));
			Command(host, "wordvalid", "-", "palabra=ramos jugador=0", 3);
			Assert.Contains("Label \"ramos\"", host.Execute("screen"));
			// A five-letter word moves the horse left by 5 * 960 * 0.74 / 30 = 118.4 screen units,
			// within 1.0.
			Assert.Equal(start - 5 * 960 * 0.74 / 30, horse(), 1.0);
			Command(host, "undo", "-", "palabra=ramos jugador=0", 1);
			// Undo puts the horse back at exactly its starting x.
			Assert.Equal(start, horse());
			Play.NoErrors();
		}

		[Fact]
		public void AFullLetrisBoardEndsTheRoundBackOnTheSplash()
		{
			GameHost host = Game("camino" + Zeros, 5, "Letris_Game", "letras=solmarluz velocidad=7 cantidad=2 longitud=3");
			// Waits up to 240 s for the unattended board to fill up and the game to return to the
			// splash.
			Play.Until(() => Application.loadedLevelName == "Single_Game", 240f);
			Play.NoErrors();
			Assert.Equal("Single_Game", Application.loadedLevelName);
		}

		[Fact]
		public void LetrisPlaysTheContestantsWordsPausesFiresAndReloadsBoards()
		{
			GameHost host = Game("camino" + Zeros, 5, "Letris_Game", "letras=solmarluz velocidad=7 cantidad=2 longitud=3");
			Assert.Contains("FORMA 2 PALABRAS DE 3 LETRAS", host.Execute("screen"));
			Command(host, "wordvalid", "-", "palabra=son", 4);
			// The word lowers the required count from 2 to 1 and removes its letters: the board,
			// read bottom row first, becomes camiol.
			Assert.Contains("FORMA 1 PALABRAS DE 3 LETRAS", host.Execute("screen"));
			Assert.Equal("camiol", Word(host));
			Command(host, "pause", "-", "-", 0.1f);
			string board = host.Execute("objects Letra(Clone)");
			host.Execute("wait 2");
			// While paused the object dump, positions included, stays the same over two seconds.
			Assert.Equal(board, host.Execute("objects Letra(Clone)"));
			Command(host, "executepw", "-", "id=2", 1);
			Assert.StartsWith("ol", Word(host));

			Command(host, "wordvalid", "-", "palabra=lo", 5);
			string before = PlayerPrefs.GetString("tEstadoTableroAntesDeWordValid");
			// The reply is the player number (1 outside the public build), the board as saved
			// before the word, and OK.
			Assert.Equal("1\t" + before + "\tOK", server.Sent.Single());
			Assert.Equal("", Word(host));
			Command(host, "loadlastword", "-", "-", 0.5f);
			// loadlastword puts back the saved letters without the zero cells, at the start of the
			// bottom-up reading; falling letters may follow them.
			Assert.Equal(before.Replace("0", ""), Word(host).Substring(0, before.Replace("0", "").Length));
			Command(host, "checkboard", "-", "-", 0.5f);
			// checkboard restores exactly the saved letters.
			Assert.Equal(before.Replace("0", ""), Word(host));
			Play.NoErrors();
		}

		[Fact]
		public void PublicBuildAsksThePlayerNumberAndSendsThePlayersWords()
		{
			GameHost host = Play.Start(new Options { Single = true, Public = true, Server = Play.Url(server) });
			// The public build stops on Select_NumUser, showing the default player number 5.
			Assert.True(Play.Until(() => host.Execute("screen").Contains("Label \"5\""), 10f));
			Assert.Equal("Select_NumUser", Application.loadedLevelName);
			// The number stops at 10 going up and at 1 going down. Adding one more gives 2, which
			// is stored as idPublicPlayer.
			for (int i = 0; i < 6; i++) host.Execute("tap btn_suma.png");
			Assert.Contains("Label \"10\"", host.Execute("screen"));
			for (int i = 0; i < 10; i++) host.Execute("tap btn_resta.png");
			Assert.Contains("Label \"1\"", host.Execute("screen"));
			host.Execute("tap btn_suma.png");
			host.Execute("tap btn_desconectar.png");
			Assert.True(Play.Until(() => Application.loadedLevelName == "Single_Game", 1f));
			Assert.Equal("idPublicPlayer = 2", host.Execute("prefs idPublicPlayer"));

			Command(host, "loadgame", "camino#camino", "id=1 time=60", 2);
			Command(host, "startgame", "-", "unique=0", 3);
			var tiles = Letters(host);
			// Clicks c, m and n, which is not a word, so the reply below ends in NO.
			foreach (char c in "cmn") host.Execute("click " + tiles.First(t => t.letter == c.ToString()).id);
			host.Execute("tap contenedor_palabras.jpg");
			Assert.True(Play.Until(() => server.Sent.Count > 0, 1f));
			Assert.Equal("2\tcmn\tNO", server.Sent.Single());
			Play.NoErrors();
		}

		/// <summary>The splash takes name, board and params from the command's fields; a touch screen only
		/// switches to Laberinto and the public build never to Letris, the board and time kept either way.</summary>
		[Theory]
		[InlineData(false, false, "LoadGame", "id=3 time=45", "WM_Game")]
		[InlineData(false, false, "startgame", "unique=0", "Single_Game")]
		[InlineData(false, true, "loadgame", "id=1 time=45", "Single_Game")]
		[InlineData(false, true, "loadgame", "id=2 time=45", "Pelvilin_Game")]
		[InlineData(true, false, "loadgame", "id=5 time=45", "Single_Game")]
		public void SplashActsOnACommandByItsFieldsAndTheBuild(bool isPublic, bool touch, string name, string param, string scene)
		{
			GameHost host = Studio(isPublic, touch);
			int id = server.QueueCommand(name, "tablero", param);
			host.Execute("wait 2");
			// loadgame is matched regardless of case. A startgame on the splash loads no game and
			// leaves singleTablero empty. A touch screen stays on the splash for WordWipe but
			// loads Laberinto, and the public build stays on the splash for Letris.
			Assert.Equal(scene, Application.loadedLevelName);
			// The command id is accepted even when no scene is loaded.
			Assert.Equal(id, PlayerPrefs.GetInt("pullingOrder"));
			Assert.Equal(name == "startgame" ? "" : "tablero", PlayerPrefs.GetString("singleTablero"));
		}

		/// <summary>A stored Letris board is used only when it has 36 characters, else an empty one.</summary>
		[Theory]
		[InlineData("loadlastword", "-", "tEstadoTableroAntesDeWordValid", "camino", true)]
		[InlineData("loadlastword", "-", "tEstadoTableroAntesDeWordValid", "camin", false)]
		[InlineData("checkboard", "-", "checkboard", "camino", true)]
		[InlineData("loadgame", "1", "tUltimasLetras", "camino", true)]
		public void SplashReloadsAStoredLetrisBoardOnlyWhenItIsWhole(string name, string board, string key, string letters, bool whole)
		{
			GameHost host = Studio();
			// "camino" plus the zeros makes 36 characters. "camin" alone has 5, so the splash
			// falls back to 36 zeros.
			string stored = letters + (whole ? Zeros : "");
			PlayerPrefs.SetString(key, stored);
			server.QueueCommand(name, board, "id=5 time=45");
			Assert.True(Play.Until(() => Application.loadedLevelName == "Letris_Game", 3f));
			Assert.Equal(whole ? stored : "000000" + Zeros, PlayerPrefs.GetString("singleTablero"));
		}

		[Fact]
		public void ReplyToAnOlderCommandIdIsDropped()
		{
			GameHost host = Studio();
			server.QueueCommand("loadgame", "b", "id=1 time=45");
			// The poll that will hand the command over has been answered; before its reply is read, the
			// acknowledged id moves on past it.
			Assert.True(Play.Until(() => host.Log.Any(l => l.Contains("<command id=\"1\"")), 1f));
			// pullingOrder is raised to 1 after the reply carrying id 1 was logged but before it
			// is acted on. The reply is then no newer than the accepted id, so the splash stays.
			Player.Post(() => PlayerPrefs.SetInt("pullingOrder", 1));
			host.Execute("wait 3");
			Assert.Equal("Single_Game", Application.loadedLevelName);
		}

		/// <summary>While the operator's word is selected its tiles show whether the whole word is on the board.</summary>
		[Theory]
		[InlineData("camino#camino", 1, "WordWipe_Game", "unique=0", "mano", true)]
		[InlineData("camino#camino", 1, "WordWipe_Game", "unique=0", "mago", false)]
		[InlineData("camino000000000000000000000000000000", 5, "Letris_Game", "letras=sss velocidad=1 cantidad=2 longitud=4", "mago", false)]
		public void SelectedTilesShowWhetherTheWholeWordIsOnTheBoard(string board, int id, string scene, string start, string word, bool whole)
		{
			GameHost host = Game(board, id, scene, start);
			// The renderer of the m tile is found by the instance id taken from the dump.
			Renderer tile = GameHost.Find(int.Parse(Letters(host).First(t => t.letter == "m").id)).GetComponent<Renderer>();
			Color unselected = tile.material.color;
			server.QueueCommand("wordvalid", "-", "palabra=" + word);
			// Waits until selecting the operator's word changes the tile's colour.
			Assert.True(Play.Until(() => tile.material.color != unselected, 1f));
			// "mano" is made entirely of letters of camino, so it gets the correct colour. "mago"
			// needs a g, so it gets the wrong colour on either board.
			Assert.Equal(whole ? TextureManager.Instance.correctColor : TextureManager.Instance.wrongColor, tile.material.color);
		}
	}
}

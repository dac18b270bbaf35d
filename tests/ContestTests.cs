using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The live contest (GameType.Concurso): the wait screen, a round of each game on the
	/// server's board, the next round and the final. The server stand-in's clock follows the game's.</summary>
	public class ContestTests
	{
		const string Laberinto = "<LevelSet><Levels><Level><Stones><MyVector2><x>2</x><y>5</y></MyVector2><MyVector2><x>3</x><y>5</y></MyVector2><MyVector2><x>4</x><y>5</y></MyVector2><MyVector2><x>5</x><y>5</y></MyVector2></Stones><Letters>"
			+ "<Letter><CharLetter>115</CharLetter><PositionInMap><x>2</x><y>4</y></PositionInMap></Letter><Letter><CharLetter>111</CharLetter><PositionInMap><x>3</x><y>4</y></PositionInMap></Letter><Letter><CharLetter>108</CharLetter><PositionInMap><x>4</x><y>4</y></PositionInMap></Letter>"
			+ "<Letter><CharLetter>109</CharLetter><PositionInMap><x>5</x><y>2</y></PositionInMap></Letter><Letter><CharLetter>97</CharLetter><PositionInMap><x>5</x><y>3</y></PositionInMap></Letter><Letter><CharLetter>114</CharLetter><PositionInMap><x>5</x><y>4</y></PositionInMap></Letter></Letters><Hints>sol, mar</Hints></Level></Levels></LevelSet>";
		const string Mosaico = "<WordMatrixWord word=\"mariposa\"><WordMatrixPiece letters=\"po\" index=\"0\" x=\"0\" y=\"0\"/><WordMatrixPiece letters=\"mar\" index=\"0\" x=\"2\" y=\"0\"/><WordMatrixPiece letters=\"i\" index=\"0\" x=\"5\" y=\"0\"/><WordMatrixPiece letters=\"sa\" index=\"0\" x=\"0\" y=\"3\"/></WordMatrixWord>";
		/// <summary>TV contestant 0 reaches the finish (31 letters) at 20 s.</summary>
		const string Movimientos = "<Movimientos><movimiento idJugador=\"1\" palabra=\"osa\" segundo=\"4\"/><movimiento idJugador=\"0\" palabra=\"aromas\" segundo=\"5\"/><movimiento idJugador=\"0\" palabra=\"ramas\" segundo=\"8\"/>"
			+ "<movimiento idJugador=\"0\" palabra=\"ramos\" segundo=\"11\"/><movimiento idJugador=\"0\" palabra=\"aroma\" segundo=\"14\"/><movimiento idJugador=\"0\" palabra=\"amar\" segundo=\"17\"/><movimiento idJugador=\"0\" palabra=\"mora\" segundo=\"20\"/><movimiento idJugador=\"0\" palabra=\"masa\" segundo=\"20\"/></Movimientos>";
		const string Carrera = "mrasoa#aromas#ramas#ramos#aroma#amar#mora#masa#rosa#ramo#osa#ora#asa#mar#ama#amo";

		const string Wipe = "tosgaol#gato, sol";

		static GameServer.Server server;
		static StringWriter log;

		/// <summary>Boots with the server serving these rounds ("idRonda|idJuego|segundos|concursante|tablero");
		/// its clock runs with the game's.</summary>
		static GameHost Start(params string[] rounds)
		{
			string file = Path.GetTempFileName();
			File.WriteAllLines(file, rounds);
			Player.Reset();
			DateTime t0 = new DateTime(2030, 5, 6, 20, 0, 0);
			server = Play.Server(s => { s.RoundsFile = file; s.Log = log = new StringWriter(); s.Now = () => t0.AddSeconds(Time.time); });
			GameHost host = Play.Start(server);
			Play.Until(host, "JUGAR EN DIRECTO");
			return host;
		}

		/// <summary>JUGAR EN DIRECTO, a new user's name, then the wait screen.</summary>
		static string Enter(GameHost host)
		{
			host.Execute("tap btn_concurso.png");
			Play.Until(host, "INTRODUCE TU NOMBRE");
			host.Execute("type ANA");
			host.Execute("tap btnSmallVerde.png");
			return Play.Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA");
		}

		static void Scene(string name, float seconds = 10f)
		{
			Assert.True(Play.Until(() => Application.loadedLevelName == name, seconds), Application.loadedLevelName);
			Player.Run(1.5f);
		}

		/// <summary>Plays the words of a round the way each game takes them.</summary>
		static void PlayRound(GameHost host, int game, string words)
		{
			foreach (string w in words.Split(' '))
			{
				switch (game)
				{
					case 0: Assert.True(Play.Spell(host, w)); host.Execute("tap contenedor_palabras.jpg"); break;
					case 1: host.Execute("drag " + string.Join(" ", Play.Ids(host, w, "PelvilinLetter(Clone)"))); break;
					case 2: Assert.True(Play.Spell(host, w, "(Clone)")); break;
					case 3: Assert.True(Play.Spell(host, w, "RackLetter(Clone)")); host.Execute("tap btn_undo.jpg"); break;
					case 4:
						for (int drops = 0; !Play.Spell(host, w); drops++)
						{
							Assert.True(drops < 20, "no " + w);
							host.Execute("tap down_arrow.png");
							host.Execute("wait 0.3");
						}
						break;
				}
				host.Execute("wait 0.5");
			}
		}

		[Fact]
		public void WaitScreenShowsTheRoundsGameAndPointsAndLoadsTheGameWhenItsCountdownEnds()
		{
			GameHost host = Start("1|0|20|60|" + Wipe);
			string wait = Enter(host);
			foreach (string s in new[] { "\"ENTRENO\"", "\"PUNTOS GANADOS\"", "\"00\"", "\"ABANDONAR\"", "progress_2.png" }) Assert.Contains(s, wait);
			Assert.Contains("opened URL: " + GlobalData.Instance.directoHelpURL, host.Execute("tap btnHelp.png"));
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "TORNEO DIARIO");
			Assert.Equal(GameType.Ninguno, GlobalData.Instance.gameType);

			host.Execute("tap btn_concurso.png");
			Play.Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA");
			host.Execute("wait 10");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			Scene("WordWipe_Game", 12f);
			Assert.Equal(GameType.Concurso, GlobalData.Instance.gameType);
			Assert.Equal("agloost", string.Concat(Play.Tiles(host).Select(t => t[1]).OrderBy(c => c)));
			Play.NoErrors();
		}

		/// <summary>Each game's round (idJuego in the line) on the server's board, won for the contestant's
		/// seconds left + letters, or lost to the TV contestants in Carrera (letters only); Letris comes first
		/// (powers dealt), scores 10 + letters + powers + perfects and wins its letter of the secret word.
		/// The round's screen then waits for the next round and loads its game.</summary>
		[Theory]
		[InlineData("2|0|3|60|" + Wipe, "gato sol", "WordWipe_Game", 62, 68)]
		[InlineData("3|1|3|60|" + Laberinto, "sl mr", "Pelvilin_Game", 61, 67)]
		[InlineData("4|2|3|60|" + Mosaico, "mips", "WM_Game", 63, 69)]
		[InlineData("5|3|3|" + Movimientos + "|" + Carrera, "amo", "Trains_Game", 3, 3)]
		[InlineData("1|4|3|10#60|2#3#solmarpan#camino", "sol mar", "Letris_Game", 29, 29)]
		public void RoundOnTheServersBoardAddsContestantTimePlusLettersToTheContestAndPostsThem(string line, string words, string scene, int min, int max)
		{
			int id = line[0] - '0';
			bool wipe = scene == "WordWipe_Game";
			GameHost host = Start(line, id + 1 + (wipe ? "|2|3|60|" + Mosaico : "|0|3|60|" + Wipe));
			Enter(host);
			Scene(scene, 15f);
			PlayRound(host, line[2] - '0', words);
			Play.Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA", 40f);
			int points = DailyInfo.Instance.getPuntosConcurso();
			Assert.InRange(points, min, max);
			Assert.Equal(points, DailyInfo.Instance.infoConcurso.getTotalPoints());
			Assert.Contains("puntos=" + points + " crc=", log.ToString());
			Assert.Equal(id + 1, server.CurrentRoundId);
			Assert.Equal(scene == "Letris_Game", (bool)DailyInfo.Instance.infoConcurso.discoveredLetters[id - 1]);
			Scene(wipe ? "WM_Game" : "WordWipe_Game", 10f);
			Play.NoErrors();
		}

		[Fact]
		public void NextRoundIsAskedForAgainAfterAnErrorAndLoadsLetrisThroughThePowersThenTheGameAfterIt()
		{
			GameHost host = Start("1|0|3|60|" + Wipe, "2|4|20|10#60|2#3#solmarpan#camino", "3|2|20|60|" + Mosaico);
			Enter(host);
			Scene("WordWipe_Game");
			server.NextGameErrors = 1;
			PlayRound(host, 0, "gato sol");
			Assert.Contains("alert: Lo sentimos: Ha ocurrido un error inesperado.", Play.Until(host, "\"REINTENTAR\""));
			host.Execute("alert OK");
			host.Execute("tap btn_desconectar.png");
			Scene("Power_Selector");
			Play.Until(host, "RONDA 2");
			Scene("Letris_Game", 25f);
			PlayRound(host, 4, "sol mar");
			Scene("Power_Selector");
			Play.Until(host, "RONDA 3");
			Assert.True((bool)DailyInfo.Instance.infoConcurso.discoveredLetters[1]);
			Scene("WM_Game", 25f);
			Assert.Equal("mariposa", WMTablero.Instance.Tablero.word.currentWord);
			Play.NoErrors();
		}

		/// <summary>infoConcurso kept from a programme: a new id starts it afresh; round 7 is the final.</summary>
		[Theory]
		[InlineData("20300505", false)]
		[InlineData("20300506", true)]
		public void ANewProgrammeStartsAFreshContestAndRoundSevenGoesToTheFinal(string programme, bool kept)
		{
			GameHost host = Start("7|4|3|0|camino");
			InfoJuego old = new InfoJuego(programme, 0) { puntuacionWordWipe = 40, secretWord = "camino" };
			PlayerPrefs.SetString("infoConcurso", old.GetStringInfo());
			Enter(host);
			Assert.Equal("20300506", DailyInfo.Instance.infoConcurso.idJuego);
			Assert.Equal(kept ? 40 : 0, DailyInfo.Instance.infoConcurso.getTotalPoints());
			Assert.Equal("camino", DailyInfo.Instance.infoConcurso.secretWord);
			Scene("Final_Game", 10f);
			Play.NoErrors();
		}

		// ---- the rules ----

		/// <summary>fenlavia_next_game.php as CNextLevelInfoRetriever reads it (Laberinto's round 4 known before):
		/// the round and its countdown only with "final", round 7 without idRonda; errors alert.</summary>
		[Theory]
		[InlineData("idRonda=\"3\" final=\"0\" idJuego=\"2\" segundosJuego=\"15\"", 3, 0, Games.WordMatrix, ConnectionError.None)]
		[InlineData("final=\"1\" idJuego=\"4\" segundosJuego=\"15\"", 7, 1, Games.Letris, ConnectionError.None)]
		[InlineData("", 4, -1, Games.WordCubes, ConnectionError.None)]
		[InlineData("NO", 4, 0, Games.WordCubes, ConnectionError.GeneralError)]
		[InlineData(null, 4, 0, Games.WordCubes, ConnectionError.NoConnection)]
		[InlineData("final=\"1\"", 7, 1, Games.WordCubes, ConnectionError.GeneralError)]
		public void NextGameAnswerSetsTheRoundAndRestartsItsCountdown(string round, int idRonda, float final, Games game, ConnectionError error)
		{
			GameHost host = Play.Start();
			Play.Until(host, "JUGAR SOLO");
			string dir = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(Path.Combine(dir, "fenlavia_next_game.php"), round == null ? "" : round == "NO" ? round
				: "<next segundosHasta12=\"9\" inicio=\"9\" idPrograma=\"20300506\" idTorneo=\"1\" version=\"5\" tablero=\"t\" concursante=\"c\" " + round + "/>");
			GlobalData.Instance.ServerURL = dir + "/";
			DailyInfo.Instance.idRonda = 4;
			DailyInfo.Instance.idJuego = Games.WordCubes;
			CNextLevelInfoRetriever retriever = new GameObject("retriever").AddComponent<CNextLevelInfoRetriever>();
			retriever.timer = retriever.gameObject.AddComponent<CTimer>();
			Player.Post(retriever.Initialize);
			Player.Run(0.5f);
			Assert.Equal(error, retriever.connectionError);
			Assert.Equal(idRonda, DailyInfo.Instance.idRonda);
			Assert.Equal(game, DailyInfo.Instance.idJuego);
			Assert.Equal(final, DailyInfo.Instance.final);
			Assert.Equal(final >= 0 && error == ConnectionError.None, retriever.timer.isTimerActive);
			if (retriever.timer.isTimerActive) Assert.Equal(15f, retriever.timer.startTime);
			Assert.Equal(error != ConnectionError.None, EtceteraAndroid.Pending != null);
		}

		/// <summary>A next-game reply to the launcher that lacks a number is an error as "NO" is: the alert and
		/// the retry button, which asks again.</summary>
		[Fact]
		public void ALauncherNextGameReplyLackingANumberShowsTheRetryButton()
		{
			GameHost host = Play.Start();
			string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "fenlavia_next_game.php");
			File.WriteAllText(file, "<next segundosHasta12=\"9\" idPrograma=\"20300506\" idTorneo=\"1\" versionSamsung=\"4\"/>");
			GlobalData.Instance.ServerURL = Path.GetDirectoryName(file) + "/";
			Assert.Contains("alert: Error: Ha ocurrido un error. Por favor, vuelva a intentarlo.", Play.Until(host, "\"REINTENTAR\""));
			host.Execute("alert OK");
			File.WriteAllText(file, "<next segundosHasta12=\"9\" inicio=\"9\" idPrograma=\"20300506\" idTorneo=\"1\" versionSamsung=\"4\" palabraTorneo=\"camino\"/>");
			host.Execute("tap btn_desconectar.png");
			Play.Until(host, "button btn_torneo.png");
			Play.NoErrors();
		}

		/// <summary>A build whose version differs from the server's is flagged incompatible: by the launcher's
		/// next game (versionSamsung) and by the retriever's (version).</summary>
		[Fact]
		public void ABuildOtherThanTheServersIsFlaggedIncompatible()
		{
			GameHost host = Play.Start(Play.Server(s => s.NoContest = true));
			GlobalData.Instance.versionSamsung = 3;
			Play.Until(host, "button btn_torneo.png");
			Assert.True(GlobalData.Instance.versionIncompatible);
			string dir = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(Path.Combine(dir, "fenlavia_next_game.php"), "<next segundosHasta12=\"9\" inicio=\"9\" idPrograma=\"20300506\" idTorneo=\"1\" version=\"5\"/>");
			GlobalData.Instance.ServerURL = dir + "/";
			GlobalData.Instance.version = 4;
			CNextLevelInfoRetriever retriever = new GameObject("retriever").AddComponent<CNextLevelInfoRetriever>();
			retriever.timer = retriever.gameObject.AddComponent<CTimer>();
			Player.Post(retriever.Initialize);
			Player.Run(0.5f);
			Assert.Equal(ConnectionError.None, retriever.connectionError);
			Assert.True(GlobalData.Instance.versionIncompatible);
			Play.NoErrors();
		}

		/// <summary>The back key while a Letris round loads (the wait screen goes straight to the powers) is
		/// ignored: the round opens.</summary>
		[Fact]
		public void BackWhileALetrisRoundLoadsLetsItOpen()
		{
			GameHost host = Start("1|4|3|10#60|2#3#solmarpan#camino");
			host.Execute("tap btn_concurso.png");
			Play.Until(host, "INTRODUCE TU NOMBRE");
			host.Execute("type ANA");
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "Cargando...");
			host.Execute("key Escape");
			Scene("Power_Selector");
			Play.NoErrors();
		}

		/// <summary>When the contestant's time (concursante) is up, three beeps, then the round is lost with
		/// the letters made so far (none; Letris adds the powers kept).</summary>
		[Theory]
		[InlineData("1|0|3|1|" + Wipe, "WordWipe_Game", 0)]
		[InlineData("1|1|3|1|" + Laberinto, "Pelvilin_Game", 0)]
		[InlineData("1|2|3|1|" + Mosaico, "WM_Game", 0)]
		[InlineData("1|4|3|10#1|2#3#solmarpan#camino", "Letris_Game", 3)]
		public void ContestantsTimeUpBeepsThreeTimesThenLosesTheRound(string line, string scene, int points)
		{
			GameHost host = Start(line, "2|0|60|60|" + Wipe);
			Enter(host);
			Scene(scene, 15f);
			int beeps = AudioSource.Played.Count(c => c == "beep");
			Play.Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA", 10f);
			Assert.Equal(3, AudioSource.Played.Count(c => c == "beep") - beeps);
			Assert.Equal(points, DailyInfo.Instance.getPuntosConcurso());
			Assert.Equal(2, server.CurrentRoundId);
			Play.NoErrors();
		}

		/// <summary>After an Entreno round (lost), the next round's game when its countdown ends (Mosaico and
		/// Letris next, and Entreno after each game, are the tests above).</summary>
		[Theory]
		[InlineData("2|1|3|60|" + Laberinto, "Pelvilin_Game")]
		[InlineData("2|3|3|" + Movimientos + "|" + Carrera, "Trains_Game")]
		[InlineData("7|4|3|0|camino", "Final_Game")]
		public void NextRoundLoadsItsGame(string next, string scene)
		{
			GameHost host = Start("1|0|3|1|" + Wipe, next);
			Enter(host);
			Scene("WordWipe_Game", 15f);
			Scene(scene, 20f);
			Assert.Equal(GameType.Concurso, GlobalData.Instance.gameType);
			Play.NoErrors();
		}
	}
}

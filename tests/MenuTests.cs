using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The main menu (Launcher_Main): CDailyInfo's fetch and routing, MainScreen, banners.</summary>
	public class MenuTests
	{
		[Fact]
		public void MenuShowsBothCountdownsAndEachButtonOpensItsScreenAndComesBack()
		{
			GameHost host = Play.Start(Play.Server());
			string menu = Play.Until(host, "TORNEO DIARIO");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			// Both countdowns show: the tournament's time left in hours, and the live contest
			// marked as on now.
			Assert.Matches("EL TORNEO TERMINA EN \\d+H", menu);
			Assert.Contains("EN DIRECTO AHORA", menu);
			Assert.Contains("button btn_concurso.png", menu);

			// No saved user: the tournament and the contest go through User_Gestor; its close
			// button comes back to the menu, a new user on to the mode picked.
			host.Execute("tap btn_torneo.png");
			Play.Until(host, "INTRODUCE TU NOMBRE");
			Assert.Equal("User_Gestor", Application.loadedLevelName);
			host.Execute("tap boton_cerrar.png");
			Play.Until(host, "TORNEO DIARIO");
			host.Execute("tap btn_concurso.png");
			Play.Until(host, "INTRODUCE TU NOMBRE");
			// Typing a name and confirming saves a new user and goes straight on to the contest's
			// waiting screen, which is still drawn in Launcher_Main.
			host.Execute("type ANA");
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "TORNEO DIARIO");

			// With the user now saved, the tournament opens its row of games with no name prompt.
			host.Execute("tap btn_torneo.png");
			Play.Until(host, "btn_torneo_juego1.png");
			host.Execute("tap boton_cerrar.png");
			Play.Until(host, "TORNEO DIARIO");

			// Each pair is a menu button and a text only its screen shows; the menu title must be
			// gone while that screen is open and back after its close button.
			foreach (string[] s in new[] { new[] { "btn_entrenamiento.png", "BtnJuego1.png" }, new[] { "btn_tienda.png", "btnComprar.png" }, new[] { "btn_ajustes.png", "GUARDAR" }, new[] { "btn_ranking.png", "\"CONCURSO\"" } })
			{
				host.Execute("tap " + s[0]);
				Assert.DoesNotContain("TORNEO DIARIO", Play.Until(host, s[1]));
				host.Execute("tap boton_cerrar.png");
				Play.Until(host, "TORNEO DIARIO");
			}
			Assert.Contains("opened URL: " + GlobalData.Instance.globalHelpURL, host.Execute("tap btnHelp.png"));
			Play.NoErrors();
		}

		[Fact]
		public void WithNoServerTheMenuOpensOfflineWithoutTheTournamentOrTheContest()
		{
			GameHost host = Play.Start();
			// Set right after boot, before the menu is drawn, so the menu finds a saved user.
			PlayerPrefs.SetString("idUser", "1");	// a saved user
			string menu = Play.Until(host, "JUGAR SOLO");
			Assert.False(GlobalData.Instance.hasConnection);
			Assert.DoesNotContain("btn_concurso.png", menu);
			Assert.DoesNotContain("btn_torneo.png", menu);
			Assert.DoesNotContain("TORNEO", menu);

			// Back on the menu with the tournament picked, the menu stays.
			GlobalData.Instance.gameType = GameType.Torneo;
			Play.Menu(host, "btn_ajustes.png", "boton_cerrar.png");
			Assert.Contains("button btn_entrenamiento.png", Play.Until(host, "JUGAR SOLO"));
			Play.NoErrors();
		}

		/// <summary>Back while the training menu loads the mode picked is not taken: the game opens.</summary>
		[Fact]
		public void BackWhileATrainingModeLoadsLeavesTheLoadingAlone()
		{
			GameHost host = Play.Start();
			Play.Menu(host, "btn_entrenamiento.png", "BtnJuego1.png");
			Assert.Contains("Cargando...", host.Execute("screen"));
			host.Execute("key Escape");
			// Escape while loading leaves the Cargando text up, and the game still loads within 2
			// s.
			Assert.Contains("Cargando...", host.Execute("screen"));
			Assert.True(Play.Until(() => Application.loadedLevelName == "WordWipe_Game", 2f));
			Play.NoErrors();
		}

		[Fact]
		public void NextGameErrorShowsAnAlertAndRetryOpensTheMenu()
		{
			// The server fails its first next-game request only, so the retry that follows gets
			// through.
			GameHost host = Play.Start(Play.Server(s => { s.NextGameErrors = 1; s.NoContest = true; }));
			string failed = Play.Until(host, "REINTENTAR");
			Assert.Contains("alert: Error: Ha ocurrido un error", failed);
			Assert.DoesNotContain("TORNEO DIARIO", failed);
			host.Execute("alert OK");
			// The retry button leads on to the full menu, and that button is no longer shown
			// there.
			host.Execute("tap btn_desconectar.png");
			string menu = Play.Until(host, "TORNEO DIARIO");
			Assert.DoesNotContain("btn_desconectar.png", menu);
			Assert.True(GlobalData.Instance.hasConnection);
		}

		[Fact]
		public void StartInShopOpensTheShopInsteadOfTheMenu()
		{
			GameHost host = Play.Start(Play.Server(s => s.NoContest = true));
			GlobalData.Instance.startInShop = true;
			Assert.DoesNotContain("TORNEO DIARIO", Play.Until(host, "btnComprar.png"));
			// The flag is reset once the shop opens, so it only takes effect on one start.
			Assert.False(GlobalData.Instance.startInShop);
		}

		[Fact]
		public void MarketingPromptShowsOnceAndItsButtonOpensTheUrl()
		{
			GameServer.Server server = Play.Server(s => { s.NoContest = true; s.Marketing = "7#http://ads.example/palabras#Prueba Palabras#Descargar#40#show"; });
			string prefs = Path.GetTempFileName();
			try
			{
				// GameHost.Start is called directly because Play.Start discards the prefs file;
				// keeping one file over both starts is what lets the second start remember that
				// the prompt was shown.
				Options o = new Options { Server = Play.Url(server), Prefs = prefs, Quiet = true };
				GameHost host = GameHost.Start(o);
				// The prompt is an alert with its text and two buttons; choosing Descargar opens
				// the prompt's URL.
				Assert.Contains("alert: Información: Prueba Palabras [Descargar] [No]", Play.Until(host, "TORNEO DIARIO"));
				Assert.Contains("opened URL: http://ads.example/palabras", host.Execute("alert Descargar"));
				host.Stop();

				host = GameHost.Start(o);
				// The second start reads the same prefs file and shows no alert at all.
				Assert.DoesNotContain("alert:", Play.Until(host, "TORNEO DIARIO"));
			}
			finally { File.Delete(prefs); }
		}

		[Theory]
		[InlineData(0, true)]
		[InlineData(1, false)]
		public void BannerShowsOnTheMenuUnlessAdsWereBoughtOff(int noads, bool shown)
		{
			GameHost host = Play.Start();
			// Set before the menu is drawn: 1 hides the banner and 0 shows it.
			PlayerPrefs.SetInt("noads", noads);
			Assert.Equal(shown, Play.Until(host, "JUGAR SOLO").Contains("ad banner"));
		}
	}
}

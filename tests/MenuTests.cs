using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The main menu (Launcher_Main): CDailyInfo's fetch and routing, MainScreen, banners.</summary>
	public class MenuTests
	{
		static GameServer.Server Server(int nextGameErrors = 0, bool noContest = false, string marketing = null)
		{
			GameServer.Server s = new GameServer.Server { NextGameErrors = nextGameErrors, NoContest = noContest, Marketing = marketing, Log = TextWriter.Null };
			s.Start(0);
			return s;
		}

		static string Url(GameServer.Server s) { return "http://127.0.0.1:" + s.Port + "/"; }

		/// <summary>Runs until the screen shows the text; returns the screen.</summary>
		static string Until(GameHost host, string text, float seconds = 10f)
		{
			Assert.True(Play.Until(() => host.Execute("screen").Contains(text), seconds), host.Execute("screen"));
			return host.Execute("screen");
		}

		[Fact]
		public void MenuShowsBothCountdownsAndEachButtonOpensItsScreenAndComesBack()
		{
			GameServer.Server server = Server();
			try
			{
				GameHost host = Play.Start(new Options { Server = Url(server) });
				string menu = Until(host, "TORNEO DIARIO");
				Assert.Equal("Launcher_Main", Application.loadedLevelName);
				Assert.Matches("EL TORNEO TERMINA EN \\d+H", menu);
				Assert.Contains("EN DIRECTO AHORA", menu);
				Assert.Contains("button btn_concurso.png", menu);

				// No saved user: the tournament and the contest go through User_Gestor; its close
				// button comes back to the menu, a new user on to the mode picked.
				host.Execute("tap btn_torneo.png");
				Until(host, "INTRODUCE TU NOMBRE");
				Assert.Equal("User_Gestor", Application.loadedLevelName);
				host.Execute("tap boton_cerrar.png");
				Until(host, "TORNEO DIARIO");
				host.Execute("tap btn_concurso.png");
				Until(host, "INTRODUCE TU NOMBRE");
				host.Execute("type ANA");
				host.Execute("tap btnSmallVerde.png");
				Until(host, "ESPERANDO INICIO DE LA SIGUIENTE RONDA");
				Assert.Equal("Launcher_Main", Application.loadedLevelName);
				host.Execute("tap btnSmallVerde.png");
				Until(host, "TORNEO DIARIO");

				host.Execute("tap btn_torneo.png");
				Until(host, "btn_torneo_juego1.png");
				host.Execute("tap boton_cerrar.png");
				Until(host, "TORNEO DIARIO");

				foreach (string[] s in new[] { new[] { "btn_entrenamiento.png", "BtnJuego1.png" }, new[] { "btn_tienda.png", "btnComprar.png" }, new[] { "btn_ajustes.png", "GUARDAR" }, new[] { "btn_ranking.png", "\"CONCURSO\"" } })
				{
					host.Execute("tap " + s[0]);
					Assert.DoesNotContain("TORNEO DIARIO", Until(host, s[1]));
					host.Execute("tap boton_cerrar.png");
					Until(host, "TORNEO DIARIO");
				}
				Assert.Contains("opened URL: " + GlobalData.Instance.globalHelpURL, host.Execute("tap btnHelp.png"));
				Play.NoErrors();
			}
			finally { server.Stop(); }
		}

		[Fact]
		public void WithNoServerTheMenuOpensOffline()
		{
			GameHost host = Play.Start();
			string menu = Until(host, "TORNEO DIARIO");
			Assert.False(GlobalData.Instance.hasConnection);
			Assert.DoesNotContain("btn_concurso.png", menu);
			Play.NoErrors();
		}

		[Fact]
		public void NextGameErrorShowsAnAlertAndRetryOpensTheMenu()
		{
			GameServer.Server server = Server(nextGameErrors: 1, noContest: true);
			try
			{
				GameHost host = Play.Start(new Options { Server = Url(server) });
				string failed = Until(host, "REINTENTAR");
				Assert.Contains("alert: Error: Ha ocurrido un error", failed);
				Assert.DoesNotContain("TORNEO DIARIO", failed);
				host.Execute("alert OK");
				host.Execute("tap btn_desconectar.png");
				string menu = Until(host, "TORNEO DIARIO");
				Assert.DoesNotContain("btn_desconectar.png", menu);
				Assert.True(GlobalData.Instance.hasConnection);
			}
			finally { server.Stop(); }
		}

		[Fact]
		public void StartInShopOpensTheShopInsteadOfTheMenu()
		{
			GameServer.Server server = Server(noContest: true);
			try
			{
				GameHost host = Play.Start(new Options { Server = Url(server) });
				GlobalData.Instance.startInShop = true;
				Assert.DoesNotContain("TORNEO DIARIO", Until(host, "btnComprar.png"));
				Assert.False(GlobalData.Instance.startInShop);
			}
			finally { server.Stop(); }
		}

		[Fact]
		public void MarketingPromptShowsOnceAndItsButtonOpensTheUrl()
		{
			GameServer.Server server = Server(noContest: true, marketing: "7#http://ads.example/palabras#Prueba Palabras#Descargar#40#show");
			string prefs = Path.GetTempFileName();
			try
			{
				Options o = new Options { Server = Url(server), Prefs = prefs, Quiet = true };
				GameHost host = GameHost.Start(o);
				Assert.Contains("alert: Información: Prueba Palabras [Descargar] [No]", Until(host, "TORNEO DIARIO"));
				Assert.Contains("opened URL: http://ads.example/palabras", host.Execute("alert Descargar"));
				host.Stop();

				host = GameHost.Start(o);
				Assert.DoesNotContain("alert:", Until(host, "TORNEO DIARIO"));
			}
			finally { server.Stop(); File.Delete(prefs); }
		}

		[Theory]
		[InlineData(0, true)]
		[InlineData(1, false)]
		public void BannerShowsOnTheMenuUnlessAdsWereBoughtOff(int noads, bool shown)
		{
			GameHost host = Play.Start();
			PlayerPrefs.SetInt("noads", noads);
			Assert.Equal(shown, Until(host, "TORNEO DIARIO").Contains("ad banner"));
			Assert.Equal(shown, AdBanner.shown);
		}
	}
}

/*
 * Drives the game's boot through the Play host: the Boot splash, the loaders that fill GlobalData
 * in turn, the interface texts, the ad chain fetched from a local HTTP server, font sizes chosen
 * from the screen and the scene the boot ends in. Each test starts the game with Play.Start,
 * optionally with Options. It then polls with Play.Until or advances time with "wait" before
 * reading the screen text, GlobalData, TextureManager or the AdsManager object.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		[Fact]
		public void StartLoadsTheDataBehindTheSplashAndEndsInTheLauncher()
		{
			GameHost host = Play.Start();
			Assert.StartsWith("scene: Boot", host.Execute("screen"));
			// Right after start the loading text is not yet shown; the next poll waits up to 3 s
			// for it while the scene is still Boot, so loading runs behind the splash.
			Assert.DoesNotContain("Cargando...", host.Execute("screen"));

			Assert.True(Play.Until(() => host.Execute("screen").Contains("Cargando..."), 3f));
			Assert.Equal("Boot", Application.loadedLevelName);

			host.Execute("wait 5");
			Assert.StartsWith("scene: Launcher_Main", host.Execute("screen"));
			GlobalData g = GlobalData.Instance;
			// The dictionary is split on '\n' alone, so AleatoryWords must hold exactly these
			// entries in file order, and WM_Words only those of 7 to 10 characters, counting any
			// '\r' the split leaves.
			string[] words = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "dictionary_es.txt")).Split('\n');
			Assert.Equal(words, g.AleatoryWords.Cast<string>());
			Assert.Equal(words.Where(w => w.Length >= 7 && w.Length <= 10), g.WM_Words.Cast<string>());
			Assert.NotEmpty(g.TrainsTableroSet.tableros);
			Assert.True(g.AleatoryLevelInfo.maxLevels >= 110);
			Assert.Equal("Conectar", g.GetInterfaceValue("connect"));
			Assert.Equal(27, TextureManager.Instance.letterMaterials.Length);
			Assert.True(g.AllLoaded);
			Play.NoErrors();
		}

		[Fact]
		public void LoadersRunInTheirOrderEachAfterThePreviousFinished()
		{
			Play.Start();
			CGlobalData data = GlobalData.Instance.Data;
			// The list starts with the state current when Start returns; the poll appends each
			// change, so the final sequence shows both the order and that no state is skipped or
			// repeated.
			List<SLoadingStates> seen = new List<SLoadingStates> { data.loadingState };
			Assert.Null(GlobalData.Instance.interfaceDictionary);
			Play.Until(() =>
			{
				// Unity's bool conversion is false for a null or destroyed object, so the poll
				// stops once Data is gone.
				if (!GlobalData.Instance.Data) return true;
				SLoadingStates s = GlobalData.Instance.Data.loadingState;
				if (s == seen.Last()) return false;
				seen.Add(s);
				// On entering a state, the previous loader's result must exist and the next one's
				// must not yet: LoadLevels has the interface dictionary but no board set,
				// LoadTextures has the level info but no race track texture.
				if (s == SLoadingStates.LoadLevels)
				{
					Assert.NotNull(GlobalData.Instance.interfaceDictionary);
					Assert.Null(GlobalData.Instance.TrainsTableroSet);
				}
				if (s == SLoadingStates.LoadTextures)
				{
					Assert.NotNull(GlobalData.Instance.AleatoryLevelInfo);
					Assert.Null(TextureManager.Instance.pista_carreras);
				}
				if (s == SLoadingStates.EndLoading) Assert.NotNull(TextureManager.Instance.pista_carreras);
				return false;
			}, 5f);
			Assert.Equal(new[] { SLoadingStates.LoadWords, SLoadingStates.LoadLevels, SLoadingStates.LoadTextures, SLoadingStates.EndLoading }, seen);
		}

		[Fact]
		public void InterfaceTextsTurnAmpersandIntoNewlineAndStarIntoColon()
		{
			Play.Start();
			Play.Until(() => GlobalData.Instance.AllLoaded, 5f);
			GlobalData g = GlobalData.Instance;
			Assert.Contains("servidor.\nComprueba", g.GetInterfaceValue("msg_no_connection"));
			Assert.StartsWith("Misión: ", g.GetInterfaceValue("msg_level_letris"));
			// An unknown key gives the text "null", not a null reference.
			Assert.Equal("null", g.GetInterfaceValue("no_such_key"));
		}

		/// <summary>A server on this machine for the ad chain alone: the percentage, the installed games
		/// ("5") and the ad file given; anything else is not found.</summary>
		static HttpListener AdServer(string ad)
		{
			// Port 0 lets the system pick a free port; the socket is stopped at once so
			// HttpListener can claim it.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext c;
					// GetContext throws once the listener is closed, which ends this background
					// task.
					try { c = listener.GetContext(); } catch (System.Exception) { return; }	// closed
					string path = c.Request.Url.AbsolutePath;
					string body = path.EndsWith("porcentaje_android.xml") ? "<porcentaje valor=\"40\"/>"
						: path.EndsWith("ws/startsession.php") ? "5" : path.EndsWith("marketing_android.xml") ? ad : null;
					c.Response.StatusCode = body == null ? 404 : 200;
					// The body, or "not found" for a 404, is sent as Latin-1 bytes; Close ends the
					// response.
					byte[] b = Encoding.Latin1.GetBytes(body ?? "not found");
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
			});
			return listener;
		}

		/// <summary>The big ad is offered only when its file was read: a malformed one offers none.</summary>
		[Theory]
		[InlineData("<anuncios><anuncio id_anuncio=\"7\" idJuego=\"7\" tipo=\"grande\" show=\"1\" english=\"Prueba\"/></anuncios>", true)]
		[InlineData("<anuncios><anuncio id_anuncio=\"7\" idJuego=", false)]
		public void TheBigAdIsOfferedOnlyFromAnAdFileThatWasRead(string ad, bool offered)
		{
			HttpListener server = AdServer(ad);
			try
			{
				// The listener's first prefix becomes the game's server address, so its requests
				// reach this server.
				Play.Start(new Options { Server = server.Prefixes.First() });
				Play.Until(() => GlobalData.Instance.AllLoaded, 5f);
				// The marketing file is requested in both cases, so the malformed case differs
				// only in what the file holds.
				Assert.Contains(WWW.Requests, r => r.EndsWith("marketing_android.xml"));
				// 40 is the value this server's percentage file carries.
				Assert.Equal(40, GameObject.Find("AdsManager").GetComponent<AdsManager>().adsPercentage);
				Assert.Equal(offered, GameObject.Find("AdsManager").GetComponent<AdsManager>().shouldIShowAd());
			}
			finally { server.Close(); }
		}

		/// <summary>
		/// 1536x2048 gives a timer size of 80 and 640x960 gives 40; the button size is three
		/// quarters of it in integer division, 80*3/4 = 60 and 40*3/4 = 30.
		/// </summary>
		[Theory]
		[InlineData(1536, 2048, 80)]
		[InlineData(640, 960, 40)]
		public void FontSizesFollowTheScreen(int width, int height, int timerSize)
		{
			Play.Start(new Options { Width = width, Height = height });
			Play.Until(() => GlobalData.Instance.AllLoaded, 5f);
			Assert.Equal(timerSize, GlobalData.Instance.timerFontSize);
			Assert.Equal(timerSize * 3 / 4, GlobalData.Instance.buttonFontSize);
		}

		[Theory]
		[InlineData(false, false, false, "Launcher_Main")]
		[InlineData(true, false, false, "Demo_Launcher")]
		[InlineData(false, true, false, "Single_Game")]
		[InlineData(false, true, true, "Select_NumUser")]
		public void BuildFlagsChooseWhereTheBootEnds(bool demo, bool single, bool isPublic, string scene)
		{
			Play.Start(new Options { Demo = demo, Single = single, Public = isPublic });
			// Waiting for any scene but Boot makes the first scene loaded the one compared.
			Assert.True(Play.Until(() => Application.loadedLevelName != "Boot", 5f));
			Assert.Equal(scene, Application.loadedLevelName);
		}
	}
}

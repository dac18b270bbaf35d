/*
 * Drives the training menu, the shop and purchases through GameHost commands. The tests check the
 * text dump of the screen, the host log and PlayerPrefs. Open boots offline to the main menu and
 * enters one sub-screen. Count counts exact labels in a screen dump. A purchase counts as paid
 * only when GoogleIAB.PayNextPurchase is called right before it, so a tap without that call takes
 * the unpaid path.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The training menu, the shop and purchases (StoreKitEventListener over the billing stand-in).</summary>
	public class ShopTests
	{
		/// <summary>Boots offline to the menu and opens the screen behind that menu button.</summary>
		static GameHost Open(string button, string shown)
		{
			GameHost host = Play.Start();
			Play.Until(host, "JUGAR SOLO");
			host.Execute("tap " + button);
			Play.Until(host, shown);
			return host;
		}

		/// <summary>
		/// The closing quote is part of the pattern, so only labels whose whole text equals label
		/// are counted: Count(screen, "7") does not count a label "70", and "10" does not count
		/// "100".
		/// </summary>
		static int Count(string screen, string label) { return Regex.Matches(screen, "Label \"" + label + "\"").Count; }

		static bool Logged(GameHost host, string line) { lock (host.Log) return host.Log.Contains(line); }

		[Theory]
		[InlineData("BtnJuego1.png", "WordWipe_Game", null)]
		[InlineData("BtnJuego4.png", "Pelvilin_Game", "laberintoEntrenamiento")]
		[InlineData("BtnJuego3.png", "WM_Game", "mosaicoEntrenamiento")]
		[InlineData("BtnJuego2.png", "Trains_Game", "caballosEntrenamiento")]
		[InlineData("BtnJuego5.png", "Letris_Game", "letrisEntrenamiento")]
		public void TrainingShowsRunsLeftAndAModeUsesOneAndLoadsItsScene(string button, string scene, string runs)
		{
			GameHost host = Open("btn_entrenamiento.png", "BtnJuego1.png");
			string menu = host.Execute("screen");
			// On a fresh boot WordWipe shows ∞, and each of the other four modes shows 10 runs.
			Assert.Equal(1, Count(menu, "∞"));
			Assert.Equal(4, Count(menu, "10"));
			Play.NoErrors();

			string[] keys = { "laberintoEntrenamiento", "mosaicoEntrenamiento", "caballosEntrenamiento", "letrisEntrenamiento" };
			// The mode under test gets 7 runs and the rest get 1000000, which the menu shows as ∞.
			// For WordWipe (runs is null) all four keys become 1000000, which gives five ∞ labels
			// and no 7.
			foreach (string k in keys) PlayerPrefs.SetInt(k, k == runs ? 7 : 1000000);
			// Game time is advanced so the menu redraws its counters from the prefs just written.
			host.Execute("wait 0.1");
			menu = host.Execute("screen");
			Assert.Equal(runs == null ? 5 : 4, Count(menu, "∞"));
			Assert.Equal(runs == null ? 0 : 1, Count(menu, "7"));

			host.Execute("tap " + button);
			Assert.True(Play.Until(() => Application.loadedLevelName == scene, 5f), Application.loadedLevelName);
			// Starting a mode spends one run (7 becomes 6), while the keys of the other modes keep
			// 1000000.
			foreach (string k in keys) Assert.Equal(k == runs ? 6 : 1000000, PlayerPrefs.GetInt(k));
		}

		[Fact]
		public void OutOfRunsOffersUnlimitedAndAnUnpaidPurchaseGrantsNothing()
		{
			GameHost host = Open("btn_entrenamiento.png", "BtnJuego1.png");
			PlayerPrefs.SetInt("caballosEntrenamiento", 0);
			// With caballosEntrenamiento at 0, tapping Carrera does not load the game; it offers
			// the unlimited purchase instead.
			Assert.Contains("alert: Información: No tienes más entrenamientos del modo Carrera. ¿Deseas tener entrenamientos ilimitados para este modo? [Si] [No]", host.Execute("tap BtnJuego2.png"));
			host.Execute("alert No");
			// Answering No must not start any billing call.
			Assert.False(Logged(host, "Billing: caballos not paid"));

			host.Execute("tap BtnJuego2.png");
			host.Execute("alert Si");
			// Answering Si starts the purchase, which is logged as unpaid because PayNextPurchase
			// was not called.
			Assert.True(Logged(host, "Billing: caballos not paid"));
			host.Execute("wait 1");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			// After the unpaid purchase the player stays on the launcher, the counter stays at 0,
			// and the menu shows the 0 next to the single WordWipe ∞.
			Assert.Equal(0, PlayerPrefs.GetInt("caballosEntrenamiento"));
			string menu = host.Execute("screen");
			Assert.Equal(1, Count(menu, "0"));
			Assert.Equal(1, Count(menu, "∞"));
			Assert.Null(EtceteraAndroid.Pending);
			Play.NoErrors();
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ShopListsItemsWithPricesAndUnpaidPurchasesGrantNothing(bool samsung)
		{
			// The samsung case runs with Options.Google off.
			GameHost host = Play.Start(new Options { Google = !samsung });
			Play.Until(host, "JUGAR SOLO");
			host.Execute("tap btn_tienda.png");
			string shop = Play.Until(host, "btnComprar.png");
			foreach (string item in new[] { "QUITAR PUBLICIDAD 0,89 €", "10 REINTENTOS 0,89 €", "125 REINTENTOS 1,79 €", "400 REINTENTOS 4,49 €", "2000 REINTENTOS 8,99 €" })
				Assert.Contains("Label \"" + item + "\"", shop);
			// The free-offer label and its buy button appear only with Options.Google on, which
			// makes six buttons instead of five.
			Assert.Equal(!samsung, shop.Contains("GRATIS CON TAPJOY"));
			Assert.Equal(samsung ? 5 : 6, Regex.Matches(shop, "button btnComprar.png").Count);
			Assert.DoesNotContain("ad banner", shop);

			// Taps the first five buy buttons by index without paying for any of them.
			for (int i = 1; i <= 5; i++) host.Execute("tap btnComprar.png#" + i);
			Assert.Equal(5, host.Log.Count(l => l.StartsWith("Billing:") && l.EndsWith(" not paid")));
			Assert.Equal(0, PlayerPrefs.GetInt("tokens"));
			Assert.Equal(0, PlayerPrefs.GetInt("noads"));
			// The purchase-finished entry reports False when no purchase was paid.
			Assert.Contains("COMPRA FINALIZADA False", host.Log);

			host.Execute("tap boton_cerrar.png");
			Play.Until(host, "JUGAR SOLO");
			Play.NoErrors();
		}

		[Fact]
		public void PaidPurchasesGrantRetriesNoAdsAndUnlimitedRuns()
		{
			GameHost host = Open("btn_tienda.png", "btnComprar.png");
			// The loop pays and taps from the last button to the first. Buttons 5, 4, 3 and 2 give
			// 2000, 400, 125 and 10 retries, and button 1 removes ads.
			for (int i = 5; i >= 1; i--)
			{
				GoogleIAB.PayNextPurchase();
				host.Execute("tap btnComprar.png#" + i);
			}
			// With the ad row gone, button 1 is now the 10-retry item, which adds another 10 to
			// the sum checked below.
			GoogleIAB.PayNextPurchase();
			host.Execute("tap btnComprar.png#1");
			Assert.Equal(2000 + 400 + 125 + 10 + 10, PlayerPrefs.GetInt("tokens"));
			Assert.Equal(1, PlayerPrefs.GetInt("noads"));
			Assert.Contains("COMPRA FINALIZADA True", host.Log);
			Assert.DoesNotContain("QUITAR PUBLICIDAD", host.Execute("screen"));

			host.Execute("tap boton_cerrar.png");
			Play.Until(host, "JUGAR SOLO");
			host.Execute("tap btn_entrenamiento.png");
			// The noads pref also removes the ad banner from the training menu.
			Assert.DoesNotContain("ad banner", Play.Until(host, "BtnJuego1.png"));
			string[][] modes = { new[] { "BtnJuego4.png", "laberintoEntrenamiento" }, new[] { "BtnJuego3.png", "mosaicoEntrenamiento" }, new[] { "BtnJuego2.png", "caballosEntrenamiento" }, new[] { "BtnJuego5.png", "letrisEntrenamiento" } };
			foreach (string[] m in modes)
			{
				PlayerPrefs.SetInt(m[1], 0);
				host.Execute("tap " + m[0]);
				GoogleIAB.PayNextPurchase();
				host.Execute("alert Si");
				// A paid unlimited purchase sets the mode's counter to 100000000.
				Assert.Equal(100000000, PlayerPrefs.GetInt(m[1]));
			}
			Assert.Equal(5, Count(host.Execute("screen"), "∞"));
			host.Execute("tap BtnJuego3.png");
			Assert.True(Play.Until(() => Application.loadedLevelName == "WM_Game", 5f));
			// Playing the unlimited mode still spends one run, so the counter drops to 99999999.
			Assert.Equal(99999999, PlayerPrefs.GetInt("mosaicoEntrenamiento"));
		}
	}
}

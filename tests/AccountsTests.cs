using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Accounts: registration and login (User_Gestor), the settings screen, sounds.</summary>
	public class AccountsTests
	{
		static string Msg(string key) { return GlobalData.Instance.GetInterfaceValue(key); }

		/// <summary>From the menu: the tournament asks for a user.</summary>
		static void ToNickname(GameHost host)
		{
			Play.Until(host, "btn_ajustes.png");
			host.Execute("tap btn_torneo.png");
			Play.Until(host, "INTRODUCE TU NOMBRE");
		}

		/// <summary>From the menu: the tournament asks for a user; registers nick, back to the menu.</summary>
		static void Register(GameHost host, string nick)
		{
			ToNickname(host);
			host.Execute("type " + nick);
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "VER CLASIFICACION");
			host.Execute("tap boton_cerrar.png");
			Play.Until(host, "btn_ajustes.png");
		}

		/// <summary>Opens the settings, types the fields given (null keeps one) and taps GUARDAR.</summary>
		static string Save(GameHost host, string nick, string password, string mail)
		{
			Play.Until(host, "btn_ajustes.png");
			host.Execute("tap btn_ajustes.png");
			Play.Until(host, "GUARDAR");
			string[] fields = { nick, password, mail };
			for (int i = 0; i < 3; i++)
				if (fields[i] != null) host.Execute("type " + (i + 1) + " " + fields[i]);
			host.Execute("tap btnSmallVerde.png");
			Play.Until(() => !host.Execute("screen").Contains("Conectando"), 5f);
			return host.Execute("screen");
		}

		/// <summary>On the nickname screen: a taken nick asks whether it is the player's; Si opens the password screen.</summary>
		static void ToPassword(GameHost host, string nick)
		{
			host.Execute("type " + nick);
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "El usuario " + nick.ToUpper() + " ya existe. ¿Es su usuario? [Si] [No]");
			host.Execute("alert Si");
			Play.Until(host, "INTRODUCE TU CONTRASEÑA");
		}

		[Fact]
		public void RegisterANickSavesTheUserAndGoesBackToTheMenu()
		{
			GameServer.Server server = Play.Server(s => s.NoContest = true);
			GameHost host = Play.Start(server);
			ToNickname(host);
			host.Execute("tap btnSmallVerde.png");
			Assert.Contains(Msg("msg_no_nickname"), host.Execute("screen"));
			host.Execute("alert OK");
			host.Execute("type ana maria lopez");
			Play.Until(host, "TextField \"ANAMARIALOPE\"");
			host.Execute("tap btnSmallVerde.png");
			// Back in Launcher_Main, which opens the tournament picked before.
			Play.Until(host, "VER CLASIFICACION");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			Assert.Equal("ANAMARIALOPE", PlayerPrefs.GetString("nickName"));
			Assert.Equal("1", PlayerPrefs.GetString("idUser"));
			Assert.Matches("^[a-z0-9]{6}$", PlayerPrefs.GetString("password"));
			Play.NoErrors();
		}

		[Fact]
		public void LoginOnANewDeviceSavesTheAccountAndBackReturnsToTheNickname()
		{
			GameServer.Server server = Play.Server(s => s.NoContest = true);
			GameHost first = Play.Start(server);
			Register(first, "ana");
			Save(first, null, "clave1", "ana@correo.es");
			string id = PlayerPrefs.GetString("idUser");

			GameHost host = Play.Start(server);
			ToNickname(host);
			ToPassword(host, "ana");
			host.Execute("tap boton_cerrar.png");
			Play.Until(host, "INTRODUCE TU NOMBRE");
			ToPassword(host, "ana");
			Assert.Contains("Label \"ANA\"", host.Execute("screen"));
			host.Execute("type clave1");
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "VER CLASIFICACION");
			Assert.Equal("Launcher_Main", Application.loadedLevelName);
			Assert.Equal(new[] { "ANA", id, "ana@correo.es", "clave1" }, new[] { "nickName", "idUser", "email", "password" }.Select(PlayerPrefs.GetString));
			Play.NoErrors();
		}

		[Fact]
		public void SettingsSaveTheAccountSwitchSoundsRefuseAPromocodeAndDisconnect()
		{
			StringWriter log = new StringWriter();
			GameServer.Server server = Play.Server(s => { s.NoContest = true; s.Log = log; });
			GameHost host = Play.Start(server);
			Register(host, "bea");
			string menu = Save(host, "beatriz", "clave1", "bea@correo.es");
			Assert.Contains("btn_ajustes.png", menu);
			Assert.Contains("ad banner", menu);
			Assert.Equal(new[] { "BEATRIZ", "clave1", "bea@correo.es" }, new[] { "nickName", "password", "email" }.Select(PlayerPrefs.GetString));

			host.Execute("tap btn_ajustes.png");
			Play.Until(host, "GUARDAR");
			host.Execute("tap soundOn.png");
			Assert.Equal(0, PlayerPrefs.GetInt("sounds", 1));
			int played = AudioSource.Played.Count;
			host.Execute("tap soundOff.png");
			Assert.Equal(played, AudioSource.Played.Count);
			Assert.Equal(1, PlayerPrefs.GetInt("sounds", 0));

			host.Execute("tap logo_letris.png");
			Assert.Equal(played + 1, AudioSource.Played.Count);
			Play.Until(host, "PROMOCODE");
			host.Execute("type PROMO1");
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "El promocode introducido es incorrecto");
			Assert.Contains("promocode.php promocode=PROMO1", log.ToString());
			host.Execute("alert OK");

			host.Execute("tap boton_cerrar.png");
			Play.Until(host, "DESCONECTAR");
			host.Execute("tap btnSmallRosa.png");
			Play.Until(host, "INTRODUCE TU NOMBRE");
			Assert.Equal("User_Gestor", Application.loadedLevelName);
			Assert.False(PlayerPrefs.HasKey("idUser"));
			Play.NoErrors();
		}

		/// <summary>Back held for a few frames in the promocode leaves the promocode only; a new press closes the settings.</summary>
		[Fact]
		public void BackHeldInThePromocodeLeavesThePromocodeOnly()
		{
			GameHost host = Play.Start();
			Play.Menu(host, "btn_ajustes.png", "logo_letris.png");
			Play.Until(host, "PROMOCODE");
			for (int i = 0; i < 3; i++) host.Execute("key Escape");
			Assert.DoesNotContain("PROMOCODE", Play.Shows(host, "GUARDAR", Msg("disconnect").ToUpper()));
			host.Execute("wait 0.1");
			host.Execute("key Escape");
			Assert.DoesNotContain("GUARDAR", Play.Until(host, "btn_ajustes.png"));
			Play.NoErrors();
		}

		/// <summary>Back while GUARDAR waits for the server is not taken: the reply is handled, and the
		/// settings open again as before.</summary>
		[Fact]
		public void BackWhileTheSettingsAreSavedWaitsForTheReply()
		{
			GameServer.Server server = Play.Server(s => s.NoContest = true);
			GameHost host = Play.Start(server);
			Register(host, "bea");
			Play.Menu(host, "btn_ajustes.png");
			Play.Until(host, "GUARDAR");
			host.Execute("type 1 beatriz");
			host.Execute("tap btnSmallVerde.png");
			Assert.Contains("Conectando...", host.Execute("screen"));
			host.Execute("key Escape");
			Play.Until(host, "btn_ajustes.png");
			Assert.Equal("BEATRIZ", PlayerPrefs.GetString("nickName"));
			host.Execute("tap btn_ajustes.png");
			Assert.DoesNotContain("Conectando", Play.Until(host, "GUARDAR"));
			Play.NoErrors();
		}

		/// <summary>A wrong password offers recovery: to the user's mail, or "no" mail when there is none.</summary>
		[Theory]
		[InlineData("ana@correo.es", "msg_password_sent", "INTRODUCE TU CONTRASEÑA")]
		[InlineData(null, "msg_no_email", "INTRODUCE TU NOMBRE")]
		public void AWrongPasswordOffersToMailThePassword(string mail, string key, string after)
		{
			GameServer.Server server = Play.Server(s => s.NoContest = true);
			GameHost first = Play.Start(server);
			Register(first, "ana");
			if (mail != null) Save(first, null, null, mail);

			GameHost host = Play.Start(server);
			ToNickname(host);
			ToPassword(host, "ana");
			host.Execute("type mala");
			host.Execute("tap btnSmallVerde.png");
			Play.Until(host, "Contraseña incorrecta");
			host.Execute("alert Recuperar");
			Play.Until(host, Msg(key));
			host.Execute("alert OK");
			Play.Until(host, after);
			Assert.False(PlayerPrefs.HasKey("idUser"));
			Play.NoErrors();
		}

		/// <summary>GUARDAR with a nick another user has, or with a saved id the server does not know.</summary>
		[Theory]
		[InlineData(true, "msg_user_used")]
		[InlineData(false, "msg_error_save_info")]
		public void SavingSettingsReportsATakenNickOrAnUnknownUser(bool takenNick, string key)
		{
			GameServer.Server server = Play.Server(s => s.NoContest = true);
			GameHost host = Play.Start(server);
			if (takenNick)
			{
				Register(host, "ana");
				host = Play.Start(server);
				Register(host, "bea");
			}
			else
			{
				PlayerPrefs.SetString("nickName", "BEA");
				PlayerPrefs.SetString("idUser", "99");
			}
			string shown = Save(host, takenNick ? "ana" : null, "clave1", null);
			Assert.Contains(Msg(key), shown);
			host.Execute("alert OK");
			// A taken nick stays on the settings; an unknown user goes back to the menu.
			Play.Until(host, takenNick ? "GUARDAR" : "btn_ajustes.png");
			Assert.Equal("BEA", PlayerPrefs.GetString("nickName"));
			Assert.NotEqual("clave1", PlayerPrefs.GetString("password"));
			Play.NoErrors();
		}
	}
}

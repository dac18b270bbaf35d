/*
 * Shows the screen that comes before a daily-tournament game. `Initialize` reads the chosen game's
 * stored round count and point total from `DailyInfo`, decides whether another round is allowed,
 * and builds the sprites and buttons. `OnGUI` then draws the background, renders the UI camera and
 * lays text labels over positions taken from those sprites; once `loading` is set it draws a
 * loading overlay instead. All buttons and Escape go through `btn_pressed`. Play either loads the
 * game scene or, when the rounds are used up, offers through an Android alert to spend a retry
 * token kept in `PlayerPrefs`, or to open the shop if none are left. Each alert handler subscribes
 * to a static event and unsubscribes itself whichever button is clicked.
 */
using UnityEngine;

public class CWaitToPlayTorneo : MonoBehaviour {
	public GameObject dailyInfoRetriever;

    public PubliManager publiManager;
    public UITorneo torneo;

    public UIToolkit atlas_1;

    private UIButton btnJugar;
    private UIButton btnBack;
    private UIButton btnTwitter;

	private GameObject UICamera;

    public UITienda tienda;

    public GUIStyle ttf;

    public Games gameName;
    /// <summary>
    /// Stays true until `Initialize` compares `currentRound` with the game's round limit; when
    /// false, the play button offers to spend a retry instead of starting the game.
    /// </summary>
    private bool canPlay = true;

    /// <summary>
    /// One more than the rounds already stored for the game, so it is the round about to be played;
    /// Letris always uses 1.
    /// </summary>
    public int currentRound;
    public int powersGained;
    private string nombreJuego;

    /// <summary>
    /// Set by `GoToCurrentGame` after the scene change is requested; it switches `OnGUI` to the
    /// loading overlay.
    /// </summary>
    private bool loading = false;

    private UIStateSprite contenedor;
    private UIStateSprite barraSuperior;
    private UIStateSprite barraInferior;
    private UIStateSprite logoLetris;

    private void Start() {
        
    }

    /// <summary>
    /// Must run before `OnGUI` can draw labels, since it creates every sprite they are positioned
    /// from. Example: for WordMatrix with 2 stored rounds, `currentRound` is 3 and `canPlay` is
    /// true (3 &lt;= 3); with 3 stored rounds it is 4 and `canPlay` is false.
    /// </summary>
    public void Initialize(Games currentGame) {
        publiManager.showBanner();
        gameName = currentGame;
        if(gameName == Games.WordCubes) {
            currentRound = DailyInfo.Instance.infoTorneo.wordCubesRounds + 1;
			powersGained = DailyInfo.Instance.getPuntosLaberintoTorneoTotal();
        } else if(gameName == Games.WordMatrix) {
            currentRound = DailyInfo.Instance.infoTorneo.wordMatrixRounds + 1;
			powersGained = DailyInfo.Instance.getPuntosMosaicoTorneoTotal();
        } else if(gameName == Games.WordTrains) {
            currentRound = DailyInfo.Instance.infoTorneo.wordTrainsRounds + 1;
			powersGained = DailyInfo.Instance.getPuntosCarreraTorneoTotal();
        } else if(gameName == Games.WordWipe) {
            currentRound = DailyInfo.Instance.infoTorneo.wordWipeRounds + 1;
			powersGained = DailyInfo.Instance.getPuntosEntrenoTorneoTotal();
        } else if(gameName == Games.Letris) {
            currentRound = 1;
			powersGained = DailyInfo.Instance.getPuntosLetrisTorneoTotal();
        }

        // Sets `nombreJuego`, which is used by the header label, the Twitter caption and the tweet
        // text.
        SetGameName();

        // WordMatrix and WordWipe allow three rounds and the rest allow two, matching the "de 3"
        // and "de 2" texts drawn in `OnGUI`.
        if(gameName == Games.WordMatrix || gameName == Games.WordWipe) {
            canPlay = currentRound <= 3;
        } else {
            canPlay = currentRound <= 2;
        }

        barraSuperior = UIStateSprite.create(atlas_1, "barraVSuperior.png");
        barraSuperior.positionFromTop(0);

        logoLetris = UIStateSprite.create(atlas_1, "logo_letris.png");
        logoLetris.parentUIObject = barraSuperior;
        logoLetris.positionFromTop(0.1f);

        barraInferior = UIStateSprite.create(atlas_1, "barraVSuperior.png");
        // The lower bar reuses the top bar image, flipped 180 degrees about the X axis.
        barraInferior.eulerAngles = new Vector3(180.0f, 0, 0);

        // Position helpers take fractions of the screen, so pixel sizes are divided by
        // `Screen.height` first.
        barraInferior.positionFromBottom(-barraInferior.height / Screen.height);
        GlobalData.fitScreenWidth(barraInferior);
        GlobalData.fitScreenWidth(barraSuperior);

        contenedor = UIStateSprite.create(atlas_1, "recuadro_central.png");
        contenedor.positionFromTop(0.24f);

		btnJugar = UIButton.create(atlas_1, "btnPlay.png", "btnPlayS.png");
		btnJugar.parentUIObject = contenedor;
	    btnJugar.positionFromTop(1.02f);
	    btnJugar.onTouchUpInside += btn_pressed;

        btnBack = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png");
        btnBack.parentUIObject = barraSuperior;
        btnBack.positionFromTopLeft(0.1f, 0.1f);
        btnBack.onTouchUpInside += btn_pressed;

        btnTwitter = UIButton.create(atlas_1, "btn_twitter.png", "btn_twitterS.png");
        // The offset is 68% of the lower bar's height minus the button's own height, both as
        // screen fractions. For example, with a 200 px bar, an 80 px button and a 1000 px screen:
        // 0.136 - 0.08 = 0.056.
        btnTwitter.positionFromBottom(barraInferior.height / Screen.height * 0.68f - btnTwitter.height / Screen.height);
        // Shifts the button 1.5 units along z, which changes its depth against the lower bar it
        // overlaps.
        btnTwitter.position = new Vector3(btnTwitter.position.x, btnTwitter.position.y, btnTwitter.position.z - 1.5f);
        btnTwitter.onTouchUpInside += btn_pressed;
		// The button is hidden rather than left uncreated, so `Destroy` and `OnGUI` can still
		// refer to it.
		if(!GlobalData.Instance.isTwitterEnabled()) {
            btnTwitter.hidden = true;
        }
		
		// `OnGUI` renders this camera by hand after drawing the full-screen background, so the
		// sprites appear on top of it.
		UICamera = GameObject.Find("UICamera");

       
    }

    /// <summary>
    /// Hides the banner, destroys every sprite and clears the fields. The null `btnBack` is what
    /// makes `Update` and `OnGUI` stop handling input and drawing labels.
    /// </summary>
    public void Destroy() {
        publiManager.hideBanner();
        btnTwitter.destroy();
        btnTwitter = null;

        logoLetris.destroy();
        logoLetris = null;

        barraInferior.destroy();
        barraInferior = null;
        barraSuperior.destroy();
        barraSuperior = null;

        contenedor.destroy();
        contenedor = null;

		btnJugar.destroy();
        btnJugar = null;

        btnBack.destroy();
        btnBack = null;
    }

    /// <summary>
    /// Shared handler for all three buttons and for Escape; the pressed button is identified by
    /// comparing references.
    /// </summary>
    private void btn_pressed(UIButton btn) {
        SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
		if(btn == btnJugar) {
            publiManager.hideBanner();
            if(canPlay)
                GoToCurrentGame();
            else
                CheckIfSpendReintento();
        } else if(btn == btnTwitter) {
			// The tweet embeds the point total and the game's display name in upper case.
			GlobalData.Instance.sendByTwitter("He conseguido " + powersGained + " puntos en la prueba de " + nombreJuego.ToUpper() + "  del torneo diario de #Letris Canalia http://letris.example/torneo");
        } else if(btn == btnBack) {
            // The tournament screen is activated and initialized before this screen tears down its
            // own sprites.
            torneo.gameObject.SetActive(true);
            torneo.Initialize();
            Destroy();
            gameObject.SetActive(false);
		}
	}

    private void Update() {
        // Escape acts as the back button, but only while the UI exists. The first call clears
        // `btnBack` and deactivates the object, so holding the key does not repeat it.
        if(btnBack != null && Input.GetKey(KeyCode.Escape)) {
            btn_pressed(btnBack);
        }
    }

    private void OnGUI() {
        if(loading) {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
            GUI.DrawTexture(new Rect(Screen.width / 2f - TextureManager.Instance.logo.width / 2, Screen.height / 2f - TextureManager.Instance.logo.height / 2, TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
            ttf.fontSize = (int) (GlobalData.Instance.timerFontSize * 0.7f);
            ttf.alignment = TextAnchor.MiddleCenter;
            ttf.normal.textColor = Color.white;
            GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.6f, Screen.width * 0.6f, Screen.height * 0.1f), "Cargando...", ttf);
        } else {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);

            // Labels are skipped after `Destroy` has run (`btnBack` is null) or when the UI camera
            // was not found.
            if(UICamera != null && btnBack != null) {
                UICamera.camera.Render();

                ttf.fontSize = (int) (GlobalData.Instance.timerFontSize * 0.7f);
                ttf.alignment = TextAnchor.MiddleLeft;
                ttf.normal.textColor = Color.white;
				// GUI coordinates grow downward while the sprite's y is negated here. The name
				// label sits one tenth of the container's height above its top edge, in the same
				// rectangle the round text uses, one aligned left and the other right.
				GUI.Label(new Rect(((UISprite) contenedor).position.x, -((UISprite) contenedor).position.y - ((UISprite) contenedor).height * 0.10f, ((UISprite) contenedor).width, ((UISprite) contenedor).height * 0.1f), nombreJuego.ToUpper(), ttf);

                ttf.alignment = TextAnchor.MiddleRight;
                ttf.fontSize = GlobalData.Instance.buttonFontSize;
                string roundText = string.Empty;
                if(gameName == Games.WordMatrix || gameName == Games.WordWipe) {
                    roundText = "RONDA " + currentRound.ToString() + " de 3";
                } else {
                    roundText = "RONDA " + currentRound.ToString() + " de 2";
                }
                if(!canPlay) {
                    roundText = "MAX. RONDAS ALCANZADO";
                }
				GUI.Label(new Rect(((UISprite) contenedor).position.x, -((UISprite) contenedor).position.y - ((UISprite) contenedor).height * 0.10f, ((UISprite) contenedor).width, ((UISprite) contenedor).height * 0.1f), roundText, ttf);

                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
                string jugarText = "JUGAR AHORA";
                if(!canPlay) {
                    jugarText = "MEJORAR";
                }
                ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
                ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
                GUI.Label(new Rect(((UISprite) btnJugar).position.x, -((UISprite) btnJugar).position.y, ((UISprite) btnJugar).width, ((UISprite) btnJugar).height * 1), jugarText, ttf);

                if(!((UITouchableSprite) btnTwitter).hidden) {
                    ttf.fontSize = (int) (GlobalData.Instance.menuButtonFontSize * 0.55f);
                    GUI.Label(new Rect(0, -((UISprite) btnTwitter).position.y + ((UISprite) btnTwitter).height, Screen.width, ((UISprite) btnTwitter).height * 0.36f), "Twitea tu puntuación del " + nombreJuego.ToUpper(), ttf);
                }

                if(powersGained < 10)
                    jugarText = string.Empty + powersGained.ToString();
                else
                    jugarText = powersGained.ToString();

                ttf.fontSize = (int) (GlobalData.Instance.buttonFontSize * 1.2f);
                ttf.normal.textColor = Color.white;
                // With a prize image, the points label sits at 3% of the container's height, above
                // the image drawn from 17%; without one, it moves to 48%.
                if(TextureManager.Instance.premioTorneo != null) {
                    GUI.Label(new Rect(((UISprite) contenedor).position.x, -((UISprite) contenedor).position.y + ((UISprite) contenedor).height * 0.03f, ((UISprite) contenedor).width, ((UISprite) contenedor).height * 0.15f), "PUNTOS GANADOS: " + jugarText, ttf);
                } else {
                    GUI.Label(new Rect(((UISprite) contenedor).position.x, -((UISprite) contenedor).position.y + ((UISprite) contenedor).height * 0.48f, ((UISprite) contenedor).width, ((UISprite) contenedor).height * 0.15f), "PUNTOS GANADOS: " + jugarText, ttf);
                }
            }
            if(TextureManager.Instance.premioTorneo != null) {
                // The prize image is 95% of the container's width and is centered by shifting it
                // right by half of the remaining 5%.
                GUI.DrawTexture(new Rect(((UISprite) contenedor).position.x + (((UISprite) contenedor).width - ((UISprite) contenedor).width * 0.95f) / 2f, -((UISprite) contenedor).position.y + ((UISprite) contenedor).height * 0.17f, ((UISprite) contenedor).width * 0.95f, ((UISprite) contenedor).height * 0.8f), TextureManager.Instance.premioTorneo);
            }
        }
	}
    #region Funciones
    /// <summary>
    /// Each game maps to a scene name and a screen orientation. The sprites are then destroyed and
    /// `loading` is set, so `OnGUI` shows the overlay while the scene changes.
    /// </summary>
    private void GoToCurrentGame() {
        if(gameName == Games.WordWipe) {
            MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
        } else if(gameName == Games.WordCubes) {
            MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
        } else if(gameName == Games.WordMatrix) {
            MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
        } else if(gameName == Games.WordTrains) {
            MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
        } else if(gameName == Games.Letris) {
            MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
        }

        Destroy();
        loading = true;
    }

    /// <summary>
    /// Reads the retry count from the `PlayerPrefs` key `tokens`, which gives 0 when the key is
    /// absent. Zero leads to the shop prompt and any other value to the spend prompt.
    /// </summary>
    private void CheckIfSpendReintento() {
        int tokens = PlayerPrefs.GetInt("tokens");
        if(tokens == 0) {
            ShowGoToShopPrompt("No tienes más reintentos.\n¿Quieres ir a la tienda para comprar más reintentos?");
        } else {
            ShowTokenPrompt("¿Quieres gastar un reintento(" + tokens + ") para mejorar tus resultados?");
        }
    }

    /// <summary>
    /// `idleByPrompt` is raised while the alert is open. The handler is attached right after the
    /// alert is shown, so the click answer reaches `GoToShop`.
    /// </summary>
    private void ShowGoToShopPrompt(string mensaje) {
        GlobalData.Instance.idleByPrompt = true;

        string title = "Reintento";

		EtceteraAndroid.showAlert(title, mensaje, "Si", "No");
		EtceteraAndroidManager.alertButtonClickedEvent += GoToShop;
    }

    /// <summary>
    /// `button` is compared against the "Si" label passed to `showAlert`. Both branches
    /// unsubscribe, so later alerts do not reach this handler.
    /// </summary>
    private void GoToShop(string button) {
        if(button == "Si") {
            tienda.gameObject.SetActive(true);
            tienda.Initialize();

            EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;

            Destroy();
            gameObject.SetActive(false);
        } else {
            EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;


        }
    }

    /// <summary>
    /// Muestra el prompt de confirmación de gastar tokens
    /// </summary>
    /// <param name="mensaje">Mensaje del prompt.</param>
    private void ShowTokenPrompt(string mensaje) {
        // The handler is attached before the alert is shown, so it is already listening when the
        // player answers.
        GlobalData.Instance.idleByPrompt = true;
        Debug.Log("********* ALERT SPEND SHOW");
        string title = "Torneo diario";
        EtceteraAndroidManager.alertButtonClickedEvent += SpendToken;
        EtceteraAndroid.showAlert(title, mensaje, "Si", "No");
    }

    /// <summary>
    /// On "Si", one token is taken off and saved right away. The current game's rounds, powers and
    /// score are reset to 0, so the next `Initialize` counts from round 1 again. The handler is
    /// removed before `GoToCurrentGame` starts the game in tournament mode.
    /// </summary>
    private void SpendToken(string button) {
        Debug.Log("********* SPENDTOKEN");
        if(button == "Si") {
            PlayerPrefs.SetInt("tokens", PlayerPrefs.GetInt("tokens") - 1);
            PlayerPrefs.Save();
            GlobalData.Instance.gameType = GameType.Torneo;
            if(gameName == Games.WordWipe) {
                DailyInfo.Instance.infoTorneo.wordWipeRounds = 0;
                DailyInfo.Instance.infoTorneo.powersInWordWipe = 0;
                DailyInfo.Instance.infoTorneo.puntuacionWordWipe = 0;
            } else if(gameName == Games.WordCubes) {
                DailyInfo.Instance.infoTorneo.wordCubesRounds = 0;
                DailyInfo.Instance.infoTorneo.powersInWordCubes = 0;
                DailyInfo.Instance.infoTorneo.puntuacionWordCubes = 0;
            } else if(gameName == Games.WordMatrix) {
                DailyInfo.Instance.infoTorneo.wordMatrixRounds = 0;
                DailyInfo.Instance.infoTorneo.powersInWordMatrix = 0;
                DailyInfo.Instance.infoTorneo.puntuacionWordMatrix = 0;
            } else if(gameName == Games.WordTrains) {
                DailyInfo.Instance.infoTorneo.wordTrainsRounds = 0;
                DailyInfo.Instance.infoTorneo.powersInWordTrains = 0;
                DailyInfo.Instance.infoTorneo.puntuacionWordTrains = 0;
            }
            EtceteraAndroidManager.alertButtonClickedEvent -= SpendToken;
            GoToCurrentGame();
        } else {
            EtceteraAndroidManager.alertButtonClickedEvent -= SpendToken;
        }
    }

    /// <summary>
    /// Maps each game to the display name shown on this screen and used in the tweet.
    /// </summary>
    private void SetGameName() {
        if(gameName == Games.WordWipe)
            nombreJuego = "ENTRENO";
        else if(gameName == Games.WordCubes)
            nombreJuego = "LABERINTO";
        else if(gameName == Games.WordMatrix)
            nombreJuego = "MOSAICO";
        else if(gameName == Games.WordTrains)
            nombreJuego = "CARRERA";
        else if(gameName == Games.Letris)
            nombreJuego = "LETRIS";
    }
    #endregion
}

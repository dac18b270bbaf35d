/*
 * Builds and runs the daily tournament menu. Initialize creates the bars, the container, the point
 * box and the buttons from atlas_1, and stores each one in botones so that Destroy can tear them
 * down together. btn_pressed is the single touch handler. Most of its branches activate another
 * screen, then call Destroy and deactivate this object. OnGUI draws either a loading overlay or
 * the menu background, then renders the UI camera and places text labels using the sprites'
 * positions, so Initialize must run first. Replaying Letris goes through an Android alert. Its
 * click handler is subscribed just before the alert is shown and unsubscribed inside the handler.
 */
using UnityEngine;
using System.Collections;

public class UITorneo : MonoBehaviour {

    public PubliManager publiManager;
	public CDailyInfo dailyInfoRetriever;
    public CWaitToPlayTorneo nextGameTorneoScreen;
    public UITienda tienda;
    public CRankingScreen ranking;
    public UIToolkit atlas_1;

    /// <summary>
    /// Holds every sprite and button Initialize creates, so Destroy can call destroy on each of
    /// them. It is reallocated on every Initialize call.
    /// </summary>
    private ArrayList botones;

	private UIButton btn_ranking_torneo;
	
    private UIButton btn_wordWipe;
    private UIButton btn_wordCubes;
    private UIButton btn_wordMatrix;
    private UIButton btn_wordTrains;

    private UIStateSprite barraSuperior;
    private UIStateSprite barraInferior;
    private UIStateSprite logoLetris;
    private UIStateSprite contenedor;
    private UIStateSprite icoTorneo;
    private UIStateSprite contenedorPuntos;

    private UIButton btn_letris;
    private UIButton btn_volver;
    private UIButton btnHelp;
    
	/// <summary>
	/// Looked up by name at the end of Initialize. OnGUI renders it by hand, between the background
	/// texture and the labels, and skips all labels while it is null.
	/// </summary>
	private GameObject UICamera;

	public CTimer timerTorneo;

	public GUIStyle ttf;
    /// <summary>
    /// Set to Time.realtimeSinceStartup when an alert is shown. SpendToken subtracts the elapsed
    /// real time from timerTorneo once the alert is answered.
    /// </summary>
    private float timeBeforePrompt;
    /// <summary>
    /// When true, OnGUI draws only the black layer, the logo and the loading text instead of the
    /// menu. It is set when leaving for the Letris power selector.
    /// </summary>
    private bool loading;
    /// <summary>
    /// Remembers which game asked for a token before the alert. SpendToken only loads the power
    /// selector when this is Letris, and Letris is the only value assigned here.
    /// </summary>
    private Games tempGame;

	void Start () {
	
	}
	
	/// <summary>
	/// Shows the banner, then builds the layout. Child sprites take their positionFrom* fractions
	/// relative to the parentUIObject assigned just before, so parenting must come before
	/// positioning.
	/// </summary>
	public void Initialize () {
        publiManager.showBanner();
        botones = new ArrayList();

        barraSuperior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
        barraSuperior.positionFromTop(0);

        logoLetris = UIStateSprite.create(atlas_1, "logo_letris.png", 0, 0);
        logoLetris.parentUIObject = barraSuperior;
        logoLetris.positionFromTop(.1f);

        barraInferior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
        barraInferior.eulerAngles = new Vector3(180.0f, 0, 0);
        // The bottom bar reuses the top-bar image flipped 180 degrees on X. The negative offset is
        // its own height as a screen fraction: for example, a 100 px bar on a 1000 px screen gives
        // -0.1.
        barraInferior.positionFromBottom(-barraInferior.height/Screen.height);

        // Stretches both bars to the screen width after they have been positioned.
        GlobalData.fitScreenWidth(barraInferior);
        GlobalData.fitScreenWidth(barraSuperior);

        contenedor = UIStateSprite.create(atlas_1, "caja_menu_full.png", 0, 0);
        contenedor.positionFromCenter(0, 0);
        Vector3 previousScale = contenedor.scale;
        contenedor.scale = previousScale;
        Color col = contenedor.color;
        // An alpha of 0.6 makes the container partly see-through over the menu background.
        col.a = 0.6f;
        contenedor.color = col;
        botones.Add(contenedor);

        contenedorPuntos = UIStateSprite.create(atlas_1, "btnRestaurar.png", 0, 0);
        // Places the box relative to the bottom bar. For example, a bar 150 px high, a box 80 px
        // high and a 1000 px screen give 0.15 × 0.65 − 0.08 = 0.0175 of the screen height from the
        // bottom.
        contenedorPuntos.positionFromBottom(barraInferior.height/Screen.height * .65f - contenedorPuntos.height/Screen.height);
        contenedorPuntos.position = new Vector3(contenedorPuntos.position.x, contenedorPuntos.position.y, contenedorPuntos.position.z - 1.5f);
        botones.Add(contenedorPuntos);

        icoTorneo = UIStateSprite.create(atlas_1, "icono_torneo.png", 0, 0);
        icoTorneo.parentUIObject = contenedor;
        icoTorneo.positionFromTopLeft(.02f, .05f);
        botones.Add(icoTorneo);
		
        botones.Add(contenedor);
        botones.Add(barraInferior);
		botones.Add(barraSuperior);
        botones.Add(logoLetris);

		// The buttons inside the container are ordered by their positionFromTop fraction, not by
		// the order they are created: ranking .13, wipe .31, trains .43, matrix .55, cubes .67,
		// letris .8. OnGUI labels follow each button's position.
		btn_ranking_torneo = UIButton.create (atlas_1, "btnRanking.png", "btnRankingS.png", 0,0);
		btn_ranking_torneo.parentUIObject = contenedor;
		btn_ranking_torneo.positionFromTop(.13f);
		btn_ranking_torneo.onTouchUpInside += btn_pressed;
		botones.Add (btn_ranking_torneo);


        btn_wordWipe = UIButton.create(atlas_1, "btn_torneo_juego1.png", "btn_torneo_juego1S.png", 0, 0);
        btn_wordWipe.parentUIObject = contenedor;
        btn_wordWipe.positionFromTop(.31f);
        btn_wordWipe.onTouchUpInside += btn_pressed;
        botones.Add(btn_wordWipe);

        btn_wordCubes = UIButton.create(atlas_1, "btn_torneo_juego4.png", "btn_torneo_juego4S.png", 0, 0);
        btn_wordCubes.parentUIObject = contenedor;
        btn_wordCubes.positionFromTop(.67f);
        btn_wordCubes.onTouchUpInside += btn_pressed;
        botones.Add(btn_wordCubes);

        btn_wordMatrix = UIButton.create(atlas_1, "btn_torneo_juego3.png", "btn_torneo_juego3S.png", 0, 0);
        btn_wordMatrix.parentUIObject = contenedor;
        btn_wordMatrix.positionFromTop(.55f);
        btn_wordMatrix.onTouchUpInside += btn_pressed;
        botones.Add(btn_wordMatrix);

        btn_wordTrains = UIButton.create(atlas_1, "btn_torneo_juego2.png", "btn_torneo_juego2S.png", 0, 0);
        btn_wordTrains.parentUIObject = contenedor;
        btn_wordTrains.positionFromTop(.43f);
        btn_wordTrains.onTouchUpInside += btn_pressed;
        botones.Add(btn_wordTrains);

        btn_letris = UIButton.create(atlas_1, "btn_torneo_juego5.png", "btn_torneo_juego5S.png", 0, 0);
        btn_letris.parentUIObject = contenedor;
        btn_letris.positionFromTop(.8f);
        btn_letris.onTouchUpInside += btn_pressed;
        botones.Add(btn_letris);
		
        // Parented to the top bar. Update also fires this button when Escape is held.
        btn_volver = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png", 0, 0);
        btn_volver.parentUIObject = barraSuperior;
        btn_volver.positionFromTopLeft(.1f, .1f);
        btn_volver.onTouchUpInside += btn_pressed;
        botones.Add(btn_volver);

        // Not parented, so it is placed from the screen's top-right corner.
        btnHelp = UIButton.create(atlas_1, "btnHelp.png", "btnHelpS.png", 0,0);
        btnHelp.positionFromTopRight(0,.05f);
        btnHelp.onTouchUpInside += btn_pressed;
        botones.Add (btnHelp);

		UICamera = GameObject.Find("UICamera");
	}

	/// <summary>
	/// Shared handler for all buttons. It identifies the sender by reference comparison, and it
	/// plays the click sound for every button, including the Escape path.
	/// </summary>
	public void btn_pressed(UIButton btn)
	{
        SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
        if (btn == btn_volver)
        {
			// Clears the game type and reactivates and reinitializes the daily info screen before
			// tearing this menu down.
			GlobalData.Instance.gameType = GameType.Ninguno;
			dailyInfoRetriever.gameObject.SetActive(true);
			dailyInfoRetriever.Initialize(true);
			this.Destroy();
			this.gameObject.SetActive(false);
        }
		else if(btn == btnHelp)
		{
			// Opens the tournament help URL. This branch does not leave the menu.
			GlobalData.Instance.openWeb(GlobalData.Instance.torneoHelpURL);
		}
        else if (btn == btn_wordWipe)
        {
            this.GoToTorneoGame(Games.WordWipe);
        }
        else if (btn == btn_wordCubes)
        {
            this.GoToTorneoGame(Games.WordCubes);
        }
        else if (btn == btn_wordTrains)
        {
            this.GoToTorneoGame(Games.WordTrains);
        }
        else if (btn == btn_wordMatrix)
        {
            this.GoToTorneoGame(Games.WordMatrix);
        }
        else if (btn == btn_letris)
        {
            // If Letris was already played in this tournament, a token is needed to replay, so the
            // token check runs. Otherwise the game switches to portrait on the power selector and
            // shows the loading overlay.
            if (DailyInfo.Instance.infoTorneo.letrisPlayed == true)
            {
                this.tempGame = Games.Letris;
                this.CheckIfSpendReintento();
            }
            else
            {
                GlobalData.Instance.gameType = GameType.Torneo;
                MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");
                this.loading = true;
            }
        }
		else if (btn == btn_ranking_torneo)
        {
            this.GoToRanking();
		}
	}

    /// <summary>
    /// Destroys each stored sprite, with the foreach casting every entry to UISprite, then sets
    /// each slot to null. The list keeps its Count, so a second call would reach null entries.
    /// </summary>
    public void Destroy()
    {
        foreach(UISprite obj in this.botones)
        {
            obj.destroy();
        }

        for (int i = 0; i < this.botones.Count; i++)
        {
            this.botones[i] = null;
        }
    }

    /// <summary>
    /// GetKey is true on every frame the key is held. The first call deactivates this object, which
    /// stops Update, so the back action runs once per press.
    /// </summary>
    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            this.btn_pressed(this.btn_volver);
        }
    }

	/// <summary>
	/// Draws one of two states. In the loading state it shows a full-screen black layer, the
	/// centered logo and the loading text. Otherwise it draws the background texture, then renders
	/// UICamera so the sprites appear on top of it, then draws the labels.
	/// </summary>
	void OnGUI()
	{
        if (this.loading == true)
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), TextureManager.Instance.blackLayer);
            GUI.DrawTexture(new Rect(Screen.width/2f - TextureManager.Instance.logo.width/2,Screen.height/2f-TextureManager.Instance.logo.height/2,TextureManager.Instance.logo.width,TextureManager.Instance.logo.height), TextureManager.Instance.logo);
			ttf.fontSize = 	(int)(GlobalData.Instance.timerFontSize*.7f);
			ttf.alignment = TextAnchor.MiddleCenter;
            ttf.normal.textColor = Color.white;
            GUI.Label(new Rect(Screen.width * .2f, Screen.height * .6f, Screen.width * .6f, Screen.height * .1f), "Cargando...", ttf);
		}
		else if (this.loading == false)
		{
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);

            if (UICamera != null)
            {
                UICamera.camera.Render();

                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
                ttf.normal.textColor = Color.white;

                //TITULO
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * .8f);
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.normal.textColor = Color.white;
                // Sprite position.y is negated to get a GUI rect top, so sprite y values are
                // treated as negative distances down from the top edge.
                GUI.Label(new Rect(0, -this.contenedor.position.y + this.contenedor.height * .025f, Screen.width, this.icoTorneo.height), "TORNEO DIARIO", ttf);

                //BOTON VER CLASIFICACION
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * .5f);
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.normal.textColor = Color.white;
                GUI.Label(new Rect(this.btn_ranking_torneo.position.x + this.btn_ranking_torneo.width * .03f, -this.btn_ranking_torneo.position.y, this.btn_ranking_torneo.width, this.btn_ranking_torneo.height * 1f), "VER CLASIFICACION", ttf);

                //TIEMPO TORNEO
                ttf.fontSize = GlobalData.Instance.powerUpFontSize;
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.normal.textColor = Color.white;
                // The localized prefix is followed by the tournament timer's current text. The
                // whole label is upper-cased when drawn.
                string txtFinalTorneo = GlobalData.Instance.GetInterfaceValue("msg_ends_tournament") + timerTorneo.text;
                GUI.Label(new Rect(this.btn_ranking_torneo.position.x, -this.btn_ranking_torneo.position.y + this.btn_ranking_torneo.height * .8f, this.btn_ranking_torneo.width, this.btn_ranking_torneo.height), txtFinalTorneo.ToUpper(), ttf);

                //VALORES DEL TORNEO
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * .4f);
                ttf.alignment = TextAnchor.MiddleLeft;
                ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
                // The left-aligned game names start 20% into each button's width. The point totals
                // below start at 65% and are 30% of the width wide, so the two do not overlap.
                GUI.Label(new Rect(this.btn_wordWipe.position.x + this.btn_wordWipe.width * .2f, -this.btn_wordWipe.position.y, this.btn_wordWipe.width, this.btn_wordWipe.height), "ENTRENO", ttf);
                GUI.Label(new Rect(this.btn_wordCubes.position.x + this.btn_wordCubes.width * .2f, -this.btn_wordCubes.position.y, this.btn_wordCubes.width, this.btn_wordCubes.height), "LABERINTO", ttf);
                GUI.Label(new Rect(this.btn_wordMatrix.position.x + this.btn_wordMatrix.width * .2f, -this.btn_wordMatrix.position.y, this.btn_wordMatrix.width, this.btn_wordMatrix.height), "MOSAICO", ttf);
                GUI.Label(new Rect(this.btn_wordTrains.position.x + this.btn_wordTrains.width * .2f, -this.btn_wordTrains.position.y, this.btn_wordTrains.width, this.btn_wordTrains.height), "CARRERA", ttf);

                //PUNTOS + MINIMOS
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * .4f);
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.normal.textColor = Color.white;
                GUI.Label(new Rect(this.btn_wordWipe.position.x + this.btn_wordWipe.width * .65f, -this.btn_wordWipe.position.y, this.btn_wordWipe.width * .3f, this.btn_wordWipe.height), DailyInfo.Instance.getPuntosEntrenoTorneoTotal() + " PUNTOS", ttf);
                GUI.Label(new Rect(this.btn_wordCubes.position.x + this.btn_wordCubes.width * .65f, -this.btn_wordCubes.position.y, this.btn_wordCubes.width * .3f, this.btn_wordCubes.height), DailyInfo.Instance.getPuntosLaberintoTorneoTotal()  + " PUNTOS", ttf);
                GUI.Label(new Rect(this.btn_wordMatrix.position.x + this.btn_wordMatrix.width * .65f, -this.btn_wordMatrix.position.y, this.btn_wordMatrix.width * .3f, this.btn_wordMatrix.height), DailyInfo.Instance.getPuntosMosaicoTorneoTotal()  + " PUNTOS", ttf);
                GUI.Label(new Rect(this.btn_wordTrains.position.x + this.btn_wordTrains.width * .65f, -this.btn_wordTrains.position.y, this.btn_wordTrains.width * .3f, this.btn_wordTrains.height), DailyInfo.Instance.getPuntosCarreraTorneoTotal()  + " PUNTOS", ttf);

                //LETRIS
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * .7f);
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
                GUI.Label(new Rect(this.btn_letris.position.x, -this.btn_letris.position.y, this.btn_letris.width, this.btn_letris.height * 1f), "JUGAR LETRIS", ttf);

                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * .4f);
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
                // The two totals are added before the string is appended, so with numeric return
                // types the label shows their sum.
                GUI.Label(new Rect(this.btn_letris.position.x, -this.btn_letris.position.y + this.btn_letris.height * .25f, this.btn_letris.width, this.btn_letris.height * 1f), DailyInfo.Instance.getPuntosLetrisTorneoTotal() + DailyInfo.Instance.getPuntosPalabraFinalTorneo()  + " PUNTOS", ttf);

                //CONTADOR DE PUNTOS
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * .8f);
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
                // Prefixing "" turns the total score into a string for the label.
                GUI.Label(new Rect(this.contenedorPuntos.position.x, -this.contenedorPuntos.position.y + this.contenedorPuntos.height * .2f, this.contenedorPuntos.width, this.contenedorPuntos.height * 1f), "" + DailyInfo.Instance.getPuntuacionTotalTorneo(), ttf);
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * .4f);
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
                GUI.Label(new Rect(this.contenedorPuntos.position.x, -this.contenedorPuntos.position.y - this.contenedorPuntos.height * .2f, this.contenedorPuntos.width, this.contenedorPuntos.height * 1f), "TOTAL TORNEO", ttf);
            }
		}
	}

    /// <summary>
    /// Marks the app as idle during the prompt, records the time and shows a yes/no alert. Each
    /// call adds a SpendToken subscription, and SpendToken removes one per answer.
    /// </summary>
    private void ShowTokenPrompt(string mensaje)
    {
        GlobalData.Instance.idleByPrompt = true;
        this.timeBeforePrompt = Time.realtimeSinceStartup;

        string[] lista = new string[2]{GlobalData.Instance.GetInterfaceValue("yes"), GlobalData.Instance.GetInterfaceValue("no")};
        string titulo = GlobalData.Instance.GetInterfaceValue("daily_tournament");

        EtceteraAndroid.showAlert(titulo, mensaje, GlobalData.Instance.GetInterfaceValue("yes"), GlobalData.Instance.GetInterfaceValue("no"));

        EtceteraAndroidManager.alertButtonClickedEvent += SpendToken;
    }

    /// <summary>
    /// Only for the localized ok button: subtracts the real time spent on the prompt from the
    /// tournament timer.
    /// </summary>
    private void CalculateTimeToAdd(string button)
    {
        if (button == GlobalData.Instance.GetInterfaceValue("btn_ok"))
        {
            float elapsedTime = Time.realtimeSinceStartup - this.timeBeforePrompt;
            this.timerTorneo.UpdateTimer(-elapsedTime);
        }
    }

    /// <summary>
    /// A yes answer spends one token and resets the Letris state, rounds, score and secret word,
    /// then saves. For Letris it then loads the power selector and leaves the menu. Whatever the
    /// answer, the time spent on the prompt is taken off the timer: a prompt shown at 100.0 s and
    /// answered at 104.5 s gives UpdateTimer(-4.5). The handler is then unsubscribed.
    /// </summary>
    private void SpendToken(string button)
    {
        if (button == GlobalData.Instance.GetInterfaceValue("yes"))
        {
            // PlayerPrefs.GetInt returns 0 when the key is missing, so the stored count would
            // become -1.
            PlayerPrefs.SetInt("tokens", PlayerPrefs.GetInt("tokens") - 1);
            PlayerPrefs.Save();

            DailyInfo.Instance.infoTorneo.letrisPlayed = false;
            DailyInfo.Instance.infoTorneo.letrisRounds = 0;
            DailyInfo.Instance.infoTorneo.puntuacionLetris = 0;
            DailyInfo.Instance.infoTorneo.ResetSecretWord();
            DailyInfo.Instance.SaveInfoTorneo();
            GlobalData.Instance.gameType = GameType.Torneo;

            if (this.tempGame == Games.Letris)
            {
                MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");
                this.loading = true;
            }

            this.Destroy();
            this.gameObject.SetActive(false);

        }
        float elapsedTime = Time.realtimeSinceStartup - this.timeBeforePrompt;
        this.timerTorneo.UpdateTimer(-elapsedTime);
        EtceteraAndroidManager.alertButtonClickedEvent -= SpendToken;
    }

    /// <summary>
    /// Sets tournament mode, activates the wait-to-play screen and initializes it with the chosen
    /// game before tearing this menu down. The string-based GetComponent with an as cast yields
    /// null if the component is absent, so Initialize would then throw.
    /// </summary>
    private void GoToTorneoGame(Games game)
    {
        GlobalData.Instance.gameType = GameType.Torneo;

        this.nextGameTorneoScreen.gameObject.SetActive(true);
        CWaitToPlayTorneo waitToPlayTorneoComponenent = this.nextGameTorneoScreen.GetComponent("CWaitToPlayTorneo") as CWaitToPlayTorneo;
        waitToPlayTorneoComponenent.Initialize(game);

        this.Destroy();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only a count of exactly zero sends the player to the shop prompt. Any other count, negative
    /// included, shows the replay prompt with "XXX" replaced by that count.
    /// </summary>
    private void CheckIfSpendReintento()
    {
        int tokensPlayer = PlayerPrefs.GetInt("tokens");

        if (tokensPlayer == 0)
        {
            this.ShowGoToShopPrompt(GlobalData.Instance.GetInterfaceValue("tournament_played_no_tokens"));
        }
        else
        {
            string msg = GlobalData.Instance.GetInterfaceValue("tournament_played");
            msg = msg.Replace("XXX", tokensPlayer.ToString());
            this.ShowTokenPrompt(msg);
        }
    }

    /// <summary>
    /// Same pattern as ShowTokenPrompt, but with the "we_sorry" title and GoToShop as the click
    /// handler. The recorded time is not used by GoToShop.
    /// </summary>
    private void ShowGoToShopPrompt(string mensaje)
    {
        GlobalData.Instance.idleByPrompt = true;
        this.timeBeforePrompt = Time.realtimeSinceStartup;

        string[] lista = new string[2] { GlobalData.Instance.GetInterfaceValue("yes"), GlobalData.Instance.GetInterfaceValue("no") };
        string titulo = GlobalData.Instance.GetInterfaceValue("we_sorry");

        EtceteraAndroid.showAlert(titulo, mensaje, GlobalData.Instance.GetInterfaceValue("yes"), GlobalData.Instance.GetInterfaceValue("no"));

        EtceteraAndroidManager.alertButtonClickedEvent += GoToShop;
    }

    /// <summary>
    /// Unsubscribes in both branches so the handler runs once per alert. A yes opens and
    /// initializes the shop, then tears down this menu.
    /// </summary>
    private void GoToShop(string button)
    {
        if (button == GlobalData.Instance.GetInterfaceValue("yes"))
        {
            this.tienda.gameObject.SetActive(true);
            this.tienda.Initialize();
            EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;

            this.Destroy();
            this.gameObject.SetActive(false);
        }
        else
        {
            EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
        }
    }

    /// <summary>
    /// Opens the ranking screen for the tournament game type with false as the second argument,
    /// then tears down this menu.
    /// </summary>
    private void GoToRanking()
    {
        this.ranking.gameObject.SetActive(true);
        this.ranking.Initialize(GameType.Torneo, false);

        this.Destroy();
        this.gameObject.SetActive(false);
    }
}

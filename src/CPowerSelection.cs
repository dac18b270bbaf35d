/*
 * Drives the screen shown before each Letris round in contest (Concurso), tournament (Torneo) and
 * training (Entrenamiento) modes. Initialize loads or hands out the fire, ice and time power
 * counts for the current mode and round, then builds atlas sprites and buttons; on a first contest
 * or tournament round it lays out a power selector, otherwise it puts the power icons on the top
 * bar. OnGUI redraws every label each frame from the sprites' positions and the shared counts.
 * GoToCurrentGame writes the counts into DailyInfo and requests the next scene. It is reached from
 * the start button, or in contest mode from Update when the countdown ends. The loading flag, set
 * once a scene change is requested, turns OnGUI into a loading overlay and makes GoToCurrentGame
 * do nothing.
 */
using System;
using System.Collections;
using UnityEngine;

public class CPowerSelection : MonoBehaviour
{

    /// <summary>
    /// Atlas that every sprite, button and the progress bar on this screen are created from.
    /// </summary>
    public UIToolkit atlas_1;

    /// <summary>
    /// Shown only once the power selector is hidden, and never in training mode.
    /// </summary>
    public CFinalSolutionWord finalWord;
    public CNextLevelInfoRetriever infoRetriever;
    /// <summary>
    /// Countdown to the next contest round; Update starts the round by itself when it has ended.
    /// </summary>
    public CTimer timerNextGame;
    /// <summary>
    /// Looked up by object name in Start; GoToCurrentGame hides its banner before leaving the
    /// screen.
    /// </summary>
    public PubliManager publiManager;
    private bool win;
    /// <summary>
    /// Filled by GetFinalWord, which appends to it and never clears it, so each call adds to the
    /// previous text.
    /// </summary>
    private String finalWordState = String.Empty;
    private UIStateSprite base_poderes;
    private UIStateSprite sprFuego;
    private UIStateSprite sprHielo;
    private UIStateSprite sprTiempo;
    private UIButton btnStart;
    private UIButton btnBack;
    private UIButton btnTwitter;
    private UIStateSprite base_progress;
    private UIProgressBar progress;
    private UIButton btnSumaFuego;
    private UIButton btnRestaFuego;
    private UIButton btnSumaHielo;
    private UIButton btnRestaHielo;
    private UIButton btnSumaTiempo;
    private UIButton btnRestaTiempo;
    private UIStateSprite contenedor;
    private UIStateSprite barraSuperior;
    private UIStateSprite barraInferior;
    private UIStateSprite caja1;
    private UIStateSprite caja2;
    private UIStateSprite caja3;
    /// <summary>
    /// Buttons that Destroy tears down together; GoToCurrentGame removes the selector buttons from
    /// it before destroying them, so they are not destroyed a second time.
    /// </summary>
    public ArrayList botones;
    /// <summary>
    /// Looked up at the end of Initialize; OnGUI draws the main screen only once it and btnBack are
    /// set.
    /// </summary>
    private GameObject UICamera;
    public GUIStyle ttf;
    /// <summary>
    /// Dots appended by AnimateLoadingString. It starts unset, and string concatenation treats null
    /// as empty, so the first tick gives ".".
    /// </summary>
    private String loadingString;
    /// <summary>
    /// Budget handed out by DistributePowers on a first contest or tournament round.
    /// </summary>
    public int totalPowers;
    public int assignedPowers;
    /// <summary>
    /// Pool of unassigned powers: plus buttons draw from it first and minus buttons return to it.
    /// </summary>
    public int powersLeft;
    /// <summary>
    /// These three counts are what OnGUI prints next to the icons and what GoToCurrentGame saves.
    /// </summary>
    public int numFirePowers;
    public int numIcePowers;
    public int numTimePowers;
    /// <summary>
    /// Set when a scene change is requested. After that OnGUI draws only the loading overlay and
    /// GoToCurrentGame ignores further calls.
    /// </summary>
    private bool loading;
    /// <summary>
    /// False only while the first-round selector is on screen; Initialize decides it and
    /// GoToCurrentGame sets it when the selector is collapsed.
    /// </summary>
    private bool ocultarSelectorPoderes = false;

    void Start()
    {
        // If no object has this name, the field keeps whatever value it was given in the
        // Inspector.
        GameObject objPubliManager = GameObject.Find("PubliManager");

        if (objPubliManager != null)
        {
            publiManager = objPubliManager.GetComponent("PubliManager") as PubliManager;
        }

    }


    void Update()
    {
        // The Escape key goes through the same handler as the close button. GetKey stays true on
        // every frame the key is held, so this check runs again each frame until Destroy sets
        // btnBack to null.
        if (btnBack != null && Input.GetKey(KeyCode.Escape))
        {
            btn_goback(btnBack);
        }

        if (GlobalData.Instance.gameType == GameType.Concurso)
        {
            // Runs every frame while the timer stays ended. On a first contest round the first
            // call only collapses the selector, and the next frame's call then loads the game;
            // once loading is set, further calls do nothing.
            if (timerNextGame.isTimerActive && timerNextGame.ended)
            {
                GoToCurrentGame();
            }
        }


    }

    public void Initialize()
    {
        win = win;

        // The selector is offered only on contest round 1 or tournament round 0; training and
        // every later round get the compact layout.
        bool primeraRondaConcurso = (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda == 1);
        bool primeraRondaTorneo = (GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds == 0);
        if (!primeraRondaConcurso && !primeraRondaTorneo)
        {
            ocultarSelectorPoderes = true;
        }

        // First tournament round: a budget of 3 handed out round-robin gives one power of each
        // type. The tournament PlayerPrefs keys are seeded with the same 1/1/1, so later rounds
        // can read them back.
        if (GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds == 0)
        {
            totalPowers = 3; //Primera ronda, solo 1 poder de cada tipo
            DailyInfo.Instance.infoTorneo.ResetSecretWord();

            DistributePowers();
            PlayerPrefs.SetInt("tFuegot", 1);
            PlayerPrefs.SetInt("tHielot", 1);
            PlayerPrefs.SetInt("tTiempot", 1);
            numFirePowers = 1;
            numIcePowers = 1;
            numTimePowers = 1;
            DailyInfo.Instance.infoTorneo.letrasUltimoLetris = string.Empty;
            DailyInfo.Instance.SaveInfoTorneo();
        }
        else if (GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds != 0)
        {
            Debug.Log("ESTAMOSS EN SELE: " + DailyInfo.Instance.infoTorneo.timePowers);
            numFirePowers = PlayerPrefs.GetInt("tFuegot");
            numIcePowers = PlayerPrefs.GetInt("tHielot");
            numTimePowers = PlayerPrefs.GetInt("tTiempot");
        }
        else if (GlobalData.Instance.gameType == GameType.Entrenamiento)
        {
            numFirePowers = PlayerPrefs.GetInt("tFuego");
            numIcePowers = PlayerPrefs.GetInt("tHielo");
            numTimePowers = PlayerPrefs.GetInt("tTiempo");
        }
        else if (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda == 1)
        {
            DailyInfo.Instance.SaveInfoConcurso();
            totalPowers = DailyInfo.Instance.getTotalPowersConcurso();
            Debug.Log("TOTAL POWERS: " + totalPowers);
            DistributePowers();
            DailyInfo.Instance.infoConcurso.ResetSecretWord();
            DailyInfo.Instance.infoConcurso.letrasUltimoLetris = string.Empty;
            DailyInfo.Instance.SaveInfoConcurso();
        }
        else if (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda != 1)
        {
            numFirePowers = DailyInfo.Instance.getFuegosConcurso();
            numIcePowers = DailyInfo.Instance.getHielosConcurso();
            numTimePowers = DailyInfo.Instance.getTiemposConcurso();
        }

        if (GlobalData.Instance.gameType == GameType.Concurso)
        {
            // The secret word is fetched only while it is empty, so it is kept for the rest of the
            // contest.
            if (DailyInfo.Instance.infoConcurso.secretWord == String.Empty)
            {
                // From round 7 the whole tableInfo is the word. Earlier rounds hold '#'-separated
                // fields and the word is the fourth, so tableInfo needs at least four fields
                // there.
                if (DailyInfo.Instance.idRonda >= 7)
                {
                    DailyInfo.Instance.infoConcurso.secretWord = DailyInfo.Instance.tableInfo;
                }
                else
                {
                    String[] letrisInfo = DailyInfo.Instance.tableInfo.Split('#');
                    DailyInfo.Instance.infoConcurso.secretWord = letrisInfo[3];
                }
                DailyInfo.Instance.SaveInfoConcurso();
            }

            // Stopping before starting resets the countdown to the current seconds-until-game if
            // Initialize runs again.
            timerNextGame.StopCountDown();
            timerNextGame.Initialize(DailyInfo.Instance.secsHastaJuego);
            timerNextGame.StartCountDown();
            // Stopping the named coroutine first keeps a repeated Initialize from running two dot
            // animations at once.
            StopCoroutine("AnimateLoadingString");
            StartCoroutine("AnimateLoadingString");
        }


        // A fresh list, because Destroy empties the old entries but leaves them in the list.
        botones = new ArrayList();


        barraSuperior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
        barraSuperior.positionFromTop(0);

        // The bottom bar reuses the top-bar image rotated 180 degrees about X. Its offset is minus
        // its own height as a screen fraction, e.g. 120 px on a 1280 px screen gives -0.09375.
        barraInferior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
        barraInferior.eulerAngles = new Vector3(180, 0, 0);
        barraInferior.positionFromBottom(-barraInferior.height / Screen.height);

        GlobalData.fitScreenWidth(barraInferior);
        GlobalData.fitScreenWidth(barraSuperior);

        contenedor = UIStateSprite.create(atlas_1, "recuadro_central.png", 0, 0);
        // Top bar height as a screen fraction. The container sits 1.25 times that far down, e.g.
        // 100 px on 800 px gives 0.125, so the container sits at 0.15625.
        float offsetTOp = barraSuperior.height / Screen.height;
        contenedor.positionFromTop(offsetTOp + offsetTOp * 0.25f);
        Color col = contenedor.color;
        // Alpha 0.6 lets the menu background show through the container.
        col.a = 0.6f;
        contenedor.color = col;

        if (!ocultarSelectorPoderes)
        {
            if ((GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda == 1)
                    || (GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds == 0))
            {

                base_poderes = UIStateSprite.create(atlas_1, "recuadro_central.png", 0, 0);
                base_poderes.positionFromTop(0.22f);
                // Created hidden; it is only destroyed later, in GoToCurrentGame or Destroy.
                base_poderes.hidden = true;
            }
        }

        btnTwitter = UIButton.create(atlas_1, "btn_twitter.png", "btn_twitterS.png", 0, 0);
        // Placed relative to the bottom bar's height so it sits inside that bar.
        btnTwitter.positionFromBottom((barraInferior.height / Screen.height) * 0.68f - btnTwitter.height / Screen.height);
        btnTwitter.position = new Vector3(btnTwitter.position.x, btnTwitter.position.y, btnTwitter.position.z - 1.5f);
        btnTwitter.onTouchUpInside += new System.Action<UIButton>(btn_pressed_twitter);
        // The share button is hidden in training, when sharing is disabled, and (in the next
        // check) while the selector is shown.
        if (!GlobalData.Instance.isTwitterEnabled() || GlobalData.Instance.gameType == GameType.Entrenamiento)
        {
            btnTwitter.hidden = true;
        }

        if (!ocultarSelectorPoderes)
        {
            if ((GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda == 1)
                    || (GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds == 0))
            {
                btnTwitter.hidden = true;
            }
        }

        // The start button exists only in tournament and training modes; contest rounds start from
        // the timer instead.
        if (GlobalData.Instance.gameType == GameType.Torneo || GlobalData.Instance.gameType == GameType.Entrenamiento)
        {
            btnStart = UIButton.create(atlas_1, "btnPlay.png", "btnPlayS.png", 0, 0);
            btnStart.parentUIObject = contenedor;
            btnStart.positionFromTop(1.05f);
            // It shares btn_goback with the close button, and that handler tells the two apart by
            // reference.
            btnStart.onTouchUpInside += new System.Action<UIButton>(btn_goback);
            botones.Add(btnStart);

            // From training round 6 on, OnGUI shows the all-rounds-complete message and the start
            // button is hidden.
            if (GlobalData.Instance.gameType == GameType.Entrenamiento && PlayerPrefs.GetInt("tRound") >= 6)
            {
                btnStart.hidden = true;
            }
        }
        else if (GlobalData.Instance.gameType == GameType.Concurso)
        {
            // Contest mode shows a frame plus a bar that changeProgress loops forever while the
            // player waits.
            base_progress = UIStateSprite.create(atlas_1, "progress_1.png", 0, 0);
            base_progress.parentUIObject = contenedor;
            base_progress.positionFromTop(0.65f);

            progress = UIProgressBar.create(atlas_1, "progress_2.png", 0, 0, false, 1);
            progress.parentUIObject = contenedor;
            progress.positionFromTop(0.66f);
            progress.position = base_progress.position;
            progress.resizeTextureOnChange = true;
            progress.value = 0;

            StartCoroutine("changeProgress");
        }


        btnBack = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png", 0, 0);
        btnBack.parentUIObject = barraSuperior;
        // The left offset is (bar width - screen width) / 2 as a fraction of the screen, e.g. a
        // 1000 px bar on an 800 px screen gives 0.125.
        btnBack.positionFromTopLeft(0.1f, (barraSuperior.width - Screen.width) / 2f / Screen.width);
        btnBack.onTouchUpInside += new System.Action<UIButton>(btn_goback);
        botones.Add(btnBack);

        // Builds the three selector boxes: ice at 0.1, fire at 0.395 and time at 0.69 down the
        // container. Each has a minus button on the left and a plus button on the right, and all
        // six use btn_suma.
        if (!ocultarSelectorPoderes && ((GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda == 1)
                || (GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds == 0)))
        {
            caja1 = UIStateSprite.create(atlas_1, "cajaMasMenos_letris.png", 0, 0);
            caja1.parentUIObject = contenedor;
            caja1.positionFromTop(0.1f);

            btnRestaHielo = UIButton.create(atlas_1, "btn_resta.png", "btn_resta.png", 0, 0);
            btnRestaHielo.parentUIObject = caja1;
            btnRestaHielo.positionFromLeft(0.05f);
            btnRestaHielo.onTouchUpInside += new System.Action<UIButton>(btn_suma);
            botones.Add(btnRestaHielo);

            btnSumaHielo = UIButton.create(atlas_1, "btn_suma.png", "btn_suma.png", 0, 0);
            btnSumaHielo.parentUIObject = caja1;
            btnSumaHielo.positionFromRight(0.05f);
            btnSumaHielo.onTouchUpInside += new System.Action<UIButton>(btn_suma);
            botones.Add(btnSumaHielo);

            caja2 = UIStateSprite.create(atlas_1, "cajaMasMenos_letris.png", 0, 0);
            caja2.parentUIObject = contenedor;
            caja2.positionFromTop(0.395f);

            btnRestaFuego = UIButton.create(atlas_1, "btn_resta.png", "btn_resta.png", 0, 0);
            btnRestaFuego.parentUIObject = caja2;
            btnRestaFuego.positionFromLeft(0.05f);
            btnRestaFuego.onTouchUpInside += new System.Action<UIButton>(btn_suma);
            botones.Add(btnRestaFuego);
            btnSumaFuego = UIButton.create(atlas_1, "btn_suma.png", "btn_suma.png", 0, 0);
            btnSumaFuego.parentUIObject = caja2;
            btnSumaFuego.positionFromRight(0.05f);
            btnSumaFuego.onTouchUpInside += new System.Action<UIButton>(btn_suma);
            botones.Add(btnSumaFuego);

            caja3 = UIStateSprite.create(atlas_1, "cajaMasMenos_letris.png", 0, 0);
            caja3.parentUIObject = contenedor;
            caja3.positionFromTop(0.69f);

            btnRestaTiempo = UIButton.create(atlas_1, "btn_resta.png", "btn_resta.png", 0, 0);
            btnRestaTiempo.parentUIObject = caja3;
            btnRestaTiempo.positionFromLeft(0.05f);
            btnRestaTiempo.onTouchUpInside += new System.Action<UIButton>(btn_suma);
            botones.Add(btnRestaTiempo);

            btnSumaTiempo = UIButton.create(atlas_1, "btn_suma.png", "btn_suma.png", 0, 0);
            btnSumaTiempo.parentUIObject = caja3;
            btnSumaTiempo.positionFromRight(0.05f);
            btnSumaTiempo.onTouchUpInside += new System.Action<UIButton>(btn_suma);
            botones.Add(btnSumaTiempo);



            sprHielo = UIStateSprite.create(atlas_1, "spr_hielo.png", 0, 0);
            sprHielo.parentUIObject = caja1;
            sprHielo.positionCenter();

            sprFuego = UIStateSprite.create(atlas_1, "spr_fuego.png", 0, 0);
            sprFuego.parentUIObject = caja2;
            sprFuego.positionCenter();

            sprTiempo = UIStateSprite.create(atlas_1, "spr_tiempo.png", 0, 0);
            sprTiempo.parentUIObject = caja3;
            sprTiempo.positionCenter();

            // The enclosing condition already requires contest or tournament mode, so this block
            // runs whenever the selector is built.
            if (GlobalData.Instance.gameType == GameType.Concurso || GlobalData.Instance.gameType == GameType.Torneo)
            {
                // Each minus button is placed at the horizontal screen middle and its plus button
                // one button width to the left of it. Both are raised by half their height so the
                // pair is centred on the row.
                btnRestaHielo.positionFromTop(0.29f);
                btnRestaHielo.position = new Vector3((Screen.width * 0.5f), btnRestaHielo.position.y - btnRestaHielo.height * 0.5f, btnRestaHielo.position.z);
                btnSumaHielo.positionFromTop(0.29f);
                btnSumaHielo.position = new Vector3((Screen.width * 0.5f) - btnSumaHielo.width, btnSumaHielo.position.y - btnSumaHielo.height * 0.5f, btnSumaHielo.position.z);

                btnRestaFuego.positionFromTop(0.4f);
                btnRestaFuego.position = new Vector3((Screen.width * 0.5f), btnRestaFuego.position.y - btnRestaFuego.height * 0.5f, btnRestaFuego.position.z);
                btnSumaFuego.positionFromTop(0.4f);
                btnSumaFuego.position = new Vector3((Screen.width * 0.5f) - btnSumaFuego.width, btnSumaFuego.position.y - btnSumaFuego.height * 0.5f, btnSumaFuego.position.z);

                btnRestaTiempo.positionFromTop(0.51f);
                btnRestaTiempo.position = new Vector3((Screen.width * 0.5f), btnRestaTiempo.position.y - btnRestaTiempo.height * 0.5f, btnRestaTiempo.position.z);
                btnSumaTiempo.positionFromTop(0.51f);
                btnSumaTiempo.position = new Vector3((Screen.width * 0.5f) - btnSumaTiempo.width, btnSumaTiempo.position.y - btnSumaTiempo.height * 0.5f, btnSumaTiempo.position.z);

                sprHielo.positionCenter();
                sprFuego.positionCenter();
                sprTiempo.positionCenter();

                // The six plus and minus buttons are hidden right after being laid out, so the
                // selector shows only the icons and their counts.
                btnRestaFuego.hidden = true;
                btnSumaFuego.hidden = true;
                btnSumaHielo.hidden = true;
                btnRestaHielo.hidden = true;
                btnSumaTiempo.hidden = true;
                btnRestaTiempo.hidden = true;


                if (GlobalData.Instance.gameType == GameType.Concurso)
                {
                    // In contest mode the waiting bar is moved below the selector.
                    base_progress.positionFromTop(1.1f);
                    progress.positionFromTop(1.11f);
                    progress.position = base_progress.position;
                    progress.resizeTextureOnChange = true;
                }

            }
        }
        else
        {
            // Compact layout: the three icons go on the top bar, and outside training the final
            // word is initialized.
            if (GlobalData.Instance.gameType != GameType.Entrenamiento)
            {
                finalWord.Initialize();
            }

            sprHielo = UIStateSprite.create(atlas_1, "spr_hielo.png", 0, 0);
            // Vertical offset is 19% of the gap between bar and icon heights, as a screen
            // fraction; e.g. bar 120 px, icon 80 px and screen 1280 px give 40 * 0.19 / 1280 ≈
            // 0.0059.
            sprHielo.positionFromTopLeft(((barraSuperior.height - sprHielo.height) * 0.19f) / Screen.height, 0.23f);

            sprFuego = UIStateSprite.create(atlas_1, "spr_fuego.png", 0, 0);
            // Subtracting half the icon's width fraction centres the fire icon on 55% of the
            // screen width.
            sprFuego.positionFromTopLeft(((barraSuperior.height - sprFuego.height) * 0.19f) / Screen.height, 0.55f - sprFuego.width / Screen.width / 2);

            sprTiempo = UIStateSprite.create(atlas_1, "spr_tiempo.png", 0, 0);
            sprTiempo.positionFromTopRight(((barraSuperior.height - sprTiempo.height) * 0.19f) / Screen.height, 0.13f);

        }

        // Looked up last, so OnGUI's main branch starts only after all widgets above exist.
        UICamera = GameObject.Find("UICamera");
    }

    /// <summary>
    /// Only contest and tournament reach this handler, because the button is hidden in training.
    /// The tournament text reports points for the current letrisRounds value.
    /// </summary>
    void btn_pressed_twitter(UIButton btn)
    {
        if (GlobalData.Instance.gameType == GameType.Concurso)
        {
            GlobalData.Instance.sendByTwitter("Llevo " + DailyInfo.Instance.getPuntosConcurso() + " puntos jugando en directo contra los concursantes de #LETRIS FENLAVIA http://letris.example/app");
        }
        else
        {
            GlobalData.Instance.sendByTwitter("He conseguido " + DailyInfo.Instance.getPuntosLetrisTorneo(DailyInfo.Instance.infoTorneo.letrisRounds) + " puntos en la ronda " + DailyInfo.Instance.infoTorneo.letrisRounds + " del LETRIS del torneo diario de #Letris FENLAVIA http://letris.example/app");
        }
    }

    /// <summary>
    /// Tears down every widget Initialize created. The sprites and the three icons exist in both
    /// layouts, so only the optional ones are null-checked.
    /// </summary>
    public void Destroy()
    {
        if (base_poderes != null)
        {
            base_poderes.destroy();
            base_poderes = null;
        }
        // The three boxes are always created and destroyed together, so one check covers all of
        // them.
        if (caja1 != null)
        {
            caja1.destroy();
            caja1 = null;
            caja2.destroy();
            caja2 = null;
            caja3.destroy();
            caja3 = null;
        }
        btnTwitter.destroy();
        btnTwitter = null;
        barraInferior.destroy();
        barraInferior = null;
        barraSuperior.destroy();
        barraSuperior = null;
        contenedor.destroy();
        contenedor = null;

        sprHielo.destroy();
        sprHielo = null;
        sprFuego.destroy();
        sprFuego = null;
        sprTiempo.destroy();
        sprTiempo = null;

        // Destroys each tracked button, then clears the entries; the list keeps its count, only
        // its items become null.
        foreach (UIButton btn in botones)
        {
            btn.destroy();
        }
        for(int i = 0; i < botones.Count; i++)
        {
            botones[i] = null;
        }
        // A null btnBack stops Update's Escape handling and makes OnGUI skip the main screen.
        btnBack = null;


    }

    /// <summary>
    /// Handler shared by the start and close buttons, and called by Update for Escape, picking the
    /// action by which button is passed in.
    /// </summary>
    void btn_goback(UIButton btn)
    {
        if (btn == btnStart && (GlobalData.Instance.gameType == GameType.Torneo || GlobalData.Instance.gameType == GameType.Entrenamiento))
        {
            SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
            GoToCurrentGame();
        }
        else if (btn == btnBack)
        {
            SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
            // The launcher scene is requested before the widgets are destroyed. Setting loading
            // then switches OnGUI to the overlay and blocks GoToCurrentGame.
            MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Launcher_Main");
            Destroy();
            loading = true;
        }
    }

    /// <summary>
    /// Handles all six selector buttons. A plus takes from the pool first. With the pool empty, it
    /// moves one power over from another type through CalculateResta, so the total stays the same.
    /// A minus returns one power to the pool, and no count goes below 0. The click sound plays even
    /// when nothing changes.
    /// </summary>
    void btn_suma(UIButton btn)
    {
        SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
        if (btn == btnSumaHielo)
        {
            if (powersLeft > 0)
            {
                numIcePowers++;
                powersLeft--;
            }
            else if (numFirePowers > 0 || numTimePowers > 0)
            {

                numIcePowers++;
                CalculateResta(PowerType.Hielo);
            }

        }
        else if (btn == btnSumaFuego)
        {
            if (powersLeft > 0)
            {
                numFirePowers++;
                powersLeft--;
            }
            else if (numIcePowers > 0 || numTimePowers > 0)
            {
                numFirePowers++;
                CalculateResta(PowerType.Fuego);
            }

        }
        else if (btn == btnSumaTiempo)
        {
            if (powersLeft > 0)
            {
                numTimePowers++;
                powersLeft--;
            }
            else if (numFirePowers > 0 || numIcePowers > 0)
            {
                numTimePowers++;
                CalculateResta(PowerType.Tiempo);
            }

        }
        else if (btn == btnRestaHielo)
        {
            if (numIcePowers > 0)
            {
                numIcePowers--;
                powersLeft++;
            }
        }
        else if (btn == btnRestaFuego)
        {
            if (numFirePowers > 0)
            {
                numFirePowers--;
                powersLeft++;
            }
        }
        else if (btn == btnRestaTiempo)
        {
            if (numTimePowers > 0)
            {
                numTimePowers--;
                powersLeft++;
            }
        }
    }


    void OnGUI()
    {
        // A depth of -1 draws this GUI in front of OnGUI calls that use a higher depth.
        GUI.depth = -1;

        if (loading)
        {
            // The loading overlay: a full-screen black layer, the logo centred, and a
            // "Cargando..." label below the middle.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
            GUI.DrawTexture(new Rect(Screen.width / 2 - TextureManager.Instance.logo.width / 2, Screen.height / 2 - TextureManager.Instance.logo.height / 2, TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
            ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
            ttf.alignment = TextAnchor.MiddleCenter;
            ttf.normal.textColor = Color.white;
            GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.6f, Screen.width * 0.6f, Screen.height * 0.1f), "Cargando...", ttf);
        }
        else
        {

            // The menu background is drawn first. Both cameras are then rendered by hand, so the
            // sprites appear over it rather than under it.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);

            if (UICamera != null && btnBack != null)
            {
				Camera.main.Render();
				UICamera.camera.Render();

				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
				ttf.alignment = TextAnchor.MiddleLeft;
				ttf.normal.textColor = Color.white;
				// UIToolkit positions have y going negative downward, so GUI rects use
				// -position.y. This header band is the 10% of container height just above the
				// container.
				GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y - contenedor.height * 0.10f, contenedor.width, contenedor.height * 0.10f), "LETRIS", ttf);

                Rect contRect = new Rect(contenedor.position.x, -contenedor.position.y - contenedor.height * 0.10f, contenedor.width, contenedor.height * 0.10f);
                ttf.fontSize = GlobalData.Instance.buttonFontSize;
                ttf.alignment = TextAnchor.MiddleRight;
				// Tournament letrisRounds counts finished rounds from 0, so it is shown plus one.
				// Tournament 6 or more, or contest round 7 or more, is the final round.
				if ((GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds >= 6)
					|| (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda >= 7))
				{
                    GUI.Label(contRect, "RONDA FINAL", ttf);
				}
				else if(GlobalData.Instance.gameType == GameType.Concurso)
				{
                    GUI.Label(contRect, "RONDA " + DailyInfo.Instance.idRonda, ttf);
				}
				else if(GlobalData.Instance.gameType == GameType.Torneo)
				{
					GUI.Label(contRect, "RONDA " + (DailyInfo.Instance.infoTorneo.letrisRounds+1), ttf);
				}
				else if(GlobalData.Instance.gameType == GameType.Entrenamiento)
				{
					GUI.Label(contRect, "RONDA " + PlayerPrefs.GetInt("tRound"), ttf);
				}
                if (!ocultarSelectorPoderes)
                {
                    if ((GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda == 1)
                        || (GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds == 0))
                    {
                        ttf.normal.textColor = Color.white;
                        ttf.alignment = TextAnchor.MiddleCenter;
                        // Both branches draw the same title in the same place.
                        if (GlobalData.Instance.gameType == GameType.Concurso)
                        {
                            GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height * 0.01f, contenedor.width, contenedor.height * 0.1f), "TUS PODERES", ttf);
                        }
                        else
                        {
                            GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height * 0.01f, contenedor.width, contenedor.height * 0.1f), "TUS PODERES", ttf);
                        }

                    }
                }
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
                ttf.normal.textColor = Color.white;
                if (GlobalData.Instance.gameType == GameType.Torneo)
                {
                    ttf.alignment = TextAnchor.MiddleCenter;
                    ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
                    ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
                    // On the final tournament round the start button's caption becomes the
                    // word-guessing action.
                    if (DailyInfo.Instance.infoTorneo.letrisRounds >= 6)
                    {
                        GUI.Label(new Rect(btnStart.position.x, -btnStart.position.y, (btnStart.width) * 0.95f, btnStart.height * 1f), "ADIVINAR PALABRA", ttf);
                    }
                    else
                    {
                        GUI.Label(new Rect(btnStart.position.x, -btnStart.position.y, (btnStart.width), btnStart.height * 1f), "JUGAR RONDA", ttf);
                    }
                    if (DailyInfo.Instance.infoTorneo.letrisRounds < 6)
                    {
                        if (ocultarSelectorPoderes)
                        {
                            // The tables are indexed by the current round, and letrisRounds is
                            // below 6 here. For example, round 2 fills XXX with 4 and YYY with 5
                            // in the interface message.
                            int[] rondasLetris = { 6, 5, 4, 3, 2, 1, 100000 };
                            int[] letrasLetris = { 3, 4, 5, 6, 7, 8, 1000 };
                            int nroRondasMin = rondasLetris[DailyInfo.Instance.infoTorneo.letrisRounds];
                            int nroALetras = letrasLetris[DailyInfo.Instance.infoTorneo.letrisRounds];

                            String sMsgRonda = GlobalData.Instance.GetInterfaceValue("msg_level_letris_ingame");
                            sMsgRonda = sMsgRonda.Replace("XXX", nroRondasMin.ToString());
                            sMsgRonda = sMsgRonda.Replace("YYY", nroALetras.ToString());
                            ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.7f);
                            ttf.normal.textColor = Color.white;
                            GUI.Label(new Rect(btnStart.position.x, -btnStart.position.y, (btnStart.width), btnStart.height * -2f), sMsgRonda, ttf);
                        }
                    }
				}
				else if(GlobalData.Instance.gameType == GameType.Entrenamiento && PlayerPrefs.GetInt("tRound") < 6)
				{
					ttf.alignment = TextAnchor.MiddleCenter;
					ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
					ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
					GUI.Label(new Rect(btnStart.position.x, -btnStart.position.y, (btnStart.width), btnStart.height * 1f), "JUGAR RONDA", ttf);
					// Same lookup for training, indexed by tRound, which is below 6 in this
					// branch; round 0 gives XXX = 6 and YYY = 3.
					int curRonda = PlayerPrefs.GetInt("tRound");
					int[] lstLetrasLetris = { 3, 4, 5, 6, 7, 8, 1000 };
					int[] lstRondasLetris = { 6, 5, 4, 3, 2, 1, 100000 };
					int nroRondasMin = lstRondasLetris[curRonda];
					int nroALetras = lstLetrasLetris[curRonda];
					String sMsgRonda = GlobalData.Instance.GetInterfaceValue("msg_level_letris_ingame");
					sMsgRonda = sMsgRonda.Replace("XXX", nroRondasMin.ToString());
					sMsgRonda = sMsgRonda.Replace("YYY", nroALetras.ToString());
					ttf.normal.textColor = Color.white;
                    ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.7f);
                    GUI.Label(new Rect(btnStart.position.x, -btnStart.position.y, (btnStart.width), btnStart.height * -2f), sMsgRonda, ttf);
				}
				else if(GlobalData.Instance.gameType == GameType.Concurso)
				{
			        ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize * 0.8f);
			        ttf.normal.textColor = Color.white;
			        // The waiting message sits 1.5 progress-bar heights above the bar.
			        GUI.Label(new Rect(contenedor.position.x, -base_progress.position.y - base_progress.height * 1.5f, contenedor.width, contenedor.height * 0.1f), "ESPERANDO INICIO DE LA SIGUIENTE RONDA", ttf);
				}
                ttf.fontSize = GlobalData.Instance.powerUpFontSize;
				ttf.normal.textColor = Color.white;
				// Each count is drawn 69% of the way across its icon, in a box a quarter of the
				// icon's width.
				GUI.Label(new Rect(sprHielo.position.x + (sprHielo.width*0.69f), -sprHielo.position.y, sprHielo.width * 0.25f, sprHielo.width * 0.4f), numIcePowers.ToString(), ttf);
				GUI.Label(new Rect(sprFuego.position.x + (sprFuego.width*0.69f), -sprFuego.position.y, sprFuego.width * 0.25f, sprFuego.width*0.4f), numFirePowers.ToString(), ttf);
				GUI.Label(new Rect(sprTiempo.position.x + (sprTiempo.width*0.69f), -sprTiempo.position.y, sprTiempo.width * 0.25f, sprTiempo.width*0.4f), numTimePowers.ToString(), ttf);

                if(GlobalData.Instance.gameType == GameType.Entrenamiento)
                {
    				// Training result text: round 6 or more means every round is done; otherwise
    				// tWin above 0 means the last round was passed. Every case shows the points
    				// stored in puntosTemp.
    				if(PlayerPrefs.GetInt("tRound") >= 6)
					{
						ttf.alignment = TextAnchor.MiddleCenter;
	                	ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 1.1f);
						GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y + contenedor.height * 0.15f ,contenedor.width, contenedor.height*0.10f), "FELICIDADES",ttf);
						ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
						GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height* 0.3f, contenedor.width, contenedor.height * 0.10f), "HAS COMPLETADO TODAS LAS RONDAS",ttf);
                        if (GlobalData.Instance.gameType == GameType.Entrenamiento)
							GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height * 0.47f, contenedor.width, contenedor.height * 0.10f), "PUNTOS: " + PlayerPrefs.GetInt("puntosTemp"), ttf);
                    }
    				else if(PlayerPrefs.GetInt("tWin") > 0)
					{
						ttf.alignment = TextAnchor.MiddleCenter;
	                	ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 1.1f);
						GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height * 0.15f, contenedor.width, contenedor.height * 0.10f), "FELICIDADES", ttf);
						ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
						GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height * 0.3f, contenedor.width, contenedor.height * 0.10f), "RONDA SUPERADA", ttf);
						if (GlobalData.Instance.gameType == GameType.Entrenamiento)
							GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height * 0.39f, contenedor.width, contenedor.height * 0.10f), "PUNTOS: " + PlayerPrefs.GetInt("puntosTemp"), ttf);
					}
					else
					{
						ttf.alignment = TextAnchor.MiddleCenter;
	                	ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 1.1f);
						GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height * 0.15f, contenedor.width, contenedor.height * 0.10f), "LO SENTIMOS", ttf);
	                	ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
						GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height * 0.3f, contenedor.width, contenedor.height * 0.10f), "RONDA NO SUPERADA", ttf);
						if (GlobalData.Instance.gameType == GameType.Entrenamiento)
							GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height * 0.39f, contenedor.width, contenedor.height * 0.10f), "PUNTOS: " + PlayerPrefs.GetInt("puntosTemp"), ttf);
					}
                }
                ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
                // The share caption is drawn just below the share button, and only while that
                // button is visible.
                if (GlobalData.Instance.gameType == GameType.Torneo)
                {
                    if (!btnTwitter.hidden)
                    {
                        ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.55f);
                        GUI.Label(new Rect(0, -btnTwitter.position.y + btnTwitter.height, Screen.width, (btnTwitter.height) * 0.36f), "Twitea tu puntuación del LETRIS", ttf);
                    }
                }
                else if (GlobalData.Instance.gameType == GameType.Concurso)
                {
                    if (!btnTwitter.hidden)
                    {
                        ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.55f);
                        GUI.Label(new Rect(0, -btnTwitter.position.y + btnTwitter.height, Screen.width, (btnTwitter.height) * 0.36f), "Twitea tu puntuación del concurso mientras esperas", ttf);
                    }
                }
            }


        }
    }

    /// <summary>
    /// Draws a contest waiting panel: a connection error message when infoRetriever reports one,
    /// otherwise the waiting text with the animated dots and the timer, plus a leave button that
    /// loads the launcher scene directly.
    /// </summary>
    private void PaintConcursoButtons()
    {
        if (infoRetriever != null)
        {
            if (infoRetriever.connectionError == ConnectionError.NoConnection)
            {
                GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.05f), "Error. Comprueba tu conexion a internet.", ttf);
            }
            else if (infoRetriever.connectionError == ConnectionError.GeneralError)
            {
                GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.05f), "Error.", ttf);
            }
            else
            {
                ttf.normal.textColor = Color.white;
                ttf.fontSize = 30;
                GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.05f), "Esperando inicio de\nronda final" + loadingString + timerNextGame.text, ttf);
                if (GUI.Button(new Rect(Screen.width * 0.3f, Screen.height * 0.9f, Screen.width * 0.4f, Screen.height * 0.05f), "Abandonar juego"))
                {
                    Application.LoadLevel("Launcher_Main");
                }
            }
        }
        else
        {
            ttf.normal.textColor = Color.white;
            ttf.fontSize = 30;
            GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.05f), "Esperando inicio de\nronda final" + loadingString + timerNextGame.text, ttf);
            if (GUI.Button(new Rect(Screen.width * 0.3f, Screen.height * 0.9f, Screen.width * 0.4f, Screen.height * 0.05f), "Abandonar juego"))
            {
                Application.LoadLevel("Launcher_Main");
            }
        }
    }

    /// <summary>
    /// Draws plain GUI buttons: one starts the round through GoToCurrentGame, the other loads the
    /// launcher scene directly.
    /// </summary>
    private void PaintTorneoButtons()
    {
        if (GUI.Button(new Rect(Screen.width * 0.3f, Screen.height * 0.8f, Screen.width * 0.4f, Screen.height * 0.05f),"Comenzar"))
        {
            GoToCurrentGame();
        }
        if (GUI.Button(new Rect(Screen.width * 0.3f, Screen.height * 0.9f, Screen.width * 0.4f, Screen.height * 0.05f), "Volver al menu"))
        {
            Application.LoadLevel("Launcher_Main");
        }

    }

    void GoToCurrentGame()
    {
        // The loading guard makes repeated calls from Update or button presses harmless once a
        // scene change has been requested.
        if (!loading)
        {
            publiManager.hideBanner();
            // The chosen counts are stored for contest and tournament; training counts are not
            // saved here.
            if (GlobalData.Instance.gameType == GameType.Concurso)
            {
                DailyInfo.Instance.infoConcurso.firePowers = numFirePowers;
                DailyInfo.Instance.infoConcurso.icePowers = numIcePowers;
                DailyInfo.Instance.infoConcurso.timePowers = numTimePowers;
                DailyInfo.Instance.SaveInfoConcurso();
            }
            else if (GlobalData.Instance.gameType == GameType.Torneo)
            {
                DailyInfo.Instance.infoTorneo.firePowers = numFirePowers;
                DailyInfo.Instance.infoTorneo.icePowers = numIcePowers;
                DailyInfo.Instance.infoTorneo.timePowers = numTimePowers;

                DailyInfo.Instance.SaveInfoTorneo();
            }

             // The final round in either mode goes to the final-game scene.
             if ((GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds >= 6)
                 || (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda >= 7))
             {
                 MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Final_Game");
                loading = true;
             }
             // A contest round of another game after a Letris round opens that game, as the other
             // round screens do.
             else if (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idJuego != Games.Letris)
             {
                if (DailyInfo.Instance.idJuego == Games.WordWipe)
                {
                    MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
                }
                else if (DailyInfo.Instance.idJuego == Games.WordCubes)
                {
                    MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
                }
                else if (DailyInfo.Instance.idJuego == Games.WordMatrix)
                {
                    MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
                }
                else if (DailyInfo.Instance.idJuego == Games.WordTrains)
                {
                    MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
                }
                // loading is set even when idJuego matches none of the listed games, so the screen
                // then stays on the loading overlay.
                loading = true;
             }
             else
             {
                // On a first round with the selector still on screen, this call only switches to
                // the compact layout without changing scenes. A second call, from the start button
                // or the next Update, then loads Letris.
                if (!ocultarSelectorPoderes)
                {
                    if ((GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda == 1)
                        || (GlobalData.Instance.gameType == GameType.Torneo && DailyInfo.Instance.infoTorneo.letrisRounds == 0))
                    {
                        ocultarSelectorPoderes = true;

                        if (base_poderes != null)
                        {
                            base_poderes.destroy();
                            base_poderes = null;
                        }
                        // Each button is removed from botones before it is destroyed, so Destroy
                        // will not touch it again.
                        botones.Remove(btnRestaFuego);
                        btnRestaFuego.destroy();
                        btnRestaFuego = null;
                        botones.Remove(btnRestaHielo);
                        btnRestaHielo.destroy();
                        btnRestaHielo = null;
                        botones.Remove(btnRestaTiempo);
                        btnRestaTiempo.destroy();
                        btnRestaTiempo = null;
                        botones.Remove(btnSumaFuego);
                        btnSumaFuego.destroy();
                        btnSumaFuego = null;
                        botones.Remove(btnSumaHielo);
                        btnSumaHielo.destroy();
                        btnSumaHielo = null;
                        botones.Remove(btnSumaTiempo);
                        btnSumaTiempo.destroy();
                        btnSumaTiempo = null;

                        if (caja1 != null)
                        {
                            caja1.destroy();
                            caja1 = null;
                            caja2.destroy();
                            caja2 = null;
                            caja3.destroy();
                            caja3 = null;
                        }

                        // Clearing the parent makes the positions screen-relative again, using the
                        // same offsets as the compact branch of Initialize.
                        sprHielo.parentUIObject = null;
                        sprHielo.positionFromTopLeft(((barraSuperior.height - sprHielo.height) * 0.19f) / Screen.height, 0.23f);

                        sprFuego.parentUIObject = null;
                        sprFuego.positionFromTopLeft(((barraSuperior.height - sprFuego.height) * 0.19f) / Screen.height, 0.55f - sprFuego.width / Screen.width / 2);

                        sprTiempo.parentUIObject = null;
                        sprTiempo.positionFromTopRight(((barraSuperior.height - sprTiempo.height) * 0.19f) / Screen.height, 0.13f);

                        if (GlobalData.Instance.gameType != GameType.Entrenamiento)
                        {
                            finalWord.Initialize();
                        }

                    }
                    else
                    {
                        MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
                        loading = true;
                    }
                }
                else
                {
                    MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
                    loading = true;
                }
             }
        }
    }

    /// <summary>
    /// Adds a dot every half second and clears the string when it would reach four characters,
    /// cycling ".", "..", "..." and "". It runs until stopped by name.
    /// </summary>
    IEnumerator AnimateLoadingString()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            loadingString += ".";
            if (loadingString.Length > 3)
            {
                loadingString = String.Empty;
            }
        }
    }

    /// <summary>
    /// Hands out totalPowers round-robin in the order fire, ice, time. For example, 7 gives fire 3,
    /// ice 2 and time 2, and a budget of 0 or less gives all zeros. Nothing is left in the pool
    /// afterwards.
    /// </summary>
    void DistributePowers()
    {
        numFirePowers = numIcePowers = numTimePowers = 0;
        assignedPowers = 0;
        int remainingPowers = totalPowers;
        Debug.Log("total a repartir: " + remainingPowers);

        int toDistribute = 0;

        while (remainingPowers > 0)
        {
            if(toDistribute == 0)
            {
                numFirePowers++;
            }
            else if(toDistribute == 1)
            {
                numIcePowers++;
            }
            else
            {
                numTimePowers++;
            }
            remainingPowers--;
            toDistribute++;
            if(toDistribute > 2)
            {
                toDistribute = 0;
            }
        }

        powersLeft = 0;
    }

    /// <summary>
    /// Removes one power from one of the two types other than the one just raised. A type at 0 is
    /// skipped; otherwise the larger count loses one, and on a tie time (or ice, when time was
    /// raised) loses it. btn_suma calls this only when at least one of the other two is above 0, so
    /// no count goes negative.
    /// </summary>
    void CalculateResta(PowerType type)
    {
        switch (type)
        {
            case PowerType.Fuego:
                {
                    if (numIcePowers == 0)
                    {
                        numTimePowers--;
                    }
                    else if (numTimePowers == 0)
                    {
                        numIcePowers--;
                    }
                    else
                    {
                        if (numIcePowers > numTimePowers)
                        {
                            numIcePowers--;
                        }
                        else
                        {
                            numTimePowers--;
                        }
                    }
                }
                break;
            case PowerType.Hielo:
                {
                    if (numFirePowers == 0)
                    {
                        numTimePowers--;
                    }
                    else if (numTimePowers == 0)
                    {
                        numFirePowers--;
                    }
                    else
                    {
                        if (numFirePowers > numTimePowers)
                        {
                            numFirePowers--;
                        }
                        else
                        {
                            numTimePowers--;
                        }
                    }
                }
                break;
            case PowerType.Tiempo:
                {
                    if (numFirePowers == 0)
                    {
                        numIcePowers--;
                    }
                    else if (numIcePowers == 0)
                    {
                        numFirePowers--;
                    }
                    else
                    {
                        if (numFirePowers > numIcePowers)
                        {
                            numFirePowers--;
                        }
                        else
                        {
                            numIcePowers--;
                        }
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Builds the masked word: each true entry in discoveredLetters shows the letter at that index,
    /// and each false one shows "?". For example, "CASA" with true, false, false, true gives
    /// "C??A". The word must be at least as long as the flag list.
    /// </summary>
    void GetFinalWord()
    {
        String solution = String.Empty;
        ArrayList foundLetters;

        if (GlobalData.Instance.gameType == GameType.Concurso)
        {
            solution = DailyInfo.Instance.infoConcurso.secretWord;
            foundLetters = DailyInfo.Instance.infoConcurso.discoveredLetters;
        }
        else
        {
            solution = DailyInfo.Instance.infoTorneo.secretWord;
            foundLetters = DailyInfo.Instance.infoTorneo.discoveredLetters;
        }
        Debug.Log("solution: " + solution);
        for (int i = 0; i < foundLetters.Count; i++)
        {
            bool found = (bool)foundLetters[i];
            if (found)
            {
                finalWordState += solution[i];
            }
            else
            {
                finalWordState += "?";
            }
        }
    }

    /// <summary>
    /// Advances the bar by 0.25 per second and wraps it with % 1, so it refills every 4 seconds;
    /// e.g. 0.99 plus 0.25 * 0.05 gives 1.0025, which wraps to 0.0025.
    /// </summary>
    IEnumerator changeProgress()
    {
        while (true)
        {
            yield return 0;
            progress.value = (progress.value + 0.25f * Time.deltaTime) % 1;
        }
    }

    /// <summary>
    /// Marks the app as idle because of a prompt before showing a native alert with the given
    /// message and a single Ok button.
    /// </summary>
    private void ShowPrompt(String mensaje)
    {
        GlobalData.Instance.idleByPrompt = true;
        String sTitulo = "Lo sentimos";
        EtceteraAndroid.showAlert(sTitulo, mensaje, "Ok");
    }
}

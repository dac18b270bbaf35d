/*
 * Shows the result screen after a maze round is won or lost, then moves the player on from it.
 * Initialize records the outcome for tournament and contest games and builds sprites and buttons
 * whose visibility depends on game type, outcome and round. OnGUI draws the text labels over those
 * sprites each frame. Button presses and Update lead to the next level, the answer check, the
 * launcher, a retry of the contest info call, or the next contest game once timerNextGame ends.
 * Destroy releases the UI objects and nulls their fields, and the btnBack null checks in Update
 * and OnGUI rely on that; loading blocks further navigation and turns OnGUI into a loading
 * overlay.
 */
using System;
using System.Collections;
using UnityEngine;

public class PelvilinLevelCleared : MonoBehaviour {

	public PubliManager publiManager;

	public GameObject powerSelector;
	/// <summary>
	/// In contest games, Update polls processingCall and connectionError on this object to decide
	/// what to show once a call finishes; Initialize and the retry button start that call.
	/// </summary>
	public CNextLevelInfoRetriever infoRetriever;
	/// <summary>
	/// Update leaves for the next contest game on the first frame this timer is both active and
	/// ended.
	/// </summary>
	public CTimer timerNextGame;

	// Interface
	public UIToolkit atlas_1;
	/// <summary>
	/// Created only outside contest games, and Destroy follows the same split, so any code using it
	/// must skip contest mode.
	/// </summary>
	private UIButton btnNext;
	private UIButton btnReintentar;
	
	private UIStateSprite sprPoderes;
	/// <summary>
	/// Created only on a loss; Destroy checks it for null and OnGUI reads it only when win is
	/// false.
	/// </summary>
	private UIStateSprite sprLoSentimos;
	private UIButton btnBack;
	private UIButton btnComprobar;
	private UIButton btnTwitter;
	/// <summary>
	/// The progress pair below is created only in contest games and is animated by changeProgress.
	/// </summary>
	private UIStateSprite base_progress;
	private UIProgressBar progress;
	
	private UIStateSprite contenedor;
	private UIStateSprite barraSuperior;
	private UIStateSprite logoLetris;
	
	private String nombreJuego;
	/// <summary>
	/// In tournaments this is completed rounds plus one, so round labels run 1 and 2; past 2 the
	/// next button and round label give way to the points summary.
	/// </summary>
	private int currentRound;
	
	private GameObject UICamera;
	/// <summary>
	/// Set when a scene change starts; it blocks Escape and GoToCurrentGame and makes OnGUI draw
	/// only the loading overlay.
	/// </summary>
	private bool loading;
	private bool win;
	
	public GUIStyle ttf;
	
	private string loadingString;
	
	void Start () {
	}
	
	public void Initialize(bool win)
	{
		publiManager.showBanner();

		this.win = win;
		if (this.win)
		{
			// A win adds one to the competition record's power count and recomputes and saves its
			// score before sending it; a loss sends results unchanged.
			if (GlobalData.Instance.gameType ==  GameType.Torneo)
			{
				DailyInfo.Instance.infoTorneo.powersInWordCubes ++;
				DailyInfo.Instance.infoTorneo.ComputeScore(false);
				DailyInfo.Instance.SaveInfoTorneo();
				StartCoroutine(DailyInfo.Instance.SendResultsTorneo());
			}
			else if (GlobalData.Instance.gameType ==  GameType.Concurso)
			{
				DailyInfo.Instance.infoConcurso.powersInWordCubes ++;
				DailyInfo.Instance.infoConcurso.ComputeScore(false);
				DailyInfo.Instance.SaveInfoConcurso();
				StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
			}
		}
		else
		{
			if (GlobalData.Instance.gameType ==  GameType.Torneo)
			{
				StartCoroutine(DailyInfo.Instance.SendResultsTorneo());
			}
			else if (GlobalData.Instance.gameType ==  GameType.Concurso)
			{
				StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
			}
		}

		// Letris contest games leave for the power selector before any UI is built, so every
		// sprite field stays null; loading is set so the Escape handler in Update, which would
		// otherwise pass the null btnBack into btn_pressed, stays off.
		if (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idJuego == Games.Letris)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait ("Power_Selector");
			loading = true;
			return;
		}
		else if (GlobalData.Instance.gameType == GameType.Concurso)
		{
			// Started by name so StopCoroutine can end an earlier copy first, leaving at most one
			// running after repeated Initialize calls.
			StopCoroutine("AnimateLoadingString");
			StartCoroutine("AnimateLoadingString");
		}
		
		if (GlobalData.Instance.gameType ==  GameType.Torneo)
		{
			// For example, with one tournament round already completed, currentRound becomes 2.
			currentRound = DailyInfo.Instance.infoTorneo.wordCubesRounds + 1;
		}
		else if (GlobalData.Instance.gameType == GameType.Concurso)
		{
			currentRound = DailyInfo.Instance.idRonda;
			
			// Starts the call whose result Update waits for before revealing the contest panel.
			infoRetriever.Initialize();
		}
		
		SetGameName();
		
		barraSuperior = UIStateSprite.create(atlas_1, "barraHSuerior.png", 0, 0);
		barraSuperior.positionFromTop(0f);
		
		logoLetris = UIStateSprite.create(atlas_1, "logo_letris.png", 0, 0);
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop(0.1f);
		
		GlobalData.fitScreenWidth(barraSuperior);
		
		contenedor = UIStateSprite.create(atlas_1, "recuadro_central.png", 0, 0);
		
		// Converts the top bar's height to a fraction of screen height, then places the container
		// a quarter bar below it: a 100 px bar on an 800 px screen gives 0.125, so the container
		// sits at 0.15625 from the top.
		float barraSuperiorDimension = barraSuperior.height / Screen.height;
		contenedor.positionFromTop(barraSuperiorDimension + barraSuperiorDimension * 0.25f);
		contenedor.scale = new Vector3(1f, 0.55f, 1f);
		
		btnBack = UIButton.create(atlas_1, "boton_cerrar.png","boton_cerrarS.png",0,0);
		btnBack.parentUIObject = barraSuperior;
		btnBack.positionFromTopLeft(0.1f,0.1f);
		btnBack.onTouchUpInside += btn_pressed;

		btnTwitter = UIButton.create(atlas_1, "btn_twitter.png","btn_twitterS.png",0,0);
		btnTwitter.parentUIObject = barraSuperior;
		btnTwitter.positionFromTopRight(0.1f,0.1f);
		btnTwitter.onTouchUpInside += btn_pressed_twitter;

		// Sharing is offered only when Twitter is enabled and the mode is not training.
		if(!GlobalData.Instance.isTwitterEnabled() || GlobalData.Instance.gameType == GameType.Entrenamiento){
			btnTwitter.hidden = true;
		}
		
		btnComprobar = UIButton.create(atlas_1, "btnSmallVerde.png","btnSmallVerdeS.png",0,0);
		btnComprobar.parentUIObject = contenedor;
		btnComprobar.positionFromTop(0.73f);
		btnComprobar.scale = new Vector3(btnComprobar.scale.x * 0.7f, btnComprobar.scale.y * 0.7f, btnComprobar.scale.z);
		btnComprobar.onTouchUpInside += btn_pressed;
		
		// Stays hidden unless the round was lost in tournament or training mode, where the check
		// button leads to NextLevel(true).
		btnComprobar.hidden = true;
		
		if (!win)
		{
			if (GlobalData.Instance.gameType == GameType.Torneo || GlobalData.Instance.gameType == GameType.Entrenamiento)
			{
				btnComprobar.hidden = false;
			}
		}
		
		// Looked up by name; OnGUI renders this camera by hand after drawing the background so the
		// sprites land on top of it.
		UICamera = GameObject.Find("UICamera");
		
		// Hidden until Update sees a connection error from infoRetriever.
		btnReintentar = UIButton.create(atlas_1, "btn_desconectar.png","btn_desconectar.png",0,0);
		btnReintentar.positionFromTop(0.6f);
		btnReintentar.onTouchUpInside += btn_pressed;
		
		btnReintentar.hidden = true;
		
		if (!win)
		{
			sprLoSentimos = UIStateSprite.create(atlas_1, "textbox.png", 0, 0);
			sprLoSentimos.parentUIObject = contenedor;
			sprLoSentimos.positionFromTop(0.36f);			
		}

		// In contest mode every panel item starts hidden and the progress animation runs in the
		// background; Update reveals the right items once infoRetriever finishes. No next button
		// exists here.
		if (GlobalData.Instance.gameType == GameType.Concurso)
		{
			sprPoderes = UIStateSprite.create(atlas_1, "num_partidas.png", 0, 0);
			sprPoderes.parentUIObject = contenedor;
			sprPoderes.positionFromTop(0.5f);
			sprPoderes.hidden = true;
			

			
			base_progress = UIStateSprite.create(atlas_1, "progress_1.png", 0, 0);
			base_progress.parentUIObject = contenedor;					
			base_progress.positionFromTop(0.85f);
			
			progress = UIProgressBar.create(atlas_1, "progress_2.png", 0, 0, false, 1);
			progress.parentUIObject = contenedor;					
			progress.positionFromTop(0.86f);
			
			progress.position = base_progress.position;
			
			progress.resizeTextureOnChange = true;
			
			progress.value = 0;
			
			StartCoroutine("changeProgress");
			
			btnReintentar.hidden = true;

			sprPoderes.hidden = true;
			base_progress.hidden = true;
			progress.hidden = true;			
			
			btnBack.hidden = true;
			btnComprobar.hidden = true;
		}
		else
		{
			// Outside contest mode this sprite backs the remaining-training count that OnGUI
			// draws, so it stays visible only on a training win.
			sprPoderes = UIStateSprite.create(atlas_1, "num_partidas.png", 0, 0);
			sprPoderes.parentUIObject = contenedor;
			sprPoderes.positionFromTop(0.5f);
			
			if (!win)
				sprPoderes.hidden = true;

			if(GlobalData.Instance.gameType == GameType.Torneo)
				sprPoderes.hidden = true;
			
			btnNext = UIButton.create(atlas_1,  "btnPlay.png", "btnPlayS.png",0,0);
			btnNext.parentUIObject = contenedor;
			btnNext.positionFromTop(1.05f);
			btnNext.onTouchUpInside += btn_pressed;

			
		}
		
		
		// After the second tournament round the counter and the next button are hidden; in contest
		// mode only the counter is hidden, since btnNext was never created.
		if (currentRound > 2)
		{
			sprPoderes.hidden = true;

			if (GlobalData.Instance.gameType != GameType.Concurso)
			{
				btnNext.hidden = true;
			}
		}
	}

	/// <summary>
	/// Builds the share text from mode and outcome: a loss reports points only, while a win also
	/// names the solved words. More than one word picks the plural wording and joins them with
	/// commas. Contest wins read points from the puntosTemp preference, and other modes use the
	/// tournament points for the current round.
	/// </summary>
	private void btn_pressed_twitter(UIButton btn){
		if(GlobalData.Instance.gameType == GameType.Concurso){
			if(!win){
				GlobalData.Instance.sendByTwitter("Llevo conseguidos " 
				                                  + DailyInfo.Instance.getPuntosConcurso() +
				                                  " puntos jugando en directo contra la televisión en #LETRIS FENLAVIA http://bit.ly/13bKeDu");
			}
			else{
				if(PelvilinTablero.Instance.tablero.singleWords.Count > 1){
					GlobalData.Instance.sendByTwitter("He resuelto el LABERINTO con " 
					                                  + PlayerPrefs.GetInt("puntosTemp")
					                                  + " puntos formando las palabras "
					                                  + GlobalData.Instance.GetCommaSeparatedString(PelvilinTablero.Instance.tablero.singleWords).ToUpper() +
					                                  " jugando en directo contra la televisión en #LETRIS FENLAVIA http://bit.ly/13bKeDu");
				}
				else{
					GlobalData.Instance.sendByTwitter("He resuelto el LABERINTO con " 
					                                  + PlayerPrefs.GetInt("puntosTemp")
					                                  + " puntos formando la palabra "
					                                  + PelvilinTablero.Instance.tablero.singleWords[0].ToString().ToUpper() +
					                                  " jugando en directo contra la televisión en #LETRIS FENLAVIA http://bit.ly/13bKeDu");
				}
			}
		}
		else{
			if(!win){
				GlobalData.Instance.sendByTwitter("He conseguido "
				                                  + DailyInfo.Instance.getPuntosLaberintoTorneo((currentRound-1))
				                                  + " puntos en el "
				                                  + nombreJuego.ToUpper()
				                                  + " del torneo diario de #LETRIS FENLAVIA http://bit.ly/13bKeDu");
			}
			else{
				if(PelvilinTablero.Instance.tablero.singleWords.Count > 1){
					GlobalData.Instance.sendByTwitter("He conseguido "
					                                  + DailyInfo.Instance.getPuntosLaberintoTorneo((currentRound-1))
					                                  + " puntos formando las palabras "
					                                  + GlobalData.Instance.GetCommaSeparatedString(PelvilinTablero.Instance.tablero.singleWords).ToUpper()
					                                  + " en el "
					                                  + nombreJuego.ToUpper()
					                                  + " del torneo diario de #LETRIS FENLAVIA http://bit.ly/13bKeDu");
				}
				else{
					GlobalData.Instance.sendByTwitter("He conseguido "
					                                  + DailyInfo.Instance.getPuntosLaberintoTorneo((currentRound-1))
					                                  + " puntos formando la palabra "
					                                  + PelvilinTablero.Instance.tablero.singleWords[0].ToString().ToUpper()
					                                  + " en el "
					                                  + nombreJuego.ToUpper()
					                                  + " del torneo diario de #LETRIS FENLAVIA http://bit.ly/13bKeDu");
				}
			}
		}
	}
	
	/// <summary>
	/// The tournament next case is a separate if, and the training case starts an else-if chain, so
	/// back, check and retry are tested only when the training case does not match. Every path that
	/// leaves this screen calls Destroy before the object is deactivated or the scene changes.
	/// </summary>
	private void btn_pressed(UIButton btn)
	{

		if(btn == btnNext && GlobalData.Instance.gameType == GameType.Torneo){
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			
			PelvilinTablero.Instance.tablero.NextLevel(false);
			
			Destroy();
			
			this.gameObject.SetActive(false);
		}
		
		if(btn == btnNext && GlobalData.Instance.gameType == GameType.Entrenamiento){
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);

			// Each training next uses up one training from the stored count; at zero the shop
			// prompt appears and the screen stays.
			if(GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto() > 0){

					GlobalData.Instance.setCantidadDeEntrenamientosLaberinto(GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto() - 1);

					PelvilinTablero.Instance.tablero.NextLevel(false);
				
					Destroy();
				
					this.gameObject.SetActive(false);
			
			}
			else{
				ShowGoToShopPrompt("No tienes más entrenamientos del modo Laberinto. ¿Deseas tener entrenamientos ilimitados de este modo?");
			}
		}
		
		else if (btn == btnBack)
		{
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			
			// Back loads the launcher scene and sets loading instead of deactivating the object,
			// so Escape cannot fire again during the load.
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait ("Launcher_Main");
			loading = true;
			
			Destroy();
		}
		
		else if (btn == btnComprobar)
		{
			Debug.Log("COMPROBAR");
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			
			// Unlike the next buttons, the check button passes true to NextLevel.
			PelvilinTablero.Instance.tablero.NextLevel(true);
			
			Destroy();
			
			this.gameObject.SetActive(false);
		}
		
		else if (btn == btnReintentar)
		{
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			
			// Hiding both btnBack and btnReintentar restores the condition Update waits on, so the
			// panel is decided afresh once the new call finishes.
			btnReintentar.hidden = true;
			sprPoderes.hidden = true;
			base_progress.hidden = true;
			progress.hidden = true;			
			
			btnBack.hidden = true;
			btnComprobar.hidden = true;
			
			infoRetriever.Initialize();
		}
		
	}
	
	/// <summary>
	/// Mirrors the split in Initialize: the progress items are destroyed only in contest mode,
	/// btnNext only outside it, and sprLoSentimos only if it was created. Nulling btnBack is what
	/// stops Update and OnGUI from touching the destroyed objects.
	/// </summary>
	private void Destroy()
	{
		
		btnTwitter.destroy();
		btnTwitter = null;

		logoLetris.destroy();
		logoLetris = null;
		
		barraSuperior.destroy();
		barraSuperior = null;
		
		contenedor.destroy();
		contenedor = null;
		
		btnComprobar.destroy();
		btnComprobar = null;
		
		btnBack.destroy();
		btnBack = null;
		
		sprPoderes.destroy();
		sprPoderes = null;
		
		btnReintentar.destroy();
		btnReintentar = null;
		
		if (sprLoSentimos != null)
		{
			sprLoSentimos.destroy();
			sprLoSentimos = null;
		}
		
		if (GlobalData.Instance.gameType == GameType.Concurso)
		{
			base_progress.destroy();
			base_progress = null;
			
			progress.destroy();
			progress=null;
		}
		else
		{
			btnNext.destroy();
			btnNext = null;
		}
		
	}
	
	void Update () {
		
		// Escape acts as the back button unless a scene load has already started.
		if (Input.GetKey(KeyCode.Escape) && !loading)
		{
			btn_pressed(btnBack);
		}
		
		// Returns right after leaving so the polling below does not use the fields Destroy just
		// nulled.
		if (timerNextGame.isTimerActive && timerNextGame.ended && GlobalData.Instance.gameType == GameType.Concurso)
		{
			GoToCurrentGame();
			return;
		}
		
		if (GlobalData.Instance.gameType == GameType.Concurso)
		{		
			
			// Acts only after the info call ends, and only while both buttons are still hidden.
			// Both branches show btnBack, so each finished call is handled once.
			if (!infoRetriever.processingCall)
			{
				if (btnBack != null && btnBack.hidden && btnReintentar.hidden)
				{
					// On success, Letris contest games leave for the power selector; other games
					// show back and the looping progress bar while waiting for the next round.
					if (infoRetriever.connectionError == ConnectionError.None)
					{
						if (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idJuego == Games.Letris)
						{
							MyScreenOrientation.Instance.Orientation.ChangeToPortrait ("Power_Selector");
							loading = true;
							return;
						}
						
						btnReintentar.hidden = true;
						btnBack.hidden = false;
						
						sprPoderes.hidden = true;
						base_progress.hidden = false;
						progress.hidden = false;			
						
						StopCoroutine("changeProgress");
						StartCoroutine("changeProgress");
					}
					else
					{
						// On error, retry and back appear and the progress animation stops until
						// retry starts a new call.
						btnReintentar.hidden = false;
						btnBack.hidden = false;
						
						sprPoderes.hidden = true;
						base_progress.hidden = true;
						progress.hidden = true;			
						
						StopCoroutine("changeProgress");
					}
				}
				
			}
			
		}
		
	}
	
	void OnGUI()
	{
		// Lower GUI depth draws on top, so the loading overlay at -100 covers everything else.
		GUI.depth = -1;
		
		if (loading)
		{
			GUI.depth = -100;
			
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
			
			// Centers the logo: on an 800 px wide screen with a 200 px logo, x is 400 - 100 = 300.
			GUI.DrawTexture(new Rect(Screen.width/2f - TextureManager.Instance.logo.width/2,Screen.height/2f - TextureManager.Instance.logo.height/2, TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
			
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.normal.textColor = Color.white;	
			GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.6f, Screen.width * 0.6f, Screen.height * 0.1f), "Cargando...", ttf);
			
			return;
		}
		
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), TextureManager.Instance.fondo_menu_horizontal);
		
		// btnBack is null once Destroy has run or when the UI was never built, and then only the
		// background is drawn.
		if (UICamera != null && btnBack != null)
		{
			UICamera.camera.Render();			
			
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
			ttf.alignment = TextAnchor.MiddleLeft;
			ttf.normal.textColor = Color.white;	
			// Each label negates the sprite's y to place it in GUI coordinates, which grow
			// downward from the top of the screen.
			GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y - contenedor.height * 0.1f,contenedor.width,contenedor.height * 0.1f), nombreJuego.ToUpper(), ttf);

			if (!win)
			{
				if (GlobalData.Instance.gameType == GameType.Entrenamiento || GlobalData.Instance.gameType == GameType.Torneo)
				{
					ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.8f);
				}
				else
				{
					ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
				}
			}
			else
			{
				ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
			}
			
			
			ttf.alignment = TextAnchor.UpperCenter;
			
			if (!win)
			{
				if (GlobalData.Instance.gameType == GameType.Entrenamiento || GlobalData.Instance.gameType == GameType.Torneo)
				{
					ttf.alignment = TextAnchor.UpperCenter;					
					GUI.Label(new Rect(btnComprobar.position.x, -btnComprobar.position.y, btnComprobar.width, btnComprobar.height), "COMPROBAR", ttf);
				}
			}
			
			if (win)
			{
				ttf.alignment = TextAnchor.UpperCenter;
				
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.8f);
				GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.1f,contenedor.width,contenedor.height * 0.1f), "FELICIDADES", ttf);
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.6f);
				GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.25f,contenedor.width,contenedor.height * 0.1f), "RONDA SUPERADA", ttf);
			

				
				if(GlobalData.Instance.gameType == GameType.Entrenamiento){
					GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.39f,contenedor.width,contenedor.height * 0.1f), "PUNTOS: " + PlayerPrefs.GetInt("puntosTemp") , ttf);
				}
				
				
			}
			else
			{
				ttf.alignment = TextAnchor.UpperCenter;
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.8f);
				GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.08f,contenedor.width,contenedor.height * 0.1f), "LO SENTIMOS", ttf);
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.45f);
				ttf.normal.textColor = Color.white;
				// The solution holds comma-separated words; "SOL,MAR" splits into two parts and
				// selects the plural heading.
				if (PelvilinTablero.Instance.tablero.solution.Split(',').Length > 1)
				{					
					GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.23f,contenedor.width,contenedor.height * 0.1f), "LAS PALABRAS ERAN", ttf);
				}
				else
				{
					GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.23f,contenedor.width,contenedor.height * 0.1f), "LA PALABRA ERA", ttf);
				}
				
				ttf.fontSize = GlobalData.Instance.timerFontSize;
				ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
				GUI.Label(new Rect(sprLoSentimos.position.x, -sprLoSentimos.position.y , sprLoSentimos.width,sprLoSentimos.height * 1.2f), PelvilinTablero.Instance.tablero.solution.ToUpper(), ttf);
			}
			
			// Together with the block for rounds up to 2 below, a tournament win shows round
			// points and the maze total in every round.
			if (GlobalData.Instance.gameType == GameType.Torneo && currentRound > 2)
			{
				ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize * 1.2f);
				ttf.normal.textColor = Color.white;
				
				if (win)
				{
					GUI.Label(new Rect(sprPoderes.position.x, -sprPoderes.position.y, sprPoderes.width * 0.85f, sprPoderes.height), "PUNTOS GANADOS: "+ DailyInfo.Instance.getPuntosLaberintoTorneo((currentRound-1)), ttf);
					GUI.Label(new Rect(sprPoderes.position.x, -sprPoderes.position.y + sprPoderes.height * 0.35f, sprPoderes.width  * 0.85f, sprPoderes.height), "TOTAL LABERINTO: " + DailyInfo.Instance.getPuntosLaberintoTorneoTotalUltimo(), ttf);
				}
				
			}
			
			if(GlobalData.Instance.gameType == GameType.Torneo && currentRound <= 2){
				ttf.fontSize = GlobalData.Instance.buttonFontSize;
				ttf.alignment = TextAnchor.MiddleRight;
				ttf.normal.textColor = Color.white;
				// For example, the first round reads "RONDA 1 de 2".
				GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y - contenedor.height*0.1f,contenedor.width,contenedor.height * 0.1f), "RONDA " + currentRound.ToString() + " de 2", ttf);			
			}
			
			// In contest mode a connection error labels the retry button; otherwise the next
			// button is labeled, or, in contest mode, a waiting text is drawn just above the
			// progress bar.
			if (GlobalData.Instance.gameType == GameType.Concurso && infoRetriever.connectionError != ConnectionError.None)
			{
				ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
				
				GUI.Label(new Rect(btnReintentar.position.x, -btnReintentar.position.y , btnReintentar.width,btnReintentar.height * 1f), "REINTENTAR", ttf);
			}
			else
			{
				ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
				ttf.alignment = TextAnchor.UpperCenter;
				
				if (GlobalData.Instance.gameType == GameType.Torneo && currentRound <= 2)
				{
					ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 1f);
					
					GUI.Label(new Rect(btnNext.position.x, -btnNext.position.y , btnNext.width,btnNext.height * 1f), "JUGAR RONDA", ttf);
				}else if(GlobalData.Instance.gameType == GameType.Entrenamiento)
				{	
					ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 1f);
					
					GUI.Label(new Rect(btnNext.position.x, -btnNext.position.y , btnNext.width,btnNext.height * 1f), "JUGAR RONDA", ttf);
				}
				
				else if (GlobalData.Instance.gameType == GameType.Concurso)
				{
					ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize * 0.8f);
					ttf.normal.textColor = Color.white;
					
					GUI.Label(new Rect(contenedor.position.x, -base_progress.position.y - base_progress.height * 0.95f, contenedor.width, contenedor.height * 0.1f), "ESPERANDO INICIO DE LA SIGUIENTE RONDA", ttf);
				}
			}
			
			if (GlobalData.Instance.gameType == GameType.Torneo && currentRound <= 2)
			{
				ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize * 1.2f);
				ttf.normal.textColor = Color.white;
				
				if (win)
				{
					GUI.Label(new Rect(sprPoderes.position.x, -sprPoderes.position.y, sprPoderes.width * 0.85f, sprPoderes.height), "PUNTOS GANADOS: "+ DailyInfo.Instance.getPuntosLaberintoTorneo((currentRound-1)), ttf);
					GUI.Label(new Rect(sprPoderes.position.x, -sprPoderes.position.y + sprPoderes.height * 0.35f, sprPoderes.width  * 0.85f, sprPoderes.height), "TOTAL LABERINTO: " + DailyInfo.Instance.getPuntosLaberintoTorneoTotalUltimo(), ttf);
				}
			}else if(GlobalData.Instance.gameType == GameType.Entrenamiento)
			{	
				ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize * 1.2f);
				ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
				if (win)
				{
					string temp = string.Empty;
					// The training count shows as two digits below 10 (7 becomes "07"), as a plain
					// number up to 999999, and as the infinity sign from 1000000 up.
					if(GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto() < 1000000){
						if(GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto() < 10){
							temp = "0" + GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto().ToString();
						}
						else{
							temp = GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto().ToString();
						}
					}
					else{
						temp = "∞";
					}
					GUI.Label(new Rect(sprPoderes.position.x, -sprPoderes.position.y, sprPoderes.width, sprPoderes.height), temp , ttf);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Chooses the scene and orientation from DailyInfo's game id; an id matching none of the four
	/// cases leaves loading false, so Update calls this again on the next frame.
	/// </summary>
	private void GoToCurrentGame()
	{
		if (loading)
			return;

		if (DailyInfo.Instance.idJuego == Games.WordWipe)
		{
			
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait ("WordWipe_Game");
			
			Destroy();
			loading = true;
		}
		else if (DailyInfo.Instance.idJuego == Games.WordCubes)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape ("Pelvilin_Game");
			
			Destroy();
			loading = true;
		}
		else if (DailyInfo.Instance.idJuego == Games.WordMatrix)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait ("WM_Game");
			
			Destroy();
			loading = true;
		}
		else if (DailyInfo.Instance.idJuego == Games.WordTrains)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape ("Trains_Game");
			
			Destroy();
			loading = true;
		}

	}
	
	/// <summary>
	/// Appends a dot every half second and clears the string when a fourth is added, cycling
	/// through empty, ".", ".." and "...".
	/// </summary>
	IEnumerator AnimateLoadingString()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			loadingString += ".";
			if (loadingString.Length > 3)
			{
				loadingString = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Sets nombreJuego, which OnGUI and the tournament share text show upper-cased.
	/// </summary>
	private void SetGameName()
	{
		switch (Games.WordCubes)
		{
		case Games.WordWipe:
			nombreJuego = "ENTRENO";
			break;
		case Games.WordCubes:
			nombreJuego = "LABERINTO";			
			break;
		case Games.WordMatrix:
			nombreJuego = "MOSAICO";			
			break;
		case Games.WordTrains:
			nombreJuego = "CARRERA";			
			break;			
		}
	}
	
	private IEnumerator changeProgress()
	{
		// Yielding 0 resumes on the next frame; the loop runs until it is stopped by name or the
		// object is deactivated.
		while (true)
		{
			yield return 0;
			// Advances a quarter of the bar per second and wraps at 1.0, so the bar fills every 4
			// seconds and starts again, e.g. 0.9 + 0.25 * 0.5 s = 1.025, which wraps to 0.025. The
			// null check covers frames after Destroy.
			if (progress != null)
				progress.value = (progress.value + 0.25f * Time.deltaTime) % 1.0f;
		}
	}
	
	void ShowPrompt(string mensaje){
		
		// Marks the idle-by-prompt flag before showing a one-button alert.
		GlobalData.Instance.idleByPrompt = true;
		string titulo = "Lo sentimos";
		EtceteraAndroid.showAlert (titulo, mensaje, "OK");
		
	}

	/// <summary>
	/// Subscribes GoToShop after showing the two-button alert; GoToShop unsubscribes on either
	/// answer, so each subscription handles one click.
	/// </summary>
	void ShowGoToShopPrompt(string mensaje){
		
		GlobalData.Instance.idleByPrompt = true;
		string[] temp = {"Si" , "No"};
		string titulo = GlobalData.Instance.GetInterfaceValue("we_sorry");
		EtceteraAndroid.showAlert (titulo, mensaje, "Si", "No");

		EtceteraAndroidManager.alertButtonClickedEvent += GoToShop;
		
	}

	void GoToShop(string button){
		// A "Si" answer starts the purchase of the maze item by its id; any other answer only
		// unsubscribes.
		if (button == "Si")
		{
			EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
			StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.idCompraLaberinto);
		}
		else
		{
			EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
		}
	}
	
}

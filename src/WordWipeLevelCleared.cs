/*
 * Shows an end-of-round result screen: it reports the result for tournament or contest play,
 * builds UIToolkit sprites and buttons from atlas_1, and draws text over them with immediate-mode
 * GUI. Initialize must run first; it updates and sends scores, picks currentRound and builds a
 * layout that changes with GameType and with win. Update then watches Escape, the contest timer
 * and infoRetriever, and uses the hidden flags of btnBack and btnReintentar as the state of the
 * contest waiting screen. Leaving the screen goes through Destroy, which frees the sprites
 * Initialize built and nulls the fields that OnGUI and Update test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WordWipeLevelCleared : MonoBehaviour
{
	
	public PubliManager publiManager;
	public GameObject powerSelector;
	public CNextLevelInfoRetriever infoRetriever;
	/// <summary>
	/// Polled every frame in Update; in contest play an active, ended timer sends the player on to
	/// the next game.
	/// </summary>
	public CTimer timerNextGame;
	public UIToolkit atlas_1;
	
	private UIButton btnNext,btnReintentar;
	private UIStateSprite sprPoderes;
	private UIStateSprite sprLoSentimos;
	private UIStateSprite contenedor;
	private UIStateSprite barraSuperior, barraInferior;
	private UIStateSprite logoLetris;
	private UIButton btnTwitter;	
	public UIButton btnBack, btnComprobar;
	private  UIStateSprite base_progress;
	private UIProgressBar progress;
	/// <summary>
	/// Label text drawn above the container and used in tweets; SetGameName fills it.
	/// </summary>
	private string nombreJuego;
	/// <summary>
	/// Round number counted from 1 in tournament play; values above 3 switch the screen to its
	/// final-round layout, and currentRound-1 is the index passed to getPuntosEntrenoTorneo.
	/// </summary>
	private int currentRound;
	private GameObject UICamera;
	/// <summary>
	/// Set once a scene change starts; it blocks Escape and repeated GoToCurrentGame calls, and
	/// makes OnGUI draw only the loading overlay.
	/// </summary>
	private bool loading;
	private bool win;
	public GUIStyle ttf;
	/// <summary>
	/// Cycled by AnimateLoadingString; OnGUI draws a fixed "Cargando..." label instead.
	/// </summary>
	private string loadingString;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	/// <summary>
	/// win says whether the round was cleared, and eraComprobacion marks a return from checking the
	/// answer, which must not count the win again or reset the round.
	/// </summary>
	public void Initialize (bool win,bool eraComprobacion)
	{
		publiManager.showBanner();
		this.win = win;
		// The power count and score only rise on a real win, not on a check, while results are
		// sent on both paths so the server always gets the latest state.
		if(this.win && !eraComprobacion)
		{
			if(GlobalData.Instance.gameType == GameType.Torneo)
			{
                DailyInfo.Instance.infoTorneo.powersInWordWipe++;
                DailyInfo.Instance.infoTorneo.ComputeScore(false);
				DailyInfo.Instance.SaveInfoTorneo();
                StartCoroutine(DailyInfo.Instance.SendResultsTorneo());
			}
			else
				if(GlobalData.Instance.gameType == GameType.Concurso)
			{
				DailyInfo.Instance.infoConcurso.powersInWordWipe++;
                DailyInfo.Instance.infoConcurso.ComputeScore(false);
				DailyInfo.Instance.SaveInfoConcurso();
                StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
			}
		}
		else
		{
			if(GlobalData.Instance.gameType == GameType.Torneo)
				StartCoroutine(DailyInfo.Instance.SendResultsTorneo());
			
			else
			if(GlobalData.Instance.gameType == GameType.Concurso)
			   StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
		}		

		// A contest whose current game is Letris skips this screen: the scene change starts at
		// once and no sprite is built, so loading must be true here to show the overlay and ignore
		// Escape.
		if(GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idJuego == Games.Letris)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");
			loading = true;
			return;
		}

		if(GlobalData.Instance.gameType == GameType.Concurso)
		{
			// Stopping by name before starting keeps a second Initialize from running two copies
			// of the animation.
			StopCoroutine("AnimateLoadingString");
			StartCoroutine("AnimateLoadingString");
		}

		// A tournament round is the stored count plus one, so a stored 2 gives "RONDA 3 de 3"; on
		// a check in tournament or training play currentRound keeps the value it had.
		if(GlobalData.Instance.gameType == GameType.Torneo && !eraComprobacion)
			currentRound = DailyInfo.Instance.infoTorneo.wordWipeRounds+1;
		else
		if(GlobalData.Instance.gameType == GameType.Concurso)
		{
			currentRound = DailyInfo.Instance.idRonda;
			// Starts the request whose result Update waits for through processingCall and
			// connectionError.
			infoRetriever.Initialize();
		}
		else
		if(!eraComprobacion)
			currentRound = 0;
		
		// The switch tests the constant Games.WordWipe, so nombreJuego is set to "ENTRENO" on
		// every call.
		SetGameName();
		
		barraSuperior = UIStateSprite.create(atlas_1,"barraVSuperior.png",0,0);
		barraSuperior.positionFromTop(0);
		
		logoLetris = UIStateSprite.create(atlas_1,"logo_letris.png",0,0);
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop(0.1f);
		
		barraInferior = UIStateSprite.create(atlas_1,"barraVSuperior.png",0,0);
		// Flips the top bar graphic about the x axis so the same image serves as the bottom bar;
		// the offset below is minus its own height as a screen fraction.
		barraInferior.eulerAngles = new Vector3(180,0,0);
		barraInferior.positionFromBottom(-barraInferior.height/Screen.height);		
		
		
		GlobalData.fitScreenWidth(barraInferior);
		GlobalData.fitScreenWidth(barraSuperior);
		
		contenedor = UIStateSprite.create(atlas_1, "recuadro_central.png", 0, 0);
		contenedor.positionFromTop(0.24f);
		
		btnComprobar = UIButton.create(atlas_1,"btnSmallVerde.png","btnSmallVerdeS.png",0,0);
		btnComprobar.parentUIObject = contenedor;
		btnComprobar.positionFromTop(0.75f);
		btnComprobar.onTouchUpInside+= btn_pressed;
		
		// Comprobar is only offered after a loss in training or tournament play; OnGUI draws its
		// caption under the same condition.
		btnComprobar.hidden = true;
		if(!win)
		{
			if(GlobalData.Instance.gameType == GameType.Entrenamiento || GlobalData.Instance.gameType == GameType.Torneo)
				btnComprobar.hidden = false;
		}
		
		btnBack = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png", 0, 0);
		btnBack.parentUIObject = barraSuperior;
		btnBack.positionFromTopLeft(0.1f,0.1f);
		btnBack.onTouchUpInside+= btn_pressed;
		
		btnTwitter = UIButton.create(atlas_1, "btn_twitter.png", "btn_twitterS.png", 0, 0);
		// Offset from the bottom as a screen fraction: 0.68 of the bottom bar height less the
		// button height, e.g. a 200 px bar, an 80 px button and a 1000 px screen give 0.136 - 0.08
		// = 0.056.
		btnTwitter.positionFromBottom( barraInferior.height/Screen.height*0.68f-btnTwitter.height/Screen.height );
		btnTwitter.position = new Vector3(btnTwitter.position.x,btnTwitter.position.y,btnTwitter.position.z- 1.5f);
		btnTwitter.onTouchUpInside+= btn_pressed_twitter;
		
		if(!GlobalData.Instance.isTwitterEnabled() || GlobalData.Instance.gameType == GameType.Entrenamiento )
			btnTwitter.hidden = true;
		
		
		// Kept so OnGUI can render the UI camera by hand after drawing its background texture.
		UICamera = GameObject.Find("UICamera");
		
		
		btnReintentar = UIButton.create(atlas_1,"btn_desconectar.png","btn_desconectar.png",0,0);
		btnReintentar.positionFromTop(0.6f);
		btnReintentar.onTouchUpInside+= btn_pressed;
		btnReintentar.hidden = true;
		
		
		if(!win)		
		{	
			// Only built after a loss, which is why Destroy checks it for null; OnGUI writes the
			// missed words inside its bounds.
			sprLoSentimos = UIStateSprite.create(atlas_1,"textbox.png",0,0);
			sprLoSentimos.parentUIObject = contenedor;
			sprLoSentimos.positionFromTop(0.45f);
		}
		
		// Contest play gets a progress bar and no btnNext; other modes get btnNext and no bar, and
		// Destroy mirrors this split.
		if(GlobalData.Instance.gameType == GameType.Concurso)
		{
			sprPoderes = UIStateSprite.create(atlas_1,"num_partidas.png",0,0);
			sprPoderes.parentUIObject = contenedor;
			sprPoderes.positionFromTop(0.5f);
			sprPoderes.hidden = true;
			
			base_progress = UIStateSprite.create(atlas_1,"progress_1.png",0,0);
			base_progress.parentUIObject =  contenedor;
			base_progress.positionFromTop(0.83f);
			
			
			progress = UIProgressBar.create(atlas_1,"progress_2.png",0,0,false,1);
			progress.parentUIObject =  contenedor;
			progress.positionFromTop(0.84f);
			// Overrides the offset set just above so the fill sits exactly on its base sprite.
			progress.position = base_progress.position;
			progress.resizeTextureOnChange = true;
			progress.value = 0;
			StartCoroutine("changeProgress");			
			
			// Everything starts hidden in contest play; with btnBack and btnReintentar both
			// hidden, Update knows the infoRetriever result has not been shown yet.
			btnReintentar.hidden = true;
			sprPoderes.hidden = true;
			base_progress.hidden = true;
			progress.hidden = true;
			btnBack.hidden = true;
			btnComprobar.hidden = true;
		}
		else
		{
			sprPoderes = UIStateSprite.create(atlas_1,"num_partidas.png",0,0);
			sprPoderes.parentUIObject = contenedor;
			sprPoderes.positionFromTop(0.6f);
			if(!win)
				sprPoderes.hidden = true;
			if(GlobalData.Instance.gameType == GameType.Torneo)
				sprPoderes.hidden = true;
			
			
			btnNext = UIButton.create(atlas_1,"btnPlay.png","btnPlayS.png",0,0);
			btnNext.parentUIObject = contenedor;
			btnNext.positionFromTop(1.05f);
			btnNext.onTouchUpInside+= btn_pressed;
		}
		
		// Past the third round there is no next round to play, so the next and retry controls stay
		// hidden; btnNext is skipped in contest play because it was never created there.
		if(currentRound > 3)
		{
			sprPoderes.hidden = true;
			if(GlobalData.Instance.gameType != GameType.Concurso)
				btnNext.hidden = true;
			
			btnReintentar.hidden = true;
		}
	}
	
	
	/// <summary>
	/// Builds a tweet with the score: contest play reads getPuntosConcurso on a loss and the
	/// "puntosTemp" preference on a win, other modes read the current round's points (index
	/// currentRound-1, so round 2 uses index 1). Winning tweets list all formed words
	/// comma-separated when there is more than one, else the single word.
	/// </summary>
	private void btn_pressed_twitter(UIButton btn)
	{
		if(GlobalData.Instance.gameType == GameType.Concurso)
		{
			if(!win)
			{
				GlobalData.Instance.sendByTwitter("Llevo conseguidos "+DailyInfo.Instance.getPuntosConcurso()+" puntos jugando en directo contra la televisión en #LETRIS FENLAVIA http://bit.ly/13bKeDu");
			}
			else
			{
				if(AcroTableSingleton.Instance.tablero.singleWords.Count>1)
					GlobalData.Instance.sendByTwitter("He conseguido "+PlayerPrefs.GetInt("puntosTemp",0)+
					                                  " puntos formando las palabras "+GlobalData.Instance.GetCommaSeparatedString(AcroTableSingleton.Instance.tablero.singleWords).ToUpper()+
					                                  " antes que el concursante de #LETRIS FENLAVIA http://bit.ly/13bKeDu");
				else
					GlobalData.Instance.sendByTwitter("He conseguido "+PlayerPrefs.GetInt("puntosTemp",0)+
					                                  " puntos formando la palabra "+AcroTableSingleton.Instance.tablero.singleWords[0].ToString().ToUpper()+
					                                  " antes que el concursante de #LETRIS FENLAVIA http://bit.ly/13bKeDu");
			}
		}
		else 
		{
			if(!win) 
			{
				GlobalData.Instance.sendByTwitter("He conseguido "+DailyInfo.Instance.getPuntosEntrenoTorneo(currentRound-1)+
				                                  " puntos en el "+nombreJuego.ToUpper()+" del torneo diario de #LETRIS FENLAVIA http://bit.ly/13bKeDu");
			} 
			else 
			{
				if(AcroTableSingleton.Instance.tablero.singleWords.Count>1)
					GlobalData.Instance.sendByTwitter("He conseguido "+DailyInfo.Instance.getPuntosEntrenoTorneo(currentRound-1)+
					                                  " puntos formando las palabras "+GlobalData.Instance.GetCommaSeparatedString(AcroTableSingleton.Instance.tablero.singleWords).ToUpper()+
					                                  " en el "+nombreJuego.ToUpper()+" del torneo diario de #LETRIS FENLAVIA http://bit.ly/13bKeDu");
				else
					GlobalData.Instance.sendByTwitter("He conseguido "+DailyInfo.Instance.getPuntosEntrenoTorneo(currentRound-1)+					                                  
					                                  " puntos formando la palabra "+AcroTableSingleton.Instance.tablero.singleWords[0].ToString().ToUpper()+
					                                  " en el "+nombreJuego.ToUpper()+" del torneo diario de #LETRIS FENLAVIA http://bit.ly/13bKeDu");
			}		
		}
    }
	
	/// <summary>
	/// Routes every button on this screen. Next and Comprobar show the board again and hide this
	/// screen. Back changes scene. Reintentar hides the controls and asks infoRetriever again, so
	/// that Update shows the new result.
	/// </summary>
	private void btn_pressed(UIButton btn)
	{
		// The Torneo and Entrenamiento branches for btnNext do the same thing; in contest play
		// btnNext does not exist, so no branch here handles it.
		if(btn == btnNext && GlobalData.Instance.gameType == GameType.Torneo)
		{
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound,0.8f);
			AcroTableSingleton.Instance.tablero.gameObject.SetActive(true);
			AcroTableSingleton.Instance.tablero.showMisionActual(false,false);			
			// Destroy runs while gameType still selects which sprites exist, and before the object
			// is deactivated.
			Destroy();
			gameObject.SetActive(false);
		}
		else
		if(btn == btnNext && GlobalData.Instance.gameType == GameType.Entrenamiento)
		{
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound,0.8f);
			AcroTableSingleton.Instance.tablero.gameObject.SetActive(true);
			AcroTableSingleton.Instance.tablero.showMisionActual(false,false);			
			Destroy();
			gameObject.SetActive(false);
		}
		else
		if(btn == btnBack)
		{
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound,0.8f);
			// Unlike the other exits, this one keeps the object active; loading makes OnGUI cover
			// the screen until the scene changes.
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Launcher_Main");
			loading = true;
			Destroy();			
		}
		else 
		if(btn ==  btnComprobar)
		{
			if(GlobalData.Instance.gameType == GameType.Torneo || GlobalData.Instance.gameType == GameType.Entrenamiento )
			{
				AcroTableSingleton.Instance.tablero.gameObject.SetActive(true);
				// The second argument is true here and false for btnNext, which is the only
				// difference between checking and moving on; this branch plays no sound.
				AcroTableSingleton.Instance.tablero.showMisionActual(false,true);			
				Destroy();
				gameObject.SetActive(false);
			}
		}
		else 
		if(btn == btnReintentar)
		{
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound,0.8f);
			// Hiding both btnBack and btnReintentar puts Update back into its waiting state, so
			// the next infoRetriever answer is handled again.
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
	/// Frees every sprite created by Initialize and nulls each field; a null btnBack then stops
	/// OnGUI from drawing labels and stops the contest branch of Update.
	/// </summary>
	private void Destroy()
	{
		btnTwitter.destroy();
		btnTwitter = null;
		logoLetris.destroy();
		logoLetris = null;
		barraInferior.destroy();
		barraInferior = null;
		barraSuperior.destroy();
		barraSuperior= null;
		btnBack.destroy();
		btnBack = null;
		btnComprobar.destroy();
		btnComprobar = null;
		contenedor.destroy();
		contenedor = null;
		sprPoderes.destroy();
		sprPoderes = null;
		btnReintentar.destroy();
		btnReintentar = null;
		if(sprLoSentimos != null)
		{
			sprLoSentimos.destroy();
			sprLoSentimos = null;
		}
		// Contest play built the progress sprites and no btnNext, other modes the reverse, so only
		// the sprites that exist are freed.
		if(GlobalData.Instance.gameType == GameType.Concurso)
		{
			base_progress.destroy();
			base_progress = null;
			progress.destroy();
			progress = null;
		}else
		{
			btnNext.destroy();
			btnNext = null;
		}	
	}
	
	
	void Update ()
	{
		// Escape acts as the back button unless a scene change has already begun.
		if(Input.GetKey(KeyCode.Escape) && !loading)
			btn_pressed(btnBack);
	
		else
		if((timerNextGame.isTimerActive && timerNextGame.ended) && GlobalData.Instance.gameType == GameType.Concurso)
		{
			GoToCurrentGame();
		}
		else
		if(GlobalData.Instance.gameType == GameType.Concurso && !infoRetriever.processingCall && btnBack != null && btnBack.hidden && btnReintentar.hidden)
		{			
			if(infoRetriever.connectionError == ConnectionError.None)
			{
				if(GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idJuego == Games.Letris)
				{
					MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");
					loading = true;
					return;
				}
				
				btnReintentar.hidden = true;
				btnBack.hidden = false;
				sprPoderes.hidden = true;
				base_progress.hidden = false;
				progress.hidden = false;
				// Restarting by name keeps one progress animation running.
				StopCoroutine("changeProgress");
				StartCoroutine("changeProgress");
			}
			else
			{	
				btnReintentar.hidden = false;
				btnBack.hidden = false;
				sprPoderes.hidden = true;
				base_progress.hidden = true;
				progress.hidden = true;
				StopCoroutine("changeProgress");
			}
		}
	}
	
	void OnGUI ()
	{
		// A depth of -1 puts this GUI in front of GUI drawn at higher depth values.
		GUI.depth = -1;
		// While loading or waiting for infoRetriever only the black layer, the logo and a loading
		// label are drawn, and nothing below runs.
		if(loading || infoRetriever.processingCall)
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.blackLayer);
			GUI.DrawTexture(new Rect(Screen.width/2-TextureManager.Instance.logo.width/2,Screen.height/2-TextureManager.Instance.logo.height/2,TextureManager.Instance.logo.width,TextureManager.Instance.logo.height),TextureManager.Instance.logo);	
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.normal.textColor = Color.white;
			GUI.Label(new Rect(Screen.width*0.2f,Screen.height*0.6f,Screen.width*0.6f,Screen.height*0.1f),"Cargando...",ttf);	
			return;
		}
		else
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.fondo_menus);
		}

		// A null btnBack means Destroy has run, so no sprite position below can be read.
		if(UICamera!=null && btnBack != null)
		{
			// Renders the UIToolkit sprites over the background texture just drawn, so the labels
			// that follow appear on top of the sprites.
			UICamera.camera.Render();
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
			ttf.alignment = TextAnchor.MiddleLeft;
			ttf.normal.textColor = Color.white;
			// Sprite y is negated to get a GUI y, because GUI rectangles grow downward from the
			// top of the screen.
			GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y-contenedor.height*0.1f,contenedor.width,contenedor.height*0.1f),nombreJuego.ToUpper(),ttf);
			
			if(!win)
			{
				if(GlobalData.Instance.gameType == GameType.Entrenamiento || GlobalData.Instance.gameType == GameType.Torneo )
				{
					ttf.alignment = TextAnchor.MiddleCenter;
					ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
					GUI.Label(new Rect(btnComprobar.position.x,-btnComprobar.position.y,btnComprobar.width,btnComprobar.height),"COMPROBAR",ttf);
				}
			}
			
			
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
			
			if(win)
			{
				ttf.alignment = TextAnchor.MiddleCenter;
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*1.1f);
				GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.15f,contenedor.width,contenedor.height*0.1f),"FELICIDADES",ttf);
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
			   	GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.3f,contenedor.width,contenedor.height*0.1f),"RONDA SUPERADA",ttf);
				if(GlobalData.Instance.gameType == GameType.Entrenamiento)
				GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.39f,contenedor.width,contenedor.height*0.1f),"PUNTOS: "+PlayerPrefs.GetInt("puntosTemp"),ttf);
			}			
			else
			{
				ttf.alignment = TextAnchor.MiddleCenter;
				ttf.fontSize = GlobalData.Instance.timerFontSize;
				GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.13f,contenedor.width,contenedor.height*0.1f),"LO SENTIMOS",ttf);
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.5f);
				// The caption is plural when the comma-separated word list has more than one
				// entry, e.g. "SOL,MAR" gives 2.
				if(AcroTableSingleton.Instance.tablero.currentWords.Split(',').Length > 1)
				GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.28f,contenedor.width,contenedor.height*0.1f),"LAS PALABRAS ERAN",ttf);
				else
				GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.28f,contenedor.width,contenedor.height*0.1f),"LA PALABRA ERA",ttf);

				ttf.fontSize = GlobalData.Instance.timerFontSize;
				ttf.normal.textColor = new Color(0.22f,0.232f,0.238f);
				GUI.Label(new Rect(sprLoSentimos.position.x,-sprLoSentimos.position.y,sprLoSentimos.width,sprLoSentimos.height*1.2f),AcroTableSingleton.Instance.tablero.currentWords.ToUpper(),ttf);
			}
			if(GlobalData.Instance.gameType == GameType.Torneo && currentRound>3)
			{
				ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize*1.2f);
				ttf.normal.textColor = Color.white;
				string valor = string.Empty;
				// Pads the points to two digits: 7 becomes "07" while 12 stays "12".
				if(DailyInfo.Instance.getPuntosEntrenoTorneo(currentRound-1) < 10)
					valor = "0"+DailyInfo.Instance.getPuntosEntrenoTorneo(currentRound-1);
				else
					valor = string.Empty+DailyInfo.Instance.getPuntosEntrenoTorneo(currentRound-1);
				if(win)
				{
					GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.48f,contenedor.width,contenedor.height*0.15f),"PUNTOS GANADOS: "+valor,ttf);
					GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.57f,contenedor.width,contenedor.height*0.15f),"TOTAL ENTRENO: "+DailyInfo.Instance.getPuntosEntrenoTorneoTotalUltimo(),ttf);
				}
			}
			
			
			if(GlobalData.Instance.gameType == GameType.Torneo && currentRound<=3)
			{
				ttf.fontSize = GlobalData.Instance.buttonFontSize;
				ttf.alignment = TextAnchor.MiddleRight;
				ttf.normal.textColor = Color.white;
					GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y-contenedor.height*0.1f,contenedor.width,contenedor.height*0.1f),"RONDA "+currentRound+" de 3",ttf);
			}
			
			
			
			// On a contest connection error only the retry caption is drawn and the method
			// returns, so the twitter hint is skipped.
			if(GlobalData.Instance.gameType == GameType.Concurso && infoRetriever.connectionError != ConnectionError.None)
			{
				ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize*1.0f);
				GUI.Label(new Rect(btnReintentar.position.x,-btnReintentar.position.y,btnReintentar.width,btnReintentar.height),"REINTENTAR",ttf);
				return;
			}
			else
			{
				ttf.alignment = TextAnchor.MiddleCenter;
				ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
				if(GlobalData.Instance.gameType == GameType.Torneo && currentRound<=3)
				{
					ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize*1.0f);
					GUI.Label(new Rect(btnNext.position.x,-btnNext.position.y,btnNext.width,btnNext.height*1.0f),"JUGAR RONDA",ttf);
				}
				else if(GlobalData.Instance.gameType == GameType.Entrenamiento)
				{
					ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize*1.0f);
					if(win)
					{
						GUI.Label(new Rect(btnNext.position.x,-btnNext.position.y,btnNext.width,btnNext.height*1.0f),"JUGAR RONDA",ttf);
					}
					else
					{					
						GUI.Label(new Rect(btnNext.position.x,-btnNext.position.y,btnNext.width,btnNext.height*1.0f),"PARTIDA NUEVA",ttf);
					}
				}
				else
				if(GlobalData.Instance.gameType == GameType.Concurso)
				{
					ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize*0.8f);
					ttf.normal.textColor = Color.white;
					// Placed one and a half bar heights above the progress bar.
					GUI.Label(new Rect(contenedor.position.x,-base_progress.position.y-base_progress.height*1.5f,contenedor.width,contenedor.height*0.1f),"ESPERANDO INICIO DE LA SIGUIENTE RONDA",ttf);
				}
			}
			
			// Same points block as the one for rounds past 3, so a tournament win shows the points
			// whatever the round.
			if(GlobalData.Instance.gameType == GameType.Torneo && currentRound<=3)
			{			
				ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize*1.2f);
				ttf.normal.textColor = Color.white;
				string valor = string.Empty;
				if(DailyInfo.Instance.getPuntosEntrenoTorneo(currentRound-1) < 10)
					valor = "0"+DailyInfo.Instance.getPuntosEntrenoTorneo(currentRound-1);
				else
					valor = string.Empty+DailyInfo.Instance.getPuntosEntrenoTorneo(currentRound-1);
				if(win)
				{
					GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.48f,contenedor.width,contenedor.height*0.15f),"PUNTOS GANADOS: "+valor,ttf);
					GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.57f,contenedor.width,contenedor.height*0.15f),"TOTAL ENTRENO: "+DailyInfo.Instance.getPuntosEntrenoTorneoTotalUltimo(),ttf);
				}
			}
			else
			if(GlobalData.Instance.gameType == GameType.Entrenamiento)
			{
				ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize*1.2f);
				ttf.normal.textColor = Color.black;
				string valor = string.Empty;
				// Training play has no limit on games, so the count sprite shows an infinity sign.
				valor = "∞";
				if(win)
				{
					GUI.Label(new Rect(sprPoderes.position.x,-sprPoderes.position.y,sprPoderes.width,sprPoderes.height),valor,ttf);
				}
			}
			
			
			
			ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
			// The hint under the twitter button only shows when the button is visible, which
			// Initialize rules out in training play.
			if(GlobalData.Instance.gameType == GameType.Torneo)
			{
				if(!btnTwitter.hidden)
				{
					ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize*0.55f);
					GUI.Label(new Rect(0,-btnTwitter.position.y+btnTwitter.height,Screen.width,btnTwitter.height*0.36f),"Twitea tu puntuación del "+nombreJuego.ToUpper(),ttf);
				}
			}
			else
			if(GlobalData.Instance.gameType == GameType.Concurso)
			{
				if(!btnTwitter.hidden)
				{
					ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize*0.55f);
					GUI.Label(new Rect(0,-btnTwitter.position.y+btnTwitter.height,Screen.width,btnTwitter.height*0.36f),"Twitea tu puntuación del concurso mientras esperas",ttf);
				}
			}
		}
	}
	
	/// <summary>
	/// Maps the current game to its scene and orientation; a game not listed here leaves loading
	/// false, so Update calls this again on the next frame.
	/// </summary>
	private void GoToCurrentGame()
	{	
		if(loading)
			return;
		if(DailyInfo.Instance.idJuego == Games.WordWipe)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
			Destroy();
			loading = true;
		}
		
		else
		if (DailyInfo.Instance.idJuego == Games.WordCubes)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
			Destroy();
			loading = true;
		}
		
		else
		if (DailyInfo.Instance.idJuego == Games.WordMatrix)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
			Destroy();
			loading = true;
		}
		else
		if (DailyInfo.Instance.idJuego == Games.WordTrains)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
			Destroy();
			loading = true;
		}
		
	}
	
	/// <summary>
	/// Adds a dot every half second and clears after three, cycling "", ".", "..", "...".
	/// </summary>
	private IEnumerator AnimateLoadingString()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			loadingString= loadingString + ".";
			if(loadingString.Length > 3 )
				loadingString = string.Empty;
		}
	}
	
	private void SetGameName ()
	{
		switch(Games.WordWipe)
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
	
	/// <summary>
	/// Runs once a frame and advances the bar a quarter per second modulo 1, so it loops every four
	/// seconds; e.g. 0.9 plus 0.25 × 0.5 s gives 1.025, which wraps to 0.025.
	/// </summary>
	private IEnumerator changeProgress()
	{
		while(true)
		{
			yield return 0;
			// Destroy nulls progress while this coroutine may still be running.
			if(progress!=null)
				progress.value = (progress.value + 0.25f*Time.deltaTime)%1;
		}
	}

	
	private void ShowPrompt(string mensaje)
	{
		GlobalData.Instance.idleByPrompt = true;
	}
	
	private void ShowGoToShopPrompt(string mensaje)
	{
		GlobalData.Instance.idleByPrompt = true;
		string[] labels = {GlobalData.Instance.GetInterfaceValue("yes"),GlobalData.Instance.GetInterfaceValue("no")};
		string title = GlobalData.Instance.GetInterfaceValue("we_sorry");
	}
	
	private void GoToShop(string button)
	{
		// The choice is matched by its localized label text, so only a button labelled with the
		// "yes" interface value leads to the shop.
		if(button == GlobalData.Instance.GetInterfaceValue("yes"))
		{
			loading = true;
			GlobalData.Instance.startInShop = true;
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Launcher_Main");
			Destroy();

		}
	}	
}

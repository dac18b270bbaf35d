/*
 * Shows the end-of-round screen after a board round and sends the player onward. Initialize takes
 * the round result. It records and sends scores for tournament and contest wins, works out the
 * round number, and builds the sprites and buttons, which vary with game type and result. OnGUI
 * paints a background, renders the UI camera and draws the text labels on top, or shows a loading
 * overlay while loading is set or the info retriever is busy. In contest mode, Update watches the
 * retriever and the next-game timer to show the progress bar or a retry button and to load the
 * next game's scene. The button handlers start a new board, go back to the launcher or offer the
 * shop, and Destroy frees the sprites and nulls their fields.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Start builds nothing, so the screen stays empty until a caller runs Initialize with the round
/// result; until then btnBack is null, which keeps Update and OnGUI away from sprites that do not
/// exist yet.
/// </summary>
public class CWM_LevelCleared : MonoBehaviour {
	
	public PubliManager publiManager;
	public GameObject powerSelector;
	public CNextLevelInfoRetriever infoRetriever;
	/// <summary>
	/// Only read in contest mode: once it is active and ended, Update loads the current game's
	/// scene.
	/// </summary>
	public CTimer timerNextGame;
	
	public UIToolkit atlas_1;
	
	private UIButton btnNext;
	private UIButton btnReintentar;
	private UIStateSprite sprPoderes;
	private UIStateSprite sprLoSentimos;
	private UIButton btnBack;
	private UIButton btnTwitter;
	private UIStateSprite contenedor;
	private UIStateSprite barraSuperior;
	private UIStateSprite barraInferior;
	private UIStateSprite logoLetris;
	private UIButton btnComprobar;
	private UIStateSprite base_progress;
	private UIProgressBar progress;
	
	private string nombreJuego;
	/// <summary>
	/// In a tournament this is the number of finished rounds plus one, so 4 means all three rounds
	/// are done; in a contest it is the round id from DailyInfo; otherwise it is 0. Score lookups
	/// use currentRound - 1.
	/// </summary>
	private int currentRound;
	private GameObject UICamera;
	/// <summary>
	/// Set once a scene change starts. It makes OnGUI draw the loading overlay, stops Escape from
	/// pressing back, and makes GoToCurrentGame return, so a scene load is requested only once.
	/// </summary>
	private bool loading;
	private bool win;
	
	public GUIStyle ttf;
	private string loadingString;
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Order matters here: scores are saved and sent before any layout is built, and the contest
	/// case for Games.Letris returns before any sprite exists.
	/// </summary>
	public void Initialize (bool win) {
		
		publiManager.showBanner();
		
		this.win = win;
		
		if (this.win) {
			if (GlobalData.Instance.gameType == GameType.Torneo) {
				// The tournament and contest win branches do the same four steps: bump the
				// counter, recompute the score, save locally, then send by coroutine. The send
				// runs over later frames, so the screen is built without waiting for it.
				DailyInfo.Instance.infoTorneo.powersInWordMatrix++;
				DailyInfo.Instance.infoTorneo.ComputeScore(false);
				DailyInfo.Instance.SaveInfoTorneo();
				StartCoroutine(DailyInfo.Instance.SendResultsTorneo());
			}
			else if (GlobalData.Instance.gameType == GameType.Concurso) {
				DailyInfo.Instance.infoConcurso.powersInWordMatrix++;
				DailyInfo.Instance.infoConcurso.ComputeScore(false);
				DailyInfo.Instance.SaveInfoConcurso();
				StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
			}
		}
		// A lost contest round sends the stored results too, as the other games' screens do.
		else if (GlobalData.Instance.gameType == GameType.Concurso) {
			StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
		}
		
		//Si estamos en el concurso y el juego es Letris
		if (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idJuego == Games.Letris) {
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");
			// No sprites exist on this path. Setting loading keeps the overlay up until the scene
			// changes and blocks both Escape and GoToCurrentGame, so Destroy never runs on the
			// null fields.
			loading = true;
			return;
		}
		
		//Si estamos en el concurso
		if (GlobalData.Instance.gameType == GameType.Concurso) {
			
			//Inicializamos animacion
			StopCoroutine("AnimateLoadingString");
			StartCoroutine("AnimateLoadingString");
		}
		
		//Determine current round depending on the type of game
		if (GlobalData.Instance.gameType == GameType.Torneo) {
			// Example: wordMatrixRounds 2 gives round 3, shown as "RONDA 3 de 3"; a value of 3
			// gives 4, which the checks below treat as the tournament being over.
			currentRound = DailyInfo.Instance.infoTorneo.wordMatrixRounds+1;
		}
		else if (GlobalData.Instance.gameType == GameType.Concurso) {
			currentRound = DailyInfo.Instance.idRonda;
			// Starts the request whose end Update detects through processingCall and
			// connectionError.
			infoRetriever.Initialize();
		}
		else
			currentRound = 0;
		
		SetGameName();
		
		barraSuperior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
		barraSuperior.positionFromTop(0);
		
		logoLetris = UIStateSprite.create(atlas_1, "logo_letris.png", 0, 0);
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop(0.1f);
		
		barraInferior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
		barraInferior.eulerAngles = new Vector3(180,0,0);
		// The lower bar reuses the upper bar's image, flipped 180 degrees about X, and is placed
		// with a negative offset equal to its own height as a fraction of the screen. Both bars
		// are then stretched to the screen width.
		barraInferior.positionFromBottom(-barraInferior.height/Screen.height);
		GlobalData.fitScreenWidth(barraInferior);
		GlobalData.fitScreenWidth(barraSuperior);
		
		contenedor = UIStateSprite.create(atlas_1, "recuadro_central.png", 0, 0);
		contenedor.positionFromTop(0.24f);
		
		btnTwitter = UIButton.create(atlas_1, "btn_twitter.png", "btn_twitterS.png", 0, 0);
		// Offset from the bottom by 68% of the lower bar's height minus the button's own height,
		// both as screen fractions, so the button sits over the lower bar. The z shift changes its
		// depth against the other sprites.
		btnTwitter.positionFromBottom(barraInferior.height/Screen.height*0.68f-btnTwitter.height/Screen.height);
		btnTwitter.position = new Vector3(btnTwitter.position.x, btnTwitter.position.y, btnTwitter.position.z - 1.5f);
		
		btnTwitter.onTouchUpInside += btn_pressed_twitter;
		
		// Hidden when sharing is off and always in training, so the share handler's non-contest
		// branch never runs in training.
		if (!GlobalData.Instance.isTwitterEnabled() || GlobalData.Instance.gameType == GameType.Entrenamiento)
			btnTwitter.hidden = true;
		
		// Starts hidden in every mode; only the error path in Update shows it.
		btnReintentar = UIButton.create(atlas_1, "btn_desconectar.png", "btn_desconectar.png", 0, 0);
		btnReintentar.positionFromTop(0.6f);
		btnReintentar.onTouchUpInside += btn_pressed;
		btnReintentar.hidden = true;
		
		btnComprobar = UIButton.create(atlas_1, "btnSmallVerde.png", "btnSmallVerdeS.png", 0, 0);
		btnComprobar.parentUIObject = contenedor;
		btnComprobar.positionFromTop(0.75f);
		btnComprobar.onTouchUpInside += btn_pressed;
		btnComprobar.hidden = true;
		// The check button appears only after a loss in training or in a tournament, and OnGUI
		// draws its COMPROBAR label under the same conditions.
		if (!win) {
			if (GlobalData.Instance.gameType == GameType.Entrenamiento || GlobalData.Instance.gameType == GameType.Torneo)
				btnComprobar.hidden = false;
		}
		
		btnBack = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png", 0, 0);
		btnBack.parentUIObject = barraSuperior;
		btnBack.positionFromTopLeft(0.1f, 0.1f);
		btnBack.onTouchUpInside += btn_pressed;
		
		if (!win) {
			// Created only on a loss, which is why Destroy null-checks it; OnGUI writes the
			// missing word over it.
			sprLoSentimos = UIStateSprite.create(atlas_1, "textbox.png", 0, 0);
			sprLoSentimos.parentUIObject = contenedor;
			sprLoSentimos.positionFromTop(0.45f);
		}
		
		//Si estamos en el concurso
		if (GlobalData.Instance.gameType == GameType.Concurso) {
			// Contest mode builds the progress bar instead of btnNext, so btnNext stays null
			// there. Everything interactive starts hidden until Update gets the retriever's
			// answer.
			sprPoderes = UIStateSprite.create(atlas_1, "num_partidas.png", 0, 0);
			sprPoderes.parentUIObject = contenedor;
			sprPoderes.positionFromTop(0.5f);
			sprPoderes.hidden = true;
			
			base_progress = UIStateSprite.create(atlas_1, "progress_1.png", 0, 0);
			base_progress.parentUIObject = contenedor;
			base_progress.positionFromTop(0.83f);
			
			progress = UIProgressBar.create(atlas_1, "progress_2.png", 0, 0, false, 1);
			progress.parentUIObject = contenedor;
			progress.positionFromTop(0.84f);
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
		} else {
			sprPoderes = UIStateSprite.create(atlas_1, "num_partidas.png", 0, 0);
			sprPoderes.parentUIObject = contenedor;
			sprPoderes.positionFromTop(0.6f);
			// Outside contests it stays visible only after a win that is not in a tournament;
			// OnGUI prints the remaining training count on it.
			if (!win)
				sprPoderes.hidden = true;
			if (GlobalData.Instance.gameType == GameType.Torneo)
				sprPoderes.hidden = true;
			
			btnNext = UIButton.create(atlas_1, "btnPlay.png", "btnPlayS.png", 0, 0);
			btnNext.parentUIObject = contenedor;
			btnNext.positionFromTop(1.05f);
			btnNext.onTouchUpInside += btn_pressed;
		}
		
		//Si hay más de 3 rondas hemos terminado
		if (currentRound > 3) {
			// btnNext does not exist in contest mode, hence the type check before hiding it; in a
			// tournament, round 4 hides it.
			sprPoderes.hidden = true;
			if (GlobalData.Instance.gameType != GameType.Concurso)
				btnNext.hidden = true;
		}
		
		// Looked up by name. OnGUI renders this camera by hand and skips the sprites and labels
		// while it is null.
		UICamera = GameObject.Find ("UICamera");
	}
	
	/// <summary>
	/// Raises the button touched event.
	/// </summary>
	void btn_pressed_twitter(UIButton btn) {
		
		//Round score of user in games
		if (GlobalData.Instance.gameType == GameType.Concurso) {
			
			if (!win) {
				GlobalData.Instance.sendByTwitter("Llevo conseguidos " + DailyInfo.Instance.getPuntosConcurso()
					+ " puntos jugando en directo contra la televisión en #LETRIS FENLAVIA http://app.example/letris");
			} 
			else {
				// Send word in mosaico
				GlobalData.Instance.sendByTwitter("He conseguido en el MOSAICO " + PlayerPrefs.GetInt("puntosTemp", 0)
					+ " puntos formando la palabra " + WMTablero.Instance.Tablero.word.currentWord.ToUpper() 
					+ " antes que el concursante de #LETRIS FENLAVIA http://app.example/letris");
			}
		}
		//Round score of user in tournament games
		else {
			if(!win) {
				GlobalData.Instance.sendByTwitter("He conseguido " 
					+ DailyInfo.Instance.getPuntosMosaicoTorneo(currentRound - 1)
					+ " puntos en la ronda " + (currentRound - 1) + " del " + nombreJuego.ToUpper() 
					+ " del torneo diario de #Letris FENLAVIA http://app.example/letris");
			} 
			else {
				GlobalData.Instance.sendByTwitter("He conseguido " 
					+ DailyInfo.Instance.getPuntosMosaicoTorneo(currentRound - 1)
					+ " puntos formando la palabra " + WMTablero.Instance.Tablero.word.currentWord.ToUpper() + " en el "
					+ nombreJuego.ToUpper() +" del torneo diario de #LETRIS FENLAVIA http://app.example/letris");
			}
		}
	}		

	/// <summary>
	/// Raises the button touched event.
	/// </summary>
	void btn_pressed(UIButton btn) {
		
		//Next
		if(btn == btnNext && GlobalData.Instance.gameType == GameType.Torneo) {
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			WMTablero.Instance.Tablero.StartNewTablero(false);
			Destroy();
			gameObject.SetActive(false);
		}
		else if(btn == btnNext && GlobalData.Instance.gameType == GameType.Entrenamiento){
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			// Example: with 3 training runs left, the count drops to 2 and a board starts; at 0,
			// the shop prompt appears and the screen stays as it is.
			if(GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico() > 0) {
				GlobalData.Instance.setCantidadDeEntrenamientosMosaico(GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico() - 1);
				WMTablero.Instance.Tablero.StartNewTablero(false);
				Destroy();
				gameObject.SetActive(false);
			} else {
				ShowGoToShopPrompt("No tienes m\u00e1s entrenamientos del modo Mos\u00e1ico. \u00bfDeseas tener entrenamientos ilimitados de este modo?");
			}
		}
		else if(btn == btnBack) {
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Launcher_Main");
			loading = true;
			Destroy();
		}
		else if(btn == btnComprobar && (GlobalData.Instance.gameType == GameType.Torneo || GlobalData.Instance.gameType == GameType.Entrenamiento)) {
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			WMTablero.Instance.Tablero.StartNewTablero(true);
			Destroy();
			gameObject.SetActive(false);
		}
		
		//Reintentar
		else if(btn == btnReintentar) {
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			// Puts the contest screen back into its waiting state, with back and retry both
			// hidden. That is the condition Update waits for before it reads the new retriever
			// result.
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
	/// Mirrors what Initialize created: sprLoSentimos exists only after a loss, the progress pair
	/// only in contest mode, and btnNext only outside it. It dereferences every field it then
	/// nulls, so it must run at most once per Initialize.
	/// </summary>
	void Destroy() {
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
		
		btnComprobar.destroy();
		btnComprobar = null;
		
		btnBack.destroy();
		btnBack = null;
		
		sprPoderes.destroy();
		sprPoderes = null;
		
		btnReintentar.destroy();
		btnReintentar = null;
		
		if (sprLoSentimos != null) {
			sprLoSentimos.destroy();
			sprLoSentimos = null;
		}
		
		if (GlobalData.Instance.gameType == GameType.Concurso) {
			base_progress.destroy();
			base_progress = null;
			
			progress.destroy();
			progress = null;
		} else {
			btnNext.destroy();
			btnNext = null;
		}
	}
	
	void Update() {
		// Escape acts as the back button unless a load is already under way.
		if (Input.GetKey (KeyCode.Escape) && !loading) {
			btn_pressed(btnBack);
		}
		// The timer check comes before the retriever handling, and GoToCurrentGame ignores repeat
		// calls once loading is set.
		if (timerNextGame.isTimerActive && timerNextGame.ended && GlobalData.Instance.gameType == GameType.Concurso) {
			GoToCurrentGame();
		} else {
			// This block acts once per retriever call. It waits until the call finishes while back
			// and retry are both hidden, and each outcome unhides back, so later frames skip it
			// until retry hides them again. The btnBack null check skips it after Destroy and on
			// the path where no sprites were built.
			if (GlobalData.Instance.gameType == GameType.Concurso && !infoRetriever.processingCall && btnBack != null && btnBack.hidden && btnReintentar.hidden) {
				if (infoRetriever.connectionError == ConnectionError.None) {
					// For this game id the player goes to the power selector instead of seeing the
					// progress bar.
					if (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idJuego == Games.Letris) {
						MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");
						loading = true;
					} else {
						btnReintentar.hidden = true;
						btnBack.hidden = false;
						sprPoderes.hidden = true;
						base_progress.hidden = false;
						progress.hidden = false;
						// changeProgress is started by name, so StopCoroutine("changeProgress") on
						// the error path can stop it. Initialize has already started one, so it is
						// stopped first and only one copy advances the bar.
						StopCoroutine("changeProgress");
						StartCoroutine("changeProgress");
					}
				} else {
					// On error, retry and back appear and the bar's coroutine is stopped; OnGUI
					// then labels the retry button.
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
	
	void OnGUI () {
		// A lower GUI.depth draws this script's GUI above scripts with a higher depth.
		GUI.depth = -1;
		// Overlay path: a black layer, a centred logo and a loading label. Example: a 256-pixel
		// logo on a 1080-pixel-wide screen starts at x = 540 - 128 = 412.
		if (loading || infoRetriever.processingCall) {
			GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
			GUI.DrawTexture(new Rect(Screen.width / 2.0f - TextureManager.Instance.logo.width / 2, 
				Screen.height / 2.0f - TextureManager.Instance.logo.height / 2, 
				TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), 
				TextureManager.Instance.logo);
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
			ttf.alignment = TextAnchor.MiddleCenter; 
			ttf.normal.textColor = Color.white;
			GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.6f, Screen.width*0.6f, Screen.height*0.1f), "Cargando...", ttf);
		} else {
			// The background is painted first, then the UI camera is rendered so the sprites land
			// over it, then the labels go on top. Each label rect negates the sprite's y to get
			// its GUI top.
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);
			if (UICamera != null) {
				// A null btnBack means Destroy has run or Initialize never built the sprites.
				if (btnBack != null) {
					UICamera.camera.Render();
					
					//Game label
					ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
					ttf.alignment = TextAnchor.MiddleLeft;
					ttf.normal.textColor = Color.white;
					GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y-contenedor.height*0.1f,contenedor.width,contenedor.height*0.1f), nombreJuego.ToUpper(), ttf);
					
					//Texto con boton comprobar
					if (!win) {
						if (GlobalData.Instance.gameType == GameType.Entrenamiento || GlobalData.Instance.gameType == GameType.Torneo) {
							ttf.alignment = TextAnchor.MiddleCenter;
							ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
							GUI.Label(new Rect (btnComprobar.position.x,-btnComprobar.position.y,btnComprobar.width,btnComprobar.height), "COMPROBAR", ttf);
						}
					}
					
					//Next, comun para los tipos de juego
					ttf.alignment = TextAnchor.MiddleCenter;
					ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
					
					if (win) {
						//Enhorabuena
						ttf.alignment = TextAnchor.MiddleCenter;
						ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 1.1f);
						GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y+contenedor.height*0.15f,contenedor.width,contenedor.height*0.1f), "FELICIDADES", ttf);
						
						//Round superada
						ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
						GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y+contenedor.height*0.3f,contenedor.width,contenedor.height*0.1f), "RONDA SUPERADA", ttf);
						
						//En el modo entrenamiento mostramos tambien los puntos ganados
						if (GlobalData.Instance.gameType == GameType.Entrenamiento) {
							GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y+contenedor.height*0.39f,contenedor.width,contenedor.height*0.1f), "PUNTOS: " + PlayerPrefs.GetInt("puntosTemp"), ttf);
						}
					}
					else {
						//Lo sentimos
						ttf.alignment = TextAnchor.MiddleCenter;
						ttf.fontSize = GlobalData.Instance.timerFontSize;
						GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y+contenedor.height*0.13f,contenedor.width,contenedor.height*0.1f), "LO SENTIMOS", ttf);
						
						//La palabra era
						ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.5f);
						GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y+contenedor.height*0.28f,contenedor.width,contenedor.height*0.1f), "LA PALABRA ERA", ttf);
						
						//(Palabra a adivinar)
						ttf.fontSize = GlobalData.Instance.timerFontSize;
						ttf.normal.textColor = new Color(0.220f, 0.232f, 0.238f);
						GUI.Label(new Rect (sprLoSentimos.position.x,-sprLoSentimos.position.y,sprLoSentimos.width,sprLoSentimos.height*1.2f), WMTablero.Instance.Tablero.word.currentWord.ToUpper(), ttf);
					}
					
					//Torneo caso rondas terminadas
					if (GlobalData.Instance.gameType == GameType.Torneo && currentRound > 3) {
						// currentRound above 3 means the three tournament rounds are over; the
						// score shown is that of the last finished round.
						sprPoderes.hidden = true;
						
						//Puntos we
						ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize*1.2f);
						ttf.normal.textColor = Color.white;
						string puntosConvertidos = string.Empty;
						// Scores under 10 get a leading zero: 7 shows as "07" and 12 as "12".
						if(DailyInfo.Instance.getPuntosMosaicoTorneo(currentRound-1) < 10) {
							puntosConvertidos = "0" + DailyInfo.Instance.getPuntosMosaicoTorneo(currentRound-1).ToString();
						} else {
							puntosConvertidos = DailyInfo.Instance.getPuntosMosaicoTorneo(currentRound-1).ToString();
						}
						
						if (win) {
							GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y+contenedor.height*0.48f, contenedor.width, contenedor.height*0.15f), "PUNTOS GANADOS: " + puntosConvertidos, ttf);
							GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y+contenedor.height*0.57f, contenedor.width, contenedor.height*0.15f), "TOTAL MOSAICO: " + DailyInfo.Instance.getPuntosMosaicoTorneoTotalUltimo(), ttf);
						}
					}
					//Torneo caso rondas no terminadas
					if (GlobalData.Instance.gameType == GameType.Torneo && currentRound <= 3) {
						ttf.fontSize = GlobalData.Instance.buttonFontSize;
						ttf.alignment = TextAnchor.MiddleRight;
						ttf.normal.textColor = Color.white;
						GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y-contenedor.height*0.1f, contenedor.width, contenedor.height*0.1f), "RONDA " + currentRound.ToString() + " de 3", ttf);
					}
					
					// A contest error puts REINTENTAR on the retry button instead of the
					// mode-specific labels below.
					if (GlobalData.Instance.gameType == GameType.Concurso && infoRetriever.connectionError != ConnectionError.None) {
						ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
						GUI.Label(new Rect (btnReintentar.position.x,-btnReintentar.position.y,btnReintentar.width,btnReintentar.height*0.8f), "REINTENTAR", ttf);
					} else {
						ttf.alignment = TextAnchor.MiddleCenter;
						ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
						if (GlobalData.Instance.gameType == GameType.Torneo && currentRound <= 3) {
							ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 1.0f);
							GUI.Label(new Rect (btnNext.position.x,-btnNext.position.y,btnNext.width,btnNext.height*1.0f), "JUGAR RONDA", ttf);
						} else if (GlobalData.Instance.gameType == GameType.Entrenamiento) {
							ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 1.0f);
							GUI.Label(new Rect (btnNext.position.x,-btnNext.position.y,btnNext.width,btnNext.height*1.0f), "JUGAR RONDA", ttf);
						} else if (GlobalData.Instance.gameType == GameType.Concurso) {
							ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize*0.8f);
							ttf.normal.textColor = Color.white;
							GUI.Label(new Rect (contenedor.position.x,-base_progress.position.y-base_progress.height*1.5f, contenedor.width, contenedor.height*0.1f), 
								"ESPERANDO INICIO DE LA SIGUIENTE RONDA", ttf);
						}

						// The same score labels as in the finished case, shown while rounds
						// remain.
						if (GlobalData.Instance.gameType == GameType.Torneo && currentRound <= 3) {
							//Torneo caso rondas no terminadas
							sprPoderes.hidden = true;
							
							//Puntos we
							ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize*1.2f);
							ttf.normal.textColor = Color.white;
							string puntosConvertidos = string.Empty;
							
							if(DailyInfo.Instance.getPuntosMosaicoTorneo(currentRound-1) < 10)
								puntosConvertidos = "0" + DailyInfo.Instance.getPuntosMosaicoTorneo(currentRound-1).ToString();
							else
								puntosConvertidos = DailyInfo.Instance.getPuntosMosaicoTorneo(currentRound-1).ToString();
						
							if (win) {
								GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y+contenedor.height*0.48f, contenedor.width, contenedor.height*0.15f), "PUNTOS GANADOS: " + puntosConvertidos, ttf);
								GUI.Label(new Rect (contenedor.position.x,-contenedor.position.y+contenedor.height*0.57f, contenedor.width, contenedor.height*0.15f), "TOTAL MOSAICO: " + DailyInfo.Instance.getPuntosMosaicoTorneoTotalUltimo(), ttf);
							}
						} else if (GlobalData.Instance.gameType == GameType.Entrenamiento) {
							string numPartidasMosaico = string.Empty;
							
							// Counts of one million or more show as the infinity sign; smaller
							// counts are padded to two digits, so 5 shows as "05".
							if(GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico() < 1000000) {
								if(GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico() < 10)
									numPartidasMosaico = "0" + GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico().ToString();
								else
									numPartidasMosaico = GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico().ToString();
							} else {
								numPartidasMosaico = "\u221E";
							}
							
							// Drawn over sprPoderes only on a win, matching when Initialize leaves
							// that sprite visible.
							if (win) {
								GUI.Label(new Rect (sprPoderes.position.x,-sprPoderes.position.y, sprPoderes.width, sprPoderes.height), numPartidasMosaico, ttf);
							}
						}
						
						ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
						if (GlobalData.Instance.gameType == GameType.Torneo) {
							// The share caption under the button is drawn only while the button is
							// visible.
							if(!btnTwitter.hidden) {
								ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.55f);
								GUI.Label(new Rect (0,-btnTwitter.position.y+btnTwitter.height,Screen.width,btnTwitter.height*0.36f), "Twitea tu puntuación del " + nombreJuego.ToUpper(), ttf);
							}
						} else if (GlobalData.Instance.gameType == GameType.Concurso)
							if(!btnTwitter.hidden) {
								ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.55f);
								GUI.Label(new Rect (0,-btnTwitter.position.y+btnTwitter.height,Screen.width,btnTwitter.height*0.36f), "Twitea tu puntuación del concurso mientras esperas", ttf);
							}
						}
				}
			}
		}
	}
	
	/// <summary>
	/// Loads the scene for DailyInfo's current game id with the matching orientation, frees the
	/// sprites and sets loading. An id outside these four does nothing, and Update calls again on
	/// the next frame while the timer stays ended.
	/// </summary>
	private void GoToCurrentGame() {
		if (loading)
			return;
		if (DailyInfo.Instance.idJuego == Games.WordWipe) {
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
			Destroy();
			loading = true;
		} else if (DailyInfo.Instance.idJuego == Games.WordCubes) {
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
			Destroy();
			loading = true;
		} else if (DailyInfo.Instance.idJuego == Games.WordMatrix) {
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
			Destroy();
			loading = true;
		}
		else if (DailyInfo.Instance.idJuego == Games.WordTrains) {
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
			Destroy();
			loading = true;
		}
	}
	
	IEnumerator AnimateLoadingString() {
		while(true) 
		{
			yield return new WaitForSeconds(0.5f);
			loadingString += ".";
			if(loadingString.Length > 3)
				loadingString = string.Empty;
		}
	}
	
	/// <summary>
	/// Sets nombreJuego, which is used in the header label, the tournament captions and the shared
	/// messages.
	/// </summary>
	private void SetGameName() {
		switch (Games.WordMatrix) {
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
	
	private IEnumerator changeProgress() {
		while(true) {
			// Yielding 0 waits one frame, so each step scales with that frame's Time.deltaTime.
			yield return 0;
			// The bar fills at 0.25 per second and wraps at 1, so it runs a full loop every 4
			// seconds for as long as the coroutine is alive. The null check covers frames after
			// Destroy.
			if (progress != null)
				progress.value = (progress.value + 0.25f * Time.deltaTime) % 1f;
		}
	}
	
	private void ShowPrompt(string mensaje) {
		GlobalData.Instance.idleByPrompt = true;
		string gotoFromPrompt = "Lo sentimos";
		EtceteraAndroid.showAlert(gotoFromPrompt, mensaje, "OK");
	}
	
	/// <summary>
	/// Shows a yes/no alert titled with the interface text for "we_sorry" and subscribes GoToShop
	/// to the click event. GoToShop removes itself on either answer, so each prompt adds one
	/// handler and the next click removes it.
	/// </summary>
	private void ShowGoToShopPrompt(string mensaje) {
		GlobalData.Instance.idleByPrompt = true;
		
		string msg = GlobalData.Instance.GetInterfaceValue("we_sorry");
		EtceteraAndroid.showAlert(msg, mensaje, "Si" , "No" );
		EtceteraAndroidManager.alertButtonClickedEvent += GoToShop;
	}
	
	private void GoToShop(string button) {
		// Compares against the same "Si" label passed to showAlert; any other answer only
		// unsubscribes.
		if(button == "Si") {
			EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
			StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.idCompraMosaico);
		} else {
			EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
		}
	}
} // end of class CWM_LevelCleared

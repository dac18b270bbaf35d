/*
 * Shows the result screen after a word-trains race round and decides what happens next. Initialize
 * records a win in the tournament or contest data and sends results. It then either jumps to the
 * power selector (contest Letris) or builds the UIToolkit sprites and buttons. Update and OnGUI
 * share the win, currentRound, loading and sprite fields: OnGUI writes the texts over the sprites,
 * while in contest mode Update watches infoRetriever and timerNextGame to show the progress bar or
 * retry button and to load the next game. Destroy frees the sprites on the back, play and
 * next-game paths.
 */
using System;
using System.Collections;
using UnityEngine;

public class CTrainsLevelCleared : MonoBehaviour
{
	public PubliManager publiManager;

	public UIToolkit atlas_1;

	public GameObject powerSelector;

	/// <summary>
	/// Only used in contest mode: Initialize and the retry button start it, and Update reads
	/// processingCall and connectionError to choose what to show.
	/// </summary>
	public CNextLevelInfoRetriever infoRetriever;

	private UIButton btnNext;

	private UIButton btnReintentar;

	private UIStateSprite sprPoderes;

	private UIStateSprite sprLoSentimos;

	private UIButton btnBack;

	private UIButton btnTwitter;

	private UIStateSprite base_progress;

	private UIProgressBar progress;

	private UIStateSprite contenedor;

	private UIStateSprite barraSuperior;

	private UIStateSprite barraInferior;

	private UIStateSprite logoLetris;

	/// <summary>
	/// In contest mode, Update loads the current game once this timer is active and has ended.
	/// </summary>
	public CTimer timerNextGame;

	private string nombreJuego;

	/// <summary>
	/// In tournament mode this is the round about to be played, so currentRound - 1 is the round
	/// just finished; in contest mode it is DailyInfo's idRonda.
	/// </summary>
	private int currentRound;

	private GameObject UICamera;

	/// <summary>
	/// Once true, OnGUI draws only the black loading layer, and Escape and GoToCurrentGame stop
	/// reacting, so a scene change is requested only once.
	/// </summary>
	private bool loading;

	private bool win;

	public GUIStyle ttf;

	private string loadingString;

	private void Start()
	{
	}

	/// <summary>
	/// Must run before the first Update or OnGUI that needs the sprites, because those methods read
	/// fields that are only assigned here.
	/// </summary>
	public void Initialize(bool win)
	{
		publiManager.showBanner();
		this.win = win;
		// A win adds one to powersInWordTrains for the current mode, recomputes and saves the
		// score, then sends it; entrenamiento mode records nothing.
		if (this.win)
		{
			if (GlobalData.Instance.gameType == GameType.Torneo)
			{
				DailyInfo.Instance.infoTorneo.powersInWordTrains++;
				DailyInfo.Instance.infoTorneo.ComputeScore(false);
				DailyInfo.Instance.SaveInfoTorneo();
				StartCoroutine(DailyInfo.Instance.SendResultsTorneo());
			}
			else if (GlobalData.Instance.gameType == GameType.Concurso)
			{
				DailyInfo.Instance.infoConcurso.powersInWordTrains++;
				DailyInfo.Instance.infoConcurso.ComputeScore(false);
				DailyInfo.Instance.SaveInfoConcurso();
				StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
			}
		}
		else if (GlobalData.Instance.gameType == GameType.Torneo)
		{
			// A loss only sends the results, leaving powersInWordTrains and the stored score as
			// they are.
			StartCoroutine(DailyInfo.Instance.SendResultsTorneo());
		}
		else if (GlobalData.Instance.gameType == GameType.Concurso)
		{
			StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
		}

		// Contest Letris skips the whole result screen: no sprites are created, and loading stays
		// true so OnGUI shows only the loading layer.
		if (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idJuego == Games.Letris)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");
			loading = true;
		}
		else
		{
			if (GlobalData.Instance.gameType == GameType.Concurso)
			{
				// Stopping by name first keeps a single loop running if Initialize is called
				// again.
				StopCoroutine("AnimateLoadingString");
				StartCoroutine("AnimateLoadingString");
			}
			if (GlobalData.Instance.gameType == GameType.Torneo)
			{
				// For example, wordTrainsRounds 2 gives currentRound 3, which later hides the play
				// button.
				currentRound = DailyInfo.Instance.infoTorneo.wordTrainsRounds + 1;
			}
			else if (GlobalData.Instance.gameType == GameType.Concurso)
			{
				currentRound = DailyInfo.Instance.idRonda;
				infoRetriever.Initialize();
			}
			SetGameName();
			barraSuperior = UIStateSprite.create(atlas_1, "barraHSuerior.png");
			barraSuperior.positionFromTop(0f);
			logoLetris = UIStateSprite.create(atlas_1, "logo_letris.png");
			logoLetris.parentUIObject = barraSuperior;
			logoLetris.positionFromTop(0.1f);
			barraInferior = UIStateSprite.create(atlas_1, "barraHSuerior.png");
			barraInferior.eulerAngles = new Vector3(180f, 0f, 0f);
			// The offset is minus the bar's own height as a fraction of the screen, for example
			// height 100 on a 1000 pixel screen gives -0.1.
			barraInferior.positionFromBottom((0f - barraInferior.height) / (float)Screen.height);
			barraInferior.hidden = true;
			GlobalData.fitScreenWidth(barraInferior);
			GlobalData.fitScreenWidth(barraSuperior);
			contenedor = UIStateSprite.create(atlas_1, "recuadro_central.png");
			// The box starts one and a quarter top-bar heights down: a 120 pixel bar on a 960
			// pixel screen gives 0.125 + 0.03125 = 0.15625.
			contenedor.positionFromTop(barraSuperior.height / (float)Screen.height + barraSuperior.height / (float)Screen.height * 0.25f);
			contenedor.scale = new Vector3(1f, 0.55f, 1f);
			btnBack = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png");
			btnBack.parentUIObject = barraSuperior;
			btnBack.positionFromTopLeft(0.1f, 0.1f);
			btnBack.onTouchUpInside += btn_pressed;
			btnTwitter = UIButton.create(atlas_1, "btn_twitter.png", "btn_twitterS.png");
			btnTwitter.parentUIObject = barraSuperior;
			btnTwitter.positionFromTopRight(0.1f, 0.1f);
			btnTwitter.onTouchUpInside += btn_pressed_twitter;
			// The share button stays hidden when the platform reports sharing disabled, and always
			// in entrenamiento mode.
			if (!GlobalData.Instance.isTwitterEnabled() || GlobalData.Instance.gameType == GameType.Entrenamiento)
			{
				btnTwitter.hidden = true;
			}
			UICamera = GameObject.Find("UICamera");
			btnReintentar = UIButton.create(atlas_1, "btn_desconectar.png", "btn_desconectar.png");
			btnReintentar.positionFromTop(0.6f);
			btnReintentar.onTouchUpInside += btn_pressed;
			btnReintentar.hidden = true;
			// The sorry sprite only exists after a loss, which is why Destroy checks it for null.
			if (!win)
			{
				sprLoSentimos = UIStateSprite.create(atlas_1, "textbox.png");
				sprLoSentimos.positionFromTop(0.37f);
				sprLoSentimos.hidden = true;
			}
			// Contest mode gets a progress bar instead of a play button; everything starts hidden
			// and Update reveals the right controls once infoRetriever finishes.
			if (GlobalData.Instance.gameType == GameType.Concurso)
			{
				sprPoderes = UIStateSprite.create(atlas_1, "num_partidas.png");
				sprPoderes.parentUIObject = contenedor;
				sprPoderes.positionFromTop(0.5f);
				sprPoderes.hidden = true;
				base_progress = UIStateSprite.create(atlas_1, "progress_1.png");
				base_progress.parentUIObject = contenedor;
				base_progress.positionFromTop(0.85f);
				progress = UIProgressBar.create(atlas_1, "progress_2.png");
				progress.parentUIObject = contenedor;
				progress.positionFromTop(0.86f);
				// The bar is placed exactly over its background sprite so it fills inside it.
				progress.position = base_progress.position;
				progress.resizeTextureOnChange = true;
				progress.value = 0f;
				StartCoroutine("changeProgress");
				btnReintentar.hidden = true;
				sprPoderes.hidden = true;
				base_progress.hidden = true;
				progress.hidden = true;
				btnBack.hidden = true;
			}
			else
			{
				// Tournament and entrenamiento modes reuse sprPoderes as the box behind the score
				// or training counter; in the tournament it starts hidden.
				sprPoderes = UIStateSprite.create(atlas_1, "num_partidas.png");
				sprPoderes.parentUIObject = contenedor;
				sprPoderes.positionFromTop(0.5f);
				if (GlobalData.Instance.gameType == GameType.Torneo)
				{
					sprPoderes.hidden = true;
				}
				btnNext = UIButton.create(atlas_1, "btnPlay.png", "btnPlayS.png");
				btnNext.parentUIObject = contenedor;
				btnNext.positionFromTop(1.05f);
				btnNext.onTouchUpInside += btn_pressed;
			}
			// After round 2 the tournament is over, so the play button and the counter sprite are
			// hidden. In Concurso btnNext is null here, so it is skipped there.
			if (currentRound > 2)
			{
				sprPoderes.hidden = true;
				if (GlobalData.Instance.gameType != GameType.Concurso)
				{
					btnNext.hidden = true;
				}
			}
		}
	}

	private void btn_pressed_twitter(UIButton btn)
	{
		if (GlobalData.Instance.gameType == GameType.Concurso)
		{
			GlobalData.Instance.sendByTwitter("He conseguido " + PlayerPrefs.GetInt("puntosTemp", 0) + " puntos en LA CARRERA jugando en directo contra la televisión en #LETRIS FENLAVIA  http://share.example/letris");
		}
		else
		{
			// The score shown is the one for the round just played, so round 3 reports the points
			// of round 2.
			GlobalData.Instance.sendByTwitter("He conseguido " + DailyInfo.Instance.getPuntosCarreraTorneo(currentRound - 1) + " puntos en la ronda " + (currentRound - 1) + " de la " + nombreJuego.ToUpper() + " del torneo diario de #Letris FENLAVIA http://share.example/letris");
		}
	}

	/// <summary>
	/// Every button routes here; the sender is matched by reference against the stored buttons.
	/// </summary>
	private void btn_pressed(UIButton btn)
	{
		if (btn == btnNext)
		{
			if (GlobalData.Instance.gameType == GameType.Torneo)
			{
				SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
				TrainsTablero.Instance.Tablero.RestartLevel();
				// Destroy frees the sprites, and deactivating the object stops Update and OnGUI
				// until this screen is shown again.
				Destroy();
				base.gameObject.SetActive(value: false);
			}
			if (GlobalData.Instance.gameType == GameType.Entrenamiento)
			{
				SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
				// Each new race in entrenamiento mode uses up one stored training; with none left
				// the shop prompt is shown and the level is not restarted.
				if (GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera() > 0)
				{
					GlobalData.Instance.setCantidadDeEntrenamientosCarrera(GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera() - 1);
					TrainsTablero.Instance.Tablero.RestartLevel();
					Destroy();
					base.gameObject.SetActive(value: false);
				}
				else
				{
					ShowGoToShopPrompt("No tienes más entrenamientos del modo Carrera. ¿Deseas tener entrenamientos ilimitados de este modo?");
				}
			}
		}
		else if (btn == btnBack)
		{
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Launcher_Main");
			// Setting loading blocks a second Escape press from calling this again while the scene
			// changes.
			loading = true;
			Destroy();
		}
		else if (btn == btnReintentar)
		{
			SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
			// Hiding both buttons and the progress bar while processingCall clears again makes
			// Update evaluate the new result once.
			btnReintentar.hidden = true;
			sprPoderes.hidden = true;
			base_progress.hidden = true;
			progress.hidden = true;
			btnBack.hidden = true;
			infoRetriever.Initialize();
		}
	}

	/// <summary>
	/// Every sprite that Initialize created on the normal path is destroyed and its field cleared;
	/// Concurso owns the progress sprites, the other modes own btnNext.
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
		barraSuperior = null;
		contenedor.destroy();
		contenedor = null;
		btnBack.destroy();
		btnBack = null;
		sprPoderes.destroy();
		sprPoderes = null;
		btnReintentar.destroy();
		btnReintentar = null;
		// Only present after a loss.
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
			progress = null;
		}
		else
		{
			btnNext.destroy();
			btnNext = null;
		}
	}

	private void Update()
	{
		// Escape acts like the back button, but only while no scene load is pending.
		if (Input.GetKey(KeyCode.Escape) && !loading)
		{
			btn_pressed(btnBack);
		}
		// GoToCurrentGame sets loading, so calls in later frames return at once.
		if (timerNextGame.isTimerActive && timerNextGame.ended && GlobalData.Instance.gameType == GameType.Concurso)
		{
			GoToCurrentGame();
		}
		else if (btnBack != null && !(GlobalData.Instance.gameType != GameType.Concurso || infoRetriever.processingCall || !btnBack.hidden || !btnReintentar.hidden))
		{
			// This branch runs only in contest mode, once infoRetriever has no call in progress
			// and both btnBack and btnReintentar are hidden. Each outcome makes btnBack visible,
			// so it runs once per retrieval until the retry button hides them again.
			if (infoRetriever.connectionError == ConnectionError.None)
			{
				// In contest Letris a successful retrieval goes straight to the power selector
				// instead of showing the waiting bar.
				if (GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idJuego == Games.Letris)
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
				StopCoroutine("changeProgress");
				StartCoroutine("changeProgress");
			}
			else
			{
				// On a connection error the bar animation stops and the retry and back buttons are
				// offered instead.
				btnReintentar.hidden = false;
				btnBack.hidden = false;
				sprPoderes.hidden = true;
				base_progress.hidden = true;
				progress.hidden = true;
				StopCoroutine("changeProgress");
			}
		}
	}

	private void OnGUI()
	{
		// A negative depth draws these GUI calls in front of GUI drawn at greater depths.
		GUI.depth = -1;
		if (loading)
		{
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
			GUI.DrawTexture(new Rect((float)Screen.width / 2f - (float)(TextureManager.Instance.logo.width / 2), (float)Screen.height / 2f - (float)(TextureManager.Instance.logo.height / 2), TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
			ttf.fontSize = (int)((float)GlobalData.Instance.timerFontSize * 0.7f);
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.normal.textColor = Color.white;
			GUI.Label(new Rect((float)Screen.width * 0.2f, (float)Screen.height * 0.6f, (float)Screen.width * 0.6f, (float)Screen.height * 0.1f), "Cargando...", ttf);
		}
		else
		{
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), TextureManager.Instance.fondo_menu_horizontal);
			// After Destroy, btnBack is null, so only the background is drawn until the scene
			// changes.
			if (UICamera != null && btnBack != null)
			{
				// The UI camera is rendered here, after the full-screen background, and before the
				// labels are drawn.
				UICamera.camera.Render();
				ttf.fontSize = (int)((float)GlobalData.Instance.timerFontSize * 0.7f);
				ttf.alignment = TextAnchor.MiddleLeft;
				ttf.normal.textColor = Color.white;
				// UIToolkit y positions are negated to get the GUI Rect top; this title sits one
				// tenth of the box height above the box.
				GUI.Label(new Rect(contenedor.position.x, 0f - contenedor.position.y - contenedor.height * 0.1f, contenedor.width, contenedor.height * 0.1f), nombreJuego.ToUpper(), ttf);
				ttf.alignment = TextAnchor.MiddleCenter;
				ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
				if (win)
				{
					ttf.alignment = TextAnchor.MiddleCenter;
					ttf.fontSize = (int)((float)GlobalData.Instance.timerFontSize * 0.8f);
					GUI.Label(new Rect(contenedor.position.x, 0f - contenedor.position.y + contenedor.height * 0.1f, contenedor.width, contenedor.height * 0.1f), "FELICIDADES", ttf);
					ttf.fontSize = (int)((float)GlobalData.Instance.timerFontSize * 0.6f);
					GUI.Label(new Rect(contenedor.position.x, 0f - contenedor.position.y + contenedor.height * 0.25f, contenedor.width, contenedor.height * 0.1f), "RONDA SUPERADA", ttf);
				}
				else
				{
					ttf.alignment = TextAnchor.MiddleCenter;
					ttf.fontSize = (int)((float)GlobalData.Instance.timerFontSize * 0.8f);
					GUI.Label(new Rect(contenedor.position.x, 0f - contenedor.position.y + contenedor.height * 0.1f, contenedor.width, contenedor.height * 0.1f), "LO SENTIMOS", ttf);
					ttf.fontSize = (int)((float)GlobalData.Instance.timerFontSize * 0.7f);
					GUI.Label(new Rect(contenedor.position.x, 0f - contenedor.position.y + contenedor.height * 0.25f, contenedor.width, contenedor.height * 0.1f), "HAS PERDIDO LA CARRERA", ttf);
				}
				if (GlobalData.Instance.gameType == GameType.Entrenamiento)
				{
					GUI.Label(new Rect(contenedor.position.x, 0f - contenedor.position.y + contenedor.height * 0.39f, contenedor.width, contenedor.height * 0.1f), "PUNTOS: " + PlayerPrefs.GetInt("puntosTemp"), ttf);
				}
				if (GlobalData.Instance.gameType == GameType.Torneo && currentRound > 2)
				{
					ttf.fontSize = (int)((float)GlobalData.Instance.buttonFontSize * 1.2f);
					ttf.normal.textColor = Color.white;
					GUI.Label(new Rect(sprPoderes.position.x, 0f - sprPoderes.position.y, sprPoderes.width * 0.85f, sprPoderes.height), "PUNTOS GANADOS: " + DailyInfo.Instance.getPuntosCarreraTorneo(currentRound - 1), ttf);
					GUI.Label(new Rect(sprPoderes.position.x, 0f - sprPoderes.position.y + sprPoderes.height * 0.35f, sprPoderes.width * 0.85f, sprPoderes.height), "TOTAL CARRERA: " + DailyInfo.Instance.getPuntosCarreraTorneoTotalUltimo(), ttf);
				}
				if (GlobalData.Instance.gameType == GameType.Torneo && currentRound <= 2)
				{
					ttf.fontSize = GlobalData.Instance.buttonFontSize;
					ttf.alignment = TextAnchor.MiddleRight;
					ttf.normal.textColor = Color.white;
					GUI.Label(new Rect(contenedor.position.x, 0f - contenedor.position.y - contenedor.height * 0.1f, contenedor.width, contenedor.height * 0.1f), "RONDA " + currentRound, ttf);
				}
				// In contest mode a connection error replaces the waiting text with a label on the
				// retry button.
				if (GlobalData.Instance.gameType == GameType.Concurso && infoRetriever.connectionError != ConnectionError.None)
				{
					ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
					GUI.Label(new Rect(btnReintentar.position.x, 0f - btnReintentar.position.y, btnReintentar.width, btnReintentar.height * 1f), "REINTENTAR", ttf);
				}
				else
				{
					ttf.alignment = TextAnchor.MiddleCenter;
					ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
					if (GlobalData.Instance.gameType == GameType.Torneo && currentRound <= 2)
					{
						ttf.fontSize = (int)((float)GlobalData.Instance.menuButtonFontSize * 1f);
						GUI.Label(new Rect(btnNext.position.x, 0f - btnNext.position.y, btnNext.width, btnNext.height * 1f), "JUGAR RONDA", ttf);
					}
					else if (GlobalData.Instance.gameType == GameType.Entrenamiento)
					{
						ttf.fontSize = (int)((float)GlobalData.Instance.menuButtonFontSize * 1f);
						GUI.Label(new Rect(btnNext.position.x, 0f - btnNext.position.y, btnNext.width, btnNext.height * 1f), "NUEVA CARRERA", ttf);
					}
					else if (GlobalData.Instance.gameType == GameType.Concurso)
					{
						ttf.fontSize = (int)((float)GlobalData.Instance.buttonFontSize * 0.8f);
						ttf.normal.textColor = Color.white;
						// The waiting text is placed just above the progress bar background.
						GUI.Label(new Rect(contenedor.position.x, 0f - base_progress.position.y - base_progress.height * 0.95f, contenedor.width, contenedor.height * 0.1f), "ESPERANDO INICIO DE LA SIGUIENTE RONDA", ttf);
					}
					// Rounds 1 to 3 show the points of the round just played and the race total on
					// the sprPoderes box.
					if (GlobalData.Instance.gameType == GameType.Torneo && currentRound <= 3)
					{
						ttf.fontSize = (int)((float)GlobalData.Instance.buttonFontSize * 1.2f);
						ttf.normal.textColor = Color.white;
						GUI.Label(new Rect(sprPoderes.position.x, 0f - sprPoderes.position.y, sprPoderes.width * 0.85f, sprPoderes.height), "PUNTOS GANADOS: " + DailyInfo.Instance.getPuntosCarreraTorneo(currentRound - 1), ttf);
						GUI.Label(new Rect(sprPoderes.position.x, 0f - sprPoderes.position.y + sprPoderes.height * 0.35f, sprPoderes.width * 0.85f, sprPoderes.height), "TOTAL CARRERA: " + DailyInfo.Instance.getPuntosCarreraTorneoTotalUltimo(), ttf);
					}
					else if (GlobalData.Instance.gameType == GameType.Entrenamiento)
					{
						ttf.fontSize = (int)((float)GlobalData.Instance.buttonFontSize * 1.2f);
						string text = string.Empty;
						// A count of 1000000 or more shows as infinity, one under 10 is padded,
						// for example 3 becomes "03", and others print as is.
						text = ((GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera() >= 1000000) ? "∞" : ((GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera() < 10) ? ("0" + GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera()) : GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera().ToString()));
						ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
						GUI.Label(new Rect(sprPoderes.position.x, 0f - sprPoderes.position.y, sprPoderes.width, sprPoderes.height), text, ttf);
					}
				}
			}
		}
	}

	/// <summary>
	/// Picks the scene and orientation for DailyInfo's current game; for a game not listed here
	/// nothing happens and loading stays false.
	/// </summary>
	private void GoToCurrentGame()
	{
		if (loading)
		{
			return;
		}
		if (DailyInfo.Instance.idJuego == Games.WordWipe)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
			Destroy();
			loading = true;
		}
		else if (DailyInfo.Instance.idJuego == Games.WordCubes)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
			Destroy();
			loading = true;
		}
		else if (DailyInfo.Instance.idJuego == Games.WordMatrix)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
			Destroy();
			loading = true;
		}
		else if (DailyInfo.Instance.idJuego == Games.WordTrains)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
			Destroy();
			loading = true;
		}
	}

	/// <summary>
	/// Every half second adds a dot and clears the string once it would pass three, so it cycles
	/// through one, two and three dots and then empty.
	/// </summary>
	private IEnumerator AnimateLoadingString()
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

	private void SetGameName()
	{
		// The switch value is the constant Games.WordTrains, so only the CARRERA case runs and
		// nombreJuego is always CARRERA.
		switch (Games.WordTrains)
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
	/// Fills the bar at a quarter per second and wraps it, so a full sweep takes four seconds; for
	/// example 0.9 plus 0.25 times 0.5 gives 1.025, which becomes 0.025.
	/// </summary>
	private IEnumerator changeProgress()
	{
		while (true)
		{
			yield return 0;
			if (progress != null)
			{
				progress.value = (progress.value + 0.25f * Time.deltaTime) % 1f;
			}
		}
	}

	private void ShowPrompt(string mensaje)
	{
		// idleByPrompt is set before the native alert opens.
		GlobalData.Instance.idleByPrompt = true;
		string titulo = "Lo sentimos";
		EtceteraAndroid.showAlert(titulo, mensaje, "OK");
	}

	private void ShowGoToShopPrompt(string mensaje)
	{
		GlobalData.Instance.idleByPrompt = true;
		string[] array = new string[2]
		{
			"Si",
			"No"
		};
		string titulo = GlobalData.Instance.GetInterfaceValue("we_sorry");
		EtceteraAndroid.showAlert(titulo, mensaje, "Si", "No");
		// GoToShop receives the label of the pressed alert button through this event.
		EtceteraAndroidManager.alertButtonClickedEvent += GoToShop;
	}

	private void GoToShop(string button)
	{
		if (button == "Si")
		{
			// The handler removes itself on either answer, so one prompt leads to at most one
			// purchase request.
			EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
			StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.idCompraCaballos);
		}
		else
		{
			EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
		}
	}
}

/*
 * Shows the training menu: buttons for five word games, a close button, a help button, the
 * remaining-play counters and an ad banner. Initialize builds the sprites, and every tap goes
 * through btn_pressed. GoToEntrenamientoGame checks the game's counter, uses up one play and
 * changes scene, or opens a shop prompt when none are left. The prompt's answer comes back later
 * in GoToShop, which reads the mode saved in tempGameMode. After a game starts, Destroy removes
 * the sprites and loading switches OnGUI to a loading screen.
 */
using UnityEngine;
using System.Collections;


public class UIEntrenamiento : MonoBehaviour
{
	public UITienda tienda;
	public UIToolkit atlas_1;
	/// <summary>
	/// Reactivated and reinitialized when the menu closes, so control goes back to that screen.
	/// </summary>
	public CDailyInfo dailyInfoRetriever;
	public GUIStyle ttf;
	/// <summary>
	/// The banner is shown in Initialize and hidden both in Destroy and when a game starts.
	/// </summary>
	public PubliManager publiManager;
	
	/// <summary>
	/// Created hidden; it is kept in botones only so Destroy removes it with the buttons.
	/// </summary>
	private UIStateSprite spr_intentos;
	
	private UIButton btn_wordWipe;
	private UIButton btn_wordCubes;
	private UIButton btn_wordMatrix;
	private UIButton btn_wordTrains;
	private UIButton btn_letris;

	private UIButton btn_volver;
	private UIButton btnHelp;
	
	private UIStateSprite  barraSuperior;
	private UIStateSprite  barraInferior;
	
	private UIStateSprite  logoLetris;
	
	/// <summary>
	/// Found by name at the end of Initialize; while it is null, OnGUI draws only the background
	/// and no labels.
	/// </summary>
	private GameObject UICamera = null;
	
	/// <summary>
	/// Holds every sprite that Destroy loops over; the logo and the two bars are destroyed
	/// separately.
	/// </summary>
	private ArrayList botones;
	
	/// <summary>
	/// Set once a game has been chosen and the sprites are destroyed; from then on OnGUI draws only
	/// the loading screen.
	/// </summary>
	private bool loading;
	/// <summary>
	/// Remembers which mode ran out of plays between opening the alert and its asynchronous answer
	/// in GoToShop.
	/// </summary>
	private GameMode tempGameMode = GameMode.Ninguno;
	private float timeBeforePrompt;	
	
	void Start (){
	}
	
	/// <summary>
	/// Must run before the menu is shown, since OnGUI reads the button positions to place its
	/// labels.
	/// </summary>
	public void Initialize()
	{
		publiManager.showBanner();
		tempGameMode = GameMode.Ninguno;
		botones = new ArrayList();
		// The top bar is created first because the logo, close and help buttons are parented to
		// it.
		barraSuperior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
		barraSuperior.positionFromTop(0f);
		
		logoLetris = UIStateSprite.create(atlas_1, "logo_letris.png", 0, 0);
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop(0.1f);
		
		barraInferior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
		// The same top-bar image is flipped on the x axis so it mirrors the top bar at the bottom.
		barraInferior.eulerAngles = new Vector3(180f, 0, 0);
		// The offset is minus the bar's height as a screen fraction; a 100 px bar on a 1000 px
		// screen gives -0.1.
		barraInferior.positionFromBottom(-barraInferior.height / Screen.height);
		
		
		GlobalData.fitScreenWidth(barraInferior);
		GlobalData.fitScreenWidth(barraSuperior);
		
		spr_intentos = UIStateSprite.create(atlas_1, "btn_jugar_torneo.png", 0, 0);
		spr_intentos.positionFromTop(0.25f);
		spr_intentos.hidden = true;
		botones.Add(spr_intentos);
		
		// Creation order differs from screen order, which runs top to bottom WordWipe 0.21,
		// WordTrains 0.33, WordMatrix 0.45, WordCubes 0.57, Letris 0.69, in steps of 0.12.
		btn_wordWipe = UIButton.create(atlas_1, "BtnJuego1.png", "BtnJuego1S.png", 0, 0);
		btn_wordWipe.positionFromTop(0.21f);
		btn_wordWipe.onTouchUpInside += btn_pressed;
		botones.Add(btn_wordWipe);
		
		btn_wordCubes = UIButton.create(atlas_1, "BtnJuego4.png", "BtnJuego4S.png", 0, 0);
		btn_wordCubes.positionFromTop(0.57f);
		btn_wordCubes.onTouchUpInside += btn_pressed;
		botones.Add(btn_wordCubes);
		
		btn_wordMatrix = UIButton.create(atlas_1, "BtnJuego3.png", "BtnJuego3S.png", 0, 0);
		btn_wordMatrix.positionFromTop(0.45f);
		btn_wordMatrix.onTouchUpInside += btn_pressed;
		botones.Add(btn_wordMatrix);
		
		btn_wordTrains = UIButton.create(atlas_1, "BtnJuego2.png", "BtnJuego2S.png", 0, 0);
		btn_wordTrains.positionFromTop(0.33f);
		btn_wordTrains.onTouchUpInside += btn_pressed;
		botones.Add(btn_wordTrains);
		
		btn_letris = UIButton.create(atlas_1, "BtnJuego5.png", "BtnJuego5S.png", 0, 0);
		btn_letris.positionFromTop(0.69f);
		btn_letris.onTouchUpInside += btn_pressed;
		botones.Add(btn_letris);
		
		btn_volver = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png", 0, 0);
		btn_volver.parentUIObject = barraSuperior;
		btn_volver.positionFromTopLeft(0.1f, 0.1f);
		btn_volver.onTouchUpInside += btn_pressed;
		
		btnHelp = UIButton.create(atlas_1, "btnHelp.png", "btnHelpS.png", 0, 0);
		btnHelp.parentUIObject = barraSuperior;
		btnHelp.positionFromTopRight(0.1f, 0.1f);
		btnHelp.onTouchUpInside += btn_pressed;
		
		// Close and help are added last, so Destroy removes them together with the game buttons.
		botones.Add(btn_volver);
		botones.Add(btnHelp);
		
		UICamera = GameObject.Find("UICamera");
	}
	
	/// <summary>
	/// Every tap plays the button sound first, then matches the button by reference to pick the
	/// action.
	/// </summary>
	public void btn_pressed(UIButton btn)
	{
		SoundManager.Instance.SM.PlaySound (GlobalData.Instance.buttonSound, 0.8f);
		
		if(btn == btn_volver)
		{
			// Resets the game type, hands control to the daily-info screen, then tears down this
			// menu and deactivates it.
			GlobalData.Instance.gameType = GameType.Ninguno;
			dailyInfoRetriever.gameObject.SetActive (true);
			dailyInfoRetriever.Initialize (true);
			Destroy();
			this.gameObject.SetActive(false);
		}
		else if(btn == btnHelp)
		{
			GlobalData.Instance.openWeb(GlobalData.Instance.trainingHelpURL);
		}
		else if(btn == btn_wordWipe)
		{
			GoToEntrenamientoGame(Games.WordWipe);
		}
		else if(btn == btn_wordCubes)
		{
			GoToEntrenamientoGame(Games.WordCubes);
		}
		else if(btn == btn_wordMatrix)
		{
			GoToEntrenamientoGame(Games.WordMatrix);
		}
		else if(btn == btn_wordTrains)
		{
			GoToEntrenamientoGame(Games.WordTrains);
		}
		else if(btn == btn_letris)
		{
			GoToEntrenamientoGame(Games.Letris);
		}
	}
	
	/// <summary>
	/// Leaves logoLetris, the bars and the list entries null, so it must not run again until
	/// Initialize has rebuilt them.
	/// </summary>
	public void Destroy()
	{
		publiManager.hideBanner();
		logoLetris.destroy();
		logoLetris = null;
		
		barraInferior.destroy();
		barraInferior = null;
		
		barraSuperior.destroy();
		barraSuperior = null;
		
		// Each entry is cast to UISprite, so anything added to botones has to be one.
		foreach (UISprite sp in botones) 
		{
			sp.destroy();
		}
		
		// Entries are nulled but the list keeps its count; Initialize makes a new list anyway.
		for (int i = 0; i < botones.Count; i++) 
		{
			botones[i] = null;
		}
	}
	
	void Update()
	{
		// GetKey is true on every frame the key is held, so this can fire more than once before
		// the menu is deactivated. While loading the sprites are already destroyed.
		if(Input.GetKey(KeyCode.Escape) && !loading)
		{
			btn_pressed(btn_volver);
		}
	}
	
	void OnGUI ()
	{
		if(loading)
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
			
			// Centres the logo: on a 1080 px wide screen with a 400 px logo, x = 540 - 200 = 340.
			GUI.DrawTexture(new Rect(Screen.width/2f - TextureManager.Instance.logo.width/2, Screen.height/2f - TextureManager.Instance.logo.height/2,TextureManager.Instance.logo.width,TextureManager.Instance.logo.height), TextureManager.Instance.logo);
			
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.normal.textColor = Color.white;
			// The text sits in a box spanning the middle 60% of the width, starting at 60% of the
			// height.
			GUI.Label(new Rect(Screen.width*0.2f, Screen.height * 0.6f, Screen.width * 0.6f, Screen.height * 0.1f), "Cargando...", ttf);
			return;
		}
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);
		
		if(UICamera != null)
		{
			// The UI camera is rendered between the background and the labels, so the buttons
			// appear over the background and under the text drawn next.
			UICamera.camera.Render();
			
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.8f);
			ttf.normal.textColor = Color.white;
			
			ttf.alignment = TextAnchor.MiddleLeft;
			ttf.normal.textColor = new Color(0.22f, 0.232f, 0.238f);
			// Each name starts 36% into its button's width. GUI rects grow downward, so the
			// button's y is negated to land on the button.
			GUI.Label(new Rect(btn_wordWipe.position.x + btn_wordWipe.width * 0.36f, -btn_wordWipe.position.y, btn_wordWipe.width, btn_wordWipe.height), "ENTRENO", ttf);
			GUI.Label(new Rect(btn_wordCubes.position.x + btn_wordCubes.width * 0.36f, -btn_wordCubes.position.y, btn_wordCubes.width, btn_wordCubes.height), "LABERINTO", ttf);
			GUI.Label(new Rect(btn_wordMatrix.position.x + btn_wordMatrix.width * 0.36f, -btn_wordMatrix.position.y, btn_wordMatrix.width, btn_wordMatrix.height), "MOSAICO", ttf);
			GUI.Label(new Rect(btn_wordTrains.position.x + btn_wordTrains.width * 0.36f, -btn_wordTrains.position.y, btn_wordTrains.width, btn_wordTrains.height), "CARRERA", ttf);
			GUI.Label(new Rect(btn_letris.position.x + btn_letris.width * 0.36f, -btn_letris.position.y, btn_letris.width, btn_letris.height), "LETRIS", ttf);
			
			ttf.alignment = TextAnchor.MiddleCenter;
			// The counter column starts at 83.5% of the button width and is 10% wide. WordWipe has
			// no counter, so it always shows ∞.
			GUI.Label(new Rect(btn_wordWipe.position.x + btn_wordWipe.width * 0.835f, -btn_wordWipe.position.y, btn_wordWipe.width * 0.1f, btn_wordWipe.height), "∞", ttf);
			
			// Counts of one million or more display as ∞: a count of 3 shows "3", and 1000000
			// shows "∞".
			if(GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto() < 1000000)
			{
				GUI.Label(new Rect(btn_wordCubes.position.x + btn_wordCubes.width * 0.835f, -btn_wordCubes.position.y, btn_wordCubes.width * 0.1f, btn_wordCubes.height), GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto()+"", ttf);
			}else{
				GUI.Label(new Rect(btn_wordCubes.position.x + btn_wordCubes.width * 0.835f, -btn_wordCubes.position.y, btn_wordCubes.width * 0.1f, btn_wordCubes.height), "∞" , ttf);
			}
			
			if(GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico() < 1000000)
			{
				GUI.Label(new Rect(btn_wordMatrix.position.x + btn_wordMatrix.width * 0.835f, -btn_wordMatrix.position.y, btn_wordMatrix.width * 0.1f, btn_wordMatrix.height), GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico()+"", ttf);
			}else{
				GUI.Label(new Rect(btn_wordMatrix.position.x + btn_wordMatrix.width * 0.835f, -btn_wordMatrix.position.y, btn_wordMatrix.width * 0.1f, btn_wordMatrix.height), "∞" , ttf);
			}
			
			if(GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera() < 1000000)
			{
				GUI.Label(new Rect(btn_wordTrains.position.x + btn_wordTrains.width * 0.835f, -btn_wordTrains.position.y, btn_wordTrains.width * 0.1f, btn_wordTrains.height), GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera() +"", ttf);
			}else{
				GUI.Label(new Rect(btn_wordTrains.position.x + btn_wordTrains.width * 0.835f, -btn_wordTrains.position.y, btn_wordTrains.width * 0.1f, btn_wordTrains.height), "∞" , ttf);
			}
			
			if(GlobalData.Instance.getCantidadDeEntrenamientosDeLetris() < 1000000)
			{
				GUI.Label(new Rect(btn_letris.position.x + btn_letris.width * 0.835f, -btn_letris.position.y, btn_letris.width * 0.1f, btn_letris.height), GlobalData.Instance.getCantidadDeEntrenamientosDeLetris() +"", ttf);
			}else{
				GUI.Label(new Rect(btn_letris.position.x + btn_letris.width * 0.835f, -btn_letris.position.y, btn_letris.width * 0.1f, btn_letris.height), "∞" , ttf);
			}
		}
	}
	
	/// <summary>
	/// Each counted mode with zero or fewer plays left stores its mode, opens the prompt and
	/// returns before Destroy, so the menu stays usable. WordWipe is never checked or counted.
	/// </summary>
	private void GoToEntrenamientoGame(Games game)
	{
		if(game == Games.WordCubes && GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto() <= 0)
		{
			tempGameMode = GameMode.Laberinto;
			ShowGoToShopPrompt("No tienes más entrenamientos del modo Laberinto. ¿Deseas tener entrenamientos ilimitados para este modo?");
			return;
		}
		else if(game == Games.WordMatrix && GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico() <= 0)
		{
			tempGameMode = GameMode.Mosaico;
			ShowGoToShopPrompt("No tienes más entrenamientos del modo Mosáico. ¿Deseas tener entrenamientos ilimitados para este modo?");
			return;
		}
		else if(game == Games.WordTrains && GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera() <= 0)
		{
			tempGameMode = GameMode.Carrera;
			ShowGoToShopPrompt("No tienes más entrenamientos del modo Carrera. ¿Deseas tener entrenamientos ilimitados para este modo?");
			return;
		}
		else if(game == Games.Letris && GlobalData.Instance.getCantidadDeEntrenamientosDeLetris() <= 0)
		{
			tempGameMode = GameMode.Letris;
			ShowGoToShopPrompt("No tienes más entrenamientos del modo Letris. ¿Deseas tener entrenamientos ilimitados para este modo?");
			return;
		}
			
		// From here a game starts: the game type is set and the banner hidden before the scene
		// change.
		GlobalData.Instance.gameType = GameType.Entrenamiento;
		publiManager.hideBanner();
		if(game == Games.WordWipe)
		{
			PlayerPrefs.SetInt("wwRound", 1);
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
		}
		else if(game == Games.WordCubes)
		{
			// One play is used up before the scene changes, so a count of 1 becomes 0 and the next
			// tap opens the shop prompt.
			GlobalData.Instance.setCantidadDeEntrenamientosLaberinto(GlobalData.Instance.getCantidadDeEntrenamientosDeLaberinto()-1);
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
		}
		else if(game == Games.WordMatrix)
		{
			GlobalData.Instance.setCantidadDeEntrenamientosMosaico(GlobalData.Instance.getCantidadDeEntrenamientosDeMosaico()-1);
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
		}
		else if(game == Games.WordTrains)
		{
			GlobalData.Instance.setCantidadDeEntrenamientosCarrera(GlobalData.Instance.getCantidadDeEntrenamientosDeCarrera()-1);
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
		}
		else if(game == Games.Letris)
		{
			GlobalData.Instance.setCantidadDeEntrenamientosLetris(GlobalData.Instance.getCantidadDeEntrenamientosDeLetris()-1);
			// Resets the stored Letris round, the three power-up values and the last letters
			// before the scene loads.
			PlayerPrefs.SetInt("tRound", 0);
			PlayerPrefs.SetInt("tFuego", 1);
			PlayerPrefs.SetInt("tHielo", 1);
			PlayerPrefs.SetInt("tTiempo", 1);
			PlayerPrefs.SetString("tUltimasLetras", string.Empty);
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
		}
		
		// Destroy runs before loading is set; from then on Update ignores Escape, which would
		// otherwise call btn_pressed on destroyed sprites.
		Destroy();
		loading = true;
	}
	
	private void ShowGoToShopPrompt(string mensaje)
	{
		// Sets the shared idle flag and records the time when the native alert opens.
		GlobalData.Instance.idleByPrompt = true;
		timeBeforePrompt = Time.realtimeSinceStartup;
		
		string title = "Información";
		EtceteraAndroid.showAlert(title, mensaje, "Si", "No");
		// The alert's answer arrives through this event rather than as a return value, so the
		// handler is subscribed right after showing it.
		EtceteraAndroidManager.alertButtonClickedEvent += GoToShop;
	}

    private void GoToShop(string button)
	{
		// Unsubscribes first, so each alert is handled once and repeated prompts don't stack
		// handlers.
		EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
		// Matches the positive label given to showAlert. Any other answer does nothing, and
		// tempGameMode keeps its last value.
		if (button == "Si")
		{
			// Maps the saved mode to its purchase id; Carrera buys the item named
			// idCompraCaballos.
			if(tempGameMode == GameMode.Letris)
				StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.idCompraLetris);
			else if(tempGameMode == GameMode.Mosaico)
				StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.idCompraMosaico);
			else if(tempGameMode == GameMode.Laberinto)
				StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.idCompraLaberinto);
			else if(tempGameMode == GameMode.Carrera)
				StoreKitEventListener.Instance.buyAndroidItem(StoreKitEventListener.Instance.idCompraCaballos);
		}
	}
}

/*
 * Runs the main menu. Initialize restarts both countdowns from DailyInfo, creates the bars, logo,
 * panel and seven buttons, and records each in botones; for a signed-in user it may then jump
 * straight to the tournament or to the contest wait screen. btn_pressed picks the exit by which
 * button was tapped: most exits activate and initialize another screen before tearing this one
 * down, sign-in swaps the scene, and help only opens a web page. OnGUI draws the background,
 * renders the UI camera and labels the buttons from their sprite rectangles, or shows a loading
 * overlay once the scene change starts.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The Launcher_Main menu, on CDailyInfo's launcherMain. timerTorneo counts to the tournament's
/// end and timerConcurso to the contest's start. Initialize builds every sprite and button, and
/// each exit path opens the next screen, then calls Destroy and deactivates this object.
/// </summary>
public class MainScreen : MonoBehaviour
{
	/// <summary>
	/// Used both to fetch the contest round again and to reach its nextGameConcursoScreen.
	/// </summary>
	public CDailyInfo dailyInfoRetriever;
	public UITorneo torneo;
	public UIEntrenamiento entrenamiento;
	public UITienda tienda;
	public UISettings settings;
	public CRankingScreen ranking;
	public PubliManager publiManager;
	public UIToolkit atlas_1;
	public GUIStyle ttf;
	
	public CTimer timerTorneo;
	public CTimer timerConcurso;
	
	/// <summary>
	/// Holds every sprite Initialize creates, hidden ones included, so Destroy can free them all.
	/// </summary>
	private ArrayList botones;
	
	private UIStateSprite barraSuperior;
	private UIStateSprite barraInferior;
	private UIStateSprite logoLetris;
	private UIStateSprite contenedor;
	
	private UIButton btn_torneo;
	private UIButton btn_concurso;
	private UIButton btn_entrenamiento;
	private UIButton btn_ranking;
	private UIButton btn_tienda;
	private UIButton btn_ajustes;
	private UIButton btnHelp;
	
	/// <summary>
	/// Found by name in Initialize and rendered by hand from OnGUI.
	/// </summary>
	private GameObject UICamera;
	/// <summary>
	/// Set only by GoToUserGestor; while it is true, OnGUI draws only the loading overlay.
	/// </summary>
	private bool loading;
	
	public void Initialize()
	{
		publiManager.showBanner();
		loading = false;
		
		// Stopping before Initialize means a countdown left running from an earlier visit restarts
		// at the fresh value.
		timerTorneo.StopCountDown();
		timerTorneo.Initialize(DailyInfo.Instance.timeToFinishTorneo);
		timerTorneo.StartCountDown();
		
		timerConcurso.StopCountDown();
		timerConcurso.Initialize(DailyInfo.Instance.timeToFinishConcurso);
		timerConcurso.StartCountDown();
		
		botones = new ArrayList();
		
		barraSuperior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
		barraSuperior.positionFromTop(0f);
		
		logoLetris = UIStateSprite.create(atlas_1, "logo_letris.png", 0, 0);
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop(0.1f);
		
		barraInferior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
		barraInferior.eulerAngles = new Vector3(180f, 0, 0);
		// The same image as the top bar, turned upside down; the offset is minus its height as a
		// screen fraction, e.g. a 100 px bar on an 800 px screen gives -0.125.
		barraInferior.positionFromBottom(-barraInferior.height / Screen.height);
		
		GlobalData.fitScreenWidth(barraInferior);
		GlobalData.fitScreenWidth(barraSuperior);
		
		contenedor = UIStateSprite.create(atlas_1, "caja_menu_full.png", 0, 0);
		contenedor.positionFromCenter(0f, 0f);
		// Color is a struct, so the alpha is changed on a copy and written back, which shows the
		// panel at 60% opacity.
		Color col = contenedor.color;
		col.a = 0.6f;
		contenedor.color = col;
		
		botones.Add(contenedor);
		botones.Add(barraInferior);
		botones.Add(barraSuperior);
		botones.Add(logoLetris);
		
		btn_torneo = UIButton.create(atlas_1, "btn_torneo.png", "btn_torneoS.png", 0, 0);
		// The five mode buttons are children of the panel, placed down it at 0.08, 0.3, 0.52, 0.7
		// and 0.85 from its top.
		btn_torneo.parentUIObject = contenedor;
		btn_torneo.positionFromTop(0.08f);
		btn_torneo.onTouchUpInside += btn_pressed;
		btn_torneo.hidden = !GlobalData.Instance.hasConnection;
		botones.Add(btn_torneo);
		
		// The live contest can only be joined while the server announces a round (final is -1
		// without one).
		btn_concurso = UIButton.create(atlas_1, "btn_concurso.png", "btn_concursoS.png", 0, 0);
		btn_concurso.parentUIObject = contenedor;
		btn_concurso.positionFromTop(0.3f);
		btn_concurso.onTouchUpInside += btn_pressed;
		btn_concurso.hidden = !(GlobalData.Instance.hasConnection && DailyInfo.Instance.final != -1);
		botones.Add(btn_concurso);
		
		btn_entrenamiento = UIButton.create(atlas_1, "btn_entrenamiento.png", "btn_entrenamientoS.png", 0, 0);
		btn_entrenamiento.parentUIObject = contenedor;
		btn_entrenamiento.positionFromTop(0.52f);
		btn_entrenamiento.onTouchUpInside += btn_pressed;
		botones.Add(btn_entrenamiento);
		
		btn_ranking = UIButton.create(atlas_1, "btn_ranking.png", "btn_rankingS.png", 0, 0);
		btn_ranking.parentUIObject = contenedor;
		btn_ranking.positionFromTop(0.7f);
		btn_ranking.onTouchUpInside += btn_pressed;
		botones.Add(btn_ranking);
		
		btn_tienda = UIButton.create(atlas_1, "btn_tienda.png", "btn_tiendaS.png", 0, 0);
		btn_tienda.parentUIObject = contenedor;
		btn_tienda.positionFromTop(0.85f);
		btn_tienda.onTouchUpInside += btn_pressed;
		botones.Add(btn_tienda);
		
		btn_ajustes = UIButton.create(atlas_1, "btn_ajustes.png", "btn_ajustesS.png", 0, 0);
		// Settings and help hang from the top bar's left and right corners instead.
		btn_ajustes.parentUIObject = barraSuperior;
		btn_ajustes.positionFromTopLeft(0.1f, 0.1f);
		btn_ajustes.onTouchUpInside += btn_pressed;
		botones.Add(btn_ajustes);
		
		btnHelp = UIButton.create(atlas_1, "btnHelp.png", "btnHelpS.png", 0, 0);
		btnHelp.parentUIObject = barraSuperior;
		btnHelp.positionFromTopRight(0.1f, 0.1f);
		btnHelp.onTouchUpInside += btn_pressed;
		botones.Add(btnHelp);
		
		UICamera = GameObject.Find("UICamera");
		
		// Back from User_Gestor or from a game, the mode picked before opens again; the close
		// buttons that lead here set GameType.Ninguno to stay on this menu.
		if(UserInfo.Instance.idUser != string.Empty)
		{
			// The hidden checks stop a mode that is no longer offered (offline, or no contest
			// round) from opening; in that case the menu just stays.
			if(GlobalData.Instance.gameType == GameType.Torneo && !btn_torneo.hidden)
				GoToTorneo();
			else if(GlobalData.Instance.gameType == GameType.Concurso && !btn_concurso.hidden)
				GoToEsperaConcurso();
		}
	}
	
	public void Destroy()
	{
		// Each entry is cast to UISprite, and the loop frees every sprite before the slots are
		// nulled.
		foreach(UISprite sp in botones)
		{
			sp.destroy();
		}
		
		// The list keeps its count with null slots; Initialize builds a new list.
		for(int i = 0; i < botones.Count; i++)
		{
			botones[i] = null;
		}
		btn_torneo = null;
	}
	
	void btn_pressed(UIButton btn)
	{
		// Every tap plays the button sound, help included.
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
		
		if(btn == btn_torneo)
		{
			// The mode is stored before the sign-in check, so it survives the trip through
			// User_Gestor.
			GlobalData.Instance.gameType = GameType.Torneo;
			if(UserInfo.Instance.idUser == string.Empty)
				GoToUserGestor();
			else
				GoToTorneo();
		}
		else if(btn == btn_concurso)
		{
			GlobalData.Instance.gameType = GameType.Concurso;
			if(UserInfo.Instance.idUser == string.Empty)
				GoToUserGestor();
			else
				GoToConcurso();
		}
		else if(btn == btn_entrenamiento)
		{
			// Each exit turns on the next screen and initializes it, then frees these sprites and
			// deactivates this object, which also stops its OnGUI.
			entrenamiento.gameObject.SetActive(true);
			entrenamiento.Initialize();
			Destroy();
			gameObject.SetActive(false);
		}
		else if(btn == btn_ranking)
		{
			ranking.gameObject.SetActive(true);
			ranking.Initialize(GameType.Concurso, true);
			Destroy();
			gameObject.SetActive(false);
		}
		else if(btn == btn_tienda)
		{
			tienda.gameObject.SetActive(true);
			tienda.Initialize();
			Destroy();
			gameObject.SetActive(false);
		}
		else if(btn == btn_ajustes)
		{
			settings.gameObject.SetActive(true);
			settings.Initialize();
			Destroy();
			gameObject.SetActive(false);
		}
		else if(btn == btnHelp)
		{
			GlobalData.Instance.openWeb(GlobalData.Instance.globalHelpURL);
		}
	}
	
	private void GoToTorneo()
	{
		torneo.gameObject.SetActive(true);
		torneo.Initialize();
		Destroy();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The round is fetched again; CDailyInfo then opens CWaitToPlayConcurso.
	/// </summary>
	private void GoToConcurso()
	{
		dailyInfoRetriever.gameObject.SetActive(true);
		dailyInfoRetriever.Initialize(false);
		Destroy();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// CDailyInfo opens this menu right after fetching the round, so its wait screen opens at once
	/// (a new fetch from here would be stopped when CDailyInfo turns itself off).
	/// </summary>
	private void GoToEsperaConcurso()
	{
		dailyInfoRetriever.nextGameConcursoScreen.SetActive(true);
		CWaitToPlayConcurso wtp = dailyInfoRetriever.nextGameConcursoScreen.GetComponent("CWaitToPlayConcurso") as CWaitToPlayConcurso;
		wtp.Initialize();
		Destroy();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The game type picked is kept, so Initialize opens that mode once the user is saved.
	/// </summary>
	private void GoToUserGestor()
	{
		// This object stays active after Destroy, so OnGUI keeps painting the overlay while the
		// scene change runs.
		MyScreenOrientation.Instance.Orientation.ChangeToPortrait("User_Gestor");
		Destroy();
		loading = true;
	}
	
	void OnGUI()
	{
		if(loading)
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
			// The logo is centred: on a 480 px wide screen, a 200 px logo starts at x 140.
			GUI.DrawTexture(new Rect(Screen.width/2f - TextureManager.Instance.logo.width/2, Screen.height/2f - TextureManager.Instance.logo.height/2, TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.normal.textColor = Color.white;
			GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.6f, Screen.width * 0.6f, Screen.height * 0.1f), "Cargando...", ttf);
			return;
		}
		
		// Drawn first each frame, so the UI camera's render and the labels land on top of it.
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);
		
		// Destroy nulls btn_torneo, so no label reads a destroyed sprite.
		if(UICamera != null && btn_torneo != null)
		{
			UICamera.camera.Render();
			
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
			ttf.normal.textColor = GlobalData.Instance.colorTextoBoton;
			// Labels reuse each button's rectangle with y negated: a button at position.y -120
			// gets its label from 120 px down.
			if(!btn_torneo.hidden)
				GUI.Label(new Rect(btn_torneo.position.x, -btn_torneo.position.y, btn_torneo.width, btn_torneo.height), "TORNEO DIARIO", ttf);
			if(!btn_concurso.hidden)
				GUI.Label(new Rect(btn_concurso.position.x, -btn_concurso.position.y, btn_concurso.width, btn_concurso.height), "JUGAR EN DIRECTO", ttf);
			GUI.Label(new Rect(btn_entrenamiento.position.x, -btn_entrenamiento.position.y, btn_entrenamiento.width, btn_entrenamiento.height), "JUGAR SOLO", ttf);
			GUI.Label(new Rect(btn_ranking.position.x, -btn_ranking.position.y, btn_ranking.width, btn_ranking.height), "CLASIFICACION DEL DIRECTO", ttf);
			// Only the shop label comes from the interface texts; the other labels are fixed
			// strings.
			GUI.Label(new Rect(btn_tienda.position.x, -btn_tienda.position.y, btn_tienda.width, btn_tienda.height), GlobalData.Instance.GetInterfaceValue("shop").ToUpper(), ttf);
			
			// The countdowns sit under the tournament and contest buttons.
			ttf.fontSize = GlobalData.Instance.powerUpFontSize;
			ttf.normal.textColor = Color.white;
			string txtFinalTorneo = GlobalData.Instance.GetInterfaceValue("msg_ends_tournament") + timerTorneo.text;
			// Each countdown line spans the screen width just below its button and is 80% of the
			// button's height tall.
			if(!btn_torneo.hidden)
				GUI.Label(new Rect(0, -btn_torneo.position.y + btn_torneo.height, Screen.width, btn_torneo.height * 0.8f), txtFinalTorneo.ToUpper(), ttf);
			string txtInicioConcurso = ("EL DIRECTO EMPIEZA EN " + timerConcurso.text).ToUpper();
			// The contest line is drawn even while its button is hidden: then it counts down to
			// the start, and otherwise it says the contest is live.
			if(!btn_concurso.hidden)
				txtInicioConcurso = "EN DIRECTO AHORA";
			GUI.Label(new Rect(0, -btn_concurso.position.y + btn_concurso.height, Screen.width, btn_concurso.height * 0.8f), txtInicioConcurso, ttf);
		}
	}
}

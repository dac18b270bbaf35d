using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

public class CWaitToPlayConcurso : MonoBehaviour {

	public GameObject powerSelector;
	public GameObject dailyInfoRetriever;

	public UIToolkit atlas_1;

	UIButton btnBack;
	UIStateSprite sprPoderes;

	UIButton btnTwitter;

	UIStateSprite base_progress;
	UIProgressBar progress;

	GameObject UICamera;

	string nombreJuego;

	public CTimer timerNextGame;
	public GUIStyle ttf;

	bool isRoundStarted = false;

	float timeBeforePrompt;

	string loadingString;

	private void Start() {
	}

	bool loading = false;

	UIButton btnHelp;

	UIStateSprite contenedor;

	UIStateSprite barraSuperior;
	UIStateSprite barraInferior;
	UIStateSprite logoLetris;

	public void Initialize() {	

		Debug.Log("INITIALIZE WAIT CONCURSO");

		GlobalData.Instance.gameType=GameType.Concurso;

		timerNextGame.StopCountDown();
		timerNextGame.Initialize(DailyInfo.Instance.secsHastaJuego);
		timerNextGame.StartCountDown();


		// if concurso, goto game directly
		if (DailyInfo.Instance.idJuego==Games.Letris ) {
			GlobalData.Instance.gameType=GameType.Concurso;
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");

			loading=true;

			return;
		}

		StopCoroutine("AnimateLoadingString");
		StartCoroutine("AnimateLoadingString");



		SetGameName();

		barraSuperior = UIStateSprite.create(atlas_1, "barraVSuperior.png");
		barraSuperior.positionFromTop(0f);
		
		logoLetris = UIStateSprite.create(atlas_1, "logo_letris.png");
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop(0.1f);
		
		barraInferior = UIStateSprite.create(atlas_1, "barraVSuperior.png");
		barraInferior.eulerAngles = new Vector3(180f, 0f, 0f);
		barraInferior.positionFromBottom(-((barraInferior.height/Screen.height)));
		GlobalData.fitScreenWidth(barraInferior);
		GlobalData.fitScreenWidth(barraSuperior);

		contenedor = UIStateSprite.create(atlas_1, "recuadro_central.png");
		contenedor.positionFromTop(0.24f);

		sprPoderes = UIStateSprite.create(atlas_1, "num_partidas.png");
		sprPoderes.parentUIObject=contenedor;		
		sprPoderes.positionFromTop(0.2f);

		base_progress = UIStateSprite.create(atlas_1, "progress_1.png");
		base_progress.parentUIObject=contenedor;
		base_progress.positionFromTop(0.68f);

		progress = UIProgressBar.create(atlas_1, "progress_2.png");
		progress.parentUIObject=contenedor;
		progress.positionFromTop(0.69f);
		progress.position = base_progress.position;
		progress.resizeTextureOnChange = true;
		progress.value = 0f;

		StartCoroutine("changeProgress");

		btnBack = UIButton.create(atlas_1, "btnSmallVerde.png", "btnSmallVerdeS.png");
		btnBack.parentUIObject=contenedor;
		btnBack.positionFromTop(1.05f);
		btnBack.onTouchUpInside+=btn_pressed;

		btnHelp = UIButton.create(atlas_1, "btnHelp.png", "btnHelpS.png");
		btnHelp.parentUIObject = barraSuperior;
		btnHelp.positionFromTopRight(0.1f,0.1f);
		btnHelp.onTouchUpInside+=btn_pressed;
		
		btnTwitter = UIButton.create(atlas_1, "btn_twitter.png", "btn_twitterS.png");
		btnTwitter.positionFromBottom((barraInferior.height/Screen.height)*0.68f-(btnTwitter.height/Screen.height));
		btnTwitter.position = new Vector3(btnTwitter.position.x,btnTwitter.position.y,btnTwitter.position.z-1.5f);
		btnTwitter.onTouchUpInside+=btn_pressed_twitter;

		if (!GlobalData.Instance.isTwitterEnabled()) {
			btnTwitter.hidden=true;
		}

		UICamera = GameObject.Find("UICamera");		
	}

	public void Destroy() {

		sprPoderes.destroy();
		sprPoderes=null;

		btnTwitter.destroy();
		btnTwitter=null;
 
 		logoLetris.destroy();
 		logoLetris=null;

		barraInferior.destroy();
		barraInferior=null;

		barraSuperior.destroy();
		barraSuperior=null;

		contenedor.destroy();
		contenedor=null;

		btnBack.destroy();
		btnBack=null;
      	
		base_progress.destroy();
		base_progress=null;

		progress.destroy();
		progress=null;

		btnHelp.destroy();
		btnHelp=null;
	}
	
	void btn_pressed_twitter(UIButton btn) {
		GlobalData.Instance.sendByTwitter("Tengo "+DailyInfo.Instance.getPuntosConcurso()+" puntos mientras participo en el directo del Letris en la 1 de FENLAVIA http://letris.example/directo");
	}

	void btn_pressed(UIButton btn) {

		// back pressed
		if (btn==btnBack) {
			GlobalData.Instance.gameType=GameType.Ninguno;
			dailyInfoRetriever.SetActive(true);
			CDailyInfo controller = dailyInfoRetriever.GetComponent("CDailyInfo") as CDailyInfo;

			controller.Initialize(true);

			Destroy();

			this.gameObject.SetActive(false);
		}
		
	else if(btn==btnHelp)
		{
			Application.OpenURL(GlobalData.Instance.directoHelpURL);		
		}
	
	}

	void Update() {
		if ( btnBack!=null && Input.GetKey(KeyCode.Escape) ) {
			btn_pressed(btnBack);
		}

		if (timerNextGame.isTimerActive && timerNextGame.ended ) {
			GoToCurrentGame();
		}
	}

	void OnGUI () {
		if (loading) {
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), TextureManager.Instance.blackLayer);
			GUI.DrawTexture(new Rect(Screen.width/2f-TextureManager.Instance.logo.width/2, Screen.height/2f-TextureManager.Instance.logo.height/2, TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
			ttf.fontSize=(int)(GlobalData.Instance.timerFontSize*0.7f);
			ttf.alignment=TextAnchor.MiddleCenter;
			ttf.normal.textColor=Color.white;
			GUI.Label(new Rect(Screen.width*0.2f,Screen.height*0.6f,(Screen.width*0.6f),Screen.height*0.1f), "Cargando...", ttf);

			return;
		}

		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), TextureManager.Instance.fondo_menus);
		if(UICamera!=null && btnBack!=null)
		{
		UICamera.camera.Render();

		ttf.fontSize=(int)(GlobalData.Instance.timerFontSize*0.7f);
		ttf.alignment=TextAnchor.MiddleLeft;
		ttf.normal.textColor=Color.white;
		GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y-contenedor.height*0.1f,contenedor.width,contenedor.height*0.1f), nombreJuego.ToUpper(), ttf);		
		ttf.alignment=TextAnchor.MiddleLeft;

		ttf.fontSize=GlobalData.Instance.buttonFontSize;
		ttf.alignment=TextAnchor.MiddleCenter;
		ttf.fontSize=GlobalData.Instance.menuButtonFontSize;
		GUI.Label(new Rect(btnBack.position.x,-btnBack.position.y,btnBack.width,btnBack.height), "ABANDONAR", ttf);
		

		ttf.fontSize=(int)(GlobalData.Instance.buttonFontSize*0.8f);
		ttf.normal.textColor=Color.white;		
		GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+contenedor.height*0.58f,contenedor.width,contenedor.height*0.1f), "ESPERANDO INICIO DE LA SIGUIENTE RONDA", ttf);


		ttf.fontSize=(int)(GlobalData.Instance.buttonFontSize*0.9f);
		ttf.normal.textColor=Color.white;		
		GUI.Label(new Rect(sprPoderes.position.x,-sprPoderes.position.y-sprPoderes.height*0.70f,sprPoderes.width*0.85f,sprPoderes.height), "PUNTOS GANADOS", ttf);
		
		string otroTexto;
		
		if (DailyInfo.Instance.getPuntosConcurso()<10) {
			otroTexto= "0"+DailyInfo.Instance.getPuntosConcurso().ToString();
		} else {
			otroTexto= DailyInfo.Instance.getPuntosConcurso().ToString();
		}	

		ttf.fontSize=(int)(GlobalData.Instance.buttonFontSize*1.2f);
		ttf.normal.textColor=GlobalData.Instance.colorTextoBoton;
		
		GUI.Label(new Rect(sprPoderes.position.x,-sprPoderes.position.y,sprPoderes.width,sprPoderes.height*1.08f), otroTexto, ttf);
		
		
		if (!btnTwitter.hidden)
		{
			ttf.fontSize=(int)(GlobalData.Instance.menuButtonFontSize*0.55f);
			
			GUI.Label(new Rect(0,-btnTwitter.position.y+btnTwitter.height,Screen.width,btnTwitter.height*0.36f), "Twitea sobre el concurso mientras esperas #LETRIS", ttf);
		}		
	}
	}

	private void ShowPrompt(string mensaje) {
		GlobalData.Instance.idleByPrompt=true;

		timeBeforePrompt = Time.realtimeSinceStartup;
		string[] otherButtons = {"Ok"};
		string titulo = "Error";

		#if PLATFORM_ANDROID
		EtceteraAndroid.showAlert(titulo, mensaje, GlobalData.Instance.GetInterfaceValue("btn_ok"));
		#endif
	}

	private void CalculateTimeToAdd(string button) {
		if (button=="Ok") {
			float totalTime = Time.realtimeSinceStartup - timeBeforePrompt;
			timerNextGame.UpdateTimer(-totalTime);
		}
	}

	private void GoToCurrentGame() {
		if (loading) return;

		Debug.Log("** GoToCurrentGame");
		
		if (DailyInfo.Instance.idJuego==Games.WordWipe) {
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
		} else if (DailyInfo.Instance.idJuego==Games.WordCubes) {
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
		} else if (DailyInfo.Instance.idJuego==Games.WordMatrix) {
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
		}
		else
			if (DailyInfo.Instance.idJuego==Games.WordTrains) {
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
		}
		else
		if (DailyInfo.Instance.idJuego==Games.Letris) {

			if (DailyInfo.Instance.idRonda>=7) 
			{
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Final_Game");
			}
			else
			{
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
			}
		}
		loading=true;
	}

	private IEnumerator AnimateLoadingString() {
		for (;;) {
			yield return new WaitForSeconds(.5f);
			loadingString+=".";

			if(loadingString.Length>3) {
				loadingString=string.Empty;
			}
		}
	}

	private void SetGameName() {

		Games juego = DailyInfo.Instance.idJuego;

		if (juego == Games.WordWipe) {
			nombreJuego = "ENTRENO";
		} else if (juego == Games.WordCubes) {
			nombreJuego = "LABERINTO";
		} else if (juego == Games.WordMatrix) {
			nombreJuego = "MOSAICO";
		} else if (juego == Games.WordTrains) {
			nombreJuego = "CARRERA";
		}
	}

	private IEnumerator changeProgress() {

		for(;;) {
			yield return null;
			progress.value=(progress.value+(0.25f*Time.deltaTime))%1f;
		}
	}
}

/*
 * Builds and draws the in-game interface for the WordWipe board. Initialize hides the ad banner
 * and creates a timer container, the answer bar with a hand sprite attached, two arrows and the
 * close and help buttons. Update pulses the hand's scale every frame. OnGUI draws the bars,
 * renders the UI camera, and labels the timer and the current word from the shared board. When the
 * exit prompt is answered "no", the time spent on the prompt is taken back off the timer.
 */
using UnityEngine;
using System.Collections;

public class UIIngameWordWipe : MonoBehaviour {

	public PubliManager publiManager;
	
	public UIToolkit atlas_1;
	
	public CExitWindow exitWindow;
	
	ArrayList scenarioObjects;
	UIButton barraAnswer;

	public UIStateSprite timerContainer;
	public UIStateSprite mano;
	
	public CTimer timer;
	
	public GUIStyle ttf;
	public GUIStyle timerTTF;
	
	bool subiendo;
	
	GameObject UICamera;

	float timeBeforePrompt;
	
	UIButton flechaBack;
	UIButton flechaUndo;
	UIButton btnClose;
	UIButton btnHelp;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Escape opens the exit window through the same path as the close button, and only while
		// no window is already open.
		if(Input.GetKey(KeyCode.Escape) && exitWindow.ventana == null) 
			btn_close_pressed(btnClose);
		
		// The hand grows and shrinks by 0.005 per frame between 1.0 and 1.15: rising from 1.0, it
		// passes 1.15 after 31 steps (1.155) and turns down, then turns up again once it drops
		// below 1.0.
		Vector3 scale = mano.scale;
		if(subiendo)
		{
			scale.x+=0.005f;
			scale.y+=0.005f;
			if(scale.x>1.15f)
			{
				subiendo = false;
			}
		}
		else
		{
			scale.x-=0.005f;
			scale.y-=0.005f;
			if(scale.x<1.0f)
			{
				subiendo = true;
			}
		}
		mano.scale = scale;
	}
	
	public void  Initialize () {
		
		publiManager.hideBanner();
		

		scenarioObjects = new ArrayList();

		
		// timer
		
		timerContainer = UIStateSprite.create(atlas_1, "contenedor_timer.jpg",0,0);
		timerContainer.positionFromTop((TextureManager.Instance.barra_v_up.height-timerContainer.height)*0.23f/Screen.height);
		
		
		UICamera = GameObject.Find("UICamera");
		
		
		
		barraAnswer = UIButton.create(atlas_1,"contenedor_palabras.jpg",
								"contenedor_palabras.jpg",0,0);
		barraAnswer.positionFromBottom((TextureManager.Instance.barra_v_down.height - barraAnswer.height)*0.4f/Screen.height);
		barraAnswer.onTouchUpInside += btn_barraAnswer_pressed;
		
		mano = UIStateSprite.create(atlas_1,"mano.png",0,0);
		// Parenting the hand to the answer bar places it relative to the bar; it starts hidden.
		mano.parentUIObject = barraAnswer;
		mano.positionFromTopRight(0.3f,-0.1f);
		mano.hidden = true;
		
 
		// botones
		flechaBack = UIButton.create(atlas_1,"left_arrow.png","left_arrowS.png",0,0);
		flechaBack.positionFromBottomLeft((TextureManager.Instance.barra_v_down.height-flechaBack.height)*0.23f/Screen.height, 0.05f);
		flechaBack.onTouchUpInside += btn_flechaBack_pressed;
		
		flechaUndo = UIButton.create(atlas_1,"down_arrow.png","down_arrowS.png",0,0);
		flechaUndo.positionFromBottomRight((TextureManager.Instance.barra_v_down.height-flechaUndo.height)*0.23f /Screen.height, 0.05f);
		flechaUndo.onTouchUpInside += btn_flechaUndo_pressed;
		
		btnClose = UIButton.create(atlas_1,"boton_cerrar.png",
								"boton_cerrarS.png",0,0);
		btnClose.positionFromTopLeft((TextureManager.Instance.barra_v_up.height-btnClose.height)*0.23f/Screen.height, 0.05f);
		btnClose.onTouchUpInside += btn_close_pressed;
		
		btnHelp = UIButton.create(atlas_1,"btnHelp.png",
								"btnHelpS.png",0,0);
		btnHelp.positionFromTopRight((TextureManager.Instance.barra_v_up.height-btnHelp.height)*0.23f/Screen.height, 0.05f);
		
		btnHelp.onTouchUpInside += btn_help_pressed;
	}
	
	public void  Destroy () {
		// A null timer container means teardown already ran, so a second call does nothing.
		if(timerContainer == null) return;
		timerContainer.destroy();
		timerContainer = null;
		
		if(mano != null)
		{
			mano.destroy();
		mano = null;
		}
		
		
		// A public game removes the undo arrow even in single player, because this runs before the
		// single-player return.
		if(GlobalData.Instance.IS_PUBLIC_GAME)
		{
			flechaUndo.destroy();
			flechaUndo = null;
		}
		
		// In single player the answer bar, the back arrow, the close button and the help button
		// are left in place.
		if(GlobalData.Instance.IS_SINGLE_PLAYER) return;
		
		barraAnswer.destroy();
		barraAnswer = null;
		
		// buttons
		flechaBack.destroy();
		flechaBack = null;
		// A public game destroyed the undo arrow above.
		if(flechaUndo != null)
			flechaUndo.destroy();
		flechaUndo = null;
		
		btnClose.destroy();
		btnClose = null;
		
		btnHelp.destroy();
		btnHelp = null;
		
		
	}
	
	
	void btn_help_pressed( UIButton btn )
	{
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
		GlobalData.Instance.openWeb(GlobalData.Instance.acronymusHelpURL);

	}
	void btn_barraAnswer_pressed( UIButton btn )
	{
		AcroTableSingleton.Instance.tablero.barraPulsada();
	}
	
	void btn_flechaBack_pressed( UIButton btn )
	{
		AcroTableSingleton.Instance.tablero.botonPulsado("removeLast");
	}
	
	void btn_flechaUndo_pressed( UIButton btn )
	{
		// The undo arrow sends "restartGame" to the board rather than a one-step undo.
		AcroTableSingleton.Instance.tablero.botonPulsado("restartGame");
	}
	
	void btn_close_pressed( UIButton btn )
	{
		if(exitWindow.ventana==null)
		{
			exitWindow.gameObject.SetActive(true);
			exitWindow.Initialize();
			
		}

		
	}
	
	
	
	
	void OnGUI(){
		if(exitWindow.quitting)
			return;
		// A depth of -100 puts this GUI in front of GUI drawn at a higher depth.
		GUI.depth=-100;
		// fondo
		GUI.DrawTexture(new Rect(0,0,
								Screen.width,
								TextureManager.Instance.barra_v_up.height), TextureManager.Instance.barra_v_up);
		GUI.DrawTexture(new Rect(0,
								Screen.height - TextureManager.Instance.barra_v_down.height,
								Screen.width,
								TextureManager.Instance.barra_v_down.height), TextureManager.Instance.barra_v_down);
		
		if(UICamera != null && timerContainer != null)
		{
			UICamera.camera.Render();
			
			// timer
			
			timerTTF.fontSize = (int)(GlobalData.Instance.timerFontSize*1.3f);
			timerTTF.normal.textColor = new Color(0.220f,0.232f,0.238f);
			timerTTF.alignment = TextAnchor.MiddleCenter;
			// The timer text fills the container's width and 80% of its height.
			GUI.Label(new Rect(timerContainer.position.x,-timerContainer.position.y, timerContainer.width,timerContainer.height*0.8f), timer.GetReadableTimeLikeClock(), timerTTF);
			
			// estilo de la palabra
			ttf.fontSize=(int)(GlobalData.Instance.timerFontSize);
			
			if(AcroTableSingleton.Instance.tablero.isCorrect){
				ttf.normal.textColor = TextureManager.Instance.correctColor;
			}
			else{
				ttf.normal.textColor = TextureManager.Instance.wrongColor;
			}
			
			string resultado = AcroTableSingleton.Instance.tablero.wordFromSelectedLetters();
			// The word font follows the same length steps as in Letris: 16 or more letters are cut
			// to 14 plus "...".
			if(resultado.Length<8)
				ttf.fontSize=(int)(GlobalData.Instance.timerFontSize);
			else
				if(resultado.Length<12){
					ttf.fontSize=(int)(GlobalData.Instance.timerFontSize*0.66f);
				}
				else if(resultado.Length<16){
					ttf.fontSize=(int)(GlobalData.Instance.timerFontSize*0.5f);
				}
				else {
					ttf.fontSize=(int)(GlobalData.Instance.timerFontSize*0.5f);
					
					resultado = resultado.Substring(0,14);
					resultado += "...";
				}
			
			GUI.Label(new Rect(barraAnswer.position.x,
				-barraAnswer.position.y + barraAnswer.height*0.14f,
				barraAnswer.width,
				barraAnswer.height), resultado.ToUpper(), ttf);
			
			exitWindow.DrawTexts();
			

			}
							
	

	}
	

	void ShowExitPrompt(string mensaje){
		GlobalData.Instance.idleByPrompt = true;
		timeBeforePrompt = Time.realtimeSinceStartup;
		string[] options = new string[]{
			GlobalData.Instance.GetInterfaceValue("yes"),
			GlobalData.Instance.GetInterfaceValue("no")
		};
		string title="Salir";
	}
	void CalculateTimeToAdd(string button){
		if(button==GlobalData.Instance.GetInterfaceValue("yes"))
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
		}
		else if(button==GlobalData.Instance.GetInterfaceValue("no"))
		{
			// The time between ShowExitPrompt and the answer is handed back: a prompt opened at
			// 100.0 s and answered at 104.5 s calls UpdateTimer(-4.5).
			float recovery = Time.realtimeSinceStartup-timeBeforePrompt;
			
			timer.UpdateTimer(-recovery);
		}
	}
}

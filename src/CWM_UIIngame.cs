/*
 * Runs the in-game UI for a word board. Initialize creates the timer container, answer bar, back
 * arrow, close and help buttons with UIToolkit, and wires their touch handlers to the board held
 * by WMTablero. OnGUI then draws the top and bottom bars, the clock and the current word, sizing
 * the word's font by its length and colouring it by the board's isCorrect. The close button and
 * Escape both open exitWindow, and Destroy removes the sprites again.
 */
using UnityEngine;
using System.Collections;

public class CWM_UIIngame : MonoBehaviour 
{

	public PubliManager publiManager;
	
	public UIToolkit atlas_1;

	public CExitWindow exitWindow;
	
	ArrayList scenarioObjects;

	public UIButton barraAnswer;
	UIStateSprite timerContainer;
	UIButton flechaBack;
	public CTimer timer;

	public GUIStyle ttf;
	public GUIStyle timerTTF;

	GameObject UICamera;
	
	private float timeBeforePrompt;

	UIButton btnClose;
	UIButton btnHelp;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// GetKey is true on every frame the key is held, so the ventana null checks here and in
		// btn_close_pressed decide whether the window is opened again.
		if (Input.GetKey (KeyCode.Escape))
		{
			if(exitWindow.ventana == null)
			{
				btn_close_pressed(btnClose);
			}
		}
	}

	/// <summary>
	/// OnGUI draws no timer or word text until this has run, because it needs UICamera and
	/// timerContainer to be non-null.
	/// </summary>
	public void Initialize()
	{
		publiManager.hideBanner();
		Debug.Log ("llama a initialize");

		scenarioObjects = new ArrayList();
		
		timerContainer = UIStateSprite.create(atlas_1, "contenedor_timer.jpg");
		// The container is still created and positioned in these modes; only its sprite is hidden.
		if (GlobalData.Instance.IS_SINGLE_PLAYER || GlobalData.Instance.IS_PUBLIC_GAME){
			timerContainer.hidden = true;
		}
		timerContainer.positionFromTop (0.03f);

		UICamera = GameObject.Find ("UICamera");

		barraAnswer = UIButton.create(atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg",0,0);
		// The offset is a fraction of screen height: with a 200 px bar, a 120 px button and a 1000
		// px screen, (200 - 120) * 0.4 / 1000 = 0.032.
		barraAnswer.positionFromBottom ((TextureManager.Instance.barra_v_down.height - barraAnswer.height)*0.4f / Screen.height);
		barraAnswer.onTouchUpInside += btn_barraAnswer_pressed;

		flechaBack = UIButton.create(atlas_1, "left_arrow.png", "left_arrowS.png",0,0);
		flechaBack.positionFromBottomLeft ((TextureManager.Instance.barra_v_down.height - flechaBack.height)*0.23f / Screen.height, 0.05f);
		flechaBack.onTouchUpInside += btn_flechaBack_pressed;
		
		//Boton cerrar
		btnClose = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png",0,0);
		btnClose.positionFromTopLeft ((TextureManager.Instance.barra_v_up.height - btnClose.height) * 0.23f / Screen.height, 0.05f);
		btnClose.onTouchUpInside += btn_close_pressed;
		
		btnHelp = UIButton.create(atlas_1, "btnHelp.png", "btnHelpS.png",0,0);
		btnHelp.positionFromTopRight ((TextureManager.Instance.barra_v_up.height - btnHelp.height) * 0.23f / Screen.height, 0.05f);
		btnHelp.onTouchUpInside += btn_help_pressed;
	}
	
	public void Destroy () 
	{
		// With no timer container, either Initialize has not run or Destroy already ran, so a
		// repeat call does nothing.
		if ((timerContainer == null)) return;
		
		timerContainer.destroy();
		timerContainer = null;

		barraAnswer.destroy();
		barraAnswer = null;

		// In single player, only the timer container and answer bar are released here; the arrow,
		// close and help buttons keep their references.
		if (GlobalData.Instance.IS_SINGLE_PLAYER) return;

		flechaBack.destroy ();
		flechaBack = null;

		btnClose.destroy();
		btnClose = null;

		btnHelp.destroy ();
		btnHelp = null;
	}

	void btn_help_pressed(UIButton btn)
	{
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
		GlobalData.Instance.openWeb(GlobalData.Instance.wordmatrixHelpURL);
	}

	void btn_barraAnswer_pressed(UIButton btn)
	{
		WMTablero.Instance.Tablero.CheckIfCorrect();
	}

	void btn_flechaBack_pressed(UIButton btn)
	{
		WMTablero.Instance.Tablero.RemoveLastPiece();
	}

	void btn_close_pressed(UIButton btn)
	{
		// Opens the exit window only when none is showing, so repeated presses do not initialize
		// it twice.
		if(exitWindow.ventana == null)
		{
			exitWindow.gameObject.SetActive(true);
			exitWindow.Initialize();
		}
	}

	void OnGUI () 
	{	
		// Once the exit window is quitting, nothing is drawn, not even the top and bottom bars.
		if (exitWindow.quitting == true) return;

		GUI.DrawTexture(new Rect(0,0,Screen.width,TextureManager.Instance.barra_v_up.height),TextureManager.Instance.barra_v_up);
		GUI.DrawTexture(new Rect(0,Screen.height-TextureManager.Instance.barra_v_down.height,Screen.width,TextureManager.Instance.barra_v_down.height),TextureManager.Instance.barra_v_down);

		
		if((UICamera != null)&&(timerContainer != null))
		{
			// The UI camera is rendered here, before the labels below are drawn.
			UICamera.camera.Render();

			timerTTF.fontSize = (int)(GlobalData.Instance.timerFontSize * 1.3f);
			timerTTF.normal.textColor = new Color(0.22f,0.232f,0.238f);
			timerTTF.alignment = TextAnchor.MiddleCenter;

			// The sprite's y is negated to place the clock label in GUI coordinates over the timer
			// container, using 80% of its height.
			GUI.Label (new Rect(timerContainer.position.x,-timerContainer.position.y,timerContainer.width,timerContainer.height*0.8f),timer.GetReadableTimeLikeClock(),timerTTF);

			ttf.fontSize = GlobalData.Instance.timerFontSize;

			if (GlobalData.Instance.IS_SINGLE_PLAYER)
				ttf.normal.textColor = TextureManager.Instance.correctColor;
			else
			{
				// Outside single player, the word's colour follows whether the board reports the
				// built word as correct.
				if(WMTablero.Instance.Tablero.isCorrect)
					ttf.normal.textColor = TextureManager.Instance.correctColor;
				else
					ttf.normal.textColor = TextureManager.Instance.wrongColor;
			}

			string word = WMTablero.Instance.Tablero.currentWord;

			// In single-player games that are not public, the temporary word is shown instead of
			// currentWord.
			if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
				word = WMTablero.Instance.Tablero.publicTempWord.ToUpper();

			// Font shrinks with length. For example, a 20-letter word falls into the last branch,
			// gets half the base size, and is cut to its first 14 letters plus "...".
			if (word.Length < 8) 
			{
				ttf.fontSize = GlobalData.Instance.timerFontSize;
			} 
			else if (word.Length < 11)
			{
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.76f);
			}
			else if (word.Length < 16)
			{
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.6f);
			}
			else
			{
				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.5f);
				word = word.Substring (0,14);
				word += "...";
			}

			// This mode uses larger factors. A truncated word is 17 characters long, matches none
			// of these branches, and keeps the 0.5 factor set above.
			if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
			{
				if (word.Length < 8) 
				{
					ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 1.5f);
				} 
				else if (word.Length < 11)
				{
					ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 1.23f);
				}
				else if (word.Length < 16)
				{
					ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.92f);
				}

				GUI.Label(new Rect(barraAnswer.position.x,-barraAnswer.position.y + barraAnswer.height * 0.14f,barraAnswer.width,barraAnswer.height), word.ToUpper (), ttf);
			} 
			else
			{
				GUI.Label(new Rect(barraAnswer.position.x,-barraAnswer.position.y + barraAnswer.height * 0.14f,barraAnswer.width,barraAnswer.height), word.ToUpper (), ttf);
			}

			exitWindow.DrawTexts();
		}
	}

	/// <summary>
	/// The timestamp stored here is what CalculateTimeToAdd subtracts, so the prompt's duration can
	/// be taken off the timer.
	/// </summary>
	void ShowExitPrompt(string mensaje)
	{
		GlobalData.Instance.idleByPrompt = true;
		timeBeforePrompt = Time.realtimeSinceStartup;
		
		string yes = GlobalData.Instance.GetInterfaceValue("yes");
		string no = GlobalData.Instance.GetInterfaceValue("no");

		string[] buttons = {yes, no};

		string title = "Salir";
	}
	
	void CalculateTimeToAdd(string button)
	{
		if(button == GlobalData.Instance.GetInterfaceValue("yes"))
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
		}
		else if(button == GlobalData.Instance.GetInterfaceValue("no"))
		{
			// Time spent on the prompt is passed to the timer as a negative amount.
			float promptTime = Time.realtimeSinceStartup - timeBeforePrompt;
			timer.UpdateTimer(-promptTime);
		}
	}

}

/*
 * Runs the final round. It shows the secret word with unrevealed letters as "?", starts a 15-count
 * timer, and takes up to six typed letters. When either button is pressed, CheckAnswer compares
 * the guess with the word after removing accents. It then passes the win or loss to
 * CFinalGameScreen, destroys its own sprites and deactivates itself. In demo mode the word comes
 * from PlayerPrefs and a close button opens the exit window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CFinalRound : MonoBehaviour
{
	public CFinalGameScreen scoreScreen = null;
	public CTimer timer = null;
	public GUIStyle ttf;
	public GUIStyle textBoxes = null;
    
    private bool processingCall = false;
	
	/// <summary>
	/// Rewritten on every OnGUI pass: spaces removed, cut to six characters and upper-cased.
	/// </summary>
	private string respuesta = "";
	private GameObject	UICamera;
	private UIButton textBox = null;
	private UIButton sendButton = null;
    private UIButton btnClose = null;
	
	public UIToolkit atlas_1;
	
	public CExitWindow exitWindow;
	public CFinalSolutionWord finalWord;
	
	private string solutionWord = string.Empty;
	/// <summary>
	/// Built by GetFinalWord with one character per letter: the letter itself if revealed, "?" if
	/// not.
	/// </summary>
	private string finalWordState = string.Empty;
	
	private UIStateSprite barraSuperior;
    private UIStateSprite barraInferior;
    private UIStateSprite logoLetris;
	
	public AudioClip sonidoFallido;
	public AudioClip sonidoAcierto;
	
	void Start ()
	{
		Initialize ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(timer.isTimerActive && timer.ended)
		{
		}
	}
	
	public void Initialize ()
	{
        respuesta = string.Empty;
		
        if (GlobalData.Instance.IS_DEMO)
        {
            solutionWord = PlayerPrefs.GetString("secretDemoWord");
            finalWordState = PlayerPrefs.GetString("secretDemoWordFormatted");
        }
        else
        {
		    // GetFinalWord appends to finalWordState rather than replacing it.
		    GetFinalWord();
        }
		
		barraSuperior = (UIStateSprite)UIStateSprite.create(atlas_1, "barraHSuerior.png");
        barraSuperior.positionFromTop(0);

        logoLetris = (UIStateSprite)UIStateSprite.create(atlas_1, "logo_letris.png");
        logoLetris.parentUIObject = barraSuperior;
        logoLetris.positionFromTop(0.1f);

        barraInferior = (UIStateSprite)UIStateSprite.create(atlas_1, "barraHSuerior.png");
        barraInferior.eulerAngles = new Vector3(180, 0, 0);
        barraInferior.positionFromBottom(-barraInferior.height/Screen.height);
		
		textBox = (UIButton)UIButton.create(atlas_1, "textbox.png", "textbox.png");
		textBox.positionFromTop(0.5f);
		textBox.onTouchUpInside += new System.Action<UIButton>( btn_game_pressed );
		// The text field drawn by OnGUI covers this hidden button's rectangle.
		textBox.hidden = true;
		
		sendButton = (UIButton)UIButton.create(atlas_1, "btnPlay.png", "btnPlayS.png");
		sendButton.positionFromTop(0.7f);
		sendButton.onTouchUpInside += new System.Action<UIButton>( btn_game_pressed );
		
        if (GlobalData.Instance.IS_DEMO)
        {
            btnClose = (UIButton)UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrar.png");
            btnClose.positionFromTopLeft(0,0.05f);
            btnClose.onTouchUpInside += new System.Action<UIButton>(btn_close_pressed);            
        }
		
        timer.Initialize(15);
    	timer.StartCountDown();
		
		// finalWord receives the "?" pattern, not the full word.
		finalWord.InitializeFinalRound(finalWordState);
		
		UICamera = GameObject.Find("UICamera");
	}
	
	/// <summary>
	/// btnClose is destroyed only in demo mode, matching where it is created.
	/// </summary>
	public void Destroy ()
	{                
        logoLetris.destroy();
        logoLetris = null;
        barraInferior.destroy();
        barraInferior = null;
        barraSuperior.destroy();
        barraSuperior = null;
		sendButton.destroy();
		sendButton = null;
		textBox.destroy();
		textBox = null;
        
        if (GlobalData.Instance.IS_DEMO)
        {
    	    btnClose.destroy();
            btnClose = null;
        }
	}
	

	void btn_game_pressed (UIButton btn)
	{
		if (processingCall)
			return;
        
        // Both the text box and the send button lead to the same check.
        SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
		
		if(btn == textBox)	
		{
			CheckAnswer();	
		}
		else if (btn == sendButton)
		{
			CheckAnswer();
		}
	}
    
    void btn_close_pressed(UIButton btn)
    {
		// Opens the exit window only when none is already showing.
		if (exitWindow.ventana == null)
		{
			exitWindow.gameObject.SetActive(true);
        	exitWindow.Initialize();
		}
    }
	
	void OnGUI ()
	{
		
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);
		
		if(UICamera!= null)	
		{
			// The UI camera renders first and then the main camera, both after the background
			// texture, so the text field and label land on top.
			UICamera.camera.Render();
			
            Camera.main.Render();
			
			// Input de la palabra
			textBoxes.fontSize = GlobalData.Instance.timerFontSize;
			respuesta = GUI.TextField (new Rect(textBox.position.x, -textBox.position.y, textBox.width, textBox.height), respuesta, textBoxes);
			
			// Example: "ab cdefg" becomes "abcdefg", then "abcdef", then "ABCDEF".
			respuesta = respuesta.Replace(" ", string.Empty);
			
			if(respuesta.Length > 6) 
			{
				respuesta = respuesta.Substring(0,6);
			}
			respuesta=respuesta.ToUpper();
			
			ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
			ttf.normal.textColor =  GlobalData.Instance.colorTextoBoton;
			
			GUI.Label(new Rect(sendButton.position.x, -sendButton.position.y, sendButton.width, sendButton.height*1f), GlobalData.Instance.GetInterfaceValue("btn_answer").ToUpper() , ttf);
			
			exitWindow.DrawTexts();
		}
	}
	
	IEnumerator TextInput ()
	{
		yield return 0;
	}
	/// <summary>
	/// The score screen is activated before its Initialize, because Unity cannot start coroutines
	/// on an inactive object. Accented vowels and ü are folded to plain ones, so "CAMIÓN" matches
	/// "camion"; solutionWord itself is only lower-cased.
	/// </summary>
	void CheckAnswer()
	{
		scoreScreen.gameObject.SetActive(true);
		string respu = respuesta.ToLower();
		
		respu = respu.Replace("á","a").Replace("é","e").Replace("ó","o").Replace("í","i").Replace("ú","u").Replace("ü","u");
		
		if (respu == solutionWord.ToLower())
		{
			SoundManager.Instance.SM.PlaySound(sonidoAcierto);
			scoreScreen.Initialize(true);
		}
		else
		{
			SoundManager.Instance.SM.PlaySound(sonidoFallido);
			scoreScreen.Initialize(false);
		}
		
		// Sprites are destroyed first, and only then is this object switched off.
		Destroy();
		gameObject.SetActive(false);
	}
	
	 private void ShowPrompt(string mensaje) {
		
		string[] buttons = {"Ok"};
		string titulo= "Error";
	}
	
	/// <summary>
	/// Example: the word "letras" with flags true, false, false, true, false, false yields
	/// "l??r??". Each flag indexes solutionWord, so there must be no more flags than letters.
	/// </summary>
	void GetFinalWord()
	{
		if (GlobalData.Instance.gameType == GameType.Concurso)
		{
            solutionWord = DailyInfo.Instance.infoConcurso.secretWord;
			
            ArrayList discoveredLetters = DailyInfo.Instance.infoConcurso.discoveredLetters;
			
			for (int i = 0; i < discoveredLetters.Count; i++)
			{
				bool discoverd = (bool)discoveredLetters[i];
				
				if (discoverd)
				{
					finalWordState += solutionWord[i];	
				}
				else
				{
					finalWordState += "?";	
				}
			}	
		}
		else
		{
            solutionWord = DailyInfo.Instance.infoTorneo.secretWord;
			
            ArrayList discoveredLetters = DailyInfo.Instance.infoTorneo.discoveredLetters;
			
			for (int i = 0; i < discoveredLetters.Count; i++)
			{
				bool discoverd = (bool)discoveredLetters[i];
				
				if (discoverd)
				{
					finalWordState += solutionWord[i];	
				}
				else
				{
					finalWordState += "?";	
				}
			}	
		}
	}
}

/*
 * Shows the demo's level-cleared screen: a message naming the words just found, plus two buttons,
 * one returning to the board's current mission and one leaving for the demo launcher. Initialize
 * must run before the buttons exist. Destroy removes them, which also stops OnGUI from drawing
 * their labels.
 */
using UnityEngine;
using System;

public class WordWipeLevelCleared_DEMO : MonoBehaviour 
{
	public UIToolkit atlas_1;
	public GUIStyle ttf;
	public GameObject UICamera;
	private bool win;
	private UIButton btnNext, btnBack;
	private bool loading = false;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void Initialize()
	{
		btnNext = UIButton.create( atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg" , 0, 0 );
		btnNext.positionFromTop(0.45f);
		btnNext.onTouchUpInside += btn_game_pressed;
		
		btnBack = UIButton.create( atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg" , 0, 0 );
		btnBack.positionFromTop(0.6f);
		btnBack.onTouchUpInside += btn_game_pressed;

		UICamera = GameObject.Find("UICamera");
	}
	
	private void btn_game_pressed( UIButton btn )
	{
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 1f);
		
		// Continue reactivates the board, shows its current mission, removes the buttons and hides
		// this screen.
		if( btn == btnNext )
		{
			AcroTableSingleton.Instance.tablero.gameObject.SetActive(true);
			AcroTableSingleton.Instance.tablero.showMisionActual(false, false);
			Destroy();
			
			gameObject.SetActive(false);
		}
		else if( btn == btnBack )
		{
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
				// loading makes OnGUI draw only a black layer while the scene changes.
				loading = true;
				Destroy();
		}
	}

	private void Destroy()
	{
		btnBack.destroy();
		btnBack = null;
		
		btnNext.destroy();
		btnNext = null;
	}
	
	void OnGUI()
	{

		if(loading)
		{
			  GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), TextureManager.Instance.blackLayer);
			return;
		}

		
		GUI.depth = -1;
		
		//textura de fondo
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), TextureManager.Instance.fondo_menus);
		
		//texturas barras
		GUI.DrawTexture(new Rect(0,0,Screen.width,TextureManager.Instance.barra_v_up.height) , TextureManager.Instance.barra_v_up);
		GUI.DrawTexture(new Rect(0,Screen.height - TextureManager.Instance.barra_v_down.height,Screen.width,TextureManager.Instance.barra_v_down.height) , TextureManager.Instance.barra_v_down);
		
		
		
		ttf.fontSize = GlobalData.Instance.timerFontSize;
		string message = string.Empty;
		
		// A comma in currentWords picks the plural message: "sol,mar" uses msg_more_words, with
		// XXX replaced by "SOL,MAR".
		if( !AcroTableSingleton.Instance.tablero.currentWords.Contains(",") )
		{
			message = GlobalData.Instance.GetInterfaceValue("msg_one_word");
		}
		else
		{
			message = GlobalData.Instance.GetInterfaceValue("msg_more_words");
		}

		message = message.Replace("XXX", AcroTableSingleton.Instance.tablero.currentWords.ToUpper());
		GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.25f, Screen.width * 0.4f, Screen.height * 0.05f), message, ttf);

		// The labels need the buttons, so they are drawn only between Initialize and Destroy,
		// after the UI camera renders.
		if(UICamera != null && btnBack != null)
		{
			UICamera.camera.Render();

			ttf.fontSize = GlobalData.Instance.buttonFontSize;

			// Adding 10% of the button height lowers each label slightly within its button.
			GUI.Label(new Rect(btnNext.position.x, -btnNext.position.y + btnNext.height * 0.1f, btnNext.width, btnNext.height) , GlobalData.Instance.GetInterfaceValue("btn_continue").ToUpper(), ttf);
			GUI.Label(new Rect(btnBack.position.x, -btnBack.position.y + btnBack.height * 0.1f, btnBack.width, btnBack.height) , GlobalData.Instance.GetInterfaceValue("btn_exit").ToUpper(), ttf);
		}
	}
}

/*
 * Lets the player pick a user number from 1 to 10 with plus and minus buttons, starting from the
 * saved value or 5. On accept it saves the number and loads the single-player scene. OnGUI draws
 * the background, then the UIToolkit buttons through the UI camera, then the labels.
 */
using UnityEngine;

public class UINumUser : MonoBehaviour 
{


	//--ASSETS UI--
	public UIToolkit atlas_1;
	public GUIStyle ttf;
	
	private UIButton btn_suma;
	private UIButton btn_resta;
	private UIButton btn_aceptar;

	private int numUser = 5;
	
	private GameObject UICamera;
	
	// Use this for initialization
	void Start () 
	{
		numUser = PlayerPrefs.GetInt("idPublicPlayer", 5);
		Initialize();
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
	
	private void Initialize()
	{
		UICamera = GameObject.Find("UICamera");

		btn_suma = UIButton.create( atlas_1, "btn_suma.png", "btn_suma.png" , 0, 0 );
		btn_suma.positionFromTop(0.45f);
		// Plus sits just left of centre and minus just right of it, on the same row.
		btn_suma.position = new Vector3(Screen.width * 0.5f - btn_suma.width, btn_suma.position.y, btn_suma.position.z);
		btn_suma.onTouchUpInside += btn_pressed;
		
		btn_resta = UIButton.create( atlas_1, "btn_resta.png", "btn_resta.png" , 0, 0 );
		btn_resta.positionFromTop(0.45f);
		btn_resta.position = new Vector3(Screen.width * 0.5f, btn_suma.position.y, btn_suma.position.z);
		btn_resta.onTouchUpInside += btn_pressed;

		btn_aceptar = UIButton.create( atlas_1, "btn_desconectar.png", "btn_desconectar.png" , 0, 0 );
		btn_aceptar.positionFromTop(0.65f);
		btn_aceptar.onTouchUpInside += btn_pressed;
	}
	
	private void btn_pressed( UIButton btn )
	{
		// Each press moves the number by one and clamps it: plus at 10 stays 10, and minus at 1
		// stays 1.
		if( btn == btn_suma )
		{
			numUser++;
			if(numUser > 10)
				numUser = 10;
		}
		else if( btn == btn_resta )
		{
			numUser--;
			if(numUser < 1)
				numUser = 1;
		}
		else if( btn == btn_aceptar )
		{
			PlayerPrefs.SetInt("idPublicPlayer", numUser);
			Application.LoadLevel("Single_Game");
		}
	}
	
	void OnGUI()
	{
		//fondo
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), TextureManager.Instance.fondo_menus);
		
		if(UICamera != null)
		{
			// The camera is rendered by hand here, between drawing the background and the labels.
			UICamera.camera.Render();
		}
		
		ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
		ttf.alignment = TextAnchor.MiddleCenter;
		GUI.Label( new Rect( 0, Screen.height * 0.25f, Screen.width, Screen.height*0.05f ), "SELECCIONA USUARIO" , ttf);

		ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 2f);
		GUI.Label( new Rect( 0, Screen.height * 0.35f, Screen.width, Screen.height*0.05f ), numUser.ToString(), ttf);

		ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
		// The button's y is negated to turn its UI position into a GUI rectangle top, so the text
		// sits on the accept button.
		GUI.Label( new Rect( btn_aceptar.position.x, -btn_aceptar.position.y, btn_aceptar.width, btn_aceptar.height ), "CONTINUAR" , ttf);
	}
}

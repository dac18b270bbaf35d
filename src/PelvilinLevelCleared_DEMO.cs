/*
 * Shows a level-cleared screen with a continue and an exit button. Initialize must run first: it
 * creates both buttons and looks up the UI camera that OnGUI renders. Each frame, OnGUI draws the
 * background, the top and bottom bars, and a message naming the board's solution, then renders the
 * button camera and labels both buttons. Pressing continue reactivates the board and loads the
 * next level. Pressing exit switches to portrait and turns the screen black.
 */
using UnityEngine;

public class PelvilinLevelCleared_DEMO : MonoBehaviour
{
	public UIToolkit atlas_1;
	bool win;
	UIButton btnNext;
	UIButton btnBack;
	public GUIStyle ttf;
	public GameObject UICamera;
	bool loading;
	void Start ()
	{
	}
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Replaces any inspector-assigned UICamera with the object found by name, which may be null.
	/// </summary>
	public void Initialize() {
		btnNext = UIButton.create(atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg", 0, 0);
		btnNext.positionFromTop(0.5f);
		btnNext.onTouchUpInside += btn_game_pressed;
		btnBack = UIButton.create(atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg", 0, 0);
		btnBack.positionFromTop(0.65f);
		btnBack.onTouchUpInside += btn_game_pressed;
		UICamera = GameObject.Find("UICamera");
	}

	/// <summary>
	/// Both buttons share this handler, so they are told apart by reference.
	/// </summary>
	void btn_game_pressed(UIButton btn)
	{
		if(btn == btnNext){
			PelvilinTablero.Instance.tablero.gameObject.SetActive(true);
			PelvilinTablero.Instance.tablero.NextLevel(false);
			Destroy ();
			gameObject.SetActive(false);
		}else if(btn == btnBack){
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
			// From here on, OnGUI draws only the black layer.
			loading = true;
			Destroy ();
		}
	}

	/// <summary>
	/// Needs both buttons to exist; once they are nulled, OnGUI skips their labels.
	/// </summary>
	void Destroy() {
		btnBack.destroy();
		btnBack = null;
		btnNext.destroy();
		btnNext = null;
	}

	void OnGUI(){
		if(loading){
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.blackLayer);
		}else{
			GUI.depth = -1;
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.fondo_menus);
			GUI.DrawTexture(new Rect(0,0,Screen.width,TextureManager.Instance.barra_h_up.height),TextureManager.Instance.barra_h_up);
			GUI.DrawTexture(new Rect(0,Screen.height - TextureManager.Instance.barra_h_down.height,Screen.width,TextureManager.Instance.barra_h_down.height),TextureManager.Instance.barra_h_down);
			ttf.fontSize = GlobalData.Instance.timerFontSize;
			string mess = string.Empty;
			// Exactly one word picks the singular message, and XXX is then replaced with the
			// uppercased solution.
			if(PelvilinTablero.Instance.tablero.actualWords.Count == 1){
				mess = GlobalData.Instance.GetInterfaceValue("msg_one_word");
			}else{
				mess = GlobalData.Instance.GetInterfaceValue("msg_more_words");
			}
				mess = mess.Replace("XXX",PelvilinTablero.Instance.tablero.solution.ToUpper());
				GUI.Label(new Rect(Screen.width * 0.3f,Screen.height * 0.3f,Screen.width * 0.4f,Screen.height * 0.05f),mess,ttf);
			if(UICamera != null){	
				if(btnBack != null){
					// The button camera is rendered over the full-screen textures so the labels
					// below draw on top of the buttons.
					UICamera.camera.Render ();
					ttf.fontSize = GlobalData.Instance.buttonFontSize;
					// The y is negated to get a GUI-space top, then shifted down a tenth of the
					// height, for example 8 px for an 80 px button.
					GUI.Label(new Rect(btnNext.position.x,-btnNext.position.y + btnNext.height * 0.1f,btnNext.width,btnNext.height),GlobalData.Instance.GetInterfaceValue("btn_continue").ToUpper(),ttf);
					GUI.Label(new Rect(btnBack.position.x,-btnBack.position.y + btnBack.height * 0.1f,btnBack.width,btnBack.height),GlobalData.Instance.GetInterfaceValue("btn_exit").ToUpper(),ttf);
				}
			}
		
		}
	}
}

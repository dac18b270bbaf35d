/*
 * Start builds six sprite buttons, and one handler serves all of them. A game button changes the
 * screen orientation and loads that game's scene, and the language button starts the language
 * change. After any press, the buttons are destroyed and loading is set. Until then, OnGUI paints
 * the menu background, renders the UI camera and writes each button's caption over it. Once
 * loading is set, OnGUI paints only a black layer.
 */
using UnityEngine;

/// <summary>
/// Demo build launcher (Demo_Launcher): starts each game in demo mode, in its orientation, and
/// switches the language through CChangeLanguage, which reloads this scene when done.
/// </summary>
public class UIDemoLauncher : MonoBehaviour
{
	public UIToolkit atlas_1;
	public GUIStyle ttf;
	public CChangeLanguage changeLan;
	
	private UIButton btn_wordWipe;
	private UIButton btn_wordCubes;
	private UIButton btn_wordMatrix;
	private UIButton btn_wordTrains;
	private UIButton btn_letris;
	private UIButton btn_idioma;
	
	/// <summary>
	/// Found by name in Start; when it is missing, OnGUI shows the background alone, with no camera
	/// render and no captions.
	/// </summary>
	private GameObject UICamera;
	
	/// <summary>
	/// Set on the first press and never cleared here, so the black layer stays until the scene
	/// changes.
	/// </summary>
	private bool loading;
	
	void Start ()
	{
		// The demo rounds are no contest, tournament or training round.
		GlobalData.Instance.gameType = GameType.Ninguno;
		
		// The buttons stack in steps of 0.12 from the top, from 0.21 to 0.81, in the order wipe,
		// trains, matrix, cubes, letris, language.
		btn_wordWipe = UIButton.create(atlas_1, "BtnJuego1.png", "BtnJuego1S.png", 0, 0);
		btn_wordWipe.positionFromTop(0.21f);
		btn_wordWipe.onTouchUpInside += btn_pressed;
		
		btn_wordTrains = UIButton.create(atlas_1, "BtnJuego2.png", "BtnJuego2S.png", 0, 0);
		btn_wordTrains.positionFromTop(0.33f);
		btn_wordTrains.onTouchUpInside += btn_pressed;
		
		btn_wordMatrix = UIButton.create(atlas_1, "BtnJuego3.png", "BtnJuego3S.png", 0, 0);
		btn_wordMatrix.positionFromTop(0.45f);
		btn_wordMatrix.onTouchUpInside += btn_pressed;
		
		btn_wordCubes = UIButton.create(atlas_1, "BtnJuego4.png", "BtnJuego4S.png", 0, 0);
		btn_wordCubes.positionFromTop(0.57f);
		btn_wordCubes.onTouchUpInside += btn_pressed;
		
		btn_letris = UIButton.create(atlas_1, "BtnJuego5.png", "BtnJuego5S.png", 0, 0);
		btn_letris.positionFromTop(0.69f);
		btn_letris.onTouchUpInside += btn_pressed;
		
		// Same image for the normal and pressed states; OnGUI writes the current language over it.
		btn_idioma = UIButton.create(atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg", 0, 0);
		btn_idioma.positionFromTop(0.81f);
		btn_idioma.onTouchUpInside += btn_pressed;
		
		UICamera = GameObject.Find("UICamera");
	}
	
	/// <summary>
	/// The pressed button is matched by reference against the six fields.
	/// </summary>
	void btn_pressed(UIButton btn)
	{
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
		
		// WordWipe_Game, WM_Game and Letris_Game open in portrait, while Pelvilin_Game and
		// Trains_Game open in landscape.
		if(btn == btn_wordWipe)
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
		else if(btn == btn_wordCubes)
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
		else if(btn == btn_wordMatrix)
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
		else if(btn == btn_wordTrains)
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
		else if(btn == btn_letris)
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
		else if(btn == btn_idioma)
			changeLan.Initialize();
		
		// The buttons go at once, so no second choice is taken while the next scene loads.
		Destroy();
		loading = true;
	}
	
	/// <summary>
	/// The fields still hold the destroyed buttons, but OnGUI stops reading their positions because
	/// loading is set right after this call.
	/// </summary>
	void Destroy()
	{
		btn_wordWipe.destroy();
		btn_wordCubes.destroy();
		btn_wordMatrix.destroy();
		btn_wordTrains.destroy();
		btn_letris.destroy();
		btn_idioma.destroy();
	}
	
	void OnGUI ()
	{
		if(loading)
		{
			// While loading, the black layer covers the whole screen and nothing else is drawn.
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
			return;
		}
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);
		
		if(UICamera != null)
		{
			UICamera.camera.Render();
			
			// Captions use 80% of the menu button font size; for example, 40 gives 32.
			ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.8f);
			ttf.alignment = TextAnchor.MiddleLeft;
			ttf.normal.textColor = new Color(0.22f, 0.232f, 0.238f);
			// UIToolkit y is negative below the top, so it is negated for GUI coordinates.
			GUI.Label(new Rect(btn_wordWipe.position.x + btn_wordWipe.width * 0.36f, -btn_wordWipe.position.y, btn_wordWipe.width, btn_wordWipe.height), "ENTRENO", ttf);
			// Each caption starts 36% of its button's width in from the button's left edge; for
			// example, a 300-wide button at x 10 puts the text at x 118.
			GUI.Label(new Rect(btn_wordTrains.position.x + btn_wordTrains.width * 0.36f, -btn_wordTrains.position.y, btn_wordTrains.width, btn_wordTrains.height), "CARRERA", ttf);
			GUI.Label(new Rect(btn_wordMatrix.position.x + btn_wordMatrix.width * 0.36f, -btn_wordMatrix.position.y, btn_wordMatrix.width, btn_wordMatrix.height), "MOSAICO", ttf);
			GUI.Label(new Rect(btn_wordCubes.position.x + btn_wordCubes.width * 0.36f, -btn_wordCubes.position.y, btn_wordCubes.width, btn_wordCubes.height), "LABERINTO", ttf);
			GUI.Label(new Rect(btn_letris.position.x + btn_letris.width * 0.36f, -btn_letris.position.y, btn_letris.width, btn_letris.height), "LETRIS", ttf);
			
			ttf.alignment = TextAnchor.MiddleCenter;
			// Centred on the whole button, the caption is the current language in upper case.
			GUI.Label(new Rect(btn_idioma.position.x, -btn_idioma.position.y, btn_idioma.width, btn_idioma.height), GlobalData.Instance.language.ToString().ToUpper(), ttf);
		}
	}
}

/*
 * Builds and draws the in-game interface for the Letris board. Initialize creates the clock
 * sprite, the answer bar, the arrows, the three power-up buttons and the close and help buttons.
 * The button handlers forward each touch to the shared board as a command string. OnGUI then
 * paints the top and bottom bars and renders the UI camera so the sprites sit above them, and
 * labels everything from the board's live state. Coroutines time the error box and the clock
 * animation, and Destroy and the Kill methods tear down what Initialize and those coroutines
 * created.
 */
using UnityEngine;
using System.Collections;

public class UIIngameLetris : MonoBehaviour {

	public UIToolkit atlas_1;
	
	public CExitWindow exitWindow;
	
	ArrayList scenarioObjects;
	public UIButton barraAnswer;
	
	UIButton btnFuego, btnHielo, btnTiempo;
	
	public GUIStyle ttf;
	public GUIStyle ttfChapa;
	
	GameObject UICamera;
	
	public UIStateSprite caja_mensaje;
	
	bool showErrorMessage;
	
	float timeBeforePrompt;
	
	UIButton flechaBack;
	UIButton flechaUndo;
	UIButton btnClose;
	UIButton btnHelp;
	
	UIStateSprite reloj;
	UIStateSprite contenedorNumPalabras;
	
	public string prueba = string.Empty;
	public int font = GlobalData.Instance.timerFontSize;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Escape opens the exit window through the same path as the close button, and only while
		// no window is already open.
		if(Input.GetKey(KeyCode.Escape) && exitWindow.ventana == null) 
			btn_close_pressed(btnClose);
	}
	
	/// <summary>
	/// Layout uses fractions of the screen, so every offset divides pixel sizes by Screen.height or
	/// Screen.width.
	/// </summary>
	public void Initialize () {
		
		reloj = UIStateSprite.create(atlas_1, "reloj.png", 0, 0);
		reloj.positionCenter();
		// The clock stays hidden until ShowReloj reveals it.
		reloj.hidden = true;
		
		scenarioObjects = new ArrayList();
		
		UICamera = GameObject.Find("UICamera");
		
		barraAnswer = UIButton.create(atlas_1,"contenedor_palabras.jpg",
								"contenedor_palabras.jpg",0,0);
		// The gap between the bottom bar and the answer bar becomes a bottom offset: with a 200 px
		// bar, a 100 px button and a 1000 px screen, (200 - 100) * 0.4 / 1000 = 0.04 of the
		// height.
		barraAnswer.positionFromBottom((TextureManager.Instance.barra_v_down.height - barraAnswer.height)*0.4f/Screen.height);
		barraAnswer.onTouchUpInside += btn_barraAnswer_pressed;
		
		// botones
		flechaBack = UIButton.create(atlas_1,"left_arrow.png","left_arrowS.png",0,0);
		flechaBack.positionFromBottomLeft((TextureManager.Instance.barra_v_down.height-flechaBack.height)*0.23f/Screen.height, 0.05f);
		flechaBack.onTouchUpInside += btn_flechaBack_pressed;
		scenarioObjects.Add(flechaBack);
		
		flechaUndo = UIButton.create(atlas_1,"down_arrow.png","down_arrowS.png",0,0);
		flechaUndo.positionFromBottomRight((TextureManager.Instance.barra_v_down.height-flechaUndo.height)*0.23f/Screen.height, 0.05f);
		flechaUndo.onTouchUpInside += btn_flechaUndo_pressed;
		// The undo arrow gets highlighted touch offsets of 30 on every edge, a larger touch margin
		// than the other buttons have.
		flechaUndo.highlightedTouchOffsets = new UIEdgeOffsets(30);
		scenarioObjects.Add(flechaUndo);
		
		// power-ups
		btnHielo = UIButton.create(atlas_1,"spr_hielo.png","spr_hielo.png",0,0);
		btnHielo.positionFromTopLeft((TextureManager.Instance.barra_v_up.height-btnHielo.height)*0.01f/Screen.height, 0.18f);
		btnHielo.onTouchUpInside += btn_btnHielo_pressed;
		
		btnFuego = UIButton.create(atlas_1,"spr_fuego.png","spr_fuego.png",0,0);
		// This centres the fire button: with a 100 px button on an 800 px screen, 0.5 - 100/800/2
		// = 0.4375 of the width from the left.
		btnFuego.positionFromTopLeft((TextureManager.Instance.barra_v_up.height-btnFuego.height)*0.01f/Screen.height, 0.5f - btnFuego.width/Screen.width/2f);
		btnFuego.onTouchUpInside += btn_btnFuego_pressed;
		
		btnTiempo = UIButton.create(atlas_1,"spr_tiempo.png","spr_tiempo.png",0,0);
		btnTiempo.positionFromTopRight((TextureManager.Instance.barra_v_up.height-btnTiempo.height)*0.01f/Screen.height, 0.18f);
		btnTiempo.onTouchUpInside += btn_btnTiempo_pressed;
		
		btnClose = UIButton.create(atlas_1,"boton_cerrar.png",
								"boton_cerrarS.png",0,0);
		btnClose.positionFromTopLeft(0f, 0f);
		btnClose.onTouchUpInside += btn_close_pressed;
		
		btnHelp = UIButton.create(atlas_1,"btnHelp.png",
								"btnHelpS.png",0,0);
		btnHelp.positionFromTopRight(0f, 0f);
		btnHelp.onTouchUpInside += btn_help_pressed;
	}
	
	/// <summary>
	/// In single player only the clock and the answer bar are destroyed here; the early return
	/// leaves the arrows, power-up buttons, close and help buttons in place.
	/// </summary>
	public void Destroy () {
		reloj.destroy();
		reloj = null;
		
		Debug.Log("entra a destroy");
		
		barraAnswer.destroy();
		barraAnswer = null;
		
		if(GlobalData.Instance.IS_SINGLE_PLAYER) return;
		
		// buttons
		flechaBack.destroy();
		flechaBack = null;
		flechaUndo.destroy();
		flechaUndo = null;
		
		btnHielo.destroy();
		btnHielo = null;
		btnFuego.destroy();
		btnFuego = null;
		btnTiempo.destroy();
		btnTiempo = null;
		
		btnClose.destroy();
		btnClose = null;
		
		btnHelp.destroy();
		btnHelp = null;
	}
	
	void btn_barraAnswer_pressed( UIButton btn )
	{
		TableSingleton.Instance.tablero.barraPulsada();
	}
	
	/// <summary>
	/// The arrow and power-up handlers send the board a command string: "removeLast", "drop",
	/// "hielo", "fuego" or "tiempo".
	/// </summary>
	void btn_flechaBack_pressed( UIButton btn )
	{
		TableSingleton.Instance.tablero.botonPulsado("removeLast");
	}
	
	void btn_flechaUndo_pressed( UIButton btn )
	{
		TableSingleton.Instance.tablero.botonPulsado("drop");
	}
	
	void btn_btnHielo_pressed( UIButton btn )
	{
		TableSingleton.Instance.tablero.botonPulsado("hielo");
	}
	
	void btn_btnFuego_pressed( UIButton btn )
	{
		TableSingleton.Instance.tablero.botonPulsado("fuego");
	}
	
	void btn_btnTiempo_pressed( UIButton btn )
	{
		TableSingleton.Instance.tablero.botonPulsado("tiempo");
	}
	
	void btn_help_pressed( UIButton btn )
	{
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
		GlobalData.Instance.openWeb(GlobalData.Instance.letrisHelpURL);
	}
	
	void btn_close_pressed( UIButton btn )
	{
		if(exitWindow.ventana==null)
		{
			exitWindow.gameObject.SetActive(true);
			exitWindow.Initialize();
		}
	}
	
	/// <summary>
	/// The bars are drawn first and the UI camera is rendered by hand after them, so the sprites
	/// appear on top of the bars and the labels on top of both.
	/// </summary>
	void OnGUI(){
		if(exitWindow.quitting)
			return;
		// fondo
		GUI.DrawTexture(new Rect(0,0,
								Screen.width,
								TextureManager.Instance.barra_v_up.height), TextureManager.Instance.barra_v_up);
		GUI.DrawTexture(new Rect(0,
								Screen.height - TextureManager.Instance.barra_v_down.height,
								Screen.width,
								TextureManager.Instance.barra_v_down.height), TextureManager.Instance.barra_v_down);
		
		if(UICamera != null)
		{
			UICamera.camera.Render();
			
			// estilo de la palabra
			string resultado = TableSingleton.Instance.tablero.wordFromSelectedLetters();
			ttf.alignment = TextAnchor.MiddleCenter;
			// The font shrinks with word length: under 8 letters full size, under 12 at 0.66,
			// under 16 at half. A word of 16 or more is cut to its first 14 letters plus "...", so
			// an 18-letter word shows as 14 letters and the dots.
			if(resultado.Length<8)
				ttf.fontSize=(int)(GlobalData.Instance.timerFontSize);
			else if(resultado.Length<12){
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
			
			// The word is coloured by the board's isCorrect flag.
			if(TableSingleton.Instance.tablero.isCorrect){
				ttf.normal.textColor = TextureManager.Instance.correctColor;
			}
			else{
				ttf.normal.textColor = TextureManager.Instance.wrongColor;
			}
			
			// Single player outside a public game overrides the length-based size with 1.5 times
			// the timer font.
			if(GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
				ttf.fontSize=(int)(GlobalData.Instance.timerFontSize*1.5f);
			
			GUI.Label(new Rect(barraAnswer.position.x,
				-barraAnswer.position.y + barraAnswer.height*0.14f,
				barraAnswer.width,
				barraAnswer.height), resultado.ToUpper(), ttf);
			
			// numero de letras
			string texto = TableSingleton.Instance.tablero.wordFromSelectedLetters();
			if(texto.Length != 0)
				texto = "(" + texto.Length.ToString() + ")";
			else
				texto = string.Empty;
			
			ttf.fontSize = GlobalData.Instance.powerUpFontSize;
			GUI.Label(new Rect(barraAnswer.position.x + barraAnswer.width*0.89f,
				-barraAnswer.position.y + barraAnswer.height*0.25f,
				barraAnswer.width*0.1f,
				barraAnswer.height*0.1f), texto, ttf);
			
			// mision
			ttf.fontSize = GlobalData.Instance.powerUpFontSize;
			ttf.normal.textColor = Color.black;
			GUI.Label(new Rect(0,
				TextureManager.Instance.barra_v_up.height*0.61f,
				Screen.width,
				TextureManager.Instance.barra_v_up.height*0.1f), TableSingleton.Instance.tablero.textoMision.ToUpper(), ttf);
			
			// contadores de power-ups
			ttf.fontSize = GlobalData.Instance.powerUpFontSize;
			ttf.normal.textColor = Color.white;
			// Each power-up count sits in a square box 35% of the button's width, placed near the
			// button's right edge; the sprite's y position is negated to place the box in GUI
			// coordinates.
			GUI.Box(new Rect(btnHielo.position.x + btnHielo.width*0.66f,
				-btnHielo.position.y + btnHielo.height*0.03f,
				btnHielo.width*0.35f,
				btnHielo.width*0.35f), TableSingleton.Instance.tablero.contadorHielo.ToString(), ttf);
			GUI.Box(new Rect(btnFuego.position.x + btnFuego.width*0.66f,
				-btnFuego.position.y + btnFuego.height*0.03f,
				btnFuego.width*0.35f,
				btnFuego.width*0.35f), TableSingleton.Instance.tablero.contadorFuego.ToString(), ttf);
			GUI.Box(new Rect(btnTiempo.position.x + btnTiempo.width*0.66f,
				-btnTiempo.position.y + btnTiempo.height*0.03f,
				btnTiempo.width*0.35f,
				btnTiempo.width*0.35f), TableSingleton.Instance.tablero.contadorTiempo.ToString(), ttf);
			
			// mensaje de error
			if(showErrorMessage && caja_mensaje != null)
			{
				ttf.fontSize = GlobalData.Instance.buttonFontSize;
				// The localized message has its "XXX" placeholder replaced by the board's required
				// word length.
				texto = GlobalData.Instance.GetInterfaceValue("msg_error_word_length").Replace("XXX", TableSingleton.Instance.tablero.longitudPalabras.ToString());
				GUI.Label(new Rect(caja_mensaje.position.x,
					-caja_mensaje.position.y,
					caja_mensaje.width,
					caja_mensaje.height), texto, ttf);
			}
			
			exitWindow.DrawTexts();
			
			// perfect
			if(TableSingleton.Instance.tablero.showPerfect)
			{
				// The "+5 Perfect" label fades over one second: alpha is 1 minus the seconds since
				// perfectTime, so 0.25 s in it is 0.75. After a second the board's showPerfect
				// flag is cleared.
				if(Time.realtimeSinceStartup - TableSingleton.Instance.tablero.perfectTime < 1f)
				{
					ttf.normal.textColor = new Color(1f, 1f, 1f, 1f - (Time.realtimeSinceStartup - TableSingleton.Instance.tablero.perfectTime)/1f);
					ttf.alignment = TextAnchor.MiddleCenter;
					ttf.fontSize = (int)(GlobalData.Instance.powerUpFontSize*4f);
					GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "+5 Perfect", ttf);
				}
				else
				{
					TableSingleton.Instance.tablero.showPerfect = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Stopping and restarting the coroutine makes each call show the box for a full 3 seconds from
	/// the latest call.
	/// </summary>
	public void ShowErrorMessage(){
		Debug.Log("muestra error mensaje");
		showErrorMessage = true;
		StopCoroutine("HideErrorMessage");
		StartCoroutine("HideErrorMessage");
	}
	
	/// <summary>
	/// The box is destroyed and nulled, so the next HideErrorMessage creates it again.
	/// </summary>
	public void KillErrorMessage(){
		Debug.Log("destruye error mensaje");
		showErrorMessage = false;
		StopCoroutine("HideErrorMessage");
		if(caja_mensaje != null)
		{
			caja_mensaje.destroy();
			caja_mensaje = null;
		}
	}
	
	/// <summary>
	/// The box is created only when it does not exist yet, then removed after 3 seconds through
	/// KillErrorMessage.
	/// </summary>
	IEnumerator HideErrorMessage(){
		Debug.Log("intenta destruye error mensaje");
		if(caja_mensaje == null)
		{
			Debug.Log("intenta error mensaje");
			caja_mensaje = UIStateSprite.create(atlas_1, "caja_mensaje_error.png", 0, 0);
			caja_mensaje.positionFromTop(0.2f);
		}
		yield return new WaitForSeconds(3f);
		KillErrorMessage();
	}
	
	/// <summary>
	/// The clock grows to five times its size over one second while its alpha fades from full to
	/// zero over half a second.
	/// </summary>
	public void ShowReloj(){
		reloj.hidden = false;
		reloj.scaleTo(1f, new Vector3(5f, 5f, 5f), Easing.Linear.easeIn);
		reloj.alphaFromTo(0.5f, 1f, 0f, Easing.Linear.easeIn);
		StartCoroutine("HideReloj");
	}
	
	/// <summary>
	/// The 1.1 s wait outlasts the one-second show animation; the sprite is then hidden and its
	/// scale and alpha are reset almost at once for the next call.
	/// </summary>
	IEnumerator HideReloj(){
		yield return new WaitForSeconds(1.1f);
		reloj.hidden = true;
		reloj.scaleTo(0.01f, new Vector3(1f, 1f, 1f), Easing.Linear.easeIn);
		reloj.alphaFromTo(0.01f, 0f, 1f, Easing.Linear.easeIn);
	}
	
	public void KillReloj(){
		if(reloj != null)
		{
			// A HideReloj still waiting is stopped before the sprite is destroyed and nulled, as
			// it would use reloj once its wait ends.
			StopCoroutine("HideReloj");
			reloj.destroy();
			reloj = null;
			UICamera.camera.DoClear();
			Camera.main.DoClear();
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
	
	/// <summary>
	/// "yes" switches to portrait and loads the launcher scene; "no" leaves the game running.
	/// </summary>
	void CalculateTimeToAdd(string button){
		if(button==GlobalData.Instance.GetInterfaceValue("yes"))
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
		}
		else if(button==GlobalData.Instance.GetInterfaceValue("no"))
		{
		}
	}
}

/*
 * Runs a nickname entry screen that either registers the nickname with the server or passes it on
 * to the password screen. Start builds the UI through Initialize. OnGUI draws a text field whose
 * value is normalized on every pass, and btn_pressed sends it through CallAltaTV. Depending on the
 * reply, the user is registered and the main scene loads, or UserInfo.nickName is set and control
 * moves to the UIUserAndPassword object. The processingCall flag blocks taps and replaces the UI
 * with a connecting overlay while a request is pending or the back transition runs.
 */
using UnityEngine;
using System.Collections;

public class UIUserName : MonoBehaviour {
	
	public GameObject userAndPassword;
	public GUIStyle ttf;
	public GUIStyle textBoxes;
	public GUIStyle text;
	
	public UIToolkit atlas_1;
	
	// ELEMENTOS DE LA ESCENA //
	private UIButton btnConectar,txtNickname,btnVolver;
	private UIStateSprite contenedor, barraSuperior, barraInferior, logoLetris;
	
	// VARIABLES
	private string nickName=string.Empty;
	private string nickName2=string.Empty;
	private string gameCenterNickName=string.Empty;
	
	private bool processingCall = false;

	private GameObject UICamera;

	/// <summary>
	/// Start runs only once per object. Later visits rely on UIUserAndPassword.GoBack calling
	/// Initialize.
	/// </summary>
	void Start()
	{
		Initialize();
	}
	
	void Update()
	{
		if (Input.GetKey (KeyCode.Escape))
			btn_pressed(btnVolver);
	}
	
	/// <summary>
	/// Clears the typed nickname and rebuilds the layout. The hidden textbox sprite anchors the GUI
	/// TextField drawn in OnGUI.
	/// </summary>
	public void Initialize()
	{
		nickName=string.Empty;
	
		barraSuperior = UIStateSprite.create(atlas_1,"barraVSuperior.png");
		barraSuperior.positionFromTop(0);
	
		logoLetris = UIStateSprite.create(atlas_1,"logo_letris.png");
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop(0.10f);
		
		barraInferior = UIStateSprite.create(atlas_1,"barraVSuperior.png");	
		barraInferior.eulerAngles =new Vector3(180,0,0);
		barraInferior.positionFromBottom(-barraInferior.height/Screen.height);
		
		GlobalData.fitScreenWidth(barraInferior);
		GlobalData.fitScreenWidth(barraSuperior);		
		
		contenedor = UIStateSprite.create(atlas_1,"recuadro_central.png");		
		contenedor.positionFromTop(0.24f);
	
		
		txtNickname = UIButton.create(atlas_1, "textbox.png", "textbox.png");
		txtNickname.parentUIObject = contenedor;
		txtNickname.positionFromTop(0.37f);
        txtNickname.onTouchUpInside += btn_pressed;		
		
		btnConectar = UIButton.create(atlas_1, "btnSmallVerde.png", "btnSmallVerdeS.png");
		btnConectar.parentUIObject = contenedor;
		btnConectar.positionFromTop(0.7f);
		btnConectar.onTouchUpInside+=btn_pressed;
		
		btnVolver = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png");
		btnVolver.parentUIObject = barraSuperior;
		btnVolver.positionFromTopLeft(0.1f, 0.1f);
		btnVolver.onTouchUpInside+=btn_pressed;
		
		txtNickname.hidden=true;
			
		UICamera = GameObject.Find("UICamera");
	}
	
	/// <summary>
	/// Releases each object made by Initialize without null checks. Nulling btnConectar makes OnGUI
	/// skip its widgets.
	/// </summary>
	public void Destroy()
	{
		logoLetris.destroy();
		logoLetris = null;
		
		barraInferior.destroy();
		barraInferior=null;
		
		barraSuperior.destroy();	
		barraSuperior=null;
	
		contenedor.destroy();	
		contenedor=null;
		
		btnConectar.destroy();
		btnConectar=null;
		
		btnVolver.destroy();
		btnVolver=null;
		
		txtNickname.destroy();
		txtNickname=null;
	}
	
	/// <summary>
	/// Connect with an empty nickname only shows an error alert.
	/// </summary>
	void btn_pressed(UIButton btn)
	{
		if (processingCall)
			return;

		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
		
		if (btn==btnConectar)
		{
			if(nickName==string.Empty)
				ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_nickname"));
			else
				StartCoroutine(CallAltaTV());
		}
		else if (btn==txtNickname)
		{
			
			StartCoroutine("TextInput");
		}
		else if (btn == btnVolver)
		{
			// Back resets the game type and sets processingCall, so no further taps or widgets
			// appear while the orientation change leads to the main scene.
			GlobalData.Instance.gameType = GameType.Ninguno;
			processingCall = true;
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Launcher_Main");
		}
	}
	
	
	void OnGUI()
	{		
		if (processingCall)
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.blackLayer);
			
			GUI.DrawTexture(new Rect(Screen.width/2f-TextureManager.Instance.logo.width/2,Screen.height/2f-TextureManager.Instance.logo.height/2,TextureManager.Instance.logo.width,TextureManager.Instance.logo.height),TextureManager.Instance.logo);
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.normal.textColor = Color.white;
			GUI.Label(new Rect(Screen.width * 0.2f,Screen.height * 0.6f,Screen.width * 0.6f,Screen.height*0.1f),"Conectando...",ttf);
			return;
		}
	
	
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.fondo_menus);
		
		if (UICamera!=null && btnConectar!=null)
		{
		
			UICamera.camera.Render();
		
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
			if (!TouchScreenKeyboard.visible)
				GUI.Label(new Rect(btnConectar.position.x,-btnConectar.position.y,btnConectar.width,btnConectar.height), GlobalData.Instance.GetInterfaceValue("connect").ToUpper(),ttf);
				
			ttf.alignment = TextAnchor.MiddleLeft;
			ttf.fontSize = GlobalData.Instance.buttonFontSize;
			GUI.Label(new Rect(txtNickname.position.x,-txtNickname.position.y-txtNickname.height*0.6f,txtNickname.width,(txtNickname.height*0.6f)), GlobalData.Instance.GetInterfaceValue("introduce_nickname").ToUpper() ,ttf);

			// The value is cleaned on every GUI pass before it is redrawn: spaces are removed, it
			// is cut to 12 characters and upper-cased. For example, "ab cd efgh ijklmno" becomes
			// "ABCDEFGHIJKL".
			nickName = nickName.Replace(" ",string.Empty);
			if (nickName.Length > 12)
			{
				nickName = nickName.Substring(0,12);
			}

			nickName = nickName.ToUpper();
			
			if (nickName.Length > 0)	
				nickName2 = nickName;
			
	        textBoxes.fontSize = GlobalData.Instance.menuButtonFontSize;
	        GUI.backgroundColor=Color.red;
			nickName= GUI.TextField(new Rect(txtNickname.position.x,-txtNickname.position.y,txtNickname.width,txtNickname.height),nickName,textBoxes);
			

			
			// The connect button hides while the on-screen keyboard is visible.
			if (TouchScreenKeyboard.visible)
				btnConectar.hidden=true;
			else
				btnConectar.hidden=false;
		}
		
	}
	
	IEnumerator TextInput()
	{
		yield return 0;

	}
	
	private void ShowPrompt(string mensaje)
	{
		string[] buttons = { GlobalData.Instance.GetInterfaceValue("btn_ok") };
		string header 	 = GlobalData.Instance.GetInterfaceValue("title_msg_error");
		EtceteraAndroid.showAlert(
			header, 
			mensaje, 
			GlobalData.Instance.GetInterfaceValue("btn_ok"));
	}
	
    /// <summary>
    /// Unsubscribes first. Only the "Si" label from ShowPromptUser opens the password screen; "No"
    /// leaves the user here to type another nickname.
    /// </summary>
    void UserAlertResp(string btn)
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= UserAlertResp;
		if (btn == "Si")
		{
			mostrarPantallaPass();			
		}
	}
	
	private void ShowPromptUser(string mensaje)
	{
		EtceteraAndroid.showAlert(
			"Information", 
			mensaje, 
			"Si", 
			"No");
		
		EtceteraAndroidManager.alertButtonClickedEvent += UserAlertResp;
	}
	
	/// <summary>
	/// Posts only the nickname, and processingCall is cleared once the reply arrives, before any
	/// branch. An empty reply means no connection. "EXISTE" asks whether the nickname is theirs,
	/// and "NO" goes straight to the password screen. Anything else is passed with the nickname to
	/// UserInfo.SetNewUser before the main scene loads.
	/// </summary>
	private IEnumerator CallAltaTV()
	{
		processingCall = true;
		WWWForm form = new WWWForm();
		form.AddField("nick", nickName);
		WWW call = new WWW(GlobalData.Instance.ServerURL+ "fenlavia_alta2.php", form);
		yield return call;
		string data = call.text;
		processingCall = false;
		Debug.Log("data: "+ data);
		if (data==string.Empty)
			ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_connection"));
		else if (data=="EXISTE"){
			ShowPromptUser("El usuario "+nickName+" ya existe. ¿Es su usuario?");
		}
		else if (data!="NO")
		{
			UserInfo.Instance.SetNewUser(data,nickName);
			Application.LoadLevel("Launcher_Main");
		}
		else
		{
			mostrarPantallaPass();
		}
	}

	/// <summary>
	/// The nickname goes into UserInfo because the password screen reads it from there for its
	/// label and login form. That screen is initialized before this one is destroyed.
	/// </summary>
	private void mostrarPantallaPass(){
			UserInfo.Instance.nickName = nickName;
			userAndPassword.SetActive(true);
			UIUserAndPassword co = userAndPassword.GetComponent("UIUserAndPassword") as UIUserAndPassword;
			co.Initialize();
			Destroy();
			gameObject.SetActive(false);		
	}
}

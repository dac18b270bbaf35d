/*
 * Builds and runs a password screen that signs in the nickname already stored in UserInfo.
 * Initialize creates the sprites and buttons, OnGUI draws the labels and the password field over
 * them on every GUI pass, and btn_pressed sends taps either to CallLoginTV or to GoBack. The
 * processingCall flag ties these together: CallLoginTV and CallForgotTV set it, and while it is
 * set taps are ignored and OnGUI draws only a connecting overlay. Native alerts are answered by
 * handlers that subscribe to alertButtonClickedEvent when the alert opens and unsubscribe on the
 * first click. GoBack hands control to the UIUserName component and tears this screen down.
 */
using UnityEngine;
using System.Collections;

public class UIUserAndPassword : MonoBehaviour {
	
	public GameObject uiUser;
	public GUIStyle ttf;
	public GUIStyle textBoxes;
	public GUIStyle text;
	
	public UIToolkit atlas_1;

	// ELEMENTOS DE LA ESCENA //
	private UIButton btnConectar,btnVolver,txtPassword;
	private UIStateSprite contenedor, barraSuperior, barraInferior, logoLetris;
	private GameObject UICamera;
	
	/// <summary>
	/// Set while a server request is pending. btn_pressed returns early and OnGUI shows only the
	/// overlay until CallForgotTV, the empty-reply branch of CallLoginTV or GoBack clears it.
	/// </summary>
	private bool processingCall = false;
	
	// VARIABLES
	private string password=string.Empty;
	private string hiddenPassword=string.Empty;
	
	private int numWrongPasswords = 0;
	
	void Start()
	{
	}
	
	/// <summary>
	/// GetKey is true on every frame the key is held. After the first call, GoBack deactivates this
	/// object, so Update stops running.
	/// </summary>
	void Update()
	{
		if (Input.GetKey (KeyCode.Escape))
			btn_pressed(btnVolver);
	}
	
	/// <summary>
	/// Must run before the screen is used, because OnGUI and btn_pressed compare against and
	/// measure the objects created here. UIUserName calls it right after reactivating this object,
	/// and it drops any password typed on an earlier visit.
	/// </summary>
	public void Initialize()
	{
		password=string.Empty;
		hiddenPassword=string.Empty;
	
		barraSuperior = UIStateSprite.create(atlas_1,"barraVSuperior.png");
		barraSuperior.positionFromTop(0);
	
		logoLetris = UIStateSprite.create(atlas_1,"logo_letris.png");
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop(0.10f);
		
		barraInferior = UIStateSprite.create(atlas_1,"barraVSuperior.png");	
		// The bottom bar reuses the top bar image, flipped by a 180-degree turn about X.
		barraInferior.eulerAngles =new Vector3(180,0,0);
		barraInferior.positionFromBottom(-barraInferior.height/Screen.height);
		
		GlobalData.fitScreenWidth(barraInferior);
		GlobalData.fitScreenWidth(barraSuperior);		
		
		contenedor = UIStateSprite.create(atlas_1,"recuadro_central.png");		
		contenedor.positionFromTop(0.24f);
		
		txtPassword = UIButton.create(atlas_1, "textbox.png", "textbox.png");
		txtPassword.parentUIObject = contenedor;
		txtPassword.positionFromTop(0.37f);
		txtPassword.onTouchUpInside += btn_pressed;
		
		
		
		btnConectar = UIButton.create(atlas_1, "btnSmallVerde.png", "btnSmallVerdeS.png");
		btnConectar.parentUIObject = contenedor;
		btnConectar.positionFromTop(0.7f);
		btnConectar.onTouchUpInside+=btn_pressed;
		
		btnVolver = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png");
		btnVolver.parentUIObject = barraSuperior;
		btnVolver.positionFromTopLeft(0.1f, 0.1f);
		btnVolver.onTouchUpInside+=btn_pressed;
		
		// The textbox sprite stays hidden. OnGUI reads its position and size to place the real
		// PasswordField and its caption.
		txtPassword.hidden=true;
		
		// May find nothing. OnGUI checks for null before rendering with it.
		UICamera = GameObject.Find("UICamera");
		
	}
	
	/// <summary>
	/// Releases each sprite and button made by Initialize and nulls the fields. btnConectar
	/// becoming null makes OnGUI skip its widget block. No field is null-checked, so one Initialize
	/// must precede each call.
	/// </summary>
	public void Destroy()
	{
		logoLetris.destroy();
		logoLetris=null;
		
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
		
		txtPassword.destroy();
		txtPassword=null;
	}
	
	/// <summary>
	/// One handler serves all three buttons, matched by reference against the fields. Connect with
	/// an empty password shows an error alert instead of calling the server.
	/// </summary>
	void btn_pressed(UIButton btn)
	{
		if (processingCall)
			return;
		
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
		
		if (btn == btnConectar)
		{
			Debug.Log("PULSA CONECTAR");
			if(password==string.Empty)
				ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_password"));
			else
				StartCoroutine(CallLoginTV());
		}
		else if (btn==txtPassword)
		{
			// TextInput only waits one frame. Typing reaches password through the PasswordField in
			// OnGUI.
			StartCoroutine(TextInput());
		}
		else if (btn == btnVolver)
		{
			Debug.Log("PULSA SALIR");

			GoBack();
		}
	}
	
	
	/// <summary>
	/// While processingCall is set, this returns after drawing the overlay, so the field and labels
	/// disappear for the whole request.
	/// </summary>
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
			// The camera is rendered after the full-screen background and before the labels,
			// placing the sprites between the two.
			UICamera.camera.Render();

			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.fontSize = GlobalData.Instance.bigNickName;
		
			// Each GUI rect uses the negated sprite y as its top. The nickname label starts 5% of
			// the container height below the container top and is 20% of that height tall.
			GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y+ contenedor.height*0.05f , contenedor.width, contenedor.height*0.2f), UserInfo.Instance.nickName.ToUpper(),ttf);
		
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
			if (!TouchScreenKeyboard.visible)
				GUI.Label(new Rect(btnConectar.position.x,-btnConectar.position.y,btnConectar.width,btnConectar.height), GlobalData.Instance.GetInterfaceValue("connect").ToUpper(),ttf);
			
			ttf.alignment = TextAnchor.MiddleLeft;
			ttf.fontSize = GlobalData.Instance.buttonFontSize;
			// The caption sits directly above the textbox and is 0.6 of its height. For example, a
			// textbox with GUI top 400 and height 50 gives a caption from 370 to 400.
			GUI.Label(new Rect(txtPassword.position.x,-txtPassword.position.y-txtPassword.height*0.6f,txtPassword.width,(txtPassword.height*0.6f)), GlobalData.Instance.GetInterfaceValue("introduce_password").ToUpper() ,ttf);

			textBoxes.fontSize = GlobalData.Instance.menuButtonFontSize;
			// Masks with '*' and caps input at 8 characters. The returned string replaces password
			// on every pass, which is how typed text reaches CallLoginTV.
			password= GUI.PasswordField(new Rect(txtPassword.position.x,-txtPassword.position.y,txtPassword.width,txtPassword.height),password,'*',8,textBoxes);
			// The connect button is hidden while the on-screen keyboard is up, matching how its
			// label is skipped above.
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
	/// Posts nick and password and waits for the reply. An empty reply is treated as no connection.
	/// A reply without '#' is stored as the email and leads to the recovery offer. Otherwise the
	/// split fields become the user id and email, the credentials are saved and the main scene
	/// loads, with the overlay still up.
	/// </summary>
	private IEnumerator CallLoginTV()
	{
		processingCall = true;
		Debug.Log ("comprueba " + UserInfo.Instance.nickName);
		WWWForm form = new WWWForm();
		form.AddField("nick", UserInfo.Instance.nickName);
		form.AddField("password", password);
		WWW call = new WWW(GlobalData.Instance.ServerURL+ "fenlavia_login.php", form);
		yield return call;
		string data = call.text;
		Debug.Log("data: "+ data);
		if (data==string.Empty)
		{
			ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_connection"));
			processingCall = false;	
		}
		else if (data != "NO")
		{
			string[] param = data.Split("#"[0]);
			if (param.Length == 1)
			{
				UserInfo.Instance.email = data;
				// DATOS ERRÓNEOS, PREGUNTA SI PIDE RECUPERACIÓN
				ShowForgotPrompt();
				processingCall = false;
			}
			else 
			{
				UserInfo.Instance.idUser = param[1];
				UserInfo.Instance.email = param[2];
				UserInfo.Instance.password = password;
				UserInfo.Instance.Save();
			
				Application.LoadLevel("Launcher_Main");
			}
		}
		else
		{
			// A bare NO stores the literal "no" as the email, which CallForgotTV would then send.
			UserInfo.Instance.email = "no";
			ShowForgotPrompt();
		}
	}
	
	/// <summary>
	/// Each call adds one subscription for Forgot, and Forgot removes it after the first click, so
	/// one alert is answered once.
	/// </summary>
	private void ShowForgotPrompt()
	{
		string[] buttons = { GlobalData.Instance.GetInterfaceValue("btn_recovery"), GlobalData.Instance.GetInterfaceValue("btn_cancel") };
		string header 	 = GlobalData.Instance.GetInterfaceValue("title_wrong_password");
		string mensaje 	 = "El usuario "+UserInfo.Instance.nickName+" ya existe. Si es tu usuario puedes recuperar la contraseña, si no, intenta con otro usuario.";
		
		EtceteraAndroid.showAlert(
			header, 
			mensaje, 
			GlobalData.Instance.GetInterfaceValue("btn_recovery"), 
			GlobalData.Instance.GetInterfaceValue("btn_cancel"));
		EtceteraAndroidManager.alertButtonClickedEvent += Forgot;
	}
	
	/// <summary>
	/// Buttons are told apart by comparing the clicked label with the localized recovery text. Any
	/// other button, cancel included, goes back to the nickname screen.
	/// </summary>
	void Forgot(string button)
	{
		if (button == GlobalData.Instance.GetInterfaceValue("btn_recovery"))
			StartCoroutine(CallForgotTV());
		else
			GoBack();
		
		EtceteraAndroidManager.alertButtonClickedEvent -= Forgot;
	}
	
	
	/// <summary>
	/// Sends the stored email to the recovery endpoint. processingCall is cleared as soon as the
	/// reply arrives, before any alert. An empty reply means no connection, "NO" means the address
	/// was rejected, and anything else means the password was sent.
	/// </summary>
	private IEnumerator CallForgotTV()
	{
		
		processingCall = true;
		WWWForm form = new WWWForm();
		form.AddField("mail", UserInfo.Instance.email);
		WWW call = new WWW(GlobalData.Instance.ServerURL + "fenlavia_iforgot.php", form);
		yield return call;
		string data = call.text;
		processingCall = false;
		Debug.Log("data: "+ data);
		if (data==string.Empty)
		{
			ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_connection"));
		}
		else if (data != "NO"){
			
			ShowRecoveryPromptOk(GlobalData.Instance.GetInterfaceValue("msg_password_sent"));
		}else{
			
			ShowRecoveryPromptWrong(GlobalData.Instance.GetInterfaceValue("msg_no_email"));
		}
	}
	
	private void ShowRecoveryPromptOk(string mensaje)
	{
		string[] buttons = { GlobalData.Instance.GetInterfaceValue("btn_ok")};
		string header 	 = GlobalData.Instance.GetInterfaceValue("title_password_recovery");
		EtceteraAndroid.showAlert(
			header, 
			mensaje, 
			GlobalData.Instance.GetInterfaceValue("btn_ok"));
		EtceteraAndroidManager.alertButtonClickedEvent += RecoveryOk;
	}
	
	/// <summary>
	/// Only unsubscribes, so the user stays on this screen after the password-sent alert.
	/// </summary>
	void RecoveryOk(string button)
	{
		if (button == GlobalData.Instance.GetInterfaceValue("btn_ok")) {
		}
		EtceteraAndroidManager.alertButtonClickedEvent -= RecoveryOk;
	}
	
	private void ShowRecoveryPromptWrong(string mensaje)
	{
		string[] buttons = { GlobalData.Instance.GetInterfaceValue("btn_ok") };
		string header 	 = GlobalData.Instance.GetInterfaceValue("title_password_recovery");
		EtceteraAndroid.showAlert(
			header, 
			mensaje, 
			GlobalData.Instance.GetInterfaceValue("btn_ok"));
		EtceteraAndroidManager.alertButtonClickedEvent += RecoveryWrong;
	}
	
	/// <summary>
	/// After a rejected recovery, OK returns to the nickname screen. Any other label only closes
	/// the alert.
	/// </summary>
	void RecoveryWrong(string button)
	{
		if (button == GlobalData.Instance.GetInterfaceValue("btn_ok"))
			GoBack();
		EtceteraAndroidManager.alertButtonClickedEvent -= RecoveryWrong;
	}
	
	/// <summary>
	/// The nickname screen is reactivated and rebuilt through its Initialize before this screen's
	/// objects are destroyed and its GameObject deactivated.
	/// </summary>
	private void GoBack()
	{

		processingCall = false;
		uiUser.SetActive(true);
		UIUserName co = uiUser.GetComponent("UIUserName") as UIUserName;
		co.Initialize();
		Destroy();
		gameObject.SetActive(false);
	}
}

/*
 * Runs the account settings screen. Initialize builds the sprite bars and buttons and loads the
 * user's nick, password and email. Each frame, OnGUI draws the background, the button captions and
 * the editable text fields over the hidden textbox sprites. Button taps and the Escape key all go
 * to btn_pressed, which checks input and then sends changes through CallUpdateTV, logs out,
 * toggles sound or returns to mainScreen. Tapping the logo switches to a promo-code mode that
 * reuses the nickname field and redeems the code through validate. While processingCall is true,
 * OnGUI shows a connecting overlay and Back is ignored.
 */
using UnityEngine;
using System.Collections;

public class UISettings : MonoBehaviour
{
	public PubliManager publiManager;
	public MainScreen mainScreen;
	public UIToolkit atlas_1;
	/// <summary>
	/// When true, the nickname field holds a promo code, the password, email and disconnect
	/// controls are hidden, and Save checks the code instead of saving the profile.
	/// </summary>
	bool modoPromocode=false;
	
	/// <summary>
	/// Live values bound to the OnGUI fields; btn_pressed compares them with the initial* snapshot
	/// to decide whether the server must be called.
	/// </summary>
	string nickName=string.Empty;
	string password=string.Empty;
	/// <summary>
	/// Filled by Initialize with one asterisk per password character.
	/// </summary>
	string hiddenPassword=string.Empty;
	string email=string.Empty;
	string gameCenterNickName=string.Empty;
	
	public GUIStyle ttf;
	public GUIStyle textBoxes;
	
	UIButton txtNickname;
	UIButton txtPassword;
	UIButton txtMail;
	UIButton btnSave;
	UIButton btnDesconectar;
	UIButton btnVolver;
	UIButton btnSoundsOn;
	UIButton btnSoundsOff;
	
	UIStateSprite barraSuperior;
	UIStateSprite barraInferior;
	UIButton logoLetris;
	GameObject UICamera=null;
	
	
	// --- INITIAL FIELDS -------------------
	string initialNickName;
	/// <summary>
	/// Together with initialNickName and initialMail, a snapshot taken in Initialize. Save and
	/// Disconnect call the server only when nickName, password or email differs from it.
	/// </summary>
	string initialPassword;
	string initialMail;
	// ---------------------------------------
	
	bool processingCall=false;
	/// <summary>
	/// Realtime mark that CalculateTimeToAdd subtracts from the current realtime to get how long a
	/// prompt stayed open.
	/// </summary>
	float timeBeforePrompt;
	
	
	void Start ()
	{
		
	}
	
	void Update()
	{
		// Escape takes the same path as the Back button, so it is ignored during a server call and
		// leaves promo-code mode before leaving the screen.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			btn_pressed(btnVolver);	
		}	
	}
	
	public void Initialize()
	{
		publiManager.showBanner();
		// The chained assignment sets both the editable value and the snapshot used for change
		// detection.
		initialNickName = nickName = UserInfo.Instance.nickName;	
		initialPassword = password = UserInfo.Instance.password;
		hiddenPassword = string.Empty;
		
		// For example, the password "abc" gives "***".
		for(int i=0;i<password.Length;i++)
		{
			hiddenPassword = hiddenPassword +"*";	
		}
		
		barraSuperior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
		barraSuperior.positionFromTop(0);
		
		logoLetris = UIButton.create(atlas_1, "logo_letris.png", "logo_letris.png", 0, 0);
		
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop(0.1f);		
		logoLetris.onTouchUpInside+=btn_openPromocode;
		
		barraInferior = UIStateSprite.create(atlas_1, "barraVSuperior.png", 0, 0);
		// Flipped 180 degrees about X so the top-bar image also serves as the bottom bar.
		barraInferior.eulerAngles = new Vector3(180,0,0);
		// The offset is minus the bar's height as a screen fraction; a 100-pixel bar on a
		// 1000-pixel screen gives -0.1.
		barraInferior.positionFromBottom(-barraInferior.height/Screen.height);
		
		GlobalData.fitScreenWidth(barraInferior);
		GlobalData.fitScreenWidth(barraSuperior);
		
		initialMail = email = UserInfo.Instance.email;
		
		txtNickname = UIButton.create(atlas_1, "textbox.png", "textbox.png", 0, 0);
		txtNickname.positionFromTop ( 0.25f);
		txtNickname.onTouchUpInside+=btn_pressed;
		
		txtPassword = UIButton.create(atlas_1, "textbox.png", "textbox.png", 0, 0);
		txtPassword.positionFromTop ( 0.37f);
		txtPassword.onTouchUpInside+=btn_pressed;
		
		txtMail = UIButton.create(atlas_1, "textbox.png", "textbox.png", 0, 0);
		txtMail.positionFromTop ( 0.49f);
		txtMail.onTouchUpInside+=btn_pressed;
		
		btnSave = UIButton.create(atlas_1, "btnSmallVerde.png", "btnSmallVerdeS.png", 0, 0);
		btnSave.positionFromTop( 0.61f);
		btnSave.onTouchUpInside+=btn_pressed;
		
		btnDesconectar = UIButton.create(atlas_1, "btnSmallRosa.png", "btnSmallRosaS.png", 0, 0);
		btnDesconectar.positionFromTop( 0.72f);
		btnDesconectar.onTouchUpInside+=btn_pressed;

		btnSoundsOn = UIButton.create(atlas_1, "soundOn.png", "soundOn.png", 0, 0);
		// Places the icon at 65% of the bar's height minus the icon's own height, both as screen
		// fractions; with a 100-pixel bar, a 40-pixel icon and a 1000-pixel screen this gives
		// 0.065 - 0.04 = 0.025.
		btnSoundsOn.positionFromBottom((barraInferior.height/Screen.height) * 0.65f - (btnSoundsOn.height / Screen.height));	
		btnSoundsOn.position = new Vector3(btnSoundsOn.position.x, btnSoundsOn.position.y, btnSoundsOn.position.z-1.5f);
		btnSoundsOn.onTouchUpInside+=btn_pressed;
		
		btnSoundsOff = UIButton.create(atlas_1, "soundOff.png", "soundOff.png", 0, 0);
		btnSoundsOff.positionFromBottom((barraInferior.height/Screen.height) * 0.65f - (btnSoundsOff.height / Screen.height));	
		btnSoundsOff.position = new Vector3(btnSoundsOff.position.x, btnSoundsOff.position.y, btnSoundsOff.position.z-1.5f);
		btnSoundsOff.onTouchUpInside+=btn_pressed;
		
		// Both icons share one position, and only the icon for the current state stays visible.
		if(GlobalData.Instance.isSoundsActive())
			btnSoundsOff.hidden = true;
		else
			btnSoundsOn.hidden = true;
		
		btnVolver = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png", 0, 0);
		btnVolver.parentUIObject = barraSuperior;
		btnVolver.positionFromTopLeft( 0.1f, 0.1f);
		btnVolver.onTouchUpInside+=btn_pressed;
		
		// The textbox sprites stay hidden. Text is typed into the OnGUI fields drawn at matching
		// heights of 0.25, 0.37 and 0.49 of the screen.
		txtNickname.hidden = true;
		txtPassword.hidden = true;
		txtMail.hidden = true;
		
		// OnGUI uses this camera to render the sprites before drawing labels over them.
		UICamera = GameObject.Find("UICamera");
	}
	
	
	/// <summary>
	/// Destroys and nulls every sprite built by Initialize, so Initialize must have run first. Once
	/// btnSave is null, OnGUI stops drawing the fields.
	/// </summary>
	public void Destroy()
	{
		publiManager.hideBanner();
		logoLetris.destroy();
		logoLetris=null;
		
		btnSoundsOn.destroy();
		btnSoundsOn = null;
		btnSoundsOff.destroy();
		btnSoundsOff = null;
		
		barraInferior.destroy();
		barraInferior=null;
		
		barraSuperior.destroy();
		barraSuperior = null;
		
		txtNickname.destroy();
		txtNickname = null;
		txtPassword.destroy();
		txtPassword = null;
		txtMail.destroy();
		txtMail = null;
		
		btnSave.destroy();
		btnSave = null;
		btnDesconectar.destroy();
		btnDesconectar = null;
		btnVolver.destroy();
		btnVolver = null;
	}
	
	bool isValidMail(string mail)
	{
		string regEx = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|" + 
                   @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)" + 
                   @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
 
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(regEx, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		return regex.IsMatch(mail);
	}
	
	void setModoPromocode(bool b)
	{
		// Entering promo mode clears nickName so the field starts empty. Leaving it restores the
		// stored nick and shows the disconnect button, and the textbox sprites end hidden, as
		// after Initialize.
		modoPromocode = b;
		
		if(b)
		{
			txtMail.hidden = true;
			txtPassword.hidden = true;
			btnDesconectar.hidden = true;
			nickName = string.Empty;	
		}
		else
		{
			nickName = UserInfo.Instance.nickName;	
			btnDesconectar.hidden = false;
			txtMail.hidden = false;
			txtPassword.hidden = false;
			txtNickname.hidden = true;
			txtPassword.hidden = true;
			txtMail.hidden = true;
		}
	}
	
	void validarPromocode()
	{
		// The processingCall check stops a second tap on Validate from starting a parallel
		// request.
		if(!processingCall)
			StartCoroutine(validate());
	}
	
	IEnumerator validate()
	{
		processingCall = true;
			
			WWWForm form = new WWWForm();
			// The promo code is whatever is in the nickname field.
			form.AddField("promocode", nickName);
			Debug.Log("*****"+nickName);
			
			WWW call = new WWW("http://games.example/promocode.php", form);
			yield return call;		
			
			// Cleared as soon as the reply arrives and before it is read, so the overlay goes away
			// whatever the reply is.
			processingCall = false;
			string data = call.text;
			Debug.Log("*****"+data);
			
			if(data=="YES")
			{
			if(nickName.ToUpper().StartsWith("A"))
			{
				// PlayerPrefs.GetInt returns 0 for a missing key, so the first grant starts from
				// zero.
				PlayerPrefs.SetInt("tokens",PlayerPrefs.GetInt("tokens")+10);
				PlayerPrefs.Save();
				
				ShowPrompt2("Has obtenido 10 reintentos","Información");
			}
			else if(nickName.ToUpper().StartsWith("C"))
			{
				PlayerPrefs.SetInt("tokens",PlayerPrefs.GetInt("tokens")+125);
				PlayerPrefs.Save();
				
				ShowPrompt2("Has obtenido 125 reintentos","Información");
			}
			else if(nickName.ToUpper().StartsWith("D"))
			{
				PlayerPrefs.SetInt("tokens",PlayerPrefs.GetInt("tokens")+400);
				PlayerPrefs.Save();
				
				ShowPrompt2("Has obtenido 400 reintentos","Información");
			}
			else if(nickName.ToUpper().StartsWith("E"))
			{
				PlayerPrefs.SetInt("tokens",PlayerPrefs.GetInt("tokens")+2000);
				PlayerPrefs.Save();
				
				ShowPrompt2("Has obtenido 2000 reintentos","Información");
			}
			else if(nickName.ToUpper().StartsWith("F"))
			{
				GlobalData.Instance.setCantidadDeEntrenamientosCarrera(100000000);
				
				ShowPrompt2("Ya puedes jugar a la carrera sin límites.","Información");
			}
			else if(nickName.ToUpper().StartsWith("G"))
			{
				GlobalData.Instance.setCantidadDeEntrenamientosLaberinto(100000000);
				
				ShowPrompt2("Ya puedes jugar al laberinto sin límites.","Información");
			}
			else if(nickName.ToUpper().StartsWith("H"))
			{
				GlobalData.Instance.setCantidadDeEntrenamientosMosaico(100000000);
				
				ShowPrompt2("Ya puedes jugar al mosaico sin límites.","Información");
			}
			else if(nickName.ToUpper().StartsWith("I"))
			{
				GlobalData.Instance.setCantidadDeEntrenamientosLetris(100000000);
				
				ShowPrompt2("Ya puedes jugar al modo Letris sin límites.","Información");
			}
			else
			{
				PlayerPrefs.SetInt("noads",1);
				PlayerPrefs.Save();
				
				ShowPrompt2("Ahora puedes disfrutal del juego sin anuncios.","Información");
			}
			
			}
		else
		{
			ShowPrompt2("El promocode introducido es incorrecto o ya se ha usado anteriormente","Información");
		}
	}
	
	void btn_openPromocode(UIButton btn)
	{
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound,0.8f);
	
		// The logo is the only way into promo mode; Back or Escape leaves it.
		setModoPromocode(true);
	}
	
	void btn_pressed(UIButton btn)
	{
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound,0.8f);
	
		if(btn == txtNickname)
		{
			// Before one input coroutine starts, the other two are stopped by name, so only one
			// runs at a time.
			StopCoroutine("TextInputForPassword");
			StopCoroutine("TextInputForEMail");
			StartCoroutine("TextInputForNickname");
		}
		else if(btn == txtPassword)
		{
			StopCoroutine("TextInputForEMail");
			StopCoroutine("TextInputForNickname");
			StartCoroutine("TextInputForPassword");
		}
		else if(btn == txtMail)
		{
			StopCoroutine("TextInputForNickname");
			StopCoroutine("TextInputForPassword");
			StartCoroutine("TextInputForEMail");
		}
		else if(btn == btnSave)
		{
			// The checks run in order and stop at the first failure: promo mode, then a nick that
			// is empty or longer than 20, then a non-empty email that fails isValidMail, then a
			// password longer than 8. After that, any change starts a save; with no change the
			// screen simply closes.
			if(modoPromocode)
			{
				validarPromocode();
			}
			else if(nickName == string.Empty || nickName.Length > 20)
			{
				ShowPrompt("El nick no puede estar vacio.");
			}
			else if(email != string.Empty && !isValidMail(email))
			{
				ShowPrompt("El email introducido no es válido.");	
			}
			else if(password.Length > 8)
			{
				ShowPrompt("La contraseña no puede contener más de 8 caracteres");	
			}
			else if(initialMail != email || initialNickName != nickName || password!=initialPassword)
			{	
				StartCoroutine(CallUpdateTV(false));
			}
			else
			{
				// Frees this screen's sprites, rebuilds mainScreen, then deactivates this object.
				this.Destroy();
				mainScreen.gameObject.SetActive(true);
				mainScreen.Initialize();
				this.gameObject.SetActive(false);
			}
			
		}
		else if(btn == btnDesconectar)
		{
				// Logging out needs a saved password. Pending edits are sent first with quitting
				// set to true, so CallUpdateTV completes the logout if the save succeeds.
				if(password == string.Empty)
				{
					ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_saved_password"));	
				}
				else if(initialMail != email || initialNickName != nickName || password!=initialPassword)
				{	
					StartCoroutine(CallUpdateTV(true));
				}
				else
				{
					// With nothing to save, tournament points are reset and the user is cleared
					// before the user-management scene loads.
					DailyInfo.Instance.resetPuntosTorneo();
					UserInfo.Instance.Destroy();
					Application.LoadLevel("User_Gestor");
				}
		}
		else if(btn == btnVolver && !processingCall)
		{
			if(modoPromocode)
			{
				setModoPromocode(false);
			}
			else
			{
				this.Destroy();
				mainScreen.gameObject.SetActive(true);
				mainScreen.Initialize();
				this.gameObject.SetActive(false);
			}
		}
		else if(btn == btnSoundsOn)
		{
			Debug.Log("SOUNDOS ON");
			// The visible icon shows the current state, so tapping the On icon turns sound off and
			// shows the Off icon.
			GlobalData.Instance.setSoundsActive(false);
			
		    btnSoundsOn.hidden = true;
			btnSoundsOff.hidden = false;
		}
		else if(btn == btnSoundsOff)
		{
			Debug.Log("SOUNDOS OFF");
			GlobalData.Instance.setSoundsActive(true);
			btnSoundsOn.hidden = false;
			btnSoundsOff.hidden = true;
		}
	}

	void OnGUI()
	{
		if(processingCall)
		{
			// While a request is pending, a full-screen black layer, the centred logo and a
			// connecting label replace the whole menu.
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.blackLayer);
			GUI.DrawTexture(new Rect((Screen.width/2f)-(TextureManager.Instance.logo.width/2),(Screen.height/2f)-(TextureManager.Instance.logo.height/2),TextureManager.Instance.logo.width,TextureManager.Instance.logo.height),TextureManager.Instance.logo);
					
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
			ttf.alignment=TextAnchor.MiddleCenter;
			ttf.normal.textColor=Color.white;
			GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.6f,Screen.width*0.6f, Screen.height*0.1f),"Conectando...",ttf);
		}
		else
		{
			
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.fondo_menus);
		
			// Guarded because OnGUI can run before Initialize has built the buttons and after
			// Destroy has nulled them.
			if(UICamera!=null && btnSave!=null)
			{
				UICamera.camera.Render();
				
				ttf.alignment = TextAnchor.MiddleCenter;
				ttf.fontSize =  (int)(GlobalData.Instance.menuButtonFontSize*0.8f);
				
				if(modoPromocode)
					GUI.Label( new Rect(btnSave.position.x, -btnSave.position.y, btnSave.width, btnSave.height),"VALIDAR",ttf);
				else
					GUI.Label( new Rect(btnSave.position.x, -btnSave.position.y, btnSave.width, btnSave.height),"GUARDAR",ttf);
				
				if(!modoPromocode)
				{
					GUI.Label( new Rect(btnDesconectar.position.x, -btnDesconectar.position.y, btnDesconectar.width, btnDesconectar.height), GlobalData.Instance.GetInterfaceValue("disconnect").ToUpper(),ttf);
				}
				
			ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
			ttf.alignment = TextAnchor.MiddleLeft;
			
			ttf.fontSize = GlobalData.Instance.buttonFontSize;
			
			
			if(modoPromocode)
				GUI.Label( new Rect(txtNickname.position.x, -txtNickname.position.y - (txtNickname.height*0.45f), txtNickname.width, txtNickname.height*0.6f), "PROMOCODE",ttf);
			else
			{
				GUI.Label( new Rect(txtNickname.position.x, -txtNickname.position.y - (txtNickname.height*0.45f), txtNickname.width, txtNickname.height*0.6f), GlobalData.Instance.GetInterfaceValue("nickname").ToUpper(),ttf);
				GUI.Label( new Rect(txtPassword.position.x, -txtPassword.position.y - (txtPassword.height*0.45f), txtPassword.width, txtPassword.height*0.6f), GlobalData.Instance.GetInterfaceValue("password").ToUpper(),ttf);
				GUI.Label( new Rect(txtMail.position.x, -txtMail.position.y - (txtMail.height*0.45f), txtMail.width, txtMail.height*0.6f), GlobalData.Instance.GetInterfaceValue("mail").ToUpper(),ttf);
			}
				
				// Spaces are removed and the nick is shown in upper case. Because TextField
				// returns the text it shows, nickName is stored in upper case after this frame. A
				// nick over 20 characters is cut to 20, and in that frame aux holds the cut text
				// without upper-casing.
				nickName = nickName.Replace(" ",string.Empty);
			
			
				string aux = nickName;
				aux = aux.ToUpper();
				
				if(nickName.Length>20)
				{
					 aux = nickName.Substring(0,20);
					nickName = nickName.Substring(0,20);
					
				}
			
				textBoxes.fontSize = (int)(GlobalData.Instance.timerFontSize*0.5f);
   
				nickName = GUI.TextField( new Rect(Screen.width*0.171f, Screen.height*0.25f, Screen.width*0.654f, Screen.height*0.065f), aux, textBoxes);
				if(!modoPromocode)
				{
					// This field accepts up to 20 characters, but Save refuses passwords longer
					// than 8.
					password = GUI.PasswordField( new Rect(Screen.width*0.171f, Screen.height*0.37f, Screen.width*0.654f, Screen.height*0.065f), password,'*',20, textBoxes);
				
					email = email.Replace(" ",string.Empty);
					// Spaces are removed from the email before it is drawn, so it is stored
					// without them.
					email = GUI.TextField( new Rect(Screen.width*0.171f, Screen.height*0.49f, Screen.width*0.654f, Screen.height*0.065f), email, textBoxes);
				}
			}
		}
	}
	
	
	private IEnumerator TextInputForNickname()
	{
		// Yields once and ends; btn_pressed starts and stops these coroutines by name.
		yield return 0;
	}
	
	private IEnumerator TextInputForPassword()
	{
		yield return 0;
	}
	
	private IEnumerator TextInputForEMail()
	{
		yield return 0;
	}
	
	void ShowPrompt2(string mensaje, string titulo)
	{
		// Shows an alert with a title from the caller; unlike ShowPrompt, it does not change
		// idleByPrompt.
		EtceteraAndroid.showAlert(titulo,mensaje,GlobalData.Instance.GetInterfaceValue("btn_ok"));
	}

	void ShowPrompt(string mensaje)
	{
		GlobalData.Instance.idleByPrompt = true;
		string title = GlobalData.Instance.GetInterfaceValue("title_msg_error");
		
		EtceteraAndroid.showAlert(title,mensaje,GlobalData.Instance.GetInterfaceValue("btn_ok"));
	}
	
	void CalculateTimeToAdd(string button)
	{
		// Only runs when the pressed label equals the OK label. The seconds since timeBeforePrompt
		// are taken off both mainScreen timers; a prompt opened at 10.0 and closed at 13.5 gives
		// UpdateTimer(-3.5).
		if(button == GlobalData.Instance.GetInterfaceValue("btn_ok"))
		{
			float currentTime = Time.realtimeSinceStartup;
			float totalTimePromptOpened = currentTime - timeBeforePrompt;
			
			mainScreen.timerConcurso.UpdateTimer(-totalTimePromptOpened);
			mainScreen.timerTorneo.UpdateTimer(-totalTimePromptOpened);
		}
	}
	
	IEnumerator CallUpdateTV( bool quitting)
	{
		processingCall=true;
			
			WWWForm form = new WWWForm();
			
			// The id and nick are always sent; the password and mail are sent only when they are
			// not empty.
			form.AddField("id",UserInfo.Instance.idUser);
			form.AddField("nick", nickName);
			
			if(password !=string.Empty)
				form.AddField("password", password);
			if(email !=string.Empty)
				form.AddField("mail", email);

			// Create a download object
			WWW call = new WWW(GlobalData.Instance.ServerURL+"fenlavia_modify.php", form);

			yield return call;
			
			string data = call.text;
			
			processingCall=false;
			Debug.Log("data: " + data);
			
			// An empty reply counts as no connection. When logging out and UserInfo has no stored
			// password, a save-password error is shown instead.
			if(data == string.Empty)
			{
				if(!quitting)
					ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_connection"));
				else
				{
					if(UserInfo.Instance.password ==string.Empty)
						ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_error_save_password"));
					else
						ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_connection"));
				}
			}
			else if(data == "NO")
			{	
				// NO shows the error and returns to the launcher scene.
				ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_error_save_info"));
				Application.LoadLevel("Launcher_Main");
			}
			else if(data == "EXISTE")
			{
				// EXISTE means the chosen nick belongs to another user; the edits stay on screen
				// for correction.
				ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_user_used"));
			}
			else if(!quitting)
			{
				UserInfo.Instance.nickName = nickName;
				UserInfo.Instance.email = email;
				UserInfo.Instance.password = password;
				UserInfo.Instance.Save();
				
				this.Destroy();
				mainScreen.gameObject.SetActive(true);
				mainScreen.Initialize();
				this.gameObject.SetActive(false);
			}
			else
			{
				DailyInfo.Instance.ForceNewTorneo();
				DailyInfo.Instance.ForceNewConcurso();
				UserInfo.Instance.Destroy();
				Application.LoadLevel("User_Gestor");
			}
	}
	
}

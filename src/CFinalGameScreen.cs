/*
 * Shows the end screen of a contest (Concurso) or tournament (Torneo) game. Initialize saves the
 * result, starts the score upload coroutine and builds the UIToolkit sprites. OnGUI then reads
 * those sprites' positions to place its labels, so it stays idle until Initialize has run.
 * ProcessResponse handles the server reply and decides whether the back button retries or leaves.
 * Demo mode skips saving and sending, and routes its exit to the demo launcher.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CFinalGameScreen : MonoBehaviour
{
	public GUIStyle ttf;
	/// <summary>
	/// Set true when a send coroutine starts and false in ProcessResponse. While it is true, both
	/// back handlers return at once.
	/// </summary>
	private bool processingCall = false;
	/// <summary>
	/// Set by ProcessResponse on an empty or "NO" reply. It makes Back rerun Initialize and keeps
	/// the contest bonus from being added twice.
	/// </summary>
	private bool failed = false;
	/// <summary>
	/// Cycles through ".", "..", "..." and back to empty, one step every half second.
	/// </summary>
	private string loadingString = "";
	
	/// <summary>
	/// Kept so a retry repeats Initialize with the same outcome, and so OnGUI can choose the
	/// winning or losing texts.
	/// </summary>
	private bool win = false;
	
	public UIToolkit atlas_1;
	
	private UIButton		btnBack = null;
	private UIButton		btnTwitter = null;
	
	private UIStateSprite 	contenedor;
	private UIStateSprite barraSuperior;
    private UIStateSprite barraInferior;
    private UIStateSprite logoLetris;
	
	/// <summary>
	/// Found at the end of Initialize. While it is null, OnGUI draws no labels.
	/// </summary>
	private GameObject	UICamera;

    /// <summary>
    /// Once true, Escape is ignored and OnGUI draws the loading overlay instead of the result card.
    /// </summary>
    private bool loading = false;
    										
	void Start ()
	{
		// Only the two game types send an analytics event; any other type sends none.
		if (GlobalData.Instance.gameType == GameType.Concurso)
		{
			Game.trackEvent("AP_letris","AP_letris","Tiempo_directo","Tiempo_directo",0);
		}
		else if (GlobalData.Instance.gameType == GameType.Torneo)
		{
			Game.trackEvent("AP_letris","AP_letris","Tiempo_torneo","Tiempo_torneo",0);
		}
	
	}
	
	void Update()
	{
		// GetKey holds true on every frame the key is down. Repeats are held back by
		// processingCall while a send is pending, and by loading once the exit has begun.
		if(Input.GetKey(KeyCode.Escape))
		{
			if(!loading)
				btn_pressed(btnBack);
		}
	}
	
	/// <summary>
	/// Called once per attempt and again from btn_pressed after a failed send, so the scores are
	/// saved and sent and the sprites created again on retry.
	/// </summary>
	public void Initialize(bool win)
	{
		this.win = win;
		// Parar animaciones de mensajes
		StopCoroutine("AnimateLoadingString");
		StartCoroutine("AnimateLoadingString");
		//Guardado de resultados de concurso o torneo
		if (GlobalData.Instance.IS_DEMO)
		{
			
		}
		else if (GlobalData.Instance.gameType == GameType.Concurso)
		{
			// A retry (failed still set) does not add the bonus again.
			if(win && !failed)
			{
				// The 100-point bonus is added before ComputeScore runs.
				DailyInfo.Instance.addPuntosConcurso(100);
			}
			
			// The result is saved before the request starts, so the local record stands whatever
			// the server replies.
			DailyInfo.Instance.infoConcurso.ComputeScore(win);
			DailyInfo.Instance.infoConcurso.letrisPlayed = true;
			DailyInfo.Instance.SaveInfoConcurso();		
			StartCoroutine(SendResultsConcurso());
		}
		else
		{
		     // Unlike the contest branch, this runs again in full on a retry; there is no failed
		     // check here.
		     DailyInfo.Instance.infoTorneo.ComputeScore(win);
		     DailyInfo.Instance.infoTorneo.letrisPlayed = true;
		     DailyInfo.Instance.infoTorneo.letrisRounds = 0;
		     DailyInfo.Instance.SaveInfoTorneo();
		     
			if(win)
			{
				// Here the bonus is set only after SaveInfoTorneo has run.
				DailyInfo.Instance.setPuntosPalabraFinaTorneo(100);
			}
            
            StartCoroutine(SendResultsTorneo());	
		}
		
		barraSuperior = (UIStateSprite)UIStateSprite.create(atlas_1, "barraHSuerior.png");
        barraSuperior.positionFromTop(0);

        logoLetris = (UIStateSprite)UIStateSprite.create(atlas_1, "logo_letris.png");
        logoLetris.parentUIObject = barraSuperior;
        logoLetris.positionFromTop(0.1f);

        // The bottom bar reuses the top bar image, flipped 180° about x.
        barraInferior = (UIStateSprite)UIStateSprite.create(atlas_1, "barraHSuerior.png");
        barraInferior.eulerAngles = new Vector3(180, 0, 0);
        // The offset is minus the bar's height as a share of the screen. For example, a 100 px bar
        // on a 1000 px screen gives -0.1.
        barraInferior.positionFromBottom(-barraInferior.height/Screen.height);
		
        contenedor = (UIStateSprite)UIStateSprite.create(atlas_1, "recuadro_central.png");
		contenedor.positionFromTop(0.31f);
		// The central frame keeps its full width but is squashed to 70% height.
		contenedor.scale = new Vector3(1f,0.7f,1f);
        
        btnBack = (UIButton)UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png");
		btnBack.parentUIObject = barraSuperior;
        // Placed relative to its parent, barraSuperior, not to the screen.
        btnBack.positionFromTopLeft(0.1f, 0.25f);
		btnBack.onTouchUpInside += new System.Action<UIButton>( btn_pressed );
		
		btnTwitter = (UIButton)UIButton.create(atlas_1, "btn_twitter.png", "btn_twitterS.png");
		// Example: a 200 px bottom bar and a 100 px button on a 1000 px screen give 0.2*0.68 - 0.1
		// = 0.036 from the bottom.
		btnTwitter.positionFromBottom(barraInferior.height/Screen.height *0.68f - btnTwitter.height /Screen.height);
		
		btnTwitter.position = new Vector3(btnTwitter.position.x, btnTwitter.position.y, btnTwitter.position.z -1.5f);
		btnTwitter.onTouchUpInside += new System.Action<UIButton>( btn_pressed_twitter);
		
		// OnGUI checks the hidden flag before drawing the invite text under this button.
		if(!GlobalData.Instance.isTwitterEnabled())
		{
			btnTwitter.hidden = true;
		}
		
		//Si estamos en modo demo cambiamos la acción del botón de salir
        if (GlobalData.Instance.IS_DEMO)
		{
			// In demo mode btnBack is replaced by a new button leading to the demo launcher; the
			// first close button is destroyed.
			btnBack.destroy();
			btnBack = (UIButton)UIButton.create(atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg");
			btnBack.positionFromTop(0.65f);
			btnBack.onTouchUpInside += new System.Action<UIButton>( btn_game_pressed );
		}
		// Looked up last, so OnGUI only starts drawing once every sprite it reads exists.
		UICamera = GameObject.Find("UICamera");
	}
	
	void btn_pressed_twitter (UIButton btn)
	{
			// Any game type other than contest tweets the tournament total.
			if (GlobalData.Instance.gameType == GameType.Concurso)
			{
				GlobalData.Instance.sendByTwitter("He conseguido " +  DailyInfo.Instance.getPuntosConcurso() + " puntos jugando en directo contra la televisión en #LETRIS FENLAVIA  http://bit.ly/13bKeDu" );
			}
			else
			{
				GlobalData.Instance.sendByTwitter("He conseguido " + DailyInfo.Instance.getPuntuacionTotalTorneo() + " puntos en el torneo diario de #Letris FENLAVIA http://bit.ly/13bKeDu" );
			}
	}
	
	void btn_pressed (UIButton btn)
	{
		if (processingCall)
			return;
		if(failed)
		{
			// After a failed send, Back retries the whole Initialize instead of leaving; the
			// sprites it creates again replace this attempt's.
			Destroy ();
			// Destroy runs first so the new sprites do not pile on top of the old ones.
			Initialize(win);
		}
		else
		{
			// The back key reaches here in the demo too, which leaves for its own launcher.
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait(GlobalData.Instance.IS_DEMO ? "Demo_Launcher" : "Launcher_Main");
			
			loading = true;
			
			// Destroy nulls btnBack, which stops OnGUI's label block before the scene changes.
			Destroy ();
		}
	}
	
	void btn_game_pressed (UIButton btn)
	{
		if (processingCall)
			return;
		MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
		
		loading = true;
		
		Destroy ();
	}
	
	/// <summary>
	/// Destroys the six sprites and nulls each field. It must not run twice without an Initialize
	/// in between, because the second call would dereference nulls. In demo mode btnBack is the
	/// replacement button at this point.
	/// </summary>
	void Destroy ()
	{
		btnTwitter.destroy();
		btnTwitter = null;
        logoLetris.destroy();
        logoLetris = null;
        barraInferior.destroy();
        barraInferior = null;
        barraSuperior.destroy();
        barraSuperior = null;
		contenedor.destroy();
		contenedor = null;
		btnBack.destroy();
		btnBack = null;
	}
	
	/// <summary>
	/// Demo mode draws backgrounds and then its own labels. Otherwise, this draws either the
	/// loading overlay or the result card placed over contenedor.
	/// </summary>
	void OnGUI ()
	{
        
        if (GlobalData.Instance.IS_DEMO)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);

            GUI.DrawTexture(new Rect(0,0, Screen.width,TextureManager.Instance.barra_v_up.height),TextureManager.Instance.barra_v_up);
    
            GUI.DrawTexture(new Rect(0,Screen.height-TextureManager.Instance.barra_v_down.height,Screen.width,TextureManager.Instance.barra_v_down.height),TextureManager.Instance.barra_v_down);

		// In demo mode the labels are drawn over the UIToolkit camera, which is rendered by hand
		// so it comes after the background textures; btnBack is nulled by Destroy before the scene
		// change, as in the branch below.
		if(UICamera!= null && btnBack != null)	
		{
			UICamera.camera.Render();
			
            ttf.fontSize = GlobalData.Instance.timerFontSize;
			// Sprite y is negated to get the GUI top edge. For example, a button at y = -300 gets
			// its label 300 px from the top.
			GUI.Label(new Rect(btnBack.position.x, -btnBack.position.y, btnBack.width, btnBack.height), GlobalData.Instance.GetInterfaceValue("btn_exit").ToUpper(), ttf);	
			
            string documento = string.Empty;
			if(win){
				documento =GlobalData.Instance.GetInterfaceValue("msg_congratulations");
			}
			else
				documento=GlobalData.Instance.GetInterfaceValue("msg_fail");
            // Example: a timerFontSize of 40 gives a heading at 50.
            ttf.fontSize = (int)(GlobalData.Instance.timerFontSize *1.25f);
			GUI.Label(new Rect( 0, Screen.height*0.15f, Screen.width, Screen.height*0.1f), documento.ToUpper(), ttf);
			
			// IS_DEMO is always true inside this branch, so only a loss shows this line. There,
			// "XXX" is replaced with the demo's secret word in upper case.
			if (!win && GlobalData.Instance.IS_DEMO)
			{
				ttf.fontSize= GlobalData.Instance.timerFontSize;
                GUI.Label(new Rect(0, Screen.height*0.3f, Screen.width, Screen.height * 0.1f), GlobalData.Instance.GetInterfaceValue("msg_one_word").Replace("XXX",PlayerPrefs.GetString("secretDemoWord").ToUpper()), ttf);
			}
		}
        }
        else
        {

		// A depth of -1 draws this GUI above GUI scripts with a higher depth.
		GUI.depth = -1;
		
        if (loading)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);

            // Centred logo. On a 1000 px screen, a 200 px logo starts at x = 500 - 100 = 400.
            GUI.DrawTexture(new Rect(Screen.width/2 - TextureManager.Instance.logo.width/2, Screen.height/2 - TextureManager.Instance.logo.height/2, TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
        ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
        ttf.alignment = TextAnchor.MiddleCenter;
        ttf.normal.textColor = Color.white;
        GUI.Label( new Rect( Screen.width*0.2f, Screen.height*0.6f, Screen.width*0.6f, Screen.height* 0.1f), "Cargando...", ttf);
        }
        else
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);
        
		if(UICamera!= null && btnBack != null)	
		{
            UICamera.camera.Render();
			
            ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
            ttf.alignment = TextAnchor.MiddleLeft;
            ttf.normal.textColor = Color.white;
            // The top edge is 10% of the frame height above the frame, so the title sits just over
            // it.
            GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y - contenedor.height*0.1f, contenedor.width, contenedor.height*0.1f), "RONDA FINAL", ttf);
            
            if (win)
			{
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*1.1f);
                // The winning lines sit at 15%, 30% and 50% of the frame height below its top
                // edge.
                GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.15f, contenedor.width, contenedor.height*0.1f), "FELICIDADES", ttf);
                
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.5f);
                
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
                GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.3f, contenedor.width, contenedor.height*0.1f), "LA PALABRA ERA", ttf);
                string secretWord = string.Empty;
                // Any type other than contest reads the tournament's word.
                if (GlobalData.Instance.gameType == GameType.Concurso)
                {
                    secretWord = DailyInfo.Instance.infoConcurso.secretWord;
                }
                else
                {
                    secretWord = DailyInfo.Instance.infoTorneo.secretWord;
                }
                ttf.fontSize = GlobalData.Instance.timerFontSize;
                GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.5f, contenedor.width, contenedor.height*0.1f), secretWord.ToUpper(), ttf);
			}
			else
			{
                ttf.alignment = TextAnchor.MiddleCenter;
                ttf.fontSize = GlobalData.Instance.timerFontSize;
                GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.13f, contenedor.width, contenedor.height*0.1f), "LO SENTIMOS", ttf);
                
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.5f);
                
                GUI.Label(new Rect(contenedor.position.x, -contenedor.position.y + contenedor.height*0.28f, contenedor.width, contenedor.height*0.1f),"NO HAS ACERTADO", ttf);
			}
                ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
                ttf.normal.textColor =  Color.white;
            
			// The score goes at 64% down the frame, from the same source that the upload sends.
			if (GlobalData.Instance.gameType == GameType.Concurso)
			{
                GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y + contenedor.height*0.64f, contenedor.width, contenedor.height*0.15f), "PUNTUACION: " + DailyInfo.Instance.getPuntosConcurso(),ttf);
			}
			else
			{
                GUI.Label(new Rect(contenedor.position.x,-contenedor.position.y + contenedor.height*0.64f, contenedor.width, contenedor.height*0.15f), "PUNTUACION: " + DailyInfo.Instance.getPuntuacionTotalTorneo(),ttf);
			}
			
			ttf.alignment = TextAnchor.MiddleCenter;
            ttf.fontSize = GlobalData.Instance.menuButtonFontSize;
            ttf.normal.textColor = Color.white;
			// The invite text sits just below the Twitter button and is drawn only when the button
			// shows. Other game types get no text.
			if(GlobalData.Instance.gameType == GameType.Torneo)
			{	
				
				if(!btnTwitter.hidden){			
				ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize*0.55f);
					GUI.Label(new Rect(0, -btnTwitter.position.y + btnTwitter.height , Screen.width, btnTwitter.height*0.36f), "Twitea tu puntuación final del torneo", ttf);
				}
			}
			else if (GlobalData.Instance.gameType == GameType.Concurso)
			{
				if(!btnTwitter.hidden)
				{
					ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize*0.55f);
					GUI.Label(new Rect(0, -btnTwitter.position.y + btnTwitter.height, Screen.width, btnTwitter.height*0.36f), "Twitea tu puntuación final del concurso directo", ttf);
				}
			}
			}
        }
        }
        
	}
			
    /// <summary>
    /// Each field value is also appended to crcParams in the same order. CalculateCRC receives the
    /// list in that order, so reordering the fields changes the "crc" sent.
    /// </summary>
    IEnumerator SendResultsConcurso()
    {
        processingCall = true;
        ArrayList crcParams = new ArrayList();

        WWWForm form = new WWWForm();
        form.AddField("nombre", UserInfo.Instance.nickName);
        crcParams.Add(UserInfo.Instance.nickName.ToString());

        form.AddField("idPrograma", DailyInfo.Instance.infoConcurso.idJuego);
        crcParams.Add(DailyInfo.Instance.infoConcurso.idJuego.ToString());

        form.AddField("idUsuario", UserInfo.Instance.idUser);
        crcParams.Add(UserInfo.Instance.idUser.ToString());

        form.AddField("puntos", DailyInfo.Instance.getPuntosConcurso().ToString());
        crcParams.Add(DailyInfo.Instance.getPuntosConcurso().ToString());

        form.AddField("crc", DailyInfo.Instance.CalculateCRC(crcParams));

        WWW call = new WWW(GlobalData.Instance.ServerURL + "fenlavia_sendResult_programa.php", form);
        // The coroutine pauses here until the request finishes; ProcessResponse treats an empty
        // body as no connection.
        yield return call;

        ProcessResponse(call.text);
    }


    /// <summary>
    /// Like SendResultsConcurso, but the MAC address goes second in both the form and the CRC list,
    /// and the points are the tournament total.
    /// </summary>
    IEnumerator SendResultsTorneo()
    {
        processingCall = true;
        ArrayList crcParams = new ArrayList();

        WWWForm form = new WWWForm();
        form.AddField("nombre", UserInfo.Instance.nickName);
        crcParams.Add(UserInfo.Instance.nickName.ToString());

        string mac = GlobalData.Instance.GetMacAddress();
        form.AddField("mac", mac);
        crcParams.Add(mac);
		
        form.AddField("idTorneo", DailyInfo.Instance.infoTorneo.idJuego);
        crcParams.Add(DailyInfo.Instance.infoTorneo.idJuego.ToString());

        form.AddField("idUsuario", UserInfo.Instance.idUser);
        crcParams.Add(UserInfo.Instance.idUser.ToString());

        form.AddField("puntos", DailyInfo.Instance.getPuntuacionTotalTorneo().ToString());
        crcParams.Add(DailyInfo.Instance.getPuntuacionTotalTorneo().ToString());

        form.AddField("crc", DailyInfo.Instance.CalculateCRC(crcParams));
        
        WWW call = new WWW(GlobalData.Instance.ServerURL + "fenlavia_sendResult_torneo2.php", form);
        yield return call;

        ProcessResponse(call.text);
    }
	
	void ProcessResponse(string data)
    {
        // Both flags are cleared first, so only the failing replies below set failed again.
        processingCall = false;
        failed = false;
        StopCoroutine("AnimateLoadingString");
        Debug.Log("data: "+data);

        // An empty reply or "NO" marks the attempt failed so Back retries. "EXISTE" only warns,
        // and any other reply counts as success with no prompt.
        if (data == string.Empty)
        {
			ShowPrompt("Imposible conectar con el servidor. Comprueba tu conexión a internet o reinténtalo en unos instantes.");
			failed = true;
        }
        else if (data == "NO")
        {
			failed = true;
            ShowPrompt("Ha ocurrido un error.\nReinténtalo en unos instantes.");
        }
        else if (data == "EXISTE")
        {
            ShowPrompt("La participación en el torneo diario está limitada a un usuario por dispositivo al día.");
        }

		// Runs after every reply, whatever its content.
		btnBack.hidden = false;
    }
	/// <summary>
	/// Sets idleByPrompt and shows an Android alert titled "Error" with a single Ok button.
	/// </summary>
	private void ShowPrompt(string mensaje) {
		
		GlobalData.Instance.idleByPrompt = true;
		
		string[] buttons = {"Ok"};
		string titulo= "Error";
		EtceteraAndroid.showAlert(titulo, mensaje, "Ok");
	}
	
    /// <summary>
    /// Loops until it is stopped by name, adding a dot every 0.5 s and clearing the string once it
    /// passes three characters.
    /// </summary>
    IEnumerator AnimateLoadingString()
    {
		while (true) 
		{
            yield return new WaitForSeconds(0.5f);

            loadingString += ".";

            if (loadingString.Length > 3)
            {
                loadingString = string.Empty;
            }
        }          
    }	
}

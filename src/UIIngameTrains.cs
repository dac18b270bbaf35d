using UnityEngine;

/// <summary>
/// Builds the in-game buttons and, on each OnGUI call, draws the track, the top and bottom bars,
/// the button captions and the word list. It switches between a playing layout and a finished-round
/// layout by reading TrainsTablero.Instance.playing and Tablero.allShowed.
/// </summary>
public class UIIngameTrains : MonoBehaviour
{
	public PubliManager publiManager;
    public UIToolkit atlas_1;
	public CExitWindow exitWindow;
    
    private UIButton undoButton;
	private UIButton btnClose;
	private UIButton btnHelp;
	
	/// <summary>
	/// Horizontal scale of the undo button right after Initialize sizes it. The pulse animation
	/// grows from this value to 0.15 above it and back, and pararAnimacionBotonVale restores it.
	/// </summary>
	private float undoStartScale;
	
	/// <summary>
	/// Direction of the automatic word-list scroll after a round ends. It flips when the list's
	/// right edge comes within seven font sizes of the screen width, or when startX passes one font
	/// size.
	/// </summary>
	private bool movingLeft = true;
    /// <summary>
    /// Pulse direction of the undo button: true while its scale grows, false while it shrinks.
    /// </summary>
    private bool subiendo = true;
    /// <summary>
    /// Horizontal offset of the word list. OnGUI clamps it while playing, scrolls it after the
    /// round, and centerWordListOnWord moves it to a given word.
    /// </summary>
    public float startX;
	
    public GUIStyle ttf;
    public GUIStyle ttfPalabra;
	public GUIStyle palabrasLeftFont;
    GameObject UICamera;
    float timeBeforePrompt;
    /// <summary>
    /// Set by CalculateTimeToAdd when "yes" is chosen; OnGUI then draws only the black layer.
    /// </summary>
    bool quitting = false;
    bool animandoBoton = false;
    
    void Start()
    {
    }
    void Update()
    {
    	// GetKey is true on every frame the key is held, so the close handler is called each such
    	// frame while exitWindow.ventana stays null.
    	if (Input.GetKey (KeyCode.Escape)) 
    	{
    		if(exitWindow.ventana == null){
    			btn_close_pressed(btnClose);
    		}
		} 

    }
    /// <summary>
    /// Must run before the buttons exist. Until then OnGUI returns early in multiplayer, because
    /// btnClose is still null.
    /// </summary>
    public void Initialize()
    {
        publiManager.hideBanner();
        UICamera = GameObject.Find("UICamera");
        
        undoButton = UIButton.create (atlas_1, "btn_undo.jpg","btn_undo.jpg", 0,0);
        // The argument is a fraction of screen height, which centers the button in the lower 65%
        // of the bottom bar. For example, a bar of 200, a button of 80 and a screen of 1000 give
        // (130-80)/2/1000 = 0.025.
        undoButton.positionFromBottom ((TextureManager.Instance.barra_h_down.height*0.65f-undoButton.height)/2/Screen.height);
        // Stretches the button to 70% of screen width. A width of 1000 and a button of 350 give an
        // x scale of 2; y stays 1.
        undoButton.scale =  new Vector3(((float)Screen.width*0.7f)/undoButton.width,1,1);
		undoButton.onTouchUpInside += btn_undo_pressed;
        // Read after the scaling above, so the pulse animation uses the stretched width as its
        // baseline.
        undoStartScale = undoButton.scale.x;
        
        btnClose = UIButton.create (atlas_1, "boton_cerrar.png","boton_cerrarS.png", 0,0);
		btnClose.positionFromTopLeft ((float)(0f), (float)(0f));
		btnClose.onTouchUpInside += btn_close_pressed;
		btnClose.zIndex = 2;
		
		btnHelp = UIButton.create (atlas_1, "btnHelp.png","btnHelpS.png", 0,0);
		btnHelp.positionFromTopRight ((float)(0f), (float)(0f));
		btnHelp.onTouchUpInside += btn_help_pressed;
		btnHelp.zIndex = 2;
    }
    /// <summary>
    /// Resets subiendo so the pulse always starts by growing; the scaling itself happens in OnGUI.
    /// </summary>
    public void animarBotonVale()
    {
    	animandoBoton = true;
		subiendo = true;
    }
    public void pararAnimacionBotonVale()
    {
    	// Also sets y back to 1, undoing the y growth the pulse adds.
    	undoButton.scale =  new Vector3(undoStartScale,1,1);
    	animandoBoton = false;
    }
    private void btn_right_pressed(UIButton btn)
    {
		TrainsTablero.Instance.Tablero.info.moveLetrasDerecha();
    }
    private void btn_left_pressed(UIButton btn)
    {
    	TrainsTablero.Instance.Tablero.info.moveLetrasIzquierda();
    }
    private void btn_undo_pressed(UIButton btn)
    {
    	// Once the round is over (not playing, all words shown, no exit window, multiplayer), a
    	// release of mouse button 0 moves on. Demo mode restarts the level; otherwise the cleared
    	// screen opens with the current win value.
    	if(!TrainsTablero.Instance.playing && Input.GetMouseButtonUp(0) && TrainsTablero.Instance.Tablero.allShowed && exitWindow.ventana == null && !GlobalData.Instance.IS_SINGLE_PLAYER)
    	{
    		if(GlobalData.Instance.IS_DEMO)
    			TrainsTablero.Instance.Tablero.RestartLevel();
    		else
    			TrainsTablero.Instance.Tablero.ShowLevelClearedScreen(TrainsTablero.Instance.Tablero.win);
    		return;
    	}
    	else
    		pararAnimacionBotonVale();
		// Reached only in the playing path, since the finished path returns first; stops the pulse
		// and submits the current word.
		TrainsTablero.Instance.Tablero.CheckCurrentWord(true);
    }
	/// <summary>
	/// Replays OnGUI's column layout (five words per column) to find the x of w's column, then
	/// shifts startX so that column sits at screen center. If w is not in the list, startX is
	/// unchanged.
	/// </summary>
	public void centerWordListOnWord(string w)
    {
    	float currentX = startX + ttfPalabra.fontSize;
    	
    	int count = 0;
    	float addX = 4;
    	foreach(string palabra in TrainsTablero.Instance.Tablero.info.possibleWords)
    	{
    		if(palabra == w)
    		{
    			
    			// Example: font 20, startX 0, w in the third column, earlier columns ending in
    			// words of 4 and 5 letters. Then currentX = 20+100+120 = 240, and on an 800-wide
    			// screen startX = 20-240+400 = 180, which the next checks reset to 0.
    			startX = startX + ttfPalabra.fontSize - currentX + Screen.width/2f;
    			if(currentX + (w.Length+1)*ttfPalabra.fontSize < Screen.width)
    			{
    				startX = 0;
    			}
    			if(startX > ttfPalabra.fontSize)
    			{
    				startX = 0;
    			}
    			return;
    		}
    		count++;
    		// Overwritten for every word, so each column advances by one plus the length of its
    		// fifth word, in font sizes.
    		addX = 1+palabra.Length;
    		if(count == 5)
    		{
    			count = 0;
    			currentX += (ttfPalabra.fontSize*addX);
    		}
    	}
    }
    private void btn_close_pressed(UIButton btn)
    {
    	if(exitWindow.ventana == null){
			exitWindow.gameObject.SetActive(true);
			exitWindow.Initialize();
		}
    }
    private void btn_help_pressed(UIButton btn)
    {
		GlobalData.Instance.openWeb(GlobalData.Instance.caballosHelpURL);
	}
	/// <summary>
	/// Each button is null-checked, so calling Destroy again does nothing. Afterwards OnGUI stops
	/// drawing in multiplayer.
	/// </summary>
	public void Destroy()
	{
		if(undoButton != null){
        	undoButton.destroy();
			undoButton = null;
		}
		if(btnClose != null){
        	btnClose.destroy();
			btnClose = null;
		}
		if(btnHelp != null){
        	btnHelp.destroy();
			btnHelp = null;
		}
	}
    void OnGUI()
    {
    	// Early exits in order: exit window quitting, buttons gone in multiplayer, then the black
    	// screen after "yes" in CalculateTimeToAdd.
    	if(exitWindow.quitting)
    	{
			return;
		}
		if(btnClose == null && !GlobalData.Instance.IS_SINGLE_PLAYER)
			return;

		if(quitting)
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), TextureManager.Instance.blackLayer);
			return;
		}

		// The track texture is stretched by 45% of its height for single player, by 0% for
		// multiplayer, and by 30% for public games.
		if(GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
        	GUI.DrawTexture(new Rect(0,0,Screen.width,TextureManager.Instance.pista_carreras.height+TextureManager.Instance.pista_carreras.height*0.45f), TextureManager.Instance.pista_carreras);
		else if(!GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
        	GUI.DrawTexture(new Rect(0,0,Screen.width,TextureManager.Instance.pista_carreras.height+TextureManager.Instance.pista_carreras.height*0.00f), TextureManager.Instance.pista_carreras);
		else
        	GUI.DrawTexture(new Rect(0,0,Screen.width,TextureManager.Instance.pista_carreras.height+TextureManager.Instance.pista_carreras.height*0.3f), TextureManager.Instance.pista_carreras);
        GUI.DrawTexture(new Rect(0,0,Screen.width,TextureManager.Instance.barra_h_up.height), TextureManager.Instance.barra_h_up);
        
        GUI.DrawTexture(new Rect(0,Screen.height-TextureManager.Instance.barra_h_down.height,Screen.width,TextureManager.Instance.barra_h_down.height), TextureManager.Instance.barra_h_down);
    
	    if(UICamera != null)
	    {
		    // Renders the toolkit buttons between the background textures drawn above and the
		    // labels drawn below.
		    UICamera.camera.Render();
		        
            		 ttf.alignment = TextAnchor.MiddleCenter;
            // Font setup for palabrasLeftFont is skipped only when play has stopped and no exit
            // window is open.
            if(false == TrainsTablero.Instance.playing && TrainsTablero.Instance.Tablero.ingameUI.exitWindow.ventana == null)
            {}
            else
            {
            	if(GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
            		palabrasLeftFont.fontSize = (int)(GlobalData.Instance.timerFontSize*0.9f);
            	else
            		palabrasLeftFont.fontSize = (int)(GlobalData.Instance.timerFontSize*0.5f);
            	palabrasLeftFont.alignment = TextAnchor.MiddleCenter;
            	palabrasLeftFont.fontStyle = FontStyle.Bold;
	        }
            // After the round the undo button shows the continue prompt; otherwise it reads
            // "VALE".
            if(undoButton != null && false == TrainsTablero.Instance.playing && TrainsTablero.Instance.Tablero.allShowed && exitWindow.ventana == null && !GlobalData.Instance.IS_SINGLE_PLAYER)
            {
            	ttf.fontSize = GlobalData.Instance.buttonFontSize;
            	ttf.normal.textColor = Color.white;
            	GUI.Label(new Rect((undoButton.position.x),-undoButton.position.y+undoButton.height*0.14f,undoButton.width,undoButton.height), "Toca aquí para continuar", ttf);
           	}
           	else if(undoButton != null)
           	{
	            ttf.fontSize = GlobalData.Instance.buttonFontSize;
	            ttf.normal.textColor = Color.white;
	            GUI.Label(new Rect((undoButton.position.x),-undoButton.position.y+undoButton.height*0.14f,undoButton.width,undoButton.height), "VALE", ttf);
            }
            // The word list is hidden while the exit window's GameObject is active.
            if(!exitWindow.gameObject.active)
            {
	            ttfPalabra.fontSize = (int)(GlobalData.Instance.buttonFontSize*0.9f);
	            ttfPalabra.normal.textColor = Color.white;
	            
	            
	            float currentX = startX + ttfPalabra.fontSize;
	            // While playing or with the exit window open, startX is kept between
	            // -longitudTotal×fontSize and 0.
	            if(false == TrainsTablero.Instance.playing && TrainsTablero.Instance.Tablero.allShowed && TrainsTablero.Instance.Tablero.ingameUI.exitWindow.ventana == null)
	            {
	            	
	            }
	            else if(currentX > ttfPalabra.fontSize)
	            {
	            	startX = 0;
	            	currentX = ttfPalabra.fontSize;
	            	
	            }
	            else if(currentX < -(TrainsTablero.Instance.Tablero.info.longitudTotal*ttfPalabra.fontSize))
	            {
	            	startX = -TrainsTablero.Instance.Tablero.info.longitudTotal*ttfPalabra.fontSize;
	            	currentX = -TrainsTablero.Instance.Tablero.info.longitudTotal*ttfPalabra.fontSize;
	            }
	            
	            // Top of the list: just below the unstretched track height, plus half a font size.
	            float pale = TextureManager.Instance.pista_carreras.height+TextureManager.Instance.pista_carreras.height*0.00f + ttfPalabra.fontSize*0.5f;
	            
	            int count = 0;
	            float addX = 4;
	            // Indexed by word length minus 3, so a four-letter word shows four asterisks; the
	            // entries cover lengths 3 to 6.
	            string[] numsByWords = {"***","****","*****","******"};
	            foreach(string palabra in TrainsTablero.Instance.Tablero.info.possibleWords)
	            {
	            	bool used = TrainsTablero.Instance.Tablero.info.alreadyUsed(palabra);
	            	if(used)
	            		ttfPalabra.normal.textColor = new Color(0,1,0,1);
	            	else
	            		ttfPalabra.normal.textColor = Color.white;
	            	// Used words are drawn in green. Unused words stay masked until allShowed,
	            	// when every word is revealed.
	            	if(used || TrainsTablero.Instance.Tablero.allShowed)
	            		GUI.Label(new Rect(currentX,pale + count*ttfPalabra.fontSize,GlobalData.Instance.buttonFontSize,GlobalData.Instance.buttonFontSize*4), palabra, ttfPalabra);
		            else
		            	GUI.Label(new Rect(currentX,pale + count*ttfPalabra.fontSize,GlobalData.Instance.buttonFontSize,GlobalData.Instance.buttonFontSize*4), numsByWords[palabra.Length-3], ttfPalabra);
	            	count++;
	            	addX = 1+palabra.Length;
	            	if(count == 5)
	            	{
	            		count = 0;
	            		currentX += (ttfPalabra.fontSize*addX);
	            	}
	            }
	        
	            // Scrolls one pixel per OnGUI call, which Unity can make several times per frame.
	            // Dragging pauses it.
	            if(false == TrainsTablero.Instance.playing && TrainsTablero.Instance.Tablero.allShowed && TrainsTablero.Instance.Tablero.ingameUI.exitWindow.ventana == null && !TrainsTablero.Instance.Tablero.info.dragging){
		            if(movingLeft){
		            	startX--;
		            	// At this point currentX is the x just past the last completed column, so
		            	// this tests whether the list's right end is on screen.
		            	if(currentX + (7)*ttfPalabra.fontSize < Screen.width)
		            	{
		            		movingLeft = false;
		            	}
		            }
		            else{
		            	startX++;
		            	if(startX > ttfPalabra.fontSize){
		            		movingLeft = true;
		            	}
		            }
		    	}
		    }
            
            
            // Changes both axes by 0.005 per OnGUI call. It turns down above undoStartScale+0.15
            // and up again below undoStartScale.
            if(animandoBoton && undoButton != null)
			{
				Vector3 savedScale = undoButton.scale;
				
				if(subiendo)
				{
					savedScale.x += 0.005f;
					savedScale.y += 0.005f;
					if(savedScale.x > undoStartScale+0.15f)
						subiendo = false;
				}
				else 
				{
					savedScale.x -= 0.005f;
					savedScale.y -= 0.005f;
					if(savedScale.x < undoStartScale)
						subiendo = true;
				}
				undoButton.scale = savedScale;
			}

			// Drawn last so the exit window's texts sit over everything else.
			exitWindow.DrawTexts();
	    }
    }
    /// <summary>
    /// Marks the game idle for a prompt and stores the real time at which it was shown.
    /// </summary>
    private void ShowExitPrompt(string mensaje)
    {
        GlobalData.Instance.idleByPrompt = true;
        timeBeforePrompt = Time.realtimeSinceStartup;
        string[] options = new string[] {
            GlobalData.Instance.GetInterfaceValue("yes"), 
            GlobalData.Instance.GetInterfaceValue("no")};
        string title = "Salir";
    }
    /// <summary>
    /// A "yes" label passes Demo_Launcher to ChangeToPortrait and sets quitting, so OnGUI then only
    /// blacks the screen. Any other label does nothing.
    /// </summary>
    private void CalculateTimeToAdd(string button)
    {
    	if(button == GlobalData.Instance.GetInterfaceValue("yes"))
    	{
    		MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
    		quitting = true;
		}
    	else if(button == GlobalData.Instance.GetInterfaceValue("no"))
    	{
    	}
    }
}

/*
 * Shows the between-rounds screen of the Letris demo. Initialize creates the continue and exit
 * buttons, builds the final word row and moves the background plane to z = -1 before showing it.
 * OnGUI then draws the bars, the level message and the button labels each frame. Continue destroys
 * the buttons and the word row, reactivates the table and begins its next round with the stored
 * win flag. Exit switches to the demo launcher and keeps the screen black while it loads.
 */
using UnityEngine;

public class LetrisLevelCleared_DEMO : MonoBehaviour {
    public UIToolkit atlas_1;
    public CFinalSolutionWord finalWord;

    public GameObject planeFondo;
    
    /// <summary>
    /// Result given to Initialize and forwarded to BeginNewRound when continue is pressed.
    /// </summary>
    private bool win;

    private UIButton btnNext;
    private UIButton btnBack;

    public GUIStyle ttf;
    public GameObject UICamera;

    /// <summary>
    /// Once set by the exit button, OnGUI draws only the black layer.
    /// </summary>
    private bool loading;

    // Use this for initialization
    void Start () {
        originalCameraPosition = Camera.main.gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    private Vector3 originalCameraPosition;
    private int cont = 0;

    public void Initialize(bool win)
    {
        Debug.Log("LLAMANDO A INITIALIZE " + cont++);
        this.win = win;

        // Both buttons share one image; their text comes from the labels drawn in OnGUI.
        btnNext = UIButton.create(atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg", 0, 0);
        btnNext.positionFromTop(0.65f);
        btnNext.onTouchUpInside += btn_game_pressed;

        btnBack = UIButton.create(atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg", 0, 0);
        btnBack.positionFromTop(0.75f);
        btnBack.onTouchUpInside += btn_game_pressed;

        UICamera = GameObject.Find("UICamera");
        finalWord.Initialize();
        
        // Only z changes, to -1; x and y keep their current values.
        planeFondo.transform.position = new Vector3(planeFondo.transform.position.x, planeFondo.transform.position.y, -1);
        planeFondo.SetActive(true);
    }

    private void btn_game_pressed(UIButton btn)
    {
        SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 1f);

        if (btn == btnNext)
        {
            // Destroy nulls both buttons, which also stops OnGUI from drawing their labels.
            Destroy();
            finalWord.Destroy();
            planeFondo.SetActive(false);
            TableSingleton.Instance.tablero.gameObject.SetActive(true);
            TableSingleton.Instance.tablero.BeginNewRound(win);
            gameObject.SetActive(false);
        }
        else if (btn == btnBack)
        {
            MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
            loading = true;
            Destroy();
            finalWord.Destroy();
        }
    }

    /// <summary>
    /// Needs the buttons made by Initialize; calling it twice would dereference the nulled fields.
    /// </summary>
    private void Destroy()
    {
        btnBack.destroy();
        btnBack = null;
        btnNext.destroy();
        btnNext = null;
    }

    void OnGUI()
    {
        if (loading)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
            return;
        }
        
        GUI.depth = -1;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, TextureManager.Instance.barra_v_up.height), TextureManager.Instance.barra_v_up);
        GUI.DrawTexture(new Rect(0, Screen.height-TextureManager.Instance.barra_v_down.height, Screen.width, TextureManager.Instance.barra_v_down.height), TextureManager.Instance.barra_v_down);
        
        ttf.fontSize = GlobalData.Instance.timerFontSize;
        // XXX and YYY in the localized message are replaced by the word count and word length,
        // e.g. 4 and 6.
        string state = GlobalData.Instance.GetInterfaceValue("msg_level_letris");
        state = state.Replace("XXX", TableSingleton.Instance.tablero.numPalabrasAConseguir.ToString());
        state = state.Replace("YYY", TableSingleton.Instance.tablero.longitudPalabras.ToString());

        GUI.Label(new Rect(Screen.width * 0.30f, Screen.height * 0.25f, Screen.width * 0.4f, Screen.height * 0.05f), state, ttf);

        // After the buttons are destroyed btnBack is null, so the UI camera render and the labels
        // are skipped.
        if( UICamera != null && btnBack != null)
        {   
            UICamera.camera.Render();

            ttf.fontSize = GlobalData.Instance.buttonFontSize;
            // The button's y is negated for the GUI rectangle and shifted down by a tenth of the
            // button height.
            GUI.Label(new Rect(btnNext.position.x, -btnNext.position.y + btnNext.height * 0.1f, btnNext.width, btnNext.height),  GlobalData.Instance.GetInterfaceValue("btn_continue").ToUpper(), ttf);
            GUI.Label(new Rect(btnBack.position.x, -btnBack.position.y + btnBack.height * 0.1f, btnBack.width, btnBack.height), GlobalData.Instance.GetInterfaceValue("btn_exit").ToUpper(), ttf);
        }
    }
}

/*
 * Shows the demo end-of-round screen once the board has hidden itself after a lost round.
 * Initialize builds two buttons from the same atlas image and wires both to one handler, which
 * tells them apart by reference. The continue button reactivates the board and starts a new round,
 * and the exit button switches to portrait while loading the launcher scene. OnGUI draws the
 * background, both bars and the message with the board's word in place of XXX. While the buttons
 * exist, it also renders the UI camera and lays the captions over the buttons.
 */
using UnityEngine;
using System.Collections;

public class CWM_LevelCleared_DEMO : MonoBehaviour {

    //Damos nombre al atlas de la imágen principal. Desde el prefab, lo ubicamos dentro del slot adecuado
    public UIToolkit atlas_1;


    //Variables de funcionamiento
    private bool win;
    System.Collections.ArrayList botones;

    UIButton btnNext;
    UIButton btnBack;

    public GUIStyle ttf;

    public GameObject UICamera;
    /// <summary>
    /// Set only by the exit button; from then on OnGUI draws nothing but a full-screen black layer.
    /// </summary>
    bool loading = false;
    //-------------------------------------------------------
    void Start ()
    {

    }

    //-------------------------------------------------------
    void Update () 
    {
           
    }

    //-------------------------------------------------------
    public void Initialize()
    {
        botones = new System.Collections.ArrayList();

        //Crearemos el botón
        //Parámetros del create: nombre del atlas, descripción del estado normal del botón
        //descripción del botón cuando está seleccionado, posición x e y del botón respecto al origen de coordenadas
        btnNext = UIButton.create(atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg", 0, 0);
        // Both buttons sit at x 0 with the same image, so these fractions of the screen height
        // from the top, 0.45 and 0.6, are all that separates them.
        btnNext.positionFromTop(0.45f);
        btnNext.onTouchUpInside += btn_game_pressed;

        btnBack = UIButton.create(atlas_1, "contenedor_palabras.jpg", "contenedor_palabras.jpg", 0, 0);
        btnBack.positionFromTop(0.6f);
        btnBack.onTouchUpInside += btn_game_pressed;

        // Replaces any value assigned in the inspector; if the lookup finds nothing, OnGUI skips
        // the camera render and the captions.
        UICamera = GameObject.Find("UICamera");
    }

    //--------------------------------------------------------
    void btn_game_pressed(UIButton btn)
    {
        SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 1f);

        if (btn == btnNext)
        {
            // The board deactivated itself before this screen was shown, so it must be switched
            // back on before its next round starts.
            WMTablero.Instance.Tablero.gameObject.SetActive(true);
            WMTablero.Instance.Tablero.StartNewTablero(false);
            Destroy();
            this.gameObject.SetActive(false);
        }
        else if (btn == btnBack)
        {
            MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
            loading = true;
            // This object stays active so OnGUI keeps drawing the black cover during the scene
            // change.
            Destroy();
           
        }
    }

    //---------------------------------------------------------
    void Destroy()
    {
        btnBack.destroy();
        // OnGUI tests btnBack for null, so clearing it stops the camera render and the captions.
        btnBack = null;

        btnNext.destroy();
        btnNext = null;
    }

    //---------------------------------------------------------------
    void OnGUI()
    {
        if (loading)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
            return;
        }

        // A negative depth draws this GUI above scripts with a higher depth.
        GUI.depth = -1;

        //Fondo
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);
        //Barra arriba
        GUI.DrawTexture(new Rect(0, 0, Screen.width, TextureManager.Instance.barra_v_up.height), TextureManager.Instance.barra_v_up);
        //Barra abajo
        GUI.DrawTexture(new Rect(0, Screen.height - TextureManager.Instance.barra_v_down.height, Screen.width, TextureManager.Instance.barra_v_down.height), TextureManager.Instance.barra_v_down);


        ttf.fontSize = GlobalData.Instance.timerFontSize;
        GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.25f, Screen.width * 0.4f, Screen.height * 0.05f), GlobalData.Instance.GetInterfaceValue("msg_one_word").Replace("XXX", WMTablero.Instance.Tablero.word.currentWord.ToUpper()), ttf);

        //EXTRA: Renderiza la UICamera para mantener sus elementos actualizados
        if (UICamera != null && btnBack != null)
        {
            UICamera.camera.Render();

            ttf.fontSize = GlobalData.Instance.buttonFontSize;
            // The button's y is negated to turn it into a GUI top edge and lowered by a tenth of
            // its height; a button at y -300 and 80 high gets a caption top of 308.
            GUI.Label(new Rect(btnNext.position.x, -btnNext.position.y + (btnNext.height * 0.1f), btnNext.width, btnNext.height), GlobalData.Instance.GetInterfaceValue("btn_continue").ToUpper(), ttf);
            GUI.Label(new Rect(btnBack.position.x, -btnBack.position.y + (btnBack.height * 0.1f), btnBack.width, btnBack.height), GlobalData.Instance.GetInterfaceValue("btn_exit").ToUpper(), ttf);
            
        }
    }
}

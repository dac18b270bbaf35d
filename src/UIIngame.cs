/*
 * In-game HUD: Initialize builds the timer sprite and undo button, and outside single-player mode
 * also close and help buttons, plus prev/next buttons in demo mode. Destroy tears these down under
 * the same mode flags. OnGUI draws the top and bottom bars, renders the UI camera and writes text
 * labels over the sprites, taking its positions from them. The button handlers act on
 * PelvilinTablero.Instance.tablero, and Initialize must run before OnGUI draws labels, because
 * those read the sprites it creates.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIIngame : MonoBehaviour {

    public PubliManager publiManager;
    public UIToolkit atlas_1;
    public GUIStyle ttf;
    public GUIStyle timerTTF;
    public CExitWindow exitWindow;
    
    ArrayList scenarioObjects;
    UIButton undoButton;
    public UIStateSprite timerContainer;
    UIStateSprite barra_up;
    public CTimer timer;

    UIButton btnClose;
    UIButton btnHelp;
    
    UIButton btnNext;
    UIButton btnPrev;

    GameObject UICamera;

    /// <summary>
    /// Holds the realtime clock value from when the exit prompt opened, so CalculateTimeToAdd can
    /// take the prompt's duration back off the timer.
    /// </summary>
    float timeBeforePrompt;

    public int levelIndex;

    /// <summary>
    /// Set only by the "yes" answer; from then on OnGUI paints nothing but a full-screen black
    /// layer.
    /// </summary>
    bool quitting = false;

	void Start () {

	}

    void Update() {

        // GetKey stays true on every frame Escape is held, so this fires repeatedly; the ventana
        // check here and in btn_close_pressed opens the window only while none is open.
        if (Input.GetKey(KeyCode.Escape) && exitWindow.ventana == null) {
            btn_close_pressed(btnClose);
        }

    }

	public void Initialize()
	{
        publiManager.hideBanner();

        scenarioObjects = new ArrayList();

        ////////// TIMER
        timerContainer = UIStateSprite.create(atlas_1, "contenedor_timer.jpg", 0, 0);
        // The offset is a fraction of screen height: with a 100 px bar, a 60 px container and a
        // 1000 px screen, (100 - 60) * 0.35 / 1000 = 0.014.
        timerContainer.positionFromTop((TextureManager.Instance.barra_h_up.height - timerContainer.height) * 0.35f / Screen.height);

        UICamera = GameObject.Find("UICamera");

        undoButton = UIButton.create(atlas_1, "btn_undo.jpg", "btn_undo.jpg", 0, 0);
        undoButton.positionFromBottomRight(0.025f, 0.05f);
        undoButton.onTouchUpInside += btn_undo_pressed;

        // In single-player mode btnClose, btnHelp, btnPrev and btnNext are never created, and
        // OnGUI returns under the same flag before drawing labels for them.
        if (GlobalData.Instance.IS_SINGLE_PLAYER) 
            return;

        btnClose = UIButton.create(atlas_1, "boton_cerrar.png", "boton_cerrarS.png", 0, 0);
        btnClose.positionFromTopLeft((TextureManager.Instance.barra_h_up.height - btnClose.height) * 0.23f / Screen.height, 0.05f);
        btnClose.onTouchUpInside += btn_close_pressed;

        btnHelp = UIButton.create(atlas_1, "btnHelp.png", "btnHelpS.png", 0, 0);
        btnHelp.positionFromTopRight((TextureManager.Instance.barra_h_up.height - btnHelp.height) * 0.23f / Screen.height, 0.05f);
        btnHelp.onTouchUpInside += btn_help_pressed;

        if (GlobalData.Instance.IS_DEMO) {
            // Prev and Next reuse the undo sprite; OnGUI tells them apart by drawing PREV and NEXT
            // over them.
            btnPrev = UIButton.create(atlas_1, "btn_undo.jpg", "btn_undo.jpg", 0, 0);
            btnPrev.positionFromBottomLeft(0.025f, 0.05f);
            btnPrev.onTouchUpInside += btn_prev_pressed;

            btnNext = UIButton.create(atlas_1, "btn_undo.jpg", "btn_undo.jpg", 0, 0);
            btnNext.positionFromBottomLeft(0.025f, 0.18f);
            btnNext.onTouchUpInside += btn_next_pressed;
        }
	}

    private void btn_prev_pressed(UIButton btn) {
        // Prev and Next differ only in the direction of the one-step change to myLevelIndex before
        // NextLevel(false) is called.
        PelvilinTablero.Instance.tablero.myLevelIndex--;
        PelvilinTablero.Instance.tablero.NextLevel(false);
    }

    private void btn_next_pressed(UIButton btn) {
        PelvilinTablero.Instance.tablero.myLevelIndex++;
        PelvilinTablero.Instance.tablero.NextLevel(false);
    }

    public void Destroy()
    {
        // A null timerContainer means Initialize has not run or Destroy already ran, so a second
        // call does nothing.
        if (timerContainer == null)
            return;

        timerContainer.destroy();
        timerContainer = null;

        if (GlobalData.Instance.IS_DEMO) {
            btnNext.destroy();
            btnNext = null;
            btnPrev.destroy();
            btnPrev = null;
        }

        undoButton.destroy();
        undoButton = null;

        if (GlobalData.Instance.IS_SINGLE_PLAYER)
            return;

        btnClose.destroy();
        btnClose = null;

        btnHelp.destroy();
        btnHelp = null;
    }

    private void btn_help_pressed(UIButton btn) {
        SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);
        GlobalData.Instance.openWeb(GlobalData.Instance.laberintoHelpURL);
    }

    private void btn_undo_pressed(UIButton btn)
    {
        // While the board is paused, undo is ignored without even playing the click sound.
        if (PelvilinTablero.Instance.tablero.paused) 
            return;

        SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);

        // Steps back only when nothing is highlighting and no letter is moving, then repaints
        // correct words to match the restored state.
        if (!PelvilinTablero.Instance.tablero.CheckIfResalting() && !PelvilinTablero.Instance.tablero.CheckIfLettersMoving())
        {
            PelvilinTablero.Instance.tablero.undoGestor.GetStepBack();
            PelvilinTablero.Instance.tablero.wordChecker.PaintCorrectWords();
        }
    }

    private void btn_close_pressed(UIButton btn)
    { 
        if (exitWindow.ventana == null) {
            // The window object is activated before Initialize runs on it.
            exitWindow.gameObject.SetActive(true);
            exitWindow.Initialize();
        }
    }

    void OnGUI()
    {
        if (exitWindow.quitting)
            return;

        if (quitting)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
            return;
        }
        
        GUI.DrawTexture(new Rect(0, 0, Screen.width, TextureManager.Instance.barra_h_up.height), TextureManager.Instance.barra_h_up);
        
        GUI.DrawTexture(new Rect(0, Screen.height - TextureManager.Instance.barra_h_down.height, Screen.width, TextureManager.Instance.barra_h_down.height), TextureManager.Instance.barra_h_down);
        
        if (UICamera != null)
        {
            // The camera is rendered after the two bars and before the labels, so its sprites lie
            // between them.
            UICamera.camera.Render();

            timerTTF.fontSize = (int)(GlobalData.Instance.timerFontSize * 1.3f);
            timerTTF.normal.textColor = new Color(0.22f, 0.232f, 0.238f);
            timerTTF.alignment = TextAnchor.MiddleCenter;
            // GUI rects measure y downward from the top, so the sprite's y is negated; the height
            // of 0.8 keeps the clock text in the upper part of the container.
            GUI.Label(new Rect(timerContainer.position.x, -timerContainer.position.y, timerContainer.width, timerContainer.height * 0.8f), timer.GetReadableTimeLikeClock(), timerTTF);

            ttf.fontSize = GlobalData.Instance.buttonFontSize;
            
            // The label is pushed down by 14% of the button height to sit inside the button
            // graphic.
            GUI.Label(new Rect(undoButton.position.x, -undoButton.position.y + undoButton.height * 0.14f, undoButton.width, undoButton.height), "ATRÁS", ttf);

            if (GlobalData.Instance.IS_SINGLE_PLAYER) 
                return;

            if (GlobalData.Instance.IS_DEMO) {
                GUI.Label(new Rect(0, -undoButton.position.y + undoButton.height * 0.14f, Screen.width, undoButton.height),
                          "Nivel: " + (levelIndex + 1), ttf);
                GUI.Label(new Rect(btnPrev.position.x, -btnPrev.position.y + btnPrev.height * 0.14f, btnPrev.width, undoButton.height),
                          "PREV", ttf);

                GUI.Label(new Rect(btnNext.position.x, -btnNext.position.y + btnNext.height * 0.14f, btnNext.width, undoButton.height),
                          "NEXT", ttf);
            }

            if (exitWindow.ventana != null) {

            }

            // Runs on every frame the UI camera exists, whether or not the exit window is open.
            exitWindow.DrawTexts();
        }
    }

    void ShowExitPrompt(string mensaje)
    {   
        GlobalData.Instance.idleByPrompt = true;
        // Prompt start time, read back by CalculateTimeToAdd.
        timeBeforePrompt = Time.realtimeSinceStartup;

        //Cierre de la ventana
        String[] cierre = new String[] { GlobalData.Instance.GetInterfaceValue("yes"), GlobalData.Instance.GetInterfaceValue("no") };
        String title = "Salir";
    }

    private void CalculateTimeToAdd(string button) {
        // The pressed button is matched by its localized text against the yes and no interface
        // values.
        if (button == GlobalData.Instance.GetInterfaceValue("yes")) {
            quitting = true;
            // Setting quitting first makes OnGUI draw only the black layer while the screen
            // changes.
            MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
        }
        else if (button == GlobalData.Instance.GetInterfaceValue("no")) {
            // Example: prompt opened at 120.0 s and answered at 125.5 s, so UpdateTimer receives
            // -5.5.
            float time = Time.realtimeSinceStartup - timeBeforePrompt;
            timer.UpdateTimer(-time);
        }
    }

}

/*
 * Shows a modal exit confirmation built from UIToolkit sprites and handles its two buttons.
 * Initialize creates the window and both buttons, wiring them to the same handler, which tells
 * them apart by reference. Accepting sets quitting, starts the switch to a launcher scene and
 * blanks both cameras, while OnGUI draws a black loading overlay as long as quitting is true;
 * cancelling tears the window down and deactivates the object. DrawTexts draws the button captions
 * and must run inside a GUI pass, because GUI.Label only works there.
 */
using UnityEngine;

public class CExitWindow : MonoBehaviour
{
	public UIToolkit atlas_1;
	public GUIStyle ttf;
	
	public UIStateSprite ventana;
	
	UIButton btnAceptar;
	UIButton btnCancelar;
	/// <summary>
	/// Set only by accepting; Initialize clears it, so reopening the window removes the loading
	/// overlay.
	/// </summary>
	public bool quitting = false;
	
	GameObject UICamera;

	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
	
	public void Initialize()
	{
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 1.0f);
		ventana = UIStateSprite.create(atlas_1, "ventana_salir.png", 0, 0);
		ventana.positionCenter();
		
		btnAceptar = UIButton.create(atlas_1, "btnSmallVerde.png", "btnSmallVerdeS.png", 0, 0);
		btnAceptar.parentUIObject = ventana;
		btnAceptar.positionFromCenter(0.2f, -0.2f);
		btnAceptar.scale = new Vector3(0.8f, 0.8f, 1.0f);
		btnAceptar.onTouchUpInside += btn_exit_pressed;
		
		btnCancelar = UIButton.create(atlas_1, "btnSmallRosa.png", "btnSmallRosaS.png", 0, 0);
		btnCancelar.parentUIObject = ventana;
		btnCancelar.positionFromCenter(0.2f, 0.2f);
		btnCancelar.scale = new Vector3(0.8f, 0.8f, 1.0f);
		btnCancelar.onTouchUpInside += btn_exit_pressed;
		
		UICamera = GameObject.Find("UICamera");
	
		quitting = false;
	}

	public void Destroy()
	{
		// Guard so a second call, or a call before Initialize, does nothing; all three sprites are
		// created and destroyed together.
		if(ventana == null)
			return;
		
		ventana.destroy();
		ventana = null;
		
		btnAceptar.destroy();
		btnAceptar = null;
		
		btnCancelar.destroy();
		btnCancelar = null;
	}
	
	void btn_exit_pressed(UIButton btn)
	{
		// sonido de botón
        SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 1.0f);
		
		if(btn == btnAceptar)
		{
			quitting = true;
			if(GlobalData.Instance.IS_DEMO)
			{
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
			}
			else
			{
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Launcher_Main");
			}
			Destroy();
			// A far clip plane of 0 makes both cameras draw no scene geometry, leaving only the
			// GUI overlay visible until the new scene loads.
			Camera.main.far = 0;
			GameObject uiCamera = GameObject.Find("UICamera");
			uiCamera.camera.far = 0;
			
		}
		else if(btn == btnCancelar)
		{
			Destroy();
			// Deactivating the object also stops OnGUI, so nothing of the window is drawn
			// afterwards.
			gameObject.SetActive(false);
		}
	}
	

    void OnGUI()
    {
        // A lower GUI.depth is drawn on top of OnGUI calls with a higher depth, so the overlay
        // covers other GUI.
        GUI.depth = -300;

		if(quitting)
		{
	       GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
			
	       // Centres the logo: on a 1280-pixel-wide screen a 512-pixel logo starts at x = 640 -
	       // 256 = 384.
	       GUI.DrawTexture(new Rect(Screen.width / 2f - TextureManager.Instance.logo.width / 2, Screen.height / 2f - TextureManager.Instance.logo.height / 2, TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
					
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.normal.textColor = Color.white;
			GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.6f, Screen.width * 0.6f, Screen.height * 0.1f), "Cargando...", ttf);
	       
		   return;
		}
    }
	
	public void DrawTexts()
    {
		if(quitting)
		{
			return;
		}
        // Both checks are needed: UICamera is only set by Initialize, and ventana is null after
        // Destroy, when the button references are gone too.
        if (UICamera != null && ventana != null)
        {
            ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.8f);
            ttf.normal.textColor = Color.black;
            // The sprite y coordinate is negated to give the top of the GUI rectangle.
            GUI.Label(new Rect(ventana.position.x, -ventana.position.y, ventana.width, ventana.height * 0.8f), GlobalData.Instance.GetInterfaceValue("msg_leave").ToUpper(), ttf);
			ttf.normal.textColor = Color.white;
			GUI.Label(new Rect(btnAceptar.position.x, -btnAceptar.position.y + btnAceptar.height * 0.1f, btnAceptar.width, btnAceptar.height), GlobalData.Instance.GetInterfaceValue("btn_accept").ToUpper(), ttf);
			GUI.Label(new Rect(btnCancelar.position.x, -btnCancelar.position.y + btnCancelar.height * 0.1f, btnCancelar.width, btnCancelar.height), GlobalData.Instance.GetInterfaceValue("btn_cancel").ToUpper(), ttf);
        }
    }
}

/*
 * Splash screen shown during loading. On Start it forces a portrait resolution, resets two
 * PlayerPrefs flags to 0 and sends a start analytics event. Each OnGUI call draws the background
 * stretched over the whole screen; once TextureManager has a logo, it also draws the logo centred
 * and a loading label below it.
 */
using UnityEngine;

public class CSplash : MonoBehaviour {

	public Texture2D fondo;
	public GUIStyle ttf;
	
	void Awake () {}
	
	// Use this for initialization
	void Start () {
		GlobalData.Instance.forzarResolucionPortrait();
		PlayerPrefs.SetInt("marketingweb", 0);
		PlayerPrefs.SetInt("regaloLoaded", 0);
		Game.trackEvent("AP_letris","AP_letris", "inicio_letris","inicio_letris", 0);
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnGUI(){
		
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),fondo);
		
		// The logo is set by CTextureGestor's loader coroutine, so it is null until that download
		// finishes and neither the logo nor the label appears before then.
		if(TextureManager.Instance.logo != null)
			GUI.DrawTexture(new Rect(Screen.width/2f - (TextureManager.Instance.logo.width/2),Screen.height/2f - (TextureManager.Instance.logo.height/2),TextureManager.Instance.logo.width, TextureManager.Instance.logo.height),TextureManager.Instance.logo);
		
		
		// The label is 70 percent of the shared timer font size, truncated to an int.
		ttf.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7f);
		ttf.alignment = TextAnchor.MiddleCenter;
	
		ttf.normal.textColor = Color.white;
		if(TextureManager.Instance.logo != null)
			GUI.Label(new Rect(Screen.width*0.2f,Screen.height*0.6f,Screen.width*0.6f,Screen.height*0.1f),"Cargando...",ttf);
	}
}

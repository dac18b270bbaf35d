/*
 * Persistent component that switches the app between portrait and landscape, then optionally loads
 * a scene. At Awake it registers itself on the MyScreenOrientation singleton, and every frame it
 * copies that singleton's portrait and landscape flags into Screen's autorotation settings.
 * ChangeToLandscape and ChangeToPortrait set those flags, pull the screen out of the opposite
 * orientation, and ask GlobalData for a matching resolution. They then start a coroutine that
 * waits one second, returns to AutoRotation, and loads the named scene unless the name is empty.
 */
using UnityEngine;
using System.Collections;

public class CScreenOrientation : MonoBehaviour {


	// Use this for initialization
	void Awake () {
		
		Initialize();
	}
	
	public void Initialize(){
		
		// DontDestroyOnLoad keeps this object alive across the scene loads its own coroutines
		// trigger, so the reference stored on the singleton keeps pointing at a live object.
		DontDestroyOnLoad(this.gameObject);
		MyScreenOrientation.Instance.Orientation = this;
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		Screen.autorotateToPortrait = MyScreenOrientation.Instance.portrait;
        Screen.autorotateToPortraitUpsideDown = MyScreenOrientation.Instance.portrait;
        Screen.autorotateToLandscapeLeft = MyScreenOrientation.Instance.landscape;
        Screen.autorotateToLandscapeRight = MyScreenOrientation.Instance.landscape;
		
	}
	
	
	public void ChangeToLandscape(string scene){
		
		MyScreenOrientation.Instance.landscape = true;
		MyScreenOrientation.Instance.portrait = false;
		
		// Only a portrait orientation is forced to LandscapeLeft; a device already in either
		// landscape side stays as it is.
		if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		
		GlobalData.Instance.forzarResolucionLandscape();
		
		
		StartCoroutine(LandscapeChange(scene));
		
	}
	
	IEnumerator LandscapeChange(string scene){
		yield return new WaitForSeconds(1);
		// After the wait, AutoRotation lets the device turn freely, but only within the autorotate
		// flags that Update keeps applying.
		Screen.orientation = ScreenOrientation.AutoRotation;
		if(scene != string.Empty)
			Application.LoadLevel(scene);
	}
	
	
	public void ChangeToPortrait(string scene){
		
		MyScreenOrientation.Instance.landscape = false;
		MyScreenOrientation.Instance.portrait = true;
		
		if(Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
			Screen.orientation = ScreenOrientation.Portrait;
		
		GlobalData.Instance.forzarResolucionPortrait();
		
		StartCoroutine(PortraitChange(scene));
		
	}
	
	
	IEnumerator PortraitChange(string scene){
		Debug.Log("PORTRAIT CHANGE");
		yield return new WaitForSeconds(1);
		Debug.Log("PORTRAIT CHANGE 1");
		Screen.orientation = ScreenOrientation.AutoRotation;
		Debug.Log("PORTRAIT CHANGE 2");
		if(scene != string.Empty){
			Debug.Log("PORTRAIT CHANGE 3 "+scene);
			Application.LoadLevel(scene);
			
			Debug.Log("PORTRAIT CHANGE 32");
		}
		Debug.Log("PORTRAIT CHANGE 4");
	}
	
	
	
}

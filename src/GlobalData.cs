/*
 * Lazily created singleton shared by the other components for settings, loaded word lists,
 * interface texts, font sizes and mode flags. Its methods wrap PlayerPrefs for the sound switch
 * and the per-game training counts. They also force fixed portrait or landscape resolutions chosen
 * from the screen's longer side, look up interface texts, and pass web and Twitter actions to
 * platform plugins. As a plain object with a private constructor and a static instance, it has no
 * Unity lifecycle and keeps its values for the life of the process.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalData : object {
	
	private static GlobalData instance = null;
	
	public CGlobalData Data{get;set;}
	public GameStates  gameState;
	public GameActions  gameAction;
	public string PullingServer = "http://localhost/";
	public string ServerURL = "http://wordgame.example/";
	
	public string acronymusHelpURL = "http://wordgame.example/help/juego_Entreno.html";
	public string caballosHelpURL = "http://wordgame.example/help/juego_Carrera.html";
	public string wordmatrixHelpURL = "http://wordgame.example/help/juego_Mosaico.html";
	public string laberintoHelpURL = "http://wordgame.example/help/juego_Laberinto.html";
	public string letrisHelpURL = "http://wordgame.example/help/juego_Letris.html";
	
	public string trainingHelpURL = "http://wordgame.example/help/Modo_Jugar_solo.html";
	public string torneoHelpURL = "http://wordgame.example/help/Modo_Torneo_diario.html";
	public string directoHelpURL = "http://wordgame.example/help/Modo_Jugar_en_directo.html";
	public string globalHelpURL = "http://wordgame.example/help/Modos_de_juego.html";
	
	public int cantidadEntrenamientosPorDefecto = 20;
	
	public bool AllLoaded;
	public bool versionIncompatible = true;
	
	public int version = 5;
	public int versionSamsung = 4;
	public int versionGoogle = 5;
	
	public ArrayList AleatoryWords;
	public ArrayList WM_Words;
	
	public TrainsTableEditor.TrainsTableroSet TrainsTableroSet; 
	
	public LevelsInfo AleatoryLevelInfo;
	
	public enum GameType { WordWipe = 1, Pelvilin = 2, WM = 3, Trains = 4, Letris = 5 }
	public global::GameType gameType;
	
	public bool idleByPrompt;
	
	public bool CAMBIOS_APROBADOS = true;

	public bool IS_SAMSUNG = true; // control de lo de samsung
	
	public Dictionary<string, string> interfaceDictionary;
	
	public int timerFontSize;
	public int buttonFontSize;
	public int powerUpFontSize;
	public int menuButtonFontSize;
	public int bigNickName;
	
	public bool IS_DEMO;
	public bool IS_SINGLE_PLAYER;
	public bool IS_PUBLIC_GAME;
	
	public Color colorTextoBoton = new Color(0.22f,0.232f,0.238f);
	
	public bool IS_TOUCH_SCREEN;
	public Language language;
	
	public AudioClip buttonSound;
	
	public bool startInShop;
	
	public int entrenamientosLeft;
	
	public bool hasConnection;
	
	public bool singleGamePaused;
	
	
	private GlobalData(){}
	
	public static GlobalData Instance{
		get{
			if(instance==null)
				instance = new GlobalData();
			
			return instance;    
		}        

	}
	
	/// <summary>
	/// Stretches the bar along X to the screen width only when the bar is narrower; a wider bar is
	/// left unscaled.
	/// </summary>
	public  static void fitScreenWidth(UIStateSprite barraSuperior){
		
		if(barraSuperior.width < Screen.width){
			barraSuperior.scale = new Vector3(Screen.width/barraSuperior.width,1f,1f);
		}
			
		
	}

	public void openWeb(string url){
		
		
			IGUnityBridge.openWeb(url);
		
		
	}

	public void sendByTwitter(string text){
		// When not logged in, only the login dialog is shown and the text is not posted; the
		// caller must send it again after login.
		if(!TwitterAndroid.isLoggedIn()){
			TwitterAndroid.showLoginDialog();
		}else{
			
			// One fixed short link in the text is swapped for another before posting.
			text = text.Replace("http://bit.ly/13bKeDu","http://bit.ly/11L6pfE");
			 
			TwitterAndroid.postUpdate(text);
			EtceteraAndroid.showAlert("Information",@"El twit se ha enviado con éxito.","Ok");
		}
		
	}

	/// <summary>
	/// Always reports Twitter as available.
	/// </summary>
	public bool isTwitterEnabled(){
		
		return true;
	}
	
	/// <summary>
	/// The longer screen side picks one of three fixed full-screen resolutions: 2048 or more gives
	/// 1536x2048, 960 or more gives 640x960, otherwise 320x480. For example, a 1280x800 screen
	/// becomes 640x960.
	/// </summary>
	public void forzarResolucionPortrait(){
		int size = Screen.width;
		if(size < Screen.height)
			size = Screen.height;
		
		if(size >= 2048){
			Screen.SetResolution(1536, 2048, true);
		}else if(size >= 960){
			Screen.SetResolution(640, 960, true);
		}else{
			Screen.SetResolution(320, 480, true);
		}
	}
	
	/// <summary>
	/// Uses the same thresholds as the portrait version with width and height swapped, so a
	/// 1280x800 screen becomes 960x640.
	/// </summary>
	public void forzarResolucionLandscape(){
		int size = Screen.width;
		if(size < Screen.height)
			size = Screen.height;
		
		if(size >= 2048){
			Screen.SetResolution(2048, 1536, true);
		}else if(size >= 960){
			Screen.SetResolution(960, 640, true);
		}else{
			Screen.SetResolution(480, 320, true);
		}
	}

	/// <summary>
	/// Joins entries with ", ": an empty list gives "", and a single entry is returned unchanged.
	/// </summary>
	public string GetCommaSeparatedString(ArrayList list){
		
		string s = "";
		
		for(int i = 0; i < list.Count; i++){
			if(i == 0)
				s = list[i] as string;
			else
				s = s+", "+(string)list[i];
			
		}
		
		return s;
		
	}
	
	/// <summary>
	/// interfaceDictionary must already be filled by the words loader; a missing key returns the
	/// literal text "null", not a null reference.
	/// </summary>
	public string GetInterfaceValue(string key){
		
		if(interfaceDictionary.ContainsKey(key))
			return interfaceDictionary[key];
		
		return "null";
		
	}


	
	
	
	/// <summary>
	/// Always returns "android".
	/// </summary>
	public string platform() {
			return "android";
	}

	/// <summary>
	/// Sounds default to on, because a missing "sounds" key reads as 1.
	/// </summary>
	public bool isSoundsActive(){
		if(PlayerPrefs.GetInt("sounds",1)==1) return true;
		return false;
	}

	public void setSoundsActive(bool a){
		if(a)
			PlayerPrefs.SetInt("sounds",1);
		else
			PlayerPrefs.SetInt("sounds",0);
		
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Starts from the stored count rather than the field, defaulting to 50 when nothing has been
	/// saved, then adds num and saves. For example, a first call with 5 stores 55.
	/// </summary>
	public void AddEntrenamiento(int num){
		entrenamientosLeft = PlayerPrefs.GetInt("entrenamientosLeft",50);
		entrenamientosLeft += num;
		
		PlayerPrefs.SetInt("entrenamientosLeft",entrenamientosLeft);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Each per-game training count defaults to 10 when it has never been stored.
	/// </summary>
	public int getCantidadDeEntrenamientosDeCarrera(){
		return PlayerPrefs.GetInt("caballosEntrenamiento",10);

	}
	public int getCantidadDeEntrenamientosDeLetris(){
		return PlayerPrefs.GetInt("letrisEntrenamiento",10);
		
	}
	public int getCantidadDeEntrenamientosDeLaberinto(){
		return PlayerPrefs.GetInt("laberintoEntrenamiento",10);
		
	}
	public int getCantidadDeEntrenamientosDeMosaico(){
		return PlayerPrefs.GetInt("mosaicoEntrenamiento",10);
		
	}

	public void setCantidadDeEntrenamientosCarrera(int n){
	
		PlayerPrefs.SetInt("caballosEntrenamiento",n);
		PlayerPrefs.Save();
		
	}
	public void setCantidadDeEntrenamientosLetris(int n){
		PlayerPrefs.SetInt("letrisEntrenamiento",n);
		PlayerPrefs.Save();
		
	}
	public void setCantidadDeEntrenamientosLaberinto(int n){
		PlayerPrefs.SetInt("laberintoEntrenamiento",n);
		PlayerPrefs.Save();
		
	}
	public void setCantidadDeEntrenamientosMosaico(int n){
		PlayerPrefs.SetInt("mosaicoEntrenamiento",n);
		PlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Returns Unity's device unique identifier.
	/// </summary>
	public string GetMacAddress(){
		return SystemInfo.deviceUniqueIdentifier;
	}

}

/// <summary>
/// Level progress for a game, built either from a level set, with currentLevel starting at 1, or
/// from a list of level data, with currentLevel starting at 0; maxLevels is stored as given.
/// </summary>
public class LevelsInfo{
	
	public int currentLevel;
	public int maxLevels;
	public ArrayList levelsData;
	public LevelsStructure.LevelSet levelSet;
	
	public LevelsInfo(LevelsStructure.LevelSet levelSet, int maxLevels){
		this.levelSet =levelSet;
		this.maxLevels = maxLevels;
		
		this.currentLevel = 1;
	}
	
	public LevelsInfo(ArrayList levelsData, int maxLevels){
		this.levelsData = levelsData;
		this.maxLevels = maxLevels;
		this.currentLevel = 0;
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Bootstrap object: copies its inspector values into GlobalData and drives the loading steps
/// through NextLoadingStep.
/// </summary>
public class CGlobalData : MonoBehaviour
{
	/// <summary>
	/// Referencia al componente que gestiona la orientación de pantalla
	/// </summary>
	public CScreenOrientation screenOrientation;
	/// <summary>
	/// Referencia al componente que gestiona las letras disponibles en los diferentes idiomas
	/// </summary>
	public CWordsLoader wordsLoader;
	/// <summary>
	/// Referencia al componente que gestiona las tablas de juego disponibles
	/// </summary>
	public CLevelsLoader levelsLoader;
	/// <summary>
	/// Referencia al componente que gestiona las texturas del juego
	/// </summary>
	public CTextureGestor textureLoader;
	/// <summary>
	/// Enumerado que representa el estado actual de carga del juego
	/// </summary>
	public SLoadingStates loadingState;
	/// <summary>
	/// Ruta del servidor del pulling
	/// </summary>
	public string PullingServer= "http://localhost/";
	/// <summary>
	/// Ruta base del servidor del juego
	/// </summary>
	public string ServerURL = "http://game-server.example/";
	public int timerFontSize = 0;
	public int buttonFontSize = 0;
	public int powerUpFontSize = 0;
	public int menuButtonFontSize = 0;
	public int bigNickName = 0;
	public CPulling pullingObject;
	
	public bool CAMBIOS_APROBADOS = true;
	
	public bool IS_DEMO = false;
	public bool IS_SINGLE_PLAYER = false;
	public bool IS_PUBLIC_GAME = false;
	public bool IS_TOUCH_SCREEN = false;
	
	public AudioClip buttonSound;
	
	public bool IS_SAMSUNG = true;
	
	public Google gaGB;
	
	void OnApplicationPause(bool paused)
	{
		if(!paused) // Se entra en nuestra aplicación hay que actualizar los puntos
		{
			// recuperar tapPoints
			TapjoyPlugin.GetTapPoints();
		}
	}
	void Start ()
	{
		// Keeps gaGB alive across scene loads.
		DontDestroyOnLoad(gaGB);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		GlobalData.Instance.PullingServer = PullingServer;
		GlobalData.Instance.ServerURL = ServerURL;
		GlobalData.Instance.Data = this;
		
		GlobalData.Instance.ServerURL = ServerURL;
		GlobalData.Instance.IS_DEMO = IS_DEMO;
		GlobalData.Instance.IS_SINGLE_PLAYER = IS_SINGLE_PLAYER;
		GlobalData.Instance.IS_PUBLIC_GAME = IS_PUBLIC_GAME;
		GlobalData.Instance.IS_TOUCH_SCREEN = IS_TOUCH_SCREEN;
		GlobalData.Instance.IS_SAMSUNG = IS_SAMSUNG;
		GlobalData.Instance.CAMBIOS_APROBADOS = CAMBIOS_APROBADOS;
		
		GlobalData.Instance.buttonSound = buttonSound;
		
		StartCoroutine(Go());
	}
	
	IEnumerator Go()
	{
		// Waits one frame. When this scene is entered again after loading has finished, AllLoaded
		// skips the whole setup.
		yield return 1;	
		if(!GlobalData.Instance.AllLoaded)
		{
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait(string.Empty);
			StartCoroutine(Initialize());
		}
	}
	
	void Update ()
	{
		
	}
	
	IEnumerator Initialize()
	{
		yield return new WaitForSeconds(0.01f);
		// Font sizes are set up for screens of 2048 or more. They are halved from 960 to 2047 and
		// quartered below 960, with integer division: 50 becomes 25 or 12.
		if(Screen.width >= 2048 || Screen.height >= 2048)
		{
		}
		else if(Screen.width >= 960 || Screen.height >= 960)
		{
			timerFontSize = timerFontSize / 2;
			buttonFontSize = buttonFontSize / 2;
			powerUpFontSize = powerUpFontSize / 2;
			menuButtonFontSize = menuButtonFontSize / 2;
			bigNickName = bigNickName / 2;
		}
		else
		{
			timerFontSize = timerFontSize / 4;
			buttonFontSize = buttonFontSize / 4;
			powerUpFontSize = powerUpFontSize / 4;
			menuButtonFontSize = menuButtonFontSize / 4;
			bigNickName = bigNickName / 4;
		}
		GlobalData.Instance.timerFontSize = timerFontSize;
		GlobalData.Instance.buttonFontSize = buttonFontSize;
		GlobalData.Instance.powerUpFontSize = powerUpFontSize;
		GlobalData.Instance.menuButtonFontSize = menuButtonFontSize;
		GlobalData.Instance.bigNickName = bigNickName;
		
		#region Inicialización preloading level
		// Starts the chain only from LoadWords. Each loader calls NextLoadingStep when it
		// finishes.
		if(loadingState == SLoadingStates.LoadWords)
		{
			wordsLoader.Initialize();
		}
		#endregion
	}
	
	public void NextLoadingStep()
	{
		// Relies on the declaration order of SLoadingStates. Each call moves one value forward,
		// and values without a branch do nothing.
		loadingState++;
		if(loadingState == SLoadingStates.LoadLevels)
		{
			levelsLoader.Initialize();
		}
		else if(loadingState == SLoadingStates.LoadTextures)
		{
			textureLoader.Initialize();
		}else if(loadingState == SLoadingStates.EndLoading)
		{
			// AllLoaded makes Go skip setup on later visits to this scene.
			GlobalData.Instance.AllLoaded = true;
			EtceteraAndroid.initTTS();
			
			// si es juego en solitario puede que tengamos que buscar nick
			if(GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				pullingObject.Initialize();
				if(GlobalData.Instance.IS_PUBLIC_GAME)
				{
					Application.LoadLevel("Select_NumUser");
				}
				else
				{
					Application.LoadLevel("Single_Game");
				}
			}
			else if(GlobalData.Instance.IS_DEMO)
			{
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
			}
			else
			{
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Launcher_Main");
			}
		}
	}
	
}

/*
 * Reacts when the app resumes, in multiplayer games that are not training. If the pause came from
 * an alert (idleByPrompt), resuming just clears that flag; otherwise it clears the saved letters
 * in the letters scene and either shows the final screen or sends the player back to
 * Launcher_Main. Demo builds only clear the flag.
 */
using UnityEngine;

public class CFocusLost : MonoBehaviour
{
	public bool isLetrisScene = false;
	public bool isFinalScene = false;
	public CFinalGameScreen finalScreen;
	
	void OnApplicationPause(bool pause)
	{
		Debug.Log("**** OnApplicationPause(bool pause)");
		if(GlobalData.Instance.IS_SINGLE_PLAYER)
			return;
		if(GlobalData.Instance.gameType == GameType.Entrenamiento)
			return;
		
		if(GlobalData.Instance.IS_DEMO)
		{
			if(!pause && GlobalData.Instance.idleByPrompt)
			{
				GlobalData.Instance.idleByPrompt = false;
			}
		}
		else
		{
			if(!pause && !GlobalData.Instance.idleByPrompt)
			{
				// borramos las letras que pudieramos tener del ultimo juego
				if(isLetrisScene) 
				{
					PlayerPrefs.SetString("letrasUltimoLetris", string.Empty);
					PlayerPrefs.Save();
				}
				// tambien si estamos en fin de juego
				
				if(isFinalScene)
				{
					// The final screen is shown before this object deactivates itself, since
					// deactivation ends this component's work in the scene.
					finalScreen.gameObject.SetActive(true);
					finalScreen.Initialize(false);
					GetComponent<CFinalRound>().Destroy();
					gameObject.SetActive(false);
				}
				else
				{
					if(Application.loadedLevelName != "Launcher_Main")
					{
						MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Launcher_Main");
					}
				}
			}
			else if(!pause && GlobalData.Instance.idleByPrompt)
			{
				GlobalData.Instance.idleByPrompt = false;
			}
		}
	}
}

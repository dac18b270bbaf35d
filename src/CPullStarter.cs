/*
 * Turns remote commands into local actions. Each frame it takes at most one queued order from the
 * pulling object started in Start, and parses it as id%name%board%params. Commands write the
 * board, time and load flags to PlayerPrefs, record the order id as executed, and switch to the
 * matching game scene. Meanwhile OnGUI covers the screen with a logo.
 */
using UnityEngine;

public class CPullStarter : MonoBehaviour 
{
	CPulling pullingObject;
	public Texture2D logo;
	public Texture2D fondoLogo;
	private bool loading = false;
	// Use this for initialization
	void Start () 
	{
		GameObject pulling = GameObject.Find("PullingObject");
		
		pullingObject = pulling.GetComponent("CPulling") as CPulling;
		
		pullingObject.StartPulling();
	}
	
	// Update is called once per frame
	void Update () 
	{
		ProcessOrder(pullingObject.GetNewOrder());
	}
	
	void ProcessOrder( string order )
	{
		// An empty string is what GetNewOrder returns when the queue is empty.
		if(order == string.Empty)
			return;
		
		string[] commands = order.Split('%');
		
		int orderID = int.Parse(commands[0]);
		string comand = commands[1].ToString().ToLower();
		string board = commands[2];
		string paramsS = commands[3];
		int idGame = 0;
		int curTime = 0;

		// Reset zeroes the stored order id and pauses polling for five seconds; it does not mark
		// this order as executed.
		if( comand == "reset" )
		{
			PlayerPrefs.SetInt("pullingOrder", 0);
			PlayerPrefs.Save();
			
			pullingObject.PausePullingforReset();
			return;
		}
		else if(comand == "loadlastword")
		{
			PlayerPrefs.SetFloat("loadtime", Time.realtimeSinceStartup);
			string lastBoard = PlayerPrefs.GetString("tEstadoTableroAntesDeWordValid");
			
			// A saved board is reused only if it has exactly 36 characters; anything else is
			// replaced with the fixed default board string.
			if(lastBoard.Length == 36)
				PlayerPrefs.SetString("singleTablero", lastBoard);
			else
				PlayerPrefs.SetString("singleTablero", "000000000000000000000000000000000000");

			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
			
			pullingObject.SetLastOrderExecuted(orderID);
			return;
		}
		else if(comand == "checkboard")
		{
			PlayerPrefs.SetInt("loadedCeckboard", 1);
			PlayerPrefs.SetFloat("loadtime", Time.realtimeSinceStartup);
			string lastBoard = PlayerPrefs.GetString("checkboard");
			
			if(lastBoard.Length == 36)
				PlayerPrefs.SetString("singleTablero", lastBoard);
			else
				PlayerPrefs.SetString("singleTablero", "000000000000000000000000000000000000");
			
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
			
			pullingObject.SetLastOrderExecuted(orderID);
			return;
		}
		else if(comand == "loadgame")
		{
			PlayerPrefs.SetFloat("loadtime", Time.realtimeSinceStartup);
			
			// Params hold two space-separated key=value pairs, the game id first and then the
			// time: "a=5 b=120" gives idGame 5 and curTime 120.
			string[] val = paramsS.Split(' ');
			string[] idg = val[0].ToString().Split('=');
			string[] time = val[1].ToString().Split('=');
			
			
			idGame = int.Parse(idg[1]);
			curTime = int.Parse(time[1]);
			
			pullingObject.SetLastOrderExecuted(orderID);
		}
		else
		{
			pullingObject.SetLastOrderExecuted(orderID);
			return;
		}
		
		if(idGame == 5)
		{
			// For game 5, a board starting with '1' restores the last saved letters instead of
			// using the sent board.
			if(board.Length > 0 && board[0] == '1')
			{
				string previous = PlayerPrefs.GetString("tUltimasLetras");
				if(previous.Length == 36)
					PlayerPrefs.SetString("singleTablero", previous);
				else
					PlayerPrefs.SetString("singleTablero", "000000000000000000000000000000000000");
			}
			else
				PlayerPrefs.SetString("singleTablero", board);
			PlayerPrefs.SetInt("singleTime", curTime);
		}
		else
		{
			PlayerPrefs.SetString("singleTablero", board);
		PlayerPrefs.SetInt("singleTime", curTime);
		}
		
		
		// On touch screens only game 2 changes scene, and public games never launch game 5; the
		// board and time are still stored first.
		if(GlobalData.Instance.IS_TOUCH_SCREEN && idGame != 2)
			return;
		
		if(GlobalData.Instance.IS_PUBLIC_GAME && idGame == 5)
			return;

		loading = true;
		Debug.Log("CAMBIA DE ESCENA");
		
		switch(idGame)
		{
		case 1: 
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
			break;
		case 2:
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
			break;
		case 3:	
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
			break;
		case 4:
			MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
			break;
		case 5:
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
			break;
		}
		
		
		

	}
	
	void OnGUI()
	{
		GUI.depth = -100;
		float scale = 0.7f;

		if(GlobalData.Instance.IS_TOUCH_SCREEN)
			scale = 1;

		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), fondoLogo);
		// The logo fits a centred box 70% of the screen size, or full size on touch screens: on
		// 1000×600 that is 700×420 at (150, 90).
		GUI.DrawTexture(new Rect(Screen.width/2f - (Screen.width*scale)/2,Screen.height/2f - (Screen.height*scale)/2,Screen.width*scale,Screen.height*scale), logo, ScaleMode.ScaleToFit);
	}
}

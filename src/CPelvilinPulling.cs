/*
 * In single-player mode, this component reads a text order from a CPulling object every frame and
 * acts on it: it starts a game, loads a board and changes scene by game type, shows the blank
 * single-game scene, or resets. In any other mode it destroys its own GameObject at Start. It also
 * posts the round's result to the pulling server, sending either the found words or "." on a loss.
 * It keeps posting until the reply is neither empty nor "NO", and processingCall stays true while
 * a request is in flight.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CPelvilinPulling : MonoBehaviour {

	/********************* VARIABLES ********************************/			
	
	CPulling pullingObject;
	/// <summary>
	/// Set to true when SendInput builds a request, and back to false as soon as ProcessResponse
	/// receives any reply.
	/// </summary>
	public bool processingCall;
	public bool failed;
	
	/********************* UNITY METHODS ********************************/
	private void Start() {
		// Disabling the component and destroying the object outside single player means Update
		// never runs with pullingObject still unassigned.
		if (GlobalData.Instance.IS_SINGLE_PLAYER) {
			Initialize();
		} else {
			enabled = false;
			Destroy(gameObject);
		}
	}
	
	private void Update() {
		// Runs every frame; an empty string from GetNewOrder means there is no pending order and
		// ProcessOrder returns at once.
		ProcessOrder(pullingObject.GetNewOrder());
	}

	/********************* METHODS ********************************/
	private void Initialize() {
		// Found by name, so a scene without an object called "PullingObject" leaves pullingObject
		// null and Update fails.
		GameObject o = GameObject.Find("PullingObject");
		pullingObject = o.GetComponent("CPulling") as CPulling;
	}
	
	private void ProcessOrder(string order) {
		if (order == string.Empty) return;
		
		// Fields are separated by '%': an integer order number, then the order name (compared in
		// lowercase), then extra fields for loadgame. Example "7%LoadGame%<xml>%x=2 y=90" gives
		// number 7, orderName "loadgame", board XML in par[2] and "x=2 y=90" in par[3].
		string[] par = order.Split("%"[0]);
		
		int number = int.Parse(par[0]);
		string orderName = par[1].ToString().ToLower();
		// The order number is recorded before dispatch, so unrecognised names are also marked as
		// executed.
		pullingObject.SetLastOrderExecuted(number);
		
		if (orderName == "startgame") {
			PelvilinTablero.Instance.tablero.StartSingleGame();
		} else if (orderName == "loadgame") {
			string tableInfo = par[2];
			string aux = par[3];
				// par[3] holds two space-separated key=value pairs whose keys are ignored; only
				// the part after '=' is parsed, so "x=2 y=90" gives gameType 2 and gameTime 90.
				string[] splitted = aux.Split(' ');
				string[] auxgameType = splitted[0].ToString().Split('=');
				string[] auxgameTime = splitted[1].ToString().Split('=');
				int gameType = int.Parse(auxgameType[1]);
				int gameTime = int.Parse(auxgameTime[1]);
				// The loaded scene reads these keys back: CPelvilinTablero reads "singleTablero"
				// in DrawConcursoMap and "singleTime" in Start and startimer.
				PlayerPrefs.SetString("singleTablero", tableInfo);
				PlayerPrefs.SetInt("singleTime", gameTime);
			// On touch screens every type except 2 goes to "Single_Game" instead of its own scene;
			// in public games type 5 does the same.
			if (GlobalData.Instance.IS_TOUCH_SCREEN && gameType != 2) {
				Application.LoadLevel("Single_Game");
				return;
			}
			if (GlobalData.Instance.IS_PUBLIC_GAME && gameType == 5) {
				Application.LoadLevel("Single_Game");
				return;
			}
			// A gameType outside 1 to 5 matches no case, so no scene change happens.
			switch (gameType) {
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

		} else if (orderName == "blackscreen") {
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Single_Game");
		}
		else if (orderName == "reset") {
			// Resets the stored order counter to 0 and saves at once, then pauses pulling before
			// returning to the single-game scene.
			PlayerPrefs.SetInt("pullingOrder", 0);
			PlayerPrefs.Save();
			pullingObject.PausePullingforReset();
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Single_Game");
		}
	}
	
	/********************* PIDE LA INFO PARA MANDAR ********************************/
	public void SendPublicInput(bool win) {
		StartCoroutine(SendInput(win));
	}
	  
	/// <summary>
	/// The win flag is passed on to ProcessResponse, so each retry sends the same kind of result.
	/// </summary>
	IEnumerator SendInput(bool win) {
		processingCall = true;
		WWWForm form = new WWWForm();
		form.AddField("numJugador", PlayerPrefs.GetInt("idPublicPlayer"));
		string texto = string.Empty;
		if (win) {
			// On a win the words are joined with "#", for example ["casa","perro"] becomes
			// "casa#perro". singleWords must hold at least one entry because index 0 is read
			// directly.
			texto = (string)PelvilinTablero.Instance.tablero.singleWords[0];
			for (int i = 1; i < PelvilinTablero.Instance.tablero.singleWords.Count; i++) {
				texto += "#" + (string)PelvilinTablero.Instance.tablero.singleWords[i];
			}
		} else {
			texto = ".";			
		}
		
		form.AddField("texto", texto);
		WWW call = new WWW(GlobalData.Instance.PullingServer + "fenlavia_sendcommand.php", form);
		yield return call;
		ProcessResponse(call.text, win);
	 }
	 
	private void ProcessResponse(string data, bool win) {
		processingCall = false;

		Debug.Log("data: " + data);
		// An empty reply or "NO" starts a fresh SendInput with no retry limit; any other reply
		// ends the exchange.
		if (data == string.Empty) {
			StartCoroutine(SendInput(win));	
		} else if (data == "NO") {
			StartCoroutine(SendInput(win));	
		}
	}



}

/*
 * Polls a remote order queue in single-player mode and runs each order on the train board or by
 * loading a scene, and posts player input back to the server. Update passes every order from
 * CPulling to ProcessOrder each frame, and SendPublicInput posts a form, resending it until the
 * server answers with something other than empty or NO.
 */
using System;
using System.Collections;
using UnityEngine;

public class CTrainsPulling : MonoBehaviour
{
	private CPulling pullingObject;

	public bool processingCall;

	public bool failed;

	private void Start()
	{
		// Outside single-player mode the component removes itself, so Update never runs without
		// pullingObject.
		if (GlobalData.Instance.IS_SINGLE_PLAYER)
		{
			Initialize();
		}
		else
		{
			base.enabled = false;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Update()
	{
		// GetNewOrder is polled every frame; an empty string means there is nothing to run.
		ProcessOrder(pullingObject.GetNewOrder());
	}

	private void Initialize()
	{
		GameObject gameObject = GameObject.Find("PullingObject");
		pullingObject = (gameObject.GetComponent("CPulling") as CPulling);
	}

	private void ProcessOrder(string order)
	{
		if (!(order == string.Empty))
		{
			// Orders are '%'-separated: number, command, payload and a field of space-separated
			// key=value pairs read by position, so "7%undo%%a=X b=2" calls AutomaticUndo("X", 2).
			string[] array = order.Split("%"[0]);
			int num = int.Parse(array[0]);
			string text = array[1].ToString().ToLower();
			// The order number is recorded before the command runs, including unrecognised
			// commands.
			pullingObject.SetLastOrderExecuted(num);
			Debug.Log("PROCESS ORDER");
			if (text == "startgame")
			{
				Debug.Log("START GAME PULLING");
				TrainsTablero.Instance.Tablero.StartSinglePlayer();
				return;
			}
			if (text == "undo")
			{
				string[] array2 = array[3].ToString().Split(' ');
				string[] array3 = array2[0].ToString().Split('=');
				string[] array4 = array2[1].ToString().Split('=');
				TrainsTablero.Instance.Tablero.AutomaticUndo(array3[1], int.Parse(array4[1]));
				return;
			}
			if (text == "wordvalid")
			{
				string[] array5 = array[3].ToString().Split(' ');
				string[] array6 = array5[0].ToString().Split('=');
				string[] array7 = array5[1].ToString().Split('=');
				TrainsTablero.Instance.Tablero.AutomaticAddWord(array6[1], int.Parse(array7[1]));
				return;
			}
			if (text == "loadgame")
			{
				string str = array[2];
				string s = array[3];
				string[] array8 = s.Split(' ');
				string[] array9 = array8[0].ToString().Split('=');
				string[] array10 = array8[1].ToString().Split('=');
				// The first value picks the game scene and the second is saved as singleTime, so
				// "x=4 y=90" opens Trains_Game in landscape with 90 stored.
				int num2 = int.Parse(array9[1]);
				int num3 = int.Parse(array10[1]);
				PlayerPrefs.SetString("singleTablero", str);
				PlayerPrefs.SetInt("singleTime", num3);
				// A public game with game 5 loads Single_Game directly instead of Letris_Game.
				if (GlobalData.Instance.IS_PUBLIC_GAME && num2 == 5)
				{
					Application.LoadLevel("Single_Game");
					return;
				}
				switch (num2)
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
				return;
			}
			if (text == "blackscreen")
			{
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Single_Game");
				return;
			}
			if (text == "reset")
			{
				// Resets the stored order counter to zero and pauses pulling before returning to
				// Single_Game.
				PlayerPrefs.SetInt("pullingOrder", 0);
				PlayerPrefs.Save();
				pullingObject.PausePullingforReset();
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Single_Game");
			}
		}
	}

	public void SendPublicInput(string text, bool win)
	{
		StartCoroutine(SendInput(text, win));
	}

	/// <summary>
	/// processingCall is true while the form is posted; win becomes OK or NO in the form.
	/// </summary>
	private IEnumerator SendInput(string text, bool win)
	{
		processingCall = true;
		WWWForm form = new WWWForm();
		form.AddField("numJugador", PlayerPrefs.GetInt("idPublicPlayer"));
		string _texto = text;
		form.AddField("texto", _texto);
		if (win)
		{
			form.AddField("OK", "OK");
		}
		else
		{
			form.AddField("OK", "NO");
		}
		WWW call = new WWW(GlobalData.Instance.PullingServer + "fenlavia_sendcommand.php", form);
		yield return call;
		ProcessResponse(call.text, _texto, win);
	}

	private void ProcessResponse(string data, string texto, bool win)
	{
		processingCall = false;
		Debug.Log("data: " + data);
		// An empty or NO reply resends the same text and result; any other reply ends the
		// exchange.
		if (data == string.Empty)
		{
			StartCoroutine(SendInput(texto, win));
		}
		else if (data == "NO")
		{
			StartCoroutine(SendInput(texto, win));
		}
	}
}

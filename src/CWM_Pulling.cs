/*
 * Runs only in single-player games, where it reads one order per frame from a CPulling component
 * and carries it out; in other games it removes its own object. Orders are '%'-separated text with
 * an order number first and an action second, and each handled action reports that number back
 * through SetLastOrderExecuted. A loadgame order saves the board, the round time and its own
 * arrival time in PlayerPrefs, then opens a scene. A later startgame order waits until a few
 * seconds have passed since that arrival before starting the board's round. SendPublicInput posts
 * a round's result and resends it until the reply is neither empty nor NO.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CWM_Pulling : MonoBehaviour 
{
    CPulling pullingObject;
    public bool processingCall = false;
    public bool failed = false;

    //-------------------------------------------------------------------
	void Start () 
    {
        if (GlobalData.Instance.IS_SINGLE_PLAYER)
        {
            Initialize();
        }
        else
        {
            enabled = false;
            // Disabling first keeps Update from running for the rest of this frame, since Destroy
            // only takes effect after the current update loop.
            Destroy(this.gameObject);
        }
	}

    //-------------------------------------------------------------------
    void Update()
    {
        ProcessOrder(pullingObject.GetNewOrder());
    }

    //-------------------------------------------------------------------
    void Initialize()
    {
        GameObject go = GameObject.Find("PullingObject");
        pullingObject = go.GetComponent("CPulling") as CPulling;
    }

    //-------------------------------------------------------------------
    bool ejecutando = false;
    /// <summary>
    /// Waits until margen seconds of real time have passed since the stored loadtime, then reports
    /// the order and starts the round; with loadtime 10.0 and a margin of 4, the round starts once
    /// realtimeSinceStartup reaches 14.0. The order number is reported only after the wait, and
    /// ejecutando keeps ProcessOrder from starting a second wait meanwhile.
    /// </summary>
    IEnumerator testStart(int numOrder)
    {
        if (!ejecutando)
        {
            ejecutando = true;
            float t = PlayerPrefs.GetFloat("loadtime", 0);
            // A load time later than now was stored in an earlier session, whose clock is not this
            // one.
            if (t > Time.realtimeSinceStartup)
                t = 0;
            float margen = 5f;
            // Single-player rounds outside public games wait 4 seconds; public games keep 5.
            if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
            {
                margen = 4f;
            }
            while ((Time.realtimeSinceStartup - t) < margen)
            {
                yield return null;
            }

            pullingObject.SetLastOrderExecuted(numOrder);
            WMTablero.Instance.Tablero.StartSingleGame();
            ejecutando = false;
        }
    }

    //-------------------------------------------------------------------
    void ProcessOrder(string order)
    {
        if (order == string.Empty)
        {
            return;
        }
        // For example, 12%loadgame%BOARD%type=3 time=60 gives order 12, action loadgame, the board
        // text in words[2] and the space-separated key=value pairs in words[3].
        string[] words = order.Split('%');
        int numOrder = int.Parse(words[0]);
        string action = words[1].ToString().ToLower();
        if (action == "startgame")
        {
            if (!ejecutando)
            {
                StartCoroutine(testStart(numOrder));
            }
            
        }
        else if (action == "wordvalid")
        {
            pullingObject.SetLastOrderExecuted(numOrder);
            // Only the value of the first key=value pair in words[3] is used as the word: w=CASA
            // gives CASA.
            string[] param = words[3].ToString().Split(' ');
            string[] palabralarga = param[0].ToString().Split('=');

            // Public games acknowledge the order but do not run the automatic check.
            if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
            {
                WMTablero.Instance.Tablero.AutomaticCheckWord(palabralarga[1]);
            }

        }
        else if (action == "loadgame")
        {
            pullingObject.SetLastOrderExecuted(numOrder);

            //Guardamos el tiempo en el que recibimos el mensaje
            PlayerPrefs.SetFloat("loadtime", Time.realtimeSinceStartup);

            string tablero = words[2];
            string details = words[3];
            string[] chainParameters = details.Split(' ');
            string[] cpType = chainParameters[0].ToString().Split('=');
            string[] cpTime = chainParameters[1].ToString().Split('=');

            int type = int.Parse(cpType[1]);
            // With type=4 time=90, the time 90 is saved for the board and type 4 opens its scene
            // in landscape.
            int timer = int.Parse(cpTime[1]);

            PlayerPrefs.SetString("singleTablero", tablero);
            // CWM_Tablero reads singleTime back in Start and StartSingleGame to set its timer.
            PlayerPrefs.SetInt("singleTime", timer);

            //Cargamos la escena
            if (GlobalData.Instance.IS_PUBLIC_GAME && type == 5)
            {
                Application.LoadLevel("Single_Game");
                return;
            }

            // Types 1, 3 and 5 open in portrait, 2 and 4 in landscape; any other type saves its
            // values and opens nothing.
            switch (type)
            {
                case 1: MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
                        break;
                case 2: MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
                        break;
                case 3: MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
                        break;
                case 4: MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
                        break;
                case 5: MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
                        break;
            }
        }
        else if (action == "blackscreen")
        {
            pullingObject.SetLastOrderExecuted(numOrder);
            Application.LoadLevel("Single_Game");
        }
		else if (action == "reset")
		{
			pullingObject.SetLastOrderExecuted(numOrder);
			// The stored order counter is reset and written out before pulling pauses and the
			// scene reloads.
			PlayerPrefs.SetInt("pullingOrder", 0);
			PlayerPrefs.Save();
			pullingObject.PausePullingforReset();
			Application.LoadLevel( "Single_game" );
		}
    }

    //-------------------------------------------------------------------
    public void SendPublicInput(bool win)
    {
        StartCoroutine(SendInput(win));
    }

    //-------------------------------------------------------------------
    IEnumerator SendInput(bool win)
    {
        processingCall = true;

        WWWForm form = new WWWForm();

        form.AddField("numJugador", PlayerPrefs.GetInt("idPublicPlayer"));
        Debug.Log("SEEEEEND");

        string texto = string.Empty;

        if (win)
        {
            // A win sends the board's singleWord with OK, and a loss sends a single dot with NO.
            texto = WMTablero.Instance.Tablero.singleWord;
        }
        else
        {
            texto = ".";
        }

        if (win)
        {
            form.AddField("OK", "OK");
        }
        else
        {
            form.AddField("OK", "NO");
        }
        form.AddField("texto", texto);

        WWW call = new WWW(GlobalData.Instance.PullingServer + "fenlavia_sendcommand.php", form);

        yield return call;

        ProcessResponse(call.text, win);
    }

    //------------------------------------------------------------------
    void ProcessResponse(string data, bool win)
    {
        processingCall = false;
        Debug.Log("data: " + data);

        // An empty reply or NO starts the same request again at once with the same result; any
        // other reply ends the exchange with processingCall left false.
        if (data == string.Empty)
        {
            StartCoroutine(SendInput(win));
        }
        else if (data == "NO")
        {
            StartCoroutine(SendInput(win));
        }
    }
}

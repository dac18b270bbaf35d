/*
 * Runs a single-player WordWipe session from orders polled each frame through the scene's CPulling
 * object. The order layout is '%'-separated: number, command, board, parameters. startgame waits
 * from the last load time, then passes a unique value to the table and starts it. Other commands
 * auto-select a validated word in private single-player, load a game scene, reload Single_Game
 * (also for public game id 5) or reset the stored order count. SendPublicInput posts a player's
 * text and win flag to the pulling server, posting again while the reply is empty or "NO".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class CWordWipePulling : MonoBehaviour {
    private CPulling pullingObject;
    public bool processingCall;
    public bool failed;
    bool ejecutando;
    // Use this for initialization
    void Start()
    {
        if (GlobalData.Instance.IS_SINGLE_PLAYER)
            Initialize();
        else
        {
            enabled = false;
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        ProcessOrder(pullingObject.GetNewOrder());
    }

    void Initialize()
    {
        GameObject pullingGO = GameObject.Find("PullingObject");
        pullingObject = pullingGO.GetComponent("CPulling") as CPulling;
    }

    /// <summary>
    /// Waits margen seconds since the stored load time: 1 s in private single-player, 2 s
    /// otherwise. Example: loadtime 10 and a private game started at 10.4 waits until 11. It then
    /// records the order, sets unique on the table and starts it.
    /// </summary>
    IEnumerator testStart(int numOrder, int unique)
    {
        if (!ejecutando)
        {
            ejecutando = true;
            float t = PlayerPrefs.GetFloat("loadtime", 0);
            // A load time later than now was stored in an earlier session, whose clock is not this
            // one.
            if (t > Time.realtimeSinceStartup)
                t = 0;
            float margen = 2f;
            if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
                margen = 1f;

            while (Time.realtimeSinceStartup - t < margen)
            {
                yield return null;
            }

            pullingObject.SetLastOrderExecuted(numOrder);
            AcroTableSingleton.Instance.tablero.unique = unique;
            AcroTableSingleton.Instance.tablero.startGame();
            ejecutando = false;
        }
    }

    void ProcessOrder(string order)
    {
        if (order == string.Empty)
            return;

        string[] split = order.Split(new string[1] { "%" }, System.StringSplitOptions.None);
        int numOrder = int.Parse(split[0]);
        string command = split[1].ToString().ToLower();

        if (command == "startgame")
        {
            // Checked before parsing, so a startgame arriving during a wait is dropped without
            // being recorded.
            if (!ejecutando)
            {
                // The value of the first parameter becomes unique; e.g. "u=42" gives 42.
                string[] ss = split[3].ToString().Split(new string[1] { " " }, System.StringSplitOptions.None);
                string[] ss1 = ss[0].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);

                StartCoroutine(testStart(numOrder, int.Parse(ss1[1])));
            }
        }

        if (command == "wordvalid")
        {
            // Recorded before the mode check below, so outside private single-player the order is
            // marked done without selecting anything.
            pullingObject.SetLastOrderExecuted(numOrder);

            string[] ss = split[3].ToString().Split(new string[1] { " " }, System.StringSplitOptions.None);
            string[] ss1 = ss[0].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);

            UnityEngine.Debug.Log("Palabra a validar: " + ss1[1]);

            if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
            {                
                AcroTableSingleton.Instance.tablero.AutomaticSelectWord(ss1[1]);
            }
        }

        if (command == "loadgame")
        {
            pullingObject.SetLastOrderExecuted(numOrder);

            PlayerPrefs.SetFloat("loadtime", Time.realtimeSinceStartup);
    

            string tablero = split[2];
            string paramString = split[3];
            string[] paramSplit = paramString.Split(new string[1] { " " }, System.StringSplitOptions.None);
            string[] paramJuego = paramSplit[0].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);
            string[] paramTime = paramSplit[1].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);

            int idJuego = int.Parse(paramJuego[1]);
            int time = int.Parse(paramTime[1]);

            // Unlike the Letris poller, the board is always stored as received, with no '1' reuse
            // case.
            PlayerPrefs.SetString("singleTablero", tablero);
            PlayerPrefs.SetInt("singleTime", time);

            // Public game 5 reloads Single_Game, and the return skips the orientation switch
            // below.
            if (GlobalData.Instance.IS_PUBLIC_GAME && idJuego == 5)
            {
                Application.LoadLevel("Single_Game");
                return;
            }

            switch (idJuego)
            {
                case (int)GlobalData.GameType.WordWipe:
                    MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WordWipe_Game");
                    break;
                case (int)GlobalData.GameType.Pelvilin:
                    MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Pelvilin_Game");
                    break;
                case (int)GlobalData.GameType.WM:
                    MyScreenOrientation.Instance.Orientation.ChangeToPortrait("WM_Game");
                    break;
                case (int)GlobalData.GameType.Trains:
                    MyScreenOrientation.Instance.Orientation.ChangeToLandscape("Trains_Game");
                    break;
                case (int)GlobalData.GameType.Letris:
                    MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Letris_Game");
                    break;
            }
        }

        if (command == "blackscreen")
        {
            pullingObject.SetLastOrderExecuted(numOrder);
            Application.LoadLevel("Single_Game");
        }

        if (command == "reset")
        {
            pullingObject.SetLastOrderExecuted(numOrder);

            PlayerPrefs.SetInt("pullingOrder", 0);
            PlayerPrefs.Save();
            pullingObject.PausePullingforReset();

            Application.LoadLevel("Single_game");
        }
    }

    public void SendPublicInput(string text, bool win)
    {
        StartCoroutine(SendInput(text, win));
    }

    // 3.1 Enviar input a las estadisticas
    private IEnumerator SendInput(string text, bool win)
    {
        processingCall = true;
        WWWForm form = new WWWForm();

        // Player number comes from the stored idPublicPlayer; PlayerPrefs.GetInt returns 0 when it
        // is unset.
        form.AddField("numJugador", PlayerPrefs.GetInt("idPublicPlayer"));
        string texto = text;
        form.AddField("texto", texto);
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
        ProcessResponse(call.text, texto, win);
    }

    private void ProcessResponse(string data, string texto, bool win)
    {
        processingCall = false;

        UnityEngine.Debug.Log("data: " + data);

        // An empty reply, as from a failed request, or "NO" resends the same text and flag. The
        // posts repeat until some other reply arrives.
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

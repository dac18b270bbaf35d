/*
 * Runs a single-player Letris session from orders polled through the CPulling object found in the
 * scene. Each frame it fetches the newest order, a '%'-separated string of order number, command,
 * board and space-separated key=value parameters, and dispatches on the command. The commands
 * start a game, pause, restore or check the board, auto-select a word, load a game scene, run a
 * power, reload the scene or reset the order count. Most commands report their number back through
 * SetLastOrderExecuted at once; startgame does it only after testStart's wait. SendPublicInput
 * posts player text to the server form.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class CLetrisPulling : MonoBehaviour {
    private CPulling pullingObject;
    /// <summary>
    /// True while a SendInput request is in flight.
    /// </summary>
    public bool processingCall;
    public bool failed;
    /// <summary>
    /// Set while testStart is waiting, so only one delayed start runs at a time.
    /// </summary>
    bool ejecutando;

    /// <summary>
    /// Outside single-player the object removes itself. Disabling first stops Update, which would
    /// otherwise use the unset pullingObject before the deferred Destroy takes effect.
    /// </summary>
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

    void Update()
    {
        // An empty string means no new order; ProcessOrder returns at once for it.
        ProcessOrder(pullingObject.GetNewOrder());
    }

    void Initialize()
    {
        GameObject pullingGO = GameObject.Find("PullingObject");
        pullingObject = pullingGO.GetComponent("CPulling") as CPulling;	
    }

    /// <summary>
    /// Waits until at least one second has passed since the stored load time, then records the
    /// order and starts the single game.
    /// </summary>
    IEnumerator testStart(int numOrder)
    {
        if (!ejecutando)
        {
            ejecutando = true;

            // loadtime is written by the loadgame command. The default 0 measures the wait from
            // app start, which has normally passed already.
            float t = PlayerPrefs.GetFloat("loadtime", 0);
            // A load time later than now was stored in an earlier session, whose clock is not this
            // one.
            if (t > Time.realtimeSinceStartup)
                t = 0;
            float margen = 2f;
            if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
                margen = 1f;

            while (Time.realtimeSinceStartup - t < 1f)
            {
                yield return null;
            }

            pullingObject.SetLastOrderExecuted(numOrder);
            TableSingleton.Instance.tablero.StartSingleGame();            
            ejecutando = false;
        }
    }

    void ProcessOrder(string order)
    {
        if (order == string.Empty)
            return;

        // Fields are split[0] order number, split[1] command, split[2] board, split[3] parameters;
        // e.g. "7%pause" gives numOrder 7 and command "pause". The command is lowercased before
        // the matches below.
        string[] split = order.Split(new string[1] { "%" }, System.StringSplitOptions.None);
        int numOrder = int.Parse(split[0]);
        string command = split[1].ToString().ToLower();

        if (command == "startgame")
        {
            Debug.Log("****** Start Game: " + split[3].ToString());
            // The first four key=value pairs are read by position and their keys are ignored: "a=x
            // b=1.5 c=4 d=6" stores x, 1.5, 4 and 6.
            string[] ss = split[3].ToString().Split(new string[1] { " " }, System.StringSplitOptions.None);
            string[] ss1 = ss[0].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);
            string[] ss2 = ss[1].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);
            string[] ss3 = ss[2].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);
            string[] ss4 = ss[3].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);

            PlayerPrefs.SetString("singleLetters", ss1[1]);
            // The speed comes with a decimal point whatever the device locale.
            PlayerPrefs.SetFloat("singleSpeed", float.Parse(ss2[1], CultureInfo.InvariantCulture));
            PlayerPrefs.SetInt("singleCantidad", int.Parse(ss3[1]));
            PlayerPrefs.SetInt("singleLongitud", int.Parse(ss4[1]));

            // The order number is not recorded here but in testStart after its wait; while a start
            // is pending, another startgame stores the settings again but starts nothing.
            if (!ejecutando)
                StartCoroutine(testStart(numOrder));
        }

        if (command == "pause")
        {
            pullingObject.SetLastOrderExecuted(numOrder);
            TableSingleton.Instance.tablero.estaEnPausa = true;
        }

        if (command == "loadlastword")
        {
            // Board saved before the last word validation. Only a full 36-character board is
            // loaded, and the order is marked done either way.
            string lastTablero = PlayerPrefs.GetString("tEstadoTableroAntesDeWordValid");
            if (lastTablero.Length == 36)
            {
                PlayerPrefs.SetString("singleTablero", lastTablero);
                TableSingleton.Instance.tablero.vaciarTablero();
                TableSingleton.Instance.tablero.llenarTableroConLetras(lastTablero);
                TableSingleton.Instance.tablero.createNewActualLetter();
            }
            pullingObject.SetLastOrderExecuted(numOrder);

        }

        if (command == "checkboard")
        {
            string accion = PlayerPrefs.GetString("checkboard");
            // Same 36-character rule; loadedFromCheckboard is set before the board is emptied and
            // refilled.
            if (accion.Length == 36)
            {
                PlayerPrefs.SetString("singleTablero", accion);
                TableSingleton.Instance.tablero.loadedFromCheckboard = true;
                TableSingleton.Instance.tablero.vaciarTablero();
                TableSingleton.Instance.tablero.llenarTableroConLetras(accion);
            }

            pullingObject.SetLastOrderExecuted(numOrder);
        }

        if (command == "wordvalid")
        {
            pullingObject.SetLastOrderExecuted(numOrder);
            string[] ss = split[3].ToString().Split(new string[1] { " " }, System.StringSplitOptions.None);
            string[] ss1 = ss[0].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);
            string word = string.Empty;
            // With no '=' or an empty value, word stays empty and is still passed to
            // AutomaticSelectWord.
            if (ss1.Length > 1)
                word = ss1[1];

            TableSingleton.Instance.tablero.AutomaticSelectWord(word);
        }

        if (command == "loadgame")
        {
            pullingObject.SetLastOrderExecuted(numOrder);

            // Stored so that a later startgame measures its wait from this moment.
            PlayerPrefs.SetFloat("loadtime", Time.realtimeSinceStartup);


            string tablero = split[2];            
            string paramString = split[3];
            string[] paramSplit = paramString.Split(new string[1] { " " }, System.StringSplitOptions.None);
            string[] paramJuego = paramSplit[0].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);
            string[] paramTime = paramSplit[1].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);
                       
            int idJuego = int.Parse(paramJuego[1]);
            int time = int.Parse(paramTime[1]);

            if (idJuego == (int)GlobalData.GameType.Letris)
            {
                // A board string starting with '1' asks to reuse the last saved letters. If those
                // are not a full 36 characters, a 36-character zero board is stored instead.
                if (tablero.Length > 0 && tablero[0] == '1')
                {
                    string lastTablero = PlayerPrefs.GetString("tUltimasLetras");
                    if (lastTablero.Length == 36)
                    {
                        PlayerPrefs.SetString("singleTablero", lastTablero);
                    }
                    else
                    {
                        PlayerPrefs.SetString("singleTablero", "000000000000000000000000000000000000");
                    }
                } 
                else
                {
                    PlayerPrefs.SetString("singleTablero", tablero);
                }
                PlayerPrefs.SetInt("singleTime", time);
            }
            else    // Otro juego: se usa el tablero recibido
            {
                PlayerPrefs.SetString("singleTablero", tablero);
                PlayerPrefs.SetInt("singleTime", time);
            }

            // Known game ids switch orientation and load the matching scene; any other id only
            // stores the board and time.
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

        if (command == "executepw")
        {
            pullingObject.SetLastOrderExecuted(numOrder);
            
            // The value of the first parameter is the power button id, parsed as an int.
            string[] buttonIDstring = split[3].ToString().Split(new string[1] { " " }, System.StringSplitOptions.None);
            string[] buttonID = buttonIDstring[0].ToString().Split(new string[1] { "=" }, System.StringSplitOptions.None);
            TableSingleton.Instance.tablero.ExecutePower(int.Parse(buttonID[1]));
        }

        if (command == "blackscreen")
        {
            pullingObject.SetLastOrderExecuted(numOrder);
            // Reloads the single-game scene while keeping the stored pullingOrder, unlike reset.
            Application.LoadLevel("Single_Game");
        }

        if (command == "reset")
        {
            pullingObject.SetLastOrderExecuted(numOrder);

            // The zeroed order number is saved to disk before polling is paused and the scene
            // reloaded.
            PlayerPrefs.SetInt("pullingOrder", 0);
            PlayerPrefs.Save();
            pullingObject.PausePullingforReset();

            Application.LoadLevel("Single_game");
        }
    }

    public void SendPublicInput(string mensaje)
    {
        StartCoroutine(SendInput(mensaje));
    }

    // 3.1 Enviar input a las estadisticas
    private IEnumerator SendInput(string m)
    {
        // The reply is not inspected: ProcessResponse only clears this flag, so a failed post is
        // not repeated. The player number is always 1 and OK is always "OK".
        processingCall = true;
        WWWForm form = new WWWForm();

        form.AddField("numJugador", 1);
        form.AddField("texto", m);
        form.AddField("OK", "OK");

        WWW call = new WWW(GlobalData.Instance.ServerURL + "fenlavia_sendcommand.php", form);
        yield return call;
        ProcessResponse(call.text);
    }

    private void ProcessResponse(string data)
    {
        processingCall = false;
    }

}

/*
 * Asks the server for the next game while a "Conectando..." overlay is drawn. Before that call it
 * runs a marketing fetch that happens once per install and may show an Android alert linking to an
 * ad URL. The next-game reply picks what happens next. Empty text counts as offline and hands over
 * to the power selector or the main screen. "NO", or XML that fails to parse, sets failed, which
 * shows the retry button. Parsed XML fills DailyInfo and then opens the shop, main screen, contest
 * wait screen or power selector, after which this object is deactivated.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Text;

public class CDailyInfo : MonoBehaviour
{
    public float timeToFinishTorneo = 0f;
    public GameObject launcherMain = null;
    public GameObject nextGameConcursoScreen;
    public CPowerSelection powerSelector;
    /// <summary>
    /// Used after a parsed reply: when true, and the shop was not requested, control goes to the
    /// main screen.
    /// </summary>
    public bool goToMainScreen = true;
    public UITienda tienda;

    public UIToolkit atlas_1;
    private UIButton btnReintentar;
    private GameObject UICamera;
    public GUIStyle text;


    /// <summary>
    /// True from the start of RetrieveNextGame until the reply and the 2-second wait are over. It
    /// drives the overlay and makes btn_pressed ignore presses.
    /// </summary>
    private bool processingCall = false;
    /// <summary>
    /// OnGUI checks processingCall first, so during a retry the overlay is drawn instead of the
    /// retry screen.
    /// </summary>
    private bool failed = false;

    public Games juegoAnterior;

    /// <summary>
    /// Filled from the marketing reply. GoToShop compares the pressed alert button with
    /// downloadButtonText.
    /// </summary>
    private string urlAnuncio = string.Empty;
    private string downloadButtonText = string.Empty;

    void Start()
    {
        Debug.Log("Starting CDailyInfo.cs");

        // Registers this component with DailyInfo.
        DailyInfo.Instance.Info = this;

        Initialize(goToMainScreen);
        Debug.Log("Init CDailyInfo.cs");

        btnReintentar = UIButton.create(atlas_1, "btn_desconectar.png", "btn_desconectar.png", 0, 0);
        btnReintentar.positionCenter();
        btnReintentar.onTouchUpInside += new System.Action<UIButton>(btn_pressed);
        // The retry button starts hidden. OnGUI shows it only in the failed state.
        btnReintentar.hidden = true;

        UICamera = GameObject.Find("UICamera");
    }

    void btn_pressed(UIButton btn)
    {
        if (!processingCall)
        {
            btnReintentar.hidden = true;
            StartCoroutine(RetrieveNextGame());
        }
    }

    void Update()
    {

    }

    public void Initialize(bool goToMainScreen)
    {
        this.goToMainScreen = goToMainScreen;
        // In Entrenamiento mode with a power selector assigned, the server is skipped: the power
        // selector takes over and this object is deactivated.
        if (powerSelector != null && GlobalData.Instance.gameType == GameType.Entrenamiento)
        {
            powerSelector.gameObject.SetActive(true);
            powerSelector.Initialize();
            gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(RetrieveNextGame());
        }
    }

    void OnGUI()
    {
        if (processingCall)
        {
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
            // Centres the logo. For example, a 1080-pixel-wide screen and a 301-pixel logo give x
            // = 540 - 150 = 390, because logo.width / 2 is integer division.
            GUI.DrawTexture(new Rect(Screen.width / 2f - TextureManager.Instance.logo.width / 2, Screen.height / 2f - TextureManager.Instance.logo.height / 2, TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
            text.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
			text.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.6f, Screen.width * 0.6f, Screen.height * 0.1f), "Conectando...", text);
        }
        else if (failed)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.fondo_menus);

            if (UICamera != null)
            {
                // Renders the UI camera from inside OnGUI, after the background texture, so the
                // toolkit button is drawn.
                UICamera.camera.Render();
                btnReintentar.hidden = false;
                text.fontSize = GlobalData.Instance.menuButtonFontSize;
                // Lays the label over the button's rectangle. The button's y position is negated
                // to get the GUI label's top.
                GUI.Label(new Rect(btnReintentar.position.x, -btnReintentar.position.y, btnReintentar.width, btnReintentar.height), "REINTENTAR", text);
            }
        }
        else
        {
            btnReintentar.hidden = true;
        }
    }

    IEnumerator getMarketingInfo()
    {
        // The marketingweb flag is set only after a reply with at least six fields, so empty or
        // short replies are fetched again next time.
        if (PlayerPrefs.GetInt("marketingweb", 0) != 0)
            yield break;

        WWW call = new WWW(GlobalData.Instance.ServerURL + "marketing.php");
        yield return call;

        string data = call.text;
        Debug.Log("Marketing XML " + data);
        if (data.Length > 0)
        {
            // The reply holds '#'-separated fields in this order: ad id, URL, text, button label,
            // integer percentage, show flag. For example, "7#url#text#Get#30#show" stores
            // porcentajepubli 30 and may prompt for ad 7.
            string[] items = data.Split('#');

            if (items.Length >= 6)
            {
                PlayerPrefs.SetInt("marketingweb", 1);

                string idAnuncio = items[0];
                string urlAd = items[1];
                string texto = items[2];
                string textoBoton = items[3];
                int porcentajePubli = System.Convert.ToInt32(items[4]);
                string showAnuncio = items[5];
                downloadButtonText = textoBoton;
                urlAnuncio = urlAd;

                PlayerPrefs.SetInt("porcentajepubli", porcentajePubli);
                PlayerPrefs.Save();

                // Each ad id is prompted at most once, tracked under the key "anuncio" plus the
                // id. The prompt appears only when the sixth field is exactly "show".
                if (PlayerPrefs.GetInt("anuncio" + idAnuncio, 0) == 0 && showAnuncio == "show")
                {
                    PlayerPrefs.SetInt("anuncio" + idAnuncio, 1);
                    ShowGoToShopPrompt(texto, textoBoton);
                }
            }
        }
    }

    void GoToShop(string button)
    {
        // This handler fires for every alert button. Only a label matching downloadButtonText,
        // ignoring case, opens the URL and unsubscribes; the prompt's "no" label only unsubscribes.
        if (button.Equals(downloadButtonText, StringComparison.CurrentCultureIgnoreCase))
        {
            EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
            Application.OpenURL(urlAnuncio);
        }
        else if (button == GlobalData.Instance.GetInterfaceValue("no"))
        {
            EtceteraAndroidManager.alertButtonClickedEvent -= GoToShop;
        }
    }

    void ShowGoToShopPrompt(string mensaje, string botontext)
    {
        GlobalData.Instance.idleByPrompt = true;

        // The download label is the alert's first button and the localized "no" the second,
        // matching the labels GoToShop compares.
        string[] items = { botontext, GlobalData.Instance.GetInterfaceValue("no") };

        string titulo = "Información";

        EtceteraAndroid.showAlert(titulo, mensaje, botontext, GlobalData.Instance.GetInterfaceValue("no"));
        // GoToShop is subscribed after the alert is shown and unsubscribes itself when either
        // expected button is pressed.
        EtceteraAndroidManager.alertButtonClickedEvent += GoToShop;
    }

    IEnumerator RetrieveNextGame()
    {
        processingCall = true;

        // The marketing fetch, including any prompt it shows, finishes before the next-game
        // request starts.
        yield return StartCoroutine(getMarketingInfo());

        WWW call = new WWW(GlobalData.Instance.ServerURL + "fenlavia_next_game.php");
        yield return call;

        // Keeps the overlay up for two more seconds after the reply arrives.
        yield return new WaitForSeconds(2f);

        string data = call.text;
        processingCall = false;

        Debug.Log("data: " + data);

        // Empty text is treated as no connection. The power selector is preferred when assigned;
        // otherwise the main screen is opened.
        if (data == string.Empty)
        {
            GlobalData.Instance.hasConnection = false;
            if (powerSelector != null)
            {
                powerSelector.gameObject.SetActive(true);
                powerSelector.Initialize();
                gameObject.SetActive(false);
            }
            else
            {
                launcherMain.SetActive(true);
                MainScreen ms = launcherMain.GetComponent("MainScreen") as MainScreen;
                ms.Initialize();
            }
            gameObject.SetActive(false);
        }
        else if (data == "NO")
        {
            // The alert text is a fixed Spanish message. Setting failed makes OnGUI show the retry
            // button.
            ShowPrompt("Ha ocurrido un error. Por favor, vuelva a intentarlo.");
            failed = true;
            GlobalData.Instance.hasConnection = true;
        }
        else
        {
            GlobalData.Instance.hasConnection = true;
            try
            {
                ReadData(call.bytes);
            }
            catch (Exception)
            {
                // A reply that does not parse is an error as "NO" is: the retry button is shown.
                ShowPrompt("Ha ocurrido un error. Por favor, vuelva a intentarlo.");
                failed = true;
                yield break;
            }

            // Order of destinations: the startInShop flag, which is cleared when used, then
            // goToMainScreen, then the contest screen if assigned, then the power selector.
            if (GlobalData.Instance.startInShop)
            {
                GlobalData.Instance.startInShop = false;
                tienda.gameObject.SetActive(true);
                tienda.Initialize();
            }
            else if (goToMainScreen)
            {
                launcherMain.SetActive(true);
                MainScreen ms = launcherMain.GetComponent("MainScreen") as MainScreen;
                ms.Initialize();
            }
            else if (nextGameConcursoScreen != null)
            {
                // The game type is set to Concurso before the wait screen initializes.
                GlobalData.Instance.gameType = GameType.Concurso;
                nextGameConcursoScreen.SetActive(true);
                CWaitToPlayConcurso wtp = nextGameConcursoScreen.GetComponent("CWaitToPlayConcurso") as CWaitToPlayConcurso;
                wtp.Initialize();
            }
            else
            {
                powerSelector.gameObject.SetActive(true);
                powerSelector.Initialize();
            }
            gameObject.SetActive(false);
        }
    }

    void ShowPrompt(string mensaje)
    {
        GlobalData.Instance.idleByPrompt = true;
        string[] items = { "Ok" };

        string titulo = "Error";

        EtceteraAndroid.showAlert(titulo, mensaje, GlobalData.Instance.GetInterfaceValue("btn_ok"));
    }

    void ReadData(byte[] data)
    {
        // Decodes the raw bytes as ISO-8859-1 rather than using call.text, so accented Latin-1
        // characters read correctly.
        string str = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(data);

        XmlDocument mDocument = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the XML are not fetched.
        mDocument.XmlResolver = null;
        mDocument.LoadXml(str);
        // Handles every <next> element. Each one overwrites the DailyInfo values set by the one
        // before it.
        XmlNodeList mFirstNode = mDocument.GetElementsByTagName("next");
        foreach (XmlElement mNode in mFirstNode)
        {
            DailyInfo.Instance.timeToFinishTorneo = float.Parse(mNode.GetAttribute("segundosHasta12"));
            Debug.Log("INICIO: " + mNode.GetAttribute("inicio"));
            DailyInfo.Instance.timeToFinishConcurso = float.Parse(mNode.GetAttribute("inicio"));
            DailyInfo.Instance.idPrograma = int.Parse(mNode.GetAttribute("idPrograma"));
			DailyInfo.Instance.idTorneo = mNode.GetAttribute ("idTorneo");

            // Only the version for the current store is compared. A mismatch sets
            // versionIncompatible; nothing here sets it back to false.
            if(GlobalData.Instance.IS_SAMSUNG)
            {
                if (int.Parse(mNode.GetAttribute("versionSamsung")) != GlobalData.Instance.versionSamsung)
                {
                    GlobalData.Instance.versionIncompatible = true;
                }
            }
            else
            {
                if (int.Parse(mNode.GetAttribute("versionGoogle")) != GlobalData.Instance.versionGoogle)
                {
                    GlobalData.Instance.versionIncompatible = true;
                }
            }

            string idProgramaAux = mNode.GetAttribute("idProgramaAnterior");
            // An empty idProgramaAnterior is stored as -1.
            DailyInfo.Instance.idProgramaAnterior = idProgramaAux == string.Empty ? -1 : int.Parse(idProgramaAux);


            // final defaults to -1. The round fields below are read only when idRonda is present,
            // so without it they keep their earlier values.
            DailyInfo.Instance.final = -1;

            if (mNode.GetAttribute("idRonda") != string.Empty)
            {

                DailyInfo.Instance.final = float.Parse(mNode.GetAttribute("final"));

                DailyInfo.Instance.infoConcursante = mNode.GetAttribute("concursante");
                DailyInfo.Instance.idRonda = int.Parse(mNode.GetAttribute("idRonda"));
                // Saves the current game id as the previous one before the new idJuego overwrites
                // it.
                DailyInfo.Instance.idJuegoAnterior = DailyInfo.Instance.idJuego;
                DailyInfo.Instance.idJuego = (Games)int.Parse(mNode.GetAttribute("idJuego"));
                DailyInfo.Instance.secsHastaJuego = float.Parse(mNode.GetAttribute("segundosJuego"));
                DailyInfo.Instance.tableInfo = mNode.GetAttribute("tablero");
            }

            // The contest and tournament info are built from the fields set above. The secret word
            // is then put on the new tournament info before it is saved.
            DailyInfo.Instance.CreateInfoConcurso();
            DailyInfo.Instance.CreateInfoTorneo();

            DailyInfo.Instance.infoTorneo.secretWord = mNode.GetAttribute("palabraTorneo");
            DailyInfo.Instance.SaveInfoTorneo();
        }
    }
}

/*
 * Runs a word-building round: the player selects board pieces one at a time, and after each
 * addition or removal GetFullWord joins them into currentWord. It then colors every selected piece
 * right or wrong and calls CheckIfCorrect when the word fits. A correct word or an expired timer
 * leads to ShowLevelClearedScreen, which by mode either pauses and hides the board
 * (single-player), restarts it or shows the demo screen (demo), or records points and shows the
 * level-cleared screen (other modes). In single-player, CWM_Pulling drives the board through
 * StartSingleGame and AutomaticCheckWord, the latter playing out a word received from outside.
 * musicIndex is shared by all of these, stepping through correctSounds as pieces come and go.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CWM_Tablero : MonoBehaviour 
{
    public DBManager dbManager;
    public CNextLevelInfoRetriever infoRetriever;
    public CWM_LevelCleared levelClearedScreen;
    public CWM_LevelCleared_DEMO levelClearedDemo;
    public CWM_UIIngame ingameUI;
    public CWM_Pulling pulling;

    public CWM_Word word;
    /// <summary>
    /// Selected pieces in the order they were picked; their concatenation is currentWord, and only
    /// the last one can be taken off.
    /// </summary>
    public ArrayList currentWordPieces;
    public string currentWord;
    public GUIStyle ttf;

    //Variables para realizar el chequeo de la palabra
    bool checking = false;

    //Total de letras que tenía la palabra que se acaba de descubrir
    public int totalLetras;

    //Temporizador
    private float totalTime = 30f;
    public CTimer timer;
    public CTimer timerConcursante;
    public bool paused;

    public AudioClip audioBeep;
    public AudioClip sonidoAcierto;
    public AudioClip sonidoFallo;


    int extraSecs = 0;
    /// <summary>
    /// Set by StartCountDown; once true, Update ends the round even while the main timer is still
    /// running.
    /// </summary>
    bool outOfTimeByPlayer = false;
    /// <summary>
    /// Keeps Update from starting the beep countdown twice.
    /// </summary>
    bool countDownStarted = false;

    public AudioClip[] correctSounds;
    /// <summary>
    /// Index into correctSounds: adding a piece moves it up, removing one moves it down, and
    /// CheckIfCorrect and the automatic check reset it to 0.
    /// </summary>
    int musicIndex = 0;


    /// <summary>
    /// Result of the last GetFullWord pass; CheckIfCorrect declares a local with the same name, so
    /// it does not change this field.
    /// </summary>
    public bool isCorrect = false;

    public AudioClip wrongSound;

    public AudioClip caeLetra;

    
    /// <summary>
    /// Holds the accepted word in public single-player games; SendInput in CWM_Pulling sends it on
    /// a win.
    /// </summary>
    public string singleWord;
    /// <summary>
    /// Grows piece by piece while the automatic check plays out a word.
    /// </summary>
    public string publicTempWord = "";


	/// <summary>
	/// Set by StartNewTablero; while true, tournament rounds, tournament points and training points
	/// are not recorded, and the cleared screen is always told the round was lost.
	/// </summary>
	private bool estamosEnComprobacion = false;
    //--------------------------------------------------------------
	void Awake()
	{
		Game.trackPage("word_matrix","word_matrix");
	}
	void OnDestroy()
	{
		// Reports the whole seconds spent in the level, truncated by the int cast.
		Game.trackEvent("AP_letris","AP_letris","Tiempo_wordmatrix","Tiempo_wordmatrix", (int)Time.timeSinceLevelLoad);
	}
	//-------------------------------------------------------------
	void Start ()
    {
        GlobalData.Instance.singleGamePaused = false;
        // Registers this board as the shared instance that the other scripts reach through
        // WMTablero.Instance.Tablero.
        WMTablero.Instance.Tablero = this;
        currentWordPieces = new ArrayList();

        //Inicializamos el temporizador
        totalTime = 30f;
        if (!GlobalData.Instance.IS_SINGLE_PLAYER)
        {
            timer.Initialize(totalTime);
            timer.StartCountDown();
        }

        //Para el single de pulling se comportará de forma distinta
        if (GlobalData.Instance.IS_SINGLE_PLAYER)
        {
            // In single-player, the timer only gets its length from singleTime here; it starts
            // when a startgame order calls StartSingleGame.
            timer.StopCountDown();
            timer.Initialize(PlayerPrefs.GetInt("singleTime"));
        }
        else if (GlobalData.Instance.IS_DEMO)
        {
            // Single-player is caught above, so the remaining branches only choose how the other
            // modes build their word.
            word.Initialize(false);
        }
        else if (GlobalData.Instance.gameType == GameType.Torneo && !estamosEnComprobacion)
        {
            word.Initialize(false);

            //Incrementamos el numero de rounds jugados de este tipo
            DailyInfo.Instance.infoTorneo.wordMatrixRounds++;
            DailyInfo.Instance.SaveInfoTorneo();
        }
        else if (GlobalData.Instance.gameType == GameType.Concurso)
        {
            timerConcursante.StopCountDown();
            // Contest mode also runs a second timer whose length comes from DailyInfo and whose
            // end starts the beep countdown in Update.
            timerConcursante.Initialize(float.Parse(DailyInfo.Instance.infoConcursante));
            timerConcursante.StartCountDown();
            word.Initialize_FENLAVIA();
            infoRetriever.Initialize();
        }
        else if (GlobalData.Instance.gameType == GameType.Entrenamiento)
        {
            word.Initialize(false);
        }

        ingameUI.gameObject.SetActive(true);
        ingameUI.Initialize();
    }

    public void playSonidoCaida()
    {
        SoundManager.Instance.SM.PlaySound(caeLetra);
    }

    public void StartSingleGame()
    {
        // Stopping and reinitializing before starting means a timer still running from an earlier
        // round does not carry over.
        timer.StopCountDown();
        timer.Initialize(PlayerPrefs.GetInt("singleTime"));
        timer.StartCountDown();
        word.InitializeSingle();
    }

    //--------------------------------------------------------------
    void Update () 
    {
        // Update does nothing in single-player or public games, so timer expiry is not acted on
        // here in those modes.
        if (GlobalData.Instance.IS_SINGLE_PLAYER || GlobalData.Instance.IS_PUBLIC_GAME)
        {
            return;
        }
        
        if (timer.isTimerActive && timer.ended && GlobalData.Instance.IS_SINGLE_PLAYER)
        {
            GlobalData.Instance.singleGamePaused = true;
            ingameUI.Destroy();

            if (GlobalData.Instance.IS_PUBLIC_GAME)
            {
                pulling.SendPublicInput(false);
            }

            this.gameObject.SetActive(false);

            return;
        }
        
        //Comprobamos si el contador se va a cero
        if (timer.isTimerActive && timer.ended || outOfTimeByPlayer)
        {
            // Reached when the timer is active and has ended, or once StartCountDown has set
            // outOfTimeByPlayer, since && binds tighter than ||.
            ingameUI.Destroy();
            ShowLevelClearedScreen(false);
        }
        else if (GlobalData.Instance.gameType == GameType.Concurso && timerConcursante.isTimerActive && timerConcursante.ended && !countDownStarted)
        {
            countDownStarted = true;
            // Started by name so that ShowLevelClearedScreen can stop it with
            // StopCoroutine("StartCountDown").
            StartCoroutine("StartCountDown");
        }
    }

    //--------------------------------------------------------------
    public void AddWordPiece(GameObject piece)
    {
        // The first piece plays the current sound without moving musicIndex; each later piece
        // steps up one until the last sound, which then repeats. With four sounds and musicIndex
        // 0, five pieces play sounds 0, 1, 2, 3 and 3.
        if (currentWordPieces.Count == 0)
        {
            SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 1f);
        }
        else if(musicIndex+1 >= correctSounds.Length)
        {
            SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 1f);
        }
        else
        {
            SoundManager.Instance.SM.PlaySound(correctSounds[++musicIndex], 1f);
        }
        currentWordPieces.Add(piece);

        //Señalamos que está activa para que luego el juego no se la devuelva a su posición original
        CWM_WordPiece wPieceScript = (piece.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
        wPieceScript.selected = true;

        //La pintamos de color verde para que siga visible su información
        CChangeTexture otherScript = (piece.GetComponent("CChangeTexture")) as CChangeTexture;
        // GetFullWord below recolors every selected piece, so this green is replaced within the
        // same call.
        otherScript.ChangeColor(TextureManager.Instance.greenWood);

        

        //Una vez que ha sido colocada la palabra en su sitio obtenemos la palabra formada
        GetFullWord();

        
    }

    //--------------------------------------------------------------
    public void RemoveWordPiece(GameObject obj)
    {
        if (currentWordPieces.Count == 0)
        {
            return;
        }

        // Only the most recently added piece can be removed this way; any other piece is ignored,
        // so pieces come off in reverse order.
        GameObject gObj = (GameObject)currentWordPieces[currentWordPieces.Count - 1];

        if (obj == gObj)
        {
            if(musicIndex-1 <0)
            {
                SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 1f);
            }
            else
            {
                // Plays the current sound, then steps musicIndex down, never below 0: with
                // musicIndex 2 it plays sound 2 and leaves 1.
                SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex--], 1f);
            }
            currentWordPieces.RemoveAt(currentWordPieces.Count - 1);

            //La volvemos a pintar de color blanco y la damos de baja
            CWM_WordPiece wPieceScript = (obj.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
            wPieceScript.selected = false;

            CChangeTexture otherScript = (wPieceScript.GetComponent("CChangeTexture")) as CChangeTexture;
            otherScript.ChangeColor(Color.white);

            //Obtenemos la palabra formada y chequeamos que sea correcta
            GetFullWord();
        }
    }




    //--------------------------------------------------------------
    //Se ejecutará cuando se pulse el botón de borrar.
    public void RemoveLastPiece()
    {
        // Same as RemoveWordPiece but without the check on which piece was touched; the automatic
        // check also calls it to clear a wrong word.
        if (currentWordPieces.Count == 0)
        {
            return;
        }

        GameObject gObj = (GameObject)currentWordPieces[currentWordPieces.Count - 1];

        if (musicIndex - 1 < 0)
        {
            SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 1f);
        }
        else
        {
            SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex--], 1f);
        }
        currentWordPieces.RemoveAt(currentWordPieces.Count - 1);

        //La volvemos a pintar de color blanco y la damos de baja
        CWM_WordPiece wPieceScript = (gObj.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
        wPieceScript.selected = false;

        CChangeTexture otherScript = (wPieceScript.GetComponent("CChangeTexture")) as CChangeTexture;
        otherScript.ChangeColor(Color.white);

        //Obtenemos la palabra formada y chequeamos que sea correcta
        GetFullWord();
    }
    //--------------------------------------------------------------
    void GetFullWord()
    {
        // Rebuilds the word from scratch on every change rather than patching it.
        currentWord = string.Empty;

        foreach (GameObject obj in currentWordPieces)
        {
            CWM_WordPiece wPieceScript = (obj.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
            currentWord += wPieceScript.wordPiece;
        }

        foreach (GameObject obj in currentWordPieces)
        {
            //La palabra guardada en el diccionario y no en la matriz podría ser válida aún sin comprobar todas sus piezas
            CChangeTexture otherScript = (obj.GetComponent("CChangeTexture")) as CChangeTexture;
            // The test does not depend on the piece, so all pieces get the same color; with no
            // pieces the loop never runs and isCorrect keeps its previous value.
            if (currentWord == word.currentWord || CompareWords())
            {
                otherScript.ChangeColor(TextureManager.Instance.correctColor);
                isCorrect = true;
            }
            else
            {
                otherScript.ChangeColor(TextureManager.Instance.wrongColor);
                isCorrect = false;
            }
        }

		if(isCorrect)
		{
			// Goes through the shared instance, which Start set to this board.
			WMTablero.Instance.Tablero.CheckIfCorrect();
		}

        Debug.Log(currentWord);
    }

    public void AutomaticCheckWord(string wparam)
    {
        // Called from CWM_Pulling for a wordvalid order; the word is cleared before the coroutine
        // rebuilds it.
        publicTempWord = string.Empty;
        StartCoroutine(CO_Aut_CheckWord(wparam));
    }
	
    IEnumerator CO_Aut_CheckWord(string wparam)
    { 
        ingameUI.barraAnswer.hidden = false;
            Debug.Log("Palabra: " + word.currentWord + " PALABRA enviada: " + wparam);
            bool esLaPalabraEnviadaValida = false;
            // Only an exact match with the target word counts here; the dictionary is not
            // consulted.
            if (word.currentWord == wparam)
            {
                esLaPalabraEnviadaValida = true;
            }

            // BUSCA LAS PIEZAS EN LA BARRA AUTOMATICAMENTE
            ArrayList temPiezas = new ArrayList(5);
            GameObject[] orderedPieces = new GameObject[word.wordPieces.Count];
            int contr = 0;
            foreach (GameObject obj in word.wordPieces)
            {
                orderedPieces[contr] = obj;
                contr++;
            }
            // Sorts longest first, with ties in alphabetical order, so the prefix search below
            // tries longer pieces before shorter ones they start with: for CASA with pieces CA,
            // CAS and A, it takes CAS and then A.
            Array.Sort(
              orderedPieces,
              (g1, g2) =>
              {
                  CWM_WordPiece wp1 = (g1.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
                  CWM_WordPiece wp2 = (g2.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
                  string piezaA = wp1.wordPiece;
                  string piezaB = wp2.wordPiece;
                  if (piezaA.Length < piezaB.Length)
                  {
                      return 1;

                  }
                  else if (piezaA.Length > piezaB.Length)
                  {
                      return -1;
                  }
                  return piezaA.CompareTo(piezaB);
              });
            // Each pass takes the first unused sorted piece that the remaining text starts with
            // and cuts it off; the search stops at the first pass with no match, so temPiezas may
            // cover only the start of the word.
            for (int i = 0; i < word.wordPieces.Count; i++)
            {
                bool pencontrada = false;
                foreach (GameObject obj in orderedPieces)
                {
                    CWM_WordPiece wp = (obj.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
                    if (!temPiezas.Contains(obj) && wparam.StartsWith(wp.wordPiece))
                    {
                        pencontrada = true;
                        temPiezas.Add(obj);
                        wparam = wparam.Remove(0, wp.wordPiece.Length);
                        break;
                    }
                }
                if (!pencontrada)
                {
                    break;
                }
            }

            musicIndex = 0;
            if (esLaPalabraEnviadaValida)
            {
                isCorrect = true;
                // Pieces are shown in their order field, not in match order, 0.38 seconds apart.
                // With three pieces, the sounds are correctSounds[1], correctSounds[2] and then
                // sonidoAcierto, which always marks the last position.
                for (int i = 0; i < word.wordPieces.Count; i++)
                {
                    foreach (GameObject obj in temPiezas)
                    {
                        CWM_WordPiece wp = (obj.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
                        if (wp.order == i)
                        {
                            CChangeTexture color = (obj.GetComponent("CChangeTexture")) as CChangeTexture;
                            color.ChangeColor(TextureManager.Instance.correctColor);

                            if (musicIndex + 1 >= word.wordPieces.Count)
                            {
                                SoundManager.Instance.SM.PlaySound(sonidoAcierto);
                            }
                            else if(i+1 >= word.wordPieces.Count)
                            {
                                SoundManager.Instance.SM.PlaySound(sonidoAcierto);
                            }
                            else
                            {
                                SoundManager.Instance.SM.PlaySound(correctSounds[++musicIndex], 1f);
                            }
                            currentWordPieces.Add(obj);
                            publicTempWord += wp.wordPiece;
                            yield return new WaitForSeconds(0.38f);
                        }
                    }
                }

                //Phrase Wipe - Une todas las piezas en una palabra hasta mostrar la palabra final antes de cargar la siguiente
                yield return new WaitForSeconds(2f);
                // After a 2-second pause, the matched piece objects are destroyed, but only in
                // public games.
                foreach (GameObject obj in temPiezas)
                {
                    if (GlobalData.Instance.IS_PUBLIC_GAME)
                    {
                        Destroy(obj);
                    }
                }
                yield return new WaitForSeconds(.2f);
                //*****Aqui llama a destruir lo anterior y cargar lo nuevo
                GlobalData.Instance.singleGamePaused = true;
                if (GlobalData.Instance.IS_PUBLIC_GAME)
                {
                    ingameUI.Destroy();
                }
                if (GlobalData.Instance.IS_PUBLIC_GAME)
                {
                    pulling.SendPublicInput(true);
                }
                if (GlobalData.Instance.IS_PUBLIC_GAME)
                {
                    publicTempWord = string.Empty;
                }
                // The board hides itself in every mode once a valid word has played out; public
                // games first close the UI and report the win.
                this.gameObject.SetActive(false);
            }
            else
            {
                isCorrect = false;

                // A wrong word is still laid out in match order with the correct color and rising
                // sounds every 0.2 seconds, then turned all wrong with the fail sound.
                foreach (GameObject obj in temPiezas)
                {
                    CWM_WordPiece wp = (obj.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
                    CChangeTexture color = (obj.GetComponent("CChangeTexture")) as CChangeTexture;
                    color.ChangeColor(TextureManager.Instance.correctColor);

                    if (musicIndex + 1 >= correctSounds.Length)
                    {
                        SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 1f);
                    }
                    else
                    {
                        SoundManager.Instance.SM.PlaySound(correctSounds[++musicIndex], 1f);
                    }
                    currentWordPieces.Add(obj);
                    publicTempWord += wp.wordPiece;
                    yield return new WaitForSeconds(0.2f);
                }

                foreach (GameObject obj in temPiezas)
                {
                    CChangeTexture color = (obj.GetComponent("CChangeTexture")) as CChangeTexture;
                    color.ChangeColor(TextureManager.Instance.wrongColor);
                }
                SoundManager.Instance.SM.PlaySound(sonidoFallo);

                //Phrase Wipe - Une todas las piezas en una palabra hasta mostrar la palabra final antes de cargar la siguiente
                yield return new WaitForSeconds(3.5f);

                //*****Aqui llama a destruir lo anterior y cargar lo nuevo
                int tmp = currentWordPieces.Count;
                // The count is taken first because each RemoveLastPiece shortens the list; this
                // also clears any pieces the player had selected before.
                for (int i=0; i<tmp;i++ )
                {
                    RemoveLastPiece();
                }

                publicTempWord = string.Empty;

                ingameUI.barraAnswer.hidden = true;
            }
  
    }

    //---------------------------------------------------------------
    public void CheckIfCorrect()
    {
        musicIndex = 0;
        checking = true;
        //Comprobamos si la palabra existe en la BD
        bool isCorrect = CompareWords();

        // This result comes only from CompareWords: the piece count must match the target's, and
        // the word must be in the dictionary or equal the target.
        if (!isCorrect)
        {
            foreach (GameObject obj in currentWordPieces)
            {
                CChangeTexture otherScript = (obj.GetComponent("CChangeTexture")) as CChangeTexture;
                otherScript.ChangeColor(TextureManager.Instance.wrongColor);
            }
        }

        //Dependiendo de si es o no correcta realizará unas acciones u otras

        if (isCorrect)
        {
            // The letter count of the accepted word is later added to the timer seconds as the
            // round's points.
            totalLetras = currentWord.Length;
            if (GlobalData.Instance.isSoundsActive())
            {
                audio.PlayOneShot(sonidoAcierto);
            }


            if (GlobalData.Instance.IS_SINGLE_PLAYER)
            {
                if (GlobalData.Instance.IS_PUBLIC_GAME) // COMPROBAR SI ES PUBLIC GAME
                {
                    // In public single-player games, the word is recorded, the win is sent and the
                    // piece objects are destroyed before the board hides itself.
                    singleWord = currentWord; // AGARRA LA NUEVA
                    pulling.SendPublicInput(true); // MANDA AL SERVIDOR QUE A ACERTADO
                    foreach (GameObject obj in currentWordPieces) // DESTRUYE TODAS LAS PIEZAS DE LA PALABRA
                    {
                        Destroy(obj);
                    }
                }
            }

            Debug.Log("COOOOOOOEEEEEERRRECTO");

            //Mostramos la pantalla de nivel superado
            ShowLevelClearedScreen(true);
        }
        else
        {
            if (GlobalData.Instance.isSoundsActive())
            {
                audio.PlayOneShot(wrongSound);
            }

            // A wrong word unselects and whitens every piece and empties the selection.
            DeselectAllPieces();
        }

        checking = false;
        Debug.Log(currentWord);
    }

    //--------------------------------------------------------------
    bool CompareWords()
    {
        //No tienen el mismo número de letras
        if(currentWordPieces.Count != word.wordPieces.Count)
        {
            return false;
        }

        // With 3 target pieces and 3 selected, a dictionary word other than the target is accepted
        // too; with 2 selected, the answer is false whatever the letters.
        return dbManager.existsWord(currentWord) || currentWord == word.currentWord;
    }

    //---------------------------------------------------------------
    public void StartNewTablero(bool esComprobacion)
    {
        // Resets the selection and word state and builds a new word for the mode; the timer always
        // restarts at totalTime, 30 seconds.
        estamosEnComprobacion = esComprobacion;
        totalLetras = 0;

        if (GlobalData.Instance.IS_DEMO)
        {
            word.Initialize(false);
        }
        else if (GlobalData.Instance.gameType == GameType.Torneo || GlobalData.Instance.gameType == GameType.Entrenamiento)
        {
            // Tournament and training pass the check flag on to the word; contest and any other
            // mode use the other initializer.
            word.Initialize(esComprobacion);
        }
        else
        {
            word.Initialize_FENLAVIA();
        }
        currentWordPieces.Clear();
        currentWord = string.Empty;
        isCorrect = false;

        timer.StopCountDown();
        timer.Initialize(totalTime);
        timer.StartCountDown();

        paused = false;

        if (GlobalData.Instance.IS_DEMO)
        {

        }
        else if (GlobalData.Instance.gameType == GameType.Torneo && !esComprobacion)
        {
            DailyInfo.Instance.infoTorneo.wordMatrixRounds++;
            DailyInfo.Instance.SaveInfoTorneo();
        }
        else if (GlobalData.Instance.gameType == GameType.Concurso)
        {
            infoRetriever.Initialize();
        }

        MyScreenOrientation.Instance.Orientation.ChangeToPortrait(string.Empty);

        //Ponemos las variables iniciales de la interfaz de usuario de juego
        ingameUI.gameObject.SetActive(true);
        if (ingameUI.barraAnswer == null)
        {
            // The UI is only reinitialized when barraAnswer is null; otherwise the existing UI is
            // kept.
            ingameUI.Initialize();
        }
    }

    void DeselectAllPieces()
    {
        foreach (GameObject obj in currentWordPieces)
        {
            CWM_WordPiece wPieceScript = (obj.GetComponent("CWM_WordPiece")) as CWM_WordPiece;
            wPieceScript.selected = false;

            CChangeTexture otherScript = (wPieceScript.GetComponent("CChangeTexture")) as CChangeTexture;
            otherScript.ChangeColor(Color.white);
        }

        currentWordPieces.Clear();
        currentWord = string.Empty;
    }

    //---------------------------------------------------------------
    void ShowLevelClearedScreen(bool win)
    {
        // Single-player shows no result screen: it pauses, closes the UI and hides the board.
        if (GlobalData.Instance.IS_SINGLE_PLAYER)
        {
            GlobalData.Instance.singleGamePaused = true;
            ingameUI.Destroy();
            
            this.gameObject.SetActive(false);
            return;
        }

        if (GlobalData.Instance.IS_DEMO)
        {
            if(win)
            {
                // A demo win goes straight to a new board; a loss hides the board behind the demo
                // screen, whose continue button reactivates it.
                StartNewTablero(false);
            }
            else
            {
                levelClearedDemo.gameObject.SetActive(true);
                levelClearedDemo.Initialize();
                ingameUI.exitWindow.Destroy();
                this.gameObject.SetActive(false);
            }
            return;
        }
        
        //Si ha superado el nivel envía los datos al servidor
        if (win)
        {

            //Si se encuentra en el juego de concurso envía los datos al servidor
			if (GlobalData.Instance.gameType == GameType.Concurso)
			{
			    // Contest points are the seconds left on the contestant timer plus the letters: 12
			    // seconds and 7 letters add 19 to the temporary, daily and word-matrix totals
			    // before the results are sent.
			    PlayerPrefs.SetInt("puntosTemp", timerConcursante.seconds + totalLetras);

                DailyInfo.Instance.addPuntosConcurso(timerConcursante.seconds + totalLetras);

                DailyInfo.Instance.infoConcurso.puntuacionWordMatrix += timerConcursante.seconds + totalLetras;
			    DailyInfo.Instance.SaveInfoConcurso();
                StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
			}
			//Si es torneo incrementa los rounds jugados del modo torneo y lo guarda en el diccionario
			else if (GlobalData.Instance.gameType == GameType.Torneo && !estamosEnComprobacion)
            {
                //Incrementamos la puntuación de word matrix
                DailyInfo.Instance.infoTorneo.puntuacionWordMatrix += timer.seconds + totalLetras;
                // Tournament points use the main timer; the round count passed along was raised
                // when this board started.
                DailyInfo.Instance.setPuntosMosaicoTorneo(timer.seconds + totalLetras, DailyInfo.Instance.infoTorneo.wordMatrixRounds);
                Debug.Log("Totals a enviar: " + DailyInfo.Instance.infoTorneo.puntuacionWordMatrix);
                DailyInfo.Instance.SaveInfoTorneo();
            }
            else if (GlobalData.Instance.gameType == GameType.Entrenamiento && !estamosEnComprobacion)
            {
                 PlayerPrefs.SetInt("puntosTemp", timer.seconds + totalLetras);
            }
        }
 
            //Hay que detener todos los contadores
            StopCoroutine("StartCountDown");
            // Reached for wins and losses alike in the non-single, non-demo modes.
            timerConcursante.StopCountDown();
            timer.StopCountDown();
            paused = true;

            ingameUI.exitWindow.Destroy();
            ingameUI.gameObject.SetActive(false);
            ingameUI.Destroy();

            //Mostramos la pantalla de superado o no superado
            levelClearedScreen.gameObject.SetActive(true);
            if(estamosEnComprobacion)
            {
                // A check round is always shown as not won.
                levelClearedScreen.Initialize(false);
            }
            else
            {
                levelClearedScreen.Initialize(win);
            }

            if (GlobalData.Instance.gameType == GameType.Concurso)
            {
                // Only contest mode hides the board here.
                this.gameObject.SetActive(false);
            }
    }

    /// <summary>
    /// Beeps, waits a second, beeps again, waits a second and beeps a third time, then sets
    /// outOfTimeByPlayer. With extraSecs at 0, the beeps fall at 0, 1 and 2 seconds, and Update
    /// ends the round from 2 seconds on.
    /// </summary>
    IEnumerator StartCountDown ()
    {
        while (extraSecs < 2)
        {
			if (GlobalData.Instance.isSoundsActive())
			{
				audio.PlayOneShot(audioBeep);
			}
            extraSecs++;
            yield return new WaitForSeconds(1f);
        }

		if (GlobalData.Instance.isSoundsActive())
		{
			audio.PlayOneShot(audioBeep);
		}

        outOfTimeByPlayer = true;
    }
}

/*
 * Runs a word-clearing board in which letter cubes fall into a 6 by 6 grid, the player selects
 * cubes to spell dictionary words, and each accepted word removes its cubes until the board is
 * empty or a timer runs out. The round flow goes from Start or empezarRonda through startGame or
 * showMisionActual to llenarTablero, which builds the letter string, and then to the SoltarFichas
 * coroutine, which drops one cube at a time. Selections from touches (letraSeleccionada) or from a
 * typed word (AutomaticSelectWord) are checked by comprobarPalabraValida, which colours the cubes
 * and the bar. barraPulsada and Update then settle the round, save scores per game type and switch
 * to the level-cleared screen. Nearly all methods share the grid arrays, selectedLetters and the
 * integer status, where 1 means play is accepted.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

public class AcroTableManager : MonoBehaviour, TableManagerInterface
{
	public CNextLevelInfoRetriever infoRetriever;

	public WordWipeLevelCleared levelClearedScreen;

	public WordWipeLevelCleared_DEMO levelClearedDemo;

	public UIIngameWordWipe ingameUI;

	public CWordWipePulling pulling;

	public CTimer timer;

	public CTimer timerConcursante;

	/// <summary>
	/// Set by CO_Aut_SelectWord before it selects any cube; in single player outside public games
	/// it decides whether selected cubes turn green or red.
	/// </summary>
	private bool globalPalabraValida;

	/// <summary>
	/// When 1, a word counts only if its length equals the number of cubes still on the board, so
	/// one word has to clear everything.
	/// </summary>
	public int unique;

	public AudioClip audioBeep;

	public Letra letterCube;

	public BarButton barButton;

	/// <summary>
	/// Grid of cubes indexed [row, column], with row 0 lowest on screen; null marks an empty cell.
	/// </summary>
	private Letra[,] letras;

	/// <summary>
	/// World position of each grid cell, filled once by initPositions and used as the target of
	/// every drop and shift.
	/// </summary>
	private Vector3[,] positions;

	/// <summary>
	/// Plain integers that mirror the Status enum: 1 lets drops and bar presses through, 2 is set
	/// when a round ends, 3 when the board overflows, 4 while a mission is shown.
	/// </summary>
	private int status;

	/// <summary>
	/// Cube most recently created above the board; its fila stays -1 until dropPulsada places it in
	/// the grid.
	/// </summary>
	private Letra actualLetter;

	private float cubeHeight;

	private float speed;

	private int numeroDeColumnas = 6;

	/// <summary>
	/// Cubes in the order they were picked, so their letters joined in order give the current word.
	/// </summary>
	private ArrayList selectedLetters;

	public DBManager dbManager;

	private float totalTime = 30f;

	private bool tiempoActivado;

	private int missionIndex;

	/// <summary>
	/// Starts at the number of cubes dropped and goes down by one for each grid cube removed;
	/// botonPulsado compares it with finalWord.Length.
	/// </summary>
	private int letrasLeft;

	/// <summary>
	/// Counts the warning beeps StartCountDown has already played.
	/// </summary>
	private int extraSecs;

	/// <summary>
	/// Set by StartCountDown after its final beep; Update then ends the round as though the main
	/// timer had run out.
	/// </summary>
	private bool outOfTimeByPlayer;

	private bool countDownStarted;

	public AudioClip[] correctSounds;

	/// <summary>
	/// Position in correctSounds, moved up or down one step per selection so feedback sounds climb
	/// and fall, and reset to 0 by barraPulsada and llenarTablero.
	/// </summary>
	private int musicIndex;

	private int totalMissions = 7;

	public bool isCorrect;

	private int demoRounds;

	public string currentWords = string.Empty;

	/// <summary>
	/// Letters dropped onto the board for the current round, in drop order.
	/// </summary>
	private string finalWord = string.Empty;

	/// <summary>
	/// First word chosen by the most recent GenerateLevel call.
	/// </summary>
	private string palabraPrueba = string.Empty;

	/// <summary>
	/// Sum of the lengths of accepted words this round; added to the remaining seconds to form the
	/// score.
	/// </summary>
	private int totalLetras;

	private int cont;

	private ArrayList letras_en_tablero;

	public AudioClip wrongSound;

	public AudioClip correctSound;

	public AudioClip dropSound;

	public AudioClip caeLetra;

	public AudioClip sonidoFalla;

	public bool paused;

	public ArrayList singleWords;

	/// <summary>
	/// True while a round runs in comprobacion mode, which skips score saving and ends on the
	/// not-won screen.
	/// </summary>
	private bool estamosEnComprobacion;

	/// <summary>
	/// Length of the current run of consonants drawn by getRandomLetter.
	/// </summary>
	private int numeroDeConsonantesSeguidos;

	private void Awake()
	{
		Game.trackPage("word_wipe", "word_wipe");
	}

	private void OnDestroy()
	{
		Game.trackEvent("AP_letris", "AP_letris", "Tiempo_wordwipe", "Tiempo_wordwipe", (int)Time.timeSinceLevelLoad);
	}

	private void Start()
	{
		// Initialisation order matters: initPositions must create the grid before empezarRonda,
		// because in multiplayer empezarRonda fills the board straight away.
		GlobalData.Instance.singleGamePaused = false;
		Debug.Log("GAMETYPE: " + GlobalData.Instance.gameType);
		if (GlobalData.Instance.IS_SINGLE_PLAYER)
		{
			numeroDeColumnas = 6;
		}
		AcroTableSingleton.Instance.tablero = this;
		letras_en_tablero = new ArrayList();
		status = 0;
		initPositions();
		empezarRonda();
	}

	/// <summary>
	/// Multiplayer goes straight into startGame, while single player only resets the timer and
	/// opens the in-game UI without filling the board here. singleWords is created before
	/// llenarTablero clears it.
	/// </summary>
	public void empezarRonda()
	{
		singleWords = new ArrayList();
		if (GlobalData.Instance.IS_SINGLE_PLAYER)
		{
			timer.StopCountDown();
			timer.Initialize(PlayerPrefs.GetInt("singleTime"));
			ingameUI.gameObject.SetActive(value: true);
			ingameUI.Initialize();
		}
		else
		{
			startGame();
		}
		barButton.setRojo();
		isCorrect = false;
		selectedLetters = new ArrayList(20);
	}

	public void AutomaticSelectWord(string word)
	{
		// Cubes store their letter in lower case (see createCubeWithLetter), so the word is
		// lowered to match.
		StartCoroutine(CO_Aut_SelectWord(word.ToLower()));
	}

	private bool isLetraInList(ArrayList list, Letra l)
	{
		foreach (Letra item in list)
		{
			if (item == l)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts occupied cells, which excludes a falling cube not yet dropped; these fixed 6 by 6
	/// bounds match numeroDeColumnas while it is 6.
	/// </summary>
	private int getCantidadLetrasEnElTablero()
	{
		int num = 0;
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				if (letras[i, j] != null)
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Checks whether p can be spelled from distinct cubes on the board, with the falling cube
	/// allowed as one extra source, and only then asks the dictionary. Each letter of p takes the
	/// first unused cube holding it, so "aa" needs two different "a" cubes. With unique == 1 it
	/// first requires p to use every cube on the board.
	/// </summary>
	private bool palabraValida(string p)
	{
		if (unique == 1 && getCantidadLetrasEnElTablero() != p.Length)
		{
			return false;
		}
		ArrayList arrayList = new ArrayList(8);
		bool flag = false;
		bool flag2 = false;
		for (int i = 0; i < p.Length; i++)
		{
			flag = false;
			for (int j = 0; j < 6; j++)
			{
				for (int k = 0; k < 6; k++)
				{
					if (letras[j, k] != null && letras[j, k].letra == p[i].ToString() && !isLetraInList(arrayList, letras[j, k]))
					{
						flag = true;
						arrayList.Add(letras[j, k]);
						break;
					}
					// The falling letter may not be in the grid yet, so it is offered as an extra
					// candidate, only once per word and only if the grid has not given it already.
					if (!flag2 && actualLetter != null && actualLetter.letra == p[i].ToString() && !isLetraInList(arrayList, actualLetter))
					{
						flag = true;
						flag2 = true;
						arrayList.Add(actualLetter);
						break;
					}
				}
				if (flag)
				{
					break;
				}
			}
			if (!flag)
			{
				break;
			}
		}
		// An empty p never enters the loop, leaves flag false and is rejected.
		if (flag)
		{
			return dbManager.existsWord(p);
		}
		return false;
	}

	/// <summary>
	/// Selects the cubes for a typed word one by one, 0.1 seconds apart, always taking the first
	/// unselected grid cube holding each letter. If a letter has no cube, the bar is forced red and
	/// pressed, which clears the selection. Otherwise, after 0.4 seconds, it judges the word
	/// actually built from selectedLetters and presses the bar green or red, so barraPulsada does
	/// the accepting or rejecting.
	/// </summary>
	private IEnumerator CO_Aut_SelectWord(string word)
	{
		globalPalabraValida = palabraValida(word);
		for (int i = 0; i < word.Length; i++)
		{
			bool finded = false;
			for (int j = 0; j < 6; j++)
			{
				for (int k = 0; k < 6; k++)
				{
					if (!(letras[j, k] != null))
					{
						continue;
					}
					if (letras[j, k].letra == word[i].ToString() && !letras[j, k].selected)
					{
						finded = true;
						letraSeleccionada(letras[j, k]);
						break;
					}
				}
				if (finded)
				{
					break;
				}
			}
			if (!finded)
			{
				barButton.setRojo();
				barraPulsada();
				yield break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.4f);
		word = wordFromSelectedLetters();
		if (unique == 1 && word.Length != getCantidadLetrasEnElTablero())
		{
			barButton.setRojo();
			barraPulsada();
		}
		else if (dbManager.existsWord(word))
		{
			barButton.setVerde();
			barraPulsada();
		}
		else
		{
			barButton.setRojo();
			barraPulsada();
		}
	}

	/// <summary>
	/// Handles one cube tap. The first cube starts a word in red (or by globalPalabraValida in
	/// single player). Tapping the last selected cube again removes it, and tapping any other
	/// unselected cube adds it. Both later cases recheck the word so colours and the bar stay
	/// current. Tapping a selected cube that is not the last one does nothing.
	/// </summary>
	public void letraSeleccionada(Letra letra)
	{
		if (selectedLetters.Count == 0)
		{
			if (!GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex]);
			}
			selectedLetters.Add(letra);
			if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
			{
				if (globalPalabraValida)
				{
					letra.setVerde();
				}
				else
				{
					letra.setRojo();
				}
			}
			else
			{
				letra.setRojo();
			}
			isCorrect = false;
			return;
		}
		Letra letra2 = (Letra)selectedLetters[selectedLetters.Count - 1];
		if (letra2 == letra)
		{
			if (!GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				// Steps the sound index down but never below 0; the next branch steps it up but
				// never past the last entry of correctSounds.
				if (musicIndex - 1 < 0)
				{
					SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex]);
				}
				else
				{
					SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex--]);
				}
			}
			selectedLetters.RemoveAt(selectedLetters.Count - 1);
			letra.setAzul();
			comprobarPalabraValida();
		}
		else if (!letra.selected)
		{
			if (!GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				if (musicIndex + 1 >= correctSounds.Length)
				{
					SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex]);
				}
				else
				{
					SoundManager.Instance.SM.PlaySound(correctSounds[++musicIndex]);
				}
			}
			selectedLetters.Add(letra);
			letra.selected = true;
			comprobarPalabraValida();
		}
	}

	/// <summary>
	/// Ignored unless status is 1. A green bar means the selection was already validated by
	/// comprobarPalabraValida, so the word is stored, scored and its cubes removed. If that empties
	/// the board the round is won and the score is saved for the current game type. A red bar just
	/// deselects.
	/// </summary>
	public void barraPulsada()
	{
		if (status != 1)
		{
			return;
		}
		ingameUI.mano.hidden = true;
		musicIndex = 0;
		if (barButton.esVerde)
		{
			SoundManager.Instance.SM.PlaySound(correctSound);
			Debug.Log("****** SINGLE WORDS");
			singleWords.Add(wordFromSelectedLetters());
			totalLetras += selectedLetters.Count;
			deleteSelected();
			if (estaTableroVacio())
			{
				missionIndex++;
				// Keeps missionIndex in 0..8, the same range startGame draws from.
				if (missionIndex > 8)
				{
					missionIndex = 0;
				}
				status = 2;
				timer.StopCountDown();
				timerConcursante.StopCountDown();
				vaciarTablero();
				if (GlobalData.Instance.IS_SINGLE_PLAYER)
				{
					gameObject.SetActive(value: false);
					return;
				}
				if (GlobalData.Instance.IS_DEMO)
				{
					Debug.Log("ha acertado a saco");
					ingameUI.Destroy();
					showMisionActual(false, false);
					return;
				}
				if (GlobalData.Instance.gameType == GameType.Concurso)
				{
					// Contest score is the contestant timer's remaining seconds plus letters
					// cleared: 12 seconds left and 9 letters give 21 points.
					PlayerPrefs.SetInt("puntosTemp", timerConcursante.seconds + totalLetras);
					DailyInfo.Instance.infoConcurso.puntuacionWordWipe += timerConcursante.seconds + totalLetras;
					DailyInfo.Instance.addPuntosConcurso(timerConcursante.seconds + totalLetras);
					DailyInfo.Instance.SaveInfoConcurso();
					StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
				}
				else if (GlobalData.Instance.gameType == GameType.Torneo && !estamosEnComprobacion)
				{
					Debug.Log("RONDA: " + DailyInfo.Instance.infoTorneo.wordWipeRounds);
					DailyInfo.Instance.infoTorneo.puntuacionWordWipe += timer.seconds + totalLetras;
					DailyInfo.Instance.setPuntosEntrenoTorneo(timer.seconds + totalLetras, DailyInfo.Instance.infoTorneo.wordWipeRounds);
					DailyInfo.Instance.SaveInfoTorneo();
				}
				else if (GlobalData.Instance.gameType == GameType.Entrenamiento && !estamosEnComprobacion)
				{
					PlayerPrefs.SetInt("puntosTemp", timer.seconds + totalLetras);
				}
				// wwRound picks the next training word length in llenarTablero; Update resets it
				// to 1 on a timeout.
				if (!estamosEnComprobacion)
				{
					PlayerPrefs.SetInt("wwRound", PlayerPrefs.GetInt("wwRound") + 1);
				}
				gameObject.SetActive(value: false);
				ingameUI.exitWindow.Destroy();
				ingameUI.gameObject.SetActive(value: false);
				ingameUI.Destroy();
				levelClearedScreen.gameObject.SetActive(value: true);
				if (estamosEnComprobacion)
				{
					levelClearedScreen.Initialize(win: false, estamosEnComprobacion);
				}
				else
				{
					levelClearedScreen.Initialize(win: true, estamosEnComprobacion);
				}
			}
			barButton.setRojo();
			isCorrect = false;
		}
		else
		{
			// In public games only words longer than two letters are sent as a failed input.
			if (GlobalData.Instance.IS_PUBLIC_GAME && wordFromSelectedLetters().Length > 2)
			{
				pulling.SendPublicInput(wordFromSelectedLetters(), win: false);
			}
			if (!GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				GetComponent<AudioSource>().PlayOneShot(wrongSound);
			}
			unselectSelected();
		}
	}

	/// <summary>
	/// True when no grid cell holds a cube; a falling cube that has not been dropped is not
	/// counted.
	/// </summary>
	private bool estaTableroVacio()
	{
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				if (letras[i, j] != null)
				{
					return false;
				}
			}
		}
		return true;
	}

	private void unselectSelected()
	{
		foreach (Letra selectedLetter in selectedLetters)
		{
			selectedLetter.setAzul();
		}
		selectedLetters.Clear();
	}

	/// <summary>
	/// Removes the selected cubes from the grid and then packs each column down. In each column,
	/// rows are scanned from the bottom while num counts empty cells seen so far, and every cube
	/// above a gap moves down by num rows with a 0.3 second tween. Example: rows 0 and 2 empty and
	/// a cube in row 3 gives num = 2, so that cube moves to row 1.
	/// </summary>
	private void deleteSelected()
	{
		Debug.Log("Borrar Pulsado");
		foreach (Letra selectedLetter in selectedLetters)
		{
			// A cube with no row or column is the falling one; it is replaced by a new falling
			// cube before being destroyed and does not count against letrasLeft.
			if (selectedLetter.fila == -1 || selectedLetter.columna == -1)
			{
				createNewActualLetter("A");
				UnityEngine.Object.Destroy(selectedLetter.gameObject);
			}
			else
			{
				letras[selectedLetter.fila, selectedLetter.columna] = null;
				UnityEngine.Object.Destroy(selectedLetter.gameObject);
				letrasLeft--;
			}
		}
		selectedLetters.Clear();
		int num = 0;
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				if (letras[j, i] == null)
				{
					num++;
				}
				else if (j > 0 && num > 0)
				{
					Letra letra = letras[j, i];
					letras[letra.fila, i] = null;
					Vector3 vector = positions[j - num, i];
					Vector3 value = new Vector3(vector.x, vector.y, vector.z);
					iTween.MoveTo(letra.gameObject, value, 0.3f);
					letra.fila = j - num;
					letras[j - num, i] = letra;
				}
			}
			num = 0;
		}
	}

	public void botonPulsado(string idBoton)
	{
		if (idBoton.Equals("drop"))
		{
			if (status == 1)
			{
				dropPulsada();
			}
		}
		else if (idBoton.Equals("removeLast"))
		{
			removeLastSelectedLetter();
		}
		else if (idBoton.Equals("restartGame"))
		{
			GetComponent<AudioSource>().PlayOneShot(dropSound);
			// If any cube has been cleared, the board is rebuilt from the same finalWord;
			// otherwise only the selection is undone.
			if (letrasLeft < finalWord.Length)
			{
				RestartGame();
			}
			else
			{
				DeselectAll();
			}
			singleWords.Clear();
		}
	}

	/// <summary>
	/// Always removes the last selected cube and rechecks, so DeselectAll can call it until the
	/// list is empty.
	/// </summary>
	public void removeLastSelectedLetter()
	{
		if (selectedLetters.Count > 0)
		{
			if (musicIndex - 1 < 0)
			{
				SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex]);
			}
			else
			{
				SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex--]);
			}
			Letra letra = (Letra)selectedLetters[selectedLetters.Count - 1];
			letra.setAzul();
			selectedLetters.Remove(letra);
			comprobarPalabraValida();
		}
	}

	/// <summary>
	/// Places the falling cube in the lowest empty row of its column, keeping its z position. If
	/// the column is full, nothing moves.
	/// </summary>
	private void dropPulsada()
	{
		for (int i = 0; i < 6; i++)
		{
			if (letras[i, actualLetter.columna] == null)
			{
				Vector3 position = actualLetter.transform.position;
				Vector3 vector = positions[i, actualLetter.columna];
				position.x = vector.x;
				position.y = vector.y;
				iTween.MoveTo(actualLetter.gameObject, position, 0.5f);
				actualLetter.fila = i;
				letras[i, actualLetter.columna] = actualLetter;
				break;
			}
		}
	}

	public string wordFromSelectedLetters()
	{
		string text = string.Empty;
		foreach (Letra selectedLetter in selectedLetters)
		{
			text += selectedLetter.letra;
		}
		return text;
	}

	/// <summary>
	/// A word is rejected when the dictionary lacks it or, with unique == 1, when it does not use
	/// every cube on the board. In both cases the bar turns red and isCorrect is cleared. The first
	/// accepted word ever, tracked in PlayerPrefs under "manomano", also shows the hint hand once.
	/// </summary>
	private void comprobarPalabraValida()
	{
		string text = wordFromSelectedLetters();
		Debug.Log("va a comprobar " + text);
		if (!dbManager.existsWord(text) || (unique == 1 && text.Length != getCantidadLetrasEnElTablero()))
		{
			foreach (Letra selectedLetter in selectedLetters)
			{
				if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
				{
					if (globalPalabraValida)
					{
						selectedLetter.setVerde();
					}
					else
					{
						selectedLetter.setRojo();
					}
				}
				else
				{
					selectedLetter.setRojo();
				}
			}
			barButton.setRojo();
			isCorrect = false;
			ingameUI.mano.hidden = true;
			return;
		}
		foreach (Letra selectedLetter2 in selectedLetters)
		{
			selectedLetter2.setVerde();
		}
		barButton.setVerde();
		isCorrect = true;
		if (PlayerPrefs.GetInt("manomano", 0) == 0)
		{
			PlayerPrefs.SetInt("manomano", 1);
			PlayerPrefs.Save();
			ingameUI.mano.hidden = false;
		}
	}

	private IEnumerator esperarUnpoco()
	{
		yield return new WaitForSeconds(1f);
		levelClearedScreen.gameObject.SetActive(value: true);
		levelClearedScreen.Initialize(win: false, estamosEnComprobacion);
		ingameUI.Destroy();
		ingameUI.exitWindow.Destroy();
		ingameUI.gameObject.SetActive(value: false);
	}

	private void Update()
	{
		// The round ends here when the main timer has run out or when the contest countdown
		// finished, and then always counts as lost.
		if (timer.isTimerActive && timer.ended || outOfTimeByPlayer)
		{
			if (missionIndex > 8)
			{
				missionIndex = 0;
			}
			PlayerPrefs.SetInt("wwRound", 1);
			SoundManager.Instance.SM.PlaySound(sonidoFalla);
			status = 2;
			StopCoroutine("StartCountDown");
			timer.StopCountDown();
			timerConcursante.StopCountDown();
			vaciarTablero();
			if (GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				gameObject.SetActive(value: false);
				return;
			}
			if (GlobalData.Instance.IS_DEMO)
			{
				gameObject.SetActive(value: false);
				levelClearedDemo.gameObject.SetActive(value: true);
				levelClearedDemo.Initialize();
				ingameUI.exitWindow.Destroy();
				ingameUI.gameObject.SetActive(value: false);
				ingameUI.Destroy();
				return;
			}
			if (GlobalData.Instance.gameType == GameType.Concurso)
			{
				// A contest timeout scores letters cleared only, without any seconds.
				PlayerPrefs.SetInt("puntosTemp", totalLetras);
				DailyInfo.Instance.infoConcurso.puntuacionWordWipe += totalLetras;
				DailyInfo.Instance.addPuntosConcurso(totalLetras);
				DailyInfo.Instance.SaveInfoConcurso();
				StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
			}
			else if (GlobalData.Instance.gameType == GameType.Torneo && !estamosEnComprobacion)
			{
				Debug.Log("RONDA: " + DailyInfo.Instance.infoTorneo.wordWipeRounds);
				DailyInfo.Instance.infoTorneo.puntuacionWordWipe += timer.seconds + totalLetras;
				DailyInfo.Instance.setPuntosEntrenoTorneo(timer.seconds + totalLetras, DailyInfo.Instance.infoTorneo.wordWipeRounds);
				DailyInfo.Instance.SaveInfoTorneo();
			}
			else if (GlobalData.Instance.gameType == GameType.Entrenamiento && !estamosEnComprobacion)
			{
				PlayerPrefs.SetInt("puntosTemp", timer.seconds + totalLetras);
			}
			gameObject.SetActive(value: false);
			ingameUI.exitWindow.Destroy();
			ingameUI.gameObject.SetActive(value: false);
			ingameUI.Destroy();
			levelClearedScreen.gameObject.SetActive(value: true);
			levelClearedScreen.Initialize(win: false, estamosEnComprobacion);
		}
		else if (!GlobalData.Instance.IS_DEMO && GlobalData.Instance.gameType == GameType.Concurso && timerConcursante.isTimerActive && timerConcursante.ended && !countDownStarted)
		{
			countDownStarted = true;
			StartCoroutine("StartCountDown");
		}
	}

	/// <summary>
	/// Returns the row whose band from positions[i,0].y up to one cube height contains the falling
	/// cube. It returns -2 if the cube is below the bottom row and -1 if it is above the grid.
	/// </summary>
	private int getFilaDeActualLetter()
	{
		for (int i = 0; i < 6; i++)
		{
			if (actualLetter.transform.position.y > positions[i, 0].y && actualLetter.transform.position.y < positions[i, 0].y + cubeHeight)
			{
				return i;
			}
		}
		if (actualLetter.transform.position.y < positions[0, 0].y)
		{
			return -2;
		}
		return -1;
	}

	/// <summary>
	/// Refills with restart true, so timers keep running and llenarTablero drops the same finalWord
	/// again.
	/// </summary>
	private void RestartGame()
	{
		status = 1;
		vaciarTablero();
		showMisionActual(true, estamosEnComprobacion);
	}

	public void startGame()
	{
		status = 1;
		// Random.Range with integers excludes the upper bound, so missionIndex is 0..8.
		missionIndex = UnityEngine.Random.Range(0, 9);
		showMisionActual(false, false);
	}

	private void DeselectAll()
	{
		while (selectedLetters.Count > 0)
		{
			removeLastSelectedLetter();
		}
	}

	public void misionCompletada()
	{
		CancelInvoke();
		status = 4;
		vaciarTablero();
		showMisionActual(false, false);
		// A stored per-mission speed wins; otherwise the default is (9 + missionIndex) / 10, so
		// mission 3 gives 1.2.
		speed = (float)PlayerPrefs.GetInt("speed" + missionIndex, 9 + missionIndex) / 10f;
		Debug.Log("SPEED " + speed);
	}

	/// <summary>
	/// restart keeps the running timers and the open UI; otherwise the 30 second timer, and in
	/// contests the contestant timer, start over. comprobacion is passed on to llenarTablero as a
	/// restart, so it drops the existing finalWord instead of generating a new one.
	/// </summary>
	public void showMisionActual(bool restart, bool comprobacion)
	{
		estamosEnComprobacion = comprobacion;
		if (!restart)
		{
			totalTime = 30f;
			if (!GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				timer.StopCountDown();
				timer.Initialize(totalTime);
				timer.StartCountDown();
			}
			if (!GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_DEMO && GlobalData.Instance.gameType == GameType.Concurso)
			{
				timerConcursante.StopCountDown();
				// The contestant time limit comes as text from DailyInfo and is parsed as a float.
				timerConcursante.Initialize(float.Parse(DailyInfo.Instance.infoConcursante));
				timerConcursante.StartCountDown();
			}
		}
		barButton.setRojo();
		isCorrect = false;
		if (GlobalData.Instance.IS_SINGLE_PLAYER)
		{
			timer.StopCountDown();
			timer.Initialize(PlayerPrefs.GetInt("singleTime"));
			timer.StartCountDown();
			vaciarTablero();
		}
		bool restart2 = restart || comprobacion;
		llenarTablero(restart2);
		if (!restart && !GlobalData.Instance.IS_SINGLE_PLAYER)
		{
			ingameUI.gameObject.SetActive(value: true);
			ingameUI.Initialize();
		}
	}

	/// <summary>
	/// Builds finalWord and then starts dropping it. Single player and contest read a prepared
	/// "letters#words" string with no shuffling. Demo, training and tournament generate one or two
	/// words of a length chosen by round (4-5, 6-7, then 8-9) and shuffle their letters. On a
	/// restart none of these branches run, so finalWord keeps the previous letters.
	/// </summary>
	private void llenarTablero(bool restart)
	{
		singleWords.Clear();
		totalLetras = 0;
		musicIndex = 0;
		status = 1;
		if (GlobalData.Instance.IS_SINGLE_PLAYER)
		{
		}
		else if (GlobalData.Instance.IS_DEMO && !restart)
		{
			demoRounds++;
		}
		else if (GlobalData.Instance.gameType == GameType.Torneo && !restart)
		{
			DailyInfo.Instance.infoTorneo.wordWipeRounds++;
			DailyInfo.Instance.SaveInfoTorneo();
		}
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilder2 = new StringBuilder();
		if (GlobalData.Instance.IS_SINGLE_PLAYER)
		{
			string[] array = PlayerPrefs.GetString("singleTablero").Split("#"[0]);
			stringBuilder.Append(array[0]);
			currentWords = array[1];
			Debug.Log(stringBuilder);
			finalWord = stringBuilder.ToString();
		}
		else if (GlobalData.Instance.IS_DEMO && !restart)
		{
			if (demoRounds == 1)
			{
				stringBuilder2.Append(GenerateLevel(4, 5));
			}
			else if (demoRounds == 2)
			{
				stringBuilder2.Append(GenerateLevel(6, 7));
			}
			else
			{
				stringBuilder2.Append(GenerateLevel(8, 9));
			}
			Debug.Log("RONDA: " + demoRounds);
			string[] array2 = stringBuilder2.ToString().Split("#"[0]);
			stringBuilder2 = new StringBuilder();
			stringBuilder2.Append(array2[0]);
			currentWords = array2[1];
			// Shuffles by repeatedly moving a random remaining character to the output.
			while (stringBuilder2.Length > 0)
			{
				int index = Random.Range(0, stringBuilder2.Length);
				stringBuilder.Append(stringBuilder2[index].ToString());
				stringBuilder2.Remove(index, 1);
			}
			Debug.Log("FINAL1" + stringBuilder);
			// If the shuffle reproduced the word unchanged, the first two characters are swapped
			// so the board never shows the answer in order. Generated words are at least 3 letters
			// long, so index 1 exists.
			if (stringBuilder.ToString().Equals(array2[0]))
			{
				char value = stringBuilder[0];
				stringBuilder[0] = stringBuilder[1];
				stringBuilder[1] = value;
			}
			finalWord = stringBuilder.ToString();
		}
		else if (GlobalData.Instance.gameType == GameType.Entrenamiento && !restart)
		{
			if (PlayerPrefs.GetInt("wwRound") == 1)
			{
				stringBuilder2.Append(GenerateLevel(4, 5));
			}
			else if (PlayerPrefs.GetInt("wwRound") == 2)
			{
				stringBuilder2.Append(GenerateLevel(6, 7));
			}
			else
			{
				stringBuilder2.Append(GenerateLevel(8, 9));
			}
			Debug.Log("palabras: " + stringBuilder2);
			string[] array3 = stringBuilder2.ToString().Split("#"[0]);
			stringBuilder2 = new StringBuilder();
			stringBuilder2.Append(array3[0]);
			currentWords = array3[1];
			while (stringBuilder2.Length > 0)
			{
				int index2 = Random.Range(0, stringBuilder2.Length);
				stringBuilder.Append(stringBuilder2[index2].ToString());
				stringBuilder2.Remove(index2, 1);
			}
			Debug.Log("FINAL2 " + stringBuilder + " - " + array3[0]);
			if (stringBuilder.ToString().Equals(array3[0]))
			{
				char value2 = stringBuilder[0];
				stringBuilder[0] = stringBuilder[1];
				stringBuilder[1] = value2;
			}
			finalWord = stringBuilder.ToString();
		}
		else if (GlobalData.Instance.gameType == GameType.Torneo && !restart)
		{
			if (DailyInfo.Instance.infoTorneo.wordWipeRounds == 1)
			{
				stringBuilder2.Append(GenerateLevel(4, 5));
			}
			else if (DailyInfo.Instance.infoTorneo.wordWipeRounds == 2)
			{
				stringBuilder2.Append(GenerateLevel(6, 7));
			}
			else
			{
				stringBuilder2.Append(GenerateLevel(8, 9));
			}
			Debug.Log("palabras: " + stringBuilder2);
			string[] array4 = stringBuilder2.ToString().Split("#"[0]);
			stringBuilder2 = new StringBuilder();
			stringBuilder2.Append(array4[0]);
			currentWords = array4[1];
			while (stringBuilder2.Length > 0)
			{
				int index3 = Random.Range(0, stringBuilder2.Length);
				stringBuilder.Append(stringBuilder2[index3].ToString());
				stringBuilder2.Remove(index3, 1);
			}
			Debug.Log("FINAL3" + stringBuilder);
			if (stringBuilder.ToString().Equals(array4[0]))
			{
				char value3 = stringBuilder[0];
				stringBuilder[0] = stringBuilder[1];
				stringBuilder[1] = value3;
			}
			finalWord = stringBuilder.ToString();
		}
		else if (GlobalData.Instance.gameType == GameType.Concurso && !restart)
		{
			string[] array5 = DailyInfo.Instance.tableInfo.Split("#"[0]);
			stringBuilder.Append(array5[0]);
			currentWords = array5[1];
			Debug.Log(stringBuilder);
			finalWord = stringBuilder.ToString();
		}
		letrasLeft = finalWord.Length;
		StartCoroutine("SoltarFichas");
	}

	/// <summary>
	/// Each cube is created above the board and dropped immediately, 0.04 seconds apart. Every
	/// character above U+00C8 is mapped to the "ñ" cube.
	/// </summary>
	private IEnumerator SoltarFichas()
	{
		for (int i = 0; i < finalWord.Length; i++)
		{
			if (finalWord[i] > '\u00c8')
			{
				createNewActualLetter("ñ");
			}
			else
			{
				createNewActualLetter(finalWord[i].ToString());
			}
			if (!GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				SoundManager.Instance.SM.PlaySound(caeLetra);
			}
			dropPulsada();
			yield return new WaitForSeconds(0.04f);
		}
	}

	/// <summary>
	/// Clears the board and starts a new round from the first mission.
	/// </summary>
	private void gameOver()
	{
		CancelInvoke();
		Debug.Log("Game Over");
		missionIndex = 0;
		vaciarTablero();
		startGame();
	}

	/// <summary>
	/// Destroys the falling cube and every grid cube, empties the grid and the selection, and
	/// resets the bar to red.
	/// </summary>
	private void vaciarTablero()
	{
		if ((bool)actualLetter)
		{
			UnityEngine.Object.Destroy(actualLetter.gameObject);
		}
		selectedLetters.Clear();
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				if (letras[i, j] != null)
				{
					Letra letra = letras[i, j];
					UnityEngine.Object.Destroy(letra.gameObject);
					letras[i, j] = null;
				}
			}
		}
		barButton.setRojo();
		isCorrect = false;
	}

	/// <summary>
	/// Finds the first empty cell, scanning rows from the bottom and columns left to right, and
	/// spawns the new cube at y = 2 above that column. If every cell is full, the board has
	/// overflowed and the game restarts through gameOver.
	/// </summary>
	private void createNewActualLetter(string l)
	{
		int num = -1;
		int num2 = -1;
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < numeroDeColumnas; j++)
			{
				if (letras[i, j] == null)
				{
					num2 = i;
					num = j;
					i = 6;
					break;
				}
			}
		}
		if (num2 == -1)
		{
			status = 3;
			gameOver();
		}
		else
		{
			actualLetter = createCubeWithLetter(l);
			actualLetter.columna = num;
			actualLetter.fila = -1;
			Vector3 position = positions[num2, num];
			position.y = 2f;
			actualLetter.transform.position = position;
		}
	}

	/// <summary>
	/// Measures a temporary cube to size the grid, then lays out 6 rows upward from a point near
	/// the bottom bar. Columns start 2.5 cube widths left of screen centre, so with six columns at
	/// x0 + k*w, the middle of the grid (x0 + 2.5w) sits at the centre.
	/// </summary>
	private void initPositions()
	{
		Vector3 vector = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.537f, 2f));
		Vector3 vector2 = Camera.main.ScreenToWorldPoint(new Vector3((float)Screen.width * 0.5f, (float)TextureManager.Instance.barra_v_down.height - (float)TextureManager.Instance.barra_v_down.height * 0.1f, 2.5f));
		Letra letra = (Letra)UnityEngine.Object.Instantiate(letterCube);
		float x = letra.GetComponent<Renderer>().bounds.size.x;
		cubeHeight = letra.GetComponent<Renderer>().bounds.size.y;
		Debug.Log("INIT: " + cubeHeight);
		float x2 = vector2.x - x * 2.5f;
		float num = vector2.y + cubeHeight * 2.2f;
		vector2.x = x2;
		if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
		{
			vector2.y = num - 0.5f;
		}
		else
		{
			vector2.y = num;
		}
		positions = new Vector3[6, numeroDeColumnas];
		letras = new Letra[6, numeroDeColumnas];
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < numeroDeColumnas; j++)
			{
				positions[i, j] = vector2;
				letras[i, j] = null;
				vector2.x += letra.GetComponent<Renderer>().bounds.size.x;
			}
			vector2.x = x2;
			vector2.y += cubeHeight;
		}
		UnityEngine.Object.Destroy(letra.gameObject);
	}

	/// <summary>
	/// The cube's texture index is the letter minus 'a': "c" gives 2. Anything past 'z' is clamped
	/// to 26, so "ñ" (code 241, giving 144) uses material 26.
	/// </summary>
	private Letra createCubeWithLetter(string letter)
	{
		Letra letra = (Letra)UnityEngine.Object.Instantiate(letterCube);
		if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
		{
			letra.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
		Debug.Log("Letra: " + letter);
		letter = letter.ToLower();
		int num = letter.ToCharArray()[0] - 97;
		if (num > 26)
		{
			num = 26;
		}
		letra.letraPlane.GetComponent<Renderer>().material = TextureManager.Instance.letterMaterials[num];
		letra.letraPlane.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
		letra.letra = letter;
		return letra;
	}

	/// <summary>
	/// Compares against upper-case vowels only, matching the letters getRandomLetter returns.
	/// </summary>
	private bool esVocal(string l)
	{
		if (!(l.Equals("A")) && !(l.Equals("O")) && !(l.Equals("E")) && !(l.Equals("I")))
		{
			return l.Equals("U");
		}
		return true;
	}

	/// <summary>
	/// Draws a number in 0..9999 and returns the letter whose half-open range [start, end) contains
	/// it, so each letter's chance is its range width over 10000; a draw of 500 gives "A". A fifth
	/// consonant in a row is redrawn until a vowel comes up, so five consonants never appear in a
	/// row.
	/// </summary>
	private string getRandomLetter()
	{
		ArrayList arrayList = new ArrayList(27);
		arrayList.Add(new LetterStruct(0, 1253, "A"));
		arrayList.Add(new LetterStruct(1253, 1395, "B"));
		arrayList.Add(new LetterStruct(1395, 1863, "C"));
		arrayList.Add(new LetterStruct(1863, 2449, "D"));
		arrayList.Add(new LetterStruct(2449, 3817, "E"));
		arrayList.Add(new LetterStruct(3817, 3886, "F"));
		arrayList.Add(new LetterStruct(3886, 3987, "G"));
		arrayList.Add(new LetterStruct(3987, 4057, "H"));
		arrayList.Add(new LetterStruct(4057, 4682, "I"));
		arrayList.Add(new LetterStruct(4682, 4726, "J"));
		arrayList.Add(new LetterStruct(4726, 4727, "K"));
		arrayList.Add(new LetterStruct(4727, 5224, "L"));
		arrayList.Add(new LetterStruct(5224, 5539, "M"));
		arrayList.Add(new LetterStruct(5539, 6210, "N"));
		arrayList.Add(new LetterStruct(6210, 7078, "O"));
		arrayList.Add(new LetterStruct(7078, 7329, "P"));
		arrayList.Add(new LetterStruct(7329, 7417, "Q"));
		arrayList.Add(new LetterStruct(7417, 8104, "R"));
		arrayList.Add(new LetterStruct(8104, 8902, "S"));
		arrayList.Add(new LetterStruct(8902, 9365, "T"));
		arrayList.Add(new LetterStruct(9365, 9758, "U"));
		arrayList.Add(new LetterStruct(9758, 9848, "V"));
		arrayList.Add(new LetterStruct(9848, 9850, "W"));
		arrayList.Add(new LetterStruct(9850, 9872, "X"));
		arrayList.Add(new LetterStruct(9872, 9962, "Y"));
		arrayList.Add(new LetterStruct(9962, 10000, "Z"));
		int num = Random.Range(0, 10000);
		foreach (LetterStruct item in arrayList)
		{
			if (num >= item.start && num < item.end)
			{
				if (esVocal(item.letra))
				{
					numeroDeConsonantesSeguidos = 0;
				}
				else
				{
					numeroDeConsonantesSeguidos++;
				}
				if (numeroDeConsonantesSeguidos >= 5)
				{
					return getRandomLetter();
				}
				return item.letra;
			}
		}
		return "A";
	}

	/// <summary>
	/// Picks a total length in [minLength, maxLength] and a split point. If either part would be
	/// under 3 letters, one word of the full length is used; otherwise two words are joined.
	/// Example: total 7 split at 4 gives a 4-letter and a 3-letter word. The result is
	/// "letters#first" or "letters#first, second", which llenarTablero splits on '#'.
	/// </summary>
	private string GenerateLevel(int minLength, int maxLength)
	{
		int num = Random.Range(minLength, maxLength + 1);
		Debug.Log("llama con " + num);
		int num2 = Random.Range(0, num);
		ArrayList arrayList = new ArrayList();
		if (num2 < 3 || num - num2 < 3)
		{
			arrayList.Add(GetAleatoryWord(num));
		}
		else
		{
			arrayList.Add(GetAleatoryWord(num2));
			arrayList.Add(GetAleatoryWord(num - num2));
		}
		string text = string.Empty;
		foreach (string item in arrayList)
		{
			text += item;
		}
		text += "#";
		text += (string)arrayList[0];
		if (arrayList.Count > 1)
		{
			text = text + ", " + (string)arrayList[1];
		}
		palabraPrueba = (string)arrayList[0];
		return text;
	}

	/// <summary>
	/// Draws random entries until one has the requested length and is in the dictionary. After more
	/// than 5000 failed draws it returns a fixed three-letter fallback.
	/// </summary>
	private string GetAleatoryWord(int length)
	{
		string text = string.Empty;
		text = (string)GlobalData.Instance.AleatoryWords[Random.Range(0, GlobalData.Instance.AleatoryWords.Count)];
		cont = 0;
		while (text.Length != length || !dbManager.existsWord(text))
		{
			text = (string)GlobalData.Instance.AleatoryWords[Random.Range(0, GlobalData.Instance.AleatoryWords.Count)];
			cont++;
			if (cont > 5000)
			{
				return "pep";
			}
		}
		return text;
	}

	/// <summary>
	/// Beeps twice a second apart while extraSecs is below 2, then beeps once more and sets
	/// outOfTimeByPlayer, so Update ends the round about two seconds after the contestant timer
	/// expires.
	/// </summary>
	private IEnumerator StartCountDown()
	{
		while (extraSecs < 2)
		{
			GetComponent<AudioSource>().PlayOneShot(audioBeep);
			extraSecs++;
			yield return new WaitForSeconds(1f);
		}
		GetComponent<AudioSource>().PlayOneShot(audioBeep);
		outOfTimeByPlayer = true;
	}

	/// <summary>
	/// One letter's slice of the 0..9999 draw used by getRandomLetter, with start inclusive and end
	/// exclusive.
	/// </summary>
	private struct LetterStruct
	{
		public int start;

		public int end;

		public string letra;

		public LetterStruct(int s, int e, string l)
		{
			start = s;
			end = e;
			letra = l;
		}
	}

	/// <summary>
	/// The code stores these as plain integers in status instead of using the enum.
	/// </summary>
	private enum Status
	{
		Loading = 0,
		Started = 1,
		Paused = 2,
		GameOver = 3,
		ShowinMission = 4
	}
}

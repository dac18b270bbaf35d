/*
 * This component builds and runs a word-cube board of stone and letter cubes, placed on a grid
 * anchored under the camera. At Start it registers itself as the shared tablero and chooses a
 * board by mode. Single player waits for a StartSingleGame order. Demo, tournament and training
 * fill a random layout with random unused words, while contest reads a board from XML. Each board
 * is animated in, then the timers start and input is enabled. Update watches the timers and game
 * state to end the round, and NextLevel clears and redraws the board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using LevelsStructure;

public class CPelvilinTablero : MonoBehaviour {
	
	/************** Variables ***************/
	public string solution = string.Empty;
	public DBManager dbManager;
	public CNextLevelInfoRetriever infoRetriever;
	public PelvilinLevelCleared levelClearedScreen;
	public PelvilinLevelCleared_DEMO levelClearedDemo;
	public UIIngame ingameUI;
	/// <summary>
	/// Counter used to build the "wozzWord" + n keys. It restarts at 0 for each random map so that
	/// a replay reads the same keys in the same order.
	/// </summary>
	private int globalWordId = 0;
	public CPelvilinPulling pulling;
	
	//UI - Levelcleared
	public int totalLetras = 0; //Gestiona el numero de letras correctas por tableros, para dar puntos a cada una
	
	public GameObject letterCube; //Cubo de letra
	public GameObject stoneCube; //Cubo de piedra
	public CPelvilinInput inputGestor; //Controlo de input del juego
	public CCheckWord wordChecker; //Checkword, comprueba que las palabras son correctas
	public CUndoGestor undoGestor;
	
	
	
	/// <summary>
	/// Words chosen for the current random board; DrawAleatoryMap joins them into solution.
	/// </summary>
	public ArrayList actualWords = new ArrayList();
	
	public CCameraGestor cameraGestor;
	public CTimer timer;
	public CTimer timerConcursante; //Timer es el del propio juego, Timer concursante es el timer de tiempo extra que se añadirán los puntos
	
	/// <summary>
	/// Every instantiated cube, stones and letters alike; ResetMap and Destroy both empty it.
	/// </summary>
	public ArrayList piezas = new ArrayList();
	public bool paused = false;
	
	public AudioClip audioBeep;
	public AudioClip audioLetraCae;
	public AudioClip audioAcierto;
	public AudioClip audioFallo;
	
	/// <summary>
	/// Number of beeps already played by the StartCountDown coroutine.
	/// </summary>
	private int extraSecs = 0;
	/// <summary>
	/// Set by StartCountDown; Update then ends the round as a loss.
	/// </summary>
	private bool outOfTimeByPlayer = false;
	/// <summary>
	/// Makes sure the extra countdown starts only once per round; NextLevel clears it.
	/// </summary>
	private bool countDownStarted = false;
	
	/// <summary>
	/// Seconds for the contest timer, parsed from DailyInfo.infoConcursante in Start.
	/// </summary>
	private float time;

	public ArrayList singleWords; //Palabras para single

	/// <summary>
	/// While true, the random map index and its words are replayed from PlayerPrefs instead of
	/// drawn at random.
	/// </summary>
	private bool estamosEnComprobacion = false;
	
	public int myLevelIndex; //Para el demo
	
	float totalTime = 60f;
	/********************* UNITY METHODS ****************************/
	void Awake() {
		Game.trackPage("word_cubes", "word_cubes");
	}
	
	void OnDestroy() {
		Game.trackEvent("AP_letris", "AP_letris", "Tiempo_wordcubes", "Tiempo_wordcubes", (int)Time.timeSinceLevelLoad);
	}
	
	private void Start() {
		// Other components reach this board through PelvilinTablero.Instance.tablero, so this must
		// run before they use it.
		PelvilinTablero.Instance.tablero = this;
		GlobalData.Instance.gameState = GameStates.Game;
		GlobalData.Instance.gameAction = GameActions.Idle;
		
		piezas = new ArrayList();
		actualWords = new ArrayList();
		singleWords = new ArrayList();
		
		if (GlobalData.Instance.IS_SINGLE_PLAYER) {//Single, pintamos el mapa
			Screen.showCursor = false; //Esto lo hacemos porque queremos interaccionar mas que pintar las tools
			
			timer.StopCountDown();
			// The timer is loaded with the stored seconds but not started; startimer starts it
			// after the board animation. No board is drawn here: it appears when a startgame order
			// calls StartSingleGame.
			timer.Initialize(PlayerPrefs.GetInt("singleTime"));
			
			cameraGestor.StartCameraMovement();
			ingameUI.gameObject.SetActive(true);
			ingameUI.Initialize();
			return;
		} else if (GlobalData.Instance.IS_DEMO) {		
			DrawAleatoryMap(); //Pintamos un tablero aleatorio
		} else if (GlobalData.Instance.gameType == GameType.Torneo) {
			DrawAleatoryMap();
			DailyInfo.Instance.infoTorneo.wordCubesRounds++;
			DailyInfo.Instance.SaveInfoTorneo();
		} else if (GlobalData.Instance.gameType == GameType.Concurso) {//Concurso, pedimos el tablero correspondiente
			// float.Parse throws if infoConcursante is not numeric text.
			time = float.Parse(DailyInfo.Instance.infoConcursante);
			DrawConcursoMap();
			infoRetriever.Initialize();	
		} else if (GlobalData.Instance.gameType == GameType.Entrenamiento) {
			DrawAleatoryMap();
		}

		cameraGestor.StartCameraMovement();
		ingameUI.gameObject.SetActive(true);
		ingameUI.Initialize();
	}

	/***********************funciones sonido*************************/
	public void playAcierto(){
		SoundManager.Instance.SM.PlaySound(audioAcierto);
	}
	
	/// <summary>
	/// Real-time stamp of the last fall sound played.
	/// </summary>
	float dt = 0;//Delta time
	public void playCaida() {
		//Antispam
		Debug.Log("DELATA: " + dt);
		// Plays the fall sound at most once every 0.3 s of real time; calls at 1.0, 1.2 and 1.35 s
		// play at 1.0 and 1.35 only.
		if (Time.realtimeSinceStartup - dt > 0.3f) {
			SoundManager.Instance.SM.PlaySound(audioLetraCae);
			dt = Time.realtimeSinceStartup;
		}
	
	}
	
	public  void playArrastre(bool yes){
	}
	
	public void StartSingleGame() {
		DrawConcursoMap();
	}
	
	/// <summary>
	/// Called at the end of AnimateTablero. Single player uses the stored seconds, other modes use
	/// 60, and training is forced to 60. Only contest also starts timerConcursante, using the
	/// parsed time.
	/// </summary>
	public void startimer(){
		if (GlobalData.Instance.IS_SINGLE_PLAYER) {
			totalTime = PlayerPrefs.GetInt("singleTime");
		} else {
			totalTime = 60f; 
		}
		if (GlobalData.Instance.gameType == GameType.Entrenamiento) {
			totalTime = 60;
		}
		
		timer.Initialize(totalTime);
		timer.StartCountDown();
		if (GlobalData.Instance.IS_DEMO || GlobalData.Instance.IS_SINGLE_PLAYER) {
		} else if (GlobalData.Instance.gameType == GameType.Concurso) {
			Debug.Log ("ME INICIALIZAN EN PELVILIN CON " + time);
			timerConcursante.StopCountDown();
			timerConcursante.Initialize(time);
			timerConcursante.StartCountDown();	
		}
	}
	
	/********************* MÉTODOS INTERNOS Y PRIVADOS ********************************/
	
	private void Update () {
		// Branch order matters. On a single-player timeout the fallo sound plays only if the level
		// was not cleared; a public game then reports a loss, and deactivating the object stops
		// further Updates.
		if (timer.isTimerActive && timer.ended && GlobalData.Instance.IS_SINGLE_PLAYER) {
			if (GlobalData.Instance.gameState != GameStates.LevelCleared) {
				SoundManager.Instance.SM.PlaySound(audioFallo);
			}
			paused = true;
			if (GlobalData.Instance.IS_PUBLIC_GAME) pulling.SendPublicInput(false);
			gameObject.SetActive(false);
		} else if (GlobalData.Instance.gameState == GameStates.LevelCleared && !paused) {
			ingameUI.Destroy();
			ShowLevelClearedScreen(true);
		}
		else if (timer.isTimerActive && timer.ended && !paused || outOfTimeByPlayer) {
			ingameUI.Destroy();
			ShowLevelClearedScreen(false);
		} else if (GlobalData.Instance.gameType == GameType.Concurso && timerConcursante.isTimerActive && timerConcursante.ended && !countDownStarted) {
			countDownStarted = true;
			StartCoroutine("StartCountDown");
		}

	}
	
	/********************* CONTROL DE LOS MAPAS ********************************/		
	private void DrawAleatoryMap() {
		solution = string.Empty;
		actualWords.Clear();
		int aleatoryMapIndex = 0;
		
		// A replay reuses the index saved by the last non-replay draw; otherwise a random index is
		// drawn and saved.
		if (estamosEnComprobacion) {
			aleatoryMapIndex = PlayerPrefs.GetInt("wozzLastLevel", 0);
		} else {
			aleatoryMapIndex = Random.Range(0, GlobalData.Instance.AleatoryLevelInfo.levelSet.Levels.Length);
			PlayerPrefs.SetInt("wozzLastLevel", aleatoryMapIndex);
		}
		
		// Demo ignores both and uses myLevelIndex, which NextLevel keeps within 0 to 109.
		if (GlobalData.Instance.IS_DEMO) {
			aleatoryMapIndex = myLevelIndex;			
		} 
		
		LevelsStructure.Level Map = GlobalData.Instance.AleatoryLevelInfo.levelSet.Levels[aleatoryMapIndex];
		ingameUI.levelIndex = aleatoryMapIndex;
		
		// The anchor is the screen point at the horizontal centre, 87% of the bottom bar texture's
		// height up, 7.5 units from the camera. A 100-pixel bar gives y = 100 - 13 = 87. The grid
		// origin is then shifted 3 units left and 0.5 up.
		Vector3 ancla = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, TextureManager.Instance.barra_h_down.height - TextureManager.Instance.barra_h_down.height* 0.13f, 7.5f)); //Se piensa el 0.5 de la z para que sea la distancia desde la cámara a la posición
		float anclaX = ancla.x - 3;
		float anclaY = ancla.y + 0.5f;
		
		foreach (MyVector2 stone in Map.Stones) {	
			GameObject obj;
			// Map row y maps to world height anclaY + (4 - y), so row 0 sits highest, at anclaY +
			// 4. Stones get id -1.
			obj = (GameObject)Instantiate(stoneCube,new Vector3(anclaX + stone.x, anclaY + (4 - stone.y), ancla.z),Quaternion.Euler(0.0f,180f,0.0f));			
			CLetter let = obj.GetComponent("CLetter") as CLetter;			
			let.positionInMap = new Vector2(stone.x,stone.y);
			let.id = -1;
			let.SetInPosition();
			piezas.Add(obj);
		}
		
		globalWordId = 0;
		foreach (Word word in Map.Words) {
			if (word.letters.Length > 0) {
				// For each letter index i, the Letter whose PositionInWord equals i receives
				// character i of the chosen word. The break stops the search once the match is
				// placed.
				string palabra = GetWord(word.letters.Length);
				actualWords.Add(palabra);
				AddUsedWord(palabra);
				for (int i = 0; i < palabra.Length; i++) {
					foreach(Letter letter in word.letters) {
						if (letter.PositionInWord == i) {
							Vector3 PosPieza = new Vector3(anclaX + letter.PositionInMap.x, anclaY + (4 - letter.PositionInMap.y), ancla.z);
							GameObject letra = (GameObject)Instantiate(letterCube,PosPieza,Quaternion.Euler(0.0f, 180.0f, 180f));
							CLetter letraTemp = letra.GetComponent("CLetter") as CLetter;
							if (letraTemp != null) {
								letraTemp.letra = palabra[i].ToString();
								letraTemp.positionInMap = new Vector2(letter.PositionInMap.x, letter.PositionInMap.y);
								letraTemp.letra = letraTemp.letra.ToLower();
								// Subtracting 97 turns the lowercased letter into a material
								// index: 'a' gives 0 and 'z' gives 25.
								int indice = letraTemp.letra.ToCharArray()[0] - 97;
								SetLetterTexture(letra,indice);
								letraTemp.SetInPosition();
								piezas.Add(letra);
							}
							break;
						}
						
					}
				}
			}
		}
		// With words "casa" and "perro" this gives "casa, perro"; actualWords must hold at least
		// one word.
		solution = (string)actualWords[0];
		for (int i = 1; i < actualWords.Count; i++) {
			solution += ", " + (string)actualWords[i];	
		}
		
		StartCoroutine(AnimateTablero());
	}
	
	private IEnumerator AnimateTablero() {
		int sounds = 0;
		// Scans cells from y = 5 down to 0 and x = 0 to 6. The first piece found at each cell is
		// animated, with a fall sound on every third piece and 0.02 s between pieces. Pieces
		// outside that 7×6 range are not animated. Input stays off until the scan finishes.
		for (int _y = 5; _y >= 0; _y--) {
			for (int _x = 0; _x < 7; _x++) {
				foreach (GameObject obj in piezas) {
					CLetter piece = obj.GetComponent("CLetter") as CLetter;
					if (piece.positionInMap == new Vector2(_x, _y)) {
						piece.InitAnimation();
						if (sounds % 3 == 0) {
							SoundManager.Instance.SM.PlaySound(audioLetraCae);
						}
						sounds++;
						yield return new WaitForSeconds(0.02f);
						break;
					}
				}
			}
		}
		startimer();
		inputGestor.canPlay = true;
	}
	
	/// <summary>
	/// Single player takes the board XML that the loadgame order stored; other modes take
	/// DailyInfo.tableInfo. Letters are placed straight from CharLetter, and solution comes from
	/// the level's Hints.
	/// </summary>
	private void DrawConcursoMap() {
		LevelsStructure.Level Map = null;
		
		if (GlobalData.Instance.IS_SINGLE_PLAYER) {
			Map = GetTVLevel(PlayerPrefs.GetString("singleTablero"));
		} else {
			Map = GetTVLevel(DailyInfo.Instance.tableInfo);
		}
		
		Vector3 ancla = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, TextureManager.Instance.barra_h_down.height - TextureManager.Instance.barra_h_down.height* 0.13f, 7.5f)); //Se piensa el 0.5 de la z para que sea la distancia desde la cámara a la posición
		float anclaX = ancla.x - 3;
		float anclaY = ancla.y + 0.5f;
		
		foreach (MyVector2 stone in Map.Stones) {	
			GameObject obj;
			obj = (GameObject)Instantiate(stoneCube,new Vector3(anclaX + stone.x,anclaY + (4-stone.y),ancla.z),Quaternion.Euler(0.0f,180f,0.0f));			
			CLetter let = obj.GetComponent("CLetter") as CLetter;			
			let.positionInMap = new Vector2(stone.x,stone.y);
			let.id = -1;
			let.SetInPosition();
			piezas.Add(obj);
		}
		
		foreach (Letter word in Map.Letters) {
			Vector3 PosPieza = new Vector3(anclaX + word.PositionInMap.x, anclaY + (4 - word.PositionInMap.y), ancla.z);
			GameObject letra = (GameObject)Instantiate(letterCube,PosPieza,Quaternion.Euler(0.0f, 180.0f, 180f));
			CLetter letraTemp = letra.GetComponent("CLetter") as CLetter;
			if (letraTemp != null) {
				letraTemp.letra = word.CharLetter.ToString();
				letraTemp.positionInMap = new Vector2(word.PositionInMap.x,word.PositionInMap.y);
				int indice = letraTemp.letra.ToCharArray()[0] - 97;
				SetLetterTexture(letra,indice);
				letraTemp.SetInPosition();
				piezas.Add(letra);
			}		
		}
		solution = Map.Hints;
		StartCoroutine(AnimateTablero());
	}
	
	public void NextLevel(bool esComprobacion) {
		
		singleWords.Clear();
		totalLetras = 0;
		
		// Wraps myLevelIndex into 0 to 109, so 110 becomes 0 and -1 becomes 109.
		if (myLevelIndex > 109) {
			myLevelIndex = 0;
		}
		if (myLevelIndex < 0) {
			myLevelIndex = 109;
		}
		
		
		estamosEnComprobacion = esComprobacion;
		GlobalData.Instance.AleatoryLevelInfo.currentLevel++; //Seteamos el next level
		// currentLevel wraps to 0 once it passes maxLevels - 1, and it is saved only outside a
		// replay.
		if (GlobalData.Instance.AleatoryLevelInfo.currentLevel > GlobalData.Instance.AleatoryLevelInfo.maxLevels - 1) {
			GlobalData.Instance.AleatoryLevelInfo.currentLevel = 0;
		}
	
		if (!esComprobacion) {
			PlayerPrefs.SetInt("LastPelvilinLevel", GlobalData.Instance.AleatoryLevelInfo.currentLevel);
			PlayerPrefs.Save();
		}
		
		// Undo history and old cubes are cleared before the new board is drawn into piezas.
		PelvilinTablero.Instance.tablero.undoGestor.ResetUndoNodes();
		ResetMap();

		if (GlobalData.Instance.IS_DEMO) {
			DrawAleatoryMap();
		}
		//Torneo
		else if (GlobalData.Instance.gameType == GameType.Torneo || GlobalData.Instance.gameType == GameType.Entrenamiento) {
			DrawAleatoryMap();
		}else {
			DrawConcursoMap();				
		}
		
		GlobalData.Instance.gameState = GameStates.Game;
		GlobalData.Instance.gameAction = GameActions.Idle;
		
		PelvilinTablero.Instance.tablero.wordChecker.ResetAll();
		cameraGestor.StartCameraMovement();
		timer.StopCountDown();
		paused = false;
		extraSecs = 0;
		outOfTimeByPlayer = false;
		countDownStarted = false;
		
		if (GlobalData.Instance.IS_DEMO) {//Do nothing
		}
		//Torneo
		else if (GlobalData.Instance.gameType == GameType.Torneo && !esComprobacion) {
			DailyInfo.Instance.infoTorneo.wordCubesRounds++;
			DailyInfo.Instance.SaveInfoTorneo();
		} else if (GlobalData.Instance.gameType == GameType.Concurso) {
			infoRetriever.Initialize();
		}
		ingameUI.gameObject.SetActive(true);
		// The in-game UI is initialised again only when its timer container is gone.
		if(ingameUI.timerContainer == null)
			ingameUI.Initialize();
	}
	
	/// <summary>
	/// DestroyImmediate removes the cubes within this frame, before NextLevel instantiates the next
	/// board; Destroy() below defers removal to the end of the frame.
	/// </summary>
	public void ResetMap() {
		foreach (GameObject piece in piezas) {
			DestroyImmediate(piece);
		}
		piezas.Clear();
	}
	
	/// <summary>
	/// The id is incremented first, so the first word uses key "wozzWord1". Otherwise it keeps
	/// drawing random words until one has the right length, is not in the recent-use list and is
	/// accepted by wordChecker. There is no cap, so the list must contain at least one such word.
	/// </summary>
	string GetWord(int length) {
		globalWordId++;
		if (estamosEnComprobacion) return PlayerPrefs.GetString("wozzWord" + globalWordId);
		
		bool encontrado = false;
		ArrayList listaPalabras = GlobalData.Instance.AleatoryWords;
		while (!encontrado) {
			int rnd = Random.Range(0,listaPalabras.Count);
			string palabra = (string)listaPalabras[rnd];
			if (palabra.Length == length && !isUsedWord(palabra) && wordChecker.SearchWord(palabra)) {
				PlayerPrefs.SetString("wozzWord" + globalWordId, palabra);		
				return palabra;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Linear search through the stored list of recently used words; with no stored list, no word
	/// counts as used.
	/// </summary>
	private bool isUsedWord(string word) {
		if (!PlayerPrefs.HasKey("PelvilinUsedWords")) return false;
		
		string[] array = PlayerPrefsX.GetStringArray("PelvilinUsedWords");
		foreach (string w in array) {
			if (w == word) return true;
		}
	
		return false;
	}
	
	/************************funcionalidad niveles**********************/
	public int GetLettersLeft(){//Me devuelve que cantidad de letras quedan por completar
		// An empty board returns 10 rather than 0; otherwise it counts letter cubes with a
		// non-empty letter that are not yet destroyed.
		if (piezas.Count == 0) return 10;
		int count = 0;
		foreach (GameObject pieza in piezas) {
			CLetter letra = pieza.GetComponent("CLetter") as CLetter;
			if (letra.letra != string.Empty && !letra.destroyed) {
				count++;
			}
		}

		return count;
	}

	public void Destroy() { //Destruye todo el mapa
		foreach (GameObject pieza in piezas) {
			Destroy(pieza);
		}
		piezas.Clear();
	}
	
	/// <summary>
	/// Keeps at most the 30 most recent words: when 30 are stored, the oldest is dropped before
	/// appending. Saved to disk on every call.
	/// </summary>
	private void AddUsedWord(string word) {
	
		if (PlayerPrefs.HasKey("PelvilinUsedWords")) {
			ArrayList list = new ArrayList();
			string[] array = PlayerPrefsX.GetStringArray("PelvilinUsedWords");
			foreach (string w in array) {
				list.Add(w);
			}
			if (list.Count == 30) {//Borramos la palabra mas antigua
				list.RemoveAt(0);
			}
			list.Add(word);
			
			string[] updatedArray = (string[])list.ToArray(typeof(string));
			PlayerPrefsX.SetStringArray("PelvilinUsedWords",updatedArray);
		} else {
			ArrayList list = new ArrayList();
			list.Add(word);
			string[] array = (string[])list.ToArray(typeof(string));
			PlayerPrefsX.SetStringArray("PelvilinUsedWords",array);
		}

		PlayerPrefs.Save();
	}
	
	/*******CAMBIA LA TEXTURA A LAS LETRAS*******/
	private void SetLetterTexture(GameObject obj, int ascii) {
		// Only the child renderer named "Plane_letra" receives the material from
		// TextureManager.letterMaterials at the given index.
		Renderer[] temp = obj.GetComponentsInChildren<Renderer>();
		foreach (Renderer sprite in temp) {
			if (sprite.gameObject.name == "Plane_letra") {
				if(ascii==144){
					ascii = 26;
				}
				sprite.material = TextureManager.Instance.letterMaterials[ascii];
			}
		}
	}
	
	/*DEBUG*/
	private void OnGUI() {

	}
	
	/********************* MÉTODOS PÚBLICOS  ********************************/
	public bool CheckIfResalting() {
		// Scans the shared board's pieces; pieces without CSmoothMoveCube are skipped.
		foreach (GameObject piece in PelvilinTablero.Instance.tablero.piezas) {
			CSmoothMoveCube cube = piece.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
			if (cube != null) {
				if (cube.state == MovingStates.Resalting) return true;
			}
		}
		return false;
	}
	
	/*.cs Metodo que checkea si se están moviendo las letras para bloquear el undo*/
	public bool CheckIfLettersMoving() {
		foreach (GameObject piece in PelvilinTablero.Instance.tablero.piezas) {
			CSmoothMoveCube cube = piece.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
			if (cube != null) {
				if (cube.state == MovingStates.Moving || cube.state == MovingStates.Falling)
					return true;
			}
		}
		return false;
	}
	
	private void ShowLevelClearedScreen(bool win) {
		playArrastre(false);
		// In single player the win flag is not consulted. The board pauses, a public game posts
		// the found words as a win, and both UI and board are hidden.
		if (GlobalData.Instance.IS_SINGLE_PLAYER) {
			paused = true;
			if (GlobalData.Instance.IS_PUBLIC_GAME) pulling.SendPublicInput(true);
			ingameUI.gameObject.SetActive(false);
			gameObject.SetActive(false);
			return;
		} else if (GlobalData.Instance.IS_DEMO) {//DEMO
			// A demo win goes straight to the next board; a demo loss opens the demo cleared
			// screen.
			if (win) {
				NextLevel(false);
			} else {
				PelvilinTablero.Instance.tablero.levelClearedDemo.gameObject.SetActive(true);
				PelvilinTablero.Instance.tablero.levelClearedDemo.Initialize();
				PelvilinTablero.Instance.tablero.ingameUI.exitWindow.Destroy();
				ingameUI.gameObject.SetActive(false);
				gameObject.SetActive(false);
			}
			return;
		}
		//Concurso
		else if (GlobalData.Instance.gameType == GameType.Concurso) {
			// Contest score is the contest timer's remaining seconds plus totalLetras: 25 s and 12
			// letters give 37. It is stored, added, saved and sent.
			PlayerPrefs.SetInt("puntosTemp",timerConcursante.seconds + totalLetras);
			DailyInfo.Instance.addPuntosConcurso(timerConcursante.seconds + totalLetras);
			DailyInfo.Instance.infoConcurso.puntuacionWordCubes += timerConcursante.seconds + totalLetras;
				DailyInfo.Instance.SaveInfoConcurso();
				StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
		} else if (GlobalData.Instance.gameType == GameType.Torneo && !estamosEnComprobacion) {
			Debug.Log("RONDA: " + DailyInfo.Instance.infoTorneo.wordCubesRounds);
			// Tournament and training score with the main timer instead, and skip scoring during a
			// replay.
			DailyInfo.Instance.infoTorneo.puntuacionWordCubes += timer.seconds + totalLetras;
			DailyInfo.Instance.setPuntosLaberintoTorneo(timer.seconds + totalLetras, DailyInfo.Instance.infoTorneo.wordCubesRounds);
			Debug.Log("Totals a enviar: " + DailyInfo.Instance.infoTorneo.puntuacionWordMatrix);
			DailyInfo.Instance.SaveInfoTorneo();
			
		} else if (GlobalData.Instance.gameType == GameType.Entrenamiento && !estamosEnComprobacion) {
			PlayerPrefs.SetInt("puntosTemp",timer.seconds + totalLetras);
		}
		
		levelClearedScreen.gameObject.SetActive(true);
		// During a replay the cleared screen is always initialised as not won.
		if (estamosEnComprobacion) {
			levelClearedScreen.Initialize(false);
		} else {
			levelClearedScreen.Initialize(win);
		}
		StopCoroutine("StartCountDown");
		timerConcursante.StopCountDown();
		timer.StopCountDown();
		paused = true;
		ingameUI.Destroy();
		ingameUI.exitWindow.Destroy();
		ingameUI.gameObject.SetActive(false);
		
		if (GlobalData.Instance.gameType == GameType.Concurso) {
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Deserialises a LevelSet from the XML string with DTDs prohibited and no resolver, and
	/// returns its first level, so the set needs at least one level. Deserialize throws on
	/// malformed XML.
	/// </summary>
	public LevelsStructure.Level GetTVLevel(string tableInfo) {
		XmlSerializer xs1 = new XmlSerializer(typeof(LevelsStructure.LevelSet));
		StringReader sr = new StringReader(tableInfo);
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ProhibitDtd = true;
		settings.XmlResolver = null;
		XmlReader reader = XmlReader.Create(sr, settings);
		LevelsStructure.LevelSet tempLS;
		tempLS = (LevelsStructure.LevelSet)xs1.Deserialize(reader);
		reader.Close();
		sr.Close();
		return tempLS.Levels[0];
	}

	/// <summary>
	/// Beeps at 0 s and 1 s, waits, then beeps a third time at 2 s and sets outOfTimeByPlayer. It
	/// is started by name so that StopCoroutine("StartCountDown") can stop it.
	/// </summary>
	private IEnumerator StartCountDown() {
		while (extraSecs < 2) {
			audio.PlayOneShot(audioBeep);
			extraSecs++;
			yield return new WaitForSeconds(1f);
		}
		audio.PlayOneShot(audioBeep);
		outOfTimeByPlayer = true;
	}

}

/*
 * Runs one word-race round as a Unity component. On Start it registers itself as
 * TrainsTablero.Instance.Tablero, loads a level for the current mode into info, fills the rack,
 * and sets up the horses and the timer. In single-player the level load is left to
 * StartSinglePlayer. Letters move between the rack and actualWord through PushRackLetter and
 * PullRackLetter, and GetWord rebuilds the typed word from each letter's positionInWord.
 * CheckCurrentWord checks that word against info, sends the letters back to the rack and moves
 * horses forward. Update ends timed-out rounds, and ShowLevelClearedScreen scores the round and
 * tears it down.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using TrainsTableEditor;
public class CTrainsTablero : MonoBehaviour {
	/// <summary>
	/// Set to the last entry of info.possibleWords each time a level is loaded.
	/// </summary>
	public string solucion = string.Empty;
	public UIIngameTrains ingameUI;
	/// <summary>
	/// Assigned only in demo, Torneo and Entrenamiento, as enemyHorses[1]. RestartLevel and the
	/// non-Concurso branch of ShowLevelClearedScreen call it directly, so they depend on one of
	/// those modes.
	/// </summary>
	CEnemyHorse enemyHorse;
	public CTimer enemyTimer;
	public CTVmovementGestor movementGestor;
	public CEnemyHorse[] enemyHorses;
	public CPlayerHorse playerHorse;
	public CNextLevelInfoRetriever infoRetriever;
	public CTrainsLevelCleared levelClearedScreen;
	public CRack rack;
	public CLevelInfo info;
	public CTrainsPulling pulling;

	public ArrayList actualWord;
	string mensaje;
	public bool allShowed = false;
	/// <summary>
	/// Last word fed to CO_Aut_AddWord. In a non-public single-player game CheckCurrentWord checks
	/// this instead of the rack word.
	/// </summary>
	public string tempWord = string.Empty;
	TrainsTableEditor.TrainsTableroSet tableroSet;
	public bool win;
	public AudioClip[] correctSounds;
	/// <summary>
	/// Index into correctSounds. Pushes raise it, pulls lower it, and each CheckCurrentWord resets
	/// it to 0.
	/// </summary>
	int musicIndex;
	int indexPalabra;
	public AudioClip wrongSound, correctSound,sprintSound, carreraStartSound, carreraWinSound;
	int currentPlayerIndex;

	/// <summary>
	/// Sum of the lengths of accepted words. Added to the whole seconds left on the timer, it gives
	/// the round score.
	/// </summary>
	public int totalLetras;
	/// <summary>
	/// Created only in single-player. It collects the words accepted for the local player in a
	/// public game.
	/// </summary>
	public ArrayList singleWords;

	
	void Awake(){
		Game.trackPage("word_race","word_race");
	}
	void OnDestroy(){
		Game.trackEvent("AP_letris", "AP_letris","Tiempo_wordrace", "Tiempo_wordrace", (int)Time.timeSinceLevelLoad);
	
	}
	void Start () {
		TrainsTablero.Instance.Tablero = this;
		TrainsTablero.Instance.playing = true;
		Initialize ();
	}

	/// <summary>
	/// info must be initialized before FillRack and before solucion is read from possibleWords.
	/// Single-player loads no level here.
	/// </summary>
	void Initialize(){
		actualWord = new ArrayList ();
		if (GlobalData.Instance.IS_SINGLE_PLAYER) {
			singleWords = new ArrayList();
		} else if (GlobalData.Instance.IS_DEMO) {
			info.Initialize (GetAleatoryLevel ());
			
		} else if (GlobalData.Instance.gameType == GameType.Torneo) {
			info.Initialize (GetAleatoryLevel ());
			
		} else if (GlobalData.Instance.gameType == GameType.Concurso) {
			info.Initialize (GetTrainFENLAVIALevel ());
		
		} else if (GlobalData.Instance.gameType == GameType.Entrenamiento) {
			info.Initialize (GetAleatoryLevel ());
		
		}
		if (!GlobalData.Instance.IS_SINGLE_PLAYER) {
			rack.FillRack (info.letters);
			solucion = info.possibleWords [info.possibleWords.Length - 1];
		}
		if (GlobalData.Instance.IS_SINGLE_PLAYER) {
			// Player se inicializa solo si es publico.
			for (int i=enemyHorses.Length-1;i>=0;i--){
				enemyHorses[i].Initialize();
			}
			if(GlobalData.Instance.IS_PUBLIC_GAME){
				playerHorse.Initialize();
			}
			
		} else if (GlobalData.Instance.IS_DEMO) {
			// Demo races enemyHorses[1] against a fixed 60-second timer. Torneo and Entrenamiento
			// use the "trainstime" preference, which defaults to 100.
			enemyHorse = enemyHorses [1];
			enemyHorse.enemyTimer = enemyTimer;
			enemyTimer.StopCountDown ();
			enemyTimer.Initialize (60f);
			enemyTimer.StartCountDown ();
			enemyHorse.Initialize ();
	
		} else if (GlobalData.Instance.gameType == GameType.Torneo || GlobalData.Instance.gameType == GameType.Entrenamiento) {
			if(GlobalData.Instance.gameType == GameType.Torneo){
				// Each Torneo round is counted and saved at the start, here and again in
				// RestartLevel.
				DailyInfo.Instance.infoTorneo.wordTrainsRounds++;
				DailyInfo.Instance.SaveInfoTorneo();
			}
			enemyHorse = enemyHorses [1];
			enemyHorse.enemyTimer = enemyTimer;
			enemyTimer.StopCountDown ();
			enemyTimer.Initialize (PlayerPrefs.GetInt("trainstime", 100));
			enemyTimer.StartCountDown ();
			enemyHorse.Initialize ();
		} else if (GlobalData.Instance.gameType == GameType.Concurso) {
			movementGestor.Initialize();
			for (int i=enemyHorses.Length-1;i>=0;i--){
				enemyHorses[i].Initialize();
			}
		}

		if (!GlobalData.Instance.IS_SINGLE_PLAYER) {
			playerHorse.Initialize ();
		}

					
				
		ingameUI.gameObject.SetActive (true);
		ingameUI.Initialize ();
		if(!GlobalData.Instance.IS_SINGLE_PLAYER){
			SoundManager.Instance.SM.PlaySound (carreraStartSound);
		}

	}

	/// <summary>
	/// Single-player level load, reading the level from the "singleTablero" preference. It relies
	/// on Initialize having already created actualWord.
	/// </summary>
	public void StartSinglePlayer(){
		Debug.Log ("Start 1");
		info.Initialize ( GetTrainSingleLevel ());
		Debug.Log ("Start 2");
		rack.FillRack (info.letters);
		Debug.Log ("Start 3");
		solucion = info.possibleWords [info.possibleWords.Length - 1];
		Debug.Log ("Start 4");
	}
		
	void Update () {
		
		// Running out of time ends a round still running as a loss in every mode except a live TV
		// contest; a demo ends even if its game type is Concurso.
		if(enemyTimer.isTimerActive && enemyTimer.ended && TrainsTablero.Instance.playing){
			if (GlobalData.Instance.gameType!=GameType.Concurso || GlobalData.Instance.IS_DEMO) {
				TrainsTablero.Instance.playing = false;
				win = false;
				info.ShowAllWords();
				ingameUI.exitWindow.Destroy();
			}
			
		}
		// A Concurso round finishes only once playing is false, all words are shown and no exit
		// window is open. ShowLevelClearedScreen then deactivates this object in Concurso, which
		// stops Update from calling it again.
		if (!TrainsTablero.Instance.playing && allShowed && GlobalData.Instance.gameType == GameType.Concurso &&ingameUI.exitWindow.ventana==null && !GlobalData.Instance.IS_SINGLE_PLAYER) {
			ShowLevelClearedScreen (win);
		}
		
	}

	/// <summary>
	/// The first letter of a word replays the current clip. Each later letter steps up one clip
	/// until the last, which then repeats; with three clips, four pushes play 0, 1, 2, 2. In
	/// single-player no sound plays and musicIndex stays put.
	/// </summary>
	public void PushRackLetter(GameObject obj){
		CRackLetter l;
		if (actualWord.Count == 0)
		{	
			if(!GlobalData.Instance.IS_SINGLE_PLAYER){
				SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 1f);
			}
		} else {
			if (musicIndex + 1 < correctSounds.Length)
			{
				if(!GlobalData.Instance.IS_SINGLE_PLAYER){
					SoundManager.Instance.SM.PlaySound(correctSounds[++musicIndex], 1f);
				}
			}
			else
			{
				if(!GlobalData.Instance.IS_SINGLE_PLAYER){
					SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex],1f);
				}
			}
		}
		rack.PushLetter(obj);
		// Letters already placed are repositioned before obj is added, so obj itself is not
		// touched here.
		foreach (GameObject l2 in actualWord)
		{
			l = l2.GetComponent("CRackLetter") as CRackLetter;
			l.RepositionLetter(true);
		} 
		actualWord.Add (obj);		
		gestionarParpadeo();
		
	}

	public void PullRackLetter(GameObject obj){
		Debug.Log ("entra en tablero");
		CRackLetter letter;
		CRackLetter auxLetter;
		// Plays the current clip and then steps back one, never below 0.
		if (musicIndex - 1 < 0)
		{
			if(!GlobalData.Instance.IS_SINGLE_PLAYER){
				SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex],1f);
			}
		}
		else
		{
			if(!GlobalData.Instance.IS_SINGLE_PLAYER){
				SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex--], 1f);
			}
		}
		letter = obj.GetComponent ("CRackLetter") as CRackLetter;
		
		// obj is still in actualWord here, so its own position falls in the "at or before" group.
		foreach (GameObject l in actualWord)
		{
			auxLetter = l.GetComponent("CRackLetter") as CRackLetter;
			if (auxLetter.positionInWord <= letter.positionInWord) {
				auxLetter.RepositionLetter (false);
			} else {
				auxLetter.RepositionLetter(true);
			}
		}
		
		// Removal comes after repositioning, and ReorderActualWord runs after removal. Pulling
		// position 1 from positions 0, 1, 2, 3 leaves 0, 1, 2.
		actualWord.Remove (obj);
			
		rack.PullLetter (obj);	
		gestionarParpadeo();
		ReorderActualWord(obj);
	}

	/// <summary>
	/// When the current word is valid, animates the accept button. This happens only once per
	/// device, because the "parpadeoCarrera2" preference is then set to 1.
	/// </summary>
	void gestionarParpadeo(){
		if (info.GetCorrectWord(GetWord())) {
			Debug.Log("Parpadear2");
			if(PlayerPrefs.GetInt("parpadeoCarrera2",0) == 0) {
				ingameUI.animarBotonVale();
				PlayerPrefs.SetInt("parpadeoCarrera2",1);
				PlayerPrefs.Save();
			}
		}
	}

	public void AutomaticUndo(string word, int index){
		enemyHorses[index].UndoSprint(word.Length);
	}

	public void AutomaticAddWord(string word, int index){
		StartCoroutine(CO_Aut_AddWord(word, index));
	}

	/// <summary>
	/// For each character, takes the first rack tile with that letra that is still InRack. Marking
	/// it InTable keeps a repeated letter from reusing the same tile, and a character with no free
	/// tile is skipped. The word is checked with localPlayer false, so only the enemy horse at
	/// playerIndex can move.
	/// </summary>
	IEnumerator CO_Aut_AddWord(string word, int playerIndex){
		tempWord = word;
		for (int i = 0; i < word.Length; i++) {
			foreach (GameObject g in rack.rackLetters) {
					CRackLetter letter = g.GetComponent ("CRackLetter") as CRackLetter;
					string s = letter.letra;
					if (s == word [i].ToString() && letter.state==RackLetterState.InRack) {
						letter.state = RackLetterState.InTable;
						PushRackLetter (g);
						break;
					} 
			}
			yield return new WaitForSeconds(0.1f);
		} 
		yield return new WaitForSeconds (0.2f);
		bool res = CheckCurrentWord(false);
		if (res) {
			enemyHorses[playerIndex].AddSprint(word.Length);
		}
	}

	void ReorderActualWord(GameObject obj2){
		CRackLetter letter = obj2.GetComponent ("CRackLetter") as CRackLetter;
		foreach (GameObject l in actualWord)
		{
			CRackLetter auxLetter = l.GetComponent("CRackLetter") as CRackLetter;
			// The > 0 test keeps positions from going below zero.
			if(auxLetter.positionInWord>letter.positionInWord && auxLetter.positionInWord>0)
				auxLetter.positionInWord--;
		}
	}
	/// <summary>
	/// For each slot from 0 to Count-1, appends the letters whose positionInWord equals that slot;
	/// a letter at slot 1 and one at slot 0 give the slot-0 letter first. A letter outside that
	/// range is left out.
	/// </summary>
	string GetWord(){
		StringBuilder typedWord = new StringBuilder(string.Empty);
		for (int i = 0; i < actualWord.Count; i++) {
			foreach(GameObject l in actualWord) {
				CRackLetter letter=l.GetComponent("CRackLetter") as CRackLetter;
				if(letter.positionInWord == i){
					typedWord.Append(letter.letra);
				}
			}
		}
		return typedWord.ToString ();
	}

	public void playSoundMovimiento(){
		if(!GlobalData.Instance.IS_SINGLE_PLAYER){
			SoundManager.Instance.SM.PlaySound(sprintSound);
		}
	}
	public void playSoundVictory(){
		if(!GlobalData.Instance.IS_SINGLE_PLAYER){
			SoundManager.Instance.SM.PlaySound(carreraWinSound);
		}
	}

	/// <summary>
	/// Each success adds the word's length to totalLetras and returns the tiles with
	/// PullWordToRack(true). Only a localPlayer call moves playerHorse. In a public single-player
	/// game the word is sent through pulling whether it passes or fails.
	/// </summary>
	public bool CheckCurrentWord(bool localPlayer){
		musicIndex=0;
		string word = GetWord ();
		if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME) {
			word= tempWord;
		}
		if (info.CheckIfWordIsCorrect (word)) {
			//Mostrar el balon de la palabra en la lista de la izquierda.
			ingameUI.centerWordListOnWord(word);
			totalLetras+= word.Length;
			if(!GlobalData.Instance.IS_SINGLE_PLAYER){
				SoundManager.Instance.SM.PlaySound (correctSound);
			}
			rack.PullWordToRack (true);
			if(localPlayer)
				playerHorse.AddSprint (GetWord().Length);
			if(localPlayer && GlobalData.Instance.IS_SINGLE_PLAYER && GlobalData.Instance.IS_PUBLIC_GAME) singleWords.Add(GetWord());
			if(GlobalData.Instance.IS_PUBLIC_GAME && GlobalData.Instance.IS_SINGLE_PLAYER){
				Debug.Log ("ENviando palabra valida");
				TrainsTablero.Instance.Tablero.pulling.SendPublicInput(GetWord(),false);
			}
			return true;
		} 
		 else {
			if(!GlobalData.Instance.IS_SINGLE_PLAYER){
				SoundManager.Instance.SM.PlaySound (wrongSound);
			}
			rack.PullWordToRack (false);
			if(GlobalData.Instance.IS_PUBLIC_GAME && GlobalData.Instance.IS_SINGLE_PLAYER){
				Debug.Log ("ENviando palabra Invalida");
				TrainsTablero.Instance.Tablero.pulling.SendPublicInput(GetWord(),false);
			}
			return false;
		}
	}

	/// <summary>
	/// The horse at mov.idPlayer moves forward by the word's length whatever CheckIfWordIsCorrect
	/// returns.
	/// </summary>
	public void CheckTVPlayerWord(CTVPlayerMovement mov){
		info.CheckIfWordIsCorrect (mov.palabra);
		//añadir caballo a TVenemyHorse
		enemyHorses [mov.idPlayer].AddSprint (mov.palabra.Length);

	}
	
	/// <summary>
	/// Reloads a level for the current mode and resets the score, word, timer and both horses.
	/// Unlike Initialize, the demo here also uses the "trainstime" timer.
	/// </summary>
	public void RestartLevel () {
		totalLetras = 0;
		MyScreenOrientation.Instance.Orientation.ChangeToLandscape(string.Empty);
		actualWord = new ArrayList ();
		if (GlobalData.Instance.IS_DEMO) {
			info.Initialize (GetAleatoryLevel ());
		} else if (GlobalData.Instance.gameType == GameType.Torneo) {
			info.Initialize (GetAleatoryLevel ());
		} else if (GlobalData.Instance.gameType == GameType.Concurso) {
			info.Initialize (GetTrainFENLAVIALevel ());
		} else if (GlobalData.Instance.gameType == GameType.Entrenamiento) {
			info.Initialize (GetAleatoryLevel ());
		} 
		rack.FillRack (info.letters);
		solucion = info.possibleWords [info.possibleWords.Length - 1];
		TrainsTablero.Instance.playing = true;
		if (GlobalData.Instance.IS_DEMO) {
		} else if (GlobalData.Instance.gameType == GameType.Torneo) {
			DailyInfo.Instance.infoTorneo.wordTrainsRounds++;
			DailyInfo.Instance.SaveInfoTorneo();
		}
		enemyTimer.StopCountDown ();
		enemyTimer.Initialize (PlayerPrefs.GetInt("trainstime", 100));
		enemyTimer.StartCountDown ();

		enemyHorse.Stop ();
		playerHorse.Stop ();
		enemyHorse.Initialize ();
		playerHorse.Initialize ();
		allShowed = false;
		ingameUI.gameObject.SetActive (true);
		ingameUI.Initialize ();
	}

	void OnGUI()
	{
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper one, so the index runs from 0 to Count-1. An
	/// empty tableros list fails on indexing.
	/// </summary>
	TrainsTableInfo GetAleatoryLevel(){
		return GlobalData.Instance.TrainsTableroSet.tableros[UnityEngine.Random.Range(0, GlobalData.Instance.TrainsTableroSet.tableros.Count)];
	}

	/// <summary>
	/// Score is the whole seconds left plus totalLetras; 42.7 seconds and 18 letters give 60.
	/// Single-player and demo rounds record nothing. Entrenamiento stores only "puntosTemp".
	/// </summary>
	public void ShowLevelClearedScreen(bool win){
		TrainsTablero.Instance.playing = false;
		if (GlobalData.Instance.IS_SINGLE_PLAYER) {
		} else {
			if (GlobalData.Instance.IS_DEMO) {
			} else {
				switch (GlobalData.Instance.gameType) {
				case GameType.Concurso:
					PlayerPrefs.SetInt("puntosTemp", (int)enemyTimer.timeLeft + totalLetras);
					DailyInfo.Instance.addPuntosConcurso((int)enemyTimer.timeLeft + totalLetras);
					DailyInfo.Instance.infoConcurso.puntuacionWordTrains+=((int)enemyTimer.timeLeft + totalLetras);
					Debug.Log("ENEMY TIMER "+enemyTimer.seconds);
					DailyInfo.Instance.SaveInfoConcurso();
					StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
					break;
				case GameType.Torneo:
					Debug.Log("**** RONDA: "+DailyInfo.Instance.infoTorneo.wordTrainsRounds);
					DailyInfo.Instance.infoTorneo.puntuacionWordTrains+=((int)enemyTimer.timeLeft + totalLetras);
					DailyInfo.Instance.setPuntosCarreraTorneo((int)enemyTimer.timeLeft + totalLetras,DailyInfo.Instance.infoTorneo.wordTrainsRounds);
					DailyInfo.Instance.SaveInfoTorneo();
					break;
				case GameType.Entrenamiento:
					PlayerPrefs.SetInt("puntosTemp", (int)enemyTimer.timeLeft + totalLetras);
					break;
				}
			}
		}
		ingameUI.exitWindow.Destroy ();
		ingameUI.gameObject.SetActive (false);
		ingameUI.Destroy ();
		playerHorse.Destroy ();
		levelClearedScreen.gameObject.SetActive (true);
		levelClearedScreen.Initialize (win);
		// Concurso destroys every horse and deactivates this object. Other modes destroy only
		// enemyHorse.
		if (GlobalData.Instance.gameType == GameType.Concurso){
			foreach (CEnemyHorse h in enemyHorses){
				h.Destroy();
			}
			if(enemyHorse!=null){
				enemyHorse.Destroy ();
			}
			gameObject.SetActive(false);
		} else {
			enemyHorse.Destroy();
		}
	}

	/// <summary>
	/// Splits on '#': the first field is the letters and the rest are words, added in reverse
	/// order. "abc#x#y#z" gives letters "abc" and words z, y, x.
	/// </summary>
	TrainsTableEditor.TrainsTableInfo GetTrainFENLAVIALevel(){
		string[] split = DailyInfo.Instance.tableInfo.Split (new char[] { '#' });
		string letters = split [0];
		List<string> words = new List<string> ();
		for (int i=split.Length-1;i>0;i--) {
			words.Add(split[i]);
		}
		return new TrainsTableEditor.TrainsTableInfo(letters,words);
	}
	/// <summary>
	/// Same '#' format as GetTrainFENLAVIALevel, read from the "singleTablero" preference.
	/// </summary>
	TrainsTableEditor.TrainsTableInfo GetTrainSingleLevel(){
		string[] split = PlayerPrefs.GetString("singleTablero").Split (new char[] { '#' });
		string letters = split [0];
	   Debug.Log("Tablero:  "+letters);
		List<string> words = new List<string> ();
		for (int i=split.Length-1;i>0;i--) {
			words.Add(split[i]);
		}
		return new TrainsTableEditor.TrainsTableInfo(letters,words);
	}



}

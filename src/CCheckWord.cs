/*
 * Builds words from board tiles the player selects, checks them, and keeps the correct and
 * incorrect results for painting and later removal. A selection starts at an origin tile, and the
 * second tile sets one of four directions. Later tiles go behind or in front of the origin, so the
 * letter list stays in left-to-right or top-to-bottom order. Skipped cells between the last tile
 * and a new one are filled from the board, and a blank or empty cell in that gap ends the word
 * early. FinishCurrentWord files the word by its correct flag and records an undo step, which
 * DestroyCorrectWords drops again when nothing is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CCheckWord : MonoBehaviour {
	
	public CTimer timer;
	
	public DBManager dbManager;
	
	public int minLength;
	
	public GameObject firstPiece;
	private string errorMessage;
	
	public GameObject checkeableWord;
	/// <summary>
	/// Indexed by the newest tile's position in the word, so each added tile plays the next clip
	/// and each erased tile steps back one.
	/// </summary>
	public AudioClip[] correctSounds;
	
	public CheckeableWord currentWord;
	
    public ArrayList correctWords;
   
    public ArrayList incorrectWords;

	/// <summary>
	/// Set only by the two-tile StartNewWord. AddLetter, EraseOutLetters and DeselectWord read it.
	/// </summary>
	private WordDirection direction;
	/// <summary>
	/// Anchor tile: a new tile goes to the end of the word if it lies right of or below it, and to
	/// the front if it lies left of or above it.
	/// </summary>
	public CLetter originLetter;

	/// <summary>
	/// Reference tile that gap lengths are measured from in CheckIfMissingLetter.
	/// </summary>
	private GameObject lastLetterAdded;

	private int musicIndex;

	private Vector3 initialPos, finalPos;

	public bool messageShow;
	private TextureManager tx;

	private int frameCount;
	
	public string mensaje = string.Empty;
	private string textoError;

	public GUIStyle ttf;
	
	// Use this for initialization
	void Start () {
		tx = TextureManager.Instance;

		// Instantiates the prefab only to read its CheckeableWord component, then destroys the
		// object; the same three steps recur wherever a fresh word is needed.
		GameObject g = (GameObject)Instantiate(checkeableWord, Vector3.zero,Quaternion.identity);
		currentWord = g.GetComponent("CheckeableWord") as CheckeableWord;
		GameObject.Destroy(g);
		correctWords = new ArrayList();
		incorrectWords = new ArrayList();
	}
	
	
	// Update is called once per frame
	void Update () {
		// Tile colours are rebuilt every frame, but only while the game is in play.
		if (GlobalData.Instance.gameState == GameStates.Game) {
			PaintCorrectWords();
		}
	}
	
	
	// ------------------------- word adding -------------------------
	public void StartNewWord(GameObject firstLetter) {
		// Any correct word that holds this tile and matches the current direction is dropped from
		// correctWords before the new word begins.
		DeselectWord(firstLetter);
		
		GameObject g = (GameObject)Instantiate(checkeableWord, Vector3.zero,Quaternion.identity);
		currentWord = g.GetComponent("CheckeableWord") as CheckeableWord;
		GameObject.Destroy(g);
		currentWord.Add(firstLetter);
		
		originLetter = firstLetter.GetComponent("CLetter") as CLetter;
		// Plays the clip at musicIndex, which FinishCurrentWord leaves at 0.
		SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 1f);
	}
	
	public void StartNewWord(GameObject firstLetter, GameObject secondLetter) {
		originLetter = firstLetter.GetComponent("CLetter") as CLetter;
		CLetter secondLetterl = secondLetter.GetComponent("CLetter") as CLetter;

		// Diagonal pairs, where both x and y differ, are rejected and the word is left untouched.
		if ((originLetter.positionInMap.x != secondLetterl.positionInMap.x && originLetter.positionInMap.y != secondLetterl.positionInMap.y)) {			
			return;
		}
		lastLetterAdded = firstLetter;

		// Map y grows downward on screen (see CLetter.ResetPosition), so Vertical runs down and
		// WrongVertical runs up, while WrongHorizontal runs right to left.
		if (secondLetterl.positionInMap.x > originLetter.positionInMap.x) { currentWord.direction = WordDirection.Horizontal; this.direction = WordDirection.Horizontal; }
		else if (secondLetterl.positionInMap.x < originLetter.positionInMap.x) { currentWord.direction = WordDirection.WrongHorizontal; this.direction = WordDirection.WrongHorizontal; }
		else if (secondLetterl.positionInMap.y > originLetter.positionInMap.y) { currentWord.direction = WordDirection.Vertical; this.direction = WordDirection.Vertical; }
		else if (secondLetterl.positionInMap.y < originLetter.positionInMap.y) { currentWord.direction = WordDirection.WrongVertical; this.direction = WordDirection.WrongVertical; }

		DeselectWord(firstLetter);
		currentWord.Add(firstLetter);
		if (CheckIfMissingLetter(secondLetterl)) {
			// Count includes the first tile and any gap tiles but not the second one yet, so it
			// equals the index the second tile will take; adjacent tiles give Count 1 and clip 1.
			musicIndex = currentWord.letters.Count;
			SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 1f);

			DeselectWord(secondLetter);
			// Tiles left of or above the origin are inserted at the front, so the list keeps board
			// order.
			if (secondLetterl.positionInMap.x > originLetter.positionInMap.x) currentWord.Add(secondLetter);
			else if (secondLetterl.positionInMap.x < originLetter.positionInMap.x) currentWord.Insert(0, secondLetter);
			else if (secondLetterl.positionInMap.y > originLetter.positionInMap.y) currentWord.Add(secondLetter);
			else if (secondLetterl.positionInMap.y < originLetter.positionInMap.y) currentWord.Insert(0, secondLetter);

			lastLetterAdded = secondLetter;
		}
	}
	
	public void AddLetter(GameObject letter) {
		
		CLetter secondLetterl = letter.GetComponent("CLetter") as CLetter;

		// Touching a tile already in the word trims the word back to that tile instead of adding
		// it.
		if (currentWord.letters.Contains(letter)) {
			EraseOutLetters(secondLetterl);
			return;
		}
		
		DeselectWord(letter);
		
		// A tile off the word's row (horizontal) or column (vertical) is ignored.
		if (direction == WordDirection.Horizontal ||
		    direction == WordDirection.WrongHorizontal) {
			if (originLetter.positionInMap.y != secondLetterl.positionInMap.y) return;
		}
		if (direction == WordDirection.Vertical ||
		    direction == WordDirection.WrongVertical) {
			if (originLetter.positionInMap.x != secondLetterl.positionInMap.x) return;
		}

		if (secondLetterl.positionInMap.x > originLetter.positionInMap.x) { if (CheckIfMissingLetter(secondLetterl)) currentWord.Add(letter); } 
		else if (secondLetterl.positionInMap.x < originLetter.positionInMap.x) { if (CheckIfMissingLetter(secondLetterl)) currentWord.Insert(0, letter); }
		else if (secondLetterl.positionInMap.y > originLetter.positionInMap.y) { if (CheckIfMissingLetter(secondLetterl)) currentWord.Add(letter); } 
		else if (secondLetterl.positionInMap.y < originLetter.positionInMap.y) { if (CheckIfMissingLetter(secondLetterl)) currentWord.Insert(0, letter); }

		// A tile that ended the word instead was not added.
		if (!currentWord.letters.Contains(letter)) return;
		// After adding, Count - 1 is the new tile's index; a third tile gives clip 2.
		musicIndex = currentWord.letters.Count - 1;
		SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 1f);
		lastLetterAdded = letter;
	}
	
	/// <summary>
	/// Returns true when the new tile is the next cell after lastLetterAdded in the word's
	/// direction. Otherwise it fills the gap through AddMissingLettersInX/Y, returning false when
	/// the word had to be finished instead. With no matching direction it returns true.
	/// </summary>
	private bool CheckIfMissingLetter(CLetter newLetter) {
		CLetter lastLetter = lastLetterAdded.GetComponent("CLetter") as CLetter;

		if (currentWord.direction == WordDirection.Horizontal) {
			if ((newLetter.positionInMap.x - lastLetter.positionInMap.x) == 1) return true;
			
			else {
				// Counts the cells between the two tiles: last x=2 and new x=5 give dif 2, so
				// cells x=3 and x=4 are filled.
				float dif = (newLetter.positionInMap.x - lastLetter.positionInMap.x) - 1;
				return AddMissingLettersInX((int)dif, WordDirection.Horizontal, false);											 
			}
		}
		else if (currentWord.direction == WordDirection.WrongHorizontal) {
			if ((newLetter.positionInMap.x - lastLetter.positionInMap.x) == -1) return true;
			else {
				// The reversed subtraction keeps dif positive for leftward words: last x=5 and new
				// x=2 give 2.
				float dif = (lastLetter.positionInMap.x - newLetter.positionInMap.x) - 1;
				return AddMissingLettersInX((int)dif, WordDirection.WrongHorizontal, true);											 
			}
		}
		else if (currentWord.direction == WordDirection.Vertical) {
			if ((newLetter.positionInMap.y - lastLetter.positionInMap.y)== 1) return true;
			
			else {
				float dif = (newLetter.positionInMap.y - lastLetter.positionInMap.y) - 1;
				return AddMissingLettersInY((int)dif, WordDirection.Vertical, false);											 
			}
		}
		else if (currentWord.direction == WordDirection.WrongVertical) {
			if ((newLetter.positionInMap.y - lastLetter.positionInMap.y) == -1) return true;
			else {

				// Same reversed count for upward words.
				float dif = (lastLetter.positionInMap.y - newLetter.positionInMap.y) - 1;
				return AddMissingLettersInY((int)dif, WordDirection.WrongVertical, true);											 
			}
		}
		return true;
	}
	
	/// <summary>
	/// Walks dif cells away from lastLetterAdded and scans every board piece for the one at each
	/// position. A lettered piece is added, at the front when insert is set. A blank piece or an
	/// empty cell finishes the current word and returns false. Tiles added here do not move
	/// lastLetterAdded.
	/// </summary>
	private bool AddMissingLettersInX(int dif, WordDirection dir, bool insert) {
		CLetter lll = lastLetterAdded.GetComponent("CLetter") as CLetter;

		for (int i = 1; i <= dif; i++) {

			Vector2 positionMissing;
			if (dir == WordDirection.Horizontal) {
				 positionMissing = new Vector2(lll.positionInMap.x + i, lll.positionInMap.y);
			} else {
				 positionMissing = new Vector2(lll.positionInMap.x - i, lll.positionInMap.y);
			}
			
			bool found = false;
			foreach(GameObject piece in PelvilinTablero.Instance.tablero.piezas) {
				CLetter cl = piece.GetComponent("CLetter") as CLetter;
				if (cl.positionInMap == positionMissing) {
					if (cl.letra != string.Empty) {
						if (insert) currentWord.Insert(0, piece);
						else currentWord.Add(piece);
					} else {
						FinishCurrentWord();
						return false;
					}
					found = true;
				}
			}
			
			if (!found) {
				FinishCurrentWord();
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Same walk as AddMissingLettersInX, stepping along y instead of x.
	/// </summary>
	private bool AddMissingLettersInY(int dif, WordDirection dir, bool insert) {
		CLetter lll = lastLetterAdded.GetComponent("CLetter") as CLetter;

		for (int i = 1; i <= dif; i++) {
			Vector2 positionMissing;
			if (dir == WordDirection.Vertical) {
				positionMissing = new Vector2(lll.positionInMap.x, lll.positionInMap.y + i);
			} else {
				positionMissing = new Vector2(lll.positionInMap.x, lll.positionInMap.y - i);
			}
			
			bool found = false;
			foreach(GameObject piece in PelvilinTablero.Instance.tablero.piezas) {
				CLetter cl = piece.GetComponent("CLetter") as CLetter;
				if (cl.positionInMap == positionMissing) {
					if (cl.letra != string.Empty)
					{
						if (insert) currentWord.Insert(0, piece);
						else currentWord.Add(piece);
					} else {
						FinishCurrentWord();
						return false;
					}
					found = true;
				}
			}
			
			if (!found) {
				FinishCurrentWord();
				return false;
			}
		}
		return true;
	}
	
	public void PaintCorrectWords() {
		// reset color
		foreach (GameObject go in PelvilinTablero.Instance.tablero.piezas) {
			CChangeTexture ct = go.GetComponent("CChangeTexture") as CChangeTexture;
			if (ct != null) ct.ChangeColor(Color.white);
			ct = null;
		}
		foreach (CheckeableWord wordd in this.incorrectWords)
		{
			wordd.Paint();
		}
		foreach (CheckeableWord word in this.correctWords)
		{
			word.Paint();
		}
		currentWord.Paint();
	}
	
	private void EraseOutLetters(CLetter reff) {
		// Iterates a copy because removing from currentWord.letters while enumerating that same
		// ArrayList would throw.
		ArrayList toDelete = new ArrayList(currentWord.letters);
		
		// Horizontal removes tiles right of the touched one and WrongHorizontal removes those left
		// of it; the vertical cases do the same below and above. Each removal pre-decrements
		// musicIndex and plays that clip, so erasing steps the sound back down.
		if (direction == WordDirection.Horizontal) {
			foreach (GameObject s in toDelete) {
				CLetter q = s.GetComponent("CLetter") as CLetter;
				if (q.positionInMap.x > reff.positionInMap.x)
				{
					currentWord.Remove(s);

					SoundManager.Instance.SM.PlaySound(correctSounds[--musicIndex], 1f);
				}
			}			
		} else if (direction == WordDirection.WrongHorizontal) {
			foreach (GameObject s in toDelete) {
				CLetter q = s.GetComponent("CLetter") as CLetter;
				if (q.positionInMap.x < reff.positionInMap.x) {
					currentWord.Remove(s);

					SoundManager.Instance.SM.PlaySound(correctSounds[--musicIndex], 1f);
				}
			}			
		}
		
		if (direction == WordDirection.Vertical) {
			foreach (GameObject s in toDelete) {
				CLetter q = s.GetComponent("CLetter") as CLetter;
				if (q.positionInMap.y > reff.positionInMap.y) {
					currentWord.Remove(s);

					SoundManager.Instance.SM.PlaySound(correctSounds[--musicIndex], 1f);
				}
			}			
		} else if (direction == WordDirection.WrongVertical) {
			foreach (GameObject s in toDelete) {
				CLetter q = s.GetComponent("CLetter") as CLetter;
				if (q.positionInMap.y < reff.positionInMap.y) {
					currentWord.Remove(s);

					SoundManager.Instance.SM.PlaySound(correctSounds[--musicIndex], 1f);
				}
			}			
		}
	}
	
	public void FinishCurrentWord() {

		// A null or empty word is discarded without being filed in either list.
		if (currentWord.word != null && currentWord.word.Length > 0) {
			// FinishThread runs before correct is read to choose the list.
			currentWord.FinishThread();
			if (currentWord.correct == false) {
				StartCoroutine(currentWord.Shake());
				incorrectWords.Add(currentWord);
		    }
		    else {
				StartCoroutine(currentWord.Resalt());
				correctWords.Add(currentWord);
			}
		}
		currentWord = null;
		
		GameObject g = (GameObject)Instantiate(checkeableWord, Vector3.zero,Quaternion.identity);
		currentWord = g.GetComponent("CheckeableWord") as CheckeableWord;
		GameObject.Destroy(g);

		originLetter = null;
		musicIndex = 0;

		GlobalData.Instance.gameAction = GameActions.Idle;

		// Adds an undo step before destroying. DestroyCorrectWords removes it again when no
		// correct word holds the selected piece, so only finishes that destroy something leave an
		// undo step.
		PelvilinTablero.Instance.tablero.undoGestor.AddStepBack();
		PelvilinTablero.Instance.tablero.wordChecker.DestroyCorrectWords(PelvilinTablero.Instance.tablero.inputGestor.selectedPiece);
		PelvilinTablero.Instance.tablero.inputGestor.dontDestroy = true;


		if (PelvilinTablero.Instance.tablero.wordChecker.messageShow){
			PelvilinTablero.Instance.tablero.wordChecker.InstantHideErrorMessage();
		}

	}
	
	// deselect piece to avoid bug
    public void DeselectWord(GameObject piece) {
		// Walks backwards so removing an entry does not shift the ones still to visit. Only words
		// whose CompareDirection accepts the current direction are dropped.
		for(int i = correctWords.Count-1; i>=0; i--) {
			CheckeableWord cw = (CheckeableWord)correctWords[i];
			if (cw.letters.Contains(piece))	{
				if (cw.CompareDirection(this.direction)) {
					correctWords.Remove(cw);
				}
			}
		}
	}
	
	public bool SearchWord(string word) {
		return dbManager.existsWord(word);
	}
	
	private string GetWord(ArrayList list) {
		string palabra = string.Empty;
		foreach (GameObject l in list) {
			CLetter cd = l.GetComponent("CLetter") as CLetter;
			// Inserting at the current length appends, so the letters join in list order.
			palabra = palabra.Insert(palabra.Length, cd.letra);
		}
		
		return palabra;
	}
	
	/// <summary>
	/// Starts a fresh word and empties both result lists; musicIndex and lastLetterAdded keep their
	/// values.
	/// </summary>
	public void ResetAll() {

		originLetter = null;
		
		GameObject g = (GameObject)Instantiate(checkeableWord, Vector3.zero,Quaternion.identity);
		currentWord = g.GetComponent("CheckeableWord") as CheckeableWord;
		GameObject.Destroy(g);
		
		correctWords.Clear();
		incorrectWords.Clear();
		
	}
	
	
	
	public void DestroyCorrectWords(GameObject piece) {
		int q = 0;
		// Starts the Destroy coroutine for each correct word containing the piece, and q counts
		// them.
		foreach(CheckeableWord word in correctWords) {
			if (word.letters.Contains(piece) && word.correct) {
					StartCoroutine(word.Destroy(correctSounds, timer));
					q++;
			}
		}

		if (q ==0) {
			PelvilinTablero.Instance.tablero.undoGestor.RemoveStepBack();
		}
	}
	
	// CHECK LEVEL CLEARED
	public void CheckIfLevelCleared() {
		if (PelvilinTablero.Instance.tablero.GetLettersLeft() <= 0 && GlobalData.Instance.gameState != GameStates.LevelCleared) {
			// Started by name so that SetLevelCleared can stop itself by the same name.
			StartCoroutine("SetLevelCleared");
		}
	}
	
	private IEnumerator SetLevelCleared(){
		// The game state changes only after a one second delay.
		yield return new WaitForSeconds(1.0f);
		GlobalData.Instance.gameState = GameStates.LevelCleared;
		Debug.Log("CLEARED BITHCES");
		StopCoroutine("SetLevelCleared");
	}
	
	// alert
	public void ShowErrorMessage(string error)
	{
	}
	private IEnumerator HideErrorMessage(){
		yield return 0;
	}

	public void InstantHideErrorMessage() {
	}

	public void KillHideErrorMessage() {
	}


	private void OnGUI(){
	}

}

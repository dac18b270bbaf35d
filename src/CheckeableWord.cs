/*
 * This component tracks a run of letter cubes along one axis. On each Add, Insert or Remove it
 * rebuilds the word from the cubes' CLetter letters and checks it against dbManager, with words
 * under three letters always marked incorrect. Paint colours the cubes from the correct and delete
 * flags, and Shake raises delete after 0.8 s. The Destroy coroutine pauses the timer, scores and
 * removes the cubes, records the word in the board's singleWords and asks wordChecker whether the
 * level is cleared.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections;

//Clase que devuelve si la palabra es correcta o incorrecta
public class CheckeableWord : MonoBehaviour {

	public DBManager dbManager;

	//Variables de la palabra
	public string word;
	public ArrayList letters;
	public bool correct; //Variable que devuelve si la palabra está correcta o no

	public WordDirection direction; //Variable que determina la direccion de la palabra
	private Thread thread; //Hilo HEY
	private bool checking;//True si está buscando, false si ha encontrado algo o no.
	/// <summary>
	/// Raised by Shake once its animation time has passed; Paint then turns the cubes white and
	/// DeleteWord reports it.
	/// </summary>
	private bool delete = false; //Variable para saber si es correcta y detstruir palabra


	public CheckeableWord() {
		letters = new ArrayList();
	}

	public CheckeableWord(string word, ArrayList letters, WordDirection direction) {
		this.word = word;
		this.letters = letters;
		this.direction = direction;
	}

	public void SetStringWord() {
		word = string.Empty;
		foreach (GameObject obj in letters) {
			CLetter letra = obj.GetComponent("CLetter") as CLetter;
			word += letra.letra;
		}
	}

	public void Add(GameObject obj) {
		letters.Add(obj);
		SetStringWord();
		StartCheck();
	}

	public void Insert(int index, GameObject obj) {
		letters.Insert(index, obj);
		SetStringWord();
		StartCheck();
	}

	public void Remove(GameObject obj) {
		letters.Remove(obj);
		SetStringWord();
		StartCheck();
	}

	public void Paint() {
		// Priority is delete first (white), then correct, then wrong.
		foreach (GameObject obj in letters) { //Nos aseguramos de que estan pintados los cubos y de si se pinta rojo, ya que en un primer momento puede que haya algun cubo desincronizado.
			CChangeTexture cct = obj.GetComponent("CChangeTexture") as CChangeTexture;
			if (delete) cct.ChangeColor(Color.white);
			else if (correct) cct.ChangeColor(TextureManager.Instance.correctColor);
			else cct.ChangeColor(TextureManager.Instance.wrongColor);
		}
	}

	/// <summary>
	/// Horizontal and WrongHorizontal count as the same axis, as do Vertical and WrongVertical.
	/// </summary>
	public bool CompareDirection(WordDirection dir) {
		if (dir == WordDirection.Horizontal || dir == WordDirection.WrongHorizontal) {
			if (direction == WordDirection.Horizontal || direction == WordDirection.WrongHorizontal) {
				return true;
			}
		}

		if (dir == WordDirection.Vertical || dir == WordDirection.WrongVertical) {
			if (direction == WordDirection.Vertical || direction == WordDirection.WrongVertical) {
				return true;
			}
		}
		return false;
	}

	public void SearchWord() {
		// Leaves correct false in both branches; the database lookup is done in StartCheck.
		if (word.Length <= 2) {
			correct = false;
			return;
		}

		correct = false;
	}

	private void StartCheck() {
		// Fewer than three cubes gives false without a lookup, so "so" is never checked.
		if (letters.Count < 3) {
			correct = false;
			return;
		}
		correct = dbManager.existsWord(word);
	}

	public void FinishThread() {
	}

	public IEnumerator Shake() {
		foreach (GameObject obj in letters) {
			CLetter letter = obj.GetComponent("CLetter") as CLetter;
			letter.StartShake();
		}
		yield return new WaitForSeconds(0.8f);
		delete = true;
	}

	public IEnumerator Resalt() {
		foreach (GameObject obj in letters) {
			CLetter letter = obj.GetComponent("CLetter") as CLetter;
			letter.StartResalt();
			yield return new WaitForSeconds(0.05f);
		}

		foreach (GameObject obj in letters) {
			CSmoothMoveCube cube = obj.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
			cube.state = MovingStates.Idle;
		}
	}

	/// <summary>
	/// All cubes are marked Deleting before any is destroyed. Sounds start at clips[8], so clips
	/// needs at least 8 + letters.Count entries; five letters use indices 8 to 12. The timer
	/// resumes 1 s after the last cube.
	/// </summary>
	public IEnumerator Destroy(AudioClip[] clips, CTimer timer) {
		timer.PauseCountDown();
		PelvilinTablero.Instance.tablero.totalLetras += letters.Count;

		foreach (GameObject piece in letters) {
			CSmoothMoveCube cube = piece.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
			cube.state = MovingStates.Deleting;
			
		}
		int cont = 8;
		foreach (GameObject piece in letters) {

			CLetter letter = piece.GetComponent("CLetter") as CLetter;
			letter.DestroyMe();
			SoundManager.Instance.SM.PlaySound(clips[cont++], 1f);
			yield return new WaitForSeconds(0.08f);
		}
		PelvilinTablero.Instance.tablero.playAcierto();

		PelvilinTablero.Instance.tablero.singleWords.Add(word);
		PelvilinTablero.Instance.tablero.wordChecker.CheckIfLevelCleared();
		yield return new WaitForSeconds(1f);
		timer.ReanudeCountDown();
	}

	private bool CheckIfCorrectOrderInLetters() {
		// Adjacent cubes must differ by exactly 1 on the word's axis: x = 2, 3, 4 passes, while 2,
		// 4 fails.
		for (int i = 0; i < letters.Count - 1; i++) {
			GameObject obj1 = (GameObject)letters[i];
			GameObject obj2 = (GameObject)letters[i + 1];
			CLetter first = obj1.GetComponent("CLetter") as CLetter;
			CLetter second = obj2.GetComponent("CLetter") as CLetter;
			if (direction == WordDirection.Horizontal || direction == WordDirection.WrongHorizontal) {
				if (second.positionInMap.x - first.positionInMap.x != 1) {
					return false;
				}
			}
			if (direction == WordDirection.Vertical || direction == WordDirection.WrongVertical) {
				if (second.positionInMap.y - first.positionInMap.y != 1) {
					return false;
				}
			}
		}
		return true;
	}

	public bool DeleteWord() {
		return delete;
	}
}

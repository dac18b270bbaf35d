/*
 * Holds a level's letters and solution words, sorted shortest first. It keeps per-length counts of
 * the words not yet found and records accepted words so each one counts only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TrainsTableEditor;

public class CLevelInfo : MonoBehaviour 
{
	public GameObject solutionLetterPrefab;
	public GameObject solutionWordPrefab;
	
	public string[] letters;
	public string[] possibleWords;	
	
	public ArrayList usedWords;
	public Vector2 referencePos;
	
	public int wordsPerCol;
	private bool showAll = false;

	private float diferencia = 1.0f;
	
	public int longitud3;
	public int longitud4;
	public int longitud5;
	public int longitud6;
	
	public int longitudTotal;
	
	public bool dragging;
	
	// Use this for initialization
	void Start () 
	{
		usedWords = new ArrayList();				
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	private bool hemosLLegadoAlMargenDerecho()
	{
		return false;
	}
	
	private bool hemosLlegadoAlMargenIzquierdo()
	{
		return false;
	}
	
	public void setSolucionesVisibles(bool visibles)
	{
	}
	
	public void move(float dir)
	{
		TrainsTablero.Instance.Tablero.ingameUI.startX += dir;
	}
	
	public void moveLetrasDerecha()
	{
	}
	
	public void moveLetrasIzquierda()
	{
	}
	
	public void Initialize( TrainsTableInfo info )
	{
		// Runs first so that counts and used words from a previous level don't carry over.
		Reset();
		
		Debug.Log("LLEGA " + info.letters);
		letters = new string[info.letters.Length];
		for(int i = 0; i < info.letters.Length; i ++)
		{
			letters[i] = info.letters[i].ToString();
		}
		
		possibleWords = new string[info.words.Count];
		// The copy order doesn't matter, because the array is sorted right after.
		info.words.Reverse();
		for(int i = info.words.Count -1 ;i >= 0; i -- )
		{
			possibleWords[i] = info.words[i];
			Debug.Log("SOL: " + info.words[i]);
		}
		
		
		// Shorter words come first and equal lengths go alphabetically: "sol", "mar", "casa"
		// becomes "mar", "sol", "casa".
		System.Array.Sort(possibleWords,delegate(string s1, string s2) {
                    if(s1.Length > s2.Length)
						return 1;
					if(s1.Length < s2.Length)
						return -1;
					return s1.CompareTo(s2);
                });
		
		int counter = 0;
		longitudTotal = 0;
		foreach(string s in possibleWords)
		{
			counter ++;
			// Only every fifth word in sorted order adds its length plus one to longitudTotal;
			// with seven words, only the fifth counts.
			if(counter == 5)
			{
				longitudTotal += s.Length + 1;
				counter = 0;
			}
			
			if(s.Length == 3)
				longitud3 ++;
			else if(s.Length == 4)
				longitud4 ++;
			else if(s.Length == 5)
				longitud5 ++;
			else if(s.Length == 6)
				longitud6 ++;	
		}
		
		if(GlobalData.Instance.IS_SINGLE_PLAYER)
		{
			setSolucionesVisibles(false);
		}
	}
	
	
	/// <summary>
	/// An exact, case-sensitive match against the solutions; unlike CheckIfWordIsCorrect, it
	/// records nothing.
	/// </summary>
	public bool GetCorrectWord(string word)
	{
		foreach(string s in possibleWords)
		{
			if(word == s)
				return true;
		}
		
		return false;
	}
	
	public bool alreadyUsed(string w)
	{
		foreach(string s in usedWords)
		{
			if(s.ToLower() == w.ToLower())
				return true;
		}
		
		return false;
	}

	public bool CheckIfWordIsCorrect(string word)
	{
		foreach(string s in possibleWords)
		{
			// Matching ignores case, and a word already used returns false, so a repeat never
			// lowers a count twice; the word is stored as typed.
			if(s.ToLower() == word.ToLower() && !alreadyUsed(word))
			{
				usedWords.Add(word);
				
				if(word.Length == 3)
					longitud3 --;
				else if(word.Length == 4)
					longitud4 --;
				else if(word.Length == 5)
					longitud5 --;
				else if(word.Length == 6)
					longitud6 --;
				
				return true;
			}
		}
		
		return false;
	}

	public void ShowAllWords()
	{
		TrainsTablero.Instance.Tablero.allShowed = true;
	}
	
	private IEnumerator ShowWords()
	{
		yield return null;
	}
	
	private void Reset()
	{
		usedWords.Clear();
		longitud3 = longitud4 = longitud5 = longitud6 = 0;
	}
	
}

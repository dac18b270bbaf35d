/*
 * Holds one game's progress: per-minigame power counts, rounds and scores, fire/ice/time power
 * totals, a secret word and one discovered-or-not flag per secret letter. The two-argument
 * constructor starts a fresh record with six undiscovered letters. GetStringInfo flattens every
 * field into a '#'-separated string and the one-string constructor reads it back by position, so
 * both must keep the same field order. ComputeScore refreshes the stored total from the
 * per-minigame scores.
 */
using System.Collections;
using System;

public class InfoJuego {
	public string idJuego;
	
	public int powersInWordWipe;
	public int powersInWordCubes;
	public int powersInWordTrains;
	public int powersInWordMatrix;
	
	public int wordWipeRounds;
	public int wordCubesRounds;
	public int wordTrainsRounds;
	public int wordMatrixRounds;
	public int letrisRounds;
	
	public int puntuacion;
	public int puntuacionWordWipe;
	public int puntuacionWordCubes;
	public int puntuacionWordMatrix;
	public int puntuacionWordTrains;
	public int puntuacionLetris;
	public bool letrisPlayed;

	public ArrayList discoveredLetters;
	public string secretWord;

	public int firePowers;
	public int icePowers;
	public int timePowers;

	public string letrasUltimoLetris;

	/// <summary>
	/// Zeroes every counter and seeds six false letter flags, the same shape ResetSecretWord
	/// restores.
	/// </summary>
	public InfoJuego(string idJuego,int x) {
		this.idJuego = idJuego;
		powersInWordWipe = powersInWordTrains = powersInWordMatrix = powersInWordCubes = puntuacion = 0;
		wordWipeRounds = wordTrainsRounds = wordMatrixRounds = wordCubesRounds = letrisRounds = 0;
		puntuacionWordWipe = puntuacionWordCubes = puntuacionWordMatrix = puntuacionWordTrains = puntuacionLetris = 0;
		
		firePowers = icePowers = timePowers = 0;

		discoveredLetters = new ArrayList ();
		for (int i=0; i<6; i++) {
			discoveredLetters.Add(false);
		}
		
		letrisPlayed = false;
		secretWord = string.Empty;
		letrasUltimoLetris = string.Empty;
	}

	/// <summary>
	/// Expects fields 0 to 21 in GetStringInfo's order, then one flag per letter; six flags make 28
	/// fields. A '#' inside secretWord or letrasUltimoLetris would shift every later index.
	/// </summary>
	public InfoJuego(string param){
		string[] array = param.Split ("#" [0]);
		idJuego = array[0];
		powersInWordWipe = int.Parse(array[1]);
		powersInWordCubes = int.Parse(array[2]);
		powersInWordTrains = int.Parse(array[3]);
		powersInWordMatrix = int.Parse(array[4]);
		// Rounds are read cubes, matrix, trains, wipe, which is not declaration order but matches
		// GetStringInfo.
		wordCubesRounds = int.Parse(array[5]);
		wordMatrixRounds = int.Parse(array[6]);
		wordTrainsRounds = int.Parse(array[7]);
		wordWipeRounds = int.Parse(array[8]);
		letrisRounds = int.Parse(array[9]);
		puntuacion = int.Parse(array[10]);
		firePowers = int.Parse(array[11]);
		icePowers = int.Parse(array[12]);
		timePowers = int.Parse(array[13]);
		letrisPlayed = bool.Parse(array[14]);
		secretWord = array[15];
		letrasUltimoLetris = array[16];
		puntuacionWordWipe = int.Parse(array[17]);
		puntuacionWordCubes = int.Parse(array[18]);
		puntuacionWordMatrix = int.Parse(array[19]);
		puntuacionWordTrains = int.Parse(array[20]);
		puntuacionLetris = int.Parse(array[21]);
		discoveredLetters = new ArrayList ();
		discoveredLetters.Clear ();
		// Takes however many flags follow, so the list length comes from the string, not a fixed
		// six.
		for (int i=22; i<array.Length; i++) {
			discoveredLetters.Add(bool.Parse(array[i]));
		}
	}

    /// <summary>
    /// Overwrites puntuacion with the five minigame scores plus an optional 100 bonus, e.g.
    /// 10+20+0+0+5 with the bonus gives 135.
    /// </summary>
    public void ComputeScore(bool addFinalWord) {
		puntuacion = puntuacionWordWipe + puntuacionWordCubes + puntuacionWordMatrix + puntuacionWordTrains + puntuacionLetris;
        
        if(addFinalWord) 
            puntuacion += 100;
    }

	public bool CheckIfCurrentJuego(string idJuego){
		return this.idJuego == idJuego;
	}

	/// <summary>
	/// Same five-score sum as ComputeScore, without the bonus and without storing it.
	/// </summary>
	public int getTotalPoints(){
		return puntuacionWordCubes + puntuacionLetris + puntuacionWordMatrix + puntuacionWordTrains + puntuacionWordWipe;
	}

	/// <summary>
	/// Counts only the four minigame power fields; fire, ice and time powers are not included.
	/// </summary>
	public int GetTotalPowers(){
		return powersInWordWipe + powersInWordTrains + powersInWordCubes + powersInWordMatrix;
	}

	public string GetStringInfo(){
		string aux = string.Empty;
		aux += idJuego + "#";
		aux += powersInWordWipe.ToString () + "#";
		aux += powersInWordCubes.ToString () + "#";
		aux += powersInWordTrains.ToString () + "#";
		aux += powersInWordMatrix.ToString () + "#";
		aux += wordCubesRounds.ToString () + "#";
		aux += wordMatrixRounds.ToString () + "#";
		aux += wordTrainsRounds.ToString () + "#";
		aux += wordWipeRounds.ToString () + "#";
		aux += letrisRounds.ToString () + "#";
		aux += puntuacion.ToString () + "#";
		aux += firePowers.ToString () + "#";
		aux += icePowers.ToString () + "#";
		aux += timePowers.ToString () + "#";
		// bool.ToString gives "True" or "False", which bool.Parse reads back.
		aux += letrisPlayed.ToString () + "#";
		aux += secretWord + "#";
		aux += letrasUltimoLetris + "#";
		aux += puntuacionWordWipe.ToString () + "#";
		aux += puntuacionWordCubes.ToString () + "#";
		aux += puntuacionWordMatrix.ToString () + "#";
		aux += puntuacionWordTrains.ToString () + "#";
		aux += puntuacionLetris.ToString () + "#";
		// The first flag is written without a leading '#' so the string has no trailing separator,
		// which requires at least one flag.
		aux += discoveredLetters [0];
		for (int i=1; i<discoveredLetters.Count; i++) {
			bool ddd = (bool)discoveredLetters[i];
			aux = aux + "#" + ddd.ToString();
		}
		return aux;
	}

	/// <summary>
	/// Leaves fire, ice and time powers untouched.
	/// </summary>
	public void ResetPowers(){
		powersInWordWipe = powersInWordTrains = powersInWordMatrix = powersInWordCubes = 0;
	}

	/// <summary>
	/// Clears only the letter flags; secretWord keeps its value.
	/// </summary>
	public void ResetSecretWord(){
		discoveredLetters.Clear ();
		for (int i=0; i<6; i++) {
			discoveredLetters.Add(false);
		}
	}

	/// <summary>
	/// Index must be below the flag count, or the ArrayList indexer throws.
	/// </summary>
	public void AddSecretLetter(int index){
		discoveredLetters [index] = true;
	}
}

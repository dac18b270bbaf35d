/*
 * Picks and shows the texture of one tile in the secret word row. Initialize(int) takes the round
 * count, the secret word and the per-position discovered flags from the demo table, the contest
 * data or the tournament data. With those it shows the real letter, a query mark or a dot, or it
 * blinks query and dot on the tile whose position equals the round count. Initialize(char) shows a
 * given character, or the query mark for '?'. Letter materials go only to children named
 * "Plane_Letra", and ChangeColor tints every other child renderer.
 */
using UnityEngine;
using System;
using System.Collections;

public class CFinalSolutionLetter : MonoBehaviour {
    /// <summary>
    /// Tint passed to ChangeColor each time a real letter is shown instead of the query or dot
    /// placeholder.
    /// </summary>
    public Color letterColor;
    private int index;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    /// <summary>
    /// index is the 0-based tile position. Example with rounds = 3: tile 3 blinks; tiles 0–2 show
    /// their letter if discovered, otherwise the query mark; tiles 4–5 show their letter if
    /// discovered, otherwise a dot.
    /// </summary>
    public void Initialize(int index)
    {
        int rounds = 0;
        string secretWord = string.Empty;
        ArrayList discoveredLetters = new ArrayList();
        
        if (GlobalData.Instance.IS_DEMO)
        {
            rounds = TableSingleton.Instance.tablero.demoRounds;
            secretWord = TableSingleton.Instance.tablero.secretWordDemo;
            discoveredLetters.AddRange(TableSingleton.Instance.tablero.secretLettersDemo);
        }
        else
        {
            if (GlobalData.Instance.gameType == GameType.Concurso)
            {
                // Subtracting 1 turns idRonda into the tile index compared below, so idRonda 1
                // makes tile 0 the blinking one.
                rounds = DailyInfo.Instance.idRonda-1;
                secretWord = DailyInfo.Instance.infoConcurso.secretWord;
                // Entries are cast to bool per position below, so each element must be a boxed
                // bool and the list must reach index 5.
                discoveredLetters = DailyInfo.Instance.infoConcurso.discoveredLetters;
            }
            else if (GlobalData.Instance.gameType == GameType.Torneo)
            {
                rounds = DailyInfo.Instance.infoTorneo.letrisRounds;
                secretWord = DailyInfo.Instance.infoTorneo.secretWord;
                discoveredLetters = DailyInfo.Instance.infoTorneo.discoveredLetters;
            }
        }
        
        // Lowercased so the offset from 'a' below lands in the 0–25 range of the letter materials.
        secretWord = secretWord.ToLower();
        
        // The current round's tile blinks until destroyed; the return keeps the branches below
        // from overwriting it. StartCoroutine uses the method name as a string, so it must match
        // BlinkTexture exactly.
        if (index == rounds)  // Última ronda
        {   
            StartCoroutine("BlinkTexture");
            return;
        }

        if ((bool)discoveredLetters[index])   // Si la letra ha sido descubierta
        {
            char currentChar = secretWord[index];
            
            // Offset from 'a' (code 97) indexes letterMaterials: 'a' gives 0 and 'c' gives 2.
            int ascii = currentChar - 97;
            SetLetterTexture(ascii);
            ChangeColor(letterColor);
        }
        else if (index < rounds) // Si la ronda esta por realizar
        {    
            SetLetterTexture(TextureManager.Instance.queryMaterial);
        }
        else // La letra es un punto
        {   
                SetLetterTexture(TextureManager.Instance.dotMaterial);
        }
    }
    
    /// <summary>
    /// Used by the final round, where '?' marks an unrevealed position; any other character is
    /// lowercased and mapped to a material by its offset from 'a', as in Initialize(int).
    /// </summary>
    public void Initialize(char letter)
    {
        if (letter == '?')
        {
            SetLetterTexture(TextureManager.Instance.queryMaterial);
        }
        else
        {
            string tmp = letter.ToString();
            tmp = tmp.ToLower();
            letter = tmp.ToCharArray()[0];
            
            int ascii = letter - 97;
            SetLetterTexture(ascii);
            ChangeColor(letterColor);
        }
    }
    
    private void SetLetterTexture(int ascii)
    {
        Renderer[] rendererArrays = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in rendererArrays)
        {
            if (rend.gameObject.name == "Plane_Letra")
            {
                // Offset 144 is redirected to material slot 26, the one after the 26 slots used
                // for a–z.
                if (ascii == 144)
                    ascii = 26;
                rend.material = TextureManager.Instance.letterMaterials[ascii];
            }
        }
    }
    
    private void SetLetterTexture(Material mat)
    {
        Renderer[] rendererArrays = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in rendererArrays)
        {
            if (rend.gameObject.name == "Plane_Letra") 
            {
                rend.material = mat;
            }
        }
    }
    
    /// <summary>
    /// Tints every material of each child renderer except those named Plane_Letra, so the letter
    /// texture keeps its own colours.
    /// </summary>
    public void ChangeColor(Color color)
    {
        Renderer[] rendererArrays = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in rendererArrays)
        {
            if (rend.gameObject.name != "Plane_Letra")
            {
                foreach (Material material in rend.materials)
                {
                    material.SetColor("_Color", color);
                }
            }
        }
    }
    
    /// <summary>
    /// Alternates the query and dot materials every half second, a one-second cycle, for as long as
    /// the coroutine runs.
    /// </summary>
    private IEnumerator BlinkTexture()
    {
        // infinite loop
        while (true)
        {
            SetLetterTexture(TextureManager.Instance.queryMaterial);
            yield return new WaitForSeconds(0.5f);  // show 0.5s
            SetLetterTexture(TextureManager.Instance.dotMaterial);
            yield return new WaitForSeconds(0.5f);  // hide 0.5s
        }
    }   
}

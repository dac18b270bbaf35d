/*
 * Lays out a solution word as a row of tiles whose letter faces start hidden, then later reveals
 * it tinted as correct. Initialize builds one tile per character and hides it. ShowWord marks the
 * word correct and starts AnimateShowWord, which tints the tiles one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSolutionWord : MonoBehaviour
{
    public ArrayList letters;
    public string word;
    public bool correct;

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void Initialize(string word, Vector2 position, GameObject instance)
    {
        this.letters = new ArrayList();
        this.word = word;

        for (int j = 0; j < word.Length; j++)
        {
            string s = word[j].ToString();
            int letraAscii = (s[0] - 97);
            // Tiles are 0.65 apart at a fixed z of 2.5, and each character minus 97 indexes the
            // letter materials directly.
            GameObject obj = (GameObject)Object.Instantiate(instance, new Vector3(position.x + j * 0.65f, position.y, 2.5f), Quaternion.Euler(0, 180, 180));
            this.SetLetterTexture(obj, letraAscii);
            this.letters.Add(obj);
        }

        this.HideWord();
        
    }

    private void SetLetterTexture(GameObject obj, int ascii)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            if (r.gameObject.name == "Plano_letra")
            {
                r.material = TextureManager.Instance.letterMaterials[ascii];
            }
        }
    }
    
    private void HideWord()
    {
        foreach (GameObject obj in this.letters)
        {
            CChangeTexture change = obj.GetComponent("CChangeTexture") as CChangeTexture;
            change.ChangeColor(Color.white);

            // Only the Plano_letra renderer is switched off, so the rest of the tile stays visible
            // as a blank.
            this.HideLetter(obj, false);
        }
    }

    public void ShowWord()
    {
        this.correct = true;
        StartCoroutine(this.AnimateShowWord());
    }
    private void HideLetter(GameObject obj, bool enabled)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            if (r.gameObject.name == "Plano_letra")
            {
                r.enabled = enabled;
            }
        }
    }

    /// <summary>
    /// Exact, case-sensitive match against the board's singleWords list.
    /// </summary>
    private bool inSolWords(string w)
    {
        Debug.Log("Cantidad: " + TrainsTablero.Instance.Tablero.singleWords.Count);

        foreach (string s in TrainsTablero.Instance.Tablero.singleWords)
        {
            if (s == w)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tints tiles 0.02 s apart, so a 6-letter word finishes in about 0.12 s.
    /// </summary>
    IEnumerator AnimateShowWord()
    {
        foreach (GameObject obj in this.letters)
        {
            CChangeTexture change = obj.GetComponent("CChangeTexture") as CChangeTexture;
            change.ChangeColor(TextureManager.Instance.correctColor);

            // In single player the faces stay hidden and only the tint changes.
            if (!GlobalData.Instance.IS_SINGLE_PLAYER) {
                this.HideLetter(obj, true);
            }

            yield return new WaitForSeconds(0.02f);
        }
    }

    /// <summary>
    /// Destroys the tile objects only; this component and its game object remain.
    /// </summary>
    public void Destroy()
    {
        foreach (GameObject obj in this.letters)
        {
            Object.Destroy(obj);
        }
        this.letters.Clear();
    }
}

/*
 * Builds the row of letter tiles the player picks from and takes a played word's tiles back to it.
 * FillRack clears the old tiles, orders the letters, instantiates one prefab per letter with its
 * material and rack index, and parks it 10 units above its slot. ShowLetters then calls each
 * tile's Init 0.1 s apart to drop it in. PullWordToRack tints the board's current word, waits,
 * then sends each of its tiles home and empties that word.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CRack : MonoBehaviour {

	public int lettersInRack;
    public GameObject baseLetterPrefab;
    public ArrayList rackLetters;

	// Use this for initialization
	void Start ()
    {
        // Created here, so FillRack, through EmptyRack, needs Start to have run first.
        this.rackLetters = new ArrayList();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void FillRack(string[] letters)
    {
        this.EmptyRack();
        float letterWidth = 2.114f;
        ArrayList newLetters = new ArrayList();

        // Single player goes through DisorderElements, which returns the letters unshuffled in
        // that mode; demo, Torneo and Entrenamiento games are shuffled, and any other game keeps
        // the given order.
        if (GlobalData.Instance.IS_SINGLE_PLAYER) {
            newLetters = this.DisorderElements(letters);
        }
        else if (GlobalData.Instance.IS_DEMO) {
            newLetters = this.DisorderElements(letters);
        }
        else if (GlobalData.Instance.gameType == GameType.Torneo ||
            GlobalData.Instance.gameType == GameType.Entrenamiento)
        {
            newLetters = this.DisorderElements(letters);
        }
        else {
            foreach (string s in letters) {
                newLetters.Add(s);
            }
        }     

        Vector3 init = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, TextureManager.Instance.barra_h_down.height - (TextureManager.Instance.barra_h_down.height * 0.13f), 10.5f));
        if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME) {
            init = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, TextureManager.Instance.barra_h_down.height * 1.04f, 10.5f));
        }

        // Slot k sits at init.x - 4 + 1.5k, the same formula CRackLetter.MoveToRack applies to
        // positionInRack, so a tile returns to the slot it was dealt into.
        float x = init.x - 4f;
        float y = init.y + 0.75f;

        for (int k = 0; k < newLetters.Count; k++)
        {
            string s = (string)newLetters[k];
            // Only the first character counts: 'a' gives 0 and 'z' gives 25, an index into the
            // letter materials.
            int letraAscii = (s[0] - 97);
            GameObject obj = (GameObject)Object.Instantiate(this.baseLetterPrefab, new Vector3(x + k * 1.5f, y, init.z), Quaternion.Euler(0, 180, 180));
            obj.transform.position += new Vector3(0, 10, 0);

            this.SetLetterTexture(obj, letraAscii);
            CRackLetter letter = obj.GetComponent("CRackLetter") as CRackLetter;
            letter.positionInRack = k;
            letter.letra = s;
            CChangeTexture change = obj.GetComponent("CChangeTexture") as CChangeTexture;
            change.ChangeColor(Color.white);
            this.rackLetters.Add(obj);
        }

        StartCoroutine(this.ShowLetters());
    }

    IEnumerator ShowLetters()
    {
        foreach (GameObject obj in this.rackLetters)
        {
            CRackLetter letter = obj.GetComponent("CRackLetter") as CRackLetter;
            letter.Init();
            yield return new WaitForSeconds(0.1f);
        }
    }

    private ArrayList DisorderElements(string[] letters)
    {
        ArrayList newList = new ArrayList();
        ArrayList workList = new ArrayList();
        for (int k = 0; k < letters.Length; k++)
        {
            workList.Add(letters[k]);
        }
        if (GlobalData.Instance.IS_SINGLE_PLAYER) {
            return workList;
        }

        // Takes a random remaining element each pass, so every ordering of the input is equally
        // likely; Random.Range with ints excludes the upper bound.
        while (workList.Count > 0)
        {
            int r = Random.Range(0, workList.Count);
            newList.Add(workList[r]);
            workList.RemoveAt(r);
        }

        return newList;
    }

    private void EmptyRack()
    {
        foreach (GameObject obj in this.rackLetters)
        {
            Object.Destroy(obj);
        }
        this.rackLetters.Clear();
    }

    private void SetLetterTexture(GameObject obj, int ascii)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            // Only the child named Plano_letra carries the letter face.
            if (r.gameObject.name == "Plano_letra")
            {
                // A first character code of 241 gives index 144, which is sent to slot 26, the one
                // after 'z'.
                if (ascii == 144)
                    ascii = 26;
                r.material = TextureManager.Instance.letterMaterials[ascii];
            }
        }
    }

    public void PushLetter(GameObject obj)
    {
        CRackLetter letter = obj.GetComponent("CRackLetter") as CRackLetter;

        letter.MoveToTable();
    }

    public void PullLetter(GameObject obj)
    {
        CRackLetter letter = obj.GetComponent("CRackLetter") as CRackLetter;

        letter.MoveToRack();
    }    

    public void PullWordToRack(bool correct)
    {
        foreach (GameObject obj in TrainsTablero.Instance.Tablero.actualWord)
        {
            CChangeTexture change = obj.GetComponent("CChangeTexture") as CChangeTexture;
            if (correct)
            {
                change.ChangeColor(TextureManager.Instance.correctColor);
            }
            else
            {
                change.ChangeColor(TextureManager.Instance.wrongColor);
            }            
        }
        StartCoroutine(this.FinishPullWordToRack());
    }

    /// <summary>
    /// Runs 0.2 s after the tint so the colour is seen, then acts on whatever actualWord holds at
    /// that moment and clears it.
    /// </summary>
    IEnumerator FinishPullWordToRack()
    {
        yield return new WaitForSeconds(0.2f);
        foreach (GameObject obj in TrainsTablero.Instance.Tablero.actualWord)
        {
            CChangeTexture change = obj.GetComponent("CChangeTexture") as CChangeTexture;
            change.ChangeColor(Color.white);
            this.PullLetter(obj);
        }
        TrainsTablero.Instance.Tablero.actualWord.Clear();
    }
}

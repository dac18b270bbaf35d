/*
 * Builds the six-tile row of the final secret word out of CFinalSolutionLetter instances.
 * Initialize places the row one and a half bar heights below the top of the screen, or at the
 * bottom edge in demo. Each tile then works out its own look from its position and the round data.
 * InitializeFinalRound uses the top position and gives each tile one character of a supplied state
 * string. The created objects are kept in letters so Destroy can remove them.
 */
using UnityEngine;
using System.Text;
using System.Collections;

public class CFinalSolutionWord : MonoBehaviour {
    public GameObject finalLetterPrefab;
    /// <summary>
    /// Tile GameObjects made by the last Initialize call; Destroy empties it.
    /// </summary>
    private ArrayList letters;
    public Vector3 refPos;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    public void Initialize()
    {
        letters = new ArrayList();
        Vector3 position;
        
        if (!GlobalData.Instance.IS_DEMO)
        {
            // Screen y counts from the bottom, so this is one and a half bar heights below the top
            // edge; z is the distance in front of the camera.
            position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width*0.5f, Screen.height - TextureManager.Instance.barra_v_up.height - TextureManager.Instance.barra_v_up.height*0.5f, 4.4f));
            // The six tiles sit 0.3 apart and span 1.5, so shifting left by 0.75 runs them from
            // -0.75 to +0.75 around the centre.
            position.x -= 0.75f;
        }
        else
        {
            // The bar height minus itself is 0, so in demo the row sits on the bottom screen edge,
            // 1.7 in front of the camera.
            position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, TextureManager.Instance.barra_v_up.height - TextureManager.Instance.barra_v_up.height * 1f, 1.7f));
            position.x -= 0.75f;
        }
        
        
        for (int i=0; i<6; i++)
        {
            Vector3 newPosition = position + new Vector3(0.3f*i, 0, 0);
            GameObject letter = (GameObject)Instantiate(finalLetterPrefab , newPosition , Quaternion.Euler(350, 180, 180));
            CFinalSolutionLetter cLetter = letter.GetComponent("CFinalSolutionLetter") as CFinalSolutionLetter;
            // Each tile gets its position, which it compares with the round count to choose
            // letter, query, dot or blinking.
            cLetter.Initialize(i);
            letters.Add(letter);
        }
    }
    
    /// <summary>
    /// Each tile shows its character of finalWordState: a won letter or '?'.
    /// </summary>
    public void InitializeFinalRound(string finalWordState)
    {
        string secretWord = string.Empty;
        if (GlobalData.Instance.IS_DEMO)
            secretWord = PlayerPrefs.GetString("secretDemoWordFormatted");
        else
            secretWord = "??????";

        letters = new ArrayList();
        Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height - TextureManager.Instance.barra_v_up.height - TextureManager.Instance.barra_v_up.height * 0.5f, 4.4f));
        position.x -= 0.75f;

        for (int i = 0; i < 6; i++)
        {
            Vector3 newPosition = position + new Vector3(0.3f * i, 0, 0);
            GameObject letter = (GameObject)Instantiate(finalLetterPrefab, newPosition, Quaternion.Euler(350, 180, 180));
            CFinalSolutionLetter cLetter = letter.GetComponent("CFinalSolutionLetter") as CFinalSolutionLetter;
            // finalWordState needs at least six characters, or indexing throws partway through
            // building the row.
            cLetter.Initialize(finalWordState[i]);
            letters.Add(letter);
        }
    }
    
    /// <summary>
    /// letters starts null, so an Initialize call must come first; each tile object is destroyed
    /// and the list cleared.
    /// </summary>
    public void Destroy()
    {
        foreach (GameObject letter in letters)
        {
            Destroy(letter);
        }
        letters.Clear();
    }
}

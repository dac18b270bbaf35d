/*
 * Switches the global language between English and Spanish and covers the screen with a black
 * LOADING overlay. One frame later it starts the words loader. DoNext starts the levels loader.
 */
using UnityEngine;
using System.Collections;

public class CChangeLanguage : MonoBehaviour
{
    private bool active = false;

    public CWordsLoader wordsLoader;
    public CLevelsLoader levelsLoader;
    public GUIStyle ttf;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Initialize()
    {
        // Any language other than en becomes en, and en becomes es.
        GlobalData.Instance.language = GlobalData.Instance.language == Language.en ? Language.es : Language.en;
        active = true;
        StartCoroutine(Go());
    }

    IEnumerator Go()
    {
        // Waiting one frame lets OnGUI draw the overlay before the words loader starts.
        yield return 0;
        wordsLoader.Initialize();
    }

    public void DoNext()
    {
        levelsLoader.Initialize();
    }

    void OnGUI()
    {
        if (active)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
            ttf.fontSize = GlobalData.Instance.timerFontSize;

            GUI.Label(new Rect(0, Screen.height * 0.4f, Screen.width, Screen.height * 0.05f), "LOADING", ttf);
        }
    }
}

/*
 * Loads language data in a chain started by Initialize. First the dictionary file for GlobalData's
 * language is read from streaming assets into AleatoryWords. The same file is read again to
 * collect words of 7 to 10 characters into WM_Words. Then a Resources text file of interface
 * messages is parsed into interfaceDictionary. Finally the chain advances GlobalData's loading
 * step, or calls DoNext on the language changer when no Data object is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
public class CWordsLoader : MonoBehaviour
{
	public DBManager dbManager;
	public CChangeLanguage changeLan;
	
	// Use this for initialization
	void Start ()
	{
		
		
	
	}
	
	public void Initialize(){
		
		StartCoroutine(ReadAleatoryWords());
		
	}
	
	IEnumerator ReadAleatoryWords ()
	{
		
		GlobalData.Instance.AleatoryWords = new ArrayList ();
		GlobalData.Instance.AleatoryWords.Clear();
		
		string _url = Application.streamingAssetsPath+"/dictionary_"+GlobalData.Instance.language.ToString()+".txt";
		
		
		WWW alData = new WWW (_url);
		
		// This empty loop spins until the download finishes, holding the current frame instead of
		// yielding.
		do {
		} while (!alData.isDone);
		string fileContents = alData.text;
		yield return 0;
		// Carriage returns are removed so that files with CRLF endings leave no stray character on
		// each word after the split on newline.
		fileContents = fileContents.Replace ('\r'.ToString (), "");
		
		GlobalData.Instance.AleatoryWords.AddRange (fileContents.Split ('\n'));
		
		
		
		StartCoroutine(Get_WM_DictionaryWords());
		
	}
	
	IEnumerator Get_WM_DictionaryWords ()
	{
		
		GlobalData.Instance.WM_Words = new ArrayList ();
		GlobalData.Instance.WM_Words.Clear();
		
		string _url = Application.streamingAssetsPath+"/dictionary_"+GlobalData.Instance.language.ToString()+".txt";
		
		
		WWW alData = new WWW (_url);
		
		yield return alData;
		
		
		string fileContents = alData.text;
		fileContents = fileContents.Replace ('\r'.ToString (), "");
		
		string[] all = fileContents.Split ('\n');
		
		
		//Vemos los que tienen entre 7 y 10 letras:
		yield return 0;
		foreach (string word in all) {
			// Length is measured after carriage returns are removed, so a seven-letter word counts
			// as 7.
			if (word.Length >= 7 && word.Length <= 10)
				GlobalData.Instance.WM_Words.Add (word);
		}
		
		LoadInterfaceLanguage();
		
	}

	void LoadInterfaceLanguage(){
		
		TextAsset txtAsset;
		// Demo builds load a message file for the current language; other builds always load the
		// mensajes_es file.
		if(GlobalData.Instance.IS_DEMO)
			txtAsset = (TextAsset)Resources.Load("mensajes_demo_"+GlobalData.Instance.language.ToString(), typeof(TextAsset));
		else
			txtAsset = (TextAsset)Resources.Load("mensajes_es", typeof(TextAsset));
			
		Debug.Log(txtAsset.text);	
		string[] messages = txtAsset.text.Split('\n');
		
		GlobalData.Instance.interfaceDictionary = new Dictionary<string, string>();
		
		foreach(string message in messages){
			// The key is the text before the first colon and the value the text after it; any
			// piece after a second colon is not used. In values, & becomes a newline and * becomes
			// a colon. A repeated key makes Add throw.
			string[] split = message.Split(":"[0]);
			
			string value = split[1];
			value = value.Replace("&","\n");
			value = value.Replace("*",":");
			GlobalData.Instance.interfaceDictionary.Add(split[0],value);
		}
		
		
		
		
		if(GlobalData.Instance.Data != null){
			GlobalData.Instance.Data.NextLoadingStep();
		}else{
			changeLan.DoNext();
		}
		
		
	}
	

}

/*
 * Loads level data from StreamingAssets in two chained steps: the train tables for the current
 * language, then the random level set. When both have loaded, it advances the shared loading
 * sequence through GlobalData.Instance.Data, or loads Demo_Launcher when no CGlobalData has
 * registered itself.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

public class CLevelsLoader : MonoBehaviour
{
	public CChangeLanguage changeLan;
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
	
	}
	
	public void Initialize()
	{
		StartCoroutine(LoadTrainLevels());
	}
	
	IEnumerator LoadTrainLevels()
	{
		// The file name depends on GlobalData.Instance.language, so a table file must exist for
		// every language the game can select.
		WWW alData = new WWW(Application.streamingAssetsPath + "/trainTables_"+ GlobalData.Instance.language.ToString() +".xml");
		yield return alData;
		StringReader textStream = new StringReader(alData.text);
		XmlSerializer serializer = new XmlSerializer(typeof(TrainsTableEditor.TrainsTableroSet));
		GlobalData.Instance.TrainsTableroSet = (TrainsTableEditor.TrainsTableroSet)serializer.Deserialize(textStream);
		StartCoroutine(ReadAleatoryLevels());
	}
	public IEnumerator ReadAleatoryLevels()
	{
		WWW alData = new WWW(Application.streamingAssetsPath + "/pelvilin_aleatory.xml");
		yield return alData;
		StringReader textStream = new StringReader(alData.text);
		XmlSerializer serializer = new XmlSerializer(typeof(LevelsStructure.LevelSet));
		LevelsStructure.LevelSet data = (LevelsStructure.LevelSet)serializer.Deserialize(textStream);
		textStream.Close();
		
		// The level count is passed with the deserialized set.
		GlobalData.Instance.AleatoryLevelInfo = new LevelsInfo(data, data.Levels.Length);
		
		if(GlobalData.Instance.Data != null)
		{
			GlobalData.Instance.Data.NextLoadingStep();
		}
		else
		{
			Application.LoadLevel("Demo_Launcher");
		}
	}
}

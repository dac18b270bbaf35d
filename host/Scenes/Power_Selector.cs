using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Between Letris rounds: CDailyInfo (not going to the main menu) hands over to the power
		/// selection, which shows the round, the powers and the secret word's strip.
		/// </summary>
		static void Power_Selector(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(0, 1, -10), false);
			Camera("UICamera", "Untagged", new Vector3(0, 0, -1000), true);
			UIToolkit atlas = Add<UIToolkit>("UIToolkit");
			Add<PubliManager>("PubliManager");

			CFinalSolutionWord word = Add<CFinalSolutionWord>("FinalSolutionWord");
			word.finalLetterPrefab = LetrisFinalLetter();

			CPowerSelection selection = Add<CPowerSelection>("PowerSelection");
			selection.atlas_1 = atlas;
			selection.finalWord = word;
			selection.timerNextGame = selection.gameObject.AddComponent<CTimer>();
			selection.ttf = Style();
			selection.gameObject.SetActive(false);

			CDailyInfo daily = Add<CDailyInfo>("DailyInfo");
			daily.goToMainScreen = false;
			daily.powerSelector = selection;
			daily.atlas_1 = atlas;
			daily.text = Style();
		}
	}
}

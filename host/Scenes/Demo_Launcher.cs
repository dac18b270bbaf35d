using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The demo build's launcher: the five games in demo mode and the language switch,
		/// whose loaders (this scene's own) come back here when the other language is loaded.</summary>
		static void Demo_Launcher(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(0, 1, -10), false);
			Camera("UICamera", "Untagged", new Vector3(0, 0, -10), true);
			UIToolkit atlas = Add<UIToolkit>("UIToolkit");

			CWordsLoader words = Add<CWordsLoader>("WordsLoader");
			CLevelsLoader levels = Add<CLevelsLoader>("LevelsLoader");
			CChangeLanguage change = Add<CChangeLanguage>("ChangeLanguage");
			change.wordsLoader = words;
			change.levelsLoader = levels;
			change.ttf = Style();
			words.changeLan = change;
			levels.changeLan = change;

			UIDemoLauncher launcher = Add<UIDemoLauncher>("DemoLauncher");
			launcher.atlas_1 = atlas;
			launcher.ttf = Style();
			launcher.changeLan = change;
		}
	}
}

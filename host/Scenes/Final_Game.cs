using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The final round: the secret word's six tiles, a text field and the answer button; the
		/// score screen takes over once answered (or when the game resumes mid-round).
		/// </summary>
		static void Final_Game(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(0, 1, -10), false);
			Camera("UICamera", "Untagged", new Vector3(0, 0, -1000), true);
			UIToolkit atlas = Add<UIToolkit>("UIToolkit");

			CTimer timer = Add<CTimer>("Timer");

			CExitWindow exit = ExitWindow(atlas);

			CFinalGameScreen score = Add<CFinalGameScreen>("FinalGameScreen");
			score.atlas_1 = atlas;
			score.ttf = Style();
			score.gameObject.SetActive(false);

			CFinalSolutionWord word = Add<CFinalSolutionWord>("FinalSolutionWord");
			word.finalLetterPrefab = LetrisFinalLetter();

			CFinalRound round = Add<CFinalRound>("FinalRound");
			round.scoreScreen = score;
			round.timer = timer;
			round.finalWord = word;
			round.exitWindow = exit;
			round.atlas_1 = atlas;
			round.ttf = Style();
			round.textBoxes = Style();
			round.sonidoAcierto = Clip("acierto");
			round.sonidoFallido = Clip("fallido");

			// On the round's own object: a resume mid-round closes the round as it shows the score.
			CFocusLost focus = round.gameObject.AddComponent<CFocusLost>();
			focus.isFinalScene = true;
			focus.finalScreen = score;
		}
	}
}

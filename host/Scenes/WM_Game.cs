/*
 * Builds the Mosaico scene by creating each component and wiring its references. The atlas, ad and
 * database managers, three timers and the next-level retriever come first. Then come the in-game
 * UI, the normal and demo level-cleared screens (both inactive), the pulling component and the
 * word with its piece templates. CWM_Tablero receives all of these plus its sounds, and Piece
 * builds one template per length with a letter plane over each cell.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Mosaico: a word to rebuild from its 1–3 letter pieces on a 6x10 grid.</summary>
		static void WM_Game(Options o)
		{
			// The grid is 6 units wide and 10 high at 9 units in front of the camera (CWM_WordPiece.StartFall).
			Camera("Main Camera", "MainCamera", new Vector3(0, 0, -10), false);
			Camera("UICamera", "Untagged", new Vector3(0, 0, -10), true);
			UIToolkit atlas = Add<UIToolkit>("UIToolkit");
			PubliManager publi = Add<PubliManager>("PubliManager");
			DBManager db = Add<DBManager>("DBManager");

			// Timer is shared by the in-game UI and the board; TimerNextGame is shared by the
			// retriever and the cleared screen.
			CTimer timer = Add<CTimer>("Timer");
			CTimer timerConcursante = Add<CTimer>("TimerConcursante");
			CTimer timerNextGame = Add<CTimer>("TimerNextGame");
			CNextLevelInfoRetriever retriever = Add<CNextLevelInfoRetriever>("NextLevelInfoRetriever");
			retriever.timer = timerNextGame;

			CExitWindow exit = ExitWindow(atlas);

			CWM_UIIngame ingame = Add<CWM_UIIngame>("UIIngame");
			ingame.publiManager = publi;
			ingame.atlas_1 = atlas;
			ingame.exitWindow = exit;
			ingame.timer = timer;
			ingame.ttf = Style();
			ingame.timerTTF = Style();

			CWM_LevelCleared cleared = Add<CWM_LevelCleared>("LevelCleared");
			cleared.publiManager = publi;
			cleared.infoRetriever = retriever;
			cleared.timerNextGame = timerNextGame;
			cleared.atlas_1 = atlas;
			cleared.ttf = Style();
			cleared.gameObject.SetActive(false);

			CWM_LevelCleared_DEMO clearedDemo = Add<CWM_LevelCleared_DEMO>("LevelCleared_DEMO");
			clearedDemo.atlas_1 = atlas;
			clearedDemo.ttf = Style();
			clearedDemo.gameObject.SetActive(false);

			CWM_Pulling pulling = Add<CWM_Pulling>("WM_Pulling");

			CWM_Word word = Add<CWM_Word>("Word");
			// One template per piece length, each in an array of one.
			word.piecesx1 = new[] { Piece(1) };
			word.piecesx2 = new[] { Piece(2) };
			word.piecesx3 = new[] { Piece(3) };

			CWM_Tablero tablero = Add<CWM_Tablero>("Tablero");
			tablero.gameObject.AddComponent<AudioSource>();
			tablero.dbManager = db;
			tablero.infoRetriever = retriever;
			tablero.levelClearedScreen = cleared;
			tablero.levelClearedDemo = clearedDemo;
			tablero.ingameUI = ingame;
			tablero.pulling = pulling;
			tablero.word = word;
			tablero.ttf = Style();
			tablero.timer = timer;
			tablero.timerConcursante = timerConcursante;
			tablero.audioBeep = Clip("beep");
			tablero.sonidoAcierto = Clip("acierto");
			tablero.sonidoFallo = Clip("fallo");
			tablero.wrongSound = Clip("wrong");
			tablero.caeLetra = Clip("cae_letra");
			tablero.correctSounds = new AudioClip[8];
			// i = 0 loads nota1 and i = 7 loads nota8, filling all eight slots.
			for (int i = 0; i < 8; i++) tablero.correctSounds[i] = Clip("nota" + (i + 1));

			Add<CFocusLost>("FocusLost");
		}

		/// <summary>A wooden piece of n cells in a row, a letter plane on each ("Plane_letra1..3", tagged Letra).</summary>
		static GameObject Piece(int n)
		{
			GameObject go = Object("Pieza" + n);
			go.transform.localScale = new Vector3(n, 1, 0.3f);
			go.AddComponent<MeshRenderer>().sharedMaterial = Material("madera", Color.white);
			go.AddComponent<BoxCollider>();
			go.AddComponent<CWM_WordPiece>().scale = new Vector2(n, 1);
			go.AddComponent<CChangeTexture>();
			for (int i = 0; i < n; i++)
			{
				GameObject plane = Object("Plane_letra" + (i + 1));
				plane.tag = "Letra";
				// The local x is divided by n because the piece is n units wide: for n = 3, i =
				// 0..2 gives -1/3, 0 and 1/3, which is -1, 0 and 1 in world units, one plane per
				// cell centre; n = 2 gives ±0.25, that is ±0.5.
				plane.transform.parent = go.transform;
				// Left to right; the pieces fall turned 180° about x, which keeps that order.
				plane.transform.localPosition = new Vector3((i - (n - 1) / 2f) / n, 0, 0.6f);
				plane.AddComponent<MeshRenderer>().sharedMaterial = Material("letra", Color.white);
			}
			return Player.Template(go);
		}
	}
}

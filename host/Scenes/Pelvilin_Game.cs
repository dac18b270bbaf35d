/*
 * Builds the landscape board scene. The main camera's height is computed so that block rows fall
 * on whole y values. Letter and stone block templates are assembled, along with the word checker,
 * input, undo and camera helpers. Three round screens start inactive, and CPelvilinTablero
 * receives references to all of these.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Laberinto (landscape): letter and stone blocks on a 7x6 board, its round screens.</summary>
		static void Pelvilin_Game(Options o)
		{
			// The board's columns sit on world x 0..6 and its blocks on z 0, 7.5 in front of the
			// camera (CLetter, CSmoothMoveCube); y is chosen so that rows sit on whole y too.
			GameObject camObj = Camera("Main Camera", "MainCamera", new Vector3(3, 0, -7.5f), false);
			Camera cam = camObj.GetComponent<Camera>();
			// The bottom bar's texture height is read while the scene is built, so
			// TextureManager.Instance must already hold it.
			float bar = TextureManager.Instance.barra_h_down.height;
			// The world point at mid-screen, just above the bottom bar (13% below the bar's top),
			// at the blocks' depth of 7.5.
			Vector3 ancla = cam.ScreenToWorldPoint(new Vector3(UnityEngine.Screen.width * 0.5f, bar - bar * 0.13f, 7.5f));
			// The camera drops by the fraction that puts that point on a half-integer y. Example:
			// ancla.y = -3.2 gives -2.7 - (-3) = 0.3, so the camera goes to y = -0.3, and the
			// point moves to -3.5, the bottom face of a block centred on y = -3.
			camObj.transform.position = new Vector3(3, -(ancla.y + 0.5f - Mathf.Round(ancla.y + 0.5f)), -7.5f);
			camObj.AddComponent<CCameraShake>();
			CCameraIPhone5 iphone = camObj.AddComponent<CCameraIPhone5>();
			// Both positions receive the aligned position.
			iphone.positionNormal = iphone.positioniPhone5 = camObj.transform.position;
			Camera("UICamera", "Untagged", new Vector3(0, 0, -100), true);

			UIToolkit atlas = Add<UIToolkit>("UIToolkit");
			PubliManager publi = Add<PubliManager>("PubliManager");
			DBManager db = Add<DBManager>("DBManager");
			CTimer timer = Add<CTimer>("Timer");
			CTimer timerConcursante = Add<CTimer>("TimerConcursante");
			CTimer timerNextGame = Add<CTimer>("TimerNextGame");
			CNextLevelInfoRetriever retriever = Add<CNextLevelInfoRetriever>("NextLevelInfoRetriever");
			// The retriever and the level-cleared screen share the same next-game timer.
			retriever.timer = timerNextGame;
			CPelvilinPulling pulling = Add<CPelvilinPulling>("PelvilinPulling");

			// The letter block: a unit cube, its letter on the child plane "Plane_letra".
			GameObject letter = Object("PelvilinLetter");
			letter.tag = "PelvilinLetter";
			letter.AddComponent<MeshRenderer>().sharedMaterial = Material("madera", Color.white);
			letter.AddComponent<BoxCollider>();
			letter.AddComponent<CLetter>();
			letter.AddComponent<CSmoothMoveCube>().sound = Clip("golpe");
			letter.AddComponent<CChangeTexture>();
			GameObject plane = Object("Plane_letra");
			plane.tag = "Letra";
			plane.transform.parent = letter.transform;
			// The plane sits at local z 0.51, just outside the unit cube's face at 0.5.
			plane.transform.localPosition = new Vector3(0, 0, 0.51f);
			plane.AddComponent<MeshRenderer>().sharedMaterial = Material("letra", Color.white);
			Player.Template(letter);

			GameObject stone = Object("Piedra");
			stone.AddComponent<MeshRenderer>().sharedMaterial = Material("piedra", Color.gray);
			stone.AddComponent<BoxCollider>();
			stone.AddComponent<CLetter>();
			Player.Template(stone);

			CheckeableWord word = Add<CheckeableWord>("CheckeableWord");
			word.dbManager = db;
			Player.Template(word.gameObject);

			CCheckWord checker = Add<CCheckWord>("CheckWord");
			checker.timer = timer;
			checker.dbManager = db;
			checker.checkeableWord = word.gameObject;
			checker.correctSounds = new AudioClip[16];
			// Sixteen clips, named "nota1" to "nota16".
			for (int i = 0; i < checker.correctSounds.Length; i++) checker.correctSounds[i] = Clip("nota" + (i + 1));
			CUndoGestor undo = Add<CUndoGestor>("UndoGestor");
			CCameraGestor cameraGestor = Add<CCameraGestor>("CameraGestor");
			CPelvilinInput input = Add<CPelvilinInput>("PelvilinInput");
			input.camGestor = cameraGestor;

			CExitWindow exit = ExitWindow(atlas);

			UIIngame ingame = Add<UIIngame>("UIIngame");
			ingame.publiManager = publi;
			ingame.atlas_1 = atlas;
			ingame.ttf = Style();
			ingame.timerTTF = Style();
			ingame.exitWindow = exit;
			ingame.timer = timer;
			ingame.gameObject.SetActive(false);

			PelvilinLevelCleared cleared = Add<PelvilinLevelCleared>("PelvilinLevelCleared");
			cleared.publiManager = publi;
			cleared.timerNextGame = timerNextGame;
			cleared.infoRetriever = retriever;
			cleared.atlas_1 = atlas;
			cleared.ttf = Style();
			cleared.gameObject.SetActive(false);

			PelvilinLevelCleared_DEMO clearedDemo = Add<PelvilinLevelCleared_DEMO>("PelvilinLevelCleared_DEMO");
			clearedDemo.atlas_1 = atlas;
			clearedDemo.ttf = Style();
			clearedDemo.gameObject.SetActive(false);

			CPelvilinTablero tablero = Add<CPelvilinTablero>("PelvilinTablero");
			tablero.gameObject.AddComponent<AudioSource>();
			tablero.levelClearedScreen = cleared;
			tablero.levelClearedDemo = clearedDemo;
			tablero.infoRetriever = retriever;
			tablero.pulling = pulling;
			tablero.ingameUI = ingame;
			tablero.letterCube = letter;
			tablero.stoneCube = stone;
			tablero.inputGestor = input;
			tablero.wordChecker = checker;
			tablero.undoGestor = undo;
			tablero.cameraGestor = cameraGestor;
			tablero.timer = timer;
			tablero.timerConcursante = timerConcursante;
			tablero.audioBeep = Clip("beep");
			tablero.audioLetraCae = Clip("letra_cae");
			tablero.audioAcierto = Clip("acierto");
			tablero.audioFallo = Clip("fallo");

			// Unlike the Letris and final scenes, this FocusLost gets no scene flag.
			Add<CFocusLost>("FocusLost");
		}
	}
}

/*
 * Builds the WordWipe scene by creating each component and wiring its references. After the atlas,
 * ad and database managers, three timers, the retriever and the pulling component, it builds the
 * letter tile template and the answer bar. Then come the in-game UI and the normal and demo
 * level-cleared screens, all inactive. AcroTableManager receives the tile's Letra, the bar, the
 * timers, the screens, the database and the sounds.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>WordWipe ("ENTRENO"): the letter board, its answer bar and the round screens.</summary>
		static void WordWipe_Game(Options o)
		{
			// Kept so the answer bar can be placed through this camera's ScreenToWorldPoint.
			GameObject cam = Camera("Main Camera", "MainCamera", new Vector3(0, 0, -10), false);
			Camera("UICamera", "Untagged", new Vector3(0, 0, -100), true);
			UIToolkit atlas = Add<UIToolkit>("UIToolkit");
			PubliManager publi = Add<PubliManager>("PubliManager");
			DBManager db = Add<DBManager>("DBManager");

			CTimer timer = Add<CTimer>("Timer");
			CTimer timerConcursante = Add<CTimer>("TimerConcursante");
			// TimerNextGame is shared by the retriever and the cleared screen; Timer is shared by
			// the in-game UI and the table.
			CTimer timerNextGame = Add<CTimer>("TimerNextGame");
			CNextLevelInfoRetriever retriever = Add<CNextLevelInfoRetriever>("NextLevelInfoRetriever");
			retriever.timer = timerNextGame;
			CWordWipePulling pulling = Add<CWordWipePulling>("WordWipePulling");

			// The tile: a cube 0.3 wide (six columns fit the view 2.5 in front of the camera),
			// its letter on a plane in front.
			GameObject cube = Object("Letra");
			cube.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
			cube.AddComponent<MeshRenderer>().sharedMaterial = Material("ficha", Color.white);
			cube.AddComponent<BoxCollider>();
			Letra letra = cube.AddComponent<Letra>();
			GameObject plane = Object("letraPlane");
			plane.tag = "LetterTexture";
			plane.transform.parent = cube.transform;
			// The plane sits at local z -0.51, which at the cube's 0.3 scale is about 0.153 world
			// units along -z from the cube's centre.
			plane.transform.localPosition = new Vector3(0, 0, -0.51f);
			plane.AddComponent<MeshRenderer>().sharedMaterial = Material("letra", Color.white);
			// The Letra keeps its plane's transform, and the table later gets this same Letra.
			letra.letraPlane = plane.transform;
			Player.Template(cube);

			// The answer bar under the board, above the bottom bar.
			BarButton bar = Add<BarButton>("BarButton");
			bar.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Material("barra", Color.red);
			bar.gameObject.AddComponent<BoxCollider>();
			// The bar is centred across the screen and set 1.4 times barra_v_down's height up from
			// the bottom (a 100 px bar gives 140 px), at the tiles' depth of 2.5; TextureManager
			// must already hold barra_v_down when this runs.
			bar.transform.position = cam.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(UnityEngine.Screen.width * 0.5f, TextureManager.Instance.barra_v_down.height * 1.4f, 2.5f));
			bar.transform.localScale = new Vector3(1.8f, 0.2f, 0.1f);

			CExitWindow exit = ExitWindow(atlas);

			UIIngameWordWipe ingame = Add<UIIngameWordWipe>("UIIngameWordWipe");
			ingame.publiManager = publi;
			ingame.atlas_1 = atlas;
			ingame.exitWindow = exit;
			ingame.timer = timer;
			ingame.ttf = Style();
			ingame.timerTTF = Style();
			ingame.gameObject.SetActive(false);

			WordWipeLevelCleared cleared = Add<WordWipeLevelCleared>("WordWipeLevelCleared");
			cleared.publiManager = publi;
			cleared.infoRetriever = retriever;
			cleared.timerNextGame = timerNextGame;
			cleared.atlas_1 = atlas;
			cleared.ttf = Style();
			cleared.gameObject.SetActive(false);

			WordWipeLevelCleared_DEMO clearedDemo = Add<WordWipeLevelCleared_DEMO>("WordWipeLevelCleared_DEMO");
			clearedDemo.atlas_1 = atlas;
			clearedDemo.ttf = Style();
			clearedDemo.gameObject.SetActive(false);

			AcroTableManager table = Add<AcroTableManager>("TableManager");
			table.gameObject.AddComponent<AudioSource>();
			table.infoRetriever = retriever;
			table.levelClearedScreen = cleared;
			table.levelClearedDemo = clearedDemo;
			table.ingameUI = ingame;
			table.pulling = pulling;
			table.timer = timer;
			table.timerConcursante = timerConcursante;
			table.audioBeep = Clip("beep");
			table.letterCube = letra;
			table.barButton = bar;
			table.dbManager = db;
			// Seven notes, nota1 to nota7.
			table.correctSounds = new[] { Clip("nota1"), Clip("nota2"), Clip("nota3"), Clip("nota4"), Clip("nota5"), Clip("nota6"), Clip("nota7") };
			table.wrongSound = Clip("wrong");
			table.correctSound = Clip("correct");
			table.dropSound = Clip("drop");
			table.caeLetra = Clip("cae_letra");
			table.sonidoFalla = Clip("falla");

			Add<CFocusLost>("FocusLost");
		}
	}
}

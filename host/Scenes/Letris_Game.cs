using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Letris: letters fall into a 6x6 board (built by TableManager 2.5 in front of the main
		/// camera); the player clicks letters into a word, the overlay holds the arrows and powers.
		/// </summary>
		static void Letris_Game(Options o)
		{
			// The board fills the room between the bars; y = 2, where a new letter appears, lies
			// over its top row and under the top bar.
			GameObject main = Camera("Main Camera", "MainCamera", new Vector3(0, 0.45f, -2.5f), false);
			main.camera.fieldOfView = 90;
			main.AddComponent<CCameraShake>();
			Camera("UICamera", "Untagged", new Vector3(0, 0, -1000), true);
			UIToolkit atlas = Add<UIToolkit>("UIToolkit");

			// The letter cube: a wood piece, its letter on a child plane.
			GameObject cube = Object("Letra");
			cube.AddComponent<MeshRenderer>().sharedMaterial = Material("normalWood", new Color(0.8f, 0.6f, 0.4f));
			cube.AddComponent<BoxCollider>();
			cube.AddComponent<CChangeTexture>();
			GameObject plane = Object("letraPlane");
			plane.tag = "Letra";
			plane.AddComponent<MeshRenderer>().sharedMaterial = Material("a", Color.white);
			plane.transform.parent = cube.transform;
			Letra letra = cube.AddComponent<Letra>();
			letra.letraPlane = plane.transform;
			Player.Template(cube);

			GameObject ice = Player.Template(Object("IceExplosion"));
			GameObject fire = Player.Template(Object("FireExplosion"));

			CTimer timerConcursante = Add<CTimer>("TimerConcursante");
			CTimer timerHielo = Add<CTimer>("TimerHielo");
			CTimer timerTiempo = Add<CTimer>("TimerTiempo");

			CExitWindow exit = ExitWindow(atlas);

			UIIngameLetris ui = Add<UIIngameLetris>("UIIngameLetris");
			ui.atlas_1 = atlas;
			ui.exitWindow = exit;
			ui.ttf = Style();
			ui.ttfChapa = Style();
			ui.gameObject.SetActive(false);

			// The 3D bar and mission button lie below the screen: the overlay's bar and arrows are
			// what the player touches.
			GameObject bar = Object("BarButton");
			bar.transform.position = new Vector3(0, -3, 0);
			bar.transform.localScale = new Vector3(1.8f, 0.15f, 0.1f);
			bar.AddComponent<MeshRenderer>().sharedMaterial = Material("bar", Color.white);
			bar.AddComponent<BoxCollider>();
			BarButton barButton = bar.AddComponent<BarButton>();
			GUIText barText = Add<GUIText>("BarText");
			barText.transform.parent = bar.transform;

			GameObject mission = Object("MissionButton");
			mission.transform.position = new Vector3(0, -3, -0.5f);
			mission.transform.localScale = new Vector3(0.2f, 0.2f, 0.1f);
			mission.AddComponent<MeshRenderer>().sharedMaterial = Material("mission", Color.white);
			mission.AddComponent<BoxCollider>();
			DropButton missionButton = mission.AddComponent<DropButton>();
			missionButton.buttonId = "closeMission";

			CFinalSolutionWord demoWord = Add<CFinalSolutionWord>("FinalSolutionWord");
			demoWord.finalLetterPrefab = LetrisFinalLetter();
			LetrisLevelCleared_DEMO demo = Add<LetrisLevelCleared_DEMO>("LetrisLevelCleared_DEMO");
			demo.atlas_1 = atlas;
			demo.finalWord = demoWord;
			demo.ttf = Style();
			demo.planeFondo = Object("PlaneFondo");
			demo.planeFondo.SetActive(false);
			demo.gameObject.SetActive(false);

			CNextLevelInfoRetriever retriever = Add<CNextLevelInfoRetriever>("NextLevelInfoRetriever");
			retriever.timer = retriever.gameObject.AddComponent<CTimer>();

			GameObject go = Object("TableManager");
			go.AddComponent<AudioSource>();
			TableManager table = go.AddComponent<TableManager>();
			table.dbManager = go.AddComponent<DBManager>();
			table.letterCube = letra;
			table.barText = barText;
			table.barButton = barButton;
			table.missionButton = missionButton;
			table.ingameUI = ui;
			table.levelClearedDemo = demo;
			table.infoRetriever = retriever;
			table.timerConcursante = timerConcursante;
			table.timerHielo = timerHielo;
			table.timerTiempo = timerTiempo;
			table.iceExplosion = ice;
			table.fireExplosion = fire;
			table.atlas_1 = atlas;
			table.ttf = Style();
			table.cargandoFont = Style();
			table.correctSounds = new AudioClip[8];
			for (int i = 0; i < table.correctSounds.Length; i++) table.correctSounds[i] = Clip("correct" + (i + 1));
			table.audioBeep = Clip("beep");
			table.fila2Sound = Clip("fila2");
			table.fila4Sound = Clip("fila4");
			table.fila6Sound = Clip("fila6");
			table.explotaSound = Clip("explota");
			table.btnFuegoSound = Clip("fuego");
			table.btnHieloSound = Clip("hielo");
			table.btnTiempoSound = Clip("tiempo");
			table.wrongSound = Clip("wrong");
			table.correctSound = Clip("correct");
			table.noPowerSound = Clip("nopower");
			table.dropSound = Clip("drop");
			table.newRoundSound = Clip("newround");
			table.verdeSound = Clip("verde");
			table.ticSound = Clip("tic");

			Add<CLetrisPulling>("LetrisPulling");
			Add<CFocusLost>("FocusLost").isLetrisScene = true;
		}

		/// <summary>A tile of the secret word strip: a piece with its letter on "Plane_Letra".</summary>
		static GameObject LetrisFinalLetter()
		{
			GameObject tile = Object("FinalLetter");
			tile.AddComponent<MeshRenderer>().sharedMaterial = Material("normalWood", new Color(0.8f, 0.6f, 0.4f));
			tile.AddComponent<CFinalSolutionLetter>().letterColor = new Color(0.3f, 0.8f, 0.3f);
			GameObject plane = Object("Plane_Letra");
			plane.AddComponent<MeshRenderer>().sharedMaterial = Material("dot", Color.white);
			plane.transform.parent = tile.transform;
			return Player.Template(tile);
		}
	}
}

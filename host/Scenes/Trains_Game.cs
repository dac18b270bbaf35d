/*
 * Builds the landscape race scene by creating each component and wiring its references by hand.
 * Shared pieces come first (cameras, the UIToolkit atlas, the ad manager), then templates for the
 * rack tile and the TV movement, then the horses, timers and round screens; screens shown later
 * are added inactive. CTrainsTablero is created near the end and receives the rack, level info,
 * horses, timers, screens and pulling component, plus its sound clips.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Carrera (landscape): the word race. The rack and the level info come before the
		/// board, whose Start needs theirs; the rack's word row is centred at x 5.87, so the camera looks there.</summary>
		static void Trains_Game(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(6, 0, -10), false);
			Camera("UICamera", "Untagged", new Vector3(0, 0, -10), true);
			UIToolkit atlas = Add<UIToolkit>("UIToolkit");
			PubliManager publi = Add<PubliManager>("PubliManager");

			// The rack tile template: a 1.4-scaled object with a collider, CRackLetter and
			// CChangeTexture, and a child plane tagged Letra that carries the letter material.
			GameObject letter = Object("RackLetter");
			letter.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
			letter.AddComponent<MeshRenderer>().sharedMaterial = Material("rack", Color.white);
			letter.AddComponent<BoxCollider>();
			letter.AddComponent<CRackLetter>();
			letter.AddComponent<CChangeTexture>();
			GameObject plano = Object("Plano_letra");
			plano.tag = "Letra";
			plano.AddComponent<MeshRenderer>().sharedMaterial = Material("a", Color.white);
			plano.transform.parent = letter.transform;
			CRack rack = Add<CRack>("Rack");
			rack.lettersInRack = 6;
			rack.baseLetterPrefab = Player.Template(letter);
			CLevelInfo info = Add<CLevelInfo>("LevelInfo");
			info.possibleWords = new string[0]; // a serialized array is empty, not null (the studio's words come with startgame)

			// The word list's drag area, behind the letters.
			GameObject dragger = Object("TrainsDragger");
			// Scaled 24 by 3 about (6, 0.2), so a unit-sized box covers x -6 to 18 and y -1.3 to
			// 1.7.
			dragger.transform.position = new Vector3(6, 0.2f, 1);
			dragger.transform.localScale = new Vector3(24, 3, 0.1f);
			dragger.AddComponent<BoxCollider>();
			dragger.AddComponent<TrainsDragger>();

			CExitWindow exit = ExitWindow(atlas);
			UIIngameTrains ui = Add<UIIngameTrains>("UIIngameTrains");
			ui.publiManager = publi;
			ui.atlas_1 = atlas;
			ui.exitWindow = exit;
			ui.ttf = Style();
			ui.ttfPalabra = Style();
			ui.palabrasLeftFont = Style();
			ui.gameObject.SetActive(false);

			CTimer timer = Add<CTimer>("EnemyTimer");
			// The enemy timer shows its count through a GUIText on its own object.
			timer.display = timer.gameObject.AddComponent<GUIText>();
			CPlayerHorse player = Add<CPlayerHorse>("PlayerHorse");
			player.atlas_1 = atlas;
			CEnemyHorse[] enemies = new CEnemyHorse[2];
			for (int i = 0; i < enemies.Length; i++)
			{
				// Each enemy gets the next horse image and row: i = 0 gives caballo_2 at (0.837,
				// 0.2), and i = 1 gives caballo_3 at (0.837, 0.4).
				enemies[i] = Add<CEnemyHorse>("EnemyHorse" + (i + 1));
				enemies[i].atlas_1 = atlas;
				enemies[i].imageName = "caballo_" + (i + 2);
				enemies[i].positionFromTopRight = new Vector2(0.837f, 0.2f + 0.2f * i);
			}

			GameObject movement = Object("TVPlayerMovement");
			// The movement template carries its own CTimer; the gestor keeps the template's
			// CTVPlayerMovement component rather than its GameObject.
			movement.AddComponent<CTVPlayerMovement>().timer = movement.AddComponent<CTimer>();
			CTVmovementGestor gestor = Add<CTVmovementGestor>("TVmovementGestor");
			gestor.tvMovementPrefab = Player.Template(movement).GetComponent<CTVPlayerMovement>();

			CNextLevelInfoRetriever retriever = Add<CNextLevelInfoRetriever>("NextLevelInfoRetriever");
			retriever.timer = Add<CTimer>("NextGameTimer");
			CTrainsLevelCleared cleared = Add<CTrainsLevelCleared>("TrainsLevelCleared");
			cleared.publiManager = publi;
			cleared.atlas_1 = atlas;
			cleared.infoRetriever = retriever;
			// One CTimer serves both the retriever and the cleared screen, so they share a single
			// next-game countdown.
			cleared.timerNextGame = retriever.timer;
			cleared.ttf = Style();
			cleared.gameObject.SetActive(false);
			CTrainsPulling pulling = Add<CTrainsPulling>("TrainsPulling");

			CTrainsTablero board = Add<CTrainsTablero>("TrainsTablero");
			board.ingameUI = ui;
			board.enemyTimer = timer;
			board.movementGestor = gestor;
			board.enemyHorses = enemies;
			board.playerHorse = player;
			board.infoRetriever = retriever;
			board.levelClearedScreen = cleared;
			board.rack = rack;
			board.info = info;
			board.pulling = pulling;
			board.correctSounds = new[] { Clip("nota1"), Clip("nota2"), Clip("nota3"), Clip("nota4"), Clip("nota5"), Clip("nota6") };
			board.wrongSound = Clip("wrong");
			board.correctSound = Clip("correct");
			board.sprintSound = Clip("sprint");
			board.carreraStartSound = Clip("carrera_start");
			board.carreraWinSound = Clip("carrera_win");

			Add<CFocusLost>("FocusLost");
		}
	}
}

/*
 * Builds the main menu scene. Three timers sit on objects of their own, and nine menu components
 * are linked to each other, to the atlas and to the publicity manager. Every screen except
 * CDailyInfo is switched off at the end, so CDailyInfo is the component that runs first and opens
 * the others.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The main menu: CDailyInfo fetches the next game and opens MainScreen (or the shop);
		/// every other screen starts inactive and is opened by the one before it.
		/// </summary>
		static void Launcher_Main(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(0, 1, -10), false);
			Camera("UICamera", "Untagged", new Vector3(0, 0, -10), true);
			UIToolkit atlas = Add<UIToolkit>("UIToolkit");
			// The menus' central box (the other images keep the toolkit's default size).
			UIToolkit.SpriteSizes["caja_menu_full.png"] = new Vector2(o.Width * 0.9f, o.Height * 0.7f);
			PubliManager publi = Add<PubliManager>("PubliManager");

			// The countdowns live on objects of their own: they keep counting while the screens
			// that show them are switched off.
			CTimer timerTorneo = Add<CTimer>("TimerTorneo");
			CTimer timerConcurso = Add<CTimer>("TimerConcurso");
			CTimer timerNextGame = Add<CTimer>("TimerNextGame");

			CDailyInfo daily = Add<CDailyInfo>("DailyInfo");
			MainScreen main = Add<MainScreen>("MainScreen");
			UITienda tienda = Add<UITienda>("UITienda");
			UISettings settings = Add<UISettings>("UISettings");
			UIEntrenamiento entrenamiento = Add<UIEntrenamiento>("UIEntrenamiento");
			UITorneo torneo = Add<UITorneo>("UITorneo");
			CWaitToPlayTorneo waitTorneo = Add<CWaitToPlayTorneo>("CWaitToPlayTorneo");
			CWaitToPlayConcurso waitConcurso = Add<CWaitToPlayConcurso>("CWaitToPlayConcurso");
			CRankingScreen ranking = Add<CRankingScreen>("CRankingScreen");

			// CDailyInfo gets both MainScreen's object and the shop, the two screens it may open.
			daily.goToMainScreen = true;
			daily.launcherMain = main.gameObject;
			daily.tienda = tienda;
			daily.nextGameConcursoScreen = waitConcurso.gameObject;
			daily.atlas_1 = atlas;
			daily.text = Style();

			main.dailyInfoRetriever = daily;
			main.torneo = torneo;
			main.entrenamiento = entrenamiento;
			main.tienda = tienda;
			main.settings = settings;
			main.ranking = ranking;
			main.publiManager = publi;
			main.atlas_1 = atlas;
			main.ttf = Style();
			main.timerTorneo = timerTorneo;
			main.timerConcurso = timerConcurso;

			tienda.publiManager = publi;
			tienda.dailyInfoRetriever = daily;
			tienda.atlas_1 = atlas;
			tienda.text = Style();

			settings.publiManager = publi;
			settings.mainScreen = main;
			settings.atlas_1 = atlas;
			settings.ttf = Style();
			settings.textBoxes = Style();

			entrenamiento.tienda = tienda;
			entrenamiento.dailyInfoRetriever = daily;
			entrenamiento.publiManager = publi;
			entrenamiento.atlas_1 = atlas;
			entrenamiento.ttf = Style();

			torneo.publiManager = publi;
			torneo.dailyInfoRetriever = daily;
			torneo.nextGameTorneoScreen = waitTorneo;
			torneo.tienda = tienda;
			torneo.ranking = ranking;
			torneo.atlas_1 = atlas;
			torneo.timerTorneo = timerTorneo;
			torneo.ttf = Style();

			// Both waiting screens get CDailyInfo's GameObject, not the component.
			waitTorneo.dailyInfoRetriever = daily.gameObject;
			waitTorneo.publiManager = publi;
			waitTorneo.torneo = torneo;
			waitTorneo.tienda = tienda;
			waitTorneo.atlas_1 = atlas;
			waitTorneo.ttf = Style();

			waitConcurso.dailyInfoRetriever = daily.gameObject;
			waitConcurso.timerNextGame = timerNextGame;
			waitConcurso.atlas_1 = atlas;
			waitConcurso.ttf = Style();

			ranking.dailyInfo = daily;
			ranking.torneo = torneo;
			ranking.atlas_1 = atlas;
			ranking.ttf = Style();

			// The timers and CDailyInfo are not in this list, so they stay active.
			foreach (MonoBehaviour screen in new MonoBehaviour[] { main, tienda, settings, entrenamiento, torneo, waitTorneo, waitConcurso, ranking })
				screen.gameObject.SetActive(false);
		}
	}
}

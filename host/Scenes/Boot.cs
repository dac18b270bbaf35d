/*
 * Builds the first scene: a camera, the word and level loaders, the texture holder with its
 * colours and materials, the splash, sound, ads and pulling objects, and the CGlobalData object.
 * CGlobalData links all of these and takes the command-line flags.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The first scene: loads the data behind the splash.</summary>
		static void Boot(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(0, 1, -10), false);

			CScreenOrientation orientation = Add<CScreenOrientation>("ScreenOrientation");
			CWordsLoader words = Add<CWordsLoader>("WordsLoader");
			// The words loader gets its own DBManager on the same object.
			words.dbManager = words.gameObject.AddComponent<DBManager>();
			CLevelsLoader levels = Add<CLevelsLoader>("LevelsLoader");

			CTextureGestor textures = Add<CTextureGestor>("TextureGestor");
			textures.transparentLayer = Texture("transparent_layer");
			textures.blackLayer = Texture("black_layer");
			textures.fondo_menus = Texture("fondo_menus");
			textures.fondo_menu_horizontal = Texture("fondo_menu_horizontal");
			textures.loadingImage = Texture("loading");
			textures.correctColor = new Color(0.2f, 0.8f, 0.2f);
			textures.wrongColor = new Color(0.9f, 0.2f, 0.2f);
			textures.normalWood = Material("normalWood", new Color(0.8f, 0.6f, 0.4f));
			textures.blueWood = Material("blueWood", new Color(0.3f, 0.5f, 0.9f));
			textures.orangeWood = Material("orangeWood", new Color(1f, 0.6f, 0.2f));
			textures.greenWood = Material("greenWood", new Color(0.3f, 0.8f, 0.3f));
			textures.redWood = Material("redWood", new Color(0.9f, 0.3f, 0.3f));
			// Letters yields a to z, then ñ, which are the material names GameHost.Letter
			// recognises.
			textures.letterMaterials = Letters();
			textures.dotMaterial = Material("dot", Color.white);
			textures.queryMaterial = Material("query", Color.white);

			CSplash splash = Add<CSplash>("Splash");
			splash.fondo = Texture("fondo_splash");
			splash.ttf = Style();

			CSoundManager sound = Add<CSoundManager>("SoundManager");
			sound.gameObject.AddComponent<AudioSource>();

			Add<AdsManager>("AdsManager");
			CPulling pulling = Add<CPulling>("PullingObject");
			Google google = Add<Google>("Google");

			CGlobalData data = Add<CGlobalData>("GlobalData");
			data.screenOrientation = orientation;
			data.wordsLoader = words;
			data.levelsLoader = levels;
			data.textureLoader = textures;
			data.pullingObject = pulling;
			data.gaGB = google;
			data.buttonSound = Clip("button");
			data.timerFontSize = 80;
			data.buttonFontSize = 60;
			data.powerUpFontSize = 50;
			data.menuButtonFontSize = 64;
			data.bigNickName = 96;
			// The flags come straight from the command line. The last one is set to the opposite
			// of its option, so it is true when that option is absent.
			data.IS_DEMO = o.Demo;
			data.IS_SINGLE_PLAYER = o.Single;
			data.IS_PUBLIC_GAME = o.Public;
			data.IS_TOUCH_SCREEN = o.Touch;
			data.IS_SAMSUNG = !o.Google;
			if (o.Server != null)
			{
				// Both URLs end in '/': "host:8080" becomes "host:8080/", and a value that already
				// ends in '/' is kept as is.
				string url = o.Server.EndsWith("/") ? o.Server : o.Server + "/";
				data.ServerURL = url;
				data.PullingServer = url;
			}
		}
	}
}

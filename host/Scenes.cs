using System;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scene table: each scene's objects, their components and inspector values, as the
	/// game's scenes hold them (only what the code reads). Art is a blank placeholder.
	/// </summary>
	public static class Scenes
	{
		public const string First = "Boot";
		/// <summary>The scenes that the code loads; each gets its objects with its own issue.</summary>
		static readonly string[] Others = { "Launcher_Main", "User_Gestor", "Power_Selector", "WordWipe_Game", "Pelvilin_Game", "WM_Game", "Trains_Game", "Letris_Game", "Final_Game", "Select_NumUser", "Single_Game", "Demo_Launcher" };

		public static void Register(Options o)
		{
			Player.AddScene(First, () => Boot(o));
			foreach (string s in Others) Player.AddScene(s, () => { });
		}

		// ---- placeholders ----

		public static Texture2D Texture(string name) { return new Texture2D(64, 64) { name = name }; }
		public static Material Material(string name, Color c) { return new Material(name) { color = c }; }
		public static GUIStyle Style() { return new GUIStyle { normal = new GUIStyleState { textColor = Color.white } }; }
		public static AudioClip Clip(string name) { return new AudioClip(name); }

		public static GameObject Object(string name) { return new GameObject(name); }
		public static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

		public static GameObject Camera(string name, string tag, Vector3 position, bool orthographic)
		{
			GameObject go = new GameObject(name) { tag = tag };
			go.transform.position = position;
			Camera c = go.AddComponent<Camera>();
			c.orthographic = orthographic;
			if (orthographic) c.orthographicSize = UnityEngine.Screen.height / 2f;
			return go;
		}

		/// <summary>The 27 letter materials: a…z, then ñ.</summary>
		public static Material[] Letters()
		{
			Material[] m = new Material[27];
			for (int i = 0; i < 26; i++) m[i] = Material(((char)('a' + i)).ToString(), Color.white);
			m[26] = Material("ñ", Color.white);
			return m;
		}

		// ---- Boot: the first scene ----

		static void Boot(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(0, 1, -10), false);

			CScreenOrientation orientation = Add<CScreenOrientation>("ScreenOrientation");
			CWordsLoader words = Add<CWordsLoader>("WordsLoader");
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
			data.IS_DEMO = o.Demo;
			data.IS_SINGLE_PLAYER = o.Single;
			data.IS_PUBLIC_GAME = o.Public;
			data.IS_TOUCH_SCREEN = o.Touch;
			if (o.Server != null)
			{
				string url = o.Server.EndsWith("/") ? o.Server : o.Server + "/";
				data.ServerURL = url;
				data.PullingServer = url;
			}
		}
	}
}

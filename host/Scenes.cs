using System;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scene table: each scene's objects, their components and inspector values, as the
	/// game's scenes hold them (only what the code reads). Art is a blank placeholder. A scene's
	/// builder is the method of this class named after it (one file a scene, host/Scenes/).
	/// </summary>
	public static partial class Scenes
	{
		public const string First = "Boot";
		/// <summary>Every scene that the code loads.</summary>
		static readonly string[] Names = { First, "Launcher_Main", "User_Gestor", "Power_Selector", "WordWipe_Game", "Pelvilin_Game", "WM_Game", "Trains_Game", "Letris_Game", "Final_Game", "Select_NumUser", "Single_Game", "Demo_Launcher" };

		public static void Register(Options o)
		{
			foreach (string s in Names)
			{
				System.Reflection.MethodInfo build = typeof(Scenes).GetMethod(s, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
				Player.AddScene(s, () =>
				{
					// The bars are as wide as the screen, as their art is made for each resolution.
					foreach (string bar in new[] { "barraVSuperior.png", "barraHSuerior.png" })
						UIToolkit.SpriteSizes[bar] = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height * 0.06f);
					if (build != null) build.Invoke(null, new object[] { o });
				});
			}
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

		/// <summary>The in-game exit window, inactive until the close button or Escape opens it.</summary>
		public static CExitWindow ExitWindow(UIToolkit atlas)
		{
			CExitWindow exit = Add<CExitWindow>("ExitWindow");
			exit.atlas_1 = atlas;
			exit.ttf = Style();
			exit.gameObject.SetActive(false);
			return exit;
		}

		/// <summary>The 27 letter materials: a…z, then ñ.</summary>
		public static Material[] Letters()
		{
			Material[] m = new Material[27];
			for (int i = 0; i < 26; i++) m[i] = Material(((char)('a' + i)).ToString(), Color.white);
			m[26] = Material("ñ", Color.white);
			return m;
		}
	}
}

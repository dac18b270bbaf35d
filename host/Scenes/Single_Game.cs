using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The studio splash: polls the server's commands and loads the game they name.</summary>
		static void Single_Game(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(0, 1, -10), false);
			CPullStarter starter = Add<CPullStarter>("PullStarter");
			starter.logo = Texture("logo_studio");
			starter.fondoLogo = Texture("fondo_studio");
		}
	}
}

/*
 * Builds the player-number scene: a world camera, a UI camera and one UINumUser that gets the
 * shared UIToolkit atlas and a text style.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The public studio build's player number (1..10), before Single_Game.</summary>
		static void Select_NumUser(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(0, 1, -10), false);
			Camera("UICamera", "Untagged", new Vector3(0, 0, -10), true);
			UINumUser numUser = Add<UINumUser>("UINumUser");
			numUser.atlas_1 = Add<UIToolkit>("UIToolkit");
			numUser.ttf = Style();
		}
	}
}

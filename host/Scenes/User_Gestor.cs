/*
 * Builds the sign-in scene: a UIUserName screen and an inactive UIUserAndPassword screen, each
 * holding the other's GameObject, sharing one UIToolkit atlas and getting three text styles of its
 * own.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Sign-in: the nickname screen, and the password screen it hands over to.</summary>
		static void User_Gestor(Options o)
		{
			Camera("Main Camera", "MainCamera", new Vector3(0, 1, -10), false);
			Camera("UICamera", "Untagged", new Vector3(0, 0, -10), true);
			UIToolkit atlas = Add<UIToolkit>("UIToolkit");

			// Both screens are created before any wiring, since each needs the other's object.
			UIUserName user = Add<UIUserName>("UIUserName");
			UIUserAndPassword password = Add<UIUserAndPassword>("UIUserAndPassword");
			password.gameObject.SetActive(false);

			user.userAndPassword = password.gameObject;
			user.atlas_1 = atlas;
			user.ttf = Style();
			user.textBoxes = Style();
			user.text = Style();

			password.uiUser = user.gameObject;
			password.atlas_1 = atlas;
			password.ttf = Style();
			password.textBoxes = Style();
			password.text = Style();
		}
	}
}

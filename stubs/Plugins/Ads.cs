// Stand-in for the ad network's banner plug-in for Android (a native banner laid over the game,
// kept across scenes until hidden), written from its caller here, PubliManager: it only keeps
// whether the banner is shown, and logs each change.
using UnityEngine;

public static class AdBanner
{
	public static bool shown;

	public static void show() { if (!shown) Debug.Log("Ad banner shown"); shown = true; }
	public static void hide() { if (shown) Debug.Log("Ad banner hidden"); shown = false; }
}

// Stand-in for the Prime31 Twitter plug-in for Android, written from its callers here: the login
// dialog logs in at once; a post made while logged in is logged.
using UnityEngine;

public static class TwitterAndroid
{
	public static bool loggedIn;

	public static bool isLoggedIn() { return loggedIn; }
	public static void showLoginDialog() { loggedIn = true; Debug.Log("Twitter: logged in"); }
	public static void postUpdate(string status)
	{
		if (!loggedIn) { Debug.Log("Twitter: not logged in, nothing posted"); return; }
		Debug.Log("Twitter post: " + status);
	}
}

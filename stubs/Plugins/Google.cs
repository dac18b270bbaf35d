// Stand-in for the Google Analytics component (a MonoBehaviour in the boot scene, CGlobalData's
// gaGB), written from its callers here: from the first Google's Awake, Google.analytics is set;
// it logs every event and page view.
using UnityEngine;

public class Google : MonoBehaviour
{
	public static GoogleAnalytics analytics;

	void Awake() { if (analytics == null) analytics = new GoogleAnalytics(); }
}

public sealed class GoogleAnalytics
{
	public void logEvent(string page, string category, string action, string label, int value) { Add("event " + page + " " + category + " " + action + " " + label + " " + value); }
	public void logPageView(string page, string title) { Add("page " + page + " " + title); }
	static void Add(string hit) { Debug.Log("Analytics: " + hit); }
}

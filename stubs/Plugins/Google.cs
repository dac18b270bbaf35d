// Stand-in for the Google Analytics component (a MonoBehaviour in the boot scene, CGlobalData's
// gaGB), written from its callers here: from the first Google's Awake, Google.analytics is set;
// it keeps every event and page view in Hits and logs it.
using System.Collections.Generic;
using UnityEngine;

public class Google : MonoBehaviour
{
	public static GoogleAnalytics analytics;

	void Awake() { if (analytics == null) analytics = new GoogleAnalytics(); }
}

public sealed class GoogleAnalytics
{
	/// <summary>What was sent, oldest first: "event …" and "page …" lines.</summary>
	public static readonly List<string> Hits = new List<string>();

	public void logEvent(string page, string category, string action, string label, int value) { Add("event " + page + " " + category + " " + action + " " + label + " " + value); }
	public void logPageView(string page, string title) { Add("page " + page + " " + title); }
	static void Add(string hit) { Hits.Add(hit); Debug.Log("Analytics: " + hit); }
}

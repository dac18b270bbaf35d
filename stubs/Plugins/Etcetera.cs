// Stand-in for the Prime31 Etcetera plug-in for Android (native alerts and text-to-speech),
// written from its callers here. An alert stays pending until answered: the host shows Pending
// and answers with Answer(buttonText), which raises alertButtonClickedEvent with that text.
// Alerts shown over an unanswered one stack, the newest on top, as Android dialogs do.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	public sealed class Alert
	{
		public string title, message;
		public string[] buttons;
		public override string ToString() { return title + ": " + message + " [" + string.Join("] [", buttons) + "]"; }
	}

	static readonly List<Alert> shown = new List<Alert>();
	/// <summary>The alert on top, or null when none waits for an answer.</summary>
	public static Alert Pending { get { return shown.Count > 0 ? shown[shown.Count - 1] : null; } }

	public static void showAlert(string title, string message, string positiveButton) { Show(title, message, positiveButton); }
	public static void showAlert(string title, string message, string positiveButton, string negativeButton) { Show(title, message, positiveButton, negativeButton); }
	static void Show(string title, string message, params string[] buttons)
	{
		Alert a = new Alert { title = title, message = message, buttons = buttons };
		shown.Add(a);
		Debug.Log("Alert: " + a);
	}

	/// <summary>Presses a button of the pending alert: closes it and raises alertButtonClickedEvent.
	/// False (nothing happens) when no alert is pending or it has no such button.</summary>
	public static bool Answer(string buttonText)
	{
		Alert a = Pending;
		if (a == null || Array.IndexOf(a.buttons, buttonText) < 0) return false;
		shown.Remove(a);
		EtceteraAndroidManager.RaiseAlertButtonClicked(buttonText);
		return true;
	}

	public static void initTTS() { }
}

public static class EtceteraAndroidManager
{
	/// <summary>The text of the alert button pressed.</summary>
	public static event Action<string> alertButtonClickedEvent;
	internal static void RaiseAlertButtonClicked(string button) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(button); }
}

// Stand-in for PlayerPrefsX (the array extension of PlayerPrefs), written from its callers here:
// a string array is one PlayerPrefs string, its items joined by a line break (words have none).
using UnityEngine;

public static class PlayerPrefsX
{
	const char Separator = '\n';

	public static void SetStringArray(string key, string[] values) { PlayerPrefs.SetString(key, values == null ? "" : string.Join(Separator.ToString(), values)); }
	/// <summary>The array stored under key; empty when there is none.</summary>
	public static string[] GetStringArray(string key)
	{
		string s = PlayerPrefs.GetString(key, "");
		return s.Length == 0 ? new string[0] : s.Split(Separator);
	}
}

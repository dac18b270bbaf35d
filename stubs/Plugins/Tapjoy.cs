// Stand-in for the Tapjoy plug-in (offer wall and virtual currency), written from its callers
// here: the player's points are a plain static, and the offer wall only logs its showings.
using UnityEngine;

public static class TapjoyPlugin
{
	public static int tapPoints;

	/// <summary>Asks for the player's points; here they are at hand in tapPoints.</summary>
	public static void GetTapPoints() { Debug.Log("Tapjoy: " + tapPoints + " points"); }
	public static void ShowOffers() { Debug.Log("Tapjoy: offer wall shown"); }
}

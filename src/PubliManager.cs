using UnityEngine;

/// <summary>
/// On the object named "PubliManager": screens show or hide the ad banner through it. Once ads are
/// bought off ("noads"), no banner is shown.
/// </summary>
public class PubliManager : MonoBehaviour
{
	public void showBanner()
	{
		if(PlayerPrefs.GetInt("noads", 0) == 0)
			AdBanner.show();
	}
	
	public void hideBanner()
	{
		AdBanner.hide();
	}
}

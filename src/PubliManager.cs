using UnityEngine;

/// <summary>
/// On the object named "PubliManager": screens show or hide the ad banner through it.
/// </summary>
public class PubliManager : MonoBehaviour
{
	public void showBanner()
	{
	}
	
	public void hideBanner()
	{
	}
}

using UnityEngine;

/// <summary>
/// The Launcher_Main menu, on CDailyInfo's launcherMain. timerTorneo counts to the tournament's
/// end and timerConcurso to the contest's start.
/// </summary>
public class MainScreen : MonoBehaviour
{
	public CTimer timerTorneo;
	public CTimer timerConcurso;
	
	public void Initialize()
	{
	}
}

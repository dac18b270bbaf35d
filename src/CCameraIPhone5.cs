using UnityEngine;

/// <summary>
/// Moves the main camera to the alternate position every frame, always in demo mode and outside
/// Letris_Game otherwise.
/// </summary>
public class CCameraIPhone5 : MonoBehaviour
{
	public bool isLetris;
	public Vector3 positionNormal;
	public Vector3 positioniPhone5;
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if (GlobalData.Instance.IS_DEMO)
		{
			Camera.main.transform.position = positioniPhone5;	
		}
		else
		{
			if (Application.loadedLevelName != "Letris_Game")
				Camera.main.transform.position = positioniPhone5;
		}
	}
}

using UnityEngine;

/// <summary>
/// Draws only a full-screen black layer.
/// </summary>
public class UIBase : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnGUI()
	{
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), TextureManager.Instance.blackLayer);
	}
}

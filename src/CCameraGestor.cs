/*
 * One frame after StartCameraMovement is called, counts how many whole world units the main camera
 * spans across the screen at the origin's depth, and turns that count into a pixel width per tile.
 */
using UnityEngine;
using System.Collections;

public class CCameraGestor : MonoBehaviour
{
	public GameObject camera2;
	Quaternion initialRot= Quaternion.Euler(-15f, 250, 0);
	Vector3 finalRot= new Vector3(0, 0, 0);

	Vector3 initialPos;
	Vector3 finalPos;

	public float tileSize;
	int tiles;

	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void StartCameraMovement()
	{
		StartCoroutine(DefineTileSize());
	}

	IEnumerator DefineTileSize()
	{
		yield return 0;

		Vector3 screenPoint = Camera.main.WorldToScreenPoint(Vector3.zero);
		Vector3 p1 = Camera.main.ScreenToWorldPoint(new Vector3(0,screenPoint.y,screenPoint.z));
		Vector3 p2 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,screenPoint.y,screenPoint.z));
		// Each edge x is truncated before subtracting, and one more is dropped; a view from -3.4
		// to 3.4 gives 3 - (-3) - 1 = 5 tiles.
		tiles = (int)p2.x - (int)p1.x - 1;
		Debug.Log ("TILES 2 " + tiles);

		tileSize = Screen.width/tiles;
	}

	void OnGUI()
	{
	}
}

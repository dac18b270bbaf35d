/*
 * Turns mouse drags on this object into horizontal movement of the level info. Each drag frame
 * after the first passes the x change since the last frame to info.move, and dragging stays set
 * until release.
 */
using UnityEngine;

public class TrainsDragger : MonoBehaviour {
	float xmouse;
	// Use this for initialization
	void Start () {
		Debug.Log ("Plano empezado******");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseUp () {
		TrainsTablero.Instance.Tablero.info.dragging=false;
		xmouse = 0f;		
	}

	void OnMouseDrag() {
		TrainsTablero.Instance.Tablero.info.dragging=true;
		float xnewmouse = Input.mousePosition.x-xmouse;
		// Zero means no previous sample, so the first frame only records x.
		if (xmouse==0f) {
			xmouse = Input.mousePosition.x;
		} else {
			xmouse = Input.mousePosition.x;
			Debug.Log("Mouse Position: "+xmouse);
			TrainsTablero.Instance.Tablero.info.move(xnewmouse);
			Debug.Log ("DRAGGING");
		}
		
	}



}

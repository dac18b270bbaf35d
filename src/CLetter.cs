/*
 * Holds one board tile's letter, grid position and visibility, and animates it. It plays a drop-in
 * on placement, a one second fly-out when destroyed, and shakes for wrong or highlighted words.
 * Grid positions map to world space from a screen anchor, with larger map y lower on screen.
 * UpdateInfo restores a tile from an undo record and clears any correct word that used it when its
 * position changes.
 */
using UnityEngine;

public class CLetter : MonoBehaviour {
	public string letra = string.Empty;
	public Vector2 positionInMap;
	public bool visible = true;
	public int id;
	public bool fading;	
	public bool destroyed;
	
	private Vector3 initialPos,finalPos;
	private float totalTime = 0;
	private Vector3 fin;

	/// <summary>
	/// Static counter shared by all tiles: each Start takes the next id, and UpdateInfo may
	/// overwrite it.
	/// </summary>
	static int currentID = 0;

	// Use this for initialization
	void Start () {
		if (letra == string.Empty) {
			// Blank tiles get a random texture offset.
			renderer.material.SetTextureOffset("_MainTex",new Vector2(UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(0f,1f)));
		}
		id = currentID++;
	}
	
	
	// Update is called once per frame
	void Update () {		
		
		renderer.enabled = visible;
		
		if (visible && fading) {
			totalTime += Time.deltaTime;
			// totalTime is the lerp factor, so the move lasts one second. Past 1 the tile is
			// hidden and parked at (10,-10,-10).
			transform.position = Vector3.Lerp(initialPos,finalPos,totalTime);
			if (totalTime > 1) {
				visible = false;
				gameObject.transform.position =new Vector3(10f,-10f,-10f);
				destroyed = true;
				CSmoothMoveCube smm = gameObject.GetComponent<CSmoothMoveCube>();
				if (smm != null) smm.state = MovingStates.Idle;
			}
		}
	}
	
	/// <summary>
	/// Must run before InitAnimation: it saves the resting position in fin and lifts the tile 10
	/// units, so InitAnimation can drop it back over 0.5 seconds.
	/// </summary>
	public void SetInPosition() {
		fin = gameObject.transform.position;
		gameObject.transform.position += new Vector3(0,10,0);
	}
	
	public void InitAnimation() {
		iTween.MoveTo(gameObject, fin, 0.5f);
	}
	
	public void DestroyMe() {
		// The fading guard makes repeat calls do nothing.
		if ( !fading) {
			Debug.Log("Destroyyyyy");
			// Moves the grid position off the board so position scans, such as the gap fill in
			// CCheckWord, no longer match this tile.
			positionInMap = new Vector2(-10,-10);
			iTween.Stop(gameObject);
			gameObject.transform.rotation = Quaternion.Euler(0,180,180);
			initialPos = gameObject.transform.position;
			finalPos = initialPos;
			finalPos.z -= 10f;
			totalTime = 0;
			fading = true;
			destroyed = true;
			CSmoothMoveCube smm = gameObject.GetComponent<CSmoothMoveCube>();
			if (smm != null) smm.state = MovingStates.Deleting;
		}
	}
	
	public void ResetPosition() {		
		// The anchor sits at the horizontal screen centre, 87% of the bar's height from the
		// bottom, 7.5 units deep. Then x = anchor.x - 3 + map x and y = anchor.y + 0.5 + 4 - map
		// y; map (0,4) lands at (anchor.x - 3, anchor.y + 0.5), and map (0,0) sits four units
		// higher.
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f,
                                                            TextureManager.Instance.barra_h_down.height - TextureManager.Instance.barra_h_down.height * 0.13f, 
                                                            7.5f));
		float centerx = pos.x - 3;
		float centery = pos.y + 0.5f;
				
		gameObject.transform.position = new Vector3(centerx + positionInMap.x,
		                                            centery + (4 - positionInMap.y),
		                                            pos.z);
	}
	
	private void ResetUndoPosition() {		
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f,
                                                            TextureManager.Instance.barra_h_down.height - TextureManager.Instance.barra_h_down.height * 0.13f, 
                                                            7.5f));
		float centerx = pos.x - 3;
		float centery = pos.y + 0.5f;
		
		gameObject.transform.position = new Vector3(centerx + positionInMap.x,
		                                            centery + (4 - positionInMap.y),
		                                            pos.z);
	}
	
	public void UpdateInfo(UndoNode info) {

		// Compared before positionInMap is overwritten below.
		if (this.positionInMap != info.position) {
			PelvilinTablero.Instance.tablero.wordChecker.DeselectWord(this.gameObject);
		}

		// Stops running tweens so none moves the tile after it is placed.
		iTween.Stop(gameObject);
		id = info.id;
		letra = info.letra;
		positionInMap = info.position;
		visible = true;
		fading = false;
		ResetUndoPosition();
		destroyed = info.destroyed;
		CSmoothMoveCube smm = gameObject.GetComponent<CSmoothMoveCube>();
		if (smm != null) smm.state = MovingStates.Idle;
		CChangeTexture ct = gameObject.GetComponent("CChangeTexture") as CChangeTexture;
		ct.ChangeColor(Color.white);
	}
	
	public void StartShake() {
		iTween.ShakeRotation(gameObject, new Vector3(3, 3, 3), 0.75f);
	}
	
	/// <summary>
	/// Unlike StartShake, also switches the mover to Resalting and shakes for a shorter 0.5
	/// seconds.
	/// </summary>
	public void StartResalt() {
		CSmoothMoveCube smm = gameObject.GetComponent<CSmoothMoveCube>();
		smm.state = MovingStates.Resalting;
		iTween.ShakeRotation(gameObject, new Vector3(3, 3, 3), 0.5f);
	}
}

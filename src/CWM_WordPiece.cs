/*
 * Represents one letter piece on the board. Initialize assigns a letter material to each child
 * plane, StartFall drops the piece from above onto the world position of its pivot cell, and a
 * click adds or removes it through the board.
 */
using UnityEngine;

public class CWM_WordPiece : MonoBehaviour 
{
	public Vector2 scale;
	public string wordPiece;
	public bool selected;
	public int index;
	public int order;

	public Vector2 pivot;

	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

	public void Initialize(string wordPiece)
	{
		this.wordPiece = wordPiece.ToLower ();

		for (int i=0; i<this.wordPiece.Length; ++i)
		{
			// Subtracting 97 maps 'a' to 0 after lowercasing; 'ñ' (code 241) gives 144 and is
			// remapped in SetLetterTexture.
			int ascii = (int)this.wordPiece[i]-97;
			//asi nos quedarian la a->0 ; b->1 ; c->2 
			SetLetterTexture(ascii, i+1);
		}
	}
	
	void SetLetterTexture(int ascii, int num)
	{
		Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();

		foreach (Renderer render in renders)
		{
			// Only the child plane named for this letter's 1-based position receives the material.
			if (render.gameObject.name == "Plane_letra" + num)
			{
				if (ascii == 144) //es la ñ
				{
					ascii = 26; // ES LA POSICION 26
				}
				render.material = TextureManager.Instance.letterMaterials[ascii];
			}
		}
	}

	public void StartFall()
	{
		Vector3 middle = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width*0.5f, TextureManager.Instance.barra_v_down.height - TextureManager.Instance.barra_v_down.height*0.1f, 9));

		float startPosX = middle.x-3.0f;
		float startPosY = middle.y+0.2f;

		// The grid origin is 3 units left of and 0.2 units above bottom-centre. Half the scale is
		// added to centre the piece, so pivot (2,1) with scale (2,1) lands at middle.x, middle.y +
		// 1.7.
		Vector3 destination = new Vector3(startPosX + pivot.x + scale.x/2.0f, startPosY + pivot.y + scale.y/2.0f, middle.z);
		gameObject.transform.position = new Vector3(destination.x,destination.y+10,destination.z);

		iTween.MoveTo(gameObject, destination, 1.0f);
	}

	void OnMouseUp()
	{
		if(GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_SINGLE_PLAYER)
			return;

		if(WMTablero.Instance.Tablero.paused)
			return;

		if(GlobalData.Instance.singleGamePaused)
			return;

		// Clicking toggles the piece: unselected pieces are added to the board's word, and
		// selected ones are removed.
		if(!selected)
		{
			WMTablero.Instance.Tablero.AddWordPiece(gameObject);
		}
		else
		{
			WMTablero.Instance.Tablero.RemoveWordPiece(gameObject);
		}
	}
}

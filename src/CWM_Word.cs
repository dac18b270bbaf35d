/*
 * Creates a word's pieces and drops them onto a 6-column, 10-row grid. Initialize splits a word
 * into chunks of one to three letters, picks a prefab for each, shuffles the chunks and packs them
 * into the grid. Every random draw is saved to PlayerPrefs, so a later call with esComprobacion
 * true rebuilds the same board. Initialize_FENLAVIA and InitializeSingle instead read pieces with
 * fixed prefab indices and pivots from XML and only play the falls. In both paths, pieces are
 * instantiated below view and each one's StartFall is called 0.2 s apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class CWM_Word : MonoBehaviour 
{
	ArrayList words;
	public string currentWord;
	/// <summary>
	/// Instantiated piece GameObjects; after DisorderElements they are in shuffled order.
	/// </summary>
	public ArrayList wordPieces; 

	public GameObject[] piecesx1;
	public GameObject[] piecesx2;
	public GameObject[] piecesx3;

	WM_FENLAVIA_Word fenlavia_word;

	/// <summary>
	/// Holds the grid cells already taken by placed pieces; CheckIfFree rejects any pivot whose
	/// cells are in it.
	/// </summary>
	List<Vector2> freePositions;

	// Use this for initialization
	void Start () 
	{
		freePositions = new List<Vector2>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// esComprobacion true replays wmxLastWord, wmxNum&lt;i&gt;, wmxPrefab&lt;i&gt; and
	/// wmxOrder&lt;i&gt; from PlayerPrefs. False draws new values and saves them.
	/// </summary>
	public void Initialize(bool esComprobacion)
	{
			// The previous board's pieces are destroyed first, so a re-initialize does not leave
			// old objects behind.
			Destroy();
			wordPieces = new ArrayList();
			freePositions = new List<Vector2>();
			if (esComprobacion) {
				currentWord = PlayerPrefs.GetString ("wmxLastWord");
			} else {
				currentWord = (string)GlobalData.Instance.WM_Words[Random.Range (0, GlobalData.Instance.WM_Words.Count)];
				PlayerPrefs.SetString ("wmxLastWord", currentWord);
			}

			int wordLen = currentWord.Length;
			int pieceIndex = 0;
			string temporalCurrentWord = currentWord;
			int contadorGuardar = 0;
		
			// Cuts the word from the front into chunks of 1 to 3 letters. For example, a 4-letter
			// word with draws 3 then 1 yields a 3-letter and a 1-letter piece.
			while(wordLen != 0)
			{
				int randomPieceLen = Random.Range(1,4);
				if (esComprobacion) {
					randomPieceLen = PlayerPrefs.GetInt ("wmxNum" + contadorGuardar);
				} else {
					// A fresh draw keeps being retried until it is no longer than the letters
					// left, so the last chunk always ends exactly at the word's end.
					while (randomPieceLen > temporalCurrentWord.Length){
						randomPieceLen = Random.Range(1,4);
					}
				}
				// The length is written on replays too; it is the same value that was just read.
				PlayerPrefs.SetInt ("wmxNum" + contadorGuardar, randomPieceLen);

				string pieceStr = temporalCurrentWord.Substring(0,randomPieceLen);
				temporalCurrentWord = temporalCurrentWord.Substring(randomPieceLen);
			
				// pieceIndex is the chunk's place in the word; it becomes the piece's order and
				// the key of its saved prefab choice.
				InstantiateWordPiece(pieceStr, pieceIndex++, esComprobacion);
				wordLen = wordLen-randomPieceLen;
			
				++contadorGuardar;
			}
		
			// Shuffling must follow instantiation of all pieces, and placement must follow the
			// shuffle, because PositionPieces packs pieces in list order.
			DisorderElements(esComprobacion);
			StartCoroutine(PositionPieces());
	}

	public void Initialize_FENLAVIA()
	{
		freePositions = new List<Vector2>();

		XmlDocument doc = new XmlDocument ();
		// With no resolver, LoadXml does not fetch external resources referenced by the document.
		doc.XmlResolver = null;
		doc.LoadXml(DailyInfo.Instance.tableInfo);

		XmlNodeList wordElemList = doc.GetElementsByTagName ("WordMatrixWord");

		foreach (XmlElement wordElem in wordElemList) {
			currentWord = wordElem.GetAttribute("word");
			// wordPieces is reset for each WordMatrixWord element, so after the loop it and
			// currentWord hold the last element's values.
			wordPieces = new ArrayList();
			XmlNodeList wordPiecesElemList = wordElem.GetElementsByTagName("WordMatrixPiece");

			foreach (XmlElement wordPieceElem in wordPiecesElemList){
				GameObject piece = null;
				string letters = wordPieceElem.GetAttribute("letters");

				int index = int.Parse (wordPieceElem.GetAttribute("index"));

				// The letter count selects the prefab array; any piece of three or more letters
				// uses piecesx3.
				if (letters.Length == 1)
				{
					piece = piecesx1[index];
				}
				else if (letters.Length == 2)
				{
					piece = piecesx2[index];
				}
				else
				{
					piece = piecesx3[index];
				}
			
				// The piece is spawned below view; StartFall later moves it above its cell and
				// tweens it down.
				GameObject newObject = (GameObject)Instantiate(piece, new Vector3(0f,-10.2f,-0.33f), Quaternion.Euler (0,180, 180));
				CWM_WordPiece cmw_wp = newObject.GetComponent("CWM_WordPiece") as CWM_WordPiece;
				cmw_wp.index = index;
				cmw_wp.pivot = new Vector2(int.Parse(wordPieceElem.GetAttribute("x")),int.Parse(wordPieceElem.GetAttribute("y")));
				cmw_wp.Initialize(letters);
			
				CChangeTexture changer = newObject.GetComponent("CChangeTexture") as CChangeTexture;
				changer.ChangeColor(TextureManager.Instance.blueWood);
			
				wordPieces.Add (newObject);
			}
		}

		StartCoroutine(PositionSerializedPieces());
	}
	
	/// <summary>
	/// Rebuilds a board saved as XML under "singleTablero". Pieces keep their stored prefab indices
	/// and pivots, and no shuffle takes place.
	/// </summary>
	public void InitializeSingle()
	{
		Destroy();

		StringReader stringReader = new StringReader(PlayerPrefs.GetString("singleTablero"));

		Debug.Log("XML PARSEA: " + PlayerPrefs.GetString("singleTablero"));

		XmlSerializer xsResults = new XmlSerializer(typeof(WM_FENLAVIA_Word));
		fenlavia_word = (WM_FENLAVIA_Word)xsResults.Deserialize(stringReader);
		stringReader.Close();

		wordPieces = new ArrayList();
		
		currentWord = fenlavia_word.word;

		foreach (WM_FENLAVIA_Word_Piece piece in fenlavia_word.pieces)
		{
			InstantiateWordPiece(piece);
		}

		StartCoroutine(PositionSerializedPieces());
	}
	
	/// <summary>
	/// The prefab variant is drawn at random and saved under wmxPrefab plus pos, so a replay picks
	/// the same variant from the same-sized array.
	/// </summary>
	void InstantiateWordPiece(string str, int pos, bool esComprobacion)
	{
		GameObject prefab = null;
		if (str.Length == 1)
		{
			int rnd = 0;
			if (!esComprobacion) {
				rnd = Random.Range(0,piecesx1.Length);
				PlayerPrefs.SetInt("wmxPrefab" + pos,rnd);
			} else {
				rnd = PlayerPrefs.GetInt("wmxPrefab" + pos);
			}
			prefab = piecesx1[rnd];
		}
		else if (str.Length == 2)
		{
			int rnd = 0;
			if (!esComprobacion) {
				rnd = Random.Range(0,piecesx2.Length);
				PlayerPrefs.SetInt("wmxPrefab" + pos,rnd);
			} else {
				rnd = PlayerPrefs.GetInt("wmxPrefab" + pos);
			}
			prefab = piecesx2[rnd];
		}
		else
		{
			int rnd = 0;
			if (!esComprobacion) {
				rnd = Random.Range(0,piecesx3.Length);
				PlayerPrefs.SetInt("wmxPrefab" + pos,rnd);
			} else {
				rnd = PlayerPrefs.GetInt("wmxPrefab" + pos);
			}
			prefab = piecesx3[rnd];
		}
		
		GameObject newObject = (GameObject)Instantiate(prefab, new Vector3(0f,-10.2f,-0.33f), Quaternion.Euler (0, 180, 180));
		CWM_WordPiece cmw_wp = newObject.GetComponent("CWM_WordPiece") as CWM_WordPiece;

		cmw_wp.order = pos;

		cmw_wp.Initialize(str);

		CChangeTexture changer = newObject.GetComponent("CChangeTexture") as CChangeTexture;
		changer.ChangeColor(TextureManager.Instance.blueWood);
		
		wordPieces.Add(newObject);
	}
	
		/// <summary>
		/// Moves a random remaining piece into a new list until none remain. Each draw is an index
		/// into the shrinking list: pieces A, B, C with draws 2, 0, 0 become C, A, B.
		/// </summary>
		void DisorderElements(bool esComprobacion)
		{
			ArrayList wordPiecesNew = new ArrayList();
			int orderIndex = 0;

			while (wordPieces.Count > 0) 
			{
				int rnd = 0;
				if (!esComprobacion) {
					rnd = Random.Range (0, wordPieces.Count);
					PlayerPrefs.SetInt ("wmxOrder" + orderIndex, rnd);
				} else {
					rnd = PlayerPrefs.GetInt("wmxOrder" + orderIndex);
				}
				wordPiecesNew.Add (wordPieces [rnd]);
				wordPieces.RemoveAt (rnd);
				++orderIndex;
			}
		
			wordPieces = wordPiecesNew;
	}

	/// <summary>
	/// The first pass gives each piece, in list order, the first pivot where it fits. The second
	/// pass scans rows 0 to 9 and columns 0 to 5, dropping whichever piece sits at each cell, 0.2 s
	/// apart.
	/// </summary>
	IEnumerator PositionPieces()
	{
		if (freePositions != null)
		{
			freePositions.Clear();
		}
		foreach (GameObject obj in wordPieces)
		{
			Vector3 scale = obj.transform.localScale;

			CWM_WordPiece wordPiece = obj.GetComponent("CWM_WordPiece") as CWM_WordPiece;

			Vector2 pivot = FillPositions (wordPiece.scale);
			wordPiece.pivot = pivot;
		}

		for(int i = 0; i<10; ++i)
		{
			for (int j = 0; j<6; ++j)
			{
				Vector2 pos = new Vector2(j,i);
				foreach (GameObject obj in wordPieces)
				{
					CWM_WordPiece wordPiece = obj.GetComponent("CWM_WordPiece") as CWM_WordPiece;

					if (pos == wordPiece.pivot)
					{
						WMTablero.Instance.Tablero.playSonidoCaida();
						wordPiece.StartFall();
						yield return new WaitForSeconds(0.2f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans row by row, left to right; returns (0,0) without reserving any cell when nothing fits.
	/// </summary>
	Vector2 FillPositions(Vector3 scale)
	{
		for (int i = 0; i<10; ++i)
		{
			for (int j = 0; j<6; ++j)
			{
				Vector2 pivot = new Vector2(j,i);
				if(CheckIfFree(pivot,scale))
				{
					return pivot;
				}
			}
		}

		return Vector2.zero;
	}

	/// <summary>
	/// Checks each cell the piece would cover; any cell already taken, or any column 6 or beyond,
	/// rejects the pivot. For example, a 2-wide piece at (5,0) fails on (6,0). Rows are not bounded
	/// here.
	/// </summary>
	bool CheckIfFree(Vector2 pivot, Vector3 scale)
	{
		for (float x = pivot.x; x < pivot.x + scale.x; ++x)
		{
			for (float y = pivot.y; y < pivot.y + scale.y; ++y)
			{
				if (freePositions.Contains(new Vector2(x,y)))
				{
					return false;
				}

				if (x >= 6)
				{
					return false;

				}
			}
		}

		// The cells are reserved only after every one has passed the check.
		for (float x = pivot.x; x < pivot.x + scale.x; ++x)
		{
			for (float y = pivot.y; y < pivot.y + scale.y; ++y)
			{
				freePositions.Add(new Vector2(x,y));
			}
		}

		return true;
	}

	void Destroy()
	{
		if (wordPieces != null)
		{
			foreach (GameObject obj in wordPieces)
			{
				// With one argument, this call resolves to UnityEngine.Object.Destroy rather than
				// this parameterless method.
				Destroy(obj);
			}
		}

		if (freePositions != null)
		{
			freePositions.Clear();
		}
	}

	/// <summary>
	/// Pieces fall in list order, each once the grid scan reaches its pivot; a pivot outside the 6
	/// x 10 grid is never matched, so that piece never falls.
	/// </summary>
	IEnumerator PositionSerializedPieces()
	{
		freePositions = new List<Vector2>();
		freePositions.Clear();

		foreach (GameObject obj in wordPieces)
		{
			for (int y=0; y<10; ++y)
			{
				for (int x=0; x<6; ++x)
				{
					Vector2 pos = new Vector2(x,y);
					CWM_WordPiece wordPiece = obj.GetComponent("CWM_WordPiece") as CWM_WordPiece;
					
					if (pos == wordPiece.pivot)
					{
						WMTablero.Instance.Tablero.playSonidoCaida();
						wordPiece.StartFall();
						yield return new WaitForSeconds(0.2f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the stored index and pivot as given, with no random draws.
	/// </summary>
	void InstantiateWordPiece(WM_FENLAVIA_Word_Piece piece)
	{
		GameObject prefab = null;
		if (piece.letters.Length == 1)
		{
			prefab = piecesx1[piece.index];
		}
		else if (piece.letters.Length == 2)
		{
			prefab = piecesx2[piece.index];
		}
		else
		{
			prefab = piecesx3[piece.index];
		}
		
		GameObject newObject = (GameObject)Instantiate(prefab, new Vector3(0f,-10.2f,-0.33f), Quaternion.Euler (0, 180, 180));
		CWM_WordPiece cmw_wp = newObject.GetComponent("CWM_WordPiece") as CWM_WordPiece;
		
		cmw_wp.index = piece.index;
		cmw_wp.pivot = piece.pivot;
		cmw_wp.Initialize(piece.letters);
		
		CChangeTexture changer = newObject.GetComponent("CChangeTexture") as CChangeTexture;
		changer.ChangeColor(TextureManager.Instance.blueWood);
		
		wordPieces.Add(newObject);
	}

}

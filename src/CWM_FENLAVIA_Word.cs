/*
 * Data shapes that XmlSerializer reads back into a stored word: the word text and its pieces,
 * where each piece keeps its letters, a prefab index and a grid pivot.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class WM_FENLAVIA_Word
{
	public string word;

	public List<WM_FENLAVIA_Word_Piece> pieces;

	public WM_FENLAVIA_Word()
	{
		pieces = new List<WM_FENLAVIA_Word_Piece>();
	}
}
public class WM_FENLAVIA_Word_Piece
{
	public string letters;

	public int index;
	public Vector2 pivot;

	public WM_FENLAVIA_Word_Piece()
	{
	}

	public WM_FENLAVIA_Word_Piece(string letters, int  index, Vector2 pivot)
	{
		this.letters = letters;
		this.index = index;
		this.pivot = pivot;
	}
}

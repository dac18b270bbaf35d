/*
 * Represents one board tile holding its row, column and letter string. A click passes the tile to
 * the table manager on the TableManager object. The table then colours it through setRojo,
 * setVerde and setAzul, which also set or clear selected.
 */
using UnityEngine;

public class Letra : MonoBehaviour {

    private TableManagerInterface table;
    public Transform letraPlane;
    public int columna;
    public int fila;
    private Vector3 lastMousePosition = new Vector3();
    public bool selected;
    public string letra;
    // Use this for initialization
    void Start () {

        GameObject tableManager = GameObject.Find("TableManager");
        // Without a TableManager object, Start stops here and table stays unset.
        if (tableManager == null) return;

        table = tableManager.GetComponent<AcroTableManager>();
        if (table == null)
        {
            table = tableManager.GetComponent<TableManager>();
        }

        selected = false;
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void setRojo()
    {
        ChangeColor(TextureManager.Instance.wrongColor);
        selected = true;
    }

    public void setVerde()
    {
        ChangeColor(TextureManager.Instance.correctColor);
        selected = true;
    }

    public void setAzul()
    {        
        ChangeColor(Color.white);
        selected = false;
    }

    // Método que selecciona esta letra
    void OnMouseUp()
    {
        if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_SINGLE_PLAYER) return;
        // Clicks are ignored while a single game is paused.
        if (GlobalData.Instance.singleGamePaused) return;

        table.letraSeleccionada(this);
    }

    /// <summary>
    /// Tints every child renderer except those tagged LetterTexture, so the letter image itself is
    /// not recoloured.
    /// </summary>
    public void ChangeColor(Color color)
    {
        Renderer[] rendererArrays = GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in rendererArrays)
        {
            if (rend.gameObject.tag != "LetterTexture")
            {
                foreach (Material material in rend.materials)
                {
                    material.SetColor("_Color", color);
                }
            }
        }
    }
}

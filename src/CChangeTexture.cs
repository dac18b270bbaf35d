using UnityEngine;

public class CChangeTexture : MonoBehaviour {

	public Vector2 offset;

	void Start () 
	{
		offset = new Vector2(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
    }
	
	void Update () 
	{
	}

    public void ChangeColor(Material mat)
    {
        Renderer[] rendererers = gameObject.GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in rendererers)
        {
            // Children tagged "Letra" are skipped, so the letter keeps its own material.
            if (rend.gameObject.tag != "Letra")
            {
                rend.material = mat;
            }
        }
    }

    public void ChangeColor(Color color)
    {
        Renderer[] rendererers = gameObject.GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in rendererers)
        {
            if (rend.gameObject.tag != "Letra")
            {
                // Renderer.materials hands back this renderer's own instances, so the colour
                // change stays on this piece.
                foreach (Material p in rend.materials)
                {
                    p.SetColor("_Color", color);
                }
            }
        }
    }

    /// <summary>
    /// Cambia la escala de la pieza en y y la escala de su letra en z
    /// </summary>
    /// <param name="scalePiece">escala de la pieza en y</param>
    /// <param name="scaleLetter">escala final de la letra a cambiar en z</param>
    public void ChangeScale(float scalePiece, float scaleLetter)
    {
		// If no child is tagged "Letra", only the piece is scaled. If several match, the last one
		// wins.
		GameObject letter = null;
		
		// search the text gameObject
		foreach(Transform t in gameObject.transform)
		{
			if(t.gameObject.tag == "Letra")
				letter = t.gameObject;
		}
		if(GlobalData.Instance.IS_SINGLE_PLAYER)
		{
        	gameObject.transform.localScale = new Vector3(0.4f, scalePiece, 0.4f);
		}
		else
		{
        	gameObject.transform.localScale = new Vector3(0.4f, scalePiece, 0.4f);
		}
		
		if(letter != null)
			letter.transform.localScale = new Vector3(0.09f, 0.09f, scaleLetter);
    }

}

using UnityEngine;

/// <summary>
/// Holds raycast and selection state; Update does nothing, and taps are read by
/// CRackLetter.OnMouseUp.
/// </summary>
public class CTrainsInput : MonoBehaviour
{
    private RaycastHit hit;

    public GameObject selectedPiece;

    private Vector2 oldMousePos;
    private CRackLetter letter;

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {		

	}
}

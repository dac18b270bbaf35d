/*
 * Makes a button that moves 0.05 along z when pressed with the left mouse button. On release it
 * moves back by 0.05 and passes its buttonId to the table manager on the TableManager object, an
 * AcroTableManager if there is one, otherwise a TableManager.
 */
using UnityEngine;

public class DropButton : MonoBehaviour {

    private TableManagerInterface table;
	public string buttonId;
    // Use this for initialization
    void Start () {

        GameObject tableManager = GameObject.Find("TableManager");
        table = tableManager.GetComponent<AcroTableManager>();
        table = tableManager.GetComponent<AcroTableManager>();
        if(table == null)
        {
            table = tableManager.GetComponent<TableManager>();
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButton(0))
        {
            if (Input.GetMouseButtonDown(0))
            {
            }
        }
	}

    void OnMouseDown()
    {
        if (Input.GetKey("mouse 0")) 
        {
            Vector3 pos = transform.position;
            pos.z += 0.05f;
            transform.position = pos;
        }
    }

    void OnMouseUp()
    {
        Vector3 pos = transform.position;
        pos.z -= 0.05f;
        transform.position = pos;
		table.botonPulsado(buttonId);
    }
}

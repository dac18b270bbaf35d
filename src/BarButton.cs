/*
 * A clickable bar that sinks 0.05 along z while pressed and returns on release, then reports the
 * release to the table manager found at startup. It also paints itself dark green or dark red and
 * records which colour in esVerde.
 */
using UnityEngine;

public class BarButton : MonoBehaviour
{
	TableManagerInterface table;
	
	public bool esVerde;
	// Use this for initialization
	void Start()
	{
		GameObject GO = GameObject.Find("TableManager");
		
		// AcroTableManager is tried first and TableManager only when it is absent. Both are
		// assigned to a TableManagerInterface field, so both must implement it.
		table = GO.GetComponent<AcroTableManager>();
		
		if (table == null)
			table = GO.GetComponent<TableManager>();
	}
	public void setVerde()
	{
		this.renderer.material.color = new Color(0.0f, 0.5f, 0.0f, 1.0f);
		esVerde = true;
	}
	public void setRojo()
	{
		this.renderer.material.color = new Color(0.5f, 0f, 0f, 1f);
		esVerde = false;
	}
	// Update is called once per frame
	void Update()
	{
		if (Input.GetMouseButton(0) && Input.GetMouseButtonDown(0))
		{	
		}
	}
	void OnMouseDown()
	{
		if (Input.GetKey("mouse 0"))
		{	
			Vector3 pos = this.transform.position;
			pos.z += 0.05f;
			this.transform.position = pos;
		}
	}
	void OnMouseUp()
	{
		Vector3 pos = this.transform.position;
		pos.z -= 0.05f;
		this.transform.position = pos;
		// The table hears of the click only on release.
		table.barraPulsada();
	}
}

/*
 * Polls a command server on a fixed interval and queues each new command as an id%name%board%param
 * string for a consumer to dequeue. The last executed id, kept in PlayerPrefs, is sent with every
 * request. Initialize must run before polling, because it creates the queue.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public class CPulling : MonoBehaviour 
{
	public bool alreadyPulling = false;
	public int currRequest = 0;

	public Queue<string> orders;
	
	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{

	}
	
	public void Initialize()
	{
		orders = new Queue<string>();

		DontDestroyOnLoad(this.gameObject);
	}
	
	/// <summary>
	/// Always clears the paused flag, but starts the polling loop only once.
	/// </summary>
	public void StartPulling()
	{
		GlobalData.Instance.singleGamePaused = false;
		if(alreadyPulling)
			return;
		alreadyPulling = true;
		
		StartCoroutine("Pulling");
	}
	
	public void PausePullingforReset()
	{
		StopCoroutine("Pulling");
		
		StartCoroutine("ReanudePulling");
	}
	
	IEnumerator ReanudePulling()
	{
		yield return new WaitForSeconds(5);
		StartCoroutine("Pulling");
	}
	
	IEnumerator Pulling()
	{
		float time = 0.1f;

		if(GlobalData.Instance.IS_PUBLIC_GAME)
			time = 0.6f;

		// Requests are launched without waiting for earlier ones, so several can be in flight at
		// once.
		while(true)
		{
			StartCoroutine(RequestInfo());
			yield return new WaitForSeconds(time);
		}
	}
	
	IEnumerator RequestInfo()
	{
		WWWForm form = new WWWForm();
		
		form.AddField( "idCommand", PlayerPrefs.GetInt("pullingOrder", 0) );

		WWW call = new WWW(GlobalData.Instance.PullingServer + "fenlavia_getcommand.php", form);

		// The id is captured before the request, so replies to an id that has since changed are
		// dropped.
		int llamadoCon = PlayerPrefs.GetInt("pullingOrder");

		yield return call;
		
		string data = call.text;
		
		if(data != string.Empty)
		{
			XmlDocument xml = new XmlDocument();
			xml.XmlResolver = null;
			xml.LoadXml(data);
			XmlNodeList info = xml.GetElementsByTagName("commands");
			
			foreach (XmlElement nodo in info) 
			{
				XmlNodeList entries = nodo.GetElementsByTagName("command");
				
				foreach (XmlElement nodo2 in entries) 
				{
					string commnadData = nodo2.GetAttribute("id") + "%";
					commnadData = commnadData + nodo2.GetAttribute("name") + "%";
					commnadData = commnadData + nodo2.GetAttribute("board") + "%";
					commnadData = commnadData + nodo2.GetAttribute("param");

					
					// Contains skips a command that is already waiting in the queue.
					if(!orders.Contains(commnadData) && llamadoCon == PlayerPrefs.GetInt("pullingOrder"))
					{
						orders.Enqueue(commnadData);
						Debug.Log("introduce " + commnadData + " con idCommand " + PlayerPrefs.GetInt("pullingOrder") + " pero llamado con" + llamadoCon);
					}
				}
				
			}
			
			
		}
	}
	
	public string GetNewOrder()
	{
		
		if(orders.Count > 0)
		{

			return orders.Dequeue();
		}
		
		return string.Empty;
	}
	
	public void SetLastOrderExecuted(int last)
	{
		PlayerPrefs.SetInt("pullingOrder", last);
		currRequest = last;
	}
}

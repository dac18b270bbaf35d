/*
 * Asks the game server for the next scheduled game and copies the reply into DailyInfo.
 * RetrieveNextGame sorts the reply into no connection (empty text), server error ("NO") or data,
 * records the outcome in connectionError and GlobalData.Instance.hasConnection, and shows an
 * Android alert for both errors. ShowPrompt sets idleByPrompt, which CFocusLost reads on resume so
 * that returning from the alert does not reset the scene. ReadData restarts the shared CTimer when
 * the reply describes an upcoming round.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Text;

public class CNextLevelInfoRetriever : MonoBehaviour
{
	public CTimer timer;
	bool failed = false;
	public float timeToFinishTorneo = 0.0f;
	public ConnectionError connectionError;
	public bool processingCall = false;
	
	
	void Start()
	{
		connectionError = ConnectionError.None;
	}
	
	void Update()
	{
		
	}
	
	public void Initialize()
	{
		Debug.Log("LOOOOOP");
		if(!GlobalData.Instance.IS_DEMO)
		{
			StartCoroutine(RetrieveNextGame());
		}
	}
	
	public IEnumerator RetrieveNextGame()
	{
		// Stays true while the request is in flight, so callers can avoid starting overlapping
		// calls. The countdown of the round asked for before stops meanwhile, so a screen waiting
		// on it does not open that round's game again.
		processingCall = true;
		timer.StopCountDown();
		WWW call = new WWW(GlobalData.Instance.ServerURL+"fenlavia_next_game.php");
		yield return call;
		processingCall = false;
		
		string data = call.text;
		Debug.Log("retriever: " + data);
		
		if(data == string.Empty)
		{
			GlobalData.Instance.hasConnection = false;
			connectionError = ConnectionError.NoConnection;
			ShowPrompt("Error. Comprueba tu conexion a internet.");
		}
		else if(data == "NO")
		{
			ShowPrompt("Ha ocurrido un error inesperado.");
			GlobalData.Instance.hasConnection = true;
			connectionError = ConnectionError.GeneralError;
			
		}
		else
		{
			GlobalData.Instance.hasConnection = true;
			connectionError = ConnectionError.None;
			try
			{
				ReadData(call.bytes);
			}
			catch(System.Exception)
			{
				// A reply that does not parse is an error as "NO" is.
				ShowPrompt("Ha ocurrido un error inesperado.");
				connectionError = ConnectionError.GeneralError;
			}
		}
	}
	

	public string CalculateCRC(ArrayList param)
	{
		
		string crypt = "ABHJBSÑPC/())/¶§∫";
		int crcIndex = 0;
		int crc = 0;
		
		foreach(string s in param)
		{
			for(int i = 0; i < s.Length; i++)
			{
				// Each character code is added to the code of the key character at the same
				// running position; the position carries over from one string to the next and
				// wraps to 0 at the end of the key, so the sum depends on the order of the
				// strings.
				crc += (int)s[i] + crypt[crcIndex];
				crcIndex++;
				if(crcIndex >= crypt.Length)
				{
					crcIndex = 0;
				}
			}
		}
		return crc.ToString();
	}
	
	private void ReadData(byte[] data)
	{
		string xmlText = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(data);
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(xmlText);
		// Each "next" node overwrites the same DailyInfo fields, so with several nodes the last
		// one wins.
		XmlNodeList timeToNext = xml.GetElementsByTagName("next");
		foreach(XmlElement nodo in timeToNext)
		{
			DailyInfo.Instance.timeToFinishTorneo = float.Parse(nodo.GetAttribute("segundosHasta12"));
			DailyInfo.Instance.timeToFinishConcurso = float.Parse(nodo.GetAttribute("inicio"));
			DailyInfo.Instance.idPrograma = int.Parse(nodo.GetAttribute("idPrograma"));
			DailyInfo.Instance.idTorneo = nodo.GetAttribute("idTorneo");
			
			if(int.Parse(nodo.GetAttribute("version")) != GlobalData.Instance.version)
			{
				GlobalData.Instance.versionIncompatible = true;
			}
			
			// -1 marks "no final round"; it is overwritten only when the reply carries a non-empty
			// "final" attribute.
			DailyInfo.Instance.final = -1;
			if(nodo.GetAttribute("final") != string.Empty)
			{
				DailyInfo.Instance.final = float.Parse(nodo.GetAttribute("final"));
				if(nodo.GetAttribute("idRonda").Length == 0)
				{
					// An empty or missing "idRonda" becomes round 7.
					DailyInfo.Instance.idRonda = 7;
				}
				else
				{
					DailyInfo.Instance.idRonda = int.Parse(nodo.GetAttribute("idRonda"));
				}
				DailyInfo.Instance.infoConcursante = nodo.GetAttribute("concursante");
				DailyInfo.Instance.idJuego = (Games)int.Parse(nodo.GetAttribute("idJuego"));
				DailyInfo.Instance.secsHastaJuego = float.Parse(nodo.GetAttribute("segundosJuego"));
				DailyInfo.Instance.tableInfo = nodo.GetAttribute("tablero");
				DailyInfo.Instance.CreateInfoConcurso();
				timer.StopCountDown();
				// The countdown is stopped, reset to the seconds left until the game, then started
				// again.
				timer.Initialize(DailyInfo.Instance.secsHastaJuego);
				timer.StartCountDown();
			}
		}

	}
	
	private void ShowPrompt(string mensaje)
	{
		GlobalData.Instance.idleByPrompt = true;
		string titulo = "Lo sentimos";
		
		EtceteraAndroid.showAlert(titulo, mensaje, GlobalData.Instance.GetInterfaceValue("btn_ok"));
	}
}

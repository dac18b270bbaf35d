/*
 * Fetches three remote resources in a fixed chain to decide whether to offer a promoted game, then
 * keeps the result for callers. Start launches CheckAdsPercentage, which on success starts
 * GetInstalledGames, which on a non-empty reply starts ChecksBigAdInfo; any failed step ends the
 * chain, so adInfoLoaded stays false and shouldIShowAd keeps answering false. The ad fields
 * (targetId, adId, showAd and the texts) are filled by the last step, and adAccepted stores a
 * per-ad flag in PlayerPrefs that shouldIShowAd reads back. DontDestroyOnLoad keeps the object,
 * and its loaded state, across scene changes.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Text;

public class AdsManager : MonoBehaviour {

	private bool adInfoLoaded = false;
	string[] installedGames;
	string targetId;
	string adId;
	string showAd; 
	public string adType;
	public string adTargetURL;
	public string adOkText;
	public string adCancelText;
	public string adText;
	public int adsPercentage = 30;
	public string idGame = "11";
	
	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}
	
	void Start () {
		string userLanguage = getLanguage();
		StartCoroutine(CheckAdsPercentage());
	}
	

	void Update () {
	
	}
	
	// devuelve true si hay que mostrar una aplicacion grande
	public bool shouldIShowAd()
	{
		// no hay suficiente informacion
		if(!adInfoLoaded)
			return false;
		
		// showAd is the raw "show" attribute of the ad node; only the exact string "0" suppresses
		// the ad, and any other value, including empty, lets the checks continue.
		if(showAd == "0")
			return false;
		// ya le hemos dado permiso alguna vez a instalarla
		if(PlayerPrefs.GetInt("publi"+adId, 0) == 1)
			return false;
		
		// installedGames is never null here: adInfoLoaded is only set after GetInstalledGames has
		// assigned it and started ChecksBigAdInfo.
		foreach(string s in installedGames)
		{
			// el target ID concuerda con un id de la lista
			if(s == targetId)
				return false;
		}
		// no ha dado permiso, no hay aplicaciones instaladas que concuerden
		// -> mostrar
		return true;
	}

	public void adAccepted()
	{
		// The key matches the one read in shouldIShowAd, so once accepted, that ad id is never
		// shown again on this device.
		PlayerPrefs.SetInt("publi"+adId, 1);
		PlayerPrefs.Save();
	}
	
	IEnumerator ChecksBigAdInfo()
    {
         WWW xmlData = new WWW("http://www.game-server.example/marketing_android.xml");
        yield return xmlData;
        if (xmlData.error == null)
            {
              
				try
				{
					string xmlText = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(xmlData.bytes);
					XmlDocument xml = new XmlDocument();
					xml.LoadXml(xmlText);
					
					XmlNodeList info = xml.GetElementsByTagName("anuncio");
					// Every "anuncio" node overwrites the same fields, so when the XML holds
					// several, the last one wins.
					foreach(XmlElement nodo in info)
					{	
						// idioma del botón aceptar
						string bt = nodo.GetAttribute(getLanguage() + "_Btn");
						// Attributes are looked up by the lowercased system language name (for
						// example "spanish_Btn"); a missing attribute yields an empty string,
						// which falls back to the "english" variant.
						if(bt == string.Empty)
							bt = nodo.GetAttribute("english_Btn");
						// idioma del botón cancelar
						string btc = nodo.GetAttribute(getLanguage() + "_Btnc");
						if(btc == string.Empty)
							btc = nodo.GetAttribute("english_Btnc");
						// idioma del mensaje
						string cuerpo = nodo.GetAttribute(getLanguage());
						if(cuerpo == string.Empty)
							cuerpo = nodo.GetAttribute("english");
						// idioma del url
						string url = nodo.GetAttribute(getLanguage() + "_url");
						if(url == string.Empty)
							url = nodo.GetAttribute("english_url");
						targetId = nodo.GetAttribute("idJuego");
						adId = nodo.GetAttribute("id_anuncio");
						adType = nodo.GetAttribute("tipo");
						adTargetURL = url;
						adText = cuerpo;
						adOkText = bt;
						adCancelText = btc;
						showAd = nodo.GetAttribute("show");
						
					}
				}
				catch(XmlException e)
				{
					Debug.Log(e);
					yield break;
				}
            }
			else
				yield break;
		
		// Reached only when the request had no error and parsing threw no XmlException.
		adInfoLoaded = true;
	}
	
	IEnumerator CheckAdsPercentage()
	{
        WWW xmlData = new WWW("http://www.game-server.example/porcentaje_android.xml");
        yield return xmlData;
        if (xmlData.error == null)
            {
              
				try
				{
					string xmlText = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(xmlData.bytes);
					XmlDocument xml = new XmlDocument();
					xml.LoadXml(xmlText);
					
					XmlNodeList info = xml.GetElementsByTagName("porcentaje");
					foreach(XmlElement nodo in info)
					{	
						adsPercentage = int.Parse(nodo.Attributes[0].InnerText);
					}
				}
				catch(XmlException e)
				{
					Debug.Log(e);
					// On failure the percentage goes back to 30 and the chain stops, so no later
					// request is made.
					adsPercentage = 30;
					yield break;
				}
            }
			else
			{
				adsPercentage = 30;
				yield break;
			}
		
		// The next request runs only after the percentage has been read without an error.
		StartCoroutine(GetInstalledGames());
	}
	
	IEnumerator GetInstalledGames()
	{
		string mac = GetHashCode(GetMacAddress());
		string tipoDevice = "android";
		string idioma = GlobalData.Instance.language.ToString().ToLower();
		WWWForm form = new WWWForm();
		form.AddField("id_device", mac);
		form.AddField("id_juego", idGame);
		form.AddField("tipo_device", tipoDevice);
		form.AddField("idioma", idioma);
		
		WWW xmlData = new WWW("http://www.friends-server.example/ws/startsession.php", form);
		yield return xmlData;
		string data = xmlData.text;
		if(data == string.Empty)
			yield break;
		
		// "#"[0] is the character '#'; a reply such as "3#7#11" becomes {"3", "7", "11"}, and
		// shouldIShowAd compares targetId against these strings.
		installedGames = data.Split("#"[0]);
		
		StartCoroutine(ChecksBigAdInfo());
	}
	
	string GetHashCode(string str)
	{
		string result = string.Empty;
		System.Security.Cryptography.HashAlgorithm algorithm = System.Security.Cryptography.HashAlgorithm.Create("SHA1");
		byte[] bytes = algorithm.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
		// BitConverter gives dash-separated uppercase hex ("AB-01"), turned here into "ab01"; a
		// SHA-1 result is always 40 hex characters.
		return System.BitConverter.ToString(bytes).Replace("-", string.Empty).ToLower();
		
	}
	
	string GetMacAddress()
    {
        string macAddresses = string.Empty;

        NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
        int i = 0;
        foreach (NetworkInterface nic in nics)
        {
            PhysicalAddress adresss = nic.GetPhysicalAddress();
            if (adresss.ToString() != string.Empty)
            {
                macAddresses = adresss.ToString();
                // Inserting after every two hex digits: "001A2B" becomes "00:1A2B", then
                // "00:1A:2B"; the loop ends before a trailing colon because the length grows with
                // each insert.
                for (int a = 2; a < macAddresses.Length; a += 3)
                {
                    macAddresses = macAddresses.Insert(a, ":");
                }
                return macAddresses;
            }
        }

        // No interface with a physical address gives an empty string, which GetInstalledGames
        // still hashes and sends.
        return string.Empty;

    }
	
	string getLanguage()
	{
		return Application.systemLanguage.ToString().ToLower();
	}
}

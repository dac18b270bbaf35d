/*
 * Keeps tournament and contest state in a lazily created singleton and stores scores in Unity
 * PlayerPrefs, with keys built from a round number, a game tag and idTorneo or idPrograma. Each
 * round setter stores one round score, adds it to the scores of earlier rounds, and passes that
 * sum to a total setter. The total setter always records the sum as the latest total and raises
 * the best total only when the sum beats it. getPuntuacionTotalTorneo adds up the best totals, and
 * SendResultsTorneo posts that number with a checksum from CalculateCRC. Since every key embeds
 * idTorneo or idPrograma, those fields must be set before any score is read or written.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Collections.Generic;

public class DailyInfo
{
	/// <summary>
	/// Backing field for Instance, created on the first read and then reused.
	/// </summary>
	private static DailyInfo instance;
	
	public bool WM_Loaded;
	public bool Trains_Loaded;
	public bool Pelvilin_Loaded;
	
	/// <summary>
	/// Appended to every tournament PlayerPrefs key, so each tournament id has its own independent
	/// set of scores.
	/// </summary>
	public string idTorneo;
	/// <summary>
	/// Prefixed to every contest key for powers and points, so a new program id starts from the
	/// defaults.
	/// </summary>
	public int idPrograma;
	public int idRonda;
	public Games idJuego;
	public float secsHastaJuego;
	public string tableInfo;
	public float timeToFinishTorneo;
	public float timeToFinishConcurso;
	public float final;
	
	public Games currentGameTorneo;

	public InfoJuego infoConcurso;
	public InfoJuego infoTorneo;

	public int idProgramaAnterior;
	public string infoConcursante;
	public string positionInRanking;
	public string scoreInRanking;
	public Games idJuegoAnterior;
	
	#region properties
	public CDailyInfo Info { get;set;}
	#endregion properties

	#region singleton
	public static DailyInfo Instance {
        get {
            if (instance == null) {
                instance = new DailyInfo();
            }
            return instance;
        }
    }
	#endregion singleton
	
	
	#region TORNEO
	/// <summary>
	/// Zeroes rounds 0 to 3 of four games, rounds 0 to 7 of Letris, each best total and the
	/// final-word score for the current idTorneo. The ...TotalUltimo keys are not touched here.
	/// </summary>
	public void resetPuntosTorneo()
	{
		// An int plus a string concatenates, so with idTorneo "42" this key is "0torneoEntreno42".
		PlayerPrefs.SetInt(0+"torneoEntreno"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(1+"torneoEntreno"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(2+"torneoEntreno"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(3+"torneoEntreno"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt("torneoEntrenoTotal"+DailyInfo.Instance.idTorneo, 0);

		PlayerPrefs.SetInt(0+"torneoCarrera"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(1+"torneoCarrera"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(2+"torneoCarrera"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(3+"torneoCarrera"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt("torneoCarreraTotal"+DailyInfo.Instance.idTorneo, 0);

		PlayerPrefs.SetInt(0+"torneoMosaico"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(1+"torneoMosaico"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(2+"torneoMosaico"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(3+"torneoMosaico"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt("torneoMosaicoTotal"+DailyInfo.Instance.idTorneo, 0);

		PlayerPrefs.SetInt(0+"torneoLaberinto"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(1+"torneoLaberinto"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(2+"torneoLaberinto"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(3+"torneoLaberinto"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt("torneoLaberintoTotal"+DailyInfo.Instance.idTorneo, 0);

		PlayerPrefs.SetInt(0+"torneoLetris"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(1+"torneoLetris"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(2+"torneoLetris"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(3+"torneoLetris"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(4+"torneoLetris"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(5+"torneoLetris"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(6+"torneoLetris"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt(7+"torneoLetris"+DailyInfo.Instance.idTorneo, 0);
		PlayerPrefs.SetInt("torneoLetrisTotal"+DailyInfo.Instance.idTorneo, 0);

		PlayerPrefs.SetInt("torneoPalabraFinal"+DailyInfo.Instance.idTorneo, 0);

		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Adds the best totals, not the latest ones, so a weaker replay never lowers the score that is
	/// sent.
	/// </summary>
	public int getPuntuacionTotalTorneo()
	{
		return getPuntosEntrenoTorneoTotal()+getPuntosCarreraTorneoTotal()+getPuntosMosaicoTorneoTotal()+getPuntosLaberintoTorneoTotal()+getPuntosLetrisTorneoTotal()+getPuntosPalabraFinalTorneo();
	}

	public int getPuntosLetrisTorneoTotal()
	{
		// GetInt with no default returns 0 when the key is absent.
		return (PlayerPrefs.GetInt("torneoLetrisTotal"+DailyInfo.Instance.idTorneo));
	}

	public int getPuntosLetrisTorneoTotalUltimo()
	{
		// The latest total, which can be lower than the best one.
		return (PlayerPrefs.GetInt("torneoLetrisTotalUltimo"+DailyInfo.Instance.idTorneo));
	}

	public int getPuntosLaberintoTorneoTotal()
	{
		return (PlayerPrefs.GetInt("torneoLaberintoTotal"+DailyInfo.Instance.idTorneo));
	}

	public int getPuntosLaberintoTorneoTotalUltimo()
	{
		return (PlayerPrefs.GetInt("torneoLaberintoTotalUltimo"+DailyInfo.Instance.idTorneo));
	}

	public int getPuntosMosaicoTorneoTotal()
	{
		return (PlayerPrefs.GetInt("torneoMosaicoTotal"+DailyInfo.Instance.idTorneo));
	}

	public int getPuntosMosaicoTorneoTotalUltimo()
	{
		return (PlayerPrefs.GetInt("torneoMosaicoTotalUltimo"+DailyInfo.Instance.idTorneo));
	}

	public int getPuntosCarreraTorneoTotal()
	{
		return (PlayerPrefs.GetInt("torneoCarreraTotal"+DailyInfo.Instance.idTorneo));
	}

	public int getPuntosCarreraTorneoTotalUltimo()
	{
		return (PlayerPrefs.GetInt("torneoCarreraTotalUltimo"+DailyInfo.Instance.idTorneo));
	}

	public int getPuntosEntrenoTorneoTotal()
	{
		return (PlayerPrefs.GetInt("torneoEntrenoTotal"+DailyInfo.Instance.idTorneo));
	}
	
	public int getPuntosEntrenoTorneoTotalUltimo()
	{
		return (PlayerPrefs.GetInt("torneoEntrenoTotalUltimo"+DailyInfo.Instance.idTorneo));
	}

	public int getPuntosEntrenoTorneo(int numRonda)
	{
		// An unsaved round reads as 0.
		return (PlayerPrefs.GetInt(numRonda+"torneoEntreno"+DailyInfo.Instance.idTorneo, 0));
	}
	
	public int getPuntosCarreraTorneo(int numRonda)
	{
		return (PlayerPrefs.GetInt(numRonda+"torneoCarrera"+DailyInfo.Instance.idTorneo, 0));
	}
	
	public int getPuntosMosaicoTorneo(int numRonda)
	{
		return (PlayerPrefs.GetInt(numRonda+"torneoMosaico"+DailyInfo.Instance.idTorneo, 0));
	}

	public int getPuntosLaberintoTorneo(int numRonda)
	{
		return (PlayerPrefs.GetInt(numRonda+"torneoLaberinto"+DailyInfo.Instance.idTorneo, 0));
	}

	public int getPuntosLetrisTorneo(int numRonda)
	{
		return (PlayerPrefs.GetInt(numRonda+"torneoLetris"+DailyInfo.Instance.idTorneo, 0));
	}

	public int getPuntosPalabraFinalTorneo()
	{
		return (PlayerPrefs.GetInt("torneoPalabraFinal"+DailyInfo.Instance.idTorneo, 0));
	}
	
	
	/// <summary>
	/// Only rounds 1 to 3 update the totals. Other round numbers are stored but never added up.
	/// Example: round 1 scores 50 and round 2 scores 30, so 80 is passed on; with a best of 100,
	/// the latest becomes 80 and the best stays 100. Earlier rounds must already be saved under
	/// this idTorneo, because their values are read back here.
	/// </summary>
	public void setPuntosEntrenoTorneo(int puntos, int ronda)
	{
		PlayerPrefs.SetInt(ronda+"torneoEntreno"+DailyInfo.Instance.idTorneo, puntos);
		PlayerPrefs.Save();

		if (ronda == 1) {
			setPuntosEntrenoTorneoTotal (puntos);
		} else if (ronda == 2) {
			setPuntosEntrenoTorneoTotal (getPuntosEntrenoTorneo(1)+puntos);
		} else if (ronda == 3) {
			setPuntosEntrenoTorneoTotal (getPuntosEntrenoTorneo(1)+getPuntosEntrenoTorneo(2)+puntos);
		}
	}
	
	
	private void setPuntosEntrenoTorneoTotal(int puntos)
	{
		// The latest total is always overwritten. The best total rises only on a strictly higher
		// sum, so a tie leaves it unchanged.
		PlayerPrefs.SetInt("torneoEntrenoTotalUltimo"+DailyInfo.Instance.idTorneo, puntos);
		if(getPuntosEntrenoTorneoTotal() < puntos) {
		    PlayerPrefs.SetInt("torneoEntrenoTotal"+DailyInfo.Instance.idTorneo, puntos);
		}
		PlayerPrefs.Save();
	}
	

	
	
	/// <summary>
	/// Only rounds 1 and 2 feed the Carrera totals.
	/// </summary>
	public void setPuntosCarreraTorneo(int puntos, int ronda)
	{
		Debug.Log ("setPuntosCarreraTorneo: "+puntos+ " ronda: "+ronda);
		PlayerPrefs.SetInt(ronda+"torneoCarrera"+DailyInfo.Instance.idTorneo, puntos);
		PlayerPrefs.Save();

		if (ronda == 1) {
			setPuntosCarreraTorneoTotal (puntos);
		} else if (ronda == 2) {
			setPuntosCarreraTorneoTotal (getPuntosCarreraTorneo(1)+puntos);
		} 
	}
	
	public void setPuntosCarreraTorneoTotal(int puntos)
	{
		PlayerPrefs.SetInt("torneoCarreraTotalUltimo"+DailyInfo.Instance.idTorneo, puntos);
		if(getPuntosCarreraTorneoTotal() < puntos) {
		    PlayerPrefs.SetInt("torneoCarreraTotal"+DailyInfo.Instance.idTorneo, puntos);
		}
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Rounds 1 to 3 feed the Mosaico totals, as in the Entreno flow.
	/// </summary>
	public void setPuntosMosaicoTorneo(int puntos, int ronda)
	{
		PlayerPrefs.SetInt(ronda+"torneoMosaico"+DailyInfo.Instance.idTorneo, puntos);
		PlayerPrefs.Save();

		if (ronda == 1) {
			setPuntosMosaicoTorneoTotal (puntos);
		} else if (ronda == 2) {
			setPuntosMosaicoTorneoTotal (getPuntosMosaicoTorneo(1)+puntos);
		} else if (ronda == 3) {
			setPuntosMosaicoTorneoTotal (getPuntosMosaicoTorneo(1)+getPuntosMosaicoTorneo(2)+puntos);
		}
	}
	public void setPuntosMosaicoTorneoTotal(int puntos)
	{
		PlayerPrefs.SetInt("torneoMosaicoTotalUltimo"+DailyInfo.Instance.idTorneo, puntos);
		if(getPuntosMosaicoTorneoTotal() < puntos) {
		    PlayerPrefs.SetInt("torneoMosaicoTotal"+DailyInfo.Instance.idTorneo, puntos);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only rounds 1 and 2 feed the Laberinto totals.
	/// </summary>
	public void setPuntosLaberintoTorneo(int puntos, int ronda)
	{
		PlayerPrefs.SetInt(ronda+"torneoLaberinto"+DailyInfo.Instance.idTorneo, puntos);
		PlayerPrefs.Save();
		
		if (ronda == 1) {
			setPuntosLaberintoTorneoTotal (puntos);
		} else if (ronda == 2) {
			setPuntosLaberintoTorneoTotal (getPuntosLaberintoTorneo(1)+puntos);
		} 
	}
	public void setPuntosLaberintoTorneoTotal(int puntos)
	{
		PlayerPrefs.SetInt("torneoLaberintoTotalUltimo"+DailyInfo.Instance.idTorneo, puntos);
		if(getPuntosLaberintoTorneoTotal() < puntos) {
			PlayerPrefs.SetInt("torneoLaberintoTotal"+DailyInfo.Instance.idTorneo, puntos);
    	}
		PlayerPrefs.Save();
	}


	/// <summary>
	/// Rounds 1 to 6 feed the Letris totals. A round 7 value is stored but never summed, even
	/// though resetPuntosTorneo clears it.
	/// </summary>
	public void setPuntosLetrisTorneo(int puntos, int ronda)
	{
		Debug.Log ("setPuntosLetrisTorneo: "+puntos+ " ronda: "+ronda);
		
		PlayerPrefs.SetInt(ronda+"torneoLetris"+DailyInfo.Instance.idTorneo, puntos);
		PlayerPrefs.Save();
		
		if (ronda == 1) {
			setPuntosLetrisTorneoTotal (puntos);
		} else if (ronda == 2) {
			setPuntosLetrisTorneoTotal (getPuntosLetrisTorneo(1)+puntos);
		} else if (ronda == 3) {
			setPuntosLetrisTorneoTotal (getPuntosLetrisTorneo(1)+getPuntosLetrisTorneo(2)+puntos);
		} else if (ronda == 4) {
			setPuntosLetrisTorneoTotal (getPuntosLetrisTorneo(1)+getPuntosLetrisTorneo(2)+getPuntosLetrisTorneo(3)+puntos);
		} else if (ronda == 5) {
			setPuntosLetrisTorneoTotal (getPuntosLetrisTorneo(1)+getPuntosLetrisTorneo(2)+getPuntosLetrisTorneo(3)+getPuntosLetrisTorneo(4)+puntos);
		} else if (ronda == 6) {
			setPuntosLetrisTorneoTotal (getPuntosLetrisTorneo(1)+getPuntosLetrisTorneo(2)+getPuntosLetrisTorneo(3)+getPuntosLetrisTorneo(4)+getPuntosLetrisTorneo(5)+puntos);
		} 
	}

	public void setPuntosLetrisTorneoTotal(int puntos)
	{
		PlayerPrefs.SetInt("torneoLetrisTotalUltimo"+DailyInfo.Instance.idTorneo, puntos);
		if(getPuntosLetrisTorneoTotal() < puntos) {
			PlayerPrefs.SetInt("torneoLetrisTotal"+DailyInfo.Instance.idTorneo, puntos);
		}
		PlayerPrefs.Save();
	}


	/// <summary>
	/// Overwrites the final-word score directly, with no best-or-latest split.
	/// </summary>
	public void setPuntosPalabraFinaTorneo(int puntos)
	{
		PlayerPrefs.SetInt("torneoPalabraFinal"+DailyInfo.Instance.idTorneo, puntos);
		PlayerPrefs.Save();
	}
	#endregion


	#region CONCURSO
	/// <summary>
	/// infoConcurso must have been built by CreateInfoConcurso or ForceNewConcurso first, or this
	/// throws a NullReferenceException.
	/// </summary>
	public void SaveInfoConcurso()
	{
		string info = infoConcurso.GetStringInfo();
		PlayerPrefs.SetString("infoConcurso", info );
		PlayerPrefs.Save();
	}

	public int getFuegosConcurso()
	{
		// Each power count defaults to 1 when nothing is stored for this idPrograma, so a new
		// program reports 3 from getTotalPowersConcurso.
		return PlayerPrefs.GetInt(idPrograma+"pfs", 1);
	}

	public int getHielosConcurso()
	{
		return PlayerPrefs.GetInt(idPrograma+"phs", 1);
	}

	public int getTiemposConcurso()
	{
		return PlayerPrefs.GetInt(idPrograma+"pts", 1);
	}

	public int getTotalPowersConcurso()
	{
		return (getFuegosConcurso()+getHielosConcurso()+getTiemposConcurso());
	}

	/// <summary>
	/// The power setters and addPuntosConcurso skip PlayerPrefs.Save, so these writes depend on a
	/// later Save elsewhere in this class or on Unity's save at quit.
	/// </summary>
	public void setFuegosConcurso(int c)
	{
		PlayerPrefs.SetInt(idPrograma+"pfs",c);
	}

	public void setHielosConcurso(int c)
	{
		PlayerPrefs.SetInt(idPrograma+"phs",c);
	}

	public void setTiemposConcurso(int c)
	{
		PlayerPrefs.SetInt(idPrograma+"pts",c);
	}

	public int getPuntosConcurso()
	{
		return PlayerPrefs.GetInt(idPrograma+"idConcurso", 0);
	}

	/// <summary>
	/// Read-add-write on one key, so points build up across calls. A negative p subtracts.
	/// </summary>
	public void addPuntosConcurso(int p)
	{
		Debug.Log ("ADD puntos a: "+idPrograma+"idConcurso puntos:"+p);
		int t_puntos = PlayerPrefs.GetInt(idPrograma+"idConcurso", 0);
		t_puntos += p;
		PlayerPrefs.SetInt(idPrograma+"idConcurso", t_puntos);
	}


	public void SaveInfoTorneo()
	{
		string info = infoTorneo.GetStringInfo();
		PlayerPrefs.SetString("infoTorneo", info );
		PlayerPrefs.Save();
	}
	#endregion




	/// <summary>
	/// verifica si existe un torneo ó concurso guardado en local
	/// si existe verifica si son diferentes al actual, si son diferentes actualiza
	/// </summary>
	#region INFO_JUEGO
	public void CreateInfoConcurso()
	{
		// Restores the saved contest info and compares it with idPrograma. On a mismatch, the
		// stored word is cleared and a zero-score InfoJuego replaces the old one.
		if ( PlayerPrefs.HasKey("infoConcurso") )
		{
			infoConcurso = new InfoJuego(PlayerPrefs.GetString("infoConcurso"));
			if ( !infoConcurso.CheckIfCurrentJuego(idPrograma.ToString()) )
			{
				PlayerPrefs.SetString("palabraConcurso", string.Empty); //RESET de palabra
 				PlayerPrefs.Save();
				Debug.Log("CONCURSO NUEVO " + infoConcurso.idJuego + ", " + idPrograma );
				infoConcurso = new InfoJuego(idPrograma.ToString(), 0);
				SaveInfoConcurso();
			}
			else
			{
				Debug.Log("MISMO CONCURSO " + infoConcurso.idJuego + ", " + idPrograma );
			}
		}
		else
		{
			// With no contest saved yet, this takes the same reset path as a mismatch.
			PlayerPrefs.SetString("palabraConcurso", string.Empty); //RESET de palabra
			PlayerPrefs.Save();
			Debug.Log("PRIMER CONCURSO");
			infoConcurso = new InfoJuego(idPrograma.ToString(), 0);
			SaveInfoConcurso();
		}
	}

	public void CreateInfoTorneo()
	{
		if ( PlayerPrefs.HasKey("infoTorneo") )
		{
			Debug.Log(PlayerPrefs.GetString("infoTorneo"));
			infoTorneo = new InfoJuego(PlayerPrefs.GetString("infoTorneo"));
			// On a mismatch only the info record is replaced. Scores need no reset, because they
			// are keyed by idTorneo and a new id finds no keys.
			if ( !infoTorneo.CheckIfCurrentJuego(idTorneo.ToString()) )
			{
				Debug.Log("TORNEO NUEVO " + infoTorneo.idJuego + ", " + idTorneo );
				ForceNewTorneo();
			}
			else
			{
				Debug.Log("MISMO TORNEO " + infoTorneo.idJuego + ", " + idTorneo );
			}
		}
		else
		{
			ForceNewTorneo();
		}
	}

	public void ForceNewConcurso()
	{
		// Unlike CreateInfoConcurso, this leaves "palabraConcurso" as it is.
		infoConcurso = new InfoJuego(idPrograma.ToString(), 0);
		SaveInfoConcurso();
	}

	public void ForceNewTorneo()
	{
		// idTorneo is already a string, while the contest side converts idPrograma.
		infoTorneo = new InfoJuego(idTorneo, 0);
		SaveInfoTorneo();
	}
	#endregion



	#region COMMUNICATION_UTILITIES
	/// <summary>
	/// Adds, for each character of each parameter, its char code plus the char code of the
	/// interface string at a position that cycles through it. The position carries on across
	/// parameters, so parameter order changes the result. There are no separators, so ["ab","c"]
	/// and ["a","bc"] give the same sum. Example: with interface string "AB" and one parameter
	/// "ab", (97+65)+(98+66) = 326, returned as "326".
	/// </summary>
	public string CalculateCRC( ArrayList param )
	{
		string __interfaceString__ = GlobalData.Instance.GetInterfaceValue("crc");
		int __index = 0;
		int __crc = 0;
		// Every element must be a string, or the foreach cast throws InvalidCastException.
		foreach ( string value in param )
		{
			for ( int __i = 0; __i < value.Length; ++__i)
			{
				__crc = __crc + ( (int)value[__i] + (int) __interfaceString__[__index] ) ;
				__index++;
				if (__index >= __interfaceString__.Length)
					__index = 0;
			}
		}
		return __crc.ToString();
	}
	#endregion

	/// <summary>
	/// Removes only the info record. Score keys for that idTorneo stay in PlayerPrefs.
	/// </summary>
	public void DestroyInfoTorneo()
	{
		PlayerPrefs.DeleteKey("infoTorneo");
		PlayerPrefs.Save();
	}

	public void DestroyInfoConcurso()
	{
		PlayerPrefs.DeleteKey("infoConcurso");
		PlayerPrefs.Save();
	}


	#region SEND_RESULTS_TO_SERVER
	/// <summary>
	/// Each form field value is also added to crcParams in the same order, so the crc field covers
	/// exactly these values. The points are read from PlayerPrefs again for each use, and the
	/// response is not checked.
	/// </summary>
	public IEnumerator SendResultsConcurso()
	{
		ArrayList crcParams = new ArrayList();
        WWWForm form = new WWWForm();
        //VARS
        form.AddField("nombre", UserInfo.Instance.nickName);
		crcParams.Add(UserInfo.Instance.nickName.ToString());
		form.AddField("idPrograma",Instance.infoConcurso.idJuego);
		crcParams.Add(Instance.infoConcurso.idJuego.ToString());
		form.AddField("idUsuario",UserInfo.Instance.idUser);
		crcParams.Add(UserInfo.Instance.idUser.ToString());

		form.AddField("puntos",Instance.getPuntosConcurso().ToString());
		crcParams.Add (Instance.getPuntosConcurso().ToString());
		form.AddField("crc", Instance.CalculateCRC(crcParams) );
        // Yielding the WWW object suspends the coroutine until the request finishes.
        WWW call = new WWW(GlobalData.Instance.ServerURL + "fenlavia_sendResult_programa.php", form);
		Debug.Log("ENVIANDO: "+Instance.getPuntosConcurso().ToString());

        yield return call;
		Debug.Log("END ENVIADO");
	}

	/// <summary>
	/// DailyInfo is not a MonoBehaviour, so it borrows TableSingleton's tablero to run the
	/// coroutine. That object must exist while the request runs.
	/// </summary>
	public void sendTournamentResult()
	{
		TableSingleton.Instance.tablero.StartCoroutine(SendResultsTorneo());
	}

	public IEnumerator SendResultsTorneo()
	{
		ArrayList crcParams = new ArrayList();
		
		WWWForm form = new WWWForm();
		form.AddField("nombre", UserInfo.Instance.nickName);
		crcParams.Add(UserInfo.Instance.nickName.ToString());

		// The GetMacAddress value goes into both the form and the checksum, between nombre and
		// idTorneo.
		string mac = GlobalData.Instance.GetMacAddress();
		Debug.Log ("MACCCCCCCCCCCCCCCC: "+mac);
		form.AddField("mac", mac);
		crcParams.Add(mac);
		
		form.AddField("idTorneo",Instance.infoTorneo.idJuego);
		crcParams.Add(Instance.infoTorneo.idJuego.ToString());

		form.AddField("idUsuario",UserInfo.Instance.idUser);
		crcParams.Add(UserInfo.Instance.idUser.ToString());

		Debug.Log("Puntos enviados: "+Instance.getPuntuacionTotalTorneo().ToString());

		// The submitted points come from the PlayerPrefs best totals through
		// getPuntuacionTotalTorneo, not from infoTorneo.puntuacion, which is only logged.
		form.AddField("puntos",Instance.getPuntuacionTotalTorneo().ToString());
		crcParams.Add(Instance.getPuntuacionTotalTorneo().ToString());
		          
		form.AddField("crc", Instance.CalculateCRC(crcParams));

		Debug.Log("Sending: "+Instance.infoTorneo.idJuego+" puntos: "+Instance.infoTorneo.puntuacion);

		WWW call = new WWW(GlobalData.Instance.ServerURL + "fenlavia_sendResult_torneo2.php", form);
		yield return call;

		Debug.Log("CALLLLL: "+call.text);

		// The reply "EXISTE" is the only response handled. It shows a notice that entry is limited
		// to one user per device per day.
		if(call.text == "EXISTE") {
			ShowPrompt2("La participación en el torneo diario está limitada a un usuario por dispositivo al día.", "Información");
		}
	}

	/// <summary>
	/// Shows an Android alert whose button label comes from the "btn_ok" interface value.
	/// </summary>
	private void ShowPrompt2( string mensaje, string titulo)
	{
		EtceteraAndroid.showAlert( titulo, mensaje, GlobalData.Instance.GetInterfaceValue("btn_ok") );
	}
	#endregion
}

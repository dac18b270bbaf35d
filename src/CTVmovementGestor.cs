/*
 * Loads another player's timed word plays from the XML in DailyInfo and schedules each one as a
 * CTVPlayerMovement. Initialize must run first, since it creates the list that ReadData fills.
 * Each movimiento under a Movimientos element becomes a countdown that calls DoMovement when done.
 * DoMovement passes the play to the board and discards it, and Destroy discards all plays still
 * pending.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Globalization;

public class CTVmovementGestor : MonoBehaviour
{
    public CTVPlayerMovement tvMovementPrefab;
    public ArrayList movements;

	// Use this for initialization
	void Start ()
    {
	}

    public void Initialize()
    {
        this.movements = new ArrayList();
        ReadData();
    }

	// Update is called once per frame
	void Update ()
    {
	}

    public void DoMovement(CTVPlayerMovement movement)
    {               
        TrainsTablero.Instance.Tablero.CheckTVPlayerWord(movement);
        this.movements.Remove(movement);
        Destroy(movement.gameObject);
    }

    public void ReadData()
    {
        XmlDocument doc = new XmlDocument();
        // With no resolver, the parser fetches no external DTDs or entities.
        doc.XmlResolver = null;
        doc.LoadXml(DailyInfo.Instance.infoConcursante);

        XmlNodeList nodes = doc.GetElementsByTagName("Movimientos");

        foreach (XmlElement node in nodes) {
            XmlNodeList movements = node.GetElementsByTagName("movimiento");

            foreach (XmlElement movement in movements){
                CTVPlayerMovement mov = (CTVPlayerMovement)(Instantiate(this.tvMovementPrefab));
                string idPlayerS = movement.GetAttribute("idJugador");
                // A missing or non-numeric idJugador makes int.Parse throw, ending the read at
                // that element.
                int idPlayer = int.Parse(idPlayerS);
                string palabra = movement.GetAttribute("palabra");
                // "segundo" is written with a dot, whatever the device locale.
                float tiempo = float.Parse(movement.GetAttribute("segundo"), CultureInfo.InvariantCulture);
                mov.Initialize(idPlayer, palabra, tiempo, this);

                this.movements.Add(mov);
            }
        }
    }

    /// <summary>
    /// The one-argument Destroy calls here and in DoMovement resolve to Unity's Object.Destroy, not
    /// to this method.
    /// </summary>
    public void Destroy()
    {
        foreach (CTVPlayerMovement mov in this.movements)
        {
            Destroy(mov.gameObject);
        }
        this.movements.Clear();
    }
}

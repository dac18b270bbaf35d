using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// Holds one row of the ranking. All fields stay strings exactly as read, so rank and puntos are
/// never parsed here; a row comes either from a server "user" element or from the player's own rank
/// and points.
/// </summary>
public class RankingEntry
{
	public string userId;
	public string nickname;
	public string puntos;
	public string rank;

	/// <summary>
	/// GetAttribute returns an empty string for a missing attribute, so these fields are never null
	/// after this constructor.
	/// </summary>
	public RankingEntry(XmlElement entry)
	{
		userId = entry.GetAttribute("id");
		nickname = entry.GetAttribute("nick");
		puntos = entry.GetAttribute("puntos");
		rank = entry.GetAttribute("rank");
	}

	/// <summary>
	/// Builds the current player's own row: nickname comes from UserInfo and userId stays null.
	/// ReadRankingInfo first calls it with "--", "--" so a placeholder row exists before the server
	/// gives a rank.
	/// </summary>
	public RankingEntry(string rank, string puntos)
	{
		this.rank = rank;
		this.puntos = puntos;
		nickname = UserInfo.Instance.nickName;
	}

	/// <summary>
	/// Example: x = 3, rank "5", nickname "ABC", puntos "120" gives "3 --- 5\t\tABC\t 120".
	/// </summary>
	public string GetText(int x)
	{
		return x + " --- " + rank + "\t\t" + nickname + "\t " + puntos;
	}
}


/// <summary>
/// Requests a ranking from the server, parses the XML reply and draws the rows with OnGUI over the
/// sprites built in InitializeGraphics; Initialize must be called to start it and GoBack tears it
/// down.
/// </summary>
public class CRankingScreen : MonoBehaviour 
{
	public CDailyInfo dailyInfo;
	public UITorneo torneo;
	public UIToolkit atlas_1;
	UIButton btnToday;
	UIButton btnYesterday;
	/// <summary>
	/// 0 selects today's ranking and 1 yesterday's; it is sent as the "ayer" field and is also part
	/// of the CRC input.
	/// </summary>
	int rankingHoy;

	UIStateSprite barraSuperior;
	UIStateSprite barraInferior;
	UIStateSprite logoLetris;
	UIStateSprite contenedor;
	UIStateSprite gradiente;
    UIButton btnVolver;
	UIButton btnTwitter;
	UIStateSprite sprLaurel;
	UIStateSprite sprTupla;
	ArrayList tuplas;
    /// <summary>
    /// DrawRank starts at page * entriesPerPage; page keeps its default of 0 in this class.
    /// </summary>
    int entriesPerPage = 10;

	GameObject UICamera;

	/// <summary>
	/// True while a request is pending; OnGUI then draws only the loading overlay and none of the
	/// ranking.
	/// </summary>
	bool processingCall;
	public GUIStyle ttf;

    bool return_to_main_screen = true;

	bool errorLoading;
	GameType gameType;
	ArrayList rankingEntries;
	int page;
	/// <summary>
	/// Stays null until the first ReadRankingInfo, which is why the Twitter handler and DrawTupla
	/// both check for null.
	/// </summary>
	RankingEntry userEntry;

	void Start()
	{

	}

	void Update()
	{
		// Escape goes through the same path as tapping the close button.
		if (Input.GetKey(KeyCode.Escape))
		{
			btn_pressed(btnVolver);
		}
	}


	/// <summary>
	/// StartCoroutine runs the coroutine up to its first yield at once, so processingCall is
	/// already true and the request is sent before the graphics are built.
	/// </summary>
	public void Initialize(GameType gameType, bool return_to_main_screen)
	{
        this.return_to_main_screen = return_to_main_screen;
		this.gameType = gameType;
		rankingHoy = 0;

		if (this.gameType == GameType.Torneo)
		{
			StartCoroutine("LoadRankingTorneo");	
		}
		else
		{
			StartCoroutine("LoadRankingConcurso");
		}

		tuplas = new ArrayList();
		InitializeGraphics();
	}

	void InitializeGraphics()
	{
		barraSuperior = UIStateSprite.create(atlas_1, "barraVSuperior.png",0,0);
		barraSuperior.positionFromTop( 0f);

		logoLetris = UIStateSprite.create(atlas_1, "logo_letris.png",0,0);
		logoLetris.parentUIObject = barraSuperior;
		logoLetris.positionFromTop( 0.1f);

		// The bottom bar reuses the top bar's image flipped 180 degrees on X; its offset is minus
		// its height as a screen fraction, e.g. height 100 on a 1000 px screen gives -0.1.
		barraInferior = UIStateSprite.create(atlas_1, "barraVSuperior.png",0,0);
		barraInferior.eulerAngles = new Vector3(180,0,0);
		barraInferior.positionFromBottom(-barraInferior.height/Screen.height);

		GlobalData.fitScreenWidth(barraInferior);
		GlobalData.fitScreenWidth(barraSuperior);


		contenedor = UIStateSprite.create(atlas_1, "caja_menu_full.png",0,0);
		contenedor.positionFromCenter(0,0);
		// Color is a struct, so it is copied, its alpha changed and the copy assigned back; the
		// container ends at 60% opacity.
		Color auxColor = contenedor.color;
		auxColor.a = 0.6f;		
		contenedor.color = auxColor;

		gradiente = UIStateSprite.create(atlas_1, "gradiente.png",0,0);
		gradiente.parentUIObject = contenedor;
		gradiente.positionFromTop( 0.3f);

		auxColor = gradiente.color;
		auxColor.a = 0.5f;		
		gradiente.color = auxColor;
		
		btnTwitter = UIButton.create(atlas_1, "btn_twitter.png","btn_twitterS.png",0,0);
		// Places the button from the bottom bar's height: bar 100 px, button 60 px, screen 1000 px
		// gives 0.068 - 0.06 = 0.008. Its z is then moved by -1.5.
		btnTwitter.positionFromBottom(((barraInferior.height/Screen.height)*0.68f)-(btnTwitter.height/Screen.height));
		btnTwitter.position = new Vector3(btnTwitter.position.x, btnTwitter.position.y, btnTwitter.position.z - 1.5f);
		btnTwitter.onTouchUpInside += btn_pressed_twitter;
		
		sprLaurel = UIStateSprite.create(atlas_1, "spr_laurel.png",0,0);
		sprLaurel.parentUIObject = contenedor;
		sprLaurel.positionFromTopLeft( 0.035f, 0.05f);

		// The day buttons are made without the atlas argument and listen on onTouchUp, while the
		// close button uses onTouchUpInside.
		btnToday = UIButton.create("btn_hoy.png","btn_hoy.png",0,0);
		btnToday.parentUIObject = gradiente;
		btnToday.positionFromBottomLeft( 1f, 0f);
		btnToday.onTouchUp += this.btn_pressed;

		btnYesterday = UIButton.create("btn_ayer.png","btn_ayer.png",0,0);
		btnYesterday.parentUIObject = gradiente;
			
		btnYesterday.positionFromBottomRight( 1f, 0f);
		btnYesterday.onTouchUp += this.btn_pressed;

		// Concurso has a single ranking, so the day switch and its gradient are hidden; gradiente
		// is still used to place the rows in DrawTupla and DrawRank.
		if (gameType == GameType.Concurso)
		{
			btnToday.hidden = true;
			btnYesterday.hidden = true;
			gradiente.hidden = true;
		}
		
		btnVolver = UIButton.create(atlas_1, "boton_cerrar.png","boton_cerrarS.png",0,0);
		btnVolver.parentUIObject = barraSuperior;
		btnVolver.positionFromTopLeft( 0.1f, 0.1f);
		btnVolver.onTouchUpInside += this.btn_pressed;

		// Found by name; if it is missing, OnGUI draws only the background and no labels or rows.
		UICamera = GameObject.Find("UICamera");
	}

	/// <summary>
	/// Releases the sprites made in InitializeGraphics and clears the fields; a later Initialize
	/// creates them again.
	/// </summary>
	void Destroy()
	{
		btnTwitter.destroy();
		btnTwitter = null;
		gradiente.destroy();
		gradiente = null;
		logoLetris.destroy();
		logoLetris = null;
		barraInferior.destroy();
		barraInferior = null;
		barraSuperior.destroy();
		barraSuperior = null;
		contenedor.destroy();
		contenedor = null;
		btnToday.destroy();
		btnToday = null;
		btnVolver.destroy();
		btnVolver = null;
		btnYesterday.destroy();
		btnYesterday = null;
		sprLaurel.destroy();
		sprLaurel = null;
	}

	void btn_pressed_twitter(UIButton btn)
	{
		// No ranking read yet (loading, or the request failed): nothing to tweet.
		if (userEntry == null) return;
		// The tweet text depends on the game type and uses rank and puntos from userEntry.
		if(gameType == GameType.Torneo)
		{
			GlobalData.Instance.sendByTwitter("He conseguido la posición "+userEntry.rank+" del torneo diario de #LETRIS FENLAVIA con "+ userEntry.puntos+" puntos http://share.example/letris" );
			
		}else{
			
			GlobalData.Instance.sendByTwitter("He conseguido la posición "+userEntry.rank+" jugando en directo contra la televisión en #LETRIS FENLAVIA con "+ userEntry.puntos + " puntos http://share.example/letris" );
		}
	}

	void btn_pressed(UIButton btn)
	{
		int maxPages = rankingEntries != null ? rankingEntries.Count / entriesPerPage : 0;
		SoundManager.Instance.SM.PlaySound(GlobalData.Instance.buttonSound, 0.8f);

		if (btn == btnVolver)
		{
			GoBack();
		}	
		else if (btn == btnToday)
		{
			Debug.Log("TODAY");
			rankingHoy = 0;
			// The two buttons swap images to show which day is chosen: today shows btn_hoy on
			// btnToday, and yesterday reverses them.
			btnToday.setSpriteImage("btn_hoy.png");
			btnYesterday.setSpriteImage("btn_ayer.png");

			// Reloads with the new rankingHoy; LoadRankingConcurso does not send rankingHoy.
			if (gameType == GameType.Torneo)
				StartCoroutine("LoadRankingTorneo");
			else
				StartCoroutine("LoadRankingConcurso");
		}
		else if (btn == btnYesterday)
		{
			Debug.Log("YESTERDAY");
			rankingHoy = 1;
			btnToday.setSpriteImage("btn_ayer.png");
			btnYesterday.setSpriteImage("btn_hoy.png");

			if (gameType == GameType.Torneo)
				StartCoroutine("LoadRankingTorneo");
			else
				StartCoroutine("LoadRankingConcurso");
		}

	}

	void OnGUI()
	{				
		if (processingCall)
		{
		    GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.blackLayer); 
			GUI.DrawTexture(new Rect(Screen.width/2f-TextureManager.Instance.logo.width/2,
			                         Screen.height/2f-TextureManager.Instance.logo.height/2,
			                         TextureManager.Instance.logo.width,
			                         TextureManager.Instance.logo.height),TextureManager.Instance.logo);
			
			ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.7f);
			ttf.alignment = TextAnchor.MiddleCenter;
			ttf.normal.textColor = Color.white;
			GUI.Label(new Rect(Screen.width*0.2f,Screen.height*0.6f,Screen.width*0.6f,Screen.height*0.1f), "Cargando...", ttf);
		}
		else
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),TextureManager.Instance.fondo_menus); 
			
			if (UICamera != null)
			{
				// The UI camera is rendered by hand inside OnGUI, after the background texture and
				// before the labels, so the sprites sit between them.
				UICamera.camera.Render();
				
				string title = string.Empty;
				if (gameType == GameType.Concurso)
					title = "CONCURSO";
				else
					title = "TORNEO DIARIO";

				ttf.fontSize = (int)(GlobalData.Instance.timerFontSize * 0.8f);
				ttf.alignment = TextAnchor.MiddleCenter;
				ttf.normal.textColor = Color.white;
				// Sprite y values are negated to get GUI y positions, here and in every label
				// below.
				GUI.Label(new Rect(0, -contenedor.position.y + (contenedor.height * 0.04f), Screen.width, sprLaurel.height), title, ttf);

				if (gameType == GameType.Torneo)
				{
					ttf.alignment = TextAnchor.MiddleCenter;
					ttf.fontSize = GlobalData.Instance.buttonFontSize;
					GUI.Label(new Rect(btnToday.position.x, -btnToday.position.y, btnToday.width, btnToday.height), "HOY", ttf);

					ttf.alignment = TextAnchor.MiddleCenter;
					ttf.fontSize = GlobalData.Instance.buttonFontSize;
					GUI.Label(new Rect(btnYesterday.position.x, -btnYesterday.position.y, btnYesterday.width, btnYesterday.height), "AYER", ttf);
				}

				ttf.alignment = TextAnchor.MiddleCenter;
				ttf.fontSize = GlobalData.Instance.menuButtonFontSize;

				// The hint text under the Twitter button is drawn only while that button is
				// visible.
				if(btnTwitter.hidden == false)
				{
					ttf.fontSize = (int)(GlobalData.Instance.menuButtonFontSize * 0.55f);
					ttf.normal.textColor =  GlobalData.Instance.colorTextoBoton;
					GUI.Label(new Rect(0, -btnTwitter.position.y + btnTwitter.height, Screen.width, btnTwitter.height * 0.36f), "Twitea tu posición en el ranking ", ttf);
				}
				DrawUserInfo();
				DrawRank();
			}
		}
	}

	void DrawTupla(RankingEntry entry, int index, float startPos)
	{
		if (entry == null) return;

		// "--" is shown as is; any other rank is parsed as an int and padded: "7" becomes "# 07",
		// "12" stays "# 12". Int32.Parse throws for any other text that is not a number.
		string rank = "# ";
		if(entry.rank.Equals("--"))
		{
			rank = entry.rank;
		}
		else
		{
			if(System.Int32.Parse(entry.rank) < 10)
			{
				rank += "0" + entry.rank;
			}else{
				rank += entry.rank;
			}
		}
		
		
		// Rows are 0.7 gradient heights apart; index 2 starts at startPos + 1.4 heights. The three
		// labels share the row: rank in the left 14%, nickname from 30% across, points
		// right-aligned within 95%.
		float tuplaHeight = gradiente.height * 0.7f;
		float auxPos = startPos + (tuplaHeight * index);
		ttf.alignment = TextAnchor.MiddleCenter;
		ttf.normal.textColor = Color.white;
		ttf.fontSize = (int)(GlobalData.Instance.buttonFontSize * 0.8f);
		GUI.Label(new Rect(gradiente.position.x, auxPos, gradiente.width * 0.14f, tuplaHeight),  rank, ttf);
		
		ttf.alignment = TextAnchor.MiddleLeft;
		ttf.normal.textColor = Color.white;
		GUI.Label(new Rect(gradiente.position.x + (gradiente.width*0.3f), auxPos, gradiente.width * 0.7f, tuplaHeight),  entry.nickname.ToUpper(), ttf);
		
		ttf.alignment =TextAnchor.MiddleRight;
		ttf.normal.textColor = Color.white;
		GUI.Label(new Rect(gradiente.position.x, auxPos, gradiente.width * 0.95f, tuplaHeight),  entry.puntos, ttf);
	}

	void DrawUserInfo()
	{
		// The player's own row is drawn at index 1, placed from 2.6 gradient heights above the
		// gradient's top.
		DrawTupla(userEntry, 1, -gradiente.position.y - (gradiente.height * 2.6f));
	}

	void DrawRank()
	{
		if (rankingEntries == null) return;
		if (rankingEntries.Count > 0)
		{
			// Example: page 0 gives startIndex 0. The loop then draws every entry from startIndex
			// to the end of the list, and count numbers the on-screen rows from 0.
			int startIndex = page * entriesPerPage;

			int count = 0;
			for (int i = startIndex; i < startIndex + rankingEntries.Count; i++)
			{
				if (i >= rankingEntries.Count)
				{
					return;
				}
				RankingEntry entry = (RankingEntry)rankingEntries[i];
				DrawTupla(entry, count++, -gradiente.position.y + (gradiente.height * 0.3f));
			}
		}
	}

	IEnumerator LoadRankingTorneo()
	{
		processingCall=true;

		// Form fields and CRC inputs are added in the same order (idTorneo, idUser, ayer); crc is
		// computed over that list, so any new field must go into both at the matching place.
		ArrayList crcParams = new ArrayList();
		WWWForm form = new WWWForm();
		form.AddField("idTorneo", DailyInfo.Instance.infoTorneo.idJuego);
		crcParams.Add(DailyInfo.Instance.infoTorneo.idJuego);
		form.AddField("idUser", UserInfo.Instance.idUser);
		crcParams.Add(UserInfo.Instance.idUser);
		form.AddField("ayer", "" + rankingHoy);
		crcParams.Add("" + rankingHoy);
		form.AddField("crc", DailyInfo.Instance.CalculateCRC(crcParams));

		WWW call = new WWW(GlobalData.Instance.ServerURL + "fenlavia_getRanking.php", form);
		// Waits for the request to finish; call.text is empty when no reply arrived.
		yield return call;

		processingCall=false;

		Debug.Log ("data: " + call.text);
		string data = call.text;

		// Control de errores
		if(data == string.Empty)
		{
			// An empty reply is treated as no connection and "NO" as a server refusal; any other
			// text is parsed as XML.
			ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_connection"));
            errorLoading = true;
		}
		else
		{
			if (data == "NO")
			{
                errorLoading = true;
				ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_generic_error"));
			}
			else
			{
				ReadRankingInfo(data);
			}
		}
	}

	IEnumerator LoadRankingConcurso()
	{
		processingCall=true;

		// Works like LoadRankingTorneo but sends idPrograma under the name idTorneo and has no
		// "ayer" field in the form or the CRC.
		ArrayList crcParams = new ArrayList();
		WWWForm form = new WWWForm();
		Debug.Log("ID_PROGRMA: " + "" + DailyInfo.Instance.idPrograma.ToString());
		form.AddField("idTorneo", DailyInfo.Instance.idPrograma.ToString());
		crcParams.Add(DailyInfo.Instance.idPrograma.ToString());
		form.AddField("idUser", UserInfo.Instance.idUser);
		crcParams.Add(UserInfo.Instance.idUser);
		form.AddField("crc", DailyInfo.Instance.CalculateCRC(crcParams));
		
		WWW call = new WWW(GlobalData.Instance.ServerURL + "fenlavia_getRankingPrograma.php", form);
		yield return call;
		
		processingCall=false;

		Debug.Log("data:" + call.text);
		string data = call.text;
		
		// Control de errores
		if(data == string.Empty)
		{
			ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_no_connection"));
            errorLoading = true;
		}
		else
		{
			if (data == "NO")
			{
                errorLoading = true;
				ShowPrompt(GlobalData.Instance.GetInterfaceValue("msg_generic_error"));
			}
			else
			{
				ReadRankingInfo(data);
			}
		}
	}

	/// <summary>
	/// Replaces the old rows, then expects "ranking" elements with "user" children; rank and puntos
	/// attributes on a ranking element set the player's own row. LoadXml throws on text that is not
	/// well-formed XML.
	/// </summary>
	void ReadRankingInfo(string data)
	{
		rankingEntries = new ArrayList();
		userEntry = new RankingEntry("--", "--");
		
		Debug.Log("RANKING: " + data);

		// XML parsing
		XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
		// With no resolver, external DTDs and entities named in the reply are not fetched.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(data); // load the file.
		XmlNodeList rankingList = xmlDoc.GetElementsByTagName("ranking"); // array of the ranking nodes.
		foreach (XmlElement currentNode in rankingList)
		{
			XmlNodeList entries = currentNode.GetElementsByTagName("user");
			// A ranking element without users ends the whole parse, keeping the rows read so far
			// and the "--" placeholder.
			if (entries.Count == 0) return;

			if (currentNode.Attributes.Count != 0)
			{
				userEntry = new RankingEntry(currentNode.GetAttribute("rank"), currentNode.GetAttribute("puntos"));
			}

			foreach (XmlElement entry in entries)
			{
				RankingEntry rankEntry = new RankingEntry(entry);
				rankingEntries.Add(rankEntry);
			}
		}
	}

	void GoBack()
	{
        // The screen to return to is activated and initialized first; this screen's sprites are
        // then destroyed and it is deactivated.
        if (return_to_main_screen)
        {
            dailyInfo.gameObject.SetActive(true);
            dailyInfo.Initialize(true);
        }
        else
        {
            torneo.gameObject.SetActive(true);
            torneo.Initialize();
        }
        Destroy();
        gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows a native Android alert with a single OK button; the title and button text come from
	/// the interface strings.
	/// </summary>
	void ShowPrompt(string mensaje)	{
		string[] buttons = {GlobalData.Instance.GetInterfaceValue("btn_ok")};
		string title = GlobalData.Instance.GetInterfaceValue("title_msg_error");
		EtceteraAndroid.showAlert(title, mensaje, GlobalData.Instance.GetInterfaceValue("btn_ok"));
	}
}

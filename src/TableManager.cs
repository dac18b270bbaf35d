using UnityEngine;
using System.Collections;
using System.Text;

public class TableManager : MonoBehaviour , TableManagerInterface {
	public 	CNextLevelInfoRetriever infoRetriever;
	public CFinalGameScreen finalGameScreen;
	public bool loadedFromCheckboard=false;
	
	public LetrisLevelCleared_DEMO levelClearedDemo;
	
	public UIIngameLetris ingameUI;
	
	public Letra letterCube;
	public int totalLetras;	
	
	public float perfectTime=0;
	public bool showPerfect=false;
		
	private bool globalPalabraValida;
	
	public GUIText barText;
	public BarButton barButton;
	
	public DropButton missionButton;

	
	private Letra[,] letras;
	
	private Vector3[,] positions;
	
	private enum Status{Loading, Started, Paused, GameOver, ShowinMission}
	
	private int status;
	
	private Letra actualLetter;
	
	private float cubeHeight;
	public bool estaEnPausa = false;
	
	private ArrayList selectedLetters;
	private float speed;
	
	public DBManager dbManager;
	private bool hieloActivado=false;
	private bool tiempoActivado=false;
	
	private int missionIndex;
	
	public int contadrMission;
	
	public int contadorPerfects;
	
	public int contadorFuego;
	public int contadorHielo;
	public int contadorTiempo;
	
	bool playingLastRound = false;
			
	private int[] missionCantidad = new int[] {6,5,4,3,2,1,100000};
	private int[] missionLongitud = new int[] {3,4,5,6,7,8,1000};	//8 es el maximo y 3 el minimo
	private float ratioSpeed=1;
	
	public int numPalabrasAConseguir;
	public int longitudPalabras;
	
	
// CAMBIOS CONCURSANTES
	public string letrasAMostrar;
	public int indexLetras=0;
	private float tiempoConcursante;
	private int fichasLeftConcursante;
	public CTimer timerConcursante;
	public AudioClip audioBeep;
	public AudioClip fila2Sound;
	public AudioClip fila4Sound;
	public AudioClip fila6Sound;
	public AudioClip explotaSound;
	private int extraSecs;
	private bool outOfTimeByPlayer;
	private bool countDownStarted;
	
	public CTimer timerHielo;
	public CTimer timerTiempo;
	public float timePoderHielo = 8;
	public float timePoderTiempo = 11;

	public AudioClip[] correctSounds;
	private int musicIndex=0;
	
	private bool showErrorMessage;
	
	public GUIStyle ttf;
    public GUIStyle cargandoFont;
	
	public bool isCorrect=false;
	
	public string textoMision;
	
	public UIToolkit atlas_1;
 	public UIStateSprite caja_mensaje;
	
	public int demoRounds = 0;
	public int totalMissions=6;
	public string secretWordDemo = string.Empty;
	public bool[] secretLettersDemo = new bool[6];
	
	private bool win=false;
	
	public AudioClip btnFuegoSound;
	public AudioClip btnHieloSound;
	public AudioClip btnTiempoSound;
	public AudioClip wrongSound;
	public AudioClip correctSound;
	public AudioClip noPowerSound;
 	public AudioClip dropSound;
	public AudioClip newRoundSound;
	public AudioClip verdeSound;
	public AudioClip ticSound;
	
	bool loading = false;

	public GameObject iceExplosion;
	public GameObject fireExplosion;
	GameObject meteoro;
	
	
	Vector3 meteorStartPosition;
	
	float y_scale=0.4f;
	float letter_y_scale=0.09f;
	
	float tiempoUltimaSeleccion=0;
	int longitudMaxima=0;
	float tiempoEspera=0.5f;
	
	int numeroDeConsonantesSeguidos=0;
	
	void Awake(){
		Game.trackPage("letris", "letris");
	}
	
	void OnDestroy(){		
		Game.trackEvent("AP_letris", "AP_letris", "Tiempo_wordletris", "Tiempo_wordletris" , (int)Time.timeSinceLevelLoad);
	}
	
	public void StartSingleGame(){
		if(PlayerPrefs.GetInt("loadedCeckboard",0)==1){
			PlayerPrefs.SetInt("loadedCeckboard",0);
			loadedFromCheckboard = true;
		}
		numPalabrasAConseguir = PlayerPrefs.GetInt("singleCantidad");
		longitudPalabras = PlayerPrefs.GetInt("singleLongitud");
		contadrMission=0;
		if(GlobalData.Instance.IS_SINGLE_PLAYER && Screen.width < Screen.height)
			ratioSpeed*=1.11f;
		
		speed =  PlayerPrefs.GetFloat("singleSpeed")/7f*ratioSpeed;
		
		string tablero = PlayerPrefs.GetString("singleTablero");
		
		letrasAMostrar = PlayerPrefs.GetString("singleLetters");
		indexLetras=0;
		
		vaciarTablero();
		initPositions();
		if(tablero != string.Empty){
			llenarTableroConLetras(tablero);
		}
		selectedLetters = new ArrayList(20);
		barText.text = string.Empty;
		startGame();
		if(loadedFromCheckboard)
			estaEnPausa = true;
	}
	
	
	// Use this for initialization
	void Start () {
		TableSingleton.Instance.tablero = this;
		
		CalculateYScale();
		
		contadorPerfects=0;
		meteoro = (GameObject)Instantiate(fireExplosion, new Vector3(0, 0, 0), Quaternion.Euler(-270, 0,0));
		
		string tablero = string.Empty;
		
		if(GlobalData.Instance.IS_SINGLE_PLAYER){
			ingameUI.gameObject.SetActive(true);
			ingameUI.Initialize();
			return;
		}
		else if(GlobalData.Instance.IS_DEMO){
			numPalabrasAConseguir = missionCantidad[demoRounds];
			longitudPalabras = missionLongitud[demoRounds];
			missionIndex = demoRounds;
			secretWordDemo= (string)GlobalData.Instance.AleatoryWords[Random.Range(0,GlobalData.Instance.AleatoryWords.Count)];
			while(secretWordDemo.Length!=6){
				
				secretWordDemo= (string)GlobalData.Instance.AleatoryWords[Random.Range(0,GlobalData.Instance.AleatoryWords.Count)];
			}
			
			contadorFuego = PlayerPrefs.GetInt("pfuego", 3);
			contadorHielo = PlayerPrefs.GetInt("phielo", 3);
			contadorTiempo = PlayerPrefs.GetInt("ptiempo", 3);
			
		}else if(GlobalData.Instance.gameType == GameType.Entrenamiento){
			missionIndex = PlayerPrefs.GetInt("tRound");
			numPalabrasAConseguir = missionCantidad[missionIndex];
			longitudPalabras = missionLongitud[missionIndex];
			secretWordDemo= (string)GlobalData.Instance.AleatoryWords[Random.Range(0,GlobalData.Instance.AleatoryWords.Count)];
			while(secretWordDemo.Length!=6){
				
				secretWordDemo= (string)GlobalData.Instance.AleatoryWords[Random.Range(0,GlobalData.Instance.AleatoryWords.Count)];
			}
			
			PlayerPrefs.SetInt("tRound", PlayerPrefs.GetInt("tRound")+1);
			
			tablero = PlayerPrefs.GetString("tUltimasLetras");
			contadorFuego = PlayerPrefs.GetInt("tFuego");
			contadorHielo = PlayerPrefs.GetInt("tHielo");
			contadorTiempo = PlayerPrefs.GetInt("tTiempo");
		}else if(GlobalData.Instance.gameType == GameType.Torneo){
			numPalabrasAConseguir = missionCantidad[DailyInfo.Instance.infoTorneo.letrisRounds];
			longitudPalabras = missionLongitud[DailyInfo.Instance.infoTorneo.letrisRounds];
			missionIndex = DailyInfo.Instance.infoTorneo.letrisRounds;
			DailyInfo.Instance.infoTorneo.letrisRounds++;
			DailyInfo.Instance.SaveInfoTorneo();
			tablero = DailyInfo.Instance.infoTorneo.letrasUltimoLetris;
			
		}else if(GlobalData.Instance.gameType== GameType.Concurso){
			
			string[] info = DailyInfo.Instance.tableInfo.Split("#"[0]);
			Debug.Log ("tale: " + DailyInfo.Instance.tableInfo);
			numPalabrasAConseguir = int.Parse(info[0]);
			longitudPalabras = int.Parse(info[1]);
			letrasAMostrar = info[2];
			indexLetras = 0;
			
			info = DailyInfo.Instance.infoConcursante.Split("#"[0]);
			fichasLeftConcursante = int.Parse(info[0]);
			tiempoConcursante = float.Parse(info[1]);
			
			missionIndex = DailyInfo.Instance.idRonda-1;
			
			infoRetriever.Initialize();
			
			tablero = DailyInfo.Instance.infoConcurso.letrasUltimoLetris;		
		}

		calcularVelocidad();

		status = (int)Status.Loading;
		
		initPositions();

		
		if(tablero != string.Empty){
			llenarTableroConLetras(tablero);
		}
		
		
		selectedLetters = new ArrayList(20);

		barText.text = string.Empty;
		
		if(GlobalData.Instance.IS_DEMO){ }
		else if(GlobalData.Instance.gameType==GameType.Concurso){
			timerConcursante.StopCountDown();
			timerConcursante.Initialize(tiempoConcursante);
			timerConcursante.StartCountDown();
			
			contadorFuego = DailyInfo.Instance.infoConcurso.firePowers;
			contadorHielo = DailyInfo.Instance.infoConcurso.icePowers;
			contadorTiempo = DailyInfo.Instance.infoConcurso.timePowers;
			Debug.Log ("CONTADOR FUEGO: " + contadorFuego);
		}else if(GlobalData.Instance.gameType==GameType.Torneo){
			contadorFuego = PlayerPrefs.GetInt("tFuegot");
			contadorHielo = PlayerPrefs.GetInt("tHielot");
			contadorTiempo = PlayerPrefs.GetInt("tTiempot");
		}
		
		if(GlobalData.Instance.IS_DEMO){
			levelClearedDemo.gameObject.SetActive(true);
			levelClearedDemo.Initialize(false);
			this.gameObject.SetActive(false);
		}else{
			startGame();
		}
	}
	
	public void AutomaticSelectWord(string word){
		StartCoroutine(CO_Aut_SelectWord(word));
		
	}
	
	private bool isLetraInList(ArrayList list, Letra l){
		foreach(Letra l2 in list){
			if(l2==l)
				return true;
		}
		return false;
	}
	
	private bool palabraValida(string p){
		ArrayList letrasUsadas = new ArrayList(8);
		bool encontrado = false; 
		bool lletraUsada=false;
		for(int i = 0; i < p.Length; i++){
				encontrado = false;
				for(int x = 0; x < 6; x++){
					for(int y = 0; y < 6; y++){
						if(letras[x, y] != null){
								if(letras[x,y].letra == p[i].ToString() && !isLetraInList(letrasUsadas, letras[x,y])){
									encontrado = true;
									letrasUsadas.Add(letras[x,y]);
									break;
								}
						}
						if(!lletraUsada && actualLetter!=null){
							if(actualLetter.letra == p[i].ToString()){
									encontrado = true;
									lletraUsada =true;
									letrasUsadas.Add(actualLetter);
									break;
								}
						}
					}
				if(encontrado)
					break;
				}
				if(!encontrado)
					break;
		}
		return (encontrado && dbManager.existsWord(p));
	}
	
	private void calcularVelocidad(){
		
		if(GlobalData.Instance.gameType == GameType.Concurso)
			speed =  PlayerPrefs.GetInt("speed"+missionIndex.ToString(), 9+missionIndex)/7f*ratioSpeed;
		else
			speed =  PlayerPrefs.GetInt("speed"+missionIndex.ToString(), 9+missionIndex)/7f*ratioSpeed;
		
		if(GlobalData.Instance.gameType == GameType.Concurso)
			speed *=1.4f;
	}
	
	IEnumerator CO_Aut_SelectWord(string word){
		
		
		
		if(word.Length==0){
			estaEnPausa = false;
		}
		else{
			
			unselectSelected();
			PlayerPrefs.SetString("tEstadoTableroAntesDeWordValid", getEstadoTablero());
			
			
			globalPalabraValida = palabraValida(word);
			
			ingameUI.barraAnswer.hidden = false;
			bool actualLetraUsada = false;
			bool finded = false;
			for(int j = 0; j < word.Length; j++){
				finded=false;
				for(int i = 0;i < 6; i++){
					for(int x = 0; x < 6 ; x++){
						if(letras[i,x] != null){
							if(letras[i,x].letra == word[j].ToString() && !letras[i,x].selected){
								finded = true;
								letraSeleccionada(letras[i,x]);
								break;
							}
						}
					}
					if(finded)
						break;
				}
				if(!finded && !actualLetraUsada && actualLetter!=null){
					if(actualLetter.letra == word[j].ToString()){
						finded=true;
						actualLetraUsada = true;
						letraSeleccionada(actualLetter);
						
					}
				}
					
				if(!finded)
				{
					barButton.setRojo();
					barraPulsada();
					break;
				}
				
				yield return new WaitForSeconds(0.1f);
			}
			
			word = wordFromSelectedLetters();
			
			if(word.Length>0){
				yield return new WaitForSeconds(1.4f);
			}
			
			if(dbManager.existsWord(word) && word.Length==longitudPalabras){
				if(!loadedFromCheckboard){
					barButton.setVerde();
					barraPulsada();
				}
				if(!loadedFromCheckboard)
					estaEnPausa = false;
			}else{
				
			
			if(word.Length>0){			
				yield return new WaitForSeconds(1.6f);
			}
			
				barButton.setRojo();
				barraPulsada();
				string ts = getEstadoTablero();
				PlayerPrefs.SetString("checkboard", ts);
				SendPublicInput(ts);
				if(GlobalData.Instance.IS_SINGLE_PLAYER && !loadedFromCheckboard){
					if(actualLetter)
						Destroy(actualLetter.gameObject);
					
					SoundManager.Instance.SM.PlaySound(explotaSound);
					for(int i = 0; i < 6; i++){
						for(int x = 0; x < 6; x++){
							if(letras[i,x] != null){
								Letra l = letras[i,x];
								int signo =1;
								if(Random.Range(0,2)==1)
									signo = -1;
								float py = 5.5f + Random.Range(0.5f, 2f);
								
								signo =1;
								if(Random.Range(0,2)==1)
									signo = -1;
								float px = signo*Random.Range(0f, 0.2f);
								float zx = signo*(2.5f + Random.Range(0.5f, 2f));
								
								iTween.MoveBy(l.gameObject, new Vector3(px, py, 0), 10);
							}
						}
					}
					StartCoroutine(vaciadarConEspera());
					
				}
			}
			if(!loadedFromCheckboard)
				ingameUI.barraAnswer.hidden = true;
			
			
		}
	}
	
	
	private bool estaTableroVacio(){
		for(int i=0; i<6; i++){
			for(int j=0; j<6; j++){
				if(letras[i,j] != null){
					return false;
				}
			}
		}
		return true;
	}
	
	public void ExecutePower(int index){
		
		switch(index){
		case 1: botonPulsado("hielo");break;
		case 2: botonPulsado("fuego");break;
		case 3: botonPulsado("tiempo");break;
		}
		
	}
	public int getCantidadDeCeldasOcupadas(){
		int num = 0;
		for(int j=0; j<6; j++){
			for(int i=0; i<6; i++){
				if(letras[i,j]!=null)
					num++;
			}
		}
		return num;
	}
	public void letraSeleccionada(Letra letra){
		if(selectedLetters.Count == 0){
			SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex],0.8f);
			selectedLetters.Add(letra);
			letra.selected = true;
			
			if(GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME){
				if(globalPalabraValida){
					letra.setVerde();
				}else{
					letra.setRojo();
				}
			}else{
				letra.setRojo();
			}
			
			barText.text = letra.letra;
			
			isCorrect = false;
			if(getCantidadDeCeldasOcupadas()>=18 && selectedLetters.Count>longitudMaxima){
					tiempoUltimaSeleccion = Time.realtimeSinceStartup;
					longitudMaxima = selectedLetters.Count;
			}
		}
		else{
			Letra lastLetter = (Letra)selectedLetters[selectedLetters.Count-1];
			if(lastLetter == letra){
				if(musicIndex-1<0)
					SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 0.8f);
				else
					SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex--], 0.8f);
				selectedLetters.RemoveAt(selectedLetters.Count-1);
				letra.setAzul();
				comprobarPalabraValida();
			}else{
				if(letra.selected)
					return;
				else				
				{
					if(musicIndex+1 >= correctSounds.Length)
						SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex],0.8f);
					else
						SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex+=1],0.8f);
						
					selectedLetters.Add(letra);
					letra.selected = true;
					
					if(getCantidadDeCeldasOcupadas()>=18 && selectedLetters.Count>longitudMaxima){
						longitudMaxima = selectedLetters.Count;
						tiempoUltimaSeleccion = Time.realtimeSinceStartup;
					}
					
					
					comprobarPalabraValida();
				}
				
			}
		}
		
	}
	
	public void barraPulsada(){
		if(status != (int)Status.Started) return;
		Debug.Log ("BARRA PULSADA");
		musicIndex = 0;
		if(barButton.esVerde && hieloActivado){
			crearExplosionHielo();
			audio.Stop ();
		}
		if(hieloActivado)
			audio.Stop();
		hieloActivado = false;
		timerHielo.StopCountDown();
		
		if(barButton.esVerde){
			if(!GlobalData.Instance.IS_SINGLE_PLAYER){
				SoundManager.Instance.SM.PlaySound(correctSound);
			}else{
				SoundManager.Instance.SM.PlaySound(correctSound);
			}
			int length = selectedLetters.Count;		
			deleteSelected();
			barButton.setRojo();
			isCorrect = false;
			if(estaTableroVacio()){
				mostrarPerfect();
				contadorPerfects+=5;
			}
			if(length == longitudPalabras){
				longitudMaxima = 0;
				contadrMission++;	
				
				Debug.Log("palabras a conseguir: "+ numPalabrasAConseguir+", contador: "+contadrMission);
				if(contadrMission == numPalabrasAConseguir){
					misionCompletada();
				}
			}
		}else{
				SoundManager.Instance.SM.PlaySound(wrongSound);
				if(wordFromSelectedLetters().Length>0 && wordFromSelectedLetters().Length !=longitudPalabras)
					if(!GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
						ingameUI.ShowErrorMessage();
				
				if(selectedLetters.Count>0 && !GlobalData.Instance.IS_SINGLE_PLAYER){
					gameOver();
					return;
				}else
					unselectSelected();
		}
		barText.text = string.Empty;
	}
	
	void mostrarPerfect(){
		if(GlobalData.Instance.CAMBIOS_APROBADOS){
			perfectTime = Time.realtimeSinceStartup;
			showPerfect = true;
		}
	}
	
	void unselectSelected(){
		foreach(Letra l in selectedLetters){
			l.setAzul();
		}
		selectedLetters.Clear();
	}
	
	private void crearExplosionHielo(){
		foreach(Letra l in selectedLetters){
			GameObject bum = (GameObject)Instantiate(iceExplosion, l.gameObject.transform.position, Quaternion.Euler(-90, 0,0));
			Destroy(bum, 1f);
		}
	}

	private void crearExplosionFuego(){
		foreach(Letra l in selectedLetters){
			GameObject bum = (GameObject)Instantiate(fireExplosion, l.gameObject.transform.position-new Vector3(0,0,l.gameObject.transform.localScale.z), Quaternion.Euler(-90, 0,0));
			Destroy(bum, 1.8f);
		}
	}
	
	private void deleteSelected(){
		Debug.Log("Borrar Pulsado");
		foreach(Letra l in selectedLetters){
			if(l.fila == -1 || l.columna == -1){
				createNewActualLetter();
				Destroy(l.gameObject);
				continue;
			}
			letras[l.fila, l.columna] = null;
			Destroy(l.gameObject);
		}	
		selectedLetters.Clear();
		
		int count = 0;
		
		for(int j=0; j<6; j++){
			for(int i=0; i<6; i++){
				if(letras[i,j] == null){
					count++;
					continue;
				}
				if(i>0 && count>0){
					Letra l = letras[i,j];
					letras[l.fila, j] = null;
					Vector3 pos1 = l.transform.position;
					Vector3 posTemp = positions[i-count, j];
					Vector3 pos2 = new Vector3(posTemp.x, posTemp.y , posTemp.z);
					iTween.MoveTo(l.gameObject, pos2, 0.3f);
					l.fila = i-count;
					letras[i-count, j] = l;
				}
			}
			count = 0;
		}
	}
	
	public void botonPulsado(string idBoton){
			if(idBoton.Equals("drop")){
				if(status != (int)Status.Started) return;
				
				SoundManager.Instance.SM.PlaySound(dropSound);
				
				dropPulsada();
		}else if(idBoton.Equals("fuego")){
			if(status != (int)Status.Started || contadorFuego<1 && ! GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				SoundManager.Instance.SM.PlaySound(noPowerSound);
				return;
			}
			
			SoundManager.Instance.SM.PlaySound(btnFuegoSound);	
			
			contadorFuego--;
			unselectSelected();
			for(int i = 0; i< 6; i++){
				if(letras[0,i] != null){
					selectedLetters.Add(letras[0,i]);
				}
			}
			crearExplosionFuego();
			deleteSelected();
		}else if(idBoton.Equals("tiempo")){
			if(status != (int)Status.Started || tiempoActivado || contadorTiempo<1 && ! GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				SoundManager.Instance.SM.PlaySound(noPowerSound);
				return;
			}
			ingameUI.KillErrorMessage();
			ingameUI.ShowReloj();
			SoundManager.Instance.SM.PlaySound(btnTiempoSound);	
			contadorTiempo--;
			timerTiempo.Initialize(timePoderTiempo);
			timerTiempo.StartCountDown();
			tiempoActivado = true;
			speed = 0.5f*ratioSpeed;
		}
		else if(idBoton.Equals("hielo")){
			if(status != (int)Status.Started || hieloActivado || contadorHielo<1 && ! GlobalData.Instance.IS_SINGLE_PLAYER)
			{
				SoundManager.Instance.SM.PlaySound(noPowerSound);
				return;
			}
			
			SoundManager.Instance.SM.PlaySound(btnHieloSound);	
			contadorHielo--;
			
			timerHielo.Initialize(timePoderHielo);
			timerHielo.StartCountDown();
			hieloActivado = true;
		}
		else if(idBoton.Equals("closeMission")){
			totalLetras = 0;
			ingameUI.gameObject.SetActive(true);
			if(ingameUI.barraAnswer == null)
				ingameUI.Initialize();
			
			if(!GlobalData.Instance.IS_SINGLE_PLAYER)
				calcularVelocidad();
			
			
			Debug.Log("SHOW MISSION "+ missionIndex+", "+longitudPalabras);
			
			createNewActualLetter();
			missionButton.transform.position = new Vector3(0, 0, -100);
			status = (int)Status.Started;
		}else if(idBoton.Equals("removeLast")){
			removeLastSelectedLetter();
			return ;
		}
		
	}
	
	private void removeLastSelectedLetter(){
		if(selectedLetters.Count>0){
			if(musicIndex-1<0)
				SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex], 0.8f);
			else
				SoundManager.Instance.SM.PlaySound(correctSounds[musicIndex--], 0.8f);
			Letra l = (Letra)selectedLetters[selectedLetters.Count-1];
			
			l.setAzul();
			
			selectedLetters.Remove(l);
			comprobarPalabraValida();
		}
	}
	
	private void resetSpeed(){
		tiempoActivado=false;
		if(!GlobalData.Instance.IS_SINGLE_PLAYER)
			calcularVelocidad();
		else
			speed =  PlayerPrefs.GetFloat("singleSpeed")/7f*ratioSpeed;
	}
	
	private void dropPulsada(){
		for(int i=0; i<6; i++){
			if(letras[i,actualLetter.columna] == null){
				Vector3 pos1 = actualLetter.transform.position;
				Vector3 pos2 = positions[i, actualLetter.columna];
				pos1.x = pos2.x;
				pos1.y = pos2.y;
				iTween.MoveTo(actualLetter.gameObject, pos1, 0.5f);
				actualLetter.fila = i;
				letras[i, actualLetter.columna] = actualLetter;
				
				createNewActualLetter();
				return;
			}
		}
	}

	private IEnumerator Shake(float time){
		yield return new WaitForSeconds(time);
		
		CCameraShake cameraShake = GameObject.FindWithTag("MainCamera").GetComponent("CCameraShake") as CCameraShake;
		cameraShake.Shake(0.02f, 0.003f);
	}
	
	
	public string wordFromSelectedLetters(){
		if(selectedLetters == null)
			return string.Empty;
				
		string s = string.Empty;
		
		foreach(Letra l in selectedLetters)
			s += l.letra;
		
		return s;
	}
	
	private void comprobarPalabraValida(){
		
		string s = wordFromSelectedLetters();		
		barText.text = s;
		bool wordValid = dbManager.existsWord(s);
		
		//Si la palabra tiene las letras justas y es valida
		if(s.Length != longitudPalabras || !wordValid){
			
			foreach(Letra l in selectedLetters){
				
				if(GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME){
					if(globalPalabraValida){
						l.setVerde();
					}else{
						l.setRojo();
					}
				}else{
					l.setRojo();
				}
			}
			
			if(GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME){
				if(globalPalabraValida){
					barButton.setVerde();
				}else{
					barButton.setRojo();
				}
			}else{
				barButton.setRojo();
			}
			
			isCorrect = false;
			isCorrect =false;
		}else{
			
			totalLetras+=selectedLetters.Count;
			
			foreach(Letra l in selectedLetters){
				l.setVerde();
			}
			
			barButton.setVerde();
			isCorrect = true;
			
		}
		
		// The studio's automatic selection (CO_Aut_SelectWord) submits the word itself.
		if(isCorrect && !GlobalData.Instance.IS_SINGLE_PLAYER) barraPulsada();
	}
	
	public void BeginNewRound(bool win){
		 
		if(demoRounds>=totalMissions){
			MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Demo_Launcher");
			return;
		}
		
		if(!win)
			vaciarTablero();
		
		
		
		
		if(GlobalData.Instance.IS_DEMO){
			numPalabrasAConseguir = missionCantidad[demoRounds];
			longitudPalabras = missionLongitud[demoRounds];
			demoRounds++;
			missionIndex = demoRounds;
			Debug.Log ("ENTRA AQUI " + missionIndex);
		}else if(GlobalData.Instance.gameType == GameType.Torneo){
			
			numPalabrasAConseguir = missionCantidad[DailyInfo.Instance.infoTorneo.letrisRounds];
			longitudPalabras = missionLongitud[DailyInfo.Instance.infoTorneo.letrisRounds];
			missionIndex = DailyInfo.Instance.infoTorneo.letrisRounds;
			DailyInfo.Instance.infoTorneo.letrisRounds++;
			DailyInfo.Instance.SaveInfoTorneo();
			
		}else if(GlobalData.Instance.gameType== GameType.Concurso){
			
			timerConcursante.StopCountDown();
			timerConcursante.Initialize(tiempoConcursante);
			timerConcursante.StartCountDown();
			string[] info = DailyInfo.Instance.tableInfo.Split("#"[0]);
			numPalabrasAConseguir = int.Parse(info[0]);
			longitudPalabras = int.Parse(info[1]);
			letrasAMostrar = info[2];
			indexLetras = 0;
			missionIndex = DailyInfo.Instance.idRonda-1;
			
			infoRetriever.Initialize();			
		}
		
		
		
		startGame();
		
		audio.PlayOneShot(newRoundSound);
	}
	
	public void llenarTableroConLetras(string tablero){

		if(tablero == null || tablero.Length <1) return;
		Debug.Log("Tablero: "+tablero);
		
		for(int j=0; j<6; j++){
			for(int i=0; i<6; i++){
				if(tablero[i*6+j]!= '0'){
					Letra l;
					if(tablero[i*6+j]>200){
						l = createCubeWithLetter("ñ");
					}else{
						l = createCubeWithLetter(tablero[i*6+j].ToString());
					}
					letras[i,j] = l;
					l.fila = i;
					l.columna = j;
					l.transform.position = positions[i, j];
				}
			}
		}
	}
	
	string getEstadoTablero(){
		StringBuilder building = new StringBuilder();
		selectedLetters.Clear();
		for(int i=0; i<6; i++){
			for(int j=0; j<6; j++){
				if(letras[i,j] != null){
					Letra l = letras[i,j];
					building.Append(l.letra);
				}else{
					building.Append("0");
				}
			}
		}
		return building.ToString();
	}
	
	
	// Update is called once per frame
	void Update () {
		if(numPalabrasAConseguir-contadrMission<0 && status != (int)Status.ShowinMission){
			misionCompletada();
		}
		
		if(timerHielo.isTimerActive && timerHielo.ended && hieloActivado){
			timerHielo.StopCountDown();
			hieloActivado = false;
		}
		if(status  == (int)Status.Loading || status == (int)Status.ShowinMission|| status == (int)Status.GameOver || hieloActivado  || estaEnPausa) return;
		if(timerTiempo.isTimerActive && timerTiempo.ended && tiempoActivado){
			timerTiempo.StopCountDown();
			resetSpeed();
		}
		if(!GlobalData.Instance.IS_DEMO && GlobalData.Instance.gameType == GameType.Concurso && timerConcursante.isTimerActive && timerConcursante.ended && !countDownStarted){
			countDownStarted = true;
			StartCoroutine("StartCountDown");
		}else if(outOfTimeByPlayer){
			gameOver();
		}
		
		string k = GlobalData.Instance.GetInterfaceValue("msg_level_letris_ingame");
		k= k.Replace("XXX",(numPalabrasAConseguir-contadrMission).ToString());
		k= k.Replace("YYY",longitudPalabras.ToString());
		textoMision = k;
		if(actualLetter == null) return;
		
		Vector3 pos = actualLetter.transform.position;
		pos.y -= speed*Time.deltaTime;
		
		if(Time.realtimeSinceStartup - tiempoUltimaSeleccion>tiempoEspera){
			actualLetter.transform.position = pos;
		}
		
		int fila = getFilaDeActualLetter();
		
		if(fila==-1) return; // La actual letter aun no llegado a su posicion
		else if(fila==-2){
			//Aqui se hay pegado la actualLetter a la 1ª fila
			actualLetter.transform.position = positions[0, actualLetter.columna];
			actualLetter.fila = 0;
			
			letras[actualLetter.fila, actualLetter.columna] = actualLetter;
			SoundManager.Instance.SM.PlaySound(fila2Sound);
			createNewActualLetter();
			return;
		}else{
			
			if(letras[fila, actualLetter.columna] != null){
				actualLetter.fila = fila+1;
				letras[actualLetter.fila, actualLetter.columna] = actualLetter;
				actualLetter.transform.position = positions[actualLetter.fila, actualLetter.columna];
				if(actualLetter.fila<2)
					SoundManager.Instance.SM.PlaySound(fila2Sound);
				else if(actualLetter.fila>1 && actualLetter.fila<4)
					SoundManager.Instance.SM.PlaySound(fila4Sound);
				else
					SoundManager.Instance.SM.PlaySound(fila6Sound,0.5f);
				createNewActualLetter();
			}
		}
	}
	
	private int getFilaDeActualLetter(){
		
		for(int i=0; i<6; i++){
			if(actualLetter.transform.position.y > positions[i, 0].y){
				if(actualLetter.transform.position.y < positions[i, 0].y+cubeHeight){
					return i;
				}
			}
		}
		
		if(actualLetter.transform.position.y < positions[0, 0].y) return -2;
		
		return -1;
	}
	
	private void startGame(){
		
		showPerfect = true;
		longitudMaxima = 0;
		status = (int)Status.Started;
		
		barButton.setRojo();
		isCorrect = false;
		showMisionActual();
	}
	
	IEnumerator showBlackScreenAfter2Seconds(){
		yield return new WaitForSeconds(2);
			Application.LoadLevel("Single_Game");
	}
	
	private void misionCompletada(){
		
		
		if(GlobalData.Instance.IS_SINGLE_PLAYER){
			PlayerPrefs.SetString("tUltimasLetras", getEstadoTablero());
			Destroy(actualLetter.gameObject);
			actualLetter = null;
			CancelInvoke();
			status = (int)Status.ShowinMission;
			Debug.Log (getEstadoTablero());
			
			StartCoroutine(showBlackScreenAfter2Seconds());
		}else{
			if(!GlobalData.Instance.IS_SINGLE_PLAYER)
				SoundManager.Instance.SM.PlaySound(correctSound);
			Debug.Log ("PASO 1");
			ingameUI.KillErrorMessage();
			Debug.Log ("PASO 2");
			if(GlobalData.Instance.IS_DEMO){
				secretLettersDemo[demoRounds-1] = true;
				if(demoRounds >= totalMissions){
					PlayerPrefs.SetString("secretDemoWord", secretWordDemo);
					PlayerPrefs.SetString("secretDemoWordFormatted", GetDemoSecretWord());
					PlayerPrefs.Save();
					Application.LoadLevel("Final_Game");
					return;
				}
			}else if(GlobalData.Instance.gameType == GameType.Concurso){
				timerConcursante.StopCountDown();
				StopCoroutine("StartCountDown");
				DailyInfo.Instance.infoConcurso.AddSecretLetter(DailyInfo.Instance.idRonda-1);
				if(GlobalData.Instance.CAMBIOS_APROBADOS){
					
					DailyInfo.Instance.addPuntosConcurso(10+totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects);
					DailyInfo.Instance.infoConcurso.puntuacionLetris+=10+totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects;
				}else{
					DailyInfo.Instance.addPuntosConcurso(10+totalLetras);
					DailyInfo.Instance.infoConcurso.puntuacionLetris+=10+totalLetras;
				}
				DailyInfo.Instance.infoConcurso.ComputeScore(false);
				StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
				DailyInfo.Instance.infoConcurso.letrasUltimoLetris = getEstadoTablero();
				
				DailyInfo.Instance.infoConcurso.firePowers= contadorFuego;
				DailyInfo.Instance.infoConcurso.icePowers = contadorHielo;
				DailyInfo.Instance.infoConcurso.timePowers= contadorTiempo;
				DailyInfo.Instance.setFuegosConcurso(contadorFuego);
				DailyInfo.Instance.setHielosConcurso(contadorHielo);
				DailyInfo.Instance.setTiemposConcurso(contadorTiempo);
				
				DailyInfo.Instance.SaveInfoConcurso();
				DailyInfo.Instance.infoConcurso.ComputeScore(false);
				
			}else if(GlobalData.Instance.gameType == GameType.Torneo){
				DailyInfo.Instance.infoTorneo.AddSecretLetter(DailyInfo.Instance.infoTorneo.letrisRounds-1);
				Debug.Log ("RONDA: "+ DailyInfo.Instance.infoTorneo.letrisRounds);
				if(GlobalData.Instance.CAMBIOS_APROBADOS){
					
				DailyInfo.Instance.infoTorneo.puntuacionLetris+=10+totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects;
				DailyInfo.Instance.infoTorneo.ComputeScore(false);
				DailyInfo.Instance.setPuntosLetrisTorneo(10+totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects, DailyInfo.Instance.infoTorneo.letrisRounds);
				
				}else{
					DailyInfo.Instance.infoTorneo.puntuacionLetris+=10+totalLetras;
					DailyInfo.Instance.infoTorneo.ComputeScore(false);
				DailyInfo.Instance.setPuntosLetrisTorneo(10+totalLetras, DailyInfo.Instance.infoTorneo.letrisRounds);
				
				}
				DailyInfo.Instance.sendTournamentResult();
				DailyInfo.Instance.infoTorneo.letrasUltimoLetris = getEstadoTablero();
				PlayerPrefs.SetInt("tFuegot", contadorFuego);
				PlayerPrefs.SetInt("tHielot", contadorHielo);
				PlayerPrefs.SetInt("tTiempot", contadorTiempo);
				DailyInfo.Instance.SaveInfoTorneo();
			}else if(GlobalData.Instance.gameType == GameType.Entrenamiento){
				
				PlayerPrefs.SetInt("puntosTemp", 10+totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects);
				PlayerPrefs.SetInt("tFuego", contadorFuego);
				PlayerPrefs.SetInt("tHielo", contadorHielo);
				PlayerPrefs.SetInt("tTiempo", contadorTiempo);
				PlayerPrefs.SetString("tUltimasLetras", getEstadoTablero());
				PlayerPrefs.SetInt("tWin", 1);
			}
			contadrMission=0;
			
			
			Destroy(actualLetter.gameObject);
			actualLetter = null;
			CancelInvoke();
			
			status = (int)Status.ShowinMission;		
			
			
			if(GlobalData.Instance.IS_DEMO){
				win = true;
				numPalabrasAConseguir = missionCantidad[demoRounds];
				longitudPalabras = missionLongitud[demoRounds];
				ingameUI.Destroy();
				ingameUI.exitWindow.Destroy();
				ingameUI.gameObject.SetActive(false);
				levelClearedDemo.gameObject.SetActive(true);
				levelClearedDemo.Initialize(true);
				this.gameObject.SetActive(false);
			}else{
				if(GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda>6){
						MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Final_Game");
				}
				else{
						MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");
				}
				loading = true;
			}
		}
	}
	
	private void showMisionActual(){
		status = (int)Status.ShowinMission;
		Debug.Log ("ShowMIssionActual");
		botonPulsado("closeMission");
	}
	
	IEnumerator vaciadarConEspera(){
		yield return new WaitForSeconds(1f);
		vaciarTablero();
	}

	public void SendPublicInput(string mensaje){
		StartCoroutine(SendInput(mensaje));
	}
	
	IEnumerator SendInput(string m){
		WWWForm form = new WWWForm();
		form.AddField("numJugador", "1");
		form.AddField("texto", m);
		form.AddField("OK","OK");
		
		WWW call = new WWW(GlobalData.Instance.PullingServer+"fenlavia_sendcommand.php",form);
		yield return call;	
	}
	
	
	private void gameOver(){
		
		// In the studio a lost round goes back to the splash, as a finished mission does.
		if(GlobalData.Instance.IS_SINGLE_PLAYER){
			status= (int)Status.GameOver;
			CancelInvoke();
			StartCoroutine(showBlackScreenAfter2Seconds());
			return;
		}
		if(GlobalData.Instance.gameType == GameType.Concurso){
			if(GlobalData.Instance.CAMBIOS_APROBADOS){
				
				DailyInfo.Instance.addPuntosConcurso(totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects);
				DailyInfo.Instance.infoConcurso.puntuacionLetris+=totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects;
			}
			else{
				
				DailyInfo.Instance.addPuntosConcurso(totalLetras);
				DailyInfo.Instance.infoConcurso.puntuacionLetris+=totalLetras;
				
			}
			
			DailyInfo.Instance.infoConcurso.ComputeScore(false);
			StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
		}else if(GlobalData.Instance.gameType == GameType.Torneo){
			Debug.Log ("RONDA: "+ DailyInfo.Instance.infoTorneo.letrisRounds);
			
			if(GlobalData.Instance.CAMBIOS_APROBADOS){
				
			DailyInfo.Instance.infoTorneo.puntuacionLetris+=totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects;
			DailyInfo.Instance.infoTorneo.ComputeScore(false);
				DailyInfo.Instance.setPuntosLetrisTorneo(totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects, DailyInfo.Instance.infoTorneo.letrisRounds);
			}else{
				DailyInfo.Instance.infoTorneo.puntuacionLetris+=totalLetras;
				DailyInfo.Instance.infoTorneo.ComputeScore(false);
				DailyInfo.Instance.setPuntosLetrisTorneo(totalLetras, DailyInfo.Instance.infoTorneo.letrisRounds);
			}
			DailyInfo.Instance.sendTournamentResult();
		}else if(GlobalData.Instance.gameType== GameType.Entrenamiento){
			UnityEngine.PlayerPrefs.SetInt("puntosTemp", totalLetras+contadorFuego+contadorHielo+contadorTiempo+contadorPerfects);
		}
		barText.text = string.Empty;
		longitudMaxima=0;
		status= (int)Status.GameOver;
		CancelInvoke();
		
		Debug.Log("Game Over");
		int letrasPerdidas = contadrMission;
		contadrMission = 0;
		ingameUI.KillErrorMessage();
		status= (int)Status.GameOver;
		
		Debug.Log ("PIERDE NIVEL Y BORRA");
		timerConcursante.StopCountDown();
		StopCoroutine("StartCountDown");
		
		if(GlobalData.Instance.IS_DEMO){
			if(demoRounds >= totalMissions){
				PlayerPrefs.SetString("secretDemoWord", secretWordDemo);
				PlayerPrefs.SetString("secretDemoWordFormatted", GetDemoSecretWord());
				PlayerPrefs.Save();
				Application.LoadLevel("Final_Game");
				return;
			}
		}else if(GlobalData.Instance.gameType == GameType.Concurso){
			DailyInfo.Instance.infoConcurso.puntuacionLetris += letrasPerdidas*longitudPalabras;
			DailyInfo.Instance.infoConcurso.ComputeScore(false);
			StartCoroutine(DailyInfo.Instance.SendResultsConcurso());
			DailyInfo.Instance.infoConcurso.letrasUltimoLetris = string.Empty;
			
			DailyInfo.Instance.infoConcurso.firePowers= contadorFuego;
			DailyInfo.Instance.infoConcurso.icePowers = contadorHielo;
			DailyInfo.Instance.infoConcurso.timePowers= contadorTiempo;
			
			DailyInfo.Instance.setFuegosConcurso(contadorFuego);
			DailyInfo.Instance.setHielosConcurso(contadorHielo);
			DailyInfo.Instance.setTiemposConcurso(contadorTiempo);
			
			DailyInfo.Instance.SaveInfoConcurso();
		}else if(GlobalData.Instance.gameType == GameType.Torneo){
			
			DailyInfo.Instance.infoTorneo.puntuacionLetris += letrasPerdidas*longitudPalabras;
			DailyInfo.Instance.infoTorneo.ComputeScore(false);
			DailyInfo.Instance.infoTorneo.letrasUltimoLetris = string.Empty;
			PlayerPrefs.SetInt("tFuegot", contadorFuego);
			PlayerPrefs.SetInt("tHielot", contadorHielo);
			PlayerPrefs.SetInt("tTiempot", contadorTiempo);
			DailyInfo.Instance.SaveInfoTorneo();
		}else if(GlobalData.Instance.gameType == GameType.Entrenamiento){
			PlayerPrefs.SetInt("tFuego", contadorFuego);
			PlayerPrefs.SetInt("tHielo", contadorHielo);
			PlayerPrefs.SetInt("tTiempo", contadorTiempo);
			PlayerPrefs.SetString("tUltimasLetras", string.Empty);
			PlayerPrefs.SetInt("tWin", 0);
		}
		
		if(GlobalData.Instance.IS_DEMO){
			vaciarTablero();
			win = false;
			numPalabrasAConseguir = missionCantidad[demoRounds];
			longitudPalabras = missionLongitud[demoRounds];
			ingameUI.Destroy();
			ingameUI.exitWindow.Destroy();
			ingameUI.gameObject.SetActive(false);
			levelClearedDemo.gameObject.SetActive(true);
			levelClearedDemo.Initialize(false);
			this.gameObject.SetActive(false);
		}else{
		
			if(actualLetter != null)
				actualLetter.transform.position = new Vector3(100, 1000, 1000);
			SoundManager.Instance.SM.PlaySound(explotaSound);
			for(int i = 0; i < 6; i++){
				for(int x = 0; x < 6; x++){
					if(letras[i,x] != null){
						Letra l = letras[i,x];
						int signo =1;
						if(Random.Range(0,2)==1)
							signo = -1;
						float py = 5.5f + Random.Range(0.5f, 2f);
						
						signo =1;
						if(Random.Range(0,2)==1)
							signo = -1;
						float px = signo*Random.Range(0f, 0.2f);
						float zx = signo*(2.5f + Random.Range(0.5f, 2f));
						
						iTween.MoveBy(l.gameObject, new Vector3(px, py, 0), 10);
					}
				}
			}
			StartCoroutine(salirConEspera());
		}
	}
	
	IEnumerator salirConEspera(){
		yield return new WaitForSeconds(1f);
		vaciarTablero();
		if(GlobalData.Instance.gameType == GameType.Concurso && DailyInfo.Instance.idRonda>6){
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Final_Game");
		}
		else{
				MyScreenOrientation.Instance.Orientation.ChangeToPortrait("Power_Selector");
		}
		loading = true;
	}
	
	void GoToFinalScreen(){
		
	}
	
	public void vaciarTablero(){
		
		if(selectedLetters == null)
			return;
		
		if(actualLetter){
			Destroy(actualLetter.gameObject);		
		}
		
		selectedLetters.Clear();
		for (int j=0; j<6;j++){
			for(int i=0; i<6; i++){
				if(letras[i,j] != null){
					Letra l = letras[i,j];
					Destroy(l.gameObject);
					letras[i,j] = null;
				}
			}
		}
		
		barText.text = string.Empty;
		barButton.setRojo();
		isCorrect = false;
	}
	
	private bool estaFilaOcupada(int fila){
		for(int i=0; i<6; i++){
			if(letras[fila,i] == null)
				return false;
		}
		return true;
	}
	
	public void createNewActualLetter(){
		if(!tiempoActivado && !hieloActivado){
			resetSpeed();
			if(estaFilaOcupada(4)){
				speed *= 0.6f;
			}else	if(estaFilaOcupada(3)){
				speed *= 0.8f;
			}
		}
		
		int col=-1;
		int fil=-1;
		for(int i=0; i<6; i++){
			for(int j=0; j<6; j++){
				if(letras[i,j] == null){
					fil = i;
					col = j;
					i=6;
					break;
				}
			}
		}
		
		if(fil==-1){
			gameOver();
			return;
		}
		if(GlobalData.Instance.IS_DEMO){
			actualLetter = createCubeWithLetter(getRandomLetter());
		}else if(GlobalData.Instance.gameType == GameType.Concurso){
			if(letrasAMostrar[indexLetras]>200){
				
				actualLetter = createCubeWithLetter("ñ");
			}else{
				actualLetter = createCubeWithLetter(letrasAMostrar[indexLetras].ToString());
			}
			indexLetras++;
			if(indexLetras>=letrasAMostrar.Length)
				indexLetras = 0;
		}else{
			actualLetter = createCubeWithLetter(getRandomLetter());
		}
		actualLetter.columna = col;
		actualLetter.fila = -1;
		
		Vector3 pos = positions[fil, col];
		pos.y = 2;
		actualLetter.transform.position = pos;
	}
	
	
	
	private int ReturnNumLettersToAdd(){
		int cont =0;
		for(int j=0;j<6;j++){
			for(int i=0;i<6;i++){
				if(letras[i,j]!= null) cont++;
			}
		}
		if(GlobalData.Instance.IS_DEMO)
			return 0;
		else if(GlobalData.Instance.gameType == GameType.Concurso){
			if(cont - fichasLeftConcursante >0)
				return cont- fichasLeftConcursante;
			else
				return 0;
		}else
			return 36 - cont;
	}

	void CalculateYScale(){
		float alturaLibre = Screen.width-TextureManager.Instance.barra_v_down.height-TextureManager.Instance.barra_v_up.height;
		Letra l = (Letra)Instantiate(letterCube);
		float altura0 = BoundsToScreenRect(l.gameObject.renderer.bounds).height;
		float alturaNecesaria = alturaLibre/10.354518f;
		float yini = 1.3333334f;
		
		float ratioActual = (float)Screen.height/(float)Screen.width;
		float variation = ratioActual/yini - 1; 
			y_scale = 0.4f*variation + 0.5f;
			letter_y_scale = letter_y_scale/(variation+1);
		
		
		Destroy(l.gameObject);
	}

	private void initPositions(){
		Letra l = (Letra)Instantiate(letterCube);
		Vector3 pos =  Camera.main.ScreenToWorldPoint(new Vector3(Screen.width*0.5f, (TextureManager.Instance.barra_v_down.height-TextureManager.Instance.barra_v_down.height*0.1f), 2.5f));
		
		
		CChangeTexture chT =l.gameObject.GetComponent ("CChangeTexture") as CChangeTexture; 
		chT.ChangeScale(y_scale, letter_y_scale);
		float xlength = l.renderer.bounds.size.x;
		cubeHeight = l.renderer.bounds.size.y;
		
		float xPos = pos.x - xlength*2.5f;
		float yPos = pos.y + cubeHeight*0.66f;
		
		pos.x = xPos;
		pos.y = yPos;
		pos.z = pos.z;
		
		positions = new Vector3[6,6];
		letras = new Letra[6,6];

		for(int i=0; i<6; i++){
			for(int j=0; j<6; j++){
				if(i==1 && j==1){
					Vector3 pos1 = pos;
					pos1.z -=1;
					meteoro.transform.localScale = new Vector3(meteoro.transform.localScale.x*0.2f, meteoro.transform.localScale.y*0.2f, meteoro.transform.localScale.z*0.2f);
					pos1.x -= 0.3f;
					meteorStartPosition = pos1;
					pos1.x+=400.8f;
					meteoro.transform.position = pos1;
				}
				positions[i,j] = pos;
				letras[i,j] = null;
				pos.x += l.renderer.bounds.size.x;
				}
			pos.x = xPos;
			pos.y += cubeHeight;
		}
		Debug.Log ("Longitud:" + (pos.y - yPos));

		Destroy(l.gameObject);
	}
	
	
	private Letra createCubeWithLetter(string letter){
		Letra l = (Letra)Instantiate(letterCube);
		
		CChangeTexture chT =l.gameObject.GetComponent ("CChangeTexture") as CChangeTexture; 
		chT.ChangeScale(y_scale, letter_y_scale);
		
		letter = letter.ToLower();
		
		string letraa = letter;
		int index = letraa.ToCharArray()[0] - 97;
		if(index>26)index = 26;
		
		l.letraPlane.renderer.material = TextureManager.Instance.letterMaterials[index];
		l.letraPlane.renderer.material.color = Color.white;
		
		l.letra = letter;
		return l;
	}
	
	private struct LetterStruct{
		public int start; 
		public int end; 
		public string letra;
		
		public LetterStruct(int s, int e,string l) {
			start = s;
			end = e;
			letra = l; 
		}
		
	}
	
	private bool esVocal(string l){
		return l.Equals("A") || l.Equals("O") || l.Equals("E") ||l.Equals("I") || l.Equals("U");
	}
	
	private string getRandomLetter(){
		ArrayList letters = new ArrayList(27);
		LetterStruct letter;
		
		letter = new LetterStruct(0, 1253, "A");
		letters.Add(letter);
		letter = new LetterStruct(1253, 1395, "B");
		letters.Add(letter);
		letter = new LetterStruct(1395, 1863, "C");
		letters.Add(letter);
		letter = new LetterStruct(1863, 2449, "D");
		letters.Add(letter);
		letter = new LetterStruct(2449, 3817, "E");
		letters.Add(letter);
		letter = new LetterStruct(3817, 3886, "F");
		letters.Add(letter);
		letter = new LetterStruct(3886, 3987, "G");
		letters.Add(letter);
		letter = new LetterStruct(3987, 4057, "H");
		letters.Add(letter);
		letter = new LetterStruct(4057, 4682, "I");
		letters.Add(letter);
		letter = new LetterStruct(4682, 4726, "J");
		letters.Add(letter);
		letter = new LetterStruct(4726, 4727, "K");
		letters.Add(letter);
		letter = new LetterStruct(4727, 5224, "L");
		letters.Add(letter);
		letter = new LetterStruct(5224, 5539, "M");
		letters.Add(letter);
		letter = new LetterStruct(5539, 6140, "N");
		letters.Add(letter);
		letter = new LetterStruct(6140, 6210, "Ñ");
		letters.Add(letter);
		letter = new LetterStruct(6210, 7078, "O");
		letters.Add(letter);
		letter = new LetterStruct(7078, 7329, "P");
		letters.Add(letter);
		letter = new LetterStruct(7329, 7417, "Q");
		letters.Add(letter);
		letter = new LetterStruct(7417, 8104, "R");
		letters.Add(letter);
		letter = new LetterStruct(8104, 8902, "S");
		letters.Add(letter);
		letter = new LetterStruct(8902, 9365, "T");
		letters.Add(letter);
		letter = new LetterStruct(9365, 9758, "U");
		letters.Add(letter);
		letter = new LetterStruct(9758, 9848, "V");
		letters.Add(letter);
		letter = new LetterStruct(9848, 9850, "W");
		letters.Add(letter);
		letter = new LetterStruct(9850, 9872, "X");
		letters.Add(letter);
		letter = new LetterStruct(9872, 9962, "Y");
		letters.Add(letter);
		letter = new LetterStruct(9962, 10000, "Z");
		letters.Add(letter);
		
		int rnd = Random.Range(0, 10000);
		foreach(LetterStruct ls in letters){
			
			if(rnd >=ls.start && rnd < ls.end){
				
				if(esVocal(ls.letra)){
					numeroDeConsonantesSeguidos = 0;
				}
				else{
					numeroDeConsonantesSeguidos++;
				}
				if(numeroDeConsonantesSeguidos>=5){
					return getRandomLetter();
				}
				return ls.letra;
			
			}
		}
		return "A";
	}
	
	private IEnumerator StartCountDown(){
		while(extraSecs< 2){
			audio.PlayOneShot(audioBeep);
			extraSecs++;
			yield return new WaitForSeconds(1);
		}
		
		audio.PlayOneShot(audioBeep);
		outOfTimeByPlayer = true;
	}

	
	private IEnumerator HideErrorMessage(){
		
		if(caja_mensaje == null){
			caja_mensaje = UIStateSprite.create(atlas_1, "caja_mensaje_error.png",0,0);
			caja_mensaje.positionFromTop(0.1f);
			caja_mensaje.hidden=true;
		}
		
		
		
		yield return new WaitForSeconds(3);
		
		showErrorMessage = false;
		if(caja_mensaje != null){
			caja_mensaje.destroy();
			caja_mensaje = null;}
	}

	
	void OnGUI(){
		if(loading){
			GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), TextureManager.Instance.blackLayer);
			GUI.DrawTexture(new Rect(Screen.width/2f - TextureManager.Instance.logo.width/2, Screen.height/2f - TextureManager.Instance.logo.height/2, TextureManager.Instance.logo.width, TextureManager.Instance.logo.height), TextureManager.Instance.logo);
      		cargandoFont.fontSize = (int)(GlobalData.Instance.timerFontSize*0.7F);
			cargandoFont.alignment = TextAnchor.MiddleCenter;
			cargandoFont.normal.textColor = Color.white;
			GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.6f, Screen.width*0.6f, Screen.height*0.1f), "Cargando...", cargandoFont);
		}else{
			if(showErrorMessage){
			if(caja_mensaje != null){
				ttf.fontSize = GlobalData.Instance.buttonFontSize;
				string thisText = GlobalData.Instance.GetInterfaceValue("msg_error_word_length").Replace("XXX",longitudPalabras.ToString());
				GUI.Label(new Rect(caja_mensaje.position.x, -caja_mensaje.position.y, caja_mensaje.width, caja_mensaje.height),thisText,ttf);
				Debug.Log ("pinta co");
			}
		}
		}	
	}
	
	private string GetDemoSecretWord(){
		string final =  string.Empty;
		
		for(int i=0;i<6; i++){
			final += secretLettersDemo[i] ? secretWordDemo[i].ToString() : "?";
		}
		
		return final;
	}
	
	 public Rect BoundsToScreenRect(Bounds bounds) {
        // Get mesh origin and farthest extent (this works best with simple convex meshes)
        Vector3 origin = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
        Vector3 extent = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));
 
        // Create rect in screen space and return - does not account for camera perspective
        return new Rect(origin.x, Screen.height - origin.y, extent.x - origin.x, origin.y - extent.y);
    }
}

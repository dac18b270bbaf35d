/// <summary>
/// Lazily created shared instance holding a CWM_Tablero and a playing flag.
/// </summary>
public class WMTablero {
	/// <summary>
	/// Private, so only Instance can construct it.
	/// </summary>
	private WMTablero() { }
	static WMTablero instance = null;
	public CWM_Tablero Tablero { get; set; }
	public bool playing = true;

	public static WMTablero Instance {
		get {
			if(instance == null) {
				instance = new WMTablero();
			}
			return instance;
		}
	}
}

/// <summary>
/// Lazily created shared holder for the trains board and a playing flag, which starts true.
/// </summary>
public class TrainsTablero
{
	private TrainsTablero() { }
	static TrainsTablero instance = null;
	public CTrainsTablero Tablero { get; set; }
	public bool playing = true;

	public static TrainsTablero Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new TrainsTablero();
			}
			return instance;
		}
	}
}

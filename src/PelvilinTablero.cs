public class PelvilinTablero
{
	/// <summary>
	/// Private so Instance is the only source of this object.
	/// </summary>
	private PelvilinTablero(){}
	private static PelvilinTablero instance = null;
	
	/// <summary>
	/// Set by CPelvilinTablero.Start; stays null until then.
	/// </summary>
	public CPelvilinTablero tablero { get; set; }
	
	public static PelvilinTablero Instance
	{
		get
		{
			if(instance == null)
				instance = new PelvilinTablero();
			
			return instance;
		}
	}
}

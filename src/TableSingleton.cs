public class TableSingleton
{
	/// <summary>
	/// Private so Instance is the only source of this object.
	/// </summary>
	private TableSingleton(){}
	private static TableSingleton instance = null;
	
	/// <summary>
	/// The Letris board, set by TableManager.Start; stays null until then.
	/// </summary>
	public TableManager tablero { get; set; }
	
	public static TableSingleton Instance
	{
		get
		{
			if(instance == null)
				instance = new TableSingleton();
			
			return instance;
		}
	}
}

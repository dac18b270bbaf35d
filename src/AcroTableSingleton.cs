/// <summary>
/// Lazily creates one shared instance on first access to Instance, holding a caller-assigned
/// AcroTableManager.
/// </summary>
public class AcroTableSingleton
{
	private AcroTableSingleton(){}
	private static AcroTableSingleton instance = null;
	
	/// <summary>
	/// Stays null until some caller assigns it.
	/// </summary>
	public AcroTableManager tablero { get; set; }
	
	public static AcroTableSingleton Instance
	{
		get
		{
			if(instance == null)
				instance = new AcroTableSingleton();
			
			return instance;
		}
	}
}

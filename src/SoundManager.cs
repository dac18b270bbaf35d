public class SoundManager
{
	/// <summary>
	/// Private, so all callers share the single Instance.
	/// </summary>
	private SoundManager() { }
	static SoundManager instance = null;
	/// <summary>
	/// The boot scene's CSoundManager, set by its Start; it survives scene loads.
	/// </summary>
	public CSoundManager SM { get; set; }

	public static SoundManager Instance
	{
		get
		{
			// Created on first access, then reused.
			if(instance == null)
			{
				instance = new SoundManager();
			}
			return instance;
		}
	}
}

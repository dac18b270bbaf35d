using UnityEngine;

/// <summary>
/// The player's account, kept in PlayerPrefs and loaded when Instance is first read. An empty
/// idUser means no user is saved.
/// </summary>
public class UserInfo
{
	private static UserInfo instance = null;
	
	public string nickName = string.Empty;
	public string email = string.Empty;
	public string password = string.Empty;
	public string idUser = string.Empty;
	
	private UserInfo()
	{
		nickName = PlayerPrefs.GetString("nickName", string.Empty);
		email = PlayerPrefs.GetString("email", string.Empty);
		password = PlayerPrefs.GetString("password", string.Empty);
		idUser = PlayerPrefs.GetString("idUser", string.Empty);
	}
	
	public static UserInfo Instance
	{
		get
		{
			if(instance == null)
				instance = new UserInfo();
			
			return instance;
		}
	}
	
	public void Save()
	{
		PlayerPrefs.SetString("nickName", nickName);
		PlayerPrefs.SetString("email", email);
		PlayerPrefs.SetString("password", password);
		PlayerPrefs.SetString("idUser", idUser);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Logs out: empties the fields and removes the saved keys.
	/// </summary>
	public void Destroy()
	{
		nickName = string.Empty;
		email = string.Empty;
		password = string.Empty;
		idUser = string.Empty;
		PlayerPrefs.DeleteKey("nickName");
		PlayerPrefs.DeleteKey("email");
		PlayerPrefs.DeleteKey("password");
		PlayerPrefs.DeleteKey("idUser");
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Reads the registration reply "idUser#password", e.g. "42#k3x9" gives id 42 and password
	/// k3x9, and saves the new user under nick. A new user has no e-mail.
	/// </summary>
	public void SetNewUser(string reply, string nick)
	{
		string[] datos = reply.Split('#');
		nickName = nick;
		idUser = datos[0];
		password = datos.Length > 1 ? datos[1] : string.Empty;
		email = string.Empty;
		Save();
	}
}

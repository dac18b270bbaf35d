/*
 * Static bridge whose only real action is opening a URL with Application.OpenURL; the sharing
 * methods only log the text, and both availability checks return false.
 */
using UnityEngine;

public class IGUnityBridge
{

	public IGUnityBridge ()
	{
	}
	
	public static void openWeb(string url){
		
		Application.OpenURL(url);
		
	}
	
	public static void sendByTwitter(string text){
		Debug.Log(text);
	}
	
	public static bool isTwitterEnabled(){
		return false;
	}
	
	public static void sendByFacebook(string text){
		Debug.Log(text);
	}
	
	public static bool isFacebookEnabled(){
		return false;
	}

}

/*
 * Static analytics helpers that prefix paths with a fixed Ap_movil/android path and pass events
 * and page views to Google.analytics; the lazily created Instance has no fields of its own.
 */
using UnityEngine;

public class Game {

	private static Game instance = null;
	
	public static Game Instance{
		get{
			if(instance==null)
				instance = new Game();
			
			return instance;    
		}
	}
	
	public static void trackEvent(string page, string category, string action, string label,int value){
		
			string platform = "";
			platform ="android";
			// Both path arguments, page and category, are built under a fixed android prefix.
			Google.analytics.logEvent("/Ap_movil/"+platform+"/"+page,"/Ap_movil/"+platform+"/"+category, action,label,value);
		
		
	}	
	
	public static void trackPage(string page, string title){
		
			string platform = "";
			platform ="android";
			// Only the page path gets the prefix; the title is passed through unchanged.
			Google.analytics.logPageView("/Ap_movil/"+platform+"/"+page, title);
		
	}
}

using System.Collections.Generic;

/// <summary>
/// The game's billing listener: the shop and the training screens start purchases through
/// Instance; precios maps each sku to its price text once prices are known.
/// </summary>
public class StoreKitEventListener
{
	private static StoreKitEventListener instance = null;
	
	public string noads = "noads";
	public string pack1 = "pack1";
	public string pack2 = "pack2";
	public string pack3 = "pack3";
	public string pack4 = "pack4";
	public string idCompraLetris = "letris";
	public string idCompraMosaico = "mosaico";
	public string idCompraLaberinto = "laberinto";
	public string idCompraCaballos = "caballos";
	
	public Dictionary<string, string> precios = new Dictionary<string, string>();
	
	private StoreKitEventListener(){}
	
	public static StoreKitEventListener Instance
	{
		get
		{
			if(instance == null)
				instance = new StoreKitEventListener();
			
			return instance;
		}
	}
	
	public void buyAndroidItem(string sku)
	{
	}
	
	public void restoreAndroidPurchases()
	{
	}
}

using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;

/// <summary>
/// The game's billing listener: the shop and the training screens start purchases through
/// Instance; precios maps each sku to its price text once prices are known. A paid purchase is
/// granted here and storeDelegate (the shop, once opened) is told how each purchase ended.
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
	public IStoreDelegate storeDelegate;
	
	private StoreKitEventListener()
	{
		GoogleIABManager.queryInventorySucceededEvent += inventarioRecibido;
		GoogleIABManager.purchaseSucceededEvent += compraRealizada;
		GoogleIABManager.purchaseFailedEvent += compraFallida;
		restoreAndroidPurchases();
	}
	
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
		GoogleIAB.purchaseProduct(sku);
	}
	
	public void restoreAndroidPurchases()
	{
		GoogleIAB.queryInventory(new string[] { noads, pack1, pack2, pack3, pack4, idCompraLetris, idCompraMosaico, idCompraLaberinto, idCompraCaballos });
	}
	
	private void inventarioRecibido(List<GooglePurchase> compras, List<GoogleSkuInfo> productos)
	{
		foreach(GoogleSkuInfo producto in productos)
			precios[producto.productId] = producto.price;
		// Only items never consumed stay owned (no ads, unlimited training): granted again.
		foreach(GooglePurchase compra in compras)
			otorgar(compra.productId);
	}
	
	private void compraRealizada(GooglePurchase compra)
	{
		otorgar(compra.productId);
		if(storeDelegate != null)
			storeDelegate.compraFinalizadaConExito(true);
	}
	
	private void compraFallida(string error)
	{
		Debug.Log("Compra fallida: " + error);
		if(storeDelegate != null)
			storeDelegate.compraFinalizadaConExito(false);
	}
	
	private void otorgar(string sku)
	{
		// As the promo codes grant them: noads 1, the packs' retries, 100000000 training runs.
		if(sku == noads)
			PlayerPrefs.SetInt("noads", 1);
		else if(sku == pack1)
			sumarTokens(sku, 10);
		else if(sku == pack2)
			sumarTokens(sku, 125);
		else if(sku == pack3)
			sumarTokens(sku, 400);
		else if(sku == pack4)
			sumarTokens(sku, 2000);
		else if(sku == idCompraCaballos)
			GlobalData.Instance.setCantidadDeEntrenamientosCarrera(100000000);
		else if(sku == idCompraLaberinto)
			GlobalData.Instance.setCantidadDeEntrenamientosLaberinto(100000000);
		else if(sku == idCompraMosaico)
			GlobalData.Instance.setCantidadDeEntrenamientosMosaico(100000000);
		else if(sku == idCompraLetris)
			GlobalData.Instance.setCantidadDeEntrenamientosLetris(100000000);
		PlayerPrefs.Save();
	}
	
	private void sumarTokens(string sku, int num)
	{
		PlayerPrefs.SetInt("tokens", PlayerPrefs.GetInt("tokens") + num);
		// A retry pack is consumed, so it can be bought again.
		GoogleIAB.consumeProduct(sku);
	}
}

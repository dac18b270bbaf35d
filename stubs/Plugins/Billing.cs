// Stand-in for the Google Play in-app billing plug-in for Android (Prime31's GoogleIAB and its
// GoogleIABManager events), written from its caller here, StoreKitEventListener. The store lists
// its price for each known sku and answers every purchase unpaid (purchaseFailedEvent), as when
// the player cannot pay. Only a test's own call to PayNextPurchase makes the next purchase go
// through; neither the game nor the host calls it. Events are raised at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleSkuInfo
{
	public string productId, price;
}

public class GooglePurchase
{
	public string productId;
}

public static class GoogleIAB
{
	/// <summary>The store's listing (placeholder prices).</summary>
	static readonly Dictionary<string, string> listed = new Dictionary<string, string>
	{
		{ "noads", "0,89 €" }, { "pack1", "0,89 €" }, { "pack2", "1,79 €" }, { "pack3", "4,49 €" }, { "pack4", "8,99 €" },
		{ "letris", "1,79 €" }, { "mosaico", "1,79 €" }, { "laberinto", "1,79 €" }, { "caballos", "1,79 €" },
	};
	/// <summary>Paid purchases not consumed yet.</summary>
	static readonly List<string> owned = new List<string>();
	static bool payNext;

	/// <summary>For tests only: the next purchase is paid.</summary>
	public static void PayNextPurchase() { payNext = true; }

	/// <summary>Answers with the owned purchases and the listed skus among those asked for.</summary>
	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in skus)
		{
			if (listed.ContainsKey(sku)) infos.Add(new GoogleSkuInfo { productId = sku, price = listed[sku] });
			if (owned.Contains(sku)) purchases.Add(new GooglePurchase { productId = sku });
		}
		GoogleIABManager.RaiseInventory(purchases, infos);
	}

	public static void purchaseProduct(string sku)
	{
		bool paid = payNext && listed.ContainsKey(sku) && !owned.Contains(sku);
		payNext = false;
		Debug.Log("Billing: " + sku + (paid ? " paid" : " not paid"));
		if (!paid)
		{
			GoogleIABManager.RaiseFailed("Billing: " + sku + " was not paid");
			return;
		}
		owned.Add(sku);
		GoogleIABManager.RaiseSucceeded(new GooglePurchase { productId = sku });
	}

	/// <summary>Uses up a consumable purchase, so it can be bought again.</summary>
	public static void consumeProduct(string sku) { owned.Remove(sku); }
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void RaiseInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
	internal static void RaiseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void RaiseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
}

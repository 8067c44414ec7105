// Stand-in for the app store's billing plug-in. Asked to buy a product, it answers as the native
// plug-in does, by sending the listener object the outcome by method name: inAppProductNotFound("")
// for a product the store does not list, inAppPurchaseFailed(reason) when the player did not pay,
// inAppPurchaseSuccess(receipt) when paid. Nobody pays here: a purchase fails unless a test's own
// call, PayNextPurchaseForTest(), made the next one paid. The receipt is JSON (productId, orderId).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class InAppStore
{
	/// <summary>The products the store lists for the game.</summary>
	static readonly List<string> products = new List<string> { "oraiarift_theoracle_package" };
	static bool paid;

	public static void Purchase(string productID, GameObject listener)
	{
		if (!products.Contains(productID))
		{
			listener.SendMessage("inAppProductNotFound", string.Empty);
		}
		else if (!paid)
		{
			listener.SendMessage("inAppPurchaseFailed", "payment not made");
		}
		else
		{
			paid = false;
			listener.SendMessage("inAppPurchaseSuccess", "{\"productId\":\"" + productID + "\",\"orderId\":\"" + Guid.NewGuid().ToString("N") + "\"}");
		}
	}

	/// <summary>For tests only: the next purchase is paid.</summary>
	public static void PayNextPurchaseForTest() { paid = true; }
}

// Stand-in for the Google Play billing plugin: a purchase answers through the plugin's events;
// unpaid, so it fails unless a test sets testPaid.
using System;

public static class GooglePlayBilling {

	// Set only by a test: when true a purchase succeeds.
	public static bool testPaid = false;

	public static event Action<string> PurchaseSucceededEvent;
	public static event Action<string, string> PurchaseFailedEvent;

	public static void PurchaseProduct(string sku) {
		if (testPaid) {
			if (PurchaseSucceededEvent != null) PurchaseSucceededEvent(sku);
		} else {
			if (PurchaseFailedEvent != null) PurchaseFailedEvent(sku, "Purchase of " + sku + " was not paid");
		}
	}
}

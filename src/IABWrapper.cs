using UnityEngine;

/// <summary>
/// Bridges the game to the Google Play billing plugin. A successful purchase unlocks the full game.
/// </summary>
public class IABWrapper : MonoBehaviour {

	// handle to this class to call non-static methods
	public static IABWrapper instance;

	void Awake() {
		instance = this;
	}

	void OnEnable(){
		GooglePlayBilling.PurchaseSucceededEvent += PurchaseSucceeded;
		GooglePlayBilling.PurchaseFailedEvent += PurchaseFailed;
	}

	void OnDisable(){
		GooglePlayBilling.PurchaseSucceededEvent -= PurchaseSucceeded;
		GooglePlayBilling.PurchaseFailedEvent -= PurchaseFailed;
	}

	public void PurchaseProduct(string sku) {
		GooglePlayBilling.PurchaseProduct(sku);
	}

	// purchase went through, unlock the game
	void PurchaseSucceeded(string sku) {
		Debug.Log ("Purchase successful for SKU: " + sku);
		MonetizationManager.instance.BuyGameSuccessful();
	}

	// purchase failed, error along with the sku is returned
	void PurchaseFailed(string sku, string error) {
		Debug.LogError ("Purchase failed for SKU: " + sku + " because of: " + error);
	}
}

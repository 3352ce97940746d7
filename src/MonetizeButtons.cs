/*
 * Routes a click on a panel button, chosen by its GameObject name, to MonetizationManager, or to
 * AmazonIAPWrapper for a purchase on Amazon devices.
 */
using UnityEngine;

public class MonetizeButtons : MonoBehaviour {

    BoxCollider myCollider;

    // Use this for initialization
    void Start() {
        myCollider = GetComponent<BoxCollider>();
    }

    void OnMouseUpAsButton() {
        // The collider is disabled first so a click is acted on once, until ShowMonetizationPanel
        // re-enables it.
        myCollider.enabled = false;

        if(gameObject.name == "WatchAdsButton") {
            MonetizationManager.instance.WatchAd(myCollider);
            return;
        }
        if(gameObject.name == "BuyGameButton") {
            if(SystemInfo.deviceModel.Contains("Amazon"))
                AmazonIAPWrapper.instance.Purchase();
            else
                MonetizationManager.instance.BuyGame(myCollider);
            return;
        }
        if(gameObject.name == "NevermindButton") {
            MonetizationManager.instance.Nevermind(myCollider);
            return;
        }
    }
}

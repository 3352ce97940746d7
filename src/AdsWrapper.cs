/*
 * Plays a Unity Ads video through a static instance set in Awake, initializing the SDK in Start if
 * needed, and tells MonetizationManager when a view completes.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsWrapper : MonoBehaviour {

	public static AdsWrapper instance;
	
	void Awake() {
		instance = this;
	}

	void Start() {
		if (!Advertisement.isInitialized) {
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
		}
	}
	
	void OnEnable(){

	}
	
	void OnDisable(){
		
	}

	public void ShowAd() {
		Debug.Log ("Showing Ad");
		string zoneID = "gameOver";

		ShowOptions options = new ShowOptions();
		options.resultCallback = ResultCallback;

		// If the zone isn't ready, nothing is shown and the callback never runs, so AdFinished
		// isn't called.
		if (Advertisement.IsReady(zoneID)) {
			Advertisement.Show (zoneID, options);
		} else {
			Debug.LogError("There os np Unity Ad "+zoneID);
		}
	}

	private void ResultCallback(ShowResult result) {

		// Skipped or failed views are ignored, so only a fully watched ad calls AdFinished.
		if (result == ShowResult.Finished) {
			Debug.Log ("Ad sucessfulyy finished !");
			MonetizationManager.instance.AdFinished();
		}
	}
}

using UnityEngine;

public class AmazonGameCircleWrapper : MonoBehaviour {

	// handle to this class to call non-static methods
	public static AmazonGameCircleWrapper instance;
	bool isAmazonReady;
	
	void Awake() {
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		isAmazonReady = AGSClient.IsServiceReady();
		// Leaderboards are enabled in Init; readiness is reported later through ServiceReadyEvent.
		AGSClient.Init(true, false, false);
	}
	
	void OnEnable(){
		//when accounts are linked to the user, these functions get called
		AGSClient.ServiceReadyEvent += AmazonReadyHandler;
		AGSClient.ServiceNotReadyEvent += AmazonNotReadyHandler;

		//score submit event
		AGSLeaderboardsClient.SubmitScoreSucceededEvent += SubmitAmazonScoreSucceeded;
		AGSLeaderboardsClient.SubmitScoreFailedEvent += SubmitAmazonScoreFailed;
	}
	
	void OnDisable(){
		AGSClient.ServiceReadyEvent -= AmazonReadyHandler;
		AGSClient.ServiceNotReadyEvent -= AmazonNotReadyHandler;
		
		AGSLeaderboardsClient.SubmitScoreSucceededEvent -= SubmitAmazonScoreSucceeded;
		AGSLeaderboardsClient.SubmitScoreFailedEvent -= SubmitAmazonScoreFailed;
	}

	public void InitAmazon() {
	}

	// when the Amazon GameCircle services are ready, we are notified here
	void AmazonReadyHandler (){
		Debug.Log ("Service is ready");
	}

	// if the services are not ready we get this error here
	void AmazonNotReadyHandler(string error){
		Debug.LogError ("Amazon services not ready because: " + error);
	}
	
	// score submitted successfully will return with leaderboard id
	void SubmitAmazonScoreSucceeded(string leaderboardId) {
		Debug.Log ("Score Submitted successfully for leaderboard ID: " + leaderboardId);
	}
	
	// score submit failed, error along with leaderboard id is returned
	void SubmitAmazonScoreFailed (string leaderboardId, string error) {
		Debug.LogError ("Score submit failed for leaderboard ID: " + leaderboardId + " because of: " + error);
	}

	//submit score for leaderboard
	public void SubmitAmazonScore (int score, string leaderboardID) {
		// The score is dropped, not queued, when the service is not ready, so scores posted before
		// sign-in are lost.
		if(AGSClient.IsServiceReady()) {
			AGSLeaderboardsClient.SubmitScore(leaderboardID,score,0);
		}
	}

	// show the amazon GameCircle leaderboard
	public void ShowAmazonLeaderboard(){
		AGSLeaderboardsClient.ShowLeaderboardsOverlay();
	}
}

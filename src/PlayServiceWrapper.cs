using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class PlayServiceWrapper : MonoBehaviour {

	public static PlayServiceWrapper singleton;

	string leaderboardID = "YOUR_LEADERBOARD_ID";
	bool mAuthenticating = false;
	
	void Awake() {
		singleton = this;
	}

	// Use this for initialization
	void Start () {
		// Automatic sign-in is skipped on devices whose model name contains "Amazon".
		if (!SystemInfo.deviceModel.Contains ("Amazon")) {
			Authenticate();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Authenticate () {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();
		PlayGamesPlatform.InitializeInstance (config);
		// Activate the Google Play Games platform 
		PlayGamesPlatform.Activate(); 
		((PlayGamesPlatform)Social.Active).SetDefaultLeaderboardForUI(leaderboardID);
		// Set mAuthenticating to true to prevent re-entrance of login calls  
		mAuthenticating = true; 
		// Authenticate and register a ProcessAuthentication callback 
		// This call needs to be made before we can proceed to other calls in the Games API 
		Social.localUser.Authenticate((bool success) => { 
			mAuthenticating = false; 
			if (success) 
			{
				Debug.Log ("Login successful!");
			} else { 
				Debug.LogWarning ("Failed to sign in with Google Play Games."); 
			}
		});
	}

	public void PostScore(int score) {
		// Scores are dropped, not queued, while the user is signed out.
		if (!Social.localUser.authenticated)
			return;
		
		Social.ReportScore(score, leaderboardID, (bool success) => {
		});
		
	}

	public void ShowLeaderboards() {
		if (!Social.localUser.authenticated) {
			// The leaderboard UI opens even when this sign-in attempt fails.
			Social.localUser.Authenticate ((bool success) => {
				Social.ShowLeaderboardUI();
			});
		}else{
			Social.ShowLeaderboardUI();
		}
	}
}

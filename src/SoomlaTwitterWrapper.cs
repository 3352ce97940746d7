/*
 * Wraps SoomlaProfile for logging in to Twitter and posting a status. PostToTwitter posts at once
 * when logged in. Otherwise it stores the text in tweetText and starts a login, and
 * onLoginFinished then posts the stored text and clears it. Results of a post reach
 * MainGame.TwitterPostStatus through the social action handlers. Start initializes SoomlaProfile,
 * and the profile event handlers are attached in OnEnable and detached in OnDisable.
 */
using UnityEngine;
using Soomla.Profile;
using Soomla;

public class SoomlaTwitterWrapper : MonoBehaviour {

    public static SoomlaTwitterWrapper instance;

    public string tweetText = string.Empty;

    // Use this for initialization
    void Awake() {
        instance = this;
    }

    void Start() {
        SoomlaProfile.Initialize();
    }

    // Update is called once per frame
    void Update() {

    }

    #region Event registration and unregistration

    /// <summary>
    /// Every handler added here is removed in OnDisable, so the static ProfileEvents stops calling
    /// a disabled or destroyed wrapper.
    /// </summary>
    void OnEnable() {
        // Register for events
        ProfileEvents.OnLoginStarted += onLoginStarted;
        ProfileEvents.OnLoginFinished += onLoginFinished;
        ProfileEvents.OnLoginFailed += onLoginFailed;
        ProfileEvents.OnLogoutStarted += onLogoutStarted;
        ProfileEvents.OnLogoutFinished += onLogoutFinished;
        ProfileEvents.OnLogoutFailed += onLogoutFailed;
        ProfileEvents.OnSocialActionFinished += onSocialActionFinished;
        ProfileEvents.OnSocialActionFailed += onSocialActionFailed;
        ProfileEvents.OnUserProfileUpdated += onUserProfileUpdated;
    }

    void OnDisable() {
        // Unregister from events
        ProfileEvents.OnLoginStarted -= onLoginStarted;
        ProfileEvents.OnLoginFinished -= onLoginFinished;
        ProfileEvents.OnLoginFailed -= onLoginFailed;
        ProfileEvents.OnLogoutStarted -= onLogoutStarted;
        ProfileEvents.OnLogoutFinished -= onLogoutFinished;
        ProfileEvents.OnLogoutFailed -= onLogoutFailed;
        ProfileEvents.OnSocialActionFinished -= onSocialActionFinished;
        ProfileEvents.OnSocialActionFailed -= onSocialActionFailed;
        ProfileEvents.OnUserProfileUpdated -= onUserProfileUpdated;
    }

    #endregion


    #region Event handlers

    public void onLoginStarted(Provider provider, string str) {
        Debug.Log("OnLoginStarted");
    }
    public void onLoginFinished(UserProfile userProfile, string str) {
        Debug.Log("OnLoginFinished");

        // PostToTwitter sets tweetText when called while logged out. An empty value means a plain
        // login posts nothing.
        if(tweetText != string.Empty) {
            PostToTwitter(tweetText);            
        }

        // Cleared after posting so a later login does not post the same text again.
        tweetText = string.Empty;
    }

    public void onLoginFailed(Provider provider, string str, string str2) {
        Debug.Log("OnLoginFailed");

        // Cleared so a later login does not post the text of the failed one.
        tweetText = string.Empty;
    }

    public void onLogoutStarted(Provider provider) {
        Debug.Log("OnLogoutStarted");
    }

    public void onLogoutFinished(Provider provider) {
        Debug.Log("OnLogoutFinished");
    }

    public void onLogoutFailed(Provider provider, string str) {
        Debug.Log("OnLogoutFailed");

    }
    #endregion

    public void LoginToTwitter() {
        if(!SoomlaProfile.IsLoggedIn(Provider.TWITTER)) {
            SoomlaProfile.Login(Provider.TWITTER);
        }

    }

    public void LogoutOfTwitter() {
        if(SoomlaProfile.IsLoggedIn(Provider.TWITTER)) {
            SoomlaProfile.Logout(Provider.TWITTER);

        }
    }

    public void PostToTwitter(string str) {
        Debug.LogError("************Inside PostToTwitter*************");

        if(SoomlaProfile.IsLoggedIn(Provider.TWITTER)) {
            Debug.LogError("************Inside PostToTwitter userLoggedIn*************");

            SoomlaProfile.UpdateStatus(Provider.TWITTER, str, string.Empty);
        } else {
            Debug.LogError("************Inside PostToTwitter !!!!userLoggedIn*************");

            // Only the latest text is kept: a second call before the login finishes replaces the
            // first, and only that one is posted.
            tweetText = str;
            LoginToTwitter();
        }
    }

    #region New Event handlers

    /// <summary>
    /// A finished social action (a status posted while already logged in) is reported to MainGame
    /// as true.
    /// </summary>
    private void onSocialActionFinished(Provider provider, SocialActionType actionType, string str) {
        Debug.LogError("************onSocialActionFinished Called*************");

        // MainGame.instance can be null here, in which case the result is only logged and nothing
        // is reported.
        if(MainGame.instance != null) {
            MainGame.instance.TwitterPostStatus(true);
        } else {
            Debug.LogError("************MainGame.instance is NULL*************");
        }
    }

    /// <summary>
    /// Reports false to MainGame when a post fails. If MainGame.instance is null, the failure is
    /// only logged.
    /// </summary>
    private void onSocialActionFailed(Provider provider, SocialActionType actionType, string str1, string str2) {
        Debug.LogError("************onSocialActionFailed Called*************");

        if(MainGame.instance != null) {
            MainGame.instance.TwitterPostStatus(false);
        } else {
            Debug.LogError("************MainGame.instance is NULL*************");
        }
    }

    /// <summary>
    /// A login's profile update posts nothing, so nothing is reported to MainGame; a post is
    /// reported from onSocialActionFinished.
    /// </summary>
    private void onUserProfileUpdated(UserProfile profile) {
        Debug.LogError("************onUserProfileUpdated Called*************");
    }
    #endregion
}

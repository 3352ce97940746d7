/*
 * Runs the panel that offers an ad, a purchase or a dismissal, and handles the results of those
 * actions and leaderboard calls. Showing the panel snaps the overlay's scale and each element's Y
 * to a start value, then animates them with DOTween over half a second to an end value; hiding
 * just deactivates the panel's parent. AdFinished resets the stored death count and reloads the
 * chosen map, and BuyGameSuccessful saves the premium flag; each one closes the panel. Leaderboard
 * scores go to the Amazon wrapper on Amazon devices and to the Play service wrapper otherwise.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;

public class MonetizationManager : MonoBehaviour {

    public static MonetizationManager instance;

    public GameObject overlay;

    public TextMesh playsLeftTM;
    public BoxCollider watchAdButton;
    public BoxCollider buyGameButton;
    public BoxCollider nevermindButton;

    public GameObject monetizationGo;

    /// <summary>
    /// Each Vector2 holds the start value in x and the end value in y for the show animation; the
    /// overlay, for example, grows in Y scale from 20 to 33.
    /// </summary>
    private Vector2 overlayScaleYLimits = new Vector2(20, 33);
    private Vector2 playsLeftTMYLimits = new Vector2(6, 7);
    private Vector2 watchAdButtonYLimits = new Vector2(0f, 1);
    private Vector2 buyGameButtonYLimits = new Vector2(-3, -4);
    private Vector2 nevermindButtonYLimits = new Vector2(-7, -8);

    public MapLoader mapLoaderInstance;

    // Use this for initialization
    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start() {
        // HideMonetizationPanel deactivates this parent, so it has to be set before the Hide call
        // below. The buttons and text are expected to share the buy button's parent.
        monetizationGo = buyGameButton.transform.parent.gameObject;

        // bring all moentizing texts to the front
        playsLeftTM.gameObject.GetComponent<MeshRenderer>().sortingOrder = 101;
        watchAdButton.gameObject.GetComponent<MeshRenderer>().sortingOrder = 101;
        buyGameButton.gameObject.GetComponent<MeshRenderer>().sortingOrder = 101;
        nevermindButton.gameObject.GetComponent<MeshRenderer>().sortingOrder = 101;
        // The overlay draws at 100, just behind the text and buttons at 101.
        overlay.GetComponent<SpriteRenderer>().sortingOrder = 100;

        HideMonetizationPanel();
    }

    public void PlayManager() {
        ShowMonetizationPanel();
    }

    public void ShowMonetizationPanel() {

        overlay.transform.localScale = new Vector3(overlay.transform.localScale.x, overlayScaleYLimits.x, overlay.transform.localScale.z);
        playsLeftTM.gameObject.transform.localPosition = new Vector3(playsLeftTM.gameObject.transform.localPosition.x, playsLeftTMYLimits.x, playsLeftTM.gameObject.transform.localPosition.z);
        watchAdButton.gameObject.transform.localPosition = new Vector3(watchAdButton.gameObject.transform.localPosition.x, watchAdButtonYLimits.x, watchAdButton.gameObject.transform.localPosition.z);
        buyGameButton.gameObject.transform.localPosition = new Vector3(buyGameButton.gameObject.transform.localPosition.x, buyGameButtonYLimits.x, buyGameButton.gameObject.transform.localPosition.z);
        nevermindButton.gameObject.transform.localPosition = new Vector3(nevermindButton.gameObject.transform.localPosition.x, nevermindButtonYLimits.x, nevermindButton.gameObject.transform.localPosition.z);


        overlay.transform.DOScaleY(overlayScaleYLimits.y, 0.5f);
        playsLeftTM.gameObject.transform.DOLocalMoveY(playsLeftTMYLimits.y, 0.5f);
        watchAdButton.gameObject.transform.DOLocalMoveY(watchAdButtonYLimits.y, 0.5f);
        buyGameButton.gameObject.transform.DOLocalMoveY(buyGameButtonYLimits.y, 0.5f);
        nevermindButton.gameObject.transform.DOLocalMoveY(nevermindButtonYLimits.y, 0.5f);

        monetizationGo.SetActive(true);
        // MonetizeButtons disables a button's collider when it is clicked, so showing the panel
        // again re-enables all three.
        watchAdButton.enabled = true;
        buyGameButton.enabled = true;
        nevermindButton.enabled = true;

    }

    public void HideMonetizationPanel() {
        monetizationGo.SetActive(false);
    }

    public void WatchAd(BoxCollider mCollider) {
        AdsWrapper.instance.ShowAd();
    }

    public void BuyGame(BoxCollider mCollider) {
        IABWrapper.instance.PurchaseProduct("buyGame");
    }

    public void Nevermind(BoxCollider mCollider) {
        HideMonetizationPanel();
    }

    public void AdFinished() {
        Debug.Log("aDDING REWARDS !");

        GameDataManager.instance.numberOfDeaths = 0;
        PlayerPrefs.SetInt("numberOfDeaths", 0);

        HideMonetizationPanel();
        mapLoaderInstance.LoadSelectedLevel(GameDataManager.instance.mapToLoad);
    }

    public void BuyGameSuccessful() {
        GameDataManager.instance.isPremiumVersion = true;
        // Save writes the premium flag to disk at once instead of waiting for a later save.
        PlayerPrefs.SetInt("isPremiumVersion", 1);
        PlayerPrefs.Save();

        HideMonetizationPanel();
    }

    public void ShowLeaderboards() {
        PlayServiceWrapper.singleton.ShowLeaderboards();
    }

    public void PostLeaderboards(int score, string leaderboardID = "Highscore") {
        // leaderboardID is passed only on Amazon devices; the Play service path posts the score
        // alone.
        if(SystemInfo.deviceModel.Contains("Amazon")) {
            AmazonGameCircleWrapper.instance.SubmitAmazonScore(score, leaderboardID);
        } else {
            PlayServiceWrapper.singleton.PostScore(score);
        }
    }
}

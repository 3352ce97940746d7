/*
 * Runs the DOTween fades and slides for the round-end and pause screens, and switches their
 * buttons on and off. DoRoundComplete fills in the texts and slides the houses in; PauseAnimation
 * dims the overlay and stops time once the fade ends; InitializeUI kills those tweens, restores
 * time, hides the buttons and slides the houses out. Each limit vector holds the shown value in x
 * and the hidden value in y.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class UIAnimation : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; RoundCompleteButtons reaches the pause and resume animations through it.
    /// </summary>
    public static UIAnimation instance;

    public SpriteRenderer overlay;

    //Houses
    public GameObject greenHouse;
    public GameObject redHouse;

    public GameObject youWin;
    public GameObject flags;

    //Round Complete UI
    public GameObject roundCompleteUI;
    public TextMesh youWinText;
    public TextMesh aiBasesText;
    public TextMesh playerBasesText;
    public TextMesh highScore;
    public GameObject highScoreParent;

    public GameObject greenFlag;
    public GameObject redFlag;

    //Buttons
    public GameObject nextRound;
    public GameObject quit;
    public GameObject pauseUI;
    public GameObject pauseButton;
    public GameObject twitter;
    private string globalWinner;

    private BoxCollider overlayCollider;
    private BoxCollider pauseBtnCollider;

    /// <summary>
    /// x is the clear alpha 0; y is the dimmed 0.8 used while paused.
    /// </summary>
    private Vector2 overlayAlphaLimits = new Vector2(0, 0.8f);
    /// <summary>
    /// The x value is the shown position and the y value is the hidden position; for the green house,
    /// -15 and -50.
    /// </summary>
    private Vector2 greenHouseXLimits = new Vector2(-15, -50);
    /// <summary>
    /// Mirrors the green house: shown at 15, hidden at 50.
    /// </summary>
    private Vector2 redHouseXLimits = new Vector2(15, 50);
    private Vector2 youWinYLimits = new Vector2(-5.1f, 30);

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Looked up by name at start, replacing any value set in the Inspector.
        pauseButton = GameObject.Find("PauseButton");

        roundCompleteUI.SetActive(true);
        // The overlay starts clear, and its collider is turned off below.
        overlay.DOFade(overlayAlphaLimits.x, 0.5f);

        overlayCollider = overlay.gameObject.GetComponent<BoxCollider>();
        overlayCollider.enabled = false;

    }

    public void DoRoundComplete(string winner, int playerBasesNum, int AIBasesNum, int roundNumber)
    {

        globalWinner = winner;
        // The winner must equal "Player1" exactly; any other string takes the AI branch, and only
        // a player win updates the high score.
        if (winner.Equals("Player1"))
        {
            greenFlag.SetActive(true);
            youWinText.text = "You Win";
            GameDataManager.instance.SetHighscore(roundNumber);
        }
        else
        {
            redFlag.SetActive(true);
            youWinText.text = "AI Wins";

        }
        playerBasesText.text = playerBasesNum.ToString();
        aiBasesText.text = AIBasesNum.ToString();

        // Read after SetHighscore has run on a player win.
        highScore.text = string.Empty+ PlayerPrefs.GetInt("HighScore");
        // Sets the player bomb count back to 5; CreatePowerUpList writes the same value.
        PlayerPrefs.SetInt("Powerup-Bomb", 5);

        ShowRoundCompleteAnimations();

    }

    public void PauseAnimation(BoxCollider myColl)
    {
        pauseBtnCollider = myColl;

        // The time scale drops to 0 only in OnComplete, so the fade plays while time still runs; a
        // DOTween tween runs on scaled time by default and would stall if time stopped first.
        overlay.DOFade(overlayAlphaLimits.y, 0.5f)
               .OnComplete(() =>
        {
            pauseUI.SetActive(true);
            pauseButton.SetActive(false);
            Time.timeScale = 0;

        }
        );
    }


    /// <summary>
    /// Animations for Houses and Display texts after winning or losing a round
    /// </summary>
    void ShowRoundCompleteAnimations()
    {
        // Slides both houses to their shown x over 0.3 s.
        greenHouse.transform.DOLocalMoveX(greenHouseXLimits.x, 0.3f).SetEase(Ease.OutCirc);
        redHouse.transform.DOLocalMoveX(redHouseXLimits.x, 0.3f).SetEase(Ease.OutCirc);


        if (globalWinner.Equals("Player1"))
        {

            nextRound.SetActive(true);
            quit.SetActive(true);

        }
        else
        {
            // On an AI win, Next Round stays hidden and Quit moves to the centre at x 0; the
            // recording gets the round number as metadata and then stops.
            quit.transform.localPosition = new Vector3(0, quit.transform.localPosition.y, quit.transform.localPosition.z);
            quit.SetActive(true);
            twitter.SetActive(true);
            EveryplayWrapper.singleton.SetMetaData("Capture", int.Parse(UITextManager.instance.roundNumber.text), "Link");
            EveryplayWrapper.singleton.StopRecording();
        }
        highScoreParent.SetActive(true);
    }

    void ButtonUIAppear()
    {

		pauseUI.SetActive(true);
		pauseButton.SetActive(false);
		Time.timeScale = 0;

    }

    //Moves the houses back and hides the round complete buttons
    void HideRoundCompleteAnimations()
    {
        greenHouse.transform.DOLocalMoveX(greenHouseXLimits.y, 0.2f).SetEase(Ease.OutCirc);
        redHouse.transform.DOLocalMoveX(redHouseXLimits.y, 0.2f).SetEase(Ease.OutCirc);

        nextRound.SetActive(false);
        quit.SetActive(false);
        quit.transform.localPosition = new Vector3(-15, quit.transform.localPosition.y, quit.transform.localPosition.z);

        pauseUI.SetActive(false);

        highScoreParent.SetActive(false);
    }


    //Resets animations
    public void InitializeUI(BoxCollider myColl)
    {

        // Undoes PauseAnimation: time runs again and the pause button can be tapped again.
        Time.timeScale = 1;
        pauseButton.SetActive(true);
        pauseBtnCollider.enabled = true;
        myColl.enabled = true;

        // Kills tweens still running on the overlay and the houses, so an unfinished fade or slide
        // cannot override the reset values below.
        DOTween.Kill(overlay);
        DOTween.Kill(greenHouse.transform);
        DOTween.Kill(redHouse.transform);

        overlay.DOFade(overlayAlphaLimits.x, 0.2f);

        greenHouse.transform.DOLocalMoveX(greenHouseXLimits.y, 0.2f).SetEase(Ease.OutCirc);
        redHouse.transform.DOLocalMoveX(redHouseXLimits.y, 0.2f).SetEase(Ease.OutCirc);

        nextRound.SetActive(false);
        quit.SetActive(false);
        // Puts Quit back at x -15, undoing the centred AI-win layout.
        quit.transform.localPosition = new Vector3(-15, quit.transform.localPosition.y, quit.transform.localPosition.z);

        pauseUI.SetActive(false);

        highScoreParent.SetActive(false);
    }

}

/*
 * Handles taps on the round-complete and pause buttons. Each instance learns which button it is
 * from its parent's name and runs the matching action when clicked. Each tap turns the collider
 * off so repeat taps do nothing; Pause and Play pass it to UIAnimation, whose InitializeUI turns
 * it back on.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class RoundCompleteButtons : MonoBehaviour
{
    private BoxCollider myCollider;
    private TextMesh twitterText;

    void Start()
    {
        myCollider = this.gameObject.GetComponent<BoxCollider>();
        myCollider.enabled = true;
        // Only the Twitter button keeps its TextMesh, which shows status text after a tap.
        if (this.gameObject.transform.parent.name == "Twitter")
        {
            twitterText = this.gameObject.GetComponent<TextMesh>();
        }
    }

    /// <summary>
    /// Unity calls this only when the press and the release fall on the same collider.
    /// </summary>
    void OnMouseUpAsButton()
    {
        myCollider.enabled = false;
        if (this.gameObject.transform.parent.name == "NextRound")
        {
            GameDataManager.instance.mapToLoad = MainGame.instance.mapToLoad;
            Application.LoadLevel(GameDataManager.instance.mapToLoad);
        }
        if (this.gameObject.transform.parent.name == "Quit")
        {
            // Quitting after Player2 has won counts a death, saves it, and posts the round number
            // shown on screen to the Highscore leaderboard before the menu loads.
            if (MainGame.instance.winPlayer.playerTeam == Team.Player2)
            {
                GameDataManager.instance.numberOfDeaths++;
                PlayerPrefs.SetInt("numberOfDeaths", GameDataManager.instance.numberOfDeaths);
                MonetizationManager.instance.PostLeaderboards(int.Parse(UITextManager.instance.roundNumber.text), "Highscore");
            }
            Application.LoadLevel("MainMenu");
            EveryplayWrapper.singleton.StopRecording();
        }

        if (this.gameObject.transform.parent.name == "Pause")
        {
            UIAnimation.instance.PauseAnimation(myCollider);
            EveryplayWrapper.singleton.PauseRecording(true);
        }
        if (this.gameObject.transform.parent.name == "Play")
        {
            UIAnimation.instance.InitializeUI(myCollider);
            EveryplayWrapper.singleton.PauseRecording(false);
        }
        if (this.gameObject.transform.parent.name == "Twitter")
        {
            Debug.LogError("************Twitter Button Pressed*************");
            // The device model decides the path: one posts a text message through
            // SoomlaTwitterWrapper, the other opens the recording share screen.
            if (SystemInfo.deviceModel.Contains("Amazon"))
            {
                twitterText.text = "Tweeting...";

                Debug.LogError("************Inside SOOMLA Twitter*************");
                string roundTimes = string.Empty;
                // The round label minus one gives the rounds won; e.g. "2" gives "1 round" and "4"
                // gives "3 rounds".
                if (int.Parse(UITextManager.instance.roundNumber.text) - 1 == 1)
                {
                    roundTimes = string.Empty + (int.Parse(UITextManager.instance.roundNumber.text) - 1) + " round";
                }
                else
                {
                    roundTimes = string.Empty + (int.Parse(UITextManager.instance.roundNumber.text) - 1) + " rounds";
                }
                string twitterMessage = "Hey!!! Just won " + roundTimes + " in CAPTURE...\n" + "Fun game, must try!!!\n" + "Download now -Link";
                SoomlaTwitterWrapper.instance.PostToTwitter(twitterMessage);
            }
            else
            {
                twitterText.text = "Sharing...";
                Debug.LogError("************Inside Everyplay*************");
                // Sharing needs a recording; without one, the font shrinks to 50 so the longer
                // notice fits.
                if (GameDataManager.instance.isRecording)
                {
                    EveryplayWrapper.singleton.ShowSharingModal();
                }
                else 
				{
					twitterText.fontSize = 50;
                    twitterText.text = "To use this feature, \nplease turn recording on. \n\nThe recording option can be \nfound on the map selection screen";
                }

            }

        }
    }
}

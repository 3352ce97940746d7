using UnityEngine;

/// <summary>
/// Kept across scenes: the map to load, the recording switch, the play limit and the bought flag.
/// numberOfDeaths and isPremiumVersion start from what PlayerPrefs kept.
/// </summary>
public class GameDataManager : MonoBehaviour
{
    public static GameDataManager instance;

    public string mapToLoad;
    public bool isRecording;
    public bool isPremiumVersion;
    public int numberOfAllowedPlays;
    public int numberOfDeaths;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        numberOfDeaths = PlayerPrefs.GetInt("numberOfDeaths");
        isPremiumVersion = PlayerPrefs.GetInt("isPremiumVersion") == 1;
    }

    public void SetHighscore(int round)
    {
        if (round > PlayerPrefs.GetInt("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore", round);
        }
    }

    /// <summary>
    /// A Player1 win stores the round just won as the streak, so the next round is one more. ShowWinner
    /// runs again for units that arrive after the win; storing the round, not adding one, keeps that harmless.
    /// </summary>
    public void AwardWin(Team team)
    {
        if (team == Team.Player1)
        {
            PlayerPrefs.SetInt("p1WinStreak", int.Parse(UITextManager.instance.roundNumber.text));
        }
    }
}

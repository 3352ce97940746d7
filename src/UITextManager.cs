using UnityEngine;

/// <summary>
/// The match's texts: the round number, one more than the rounds won in a row, and each side's bases.
/// </summary>
public class UITextManager : MonoBehaviour
{
    public static UITextManager instance;

    public TextMesh roundNumber;
    public TextMesh p1BasesText;
    public TextMesh p2BasesText;
    public int p1Num;
    public int p2Num;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        roundNumber.text = string.Empty + (PlayerPrefs.GetInt("p1WinStreak") + 1);
    }

    /// <summary>
    /// Recounts the bases each side owns.
    /// </summary>
    public void UpdateUI()
    {
        p1Num = MainGame.instance.bases.FindAll(aBase => aBase.baseTeam == Team.Player1).Count;
        p2Num = MainGame.instance.bases.FindAll(aBase => aBase.baseTeam == Team.Player2).Count;
        p1BasesText.text = p1Num.ToString();
        p2BasesText.text = p2Num.ToString();
    }
}

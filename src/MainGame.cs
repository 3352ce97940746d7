/*
 * Runs one round on a board of bases. Init picks two distinct start bases, makes four of the other
 * seven bases unit bases and the rest default bases, pools 300 units far off-screen and starts the
 * AI. A timer adds units to every base each second. SelectBase turns clicks into select, switch or
 * move orders, and moves to adjacent bases can trigger an AI bomb and random powerups.
 * CheckForWinner ends the round once no base is neutral.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class MainGame : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts reach the current round's MainGame through this static
    /// field.
    /// </summary>
    public static MainGame instance;

    public Player player1;
    public AI player2;
    public TextMesh bombText;

    public List<Base> bases = new List<Base>();
    public GameObject unitPrefab;
    public List<GameObject> allUnitGOs = new List<GameObject>();
    public List<Unit> units = new List<Unit>();
    public string mapToLoad;
    public TextMesh twitterButtonText;
    public GameObject monetizationPrefab;
    public Player winPlayer;
    public Vector3 aisBombPosition;

    void Awake()
    {
        // Time.timeScale persists across scene loads, so it is set back to normal speed here.
        Time.timeScale = 1;
        instance = this;
        mapToLoad = GameDataManager.instance.mapToLoad;
    }

    void Start()
    {
        winPlayer = player1;
        if (GameDataManager.instance.isRecording)
            EveryplayWrapper.singleton.StartRecording();
        PowerupManager.instance.CreatePowerUpList();
        StartCoroutine(Init());
        // First call after one second, then one call every second for the rest of the round.
        InvokeRepeating("DummyAddUnitsToBase", 1, 1);

        bombText.text = string.Empty + PlayerPrefs.GetInt("Powerup-Bomb");
    }

    void DummyAddUnitsToBase()
    {
        foreach (Base b in bases)
        {
            b.AddUnitToBase();
        }
    }

    void Update()
    {
    }

    public IEnumerator Init()
    {
        // Values 0 to 8 match the Random.Range(0, 9) picks, so a base object past index 8 can only
        // be a Default base. After both start indices and three random others are removed, four
        // indices remain, and those bases become StartUnitBase; e.g. starts 2 and 7 leave seven,
        // minus three leaves four.
        List<int> indices = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8 };


        int p1BaseIndex = Random.Range(0, 9);

        int p2BaseIndex = Random.Range(0, 9);

        // Re-rolls player 2's pick until it differs, so the two start bases are always different
        // bases.
        if (p1BaseIndex == p2BaseIndex)
        {
            do
            {
                p2BaseIndex = Random.Range(0, 9);
            } while (p1BaseIndex == p2BaseIndex);
        }

        indices.Remove(p1BaseIndex);
        indices.Remove(p2BaseIndex);

        for (int i = 0; i < 3; i++)
        {
            indices.RemoveAt(Random.Range(0, indices.Count));
        }

        for (int i = 0; i < BaseGameObjectManager.instance.baseGOs.Count; i++)
        {
            GameObject thisBaseGO = BaseGameObjectManager.instance.baseGOs[i];
            Base thisBase = thisBaseGO.GetComponent<Base>();
            if (i == p1BaseIndex)
            {
                thisBase.baseTeam = Team.Player1;
                thisBase.baseType = BaseType.StartBase;
            }
            else if (i == p2BaseIndex)
            {
                thisBase.baseTeam = Team.Player2;
                thisBase.baseType = BaseType.StartBase;
            }
            else
            {
                thisBase.baseTeam = Team.None;
                thisBase.baseType = (indices.Contains(i)) ? BaseType.StartUnitBase : BaseType.Default;
            }
            bases.Add(thisBase);
            // Runs after team and type are set so the mesh matches the final assignment.
            thisBaseGO.GetComponent<BaseMeshManager>().ChangeMesh(thisBase);
        }

        GameObject unitParent = new GameObject();
        unitParent.name = "UnitParent";

        for (int i = 0; i < 300; i++)
        {

            // Pooled units wait at (1000, 1000, 1000), out of view, until GetUnusedUnit hands them
            // out.
            GameObject tUnit = Instantiate(unitPrefab, new Vector3(1000, 1000, 1000),
                            Quaternion.identity) as GameObject;
            tUnit.name = "Unit " + i;
            allUnitGOs.Add(tUnit);
            tUnit.transform.parent = unitParent.transform;
            Unit mUnit = tUnit.GetComponent<Unit>();
            units.Add(mUnit);
        }

        player2 = GameObject.Find("Player2").GetComponent<AI>();
        player2.SetAIState(AI.AIPlayState.Start);
        // All setup above runs in the first coroutine step; this single frame wait just ends it.
        yield return null;
    }

    public void SelectBase(Base baseClicked, Player player)
    {
        // Clicking the opponent's start base only drops the current selection and returns; it
        // never becomes a selection or a move target here.
        if ((baseClicked.baseTeam == Team.Player1 && player.playerTeam == Team.Player2 &&
             baseClicked.baseType == BaseType.StartBase) || (baseClicked.baseTeam == Team.Player2 &&
             player.playerTeam == Team.Player1 &&
             baseClicked.baseType == BaseType.StartBase))
        {
            if (player.selectedBase != null)
                player.selectedBase.DeselectUnits();
            ShowStuffOnBaseClick(baseClicked);
            return;
        }

        // A neutral base click with no selection, or while the selected base is in the Deselected
        // state, also returns without changing the selection.
        if (player.selectedBase == null)
        {
            if (baseClicked.baseTeam == Team.None)
            {
                ShowStuffOnBaseClick(baseClicked);
                return;
            }
        }
        else
        {
            if (baseClicked.baseTeam == Team.None &&
                    player.selectedBase.selectState == BaseSelectState.Deselected)
            {
                if (player.selectedBase != null)
                    player.selectedBase.DeselectUnits();
                ShowStuffOnBaseClick(baseClicked);
                return;
            }
        }

        // For a different base: with selected units, move there if adjacent or else deselect;
        // without selected units, switch the selection. Clicking the same base selects its units
        // again.
        if (player.selectedBase != baseClicked)
        {
            if (player.selectedBase != null)
            {
                if (player.selectedBase.HasSelectedUnits())
                {
                    if (AreBasesAdjecent(player.selectedBase, baseClicked))
                    {
                        player.selectedBase.MoveUnits(baseClicked);
                        CheckBombingConditionsForAI(player, player.selectedBase, baseClicked);
                    }
                    else
                    {
                        player.selectedBase.DeselectUnits();
                    }
                }
                else
                {
                    player.selectedBase.DeselectUnits();
                    player.selectedBase = baseClicked;
                    player.selectedBase.SelectUnits();
                }
            }
            else
            {
                player.selectedBase = baseClicked;
                player.selectedBase.SelectUnits();
            }
        }
        else
        {
            player.selectedBase.SelectUnits();
        }
    }

    /// <summary>
    /// Only firstBase's list is checked, so adjacency counts in one direction only.
    /// </summary>
    private bool AreBasesAdjecent(Base firstBase, Base secondBase)
    {
        if (firstBase.AdjecentBaseList.Contains(secondBase))
            return true;

        return false;
    }

    public void OnUnitReachBase(Collider collider, Unit unitThatReachedBase)
    {
        Base baseThatIsReached = collider.gameObject.GetComponent<Base>();
        baseThatIsReached.OnUnitReachBase(unitThatReachedBase);
    }

    private void ShowStuffOnBaseClick(Base baseClicked)
    {
    }

    public void CheckForWinner()
    {
        UITextManager.instance.UpdateUI();

        // The win check waits until every base is owned; then Player1 needs more than four bases.
        // With nine bases, five for Player1 means player1 wins and four means player2 wins.
        if (bases.FindAll(aBase => aBase.baseTeam == Team.None).Count > 0)
        {
            return;
        }

        if (bases.FindAll(aBase => aBase.baseTeam == Team.Player1).Count > 4)
        {
            ShowWinner(player1);
        }
        else
        {
            ShowWinner(player2);
        }
    }

    void ShowWinner(Player mPlayer)
    {
        winPlayer = mPlayer;
        for (int i = 0; i < bases.Count; i++)
        {
            // Turns off each base's BoxCollider, ending collider-driven interaction with the bases
            // for this round.
            bases[i].gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        player2.SetAIState(AI.AIPlayState.Stop);
        GameDataManager.instance.AwardWin(mPlayer.playerTeam);
        // The round number label must hold an integer, or int.Parse throws.
        UIAnimation.instance.DoRoundComplete(mPlayer.gameObject.name, UITextManager.instance.p1Num, UITextManager.instance.p2Num, int.Parse(UITextManager.instance.roundNumber.text));

        PowerupManager.instance.StopAllCoroutines();

    }

    public void TwitterPostStatus(bool success)
    {
        if (success)
        {
            twitterButtonText.text = "Tweet Successful!!!";
        }
        else
        {
            twitterButtonText.text = "Tweet Failed.";
        }
    }

    public Unit GetUnusedUnit()
    {
        // If no unit is free, InitUnits runs on the whole pool and the search repeats; the result
        // is null only if no unit is free after that.
        Unit unit = units.Find((mUnit) => (!mUnit.isUsed));
        if (unit == null)
        {
            InitUnits();
            Debug.Log("No Unused units were found!");
        }
        unit = units.Find((mUnit) => (!mUnit.isUsed));
        return unit;
    }

    public void InitUnits()
    {
        foreach (Unit unit in units)
        {
            unit.InitUnit();
        }
    }

    private void CheckBombingConditionsForAI(Player player, Base oldBase, Base newBase)
    {
        // The AI may bomb only when both counts are nonzero and Player1's is at least Player2's.
        // For a Player1 move, the bomb target is the midpoint between the two bases and the AI's
        // bomb routine goes through Yielder with argument 1.
        if ((UITextManager.instance.p1Num >= UITextManager.instance.p2Num)
            && UITextManager.instance.p1Num != 0 && UITextManager.instance.p2Num != 0)
        {
            player2.isBombPlaceable = true;
            if (player.playerTeam == Team.Player1)
            {
                aisBombPosition = FindMidPositionOfBases(oldBase, newBase, 2);
                player2.placeBombNow = true;
                StartCoroutine(Yielder.instance.ExecuteAfterYield(1, player2.BombPowerUpManager));
            }
        }

        // The speed powerup roll happens on every adjacent move, whether or not the bomb
        // conditions held.
        FireSpeedPowerup(player, oldBase, newBase);
    }

    public void FireSpeedPowerup(Player player, Base oldBase, Base newBase)
    {
        // Random.Range(1, 11) yields 1 to 10, five of them even, so the powerup fires half the
        // time.
        int randNum = Random.Range(1, 11) % 2;
        Base nextBase = null;

        // Ends with the last base in the list that is adjacent to newBase and is not oldBase, or
        // null if there is none.
        for (int i = 0; i < bases.Count; i++)
        {
            if (bases[i] != oldBase && AreBasesAdjecent(newBase, bases[i]))
            {
                nextBase = bases[i];
            }
        }

        // Shifts the pair one step along the path, so the powerup runs from the reached base
        // toward the next one.
        oldBase = newBase;
        newBase = nextBase;

        if (randNum == 0)
        {
            PowerupManager.instance.SpeedManager(oldBase, newBase);
        }
    }

    public void FireAddUnitsPowerup(Base oldBase, Base newBase)
    {
        Base nextBase = null;

        for (int i = 0; i < bases.Count; i++)
        {
            if (bases[i] != oldBase && AreBasesAdjecent(newBase, bases[i]))
            {
                nextBase = bases[i];
            }
        }

        oldBase = newBase;
        newBase = nextBase;

        // Same even/odd roll as the speed powerup, a one-in-two chance.
        int randNum = Random.Range(1, 11) % 2;

        if (randNum == 0)
        {
            PowerupManager.instance.AddUnitsManager(oldBase, newBase);
        }
    }

    public Vector3 FindMidPositionOfBases(Base oldBase, Base newBase, int divisor)
    {
        // A divisor of 2 gives the midpoint: old (0, y, 0) and new (10, y, 20) give (5, -40.2,
        // 10). Height is always fixed at -40.2, whatever the bases' y values.
        Vector3 newPos = ((newBase.gameObject.transform.position - oldBase.gameObject.transform.position) / divisor);
        newPos = new Vector3(oldBase.transform.position.x + newPos.x, -40.2f, oldBase.transform.position.z + newPos.z);
        return newPos;
    }
}

/*
 * Drives the second player by repeatedly moving units from one of its own bases to a neighbouring
 * base it does not own, favouring bases with the most Player1 neighbours. SetAIState starts and
 * stops the repeating AISelectBase call through Unity's Invoke scheduling. Start sets the team and
 * registers this object as MainGame's player2. Each move goes through MainGame.SelectBase, the
 * same entry a click on a base uses. Bomb placement is separate: BombPowerUpManager acts once both
 * public flags are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI : Player {

    public enum AIPlayState {
        Start,
        Pause,
        Resume,
        Stop
    }

    public bool isBombPlaceable = false;
    public bool placeBombNow = false;

    private AIPlayState playState = AIPlayState.Stop;

    // Use this for initialization
    void Awake() {
    }

    // Use this for initialization
    void Start() {
        // MainGame.instance must already be assigned when this Start runs, since the AI registers
        // itself there.
        playerTeam = Team.Player2;
        MainGame.instance.player2 = this;
    }

    // Update is called once per frame
    void Update() {
    }

    public void SetAIState(AIPlayState newState) {
        // Repeating the current state does nothing, and a new Start cancels the repeating call
        // before scheduling it again. Pause and Resume only record the state and do not stop the calls.
        if(newState != playState) {
            if(newState == AIPlayState.Start) {
                InitAI();
                StartPlaying();
            }

            if(newState == AIPlayState.Stop) {
                CancelInvoke("AISelectBase");
            }
        }

        playState = newState;
    }

    public void InitAI() {
    }

    private void StartPlaying() {
        CancelInvoke("AISelectBase");
        // The first move comes 5 seconds after starting and later ones every 2 seconds. The method
        // is called by name, so renaming AISelectBase breaks this and both cancel calls.
        InvokeRepeating("AISelectBase", 5f, 2f);
    }

    private void AISelectBase() {
        // Each owned base goes into at most one group by its count of Player1 neighbours, so a
        // base with more than four such neighbours is skipped.
        List<Base> aiBases = MainGame.instance.bases.FindAll(aBase => aBase.baseTeam == Team.Player2);

        List<Base> fourAdjBase = new List<Base>();
        List<Base> threeAdjBase = new List<Base>();
        List<Base> twoAdjBase = new List<Base>();
        List<Base> oneAdjBase = new List<Base>();
        List<Base> zeroAdjBase = new List<Base>();

        foreach(Base aBase in aiBases) {
            int adjPlayer1 = GetAdjecentBaseCount(aBase);

            if(adjPlayer1 == 4) {
                fourAdjBase.Add(aBase);
                continue;
            }

            if(adjPlayer1 == 3) {
                threeAdjBase.Add(aBase);
                continue;
            }

            if(adjPlayer1 == 2) {
                twoAdjBase.Add(aBase);
                continue;
            }

            if(adjPlayer1 == 1) {
                oneAdjBase.Add(aBase);
                continue;
            }

            if(adjPlayer1 == 0) {
                zeroAdjBase.Add(aBase);
                continue;
            }
        }

        int randomStart = 0;

        // The four-neighbour case is outside the else chain below, so a tick that also has a
        // three-neighbour base makes two moves. Otherwise only the highest non-empty group among
        // three, two and one yields a move, and a tick with only zero-neighbour bases makes none.
        if(fourAdjBase.Count > 0) {
            randomStart = Random.Range(0, fourAdjBase.Count);
            Base endBase = GetRandomEndBase(fourAdjBase[randomStart], 4, aiBases);
            MainGame.instance.SelectBase(fourAdjBase[randomStart], this);
            MainGame.instance.SelectBase(fourAdjBase[randomStart], this);
            MainGame.instance.SelectBase(endBase, this);
        }

        if(threeAdjBase.Count > 0) {
            randomStart = Random.Range(0, threeAdjBase.Count);
            Base endBase = GetRandomEndBase(threeAdjBase[randomStart], 3, aiBases);
            MainGame.instance.SelectBase(threeAdjBase[randomStart], this);
            MainGame.instance.SelectBase(threeAdjBase[randomStart], this);
            MainGame.instance.SelectBase(endBase, this);
        } else if(twoAdjBase.Count > 0) {
            randomStart = Random.Range(0, twoAdjBase.Count);
            Base endBase = GetRandomEndBase(twoAdjBase[randomStart], 2, aiBases);
            MainGame.instance.SelectBase(twoAdjBase[randomStart], this);
            MainGame.instance.SelectBase(twoAdjBase[randomStart], this);
            MainGame.instance.SelectBase(endBase, this);
        } else if(oneAdjBase.Count > 0) {
            randomStart = Random.Range(0, oneAdjBase.Count);
            Base endBase = GetRandomEndBase(oneAdjBase[randomStart], 1, aiBases);
            MainGame.instance.SelectBase(oneAdjBase[randomStart], this);
            MainGame.instance.SelectBase(oneAdjBase[randomStart], this);
            MainGame.instance.SelectBase(endBase, this);
        }
    }

    /// <summary>
    /// Picks a random neighbour of startBase that the AI does not own, which may belong to Player1
    /// or to nobody. The caller passes only a base with at least one Player1 neighbour, and such a
    /// neighbour is never in aiOwnedBases, so a candidate exists.
    /// </summary>
    private Base GetRandomEndBase(Base startBase, int numAdj, List<Base> aiOwnedBases) {
        List<int> indicesToCheck = new List<int>();

        for(int i = 0; i < startBase.AdjecentBaseList.Count; i++) {
            if(!aiOwnedBases.Contains(startBase.AdjecentBaseList[i])) {
                indicesToCheck.Add(i);
            }
        }

        int randomIndex = indicesToCheck[Random.Range(0, indicesToCheck.Count)];

        return startBase.AdjecentBaseList[randomIndex];
    }

    /// <summary>
    /// Each neighbour is looked up in MainGame.instance.bases by the number in its GameObject name,
    /// so a neighbour named Base7 is read from bases[7]. Every neighbour name must be Base followed
    /// by an integer, and the list's order must match those numbers.
    /// </summary>
    private int GetAdjecentBaseCount(Base aBase) {
        int adjPlayer1 = 0;

        List<int> indices = new List<int>();

        for(int i = 0; i < aBase.AdjecentBaseList.Count; i++) {
            indices.Add(int.Parse(aBase.AdjecentBaseList[i].name.Replace("Base", string.Empty)));
        }

        for(int i = 0; i < aBase.AdjecentBaseList.Count; i++) {
            if(MainGame.instance.bases[indices[i]].baseTeam == Team.Player1) {
                adjPlayer1++;
            }
        }

        return adjPlayer1;
    }

    public void SelectBase() {

    }

    public void BombPowerUpManager() {
        // Both flags must be set. Clearing them before the call means each pair of settings places
        // one bomb.
        if(IsBombPlaceable() && PlaceBombNow()) {
            isBombPlaceable = false;
            placeBombNow = false;

            PowerupManager.instance.BombManager("aiPowerup-Bomb", true);
        }
    }

    public bool IsBombPlaceable() {
        return isBombPlaceable;
    }

    public bool PlaceBombNow() {
        return placeBombNow;
    }
}

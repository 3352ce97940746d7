/*
 * Models one base on the map: the units it holds, which of them are selected, sending them to
 * another base, and ownership changes when units arrive. SelectUnits marks units and MoveUnits
 * launches them toward a target, locking that target until UnlockBase is called. Arriving units
 * come back through OnUnitReachBase, which moves them into this base's list and runs
 * OnBaseCapture. Clicks are forwarded to MainGame as player1's selection unless the base belongs
 * to Player2.
 */
using UnityEngine;
using System.Collections.Generic;

public class Base : MonoBehaviour {
    private TextMesh unitCount;

    public BaseSelectState selectState = BaseSelectState.None;
    public Team baseTeam;
    public BaseType baseType = BaseType.Default;

    public List<Unit> unitsInBase = new List<Unit>();
    private List<Unit> selectedUnits = new List<Unit>();

    public List<Base> AdjecentBaseList = new List<Base>();

    private bool baseLock = false;

    public void PrintUnitsInBase() {
        string str = string.Empty;
        foreach(Unit aUnit in unitsInBase) {
            str += string.Format("{0} : {1} ||", aUnit.gameObject.name, aUnit.UnitTeam);
        }

        Debug.Log(string.Format("{0} C : {2} :::: {1}", gameObject.name, str, unitsInBase.Count));
    }

    void OnMouseUpAsButton() {
        if(baseTeam == Team.Player2) {
            return;
        }

        MainGame.instance.SelectBase(this, MainGame.instance.player1);
    }

    void Awake() {
        // Awake requires a child named UnitCount with a TextMesh, and Update rewrites its text
        // with the unit count every frame.
        GameObject unitCountGO = gameObject.transform.Find("UnitCount").gameObject;

        unitCount = unitCountGO.GetComponent<TextMesh>();
    }

    // Update is called once per frame
    void Update() {
        unitCount.text = unitsInBase.Count.ToString();
    }

    public void SelectUnits() {
        if(selectState == BaseSelectState.AllSelected) {
            return;
        }

        // From None, half the units rounded up are taken, so 5 units give 3. From any other state
        // below AllSelected, including Deselected, all units are taken. Moving units are skipped,
        // and the state then advances one enum step, so the declaration order of BaseSelectState
        // sets the sequence.
        int numUnitsToSelect = (selectState == BaseSelectState.None) ? Mathf.CeilToInt(unitsInBase.Count * 0.5f) : unitsInBase.Count;

        for(int i = 0; i < numUnitsToSelect; i++) {
            if(!selectedUnits.Contains(unitsInBase[i]) && unitsInBase[i].moveTweener == null) {
                selectedUnits.Add(unitsInBase[i]);
            }
        }

        if(HasSelectedUnits()) {
            selectState++;
        }
    }

    public void DeselectUnits() {
        selectedUnits.Clear();
        selectState = BaseSelectState.Deselected;
    }

    public void AddUnitToBase() {
        // This overload fills a base only up to 5 units, while arriving or created units can fill
        // it to 25 through the Unit overload.
        if(unitsInBase.Count < 5) {
            AddUnitToBase(baseTeam);
        }
    }

    public void AddUnitToBase(Team mTeam) {
        Unit unit = MainGame.instance.GetUnusedUnit();
        unit.isUsed = true;
        unit.UnitTeam = mTeam;
        unit.ChangeMesh(mTeam);

        AddUnitToBase(unit);
    }

    public void AddUnitToBase(Unit unit) {
        if(unitsInBase.Count < 25) {
            if(unit != null) {
                unit.SetBase(this);

                // SetBase runs even for a unit already listed, but the Contains check keeps it
                // from being listed twice.
                if(!unitsInBase.Contains(unit)) {
                    unitsInBase.Add(unit);
                }
            }
        }
    }

    public void RemoveUnitFromBase(Unit unitToRemove) {
        if(unitsInBase.Contains(unitToRemove)) {
            unitsInBase.Remove(unitToRemove);
            unitToRemove.DeactivateUnit();
        }
    }

    public void MoveUnits(Base newBase) {
        // Only the selected units still in this base and not on their way are sent.
        selectedUnits.RemoveAll(mUnit => !unitsInBase.Contains(mUnit) || mUnit.moveTweener != null);

        // A target accepts one transfer at a time, and none that would send no unit (it holds 25, or
        // nothing is left selected). It stays locked until UnlockBase is called.
        if(newBase.GetBaseLockStatus() || newBase.unitsInBase.Count >= 25 || !HasSelectedUnits()) {
            return;
        }
        newBase.LockBase();

        int unitCount = selectedUnits.Count;

        // The count is capped at the target's free room. Sending 8 selected units to a base
        // holding 20 sends 5, and the other 3 are dropped from the selection and stay here.
        if(selectedUnits.Count + newBase.unitsInBase.Count > 25) {
            unitCount = 25 - newBase.unitsInBase.Count;
        }

        bool isLastUnit = false;
        GameObject moveNewBase = newBase.gameObject;
        for(int i = 0; i < unitCount; i++) {
            if(i == unitCount - 1) {
                isLastUnit = true;
            }

            // Each unit starts 0.1 seconds after the one before it, so the fourth waits 0.3 s.
            // Only the last unit gets isLastUnit true.
            selectedUnits[i].MoveToNewBase(gameObject, moveNewBase, 0.1f * i, isLastUnit);

        }

        selectedUnits.Clear();
        selectState = BaseSelectState.Deselected;
    }

    public bool HasSelectedUnits() {
        return selectedUnits.Count > 0;
    }

    public void OnUnitReachBase(Unit unitThatReachedBase) {
        Base unitBase = unitThatReachedBase.unitBase;

        if(unitBase != null) {
            // RemoveUnitFromBase also calls DeactivateUnit on the arriving unit before it is added
            // here.
            unitBase.RemoveUnitFromBase(unitThatReachedBase);
        }

        AddUnitToBase(unitThatReachedBase);
        OnBaseCapture(unitThatReachedBase);
    }

    public void OnBaseCapture(Unit unitThatReachedBase) {
        List<Unit> units_PL1 = unitsInBase.FindAll(mUnit => mUnit.UnitTeam == Team.Player1);
        List<Unit> units_PL2 = unitsInBase.FindAll(mUnit => mUnit.UnitTeam == Team.Player2);
        List<Unit> units_None = unitsInBase.FindAll(mUnit => mUnit.UnitTeam == Team.None);

        // While any unowned unit is here, each arrival removes one of them and changes nothing
        // else.
        if(units_None.Count != 0) {
            RemoveUnitFromBase(units_None[0]);
        } else {
            // Otherwise an arrival removes one opposing unit, if there is one, and adds a fresh
            // unit of its own team.
            if(unitThatReachedBase.UnitTeam == Team.Player1) {
                if(units_PL2.Count > 0) {
                    RemoveUnitFromBase(units_PL2[0]);
                }

                AddUnitToBase(Team.Player1);
            }

            if(unitThatReachedBase.UnitTeam == Team.Player2) {
                if(units_PL1.Count > 0) {
                    RemoveUnitFromBase(units_PL1[0]);
                }

                AddUnitToBase(Team.Player2);
            }

            List<Unit> tempUnits = unitsInBase.FindAll(mUnit => mUnit.UnitTeam == unitThatReachedBase.UnitTeam);

            // Only Cost10 and Cost15 bases switch owner, and only once the arriving team holds at
            // least 10 or 15 units after the trade. For example, 9 Player1 units including the
            // arrival become 10, and a Cost10 base turns Player1. Default bases never change team
            // here.
            if(baseType == BaseType.Cost10 && tempUnits.Count >= 10) {
                baseTeam = unitThatReachedBase.UnitTeam;
                ChangeBaseColor();
            }

            if(baseType == BaseType.Cost15 && tempUnits.Count >= 15) {
                baseTeam = unitThatReachedBase.UnitTeam;
                ChangeBaseColor();
            }
        }

        MainGame.instance.CheckForWinner();
    }

    private void ChangeBaseColor() {
        gameObject.GetComponent<BaseMeshManager>().ChangeMesh(this);
    }

    public bool GetBaseLockStatus() {
        return baseLock;
    }

    public void LockBase() {
        baseLock = true;
    }

    public void UnlockBase() {
        baseLock = false;
    }
}

/*
 * Shows the look for a base's type and team by enabling exactly one renderer in baseMeshes and
 * disabling the rest, so the list must be ordered to match the indices below.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseMeshManager : MonoBehaviour {
    public List<Renderer> baseMeshes = new List<Renderer>();

    // Use this for initialization
    void Awake() {
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public void ChangeMesh(Base mBase) {
        // Default bases have two looks, so an unowned Default base uses index 1, like Player2.
        // Cost10 uses indices 2 to 4, and every other type uses 5 to 7.
        if(mBase.baseType == BaseType.Default) {
            if(mBase.baseTeam == Team.Player1) {
                ChangeMesh(0);
            } else {
                ChangeMesh(1);
            }
        } else if(mBase.baseType == BaseType.Cost10) {
            if(mBase.baseTeam == Team.Player1) {
                ChangeMesh(2);
            } else if(mBase.baseTeam == Team.Player2) {
                ChangeMesh(3);
            } else {
                ChangeMesh(4);
            }
        } else {
            if(mBase.baseTeam == Team.Player1) {
                ChangeMesh(5);
            } else if(mBase.baseTeam == Team.Player2) {
                ChangeMesh(6);
            } else {
                ChangeMesh(7);
            }
        }
    }

    private void ChangeMesh(int indexToActivate) {
        for(int i = 0; i < baseMeshes.Count; i++) {
            baseMeshes[i].enabled = i == indexToActivate;
        }
    }
}

using UnityEngine;
using System.Collections.Generic;

public class BaseGameObjectManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; the last instance to wake is the one others reach.
    /// </summary>
    public static BaseGameObjectManager instance;

    public List<GameObject> baseGOs = new List<GameObject>();

    // Use this for initialization
    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}

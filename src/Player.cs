/*
 * Holds a side's team and the base MainGame's SelectBase has selected.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Base selectedBase;
    public Team playerTeam = Team.Player1;
    void Awake()
    {

    }

    void Start()
    {

    }

    void Update()
    {

    }
}

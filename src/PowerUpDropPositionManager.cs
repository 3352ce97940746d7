/*
 * Exposes a gift prefab to other scripts through a static instance set in Awake.
 */
using UnityEngine;

public class PowerUpDropPositionManager : MonoBehaviour
{
    public static PowerUpDropPositionManager instance;

    public GameObject giftPrefab;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Kept across scenes; hands out coroutines that run an action after a wait in game time.
/// </summary>
public class Yielder : MonoBehaviour
{
    public static Yielder instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The caller runs the returned routine with its own StartCoroutine, so it stops with the caller.
    /// </summary>
    public IEnumerator ExecuteAfterYield(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}

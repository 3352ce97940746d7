using UnityEngine;

/// <summary>
/// Keeps the unit turned toward its target; a bomb turns it off while the unit flies.
/// </summary>
public class LookAt : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}

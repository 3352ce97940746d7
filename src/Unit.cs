using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A pooled unit. It sits in a base, travels to another one and reacts to the pickups it touches on
/// the way; moveTweener is set from the order to move until the unit reaches its target.
/// </summary>
public class Unit : MonoBehaviour
{
    public bool isUsed;
    public Team UnitTeam = Team.None;
    public Base unitBase;
    public Base newBase;
    public bool iAmLastUnit;
    public Tweener moveTweener;

    /// <summary>
    /// One renderer a team, in the order of Team: Player1, Player2, None.
    /// </summary>
    public List<Renderer> teamMeshes = new List<Renderer>();

    /// <summary>
    /// World units a second; a speed pickup doubles it for the rest of the trip.
    /// </summary>
    public float speed = 10;

    private Vector3 poolPosition;
    private LookAt lookAt;

    void Awake()
    {
        poolPosition = transform.position;
        lookAt = GetComponent<LookAt>();
    }

    public void ChangeMesh(Team team)
    {
        for (int i = 0; i < teamMeshes.Count; i++)
        {
            teamMeshes[i].enabled = (i == (int)team);
        }
    }

    public void SetBase(Base mBase)
    {
        unitBase = mBase;
        isUsed = true;
        transform.position = mBase.transform.position;
    }

    /// <summary>
    /// `from` is the base or the pickup the unit starts at; it leaves after the delay.
    /// </summary>
    public void MoveToNewBase(GameObject from, GameObject to, float delay, bool isLast)
    {
        newBase = to.GetComponent<Base>();
        iAmLastUnit = isLast;
        lookAt.target = to.transform;
        moveTweener = transform.DOMove(to.transform.position, Vector3.Distance(from.transform.position, to.transform.position) / speed).SetDelay(delay);
    }

    /// <summary>
    /// Only a travelling unit reacts. A pickup it touches is turned off so that it works once.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (moveTweener == null)
        {
            return;
        }

        if (other.gameObject.tag == "AddUnits")
        {
            other.enabled = false;
            PowerupManager.instance.AddUnits(UnitTeam, newBase.gameObject, other.gameObject);
        }
        else if (other.gameObject.name.StartsWith("Speed"))
        {
            other.enabled = false;
            moveTweener.Kill(false);
            moveTweener = transform.DOMove(newBase.transform.position, Vector3.Distance(transform.position, newBase.transform.position) / (speed * 2));
        }
        else if (other.gameObject == newBase.gameObject)
        {
            Base oldBase = unitBase;
            moveTweener.Kill(false);
            moveTweener = null;
            MainGame.instance.OnUnitReachBase(other, this);

            // The last unit of a transfer frees the target that Base.MoveUnits locked.
            if (iAmLastUnit)
            {
                newBase.UnlockBase();
                MainGame.instance.FireAddUnitsPowerup(oldBase, newBase);
            }
        }
    }

    /// <summary>
    /// Puts the unit back in the pool: out of its base's list, unused, at the pool's place, without
    /// the Rigidbody a bomb gave it and with LookAt on again. The last unit of a transfer taken off on
    /// its way frees the target, as its arrival would.
    /// </summary>
    public void DeactivateUnit()
    {
        if (unitBase != null && unitBase.unitsInBase.Contains(this))
        {
            unitBase.unitsInBase.Remove(this);
        }
        if (moveTweener != null && iAmLastUnit)
        {
            newBase.UnlockBase();
        }
        isUsed = false;
        moveTweener.Kill(false);
        moveTweener = null;
        transform.position = poolPosition;
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            Destroy(body);
        }
        lookAt.enabled = true;
    }

    /// <summary>
    /// Frees a unit that is marked used but is neither in its base's list nor moving.
    /// </summary>
    public void InitUnit()
    {
        if (isUsed && moveTweener == null && (unitBase == null || !unitBase.unitsInBase.Contains(this)))
        {
            DeactivateUnit();
        }
    }
}

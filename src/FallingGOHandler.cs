/*
 * Switches an object between a parachute drop and rest: ActivatePhysicsComponents makes the
 * Rigidbody non-kinematic, makes the collider solid, shows the "Parachute" child and starts a
 * shake tween, and touching a "Ground"-tagged object undoes it all. Start must run first to cache
 * the components.
 */
using UnityEngine;
using DG.Tweening;

public class FallingGOHandler : MonoBehaviour
{
    private BoxCollider myBoxCollider;
    private Rigidbody myRigidbody;
    private GameObject parachute;
    private Tweener myTweener;

    void Start()
    {
        myBoxCollider = gameObject.GetComponent<BoxCollider>();
        myRigidbody = gameObject.GetComponent<Rigidbody>();
        parachute = transform.Find("Parachute").gameObject;
    }

    void Update()
    {

    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Ground")
        {
            DeActivatePhysicsComponents();
        }
    }

    public void ActivatePhysicsComponents()
    {
        myRigidbody.isKinematic = false;
        myBoxCollider.isTrigger = false;
        parachute.SetActive(true);
        myTweener = transform.DOShakeRotation(5, 200, 2, 50);
    }

    public void DeActivatePhysicsComponents()
    {
        myRigidbody.isKinematic = true;
        myBoxCollider.isTrigger = true;
        parachute.SetActive(false);
        // Killing without completing leaves a partial shake, so rotation is reset to identity
        // right after.
        myTweener.Kill(false);
        transform.rotation = Quaternion.Euler(Vector3.zero);
    }
}

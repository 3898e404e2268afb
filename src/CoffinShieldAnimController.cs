/*
 * Forwards shield events as triggers to the Animator found on this object or its children, so
 * Awake must run before any other call.
 */
using UnityEngine;

public class CoffinShieldAnimController : MonoBehaviour
{
    Animator myAnimator;

    void Awake()
    {
        myAnimator = transform.GetComponentInChildren<Animator>();
    }

    public void Start()
    {
        myAnimator.SetTrigger("Start");
    }

    public void Expire()
    {
        // Expire and Broken each skip their trigger while the other's end state is playing, so an
        // exploding shield is not sent to expire and an expiring one is not sent to explode.
        if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("SCoffinExplode"))
        {
            myAnimator.SetTrigger("Expire");
        }
    }

    public void Broken()
    {
        if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("SCoffinExpire"))
        {
            myAnimator.SetTrigger("Explode");
        }
    }

    public void DoHited()
    {
        myAnimator.SetTrigger("Hit");
    }
}

/*
 * Drives a rigidbody projectile whose velocity is cleared each time it is enabled, so a reused
 * object starts at rest. DoProjectile stops its child animation and fires it with an impulse.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MeteorAI : MonoBehaviour
{
    public float projectileForce = 300f;

    private Transform myTransform;
    private Animation myAnimation;

    void Awake()
    {
        myTransform = transform;
        myAnimation = GetComponentInChildren<Animation>();
    }

    void OnEnable()
    {
        myTransform.rigidbody.velocity = Vector3.zero;
    }

    public void DoProjectile(Vector3 dir)
    {
        // The impulse is projectileForce times dir, so it scales with dir's length. A unit dir
        // with the default gives 300.
        myAnimation.Stop();
        rigidbody.AddForce(projectileForce * dir, ForceMode.Impulse);
    }
}

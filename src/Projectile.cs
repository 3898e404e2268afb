using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : CollidableObjects
{
    [HideInInspector]
    public GameObject myGO;
    // Projectile speed modifier
    public float projectileVelocity = 20.0f;
    // Length of time in seconds to wait before releasing projectile
    public float expiration = 3.0f;
    public string explosionName = "mExplosion1Anim";
    /// <summary>
    /// A component reference to the RigidBody component attached to the projectile
    /// </summary>
    Rigidbody _myRBody;
    /// <summary>
    /// The transform component of the projectile GameObject
    /// </summary>
    Transform _myTrans;
    /// <summary>
    /// A reference to the transform of the owning character who fired the projectile
    /// </summary>
    Transform _launcher;
    
    Renderer _spriteRenderer;
    Collider _myCollider;
    #region Mono Behaviour
    
    void Awake()
    {
        myGO = gameObject;
        _myRBody = rigidbody;
        _myTrans = transform;
        _spriteRenderer = GetComponent<Renderer>();
        _myCollider = collider;
    }

    #endregion

    /// <summary>
    /// Hack used to store a reference to the transform of the Projectile owner
    /// and to add the script to the Projectile prefab
    /// </summary>
    /// <param name="p">The transform of the script owner</param>
    public void Init(Transform p)
    {
        _myTrans.parent = p;
        _launcher = p;
        myGO.SetActive(false);
    }


    public void LaunchProjectile(Vector3 tPos, Vector3 sPos)
    {
        myGO.SetActive( true );
        _myCollider.enabled = true;
        _spriteRenderer.enabled = true;
        _myTrans.parent = null;
        _myTrans.position = sPos;
        // Store away the Normalized Vector between the source and target parameters provided by the GameController (the owner of this Projectile)
        Vector3 targetDir = (tPos - sPos).normalized;
        // Calculate the Quaternion degree to launch the Projectile on an angle
        float arrowAngle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;
        _myTrans.eulerAngles = new Vector3( 0f, 0f, arrowAngle );
        // Constant straight-line velocity, rotated so the sprite faces its flight direction.
        _myRBody.velocity = targetDir * projectileVelocity;
        // Despawns after expiration seconds even if nothing is hit.
        StartCoroutine("SetExpiration");
    }


    #region Collisions

    void OnTriggerEnter(Collider col)
    {
        // Only layer 12 hits show an explosion. Any trigger hides the projectile and starts the
        // expiry timer.
        if(col.gameObject.layer == 12)
        {
            FxAnimation.PutExplosion(_myTrans.position, explosionName, default(Vector3));
        }
        _myCollider.enabled = false;
        _spriteRenderer.enabled = false;
        StartCoroutine("SetExpiration");
    }

    #endregion

    /// <summary>
    /// A Coroutine that waits the specified amount of time in seconds before releasing the Projectile
    /// </summary>
    /// <returns>A waitforsconds instance that pauses the Coroutine execution by a specified amount on time</returns>
    IEnumerator SetExpiration()
    {
        yield return new WaitForSeconds(expiration);
        DeSpawn();

    }
    
    IEnumerator DeSpawnNextFrame()
    {
        yield return new WaitForEndOfFrame();
        DeSpawn();
    }

    public void DeSpawn()
    {
        StopCoroutine("SetExpiration");
        _myRBody.velocity = Vector3.zero;
        _myTrans.eulerAngles = Vector3.zero;
        // Parented back to the launcher and hidden so it can be fired again.
        _myTrans.parent = _launcher;
        myGO.SetActive(false);
        _myTrans.position = Vector3.zero;
    }
}

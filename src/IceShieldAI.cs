/*
 * Makes an ice shield piece react when an enemy-tagged object, or anything on the bullets or props
 * layer, touches it. It shows a hit particle beside itself for three seconds, fires the
 * generator's snowball and drops under gravity. After restoreTime seconds Reset clears its
 * velocity, turns gravity off and returns it to the local position captured in Awake.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class IceShieldAI : MonoBehaviour
{
    public GameObject snowBallGenerator;
    public IceShieldSnowBall iceShieldSnowBall;
    public SkillDamage sd;

    private Transform myTransform;
    private Transform particleSystemTrans;
    private Vector3 initPos;

    public float restoreTime = 10f;

    void Awake()
    {
        myTransform = transform;
        // The hit particle is a sibling named IceHit under the same parent, hidden until a hit.
        particleSystemTrans = myTransform.parent.Find("IceHit");
        particleSystemTrans.gameObject.SetActive(false);
        if (snowBallGenerator)
        {
            iceShieldSnowBall = snowBallGenerator.GetComponent<IceShieldSnowBall>();
        }
        else
        {
            Debug.LogWarning("Can't find snow ball generator.");
        }
        initPos = myTransform.localPosition;
        sd = transform.GetComponent<SkillDamage>();
    }

    void OnTriggerEnter(Collider other)
    {
        int layer = other.gameObject.layer;
        if (other.gameObject.CompareTag("Enemy")
            || layer == LayerCacher.bulletsLayer
            || layer == LayerCacher.propsLayer)
        {
            StartCoroutine(ToggleParticle());
            // The offset is measured from the generator to this shield, and DoSnowBall passes it
            // on before projecting.
            DoSnowBall(myTransform.position - snowBallGenerator.transform.position);
            // Each hit starts its own coroutines, so several hits within restoreTime schedule
            // several later resets.
            StartCoroutine(TileDropAndRestore());
        }
    }

    IEnumerator ToggleParticle()
    {
        particleSystemTrans.position = myTransform.position + Vector3.right * 10f;
        particleSystemTrans.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        particleSystemTrans.gameObject.SetActive(false);
    }

    IEnumerator TileDropAndRestore()
    {
        rigidbody.useGravity = true;
        yield return new WaitForSeconds(restoreTime);
        Reset();
    }

    void DoSnowBall(Vector3 posOffSet)
    {
        if (iceShieldSnowBall != null)
        {
            iceShieldSnowBall.SetPosOffSet(posOffSet);
            iceShieldSnowBall.Projectile();
        }
    }

    public void Reset()
    {
        rigidbody.velocity = Vector3.zero;
        rigidbody.useGravity = false;
        myTransform.localPosition = initPos;
    }
}

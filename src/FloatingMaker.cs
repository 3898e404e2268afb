/*
 * Makes an object drift randomly around its start position: every updatedTime seconds a random
 * step is added to an accumulated shift, which is applied only if the result stays within limit of
 * the start.
 */
using UnityEngine;

public class FloatingMaker : MonoBehaviour 
{
    public float step = 0.04f;
    public float limit = 30.0f;
    public float updatedTime = 0.3f;

    protected Vector3 initPos;
    protected float lastUpdateTime;
    protected Vector3 lastShift = Vector3.zero;

    protected virtual void Start()
    {
        initPos = transform.localPosition;
        lastUpdateTime = Time.time;
    }

    protected virtual void FixedUpdate()
    {
        if (Time.time > lastUpdateTime + updatedTime)
        {
            lastShift += new Vector3(Random.Range(-1.0f, 1.0f) * step, Random.Range(-1.0f, 1.0f) * step, 0);
            Vector3 tfV = transform.localPosition + lastShift;
            if (Vector3.Distance(tfV, initPos) <= limit)
            {
                transform.localPosition = tfV;
            }
            else
            {
                // When the shift would leave the limit, the object stays put this tick and
                // drifting restarts from zero.
                lastShift = Vector3.zero;
            }
            lastUpdateTime = Time.time;
        }
    }
}

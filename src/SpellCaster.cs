/*
 * Keeps a static instance that hovers beside the main character. Each FixedUpdate it sits xShift
 * to the right and bobs between -yShift and +yShift, scaled by the character's Y scale. yShift is
 * a third of the character controller's height and is read in Start, so MainCharacter must be
 * ready by then. Spells call GetPosition to clamp a spawn height inside that band.
 */
using UnityEngine;

public class SpellCaster : MonoBehaviour
{
    public static SpellCaster instance;

    // Control somewhat high shift.
    public float speed = 5f;
    // Control somewhat side shift.
    public float xShift = 5f;
    // For debugging.
    public float currentYShift;
    public Animation castEffects;

    public Transform myTransform;
    private Transform boyTransform;

    private Vector3 boyTransformScale;
    private float yShift = 0f;
    private float yCenter = 0f;

    float GetCurrentYShift()
    {
        // PingPong over 0 to 2*yShift, minus yShift, gives -yShift to +yShift. With yShift 10 and
        // speed 5 at time 1, PingPong gives 5, so the shift is -5.
        currentYShift = Mathf.PingPong(Time.time * speed, 2f * yShift) - yShift;
        return currentYShift;
    }

    void Awake()
    {
        instance = this;
        myTransform = transform;
    }

    void Start()
    {
        boyTransform = MainCharacter.tf;

        yShift = MainCharacter.bc.GetComponent<CharacterController>().height / 3f;

        CalculateYCenter();
    }

    void CalculateYCenter()
    {
        // The scale is cached so FixedUpdate can detect a change and only then recompute yCenter.
        boyTransformScale = boyTransform.localScale;
        yCenter = yShift * boyTransformScale.y;
    }

    void FixedUpdate()
    {
        if (boyTransformScale != boyTransform.localScale)
        {
            CalculateYCenter();
        }
        transform.localPosition = new Vector3(
            boyTransform.localPosition.x + xShift,
            boyTransform.localPosition.y + yCenter + GetCurrentYShift() * boyTransformScale.y + 0.6f,
            0f);

    }

    public void PlayCastAnimation()
    {
        castEffects.Play();
    }

    /// <summary>
    /// IsAtButtom and IsAtTop compare against the value last stored by GetCurrentYShift, which
    /// reflects the latest FixedUpdate.
    /// </summary>
    public bool IsAtButtom(float y)
    {
        return currentYShift < -yShift + y;
    }

    public bool IsAtTop(float y)
    {
        return currentYShift > yShift - y;
    }

    public Vector3 GetPosition(float height)
    {
        Vector3 pos = myTransform.localPosition;

        // Only y is clamped, into the band around the character's y plus yCenter, pulled in by
        // height and one extra unit. With character y 0, yCenter 10, yShift 10, scale 1 and height
        // 4, a y above 16 becomes 15 and a y below 4 becomes 5.
        if (pos.y > boyTransform.localPosition.y + yCenter + yShift * boyTransformScale.y - height)
        {
            pos.y = boyTransform.localPosition.y + yCenter + yShift * boyTransformScale.y - height - 1;
        }
        if (pos.y < boyTransform.localPosition.y + yCenter - yShift * boyTransformScale.y + height)
        {
            pos.y = boyTransform.localPosition.y + yCenter - yShift * boyTransformScale.y + height + 1;
        }
        return pos;
    }
}

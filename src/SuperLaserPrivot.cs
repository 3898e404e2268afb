/*
 * Rotates this object about Z toward the last point where the left mouse button was held. Each
 * frame it turns by a fraction of the remaining angle, and rotation is reset when the component is
 * disabled.
 */
using UnityEngine;

public class SuperLaserPrivot : MonoBehaviour
{

    private Transform myTransform;

    private float rotateAngle;

    private float rotateSpeed = 10f;

    void Awake()
    {
        myTransform = transform;
    }

    void Update()
    {
        float curAngle = myTransform.localRotation.eulerAngles.z;

        if (Input.GetMouseButton(0))
        {
            Vector3 point = GameCamera.instance.camera.WorldToScreenPoint(myTransform.position);

            Vector2 v2 = new Vector2(point.x, point.y);

            Vector3 inputPoint = Input.mousePosition;

            Vector2 inputPoint2 = new Vector2(inputPoint.x, inputPoint.y);

            // Gives the angle in degrees from the object's screen position to the mouse, shifted
            // into 0 to 360. A mouse straight below gives -90, stored as 270.
            rotateAngle = Mathf.Atan2(inputPoint2.y - v2.y, inputPoint2.x - v2.x) * 180 / Mathf.PI;
            if (rotateAngle < 0) rotateAngle += 360;

        }

        float angleDiff = rotateAngle - curAngle;

        // Wrapping into -180 to 180 picks the shorter turn. Aiming at 350 from 10 gives -20.
        if (angleDiff > 180) angleDiff -= 360;

        else if (angleDiff < -180) angleDiff += 360;

        // Differences of one degree or less cause no turn. Otherwise the step is angleDiff times
        // rotateSpeed times deltaTime.
        if (Mathf.Abs(angleDiff) > 1.0f)
        {
            float turning = angleDiff * rotateSpeed * Time.deltaTime;

            if (turning < 0) turning += 360;

            float setAngle = angleDiff < 180 ? curAngle + turning : curAngle - turning;

            myTransform.localRotation = Quaternion.Euler(Vector3.forward * setAngle);
        }
    }

    void OnDisable()
    {
        myTransform.localRotation = Quaternion.identity;
    }

}

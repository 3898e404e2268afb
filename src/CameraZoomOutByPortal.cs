/*
 * Watches the player's approach to this object. Within startDistance it sets playerIsNearPortal.
 * Once the player reaches its x, it unlocks GameCamera and moves itself 30 units left of the next
 * land's right bounds. Disabling it also unlocks the camera.
 */
using UnityEngine;

public class CameraZoomOutByPortal : MonoBehaviour
{
    public static CameraZoomOutByPortal instance;

    public bool playerIsNearPortal;

    private Transform _myTransform;
    public float startDistance = int.MaxValue;

    public float ENDING_CAMERA_Z_OFFSET = -300;

    void Awake()
    {
        instance = this;

        _myTransform = transform;
    }

    void Update()
    {
        if ((_myTransform.position.x - MainCharacter.tf.position.x) > startDistance)
            return;

        if (!playerIsNearPortal)
        {
            playerIsNearPortal = true;
        }

        if(_myTransform.position.x <= MainCharacter.tf.position.x)
        {
            GameCamera.instance.locked = false;

            Vector3 bounds = LandsGenerator.instance.nextRightBounds;
            _myTransform.position = new Vector3(bounds.x - 30, bounds.y, 0);
        }
    }

    void OnDisable()
    {
        GameCamera.instance.locked = false;
        playerIsNearPortal = false;
    }
}

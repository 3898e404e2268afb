/*
 * Launches the main character when it enters this trigger. It plays any attached animation, places
 * the character at this object's position plus startPosition, puts an explosion dust effect, then
 * applies a boost jump and invulnerability.
 */
using UnityEngine;

public class CannonAI : MonoBehaviour {
    public Vector2 dir;
    public float height = 200f;
    public Vector3 startPosition = Vector3.zero;

    private Transform _myTF;

    void Awake()
    {
        _myTF = transform;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == MainCharacter.go)
        {
            if (animation != null)
                animation.Play();

            // The jump vector comes from height. With the default 200 it is (200, 290).
            dir = new Vector2(height, height * 1.45f);

            MainCharacter.tf.position = _myTF.position + startPosition;

            FxAnimation.PutDust(transform.position, "ExplosionAirBig", Vector3.one * 15f);
            MainCharacter.bc.DoBoostJump(dir.x, dir.y);
            MainCharacter.bc.SetInvulerable(1);
        }
    }
}

/*
 * On enable, tweens the object for one second with an ease-in-back curve to 300 units right of the
 * character, then calls DespawnThis.
 */
using UnityEngine;

public class MissilePhysic : MonoBehaviour
{
    void OnEnable()
    {
        // The integer Range gives a height offset from -30 to 59.
        FxAnimation.AnimateTo(gameObject, MainCharacter.tf.position + new Vector3(300f, Random.Range(-30, 60), 0), 1f, iTween.EaseType.easeInBack, 0f, gameObject, "DespawnThis");
    }

    void OnDisable()
    {
        // Removing any leftover iTween stops an unfinished tween from moving the object once it is
        // disabled.
        iTween itween = GetComponent<iTween>();
        if (itween != null)
        {
            Destroy(itween);
        }
    }

    public void DespawnThis()
    {
        ObjectsGenerator.Despawn(transform);
    }
}

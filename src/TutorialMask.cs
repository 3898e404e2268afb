/*
 * Publishes its own transform and its two children, "ColoredMask" and "ColliderMask", in static
 * fields on Awake, so other code can reach them without searching. A later instance overwrites
 * them, and a missing child leaves its field null.
 */
using UnityEngine;

public class TutorialMask : MonoBehaviour
{
    public static Transform tf;
    public static Transform maskColor;
    public static Transform maskColider;

    void Awake ()
    {
        tf = transform;
        maskColor = tf.Find("ColoredMask");
		maskColider = tf.Find("ColliderMask");
    }
}

/*
 * On Awake, publishes its GameObject in a static field, so the instance that awakens last wins.
 */
using UnityEngine;

public class TutorialHolder : MonoBehaviour {
    public static GameObject tuteHolder;

    void Awake()
    {
        tuteHolder = this.gameObject;
    }
}

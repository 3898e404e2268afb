/*
 * Reactivates every direct child each time the object is enabled again, skipping the first enable
 * so that the children keep their scene state at startup.
 */
using UnityEngine;

public class CoinHolder : MonoBehaviour {

    private bool inited = false;
    private Transform myTransform;

    void OnEnable() {
        if (!inited) {
            inited = true;
            return;
        }


        int c = myTransform.childCount;
        for (int i = 0; i < c; i++) {
            myTransform.GetChild(i).gameObject.SetActive(true);
        }
        
    }

    void Awake() {
        myTransform = transform;
    }
}

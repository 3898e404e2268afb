/*
 * Points a sibling UIAnchor at the Camera child of the hierarchy root, then zeroes the local
 * position at Start.
 */
using UnityEngine;

public class UIAnchorHelper : MonoBehaviour {

    void Awake () {
        UIAnchor a = GetComponent<UIAnchor>();
        if(a == null) return;
        
        Camera c = transform.root.Find("Camera").camera;
        if(a.uiCamera != c) a.uiCamera = c;  
    }
        
    void Start() {
        transform.localPosition = Vector3.zero;
    }
}

/*
 * Logs the name of each collider that enters this object's trigger.
 */
using UnityEngine;

public class ColliderChecker : MonoBehaviour {

    void OnTriggerEnter( Collider other) {
        Debug.Log( "Collided with " + other.name);
    }

}

/*
 * Each physics step pins the object to y 55 and z 10, keeping its x.
 */
using UnityEngine;

public class GoalPositionOnEnable : MonoBehaviour 
{
	void FixedUpdate ()
    {
            transform.position = new Vector3(transform.position.x, 55, 10);
	}
}

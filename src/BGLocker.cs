/*
 * Pins this object's world Y position to zero every frame, leaving X and Z.
 */
using UnityEngine;

public class BGLocker : MonoBehaviour {
	private Transform _tf = null;
	
	void Start ()
	{
		_tf = transform;
	}
	
	void Update ()
	{
		_tf.position = new Vector3(_tf.position.x, 0f, _tf.position.z);
	}
}

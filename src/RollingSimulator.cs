/*
 * Makes a sphere look as if it rolls. Each physics step it turns the object about a chosen local
 * axis by the share of its circumference moved along world x since the last step. For example,
 * radius 0.5 with y scale 2 gives a circumference of 2π, so moving π units turns it 180 degrees.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class RollingSimulator : MonoBehaviour
{
	public Transform		target;
	public RollingAxis		rollingAxis = RollingAxis.Z;
	
	private Transform		myTransform;
	private Vector3			dir;
	private float			circumference;
	private Vector3			prevPos;
	
	public enum RollingAxis
	{
		X,
		Y,
		Z
	}
	
	private void Awake()
	{
		myTransform = transform;
		switch(rollingAxis)
		{
			case RollingAxis.X:
			dir = Vector3.right;
			break;
			
			case RollingAxis.Y:
			dir = Vector3.up;
			break;
			
			case RollingAxis.Z:
			dir = Vector3.forward;
			break;
		}
		
		float r = GetComponent<SphereCollider>().radius * myTransform.localScale.y;
		circumference = Mathf.PI * 2 * r;
	}
	
	private void FixedUpdate()
	{
		float dp = myTransform.position.x - prevPos.x;
		myTransform.Rotate(dir * dp/circumference * 360);
		
		prevPos = myTransform.position;
	}
}

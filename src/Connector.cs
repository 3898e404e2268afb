/*
 * Draws a line from this object to a chosen target. SetTarget stores both transforms and prepares
 * a LineRenderer, Update moves the line's two end points each frame while a target is set, and
 * Reset removes the renderers.
 */
using UnityEngine;

public class Connector : MonoBehaviour {
	Transform target;
	Transform self;
	
	public void Reset() {
		if (target) Destroy(target.GetComponent<LineRenderer>());
		target = null;
		Destroy(GetComponent<LineRenderer>());
	}
		
	public void SetTarget(Transform tf)
	{
		target = tf;
		// self is only assigned here, and Update reads it only while target is set, so SetTarget
		// must run before any line is drawn.
		self = transform;
		
		LineRenderer lr;
		if (gameObject.GetComponent<LineRenderer>()) {
			lr = gameObject.GetComponent<LineRenderer>();
		}
		else {
			lr = gameObject.AddComponent<LineRenderer>();
		}
		lr.material = new Material(Shader.Find("Unlit/Texture"));
		lr.SetWidth(3,3);
		return;
	}
	
	void Update () {
		if(target) {
			LineRenderer lr = GetComponent<LineRenderer>();
			lr.SetPosition(0, self.position);
			lr.SetPosition(1, target.position);
		}
	}
}

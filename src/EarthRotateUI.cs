using UnityEngine;

public class EarthRotateUI: MonoBehaviour{

	// THE FOLLOWING LINES IN UPDATEs ROTATES THE OBJECT BY PHONE ACELEROMETER
	void FixedUpdate() {
    	float accelerometerY = Input.acceleration.y;
    	float accelerometerX = Input.acceleration.x;
    	accelerometerY-=0.5f;
    	accelerometerX-=0.5f;
    	
    	// Clamping limits the tilt to about ±2.5 degrees on x and 175 to 185 degrees on y.
    	accelerometerY=Mathf.Clamp(accelerometerY,-0.5f,0.5f);
    	accelerometerX=Mathf.Clamp(accelerometerX,-0.5f,0.5f);
    	// Each step covers 0.2 times deltaTime of the gap, so 0.004 at 0.02 seconds, which gives a
    	// slow ease.
    	this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler (5*accelerometerX,180+10*accelerometerY,180), Time.deltaTime * 0.2f);
	}
}

/*
 * Scrolls the main texture leftward by bg_speed each frame, so the speed depends on the frame
 * rate.
 */
using UnityEngine;

public class bg_slide : MonoBehaviour {
	
	Vector2 offset = new Vector2(0f,0f);
	public float bg_speed = 0.02f;
	
	void Update ()
	{
		offset.x -= bg_speed;
		renderer.material.SetTextureOffset("_MainTex",offset);
	}
}

/*
 * Scrolls a material's texture each frame by adding uvAnimationRate times the frame time to a
 * running offset, and applies that offset only while the renderer is enabled.
 */
using UnityEngine;

public class BGAnimation : MonoBehaviour {
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
 
	Vector2 uvOffset = Vector2.zero;
	
	void LateUpdate() 
	{
		uvOffset += ( uvAnimationRate * Time.deltaTime );
		
		if(uvOffset.x == 5)
			uvOffset.x = 0;
		
		if(uvOffset.y == 5)
			uvOffset.y = 0;
		
		if(renderer.enabled)
			renderer.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
	}
}

/*
 * On entry, the player's gravity drops from 750 to 300, vertical speed is cut to 2%, and the jump
 * count buff rises by 999999. On exit, gravity goes back to 750 and the same buff amount is
 * removed.
 */
using UnityEngine;

public class GravitySlower : MonoBehaviour 
{
	void OnTriggerEnter( Collider other )
	{
		if(other.tag == "Player")
		{
			MainCharacter.bc.gravity 		= 300;
			MainCharacter.bc.verticalSpeed 	*= 0.02f;
			BuffManager.jumpCountBuff 		+= 999999;
		}
	}
	
	void OnTriggerExit( Collider other )
	{
		if(other.tag == "Player")
		{
			MainCharacter.bc.gravity 		= 750;
			BuffManager.jumpCountBuff 		-= 999999;
		}
	}
}

/*
 * Makes the player's sprites blink for a set time. Flashing must run as a coroutine. Reset puts
 * back full opacity if a flash is stopped partway.
 */
using UnityEngine;
using System.Collections;

public class BoyFlash : MonoBehaviour {
	public static IEnumerator Flashing(float t) 
	{
		
		// Each flash lasts 0.3 s: 0.15 s faded, then 0.15 s opaque. For example, t = 1.0 gives 3
		// flashes, and the remainder is dropped.
		int flashes = (int)(t / 0.3f);
		SpriteRenderer[] srs = MainCharacter.bc.boyHolderGO.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < flashes; ++i)
		{
			foreach (SpriteRenderer sr in srs) 
			{
				Color temp = sr.color;
				temp.a = 0.2f;
				sr.color = temp;
			}
			yield return new WaitForSeconds(0.15f);
			foreach (SpriteRenderer sr in srs) 
			{
				Color temp = sr.color;
				temp.a = 1.0f;
				sr.color = temp;
			}
			yield return new WaitForSeconds(0.15f);
		}
	}
	
	public static void Reset()
	{
		foreach (SpriteRenderer sr in MainCharacter.bc.boyHolderGO.GetComponentsInChildren<SpriteRenderer>())
        {
            Color temp = sr.color;
			temp.a = 1.0f;
			sr.color = temp;
		}
	}
}

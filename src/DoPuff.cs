/*
 * Shows a scaled puff dust effect 15 units above this object when DoPuffAnim is called.
 */
using UnityEngine;

public class DoPuff : MonoBehaviour
{
	public void DoPuffAnim()
	{	
		FxAnimation.PutDust(transform.position + Vector3.up * 15f, "PuffFXAnim", Vector3.one * 15f);
	}	
}

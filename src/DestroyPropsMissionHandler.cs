using UnityEngine;

public class DestroyPropsMissionHandler : MissionHandler
{
	/*
	 * Destroy missions (display as : Destroy ( ) Items.)
	 * view Prop's classes like: Crates.cs, Drum.cs, Wall.cs, Fence.cs.
	 */
	public void DestroyedProp()
	{
		// This is called from the prop classes each time one is destroyed.
		progress ++;
		UpdateProgressText();
		CheckCompleted();
	}
}

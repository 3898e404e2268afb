/*
 * Awake caches the FMOD studio system instance. isDoneFmodInit is true only when that instance
 * exists and reports initialized, and any exception counts as not ready.
 */
using UnityEngine;

public class InitFmodHack : MonoBehaviour
{
	private static FMOD_StudioSystem fmodStudioSystem = null;
	
	public static bool isDoneFmodInit
	{
		get
		{
			try
			{
				return fmodStudioSystem != null && fmodStudioSystem.isInitialized;		
			}
			catch
			{
				return false;
			}
		}
	}
	
	void Awake()
	{
		fmodStudioSystem = FMOD_StudioSystem.instance;
	}
	
	void DebugIsDoneFmodInit()
	{
		Debug.LogWarning("" + (fmodStudioSystem != null) + "|" + fmodStudioSystem.isInitialized);
	}
}

/*
 * Awake stores itself as the static instance and then destroys the component; isInitialized stays
 * false.
 */
using UnityEngine;

public class WoGameAndroidManager : MonoBehaviour 
{
	public static WoGameAndroidManager instance;
	
	public static bool isInitialized
	{
		get;
		private set;
	}
	
	private static string _resultListenerGO;
	
	void Awake()
	{
		instance = this;
		
		Object.Destroy(this);
	}
}

/*
 * Awake stores itself as the static instance and then destroys the component; isInitialized starts
 * false.
 */
using UnityEngine;
using System.Security.Cryptography;

public class MmGameAndroidManager : MonoBehaviour 
{
	public static MmGameAndroidManager instance;
	
	public static bool isInitialized = false;
	
	private static string _resultListenerGO;
	
	void Awake()
	{
		instance = this;
		
		Object.Destroy(this);
	}


}

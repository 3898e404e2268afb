/*
 * Awake stores itself as the static instance and then destroys the component; isInitialized keeps
 * its false default.
 */
using UnityEngine;
using System.Security.Cryptography;

public class UcAndroidManager : MonoBehaviour 
{
	public static UcAndroidManager instance;
	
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

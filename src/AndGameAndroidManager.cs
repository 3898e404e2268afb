/*
 * Awake stores this component as the static instance and then destroys it, so isInitialized and
 * isMusicEnabled keep their false defaults.
 */
using UnityEngine;
using System.Security.Cryptography;

public class AndGameAndroidManager : MonoBehaviour
{
	public static AndGameAndroidManager instance;
	
	public static bool isInitialized
	{
		get;
		private set;
	}
	
	public static bool isMusicEnabled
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

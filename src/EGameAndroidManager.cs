/*
 * Bridges purchases to an Android Java plugin. Awake records this GameObject's name and calls the
 * plugin's Init with the current activity. Buy resets BillingManager's result, marks it as
 * waiting, looks up the product's egameKey and calls the plugin's Pay with that key and the
 * listener name. OnCallback turns the returned text into a BillingResult, which ends
 * BillingManager's wait. ExitGame and OnMoreGameClick forward to the plugin the same way.
 */
using UnityEngine;
using System.Security.Cryptography;

public class EGameAndroidManager : MonoBehaviour 
{
	public static EGameAndroidManager instance;
	
	public static bool isInitialized
	{
		get;
		private set;
	}
	
	private static string _resultListenerGO;
	
	void Awake()
	{
		instance = this;
		
		// Stored once in Awake and passed to the plugin as the callback target, so renaming the
		// GameObject later is not picked up.
		_resultListenerGO = gameObject.name;
		
		// Each call gets the current activity from UnityPlayer; the using blocks release the Java
		// references once the call returns.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))

            {
                AndroidJavaClass pluginClass = new AndroidJavaClass("com.calririo.go2school.MainActivity");
                pluginClass.CallStatic("Init", new object[] { jo });
            }
        }
        
        isInitialized = true;
	}

	
	public static void Buy(string productId)
	{
		// Reset before paying so WaitForBillingResultCoroutine cannot act on a result left over
		// from an earlier purchase.
		BillingManager.billingResult = BillingResult.None;
		
		BillingManager.isWaitingResponse = true;
		
		// An unknown product gives an empty key, and that key is still passed to Pay.
		string key = GetKeyByProductId(productId);
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))

            {
                AndroidJavaClass pluginClass = new AndroidJavaClass("com.calririo.go2school.MainActivity");
                pluginClass.CallStatic("Pay", new object[] { jo, key, _resultListenerGO });
            }
        }
	}
	
	public static void OnMoreGameClick()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))

            {
                AndroidJavaClass pluginClass = new AndroidJavaClass("com.calririo.go2school.MainActivity");
                pluginClass.CallStatic("MoreGame", new object[] { jo });
            }
        }
    }
	
	public static void ExitGame()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))

            {
                AndroidJavaClass pluginClass = new AndroidJavaClass("com.calririo.go2school.MainActivity");
                // The listener name is passed so the plugin can answer with "EXIT", which
                // OnCallback handles.
                pluginClass.CallStatic("ExitGame", new object[] { jo, _resultListenerGO });
            }
        }
	}
	
	/// <summary>
	/// Reads the egameKey column of the product table, or returns an empty string when the product
	/// is not found.
	/// </summary>
	static string GetKeyByProductId(string productId)
	{
		LocalIAPProduct product = BillingManager.GetLocalProduct(productId);
		
		if (product != null)
		{
			return product.egameKey;
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// "SUCCESS", "FAILED" and "CANCELLED" map to the matching results. "EXIT" quits the
	/// application without touching the result. Any other text sets None, which keeps
	/// BillingManager waiting.
	/// </summary>
	public void OnCallback(string key)
	{
		Debug.Log("EGameAndroidManager:OnCallback(" + key + ")");
		
		switch(key)
		{
			case "SUCCESS":
			{
				BillingManager.billingResult = BillingResult.Succeed;
				break;
			}
			case "FAILED":
			{
				BillingManager.billingResult = BillingResult.Failed;
				break;
			}
			case "CANCELLED":
			{
				BillingManager.billingResult = BillingResult.Cancelled;
				break;
			}
			case "EXIT":
			{
				Application.Quit();
				return;
			}
			default:
			{
				BillingManager.billingResult = BillingResult.None;	
				break;
			}
		}
	}
}

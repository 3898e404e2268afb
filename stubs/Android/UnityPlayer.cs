// Stands in for the Java class com.unity3d.player.UnityPlayer on the phone: its static
// currentActivity (the game's Android activity), which the game hands to its Java plug-ins.
// Registered with AndroidJavaClass by its [JavaClass] name.
using UnityEngine;

namespace JavaStandIns
{
	[JavaClass("com.unity3d.player.UnityPlayer")]
	public class UnityPlayer
	{
		public static readonly Activity currentActivity = new Activity();

		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			AndroidJavaStandIns.UnitySendMessage(gameObjectName, methodName, message);
		}
	}

	/// <summary>The game's Android activity (android.app.Activity): nothing to do on this side.</summary>
	public class Activity
	{
	}
}

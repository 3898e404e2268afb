/*
 * Keeps the server's device record in step with the push registration ID saved in PlayerPrefs.
 * When OnRegisterSuccess receives an ID that differs from the saved one, it asks ServerManager to
 * delete the old device if one was saved, posts the new ID, then saves it; an unchanged ID sends
 * nothing.
 */
using UnityEngine;

public class NotificationRemoteManager : MonoBehaviour {

	private const string KEY_DEVICE_REG_ID = "DeviceRegisterID";

	private const string GAME_THRIVE_APP_ID = "YOUR_PUSH_APP_ID";

	private const string GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";

	private const string GCM_PUSH_IO_API_KEY = "YOUR_GCM_API_KEY";

	public static NotificationRemoteManager instance;

	private string registerID = string.Empty;

	private void Awake(){
		instance = this;
		DestroyObject(this);
	}

	public void Register(){
	}

	public void OnRegisterSuccess(string id){
		registerID = id;
		string oldRegisterID = PlayerPrefs.GetString(KEY_DEVICE_REG_ID);

		if (registerID != oldRegisterID){
			if (!string.IsNullOrEmpty(oldRegisterID)){
				StartCoroutine(ServerManager.instance.DeleteDevice(oldRegisterID));
			}
			StartCoroutine(ServerManager.instance.PostDevice(registerID));
			PlayerPrefs.SetString(KEY_DEVICE_REG_ID, registerID);
		}
	}
}

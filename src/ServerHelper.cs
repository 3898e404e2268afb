/*
 * Builds and checks the checksums that guard server requests and replies, and shows the blocking
 * dialogs for sync, update, maintenance and tampering. Checksums are MD5 sums of a pipe-joined raw
 * string with a license key appended; the key is read once from a bundled resource. The ordered
 * helpers turn JSON objects keyed "0","1",… into arrays, which the checksum builders flatten.
 * ValidateReturnParam recomputes the expected checksum from the caller's raw string and compares
 * it with the server's reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class ServerHelper{

    /// <summary>
    /// Kept between calls so that the argument-less re-show from ShowMaintenance's own callback
    /// repeats the last subtitle.
    /// </summary>
    public static string maintenanceSubtitle = string.Empty;
    public static bool isRequiredUpdate = false;
 	public static bool isForceUpdate = false;
    private static string _licenseKey = string.Empty;

 	/// <summary>
 	/// Loaded lazily from the first CSV row of the "License" text asset and cached. An empty value
 	/// counts as not loaded, so the asset is read again on the next access.
 	/// </summary>
 	private static string licenseKey { get {
		if(_licenseKey == string.Empty) {
			string[] csv = CSVHelper.SplitCsvToRows((Resources.Load("License", typeof(TextAsset)) as TextAsset), true, false);
			_licenseKey = csv[0];
		}		
		return _licenseKey;
	} }
    public static string myChannel { get { return "4"; } }

	public static string AppendParam(string time, string checksum) {

		string uTime = WWW.EscapeURL(time);
		// Only the time is URL-escaped; the checksum is appended as given. The result starts with
		// "&", so it must follow existing query parameters.
		string escapingParam = "&t=" + uTime + "&checksum=" + checksum;

		return escapingParam;
	}

	public static string GetChecksum(string checksumRaw) {
		
		return MD5Wrapper.Md5Sum(checksumRaw + licenseKey);
	}

	/// <summary>
	/// The player's ID is prefixed only when it is positive. For example, ID 42 and raw "a|" hash
	/// "42a|" plus the key; with ID 0 only "a|" plus the key is hashed.
	/// </summary>
	public static string GetChecksumWithID(string checksumRaw) {
		
		return MD5Wrapper.Md5Sum(string.Empty
		                         + ((MyInfo.myID > 0) ? (string.Empty + MyInfo.myID) : string.Empty)
		                         + checksumRaw 
		                         + licenseKey);
	}

	/// <summary>
	/// Reads keys "0","1",… and stops at the first gap, so {"0":x,"1":y,"3":z} gives [x,y]. Any
	/// exception, such as a null value, is swallowed and returns the items collected so far.
	/// </summary>
	public static string[] GetOrderedStringArray(Hashtable ht) {

		List<string> stringList = new List<string>();

		try {
			for(int i = 0, count = ht.Count; i < count; i ++) {
				if(!ht.ContainsKey(i.ToString()))
					break;

				stringList.Add(ht[i.ToString()].ToString());
			}
		}catch{}

		return stringList.ToArray();
	}

	public static Hashtable[] GetOrderedHashtableArray(Hashtable ht) {
		
		List<Hashtable> htList = new List<Hashtable>();
		
		try {
			for(int i = 0, count = ht.Count; i < count; i ++) {
				if(!ht.ContainsKey("" + i))
					break;
				
				// A value that is not a Hashtable becomes a null entry rather than stopping the
				// loop.
				htList.Add(ht["" + i] as Hashtable);
			}
		}catch{}
		
		return htList.ToArray();
	}

	
	/// <summary>
	/// Missing keys are skipped, so later values shift left. A null value becomes "" through string
	/// concatenation.
	/// </summary>
	public static string[] GetStringArray(Hashtable ht, params string[] keys) {

		List<string> stringList = new List<string>();

		try {
			foreach(string key in keys) {
				if(ht.ContainsKey(key))
					stringList.Add("" + ht[key]);
			}
		}catch{}
			
		return stringList.ToArray();
	}

	public static string GetChecksumRaw(string[] strList) {
		if(strList.Length <= 0)
			return string.Empty;

		// ["a","b"] gives "a|b|". Every value, including the last, is followed by a pipe.
		return string.Join("|", strList) + "|";
	}

	public static string GetChecksumRaw(Hashtable ht, params string[] keys) {
		return GetChecksumRaw(GetStringArray(ht, keys));
	}

	public static string GetOrderChecksumRaw(Hashtable ht) {
		return GetChecksumRaw(GetOrderedStringArray(ht));
	}

	/// <summary>
	/// Items are concatenated with no extra separator: {id:1,n:x},{id:2,n:y} with keys id,n gives
	/// "1|x|2|y|". A null item adds "" because GetStringArray swallows the null access.
	/// </summary>
	public static string GetOrderedChecksumRawWithKeys(Hashtable ht, params string[] keys) {
		Hashtable[] htList = GetOrderedHashtableArray(ht);

		string rawStr = string.Empty;
		foreach(Hashtable item in htList) {
			rawStr += GetChecksumRaw(item, keys);
		}

		return rawStr;
	}

	public static Hashtable GetHashtable(string str) {
		// The direct cast throws if the decoded JSON is not a Hashtable.
		return (Hashtable)MiniJSON.jsonDecode (str);
	}

	/// <summary>
	/// Checks run in order: reply present, status "success", checksum present, checksum equal to
	/// GetChecksum(checksumRaw). Error codes are 5/7/8 for Post functions and 10/12/13 otherwise. A
	/// failed status posts no error. Every failure can open the sync prompt.
	/// </summary>
	public static bool ValidateReturnParam(Hashtable returnParam, string checksumRaw, string functionName, string url, bool askSynOnError = true, bool printError = true) {
		
		bool isPost = IsPost(functionName);

		if(returnParam == null) {
			ServerManager.StartPostError((isPost) ? 5 : 10, functionName + ": No result returned", url);
			
			if(ServerSettings.SERVER_MODE && askSynOnError)
				AskSyncServer();
			
			return false; 
		}

		if(!returnParam.ContainsKey("status") || returnParam["status"] == null || returnParam["status"].ToString() != "success") {

			if(ServerSettings.SERVER_MODE && askSynOnError)
				AskSyncServer();

			return false;
		}

		if(!returnParam.ContainsKey("checksum") || returnParam["checksum"] == null) {
			ServerManager.StartPostError((isPost) ? 7 : 12, functionName + ": Return checksum not found", url);

			if(ServerSettings.SERVER_MODE && askSynOnError)
				AskSyncServer();

			return false; 
		}

		if(returnParam["checksum"].ToString() != GetChecksum(checksumRaw)) {

            // printError only affects mismatch reporting. When the server sent its own raw string,
            // both sides are logged so the difference can be seen.
            if(printError) {
                ServerManager.StartPostError((isPost) ? 8 : 13, "Return checksum invalid", url);
                
                if(returnParam.ContainsKey("checksum_raw")) {
                    Debug.Log(functionName + "(L):" + checksumRaw);
                    Debug.Log(functionName + "(R):" + (returnParam["checksum_raw"] != null ? returnParam["checksum_raw"].ToString() : string.Empty));

                    ServerManager.StartPostError(13, "L:" + checksumRaw, url);
                    ServerManager.StartPostError(13, "R:" + (returnParam["checksum_raw"] != null ? returnParam["checksum_raw"].ToString() : string.Empty), url);
                }
            }

			if(ServerSettings.SERVER_MODE && askSynOnError)
				AskSyncServer();

			return false;
		}

		return true;
	}

	/// <summary>
	/// A lighter check with no checksum comparison and no sync prompt.
	/// </summary>
	public static bool ValidateReturnParam(Hashtable ht, string functionName, string url) {

		bool isPost = IsPost(functionName);

		if(ht == null) { 
			ServerManager.StartPostError((isPost) ? 5 : 10, functionName + ": no result returned", url);
			return false; 
		}

		if(!ht.ContainsKey("status") || ht["status"].ToString() != "success") {
            return false;
        }

		return true;
	}

	/// <summary>
	/// An empty ID returns the default picture. Otherwise the picture is read from a locally saved
	/// JPEG, and the default is used if reading or decoding fails.
	/// </summary>
	public static Texture2D GetPlayerProfilePic(string fbID = "") {

		string path;

		if(fbID != string.Empty) {
			path = Application.persistentDataPath + "/profile_pic_" + fbID + ".jpg";
		}
		else { //my pic
			return AssetBundleManager.defaultProfilePic;
		}

		Texture2D profilePic = new Texture2D(50, 50, TextureFormat.RGB24, false);
		try {
			byte[] imageFile = System.IO.File.ReadAllBytes(path);
			
			profilePic.LoadImage(imageFile);
		}catch(Exception) {
			profilePic = AssetBundleManager.defaultProfilePic;
		}

		return profilePic;
	}

	public static bool IsPost(string functionName) {
		// Names shorter than four characters make Substring throw.
		return functionName.Substring(0, 4) == "Post";
	}

	public static void GoToAppStore() {
		Application.OpenURL(ServerURLs.updateVersionURL);

		// Shows the prompt again after opening the store, so it stays on screen when the player
		// returns.
		ShowUpdateVersionRequired();
	}
    
	public static void AskSyncServer() {
		if(ServerSettings.SERVER_MODE) {
			UILoadingDialogue.isEnabled = false;

			// The confirm callback reloads local data from the server. The loading dialog is
			// turned off first, and the confirm is then locked.
			UIConfirm.Show(new EventDelegate.Callback(ServerManager.instance.UpdateAllLocal),
			               null,
			               UIConfirm.Type.Normal,
			               StringHelper.Localize("Syncing"),
			               StringHelper.Localize("We demand syncing with our master server right now.") + "\n\n" + StringHelper.Localize(" - Lord Orrin"),
			               0,
			               -1);

			UIConfirm.locked = true;
		}
	}

	public static void ShowUpdateVersionRequired() {

		string storeName = "EGame Store";

		// In forced mode both callbacks reopen the store, so the dialog cannot be dismissed.
		if(isForceUpdate) {
			UIConfirm.Show(new EventDelegate.Callback(ServerHelper.GoToAppStore),
				new EventDelegate.Callback(ServerHelper.GoToAppStore),
				UIConfirm.Type.Normal,
				StringHelper.Localize("New Version Available"),
				StringHelper.Localize("Please update the game in {0}.", StringHelper.Localize(storeName)),
				0,
				-1);	
		}
		else {
	    UIConfirm.Show(new EventDelegate.Callback(ServerHelper.GoToAppStore),
					   new EventDelegate.Callback(UIActiveManager.OnVersionUpdateRequiredFinish),
					   UIConfirm.Type.Normal,
					   StringHelper.Localize("New Version Available"),
					   StringHelper.Localize("Please update the game in {0}.", StringHelper.Localize(storeName)),
					   0,
					   -1);
	    }
	}

	public static void ShowContactAdmin() {
		// Both callbacks show this same dialog again, so it reappears whatever the player chooses.
		UIConfirm.Show(new EventDelegate.Callback(ServerHelper.ShowContactAdmin),
					   new EventDelegate.Callback(ServerHelper.ShowContactAdmin),
					   UIConfirm.Type.Normal,
					   StringHelper.Localize("Serious Problem"),
					   StringHelper.Localize("Unauthroized game data changes dectected. Please contact admin."),
					   0,
					   -1);
	}

	public static void ShowMaintenance(string s = null) {
        if(!string.IsNullOrEmpty(s))
            maintenanceSubtitle = s;

		UIConfirm.Show(new EventDelegate.Callback(() => ServerHelper.ShowMaintenance()),
					   null,
					   UIConfirm.Type.Normal,
					   StringHelper.Localize("Server On Maintenance"),
					   maintenanceSubtitle,
					   0,
					   -1);
	}
}

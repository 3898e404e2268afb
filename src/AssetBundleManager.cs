/*
 * Downloads the server's list of asset bundles at startup, fetches each one through Unity's
 * version cache, and offers typed loaders that can check local Resources before the loaded
 * bundles. Start waits for connectivity and takes the bundle list from the server or, when
 * offline, from the copy saved in PlayerPrefs. It then downloads each bundle in order and
 * registers it with the matching content database, saving a fresh list when one came from the
 * server. The bundle map and the language name list are static, so they outlive this component and
 * are shared by every static loader, and isCompleted marks the end of the whole pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleManager : MonoBehaviour
{
	private const string KEY_ASSET_BUNDLES = "AssetBundles";
	/// <summary>
	/// ENABLED picks the branch in LoadObject; ENABLE_UNRELEASED adds a last lookup under
	/// "Unreleased/".
	/// </summary>
	public static readonly bool ENABLED = true;
	public static readonly bool ENABLE_UNRELEASED = false;
	public static Texture2D defaultProfilePic;
	
	public bool debugMode;
	public static bool isCompleted = false;

	private int totalBundles;
	/// <summary>
	/// The counter is shown before it is incremented, so with 3 bundles the label reads [1/3], then
	/// [2/3], then [3/3].
	/// </summary>
	private int downloadingBundles = 1;	// this is displayed, so first 1 instead of 0
	
	/// <summary>
	/// Keyed by bundle name; an entry means that bundle has been downloaded in this session, and
	/// Reset empties it.
	/// </summary>
	private static Dictionary<string, AssetBundle> assetBundles = new Dictionary<string, AssetBundle>();
	/// <summary>
	/// Filled in Start with bundles flagged hasLanguage and read by LoadLanguages in a later Awake,
	/// so it is empty on the first run.
	/// </summary>
	private static List<string> languageBundleNames = new List<string>();

	void Awake()
	{
		// Language prefabs come from names gathered by an earlier Start; on the first Awake
		// nothing is loaded.
		LoadLanguages();
		
		// game scene persists after changing level, so destroy once entered here.
		if (Application.loadedLevelName == "game")
		{
			// Destroy removes only this component, and not at once, so the rest of Awake still
			// runs.
			Destroy(this);
		}
		defaultProfilePic = LoadTexture2D("profile_pic_default");
	}

	IEnumerator Start()
	{
		if (debugMode)
		{
			Debug.Log("AssetBundleManager:Start()");
		}
		// Make sure that it is over internet at this point.
		yield return StartCoroutine(NetworkManager.instance.EnsureInternet(false));
		
		List<ServerBundle> serverBundles = new List<ServerBundle>();
		bool isBundlesUpdated = false;
		// Offline, the list saved by an earlier online run is used, so the same names and versions
		// are requested as last time.
		if (NetworkManager.isOffline)
		{
			string[] sa = PlayerPrefsX.GetStringArray(KEY_ASSET_BUNDLES);
			foreach (string s in sa)
			{
				serverBundles.Add(new ServerBundle(s));
			}
		}
		else
		{
			// If GetBundles fails, the callback is never called: the list stays empty, nothing is
			// downloaded and the saved list is not overwritten.
			yield return StartCoroutine(GetBundles((List<ServerBundle> value) => { serverBundles = value; isBundlesUpdated = true; }));
		}
		
		// Download as WWW
		totalBundles = serverBundles.Count;
		foreach (ServerBundle serverBundle in serverBundles)
		{
			// Bundles download one at a time; a name already in the map returns at once inside
			// DownloadAssetBundle.
			yield return StartCoroutine(DownloadAssetBundle(serverBundle.name, serverBundle.version));
			if (serverBundle.hasLanguage)
			{
				languageBundleNames.Add(serverBundle.name);
			}
		}
		// Only a list received from the server is saved, in the string form that the
		// ServerBundle(string) constructor reads back when offline.
		if (isBundlesUpdated)
		{
			List<string> bundleStrings = new List<string>();
			foreach (ServerBundle sb in serverBundles)
			{
				bundleStrings.Add(sb.playerPrefString);
			}
			PlayerPrefsX.SetStringArray(KEY_ASSET_BUNDLES, bundleStrings.ToArray());
		}

		OnDownloadComplete();
	}
	
	private void LoadLanguages()
	{
		if (languageBundleNames.Count > 0)
		{
			foreach (string languageBundleName in languageBundleNames)
			{
				// tryResourceFirst is false, so the Vanilla resources path is skipped and the
				// prefab comes from the bundle named after the language; a miss is logged in
				// LoadObject and skipped here.
				GameObject languageGO = LoadPrefab(languageBundleName, "I2Languages" + StringHelper.UCFirst(languageBundleName), false);	// local resource has priority
				if (languageGO == null)
				{
					continue;
				}
				NGUITools.AddChild(gameObject, languageGO);
			}		
		}
	}

	private IEnumerator GetBundles(System.Action<List<ServerBundle>> result)
	{
		yield return StartCoroutine(NetworkManager.instance.EnsureInternet(true));	// should block when offline
		// The server time, formatted and URL-escaped, goes into the t query parameter.
		string getURL = ServerURLs.getBundlesURL + "&t=" + WWW.EscapeURL(ServerManager.serverTime.ToString("yyyy-MM-dd HH:mm:ss"));
		if (debugMode)
		{
			Debug.Log(getURL);
		}
		WWW bundlesGet = new WWW(getURL);
		yield return bundlesGet;
		
		if (bundlesGet.error != null)
		{
			Debug.LogError("GetBundles Error: " + bundlesGet.error);
			yield break;
		}

		var returnParam = ServerHelper.GetHashtable(bundlesGet.text);
		if (ServerHelper.ValidateReturnParam(returnParam, "GetBundles", getURL))
		{
			var tmp = new List<ServerBundle>();
			// Each hashtable in the ordered reply becomes one ServerBundle, keeping the server's
			// order.
			var htList = ServerHelper.GetOrderedHashtableArray(returnParam);
			foreach (Hashtable ht in htList)
			{
				tmp.Add(new ServerBundle(ht));
			}
			result(tmp);
		}
	}
	
	private IEnumerator DownloadAssetBundle(string bundleName, int version)
	{
		if (debugMode)
		{
			Debug.Log("AssetBundleManager:DownloadAssetBundle(" + bundleName + "," + version + ")");
		}
		// A bundle loaded in this session is not fetched again until Reset clears the map.
		if (assetBundles.ContainsKey(bundleName))	// already downloaded
		{
			yield break;
		}
		// Wait for the Caching system to be ready
		while (!Caching.ready)
		{
			yield return null;
		}
		string bundleURL = ServerURLs.bundleURL + "android_" + bundleName + ".unity3d";
		
		if (debugMode)
		{
			Debug.Log(bundleURL);
		}
		
		string progressText = StringHelper.Localize("Downloading content") + " [{0}/{1}]";
		LoadMenu.UpdateProgressText(string.Format(progressText, string.Empty + downloadingBundles++, string.Empty + totalBundles));

		// The version is passed so Unity's cache is reused when it holds that version and the
		// bundle is fetched again when the server names a different one.
		using (WWW www = WWW.LoadFromCacheOrDownload(bundleURL, version))
		{
			while (!www.isDone)
			{
				LoadMenu.UpdateProgressBar(www.progress);
				yield return null;
			}
			if (www.error != null)
			{
				// On error the exception ends this coroutine before the bundle is added, so the
				// name stays absent from the map.
				throw new System.Exception("AssetBundle download (" + bundleURL + ") failed:" + www.error);
			}
			// Cache the AssetBundle for future
			assetBundles.Add(bundleName, www.assetBundle);
			www.Dispose();
		}
		
		// set when necessary
		if (bundleName.StartsWith("clothings"))
		{
			// Names are routed by prefix, for example "cards_2" goes to CardDatabase; names with
			// none of these prefixes are only kept in the map.
			ClothingDatabase.AddBundle(bundleName);
		}
		else if (bundleName.StartsWith("cards"))
		{
			CardDatabase.AddBundle(bundleName);
		}
		else if (bundleName.StartsWith("stages"))
		{
			StageDatabase.AddBundle(bundleName);
		}
		else if (bundleName.StartsWith("characters"))
		{
			CharacterDatabase.AddBundle(bundleName);
		}
		
		yield return null;
	}
	
	private void OnDownloadComplete()
	{
		if (debugMode)
		{
			Debug.Log("AssetBundleManager:OnDownloadComplete()");
		}
		isCompleted = true;
		// Clears the progress label and empties the bar once all bundles are handled.
		LoadMenu.UpdateProgressText(string.Empty);
		LoadMenu.UpdateProgressBar(0f);	// to hide progress bar
	}
	
	public static bool ContainsBundle(string bundleName)
	{
		return assetBundles.ContainsKey(bundleName);
	}
	
	public static AssetBundle GetAssetBundle(string bundleName)
	{
		AssetBundle ab = null;
		// TryGetValue leaves ab null for an unknown name, so callers get null instead of an
		// exception.
		assetBundles.TryGetValue(bundleName, out ab);
		return ab;
	}

	public static Material LoadMaterial(string bundleName, string materialName, bool tryResourceFirst = true)
	{
		return LoadObject(bundleName, materialName, typeof(Material), tryResourceFirst) as Material;
	}
	
	public static Texture LoadTexture(string bundleName, string textureName, bool tryResourceFirst = true)
	{
		return LoadObject(bundleName, textureName, typeof(Texture), tryResourceFirst) as Texture;
	}

	public static Texture LoadTexture(string textureName, bool tryResourceFirst = true)
	{
		// The one-name overloads fix the bundle name; this one reads from "textures".
		return LoadTexture("textures", textureName, tryResourceFirst);
	}

	public static Texture LoadLocalCardTexture(string textureName)	// load prior from resources
	{
		return LoadTexture("cards", textureName);
	}

	public static Texture LoadLocalClothingTexture(string textureName)	// load prior from resources
	{
		return LoadTexture("clothings", textureName);
	}
	
	public static Texture LoadQuestTexture(string textureName, bool tryResourceFirst = true)
	{
		return LoadTexture("quests", textureName, tryResourceFirst);
	}
	
	public static Texture2D LoadTexture2D(string bundleName, string textureName, bool tryResourceFirst = true)
	{
		// Loads by type Texture and then casts, so a texture that is not a Texture2D yields null.
		return LoadObject(bundleName, textureName, typeof(Texture), tryResourceFirst) as Texture2D;
	}

	public static Texture2D LoadTexture2D(string textureName, bool tryResourceFirst = true)
	{
		return LoadTexture2D("textures", textureName, tryResourceFirst);
	}
	
	public static Sprite LoadSprite(string bundleName, string spriteName, bool tryResourceFirst = true)
	{
		return LoadObject(bundleName, spriteName, typeof(Sprite), tryResourceFirst) as Sprite;
	}
	public static Sprite LoadSprite(string spriteName, bool tryResourceFirst = true)
	{
		return LoadSprite("textures", spriteName, tryResourceFirst);
	}
	
	public static Sprite LoadLocalCardSprite(string spriteName)	// load prior from resources
	{
		return LoadSprite("cards", spriteName);
	}
	
	public static Sprite LoadLocalClothingSprite(string spriteName)	// load prior from resources
	{
		return LoadSprite("clothings", spriteName);
	}
	
	public static Sprite LoadQuestSprite(string spriteName, bool tryResourceFirst = true)
	{
		return LoadSprite("quests", spriteName, tryResourceFirst);
	}

	public static AudioClip LoadAudio(string audioName, bool tryResourceFirst = true)
	{
		AudioClip ac = LoadObject("sounds", audioName, typeof(AudioClip), tryResourceFirst) as AudioClip;
		return ac;
	}

	public static GameObject LoadPrefab(string bundleName, string prefabName, bool tryResourceFirst = true)
	{
		return LoadObject(bundleName, prefabName, typeof(GameObject), tryResourceFirst) as GameObject;
	}

	public static GameObject LoadPrefab(string prefabName, bool tryResourceFirst = true)
	{
		return LoadPrefab("prefabs", prefabName, tryResourceFirst);
	}
	
	public static GameObject LoadFx(string fxName, bool tryResourceFirst = true)
	{
		return LoadPrefab("fx", fxName, tryResourceFirst);
	}

	public static GameObject LoadEnemy(string enemyName, bool tryResourceFirst = true)
	{
		return LoadPrefab("enemies", enemyName, tryResourceFirst);
	}

	public static GameObject LoadCollectables(string powerupName, bool tryResourceFirst = true)
	{
		return LoadPrefab("collectables", powerupName, tryResourceFirst);
	}

	public static GameObject LoadSkill(string skillName, bool tryResourceFirst = true)
	{
		return LoadPrefab("cards", skillName, tryResourceFirst);
	}

	public static GameObject LoadBullet(string bulletName, bool tryResourceFirst = true)
	{
		return LoadPrefab("bullets", bulletName, tryResourceFirst);
	}

	public static GameObject LoadSky(string skyName, bool tryResourceFirst = true)
	{
		return LoadPrefab("skies", skyName, tryResourceFirst);
	}
	
	public static GameObject LoadMissionIcon(string targetName, bool tryResourceFirst = true)
	{
		return LoadPrefab("missionIcon", targetName, tryResourceFirst);
	}
	
	public static TextAsset LoadTextAsset(string bundleName, string textAssetName, bool tryResourceFirst = true)
	{
		return LoadObject(bundleName, textAssetName, typeof(TextAsset), tryResourceFirst) as TextAsset;
	}
	
	public static TextAsset LoadPatternTextAsset(string textAssetName, bool tryResourceFirst = true)
	{
		return LoadTextAsset("patterns", textAssetName, tryResourceFirst);
	}

	/// <summary>
	/// Search order: Resources "Vanilla/&lt;bundle&gt;/&lt;name&gt;" when tryResourceFirst is set,
	/// then the named bundle, then "Unreleased/" when that flag is on. For LoadTexture("cards",
	/// "x") that is Resources/Vanilla/cards/x, then the "cards" bundle. A miss logs an error and
	/// returns null; any exception is caught and also gives null.
	/// </summary>
	public static Object LoadObject(string bundleName, string objectName, System.Type systemTypeInstance, bool tryResourceFirst = true)
	{
		Object o = null;
		try
		{
			if (!ENABLED)	// temporary flag before using bundles for everything
			{
				if (tryResourceFirst)
				{
					o = Resources.Load("Vanilla/" + bundleName + "/" + objectName, systemTypeInstance);
				}
				if (o == null)
				{
					o = Resources.Load("AssetBundles/" + bundleName + "/" + objectName, systemTypeInstance);
				}
				if (o == null && ENABLE_UNRELEASED)
				{
					o = Resources.Load("Unreleased/" + bundleName + "/" + objectName, systemTypeInstance);
				}
			}
			else
			{
				if (tryResourceFirst)
				{
					o = Resources.Load("Vanilla/" + bundleName + "/" + objectName, systemTypeInstance);
				}
				if (o == null)
				{
					if (!assetBundles.ContainsKey(bundleName))
					{
						// A bundle that is not loaded only warns here; the error below still
						// follows when nothing else matches.
						Debug.LogWarning("Asset bundle \"" + bundleName + "\" not found.");
					}
					else
					{
						o = assetBundles[bundleName].Load(objectName, systemTypeInstance);
					}
				}
				if (o == null && ENABLE_UNRELEASED)
				{
					o = Resources.Load("Unreleased/" + bundleName + "/" + objectName, systemTypeInstance);
				}
			}
		}
		catch
		{
			Debug.LogError(string.Format("AssetBundleManager:LoadObject - {0} \"{1}\" is not found in \"{2}\" asset bundle.", systemTypeInstance, objectName, bundleName));
			return null;
		}
		if (o == null)
		{
			Debug.LogError(string.Format("AssetBundleManager:LoadObject - {0} \"{1}\" is not found in \"{2}\" asset bundle.", systemTypeInstance, objectName, bundleName));
		}
		return o;
	}

	public static void Reset()
	{
		// unload all AssetBundle
		foreach (KeyValuePair<string, AssetBundle> kv in assetBundles)
		{
			// Unload(false) frees the bundle data but leaves objects already loaded from it in
			// use; clearing the map then makes ContainsBundle return false and the next download
			// pass fetch the bundles again.
			kv.Value.Unload(false);
		}
		// empty map
		assetBundles.Clear();
	}
}

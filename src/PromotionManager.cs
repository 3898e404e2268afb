/*
 * Caches server promotions and their images. The promotion list is stored as strings in
 * PlayerPrefs, and each image is stored as a file under persistentDataPath. Awake restores both
 * from the cache. SetPromotion replaces the list, saves it and starts a coroutine that downloads
 * missing images. The coroutine then loads all textures and deletes image files that the new list
 * no longer names. The textures array matches serverPromotions index for index, and an entry is
 * null where its image could not be found or loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PromotionManager : MonoBehaviour 
{
	public bool debugMode = false;

	public static PromotionManager instance = null;

	public static bool isReady
	{
		get
		{
			// Readiness needs a non-empty list and the loaded flag. An empty cache leaves the flag
			// false, so this stays false until SetPromotion finishes loading.
			return serverPromotions != null && serverPromotions.Length > 0 && isTexturesLoaded;
		}
	}
	private const string KEY_PROMOTION_CACHED = "PromotionCached";
	private const string KEY_PROMOTION_CACHED_FILES = "PromotionCachedFiles";
	public static ServerPromotion[] serverPromotions;
	public static Texture2D[] textures;
	public static bool isTexturesLoaded;

	void Awake()
	{
		instance = this;
		serverPromotions = null;
		textures = null;
		isTexturesLoaded = false;
		ReadCachedPromotions();
	}
	
	void ReadCachedPromotions ()
	{
        string[] strings = PlayerPrefsX.GetStringArray(KEY_PROMOTION_CACHED);
		serverPromotions = new ServerPromotion[strings.Length];
		for (int i = 0, max = strings.Length; i < max; i++)
		{
			serverPromotions[i] = new ServerPromotion(strings[i]);
		}

        // With no cached promotions, textures stays null and isTexturesLoaded stays false.
        if (serverPromotions.Length <= 0 )
            return;

		textures = new Texture2D[serverPromotions.Length];
		List<string> cachedFiles = new List<string>();
		// Read textures and cache fileName to cachedFiles list
		for( int i = 0; i < serverPromotions.Length ; ++i )
		{
			ServerPromotion sp = serverPromotions[i];
            string filePath = GetPromotionFilePath(sp.filename);
            // A missing file leaves null at that index. LoadTexturesCoroutine downloads it on the
            // next SetPromotion.
            if (filePath == null || !System.IO.File.Exists(filePath))
                continue;

			cachedFiles.Add(sp.filename);
			Texture2D tex = new Texture2D(sp.width, sp.height, TextureFormat.RGB24, false);
			try 
			{
				byte[] byteArray = File.ReadAllBytes(filePath);
               tex.LoadImage(byteArray); 
			} 
			catch 
			{
				// The texture is dropped if reading or decoding throws, so callers must handle
				// null entries.
				tex = null;
			}
			textures[i] = tex;
		}
		isTexturesLoaded = true;
	}
	
	static void WriteCachedPromotions ()
	{
		string[] strings = new string[serverPromotions.Length];
		for (int i = 0, max = serverPromotions.Length; i < max; i++)
		{
			strings[i] = serverPromotions[i].playerPrefString;
		}
        PlayerPrefsX.SetStringArray(KEY_PROMOTION_CACHED, strings);
	}

	public static void SetPromotion(ServerPromotion[] newServerPromotions)
	{
		if(instance.debugMode)
			Debug.Log("UIPromotion:SetPromotion(" + newServerPromotions + ")");
		
		serverPromotions = newServerPromotions;
		WriteCachedPromotions ();
		// isTexturesLoaded is not cleared here. If it was already true, isReady can report true
		// while the coroutine is still filling the new textures array.
		instance.StartCoroutine(instance.LoadTexturesCoroutine());
	}

	IEnumerator LoadTexturesCoroutine()
	{
		textures = new Texture2D[serverPromotions.Length];
		List<string> cachedFiles = new List<string>();
		// Downloads and saves promotion images if new
		for( int i = 0; i < serverPromotions.Length; ++i )
		{
			ServerPromotion sp = serverPromotions[i];
			string fileFullPath = GetPromotionFilePath(sp.filename);
			if(fileFullPath == null)
				continue;
			if(!File.Exists(fileFullPath))
			{
				WWW www = new WWW( ServerSettings.DOMAIN + "promotions/" + sp.filename );
				if(debugMode) Debug.Log( ServerSettings.DOMAIN + "promotions/" + sp.filename );
				yield return www;
				// A failed download leaves a null at that index and is tried again next time.
				if(!string.IsNullOrEmpty(www.error))
					continue;
				// The downloaded image is re-encoded as PNG before saving, so the cached file is
				// always PNG whatever the server sent.
				File.WriteAllBytes(fileFullPath, www.texture.EncodeToPNG ());
			}
			cachedFiles.Add(sp.filename);
			Texture2D tex = new Texture2D(sp.width, sp.height, TextureFormat.RGB24, false);
			try 
			{
				byte[] byteArray = File.ReadAllBytes(fileFullPath);
                tex.LoadImage(byteArray); 
			} 
			catch 
			{
				tex = null;
			}
			textures[i] = tex;
		}
		isTexturesLoaded = true;

		// Delete old cached
		string[] prevCachedFiles = PlayerPrefsX.GetStringArray(KEY_PROMOTION_CACHED_FILES);
		// Compares against the previous run's saved list. Only files from that list that are
		// absent from this run's successful set are deleted, and the saved list is then replaced.
		foreach (string filename in prevCachedFiles)
		{
			string oldPath = GetPromotionFilePath(filename);
			if(oldPath != null && !cachedFiles.Contains(filename))
			{
				File.Delete (oldPath);
			}
		}
        PlayerPrefsX.SetStringArray(KEY_PROMOTION_CACHED_FILES, cachedFiles.ToArray());
	}
	
	public static void ClearCachedPromotion()
	{
		// Deletes only files recorded by the last load, then both keys. The in-memory
		// serverPromotions and textures are left as they are.
		List<string> cachedFiles = new List<string>(PlayerPrefsX.GetStringArray(KEY_PROMOTION_CACHED_FILES));
		foreach (string filename in cachedFiles)
		{
			string filePath = GetPromotionFilePath(filename);
			if (filePath == null)
				continue;
			File.Delete (filePath);
			Debug.Log("Deleted promotion image at: " + filePath);
		}
        PlayerPrefs.DeleteKey(KEY_PROMOTION_CACHED_FILES);
        PlayerPrefs.DeleteKey(KEY_PROMOTION_CACHED);
	}

	/// <summary>
	/// Returns null for an empty name, for any path error, or when the combined path resolves
	/// outside persistentDataPath. For example, "../x" resolves above the base and yields null. The
	/// trailing separator stops a sibling folder such as "/data/app2" from matching base
	/// "/data/app".
	/// </summary>
	private static string GetPromotionFilePath(string filename)
	{
		if (string.IsNullOrEmpty(filename))
			return null;
		try
		{
			string basePath = Path.GetFullPath(Application.persistentDataPath);
			string fullPath = Path.GetFullPath(Path.Combine(basePath, filename));
			string baseWithSeparator = basePath;
			if (!baseWithSeparator.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
			    !baseWithSeparator.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				baseWithSeparator += Path.DirectorySeparatorChar;
			if (!fullPath.StartsWith(baseWithSeparator, System.StringComparison.Ordinal))
				return null;
			return fullPath;
		}
		catch (System.Exception)
		{
			return null;
		}
	}

	public static void DestroyMe()
	{
		// Destroys the owning GameObject, but the static arrays and flags keep their values.
		Destroy(instance.gameObject);
	}
}

using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Loads a scene on top of the running one (e.g. a boss scene into the game), without
/// unloading anything. It makes itself on first use and lives across scene loads.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	private static SceneLoader _singleton;

	public static SceneLoader singleton
	{
		get
		{
			if (_singleton == null)
			{
				GameObject go = new GameObject("SceneLoader");
				DontDestroyOnLoad(go);
				_singleton = go.AddComponent<SceneLoader>();
			}
			return _singleton;
		}
	}

	private bool isLoading;

	void Awake()
	{
		if (_singleton != null && _singleton != this)
		{
			Destroy(this);
			return;
		}
		_singleton = this;
	}

	/// <summary>
	/// Loads sceneName additively. When it is loaded, the scene's root object (named after the
	/// scene) is moved by offset, then onLoaded runs. A load asked for while another runs is
	/// refused.
	/// </summary>
	public void Load(string sceneName, Action onLoaded, Vector3 offset)
	{
		if (isLoading)
		{
			Debug.LogWarning("SceneLoader:Load(" + sceneName + ") - Still loading a scene.");
			return;
		}
		StartCoroutine(LoadCoroutine(sceneName, onLoaded, offset));
	}

	IEnumerator LoadCoroutine(string sceneName, Action onLoaded, Vector3 offset)
	{
		isLoading = true;
		AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
		yield return async;
		isLoading = false;

		if (offset != Vector3.zero)
		{
			GameObject root = GameObject.Find(sceneName);
			if (root != null) root.transform.position += offset;
		}
		if (onLoaded != null) onLoaded();
	}
}

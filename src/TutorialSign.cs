using UnityEngine;

/// <summary>
/// A hint sign in a run, shown until the player has passed one. A subclass sets KEY, the
/// PlayerPrefs key that records the pass, before calling base.Awake.
/// </summary>
public class TutorialSign : MonoBehaviour
{
	protected string KEY;

	protected virtual void Awake()
	{
	}

	// Also when a pooled piece carrying the sign comes back.
	void OnEnable()
	{
		if (!string.IsNullOrEmpty(KEY) && PlayerPrefs.GetInt(KEY, 0) > 0)
			gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == MainCharacter.go && !string.IsNullOrEmpty(KEY))
			PlayerPrefs.SetInt(KEY, 1);
	}
}

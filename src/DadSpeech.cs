using UnityEngine;
using System.Collections;

/// <summary>
/// The speech bubble of the dad (or the girl or the king) in a run. ShowText is a coroutine that
/// the caller runs: the line stays for its duration, or until HideText when the duration is
/// negative. The speaker's picture is the child named after the speaker.
/// </summary>
public class DadSpeech : MonoBehaviour
{
	public static DadSpeech instance;
	/// <summary>
	/// A line is on screen.
	/// </summary>
	public static bool isDadOn = false;

	private UILabel textLabel;
	private int lineCount;

	void Awake()
	{
		instance = this;
		textLabel = transform.Find("Text").GetComponent<UILabel>();
		HideText();
	}

	public IEnumerator ShowText(string text, float duration = -1f, bool isMute = false, SpeechSpeaker speaker = SpeechSpeaker.Dad)
	{
		// A later line replaces this one, and this one's timer must not hide it.
		int line = ++lineCount;
		textLabel.text = StringHelper.Localize(text);
		foreach (SpeechSpeaker s in System.Enum.GetValues(typeof(SpeechSpeaker)))
		{
			Transform portrait = transform.Find(s.ToString());
			if (portrait != null)
				portrait.gameObject.SetActive(s == speaker);
		}
		gameObject.SetActive(true);
		isDadOn = true;
		if (!isMute && AudioManager.instance != null)
			AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.DadSpeech);

		if (duration < 0f)
			yield break;
		yield return new WaitForSeconds(duration);
		if (line == lineCount)
			HideText();
	}

	public void HideText()
	{
		isDadOn = false;
		gameObject.SetActive(false);
	}
}

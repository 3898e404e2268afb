/*
 * Produces a typewriter effect on the attached label. FeedText stores localized text and resets
 * the clock, and each frame shows as many characters as the elapsed time allows.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TextFeeder : MonoBehaviour {
	UILabel label;
	public int charsPerSecond = 20;
	string text = string.Empty;
	int curChars;
	float timeStarted;
	bool isEnabled = true;
	
	void Awake()
	{
		label = GetComponent<UILabel>();
		timeStarted = Time.time;
	}
	
	void Update()
	{
		if (isEnabled) {
			// Example: after 0.5 s at 20 characters per second, 10 characters show. Once the count
			// exceeds the text length, the full text is shown and updating stops.
			int chars = Mathf.FloorToInt((Time.time - timeStarted) * charsPerSecond);
			if (chars != curChars) {
				if (chars <= this.text.Length)
				{
					label.text = this.text.Substring(0, chars);
				}
				else
				{
					isEnabled = false;
					label.text = this.text.Substring(0, this.text.Length);
				}
				curChars = chars;
			}
		}
	}
	
	public void FeedText(string text)
	{
		this.text = StringHelper.Localize(text);
		curChars = 0;
		timeStarted = Time.time;
		isEnabled = true;
	}
}

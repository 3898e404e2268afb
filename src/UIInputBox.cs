/*
 * Runs a shared text-entry popup that filters what the player types and optionally checks it
 * against a sensitive-word list. Awake stores the single instance and hides it, and the static
 * Toggle opens it with caller-supplied change, confirm and hide callbacks, a character limit and a
 * sensitive-check flag. While the popup is open, OnInputChange cuts and filters the text before it
 * runs the change callback. OnInputConfirm either rejects a sensitive name or runs the confirm
 * callback and hides. The word list is a static cache loaded from a resource once, and every later
 * open reuses it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class UIInputBox : MonoBehaviour
{
	private const string FILENAME_SENSITIVE_DB = "SensitiveWordsDatabase";
	public static UIInputBox instance;
	public UILabel titleLabel;
	public UILabel subtitleLabel;
	public UILabel textLabel;
	public UIInput textInput;
	public GameObject confirmButtonGO;
	private EventDelegate.Callback changeCallBack;
	private EventDelegate.Callback confirmCallBack;
	private EventDelegate.Callback hideCallBack;
	/// <summary>
	/// Toggle(true) overwrites this default on every open with its own parameter, which defaults to
	/// 6.
	/// </summary>
	private int allowedCharacters = 7;
	private bool checkSensitive = true;
	/// <summary>
	/// Static and filled at most once by LoadSensitiveWordsDatabase, and nothing in this class
	/// clears it.
	/// </summary>
	private static List<string> sensitiveWordsList = new List<string>();

	public static bool isShown
	{
		// Reads the static instance, so this throws if no UIInputBox has run Awake yet.
		get { return instance.gameObject.activeInHierarchy; }
	}

	public static string inputValue
	{
		get { return instance.textInput.value; }
	}

	void Awake()
	{
		instance = this;
		gameObject.SetActive(false);
		transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Showing sets the keyboard type, loads the word list when checking, replaces all three
	/// callbacks and greys the confirm button. Hiding runs the hide callback and clears the change
	/// and confirm callbacks, but it keeps hideCallBack set.
	/// </summary>
	public static void Toggle(bool isShown, EventDelegate.Callback changeCallBack = null, EventDelegate.Callback confirmCallBack = null, EventDelegate.Callback hideCallBack = null, int allowedCharacters = 6, bool checkSensitive = true, UIInput.KeyboardType keyboardType = UIInput.KeyboardType.Default)
	{
		instance.gameObject.SetActive(isShown);
		if (isShown)
		{
			instance.textInput.keyboardType = keyboardType;
			if (checkSensitive)
			{
				LoadSensitiveWordsDatabase();
			}
			instance.changeCallBack = changeCallBack;
			instance.confirmCallBack = confirmCallBack;
			instance.hideCallBack = hideCallBack;
			// The confirm button starts disabled on each open, and nothing in this class enables
			// it again except a call to ToggleConfirmButton(true).
			ToggleConfirmButton(false);
			instance.allowedCharacters = allowedCharacters;
			instance.checkSensitive = checkSensitive;
		}
		else
		{
			if (instance.hideCallBack != null)
			{
				EventDelegate.Execute(new List<EventDelegate>() { new EventDelegate(instance.hideCallBack)});
			}
			instance.changeCallBack = null;
			instance.confirmCallBack = null;
		}
	}

	public static void UpdateInput(string inputText, bool isInputSameAsLabel = true)
	{
		instance.textLabel.text = inputText;
		// With isInputSameAsLabel false, the label shows inputText while the input field is
		// emptied.
		instance.textInput.value = isInputSameAsLabel ? inputText : string.Empty;
	}

	public static void UpdateTitle(string title, string subtitle)
	{
		instance.titleLabel.text = title;
		instance.subtitleLabel.text = subtitle;
	}

	public static void ToggleConfirmButton(bool isEnabled = true)
	{
		// When the button is enabled during a tutorial, HackUIPanel runs on every
		// TutorialHackTargetUIPanel that targets the confirm button.
		if (isEnabled && TutorialInstance.currentInstance != null)
		{
			TutorialHackTargetUIPanel[] hackTargets = TutorialInstance.currentInstance.GetComponents<TutorialHackTargetUIPanel>();
			for (int j = 0; j < hackTargets.Length; j++)
			{
				if (hackTargets[j].targetTransform == instance.confirmButtonGO.transform)
				{
					hackTargets[j].HackUIPanel();
				}
			}
		}

		// The button is always shown. A disabled state is only a grey tint plus a disabled
		// collider, which blocks clicks.
		instance.confirmButtonGO.SetActive(true);
		instance.confirmButtonGO.GetComponent<UISprite>().color = isEnabled ? Color.white : Color.grey;
		instance.confirmButtonGO.collider.enabled = isEnabled;
	}

	public static void Hide()
	{
		Toggle(false);
	}

	public void DoHide()
	{
		Hide();
	}

	public void EndHideAnim()
	{
		gameObject.SetActive(false);
		// hideCallBack is still set after Toggle(false), so it runs here as well as in
		// Toggle(false) when both paths are used.
		if (hideCallBack != null)
		{
			EventDelegate.Execute(new List<EventDelegate>() { new EventDelegate(hideCallBack) });
		}
	}

	public void OnInputChange()
	{
		if (textInput.value.Length > 0)
		{
			var v = textInput.value;

			// Remove(n) keeps the first n characters. For example, with a limit of 6, "abcdefgh"
			// becomes "abcdef".
			if (v.Length > allowedCharacters)
			{
				v = v.Remove(allowedCharacters);
			}

			// Drops every character that is neither Chinese nor an English letter or digit. The
			// i-- rechecks the character that shifts into slot i. For example, in "a_b" the "_" at
			// 1 is removed, i drops to 0, and then "b" is checked at 1.
			for (int i = 0; i < v.Length; i++)
			{
				var oneLetter = v[i].ToString();
				if (!StringHelper.IsChinese(oneLetter) && !StringHelper.IsEngOrNum(oneLetter))
				{
					v = v.Remove(i, 1);
					i--;
				}
			}

			textInput.value = v;
		}

		if (changeCallBack != null)
		{
			EventDelegate.Execute(new List<EventDelegate>() { new EventDelegate(changeCallBack) });
		}
	}

	public void OnInputConfirm()
	{
		// On a match the popup stays open: a warning dialogue shows, the field is cleared, and the
		// confirm callback does not run.
		if (checkSensitive && IsSensitiveOf(textInput.value))
		{
			AskChangeName();
			textInput.value = string.Empty;
			return;
		}

		if (confirmCallBack != null)
		{
			EventDelegate.Execute(new List<EventDelegate>() { new EventDelegate(confirmCallBack) });
		}

		Hide();
	}

	private static void LoadSensitiveWordsDatabase()
	{
		// A non-empty list means it is already loaded. Only rows of at most 6 characters are kept.
		if (sensitiveWordsList.Count > 0) return;
		var sensitiveWordsDatabaseTA = Resources.Load(FILENAME_SENSITIVE_DB) as TextAsset;
		string[] sensitiveWordsDatabase = CSVHelper.SplitCsvToRows(sensitiveWordsDatabaseTA, false, false);
		for (int i = 0; i < sensitiveWordsDatabase.Length; i++)
		{
			if (sensitiveWordsDatabase[i].Length <= 6)
			{
				sensitiveWordsList.Add(sensitiveWordsDatabase[i]);
			}
		}
	}

	private static bool IsSensitiveOf(string name)
	{
		// With no list loaded the check cannot run, so it warns and accepts any name.
		if (sensitiveWordsList.Count == 0)
		{
			Debug.LogWarning("UIInputBox:IsSensitiveOf - List sensitiveDatabase is empty.");
			return false;
		}

		// Names that mix Chinese with letters or digits have the letters and digits stripped
		// before matching, so two Chinese characters plus "ab" are matched as the two characters
		// alone. Names that are purely one kind stay whole.
		if (StringHelper.ContainChinese(name) && StringHelper.ContainEngOrNum(name))
		{
			for (int pos = 0; pos < name.Length; pos++)
			{
				if (StringHelper.ContainEngOrNum(name[pos].ToString()))
				{
					name = name.Remove(pos, 1);
					pos--;
				}
			}
		}

		int sensitiveCount = 0;
		for (int i = 0; i < sensitiveWordsList.Count; i++)
		{
			// Each entry is used as a case-insensitive regex pattern, so any regex symbols in it
			// act as syntax. Entries longer than the possibly stripped name are skipped.
			Regex CheckSensitive = new Regex(sensitiveWordsList[i], RegexOptions.IgnoreCase);
			if (sensitiveWordsList[i].Length > name.Length) continue;
			if (CheckSensitive.IsMatch(name))
			{
				sensitiveCount++;
			}
		}
		
		// One matching entry is enough to reject the name.
		return sensitiveCount > 0;
	}

	private static void AskChangeName()
	{
		UIConfirm.Show(null, null, UIConfirm.Type.Normal, StringHelper.Localize("Opps"), StringHelper.Localize("You can't use this name. Try another one please."), 0, -1);
	}
}

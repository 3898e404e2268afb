/*
 * Awake forces Simplified Chinese as the current localization language, and inspector context-menu
 * entries switch to English or Traditional Chinese; each switch happens only when that language
 * exists. isLocalizationInitialized only reports whether Simplified Chinese is current.
 */
using UnityEngine;
using I2.Loc;

public class LanguageChanger : MonoBehaviour 
{
	public static bool isLocalizationInitialized
	{
		get
		{
			return LocalizationManager.CurrentLanguage == "简体中文";
		}
	}

	void Awake()
	{
		SetToSimpliedChinese();
	}

	[ContextMenu("English")]
	void SetToEnglish()
	{
		if (LocalizationManager.HasLanguage("English"))
		{
			LocalizationManager.CurrentLanguage = "English";
		}
	}

	[ContextMenu("简体中文")]
	void SetToSimpliedChinese()
	{
		if (LocalizationManager.HasLanguage("简体中文"))
		{
			LocalizationManager.CurrentLanguage = "简体中文";
		}
	}

	[ContextMenu("繁體中文")]
	void SetToTraditionalChinese()
	{
		if (LocalizationManager.HasLanguage("繁體中文"))
		{
			LocalizationManager.CurrentLanguage = "繁體中文";
		}
	}
}

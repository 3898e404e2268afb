/*
 * Runs the loading scene. It shows the logo for 1 s, chooses the next scene, and once the startup
 * checks pass it loads that scene asynchronously while filling the progress bar. Start sends a
 * first launch to Intro. It also sends there a new install that never chose a colour, after wiping
 * PlayerPrefs. Otherwise the game scene loads.
 */
using UnityEngine;

public class LoadMenu : MonoBehaviour
{
    public static LoadMenu instance;

    public GameObject producterLogoGO;
    public GameObject loadingPanelGO;
    public UILabel progresLabel;
    public UISprite progressBarSprite;

    private AsyncOperation asyncOperation;
    private bool isAllChecksPassed = false;
    private bool isDoneLoadingScene = false;
    private string level = "game";

    void Awake()
    {
        instance = this;
        ToggleProducterLogo();
        Invoke("HideProducterLogo", 1);
    }

    void Start()
    {
        if (!PlayerPrefs.HasKey("IntroPlayed"))
        {
            level = "Intro";
            PlayerPrefs.SetInt("IntroPlayed", 1);
            PlayerPrefs.SetInt("Key_DontPlayLogoAtUIGamePlayStart", 1);
        }
        else if(GameManager.isNewInstall && !PlayerPrefs.HasKey("SelectedColor"))
        {
            level = "Intro";
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("IntroPlayed", 1);
            PlayerPrefs.SetInt("Key_DontPlayLogoAtUIGamePlayStart", 1);
        }
    }

	public void FixedUpdate ()
    {
        // Each physics step checks localization, internet (in server mode), asset bundles and FMOD
        // init. Once all have passed, isAllChecksPassed skips these checks.
        if (!isAllChecksPassed)
        {
            if (!LanguageChanger.isLocalizationInitialized) return;
            if (ServerSettings.SERVER_MODE && !NetworkManager.isConnectedToInternet) return;
            if (!AssetBundleManager.isCompleted) return;
            if (!InitFmodHack.isDoneFmodInit) return;
        }
        isAllChecksPassed = true;
        // The load starts only once, and its progress is copied to the bar until the operation
        // reports done.
        if (asyncOperation == null) asyncOperation = Application.LoadLevelAsync(level);
        if (!isDoneLoadingScene)
        {
            UpdateProgressBar(asyncOperation.progress);
            if (asyncOperation.isDone) isDoneLoadingScene = true;
        }
	}

    private void ToggleProducterLogo(bool isShown = true)
    {
        producterLogoGO.SetActive(isShown);
        loadingPanelGO.SetActive(!isShown);
    }

    private void HideProducterLogo()
    {
        ToggleProducterLogo(false);
    }

    public static void UpdateProgressText(string text)
    {
        if (instance == null) return;
        // Does nothing before Awake sets instance. An empty string shows a default localized text.
        if (text == string.Empty)
            instance.progresLabel.text = StringHelper.Localize("Creating blackholes...");
        else instance.progresLabel.text = text;
    }

    public static void UpdateProgressBar(float f)
    {
        if (instance == null) return;
        instance.progressBarSprite.fillAmount = f;
    }
}

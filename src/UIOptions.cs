/*
 * Runs the options menu: on/off switches for music, sound and notifications, feedback submission,
 * redeem codes, a screen resolution cycle, a tutorial replay and links to social pages. Each
 * switch flips the stored setting, then redraws its sprite from that setting, and Start syncs all
 * the sprites once. Feedback and redeem codes go through ServerManager coroutines after a
 * connection check, and code entry runs through the shared UIInputBox.
 */
using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// This component controls the options menu.
/// It is expected that this component exists as a singleton (only exists once in the scene).
/// Singleton instance of UIOptions
/// </summary>
public class UIOptions : MonoBehaviour {
    public static UIOptions instance;               //Singleton instance of UIOptions
    public UISprite musicButtonSprite;              //Button that determines whether the music should be ON or OFF
    public UISprite soundButtonSprite;              //Button that determines whether the sound should be ON or OFF
    public UISprite noticeButtonSprite;             //Button that determines whether notice be ON or OFF
    public UISprite activityButtonSprite;           //Button that determines whether activity be ON or OFF
    public UISprite facebookButtonSprite;           //placeholders
    public UILabel facebookLabel;                    //placeholders
    public UILabel feedbackLabel;                   //label of the feedback

    public UIInput feedbackInput;
    public UILabel versionLabel;

    private Vector2 defaultScreenResolution;
    private float resolutionLevel = 1;
    #region MonoBehaviour functions

    void Awake() {
        instance = this;
        
        //Slide the options menu down (off screen)
        transform.localPosition = Vector3.down * 24f;

        // Starts hidden until Toggle(true) shows it.
        Toggle(false);
    }

    /// <summary>
    /// Each time the menu opens, it clicks the BtnOption tab so the menu starts on that tab, and
    /// refreshes the version text.
    /// </summary>
    void OnEnable() {
        //Activate general tab
        transform.Find("BtnOption").GetComponent<UIPanelTab>().OnClick();
        versionLabel.text = StringHelper.Localize("version : {0}", TrackedBundleVersion.Current.version);
    }

    public void Start() {
        SetFacebookButton();
        SetButtons();

        // The resolution at startup is the base that ChangeResolution scales.
        defaultScreenResolution = new Vector2(Screen.width, Screen.height);
    }

    #endregion

    #region Other functions

    public static void Toggle(bool isEnabled = true) {
        instance.gameObject.SetActive(isEnabled);
    }

    public static void Hide() {
        // Closing returns to the main menu and steps the game state back.
        Toggle(false);
        UIMenu.ShowMainMenu();
        GameState.SwitchState_Backward();
    }

    public void DoHide() {
        Hide();
    }

    public void OnFeedbackChange() {
        feedbackLabel.text = feedbackInput.value;
    }
    
    public void OnFeedbackSubmit() {
        // Empty feedback is not sent.
        if (!string.IsNullOrEmpty(feedbackInput.value)) {
            StartCoroutine(OnFeedbackSubmitCoroutine()); 
        }
    }
    public void ChangeResolution() {
        // Cycles the scale 1, 0.75, 0.5, then back to 1, since 0.25 falls below 0.5. Example: from
        // 1920x1080, the first click sets 1440x810 full screen.
        resolutionLevel -= 0.25f;
        if (resolutionLevel < 0.5f) {
            resolutionLevel = 1f;
        }
        Screen.SetResolution((int)(defaultScreenResolution.x * resolutionLevel), (int)(defaultScreenResolution.y * resolutionLevel), true);
    }
    
    private IEnumerator OnFeedbackSubmitCoroutine() {
        // In server mode, a loading dialog shows and the post is awaited. Otherwise, an offline
        // device gets the need-internet dialog with a retry, and an online one starts the post
        // without waiting for it.
        if (ServerSettings.SERVER_MODE) {
            UILoadingDialogue.Show("UIOptions:OnFeedbackSubmitCoroutine");
            yield return StartCoroutine(ServerManager.instance.PostFeedback(feedbackInput.value));
        } else {
            if (NetworkManager.isOffline) {
                UIConfirm.ShowNeedInternet(OnFeedbackSubmit);
                yield break;
            } else {
                StartCoroutine(ServerManager.instance.PostFeedback(feedbackInput.value));
            }
        }

        // Once past the offline check, the thank-you message, clearing and placeholder text follow
        // in every case.
        UIConfirm.Show(UIConfirm.Type.Normal, StringHelper.Localize("Feedback Submitted"), StringHelper.Localize("Thanks for your valuable feedback, we will respond to it ASAP."), 5);
        feedbackInput.value = string.Empty;
        feedbackLabel.text = StringHelper.Localize("Please enter your feedback here and then press 'OK!'");

        if (ServerSettings.SERVER_MODE) {
            // Closes the loading dialog, which only server mode opened.
            UILoadingDialogue.Hide();
        }
    }

    private void SetButtons() {
        // Sprites named on and off mirror the current settings.
        musicButtonSprite.spriteName = AudioManager.instance.isMusicEnabled ? "on" : "off";
        soundButtonSprite.spriteName = AudioManager.instance.isSoundEnabled ? "on" : "off";
        noticeButtonSprite.spriteName = NotificationLocalManager.isNotificationEnabled ? "on" : "off";
    }

    public void SetFacebookButton() {
        // Both Facebook controls are hidden.
        facebookButtonSprite.gameObject.SetActive(false);
        facebookLabel.gameObject.SetActive(false);
    }

    #endregion

    #region Control related functions

    // <summary>
    // Toggles the music ON/OFF, based on the player's preference
    // </summary>
    public void OnMusicClick() {
        // Flips the setting first, then reads it back for the sprite; the sound and notice
        // handlers below work the same way.
        AudioManager.instance.isMusicEnabled = !AudioManager.instance.isMusicEnabled;
        musicButtonSprite.spriteName = AudioManager.instance.isMusicEnabled ? "on" : "off";
    }

    // <summary>
    // Toggles the sound ON/OFF, based on the player's preference
    // </summary>
    public void OnSoundClick() {
        AudioManager.instance.isSoundEnabled = !AudioManager.instance.isSoundEnabled;
        soundButtonSprite.spriteName = AudioManager.instance.isSoundEnabled ? "on" : "off";
    }

    // <summary>
    // Toggles the notifications ON/OFF, based on the player's preference
    // </summary>
    public void OnNoticeClick() {
        NotificationLocalManager.isNotificationEnabled = !NotificationLocalManager.isNotificationEnabled;
        noticeButtonSprite.spriteName = NotificationLocalManager.isNotificationEnabled ? "on" : "off";
    }

    public void OnActivityClick() {
    }

    public void OnFacebookButtonClick() {
        
    }

    public void OnFollowFacebookClick() {
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }

    public void OnFollowTwitterClick() {
        Application.OpenURL("https://twitter.com/examplestudiogame");
    }
    
    public void OnTutorialClick() {
        // Replaying the tutorial needs the active character to be owned; otherwise a warning shows
        // and nothing else happens.
        if (!CharacterManager.activeCharacterOwned) {
            CharacterManager.ShowActiveCharacterNoOwnedWarning();
            return;
        }

        // Logs out, resets the scene, sets the ForceIntro flag and loads the Loading scene, in
        // that order.
        ServerManager.instance.PostLogout();
        GameManager.ResetScene();
        PlayerPrefs.SetInt("ForceIntro", 1);
        Application.LoadLevel("Loading");
    }

    public void ShowRedeemCode() {
        // Raises the menu panel depth while the input box is open; OnRedeemCodeHide puts it back
        // to 0.
        UIMenu.myPanel.depth = 2;
        UIInputBox.Toggle(true, OnRedeemCodeChange, OnRedeemCodeConfirm, OnRedeemCodeHide, 12, false);
        UIInputBox.UpdateInput(StringHelper.Localize("Enter Your Redeem Code"));
        UIInputBox.UpdateTitle(StringHelper.Localize("Redeem Gift"), StringHelper.Localize("Code:"));
    }

    public void OnRedeemCodeChange() {
        var specialInput = UIInputBox.inputValue;

        // Strips non-alphanumeric characters on each change, and an empty result shows the prompt
        // again. Confirm is enabled only at exactly 12 characters, so "AB-CD" becomes ABCD and
        // stays disabled.
        var inputValue = StringHelper.StripNonAlphanumeric(specialInput);
        if (string.IsNullOrEmpty(inputValue)) {
            UIInputBox.UpdateInput(StringHelper.Localize("Enter Your Redeem Code"));
        } else {
            UIInputBox.UpdateInput(inputValue, true);
        }
        UIInputBox.ToggleConfirmButton(inputValue.Length == 12);
    }

    public void OnRedeemCodeConfirm() {
        StartCoroutine(OnRedeemCodeConfirmCoroutine());
    }

    private IEnumerator OnRedeemCodeConfirmCoroutine() {
        // When offline, shows the need-internet dialog with this confirm as the retry.
        if (NetworkManager.isOffline) {
            UIConfirm.ShowNeedInternet(OnRedeemCodeConfirm);
            yield break;
        }

        UILoadingDialogue.Show("UIOptions:OnRedeemCodeConfirmCoroutine");

        ServerRedeemCodeRewards srcr = new ServerRedeemCodeRewards();
        // The callback replaces the default srcr with the server's answer.
        yield return StartCoroutine(ServerManager.instance.PostRedeemCode(UIInputBox.inputValue, value => srcr = value));
        UILoadingDialogue.Hide();

        // Rewards animate only when some came back, and only after any loading dialog has closed.
        if (srcr.rewards != null && srcr.rewards.Length > 0) {
            while (UILoadingDialogue.isLoading) yield return null;
            UIRewardAnimation.PlayRewards(srcr.rewards, BonusClassify.RedeemCode);
        }
    }


    public void OnRedeemCodeHide() {
        // Restores the depth raised in ShowRedeemCode.
        UIMenu.myPanel.depth = 0;   
    }
    

    #endregion

    private void OnApplicationPause(bool isPaused)
    {
        // Deselects the feedback field when the app is paused.
        if (isPaused)
        {
            if (feedbackInput.isSelected)
            {
                feedbackInput.isSelected = false;
            }
        }
    }
}

/*
 * Slides the world map between the story stages at the origin and the endless-mode chick view 1930
 * units down. The choice is stored in PlayerPrefs, so the next launch opens on the same view. The
 * show methods are locked by isEnabled until the one-second tween calls Reset, so a request made
 * mid-slide is ignored. It also moves the "under attack" icon to the current planet's quest stage
 * button.
 */
using UnityEngine;

public class UIWorldMap : MonoBehaviour
{
    const float POS_SHOW_CHICK = -1930f;
    const string KEY_PLAY_MODE = "PlayMode";
    const float BIG_CHICKA_MOVE_TIME = 1f;

    public bool debugMode = false;
    /// <summary>
    /// The last button given the under-attack icon, kept so the next call can clear it.
    /// </summary>
    static UIStageButton uiStageButtonUnderAttack;
    
    GameObject _myGO;
    public static UIWorldMap instance;
    bool isEnabled = true;
    public static bool isOnEndlessMenu = false;

    void Awake()
    {
        instance = this;

        // switch the play mode
        if (PlayerPrefs.GetInt(KEY_PLAY_MODE, 0) == 0)
        {
            // Play mode 0, the default, is story; any other value is endless.
            transform.localPosition = Vector3.zero;
            isOnEndlessMenu = false;
        }
        else
        {
            transform.localPosition = Vector3.up * POS_SHOW_CHICK;
            isOnEndlessMenu = true;
        }

        _myGO = gameObject;
    }

    void Start()
    {      
        StartCoroutine(PlanetController.instance.CenterOnNewStageBtnCoroutine());

        if (isOnEndlessMenu)
        {
            // Starting in the endless view hides the current planet.
            PlanetController.ToggleCurrentPlanet(false);
        }
    }

    void OnEnable()
    {
       
    }

    public static void ShowEndlessChick()
    {
        if (instance.isEnabled)
        {
            instance.isEnabled = false;
            isOnEndlessMenu = true;

            PlanetController.ToggleCurrentPlanet(false);  
            
            // The tween calls Reset on this object when it ends, unlocking further switches.
            FxAnimation.AnimateTo(instance._myGO, Vector3.up * POS_SHOW_CHICK, BIG_CHICKA_MOVE_TIME, iTween.EaseType.easeInOutCubic, 0f, instance._myGO, "Reset");
            PlayerPrefs.SetInt(KEY_PLAY_MODE, 1);

            UIFrontpage.SwitchInformationPanels(true);
            UIStatusBar.SwitchUpDownButtons(true);
            UIFrontpage.instance.ShowEndlessFrontPage();
            UIFrontpage.ToggleBottomLeftButtons(false);
            
            // Fires the tutorial trigger 0.1 s after the one-second slide ends.
            instance.Invoke("SendTriggerEndlessAnimDone", BIG_CHICKA_MOVE_TIME+0.1f);
        }        
    }

    public static void ShowStoryStages()
    {
		// Ignored while an endless run is active.
		if (LandsGenerator.endlessMode) return;

        if (instance.isEnabled)
        {
            instance.isEnabled = false;
            isOnEndlessMenu = false;

            PlanetController.ToggleCurrentPlanet(true);                  

            FxAnimation.AnimateTo(instance._myGO, Vector3.zero, BIG_CHICKA_MOVE_TIME, iTween.EaseType.easeInOutCubic, 0f, instance._myGO, "Reset");
            PlayerPrefs.SetInt(KEY_PLAY_MODE, 0);

            UIFrontpage.SwitchInformationPanels(false);
            UIStatusBar.SwitchUpDownButtons(false);
            UIFrontpage.instance.ShowStoryFrontPage();
            UIFrontpage.ToggleBottomLeftButtons(true);
        }
    }

    public static void PrepareShowStagePanel()
    {
        UIStatusBar.SwitchMode(true);
        UIFrontpage.ToggleAll(false);
    }

    public static void HighlightQuestStageButton()
    {
        if (instance.debugMode) Debug.Log("UIWorldMap:HighlightQuestWorld()");

        UIStageButton uiStageButton = instance.CanHighLightQuestInCurrentPlanet();      

        // With no eligible button, the previous icon is cleared but the stored reference stays.
        if (uiStageButton == null)
        {
            // should remove the effect the lastest one
            if (uiStageButtonUnderAttack != null)
            {
                uiStageButtonUnderAttack.ToggleUnderAttackIcon(false);
            }  
            return;
        }

        uiStageButton.ToggleUnderAttackIcon(true);

        // The first highlight is stored; a different button takes over after the old one's icon is
        // cleared.
        if (uiStageButtonUnderAttack == null)
        {
            uiStageButtonUnderAttack = uiStageButton;
        }
        else if (uiStageButtonUnderAttack != uiStageButton)
        {
            uiStageButtonUnderAttack.ToggleUnderAttackIcon(false);
            uiStageButtonUnderAttack = uiStageButton;
        }
    }

    UIStageButton CanHighLightQuestInCurrentPlanet()
    {
        if (!QuestManager.isStageQuestReady || !StageManager.isReady)
        {
            return null;
        }

        Vector3 stage = QuestManager.GetQuestStageIdOnPlanet(PlanetController.currentPlanet);
        // Vector3.zero means this planet has no quest stage.
        if (stage == Vector3.zero)
        {
            return null;
        }

        UIStageButton uiStageButton = PlanetController.instance.GetUIStageButtonByStageIdOnPlanet(PlanetController.currentPlanet, stage);
        if (uiStageButton == null)
        {
            return null;
        }
        
        return uiStageButton;
    }

    void SendTriggerEndlessAnimDone()
    {
        if (TutorialInstance.currentInstance != null)
        {
            TutorialManager.SetTriggerEvent(TutorialTriggerEvent.StartTrigger_ShowEndlessMode_Done);
        }
    }

    /// <summary>
    /// Called by the slide tween on completion.
    /// </summary>
    public void Reset()
    {
        isEnabled = true;
    }
}

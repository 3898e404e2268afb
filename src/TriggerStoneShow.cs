/*
 * Runs once, the first time a Player-tagged collider enters this trigger: it shows the shared
 * tutorial panel, set up from the inspector fields, and then applies one-shot gameplay effects.
 * Start caches the UI anchor. OnTriggerEnter sets a guard and calls ShowTutorialPanel, which runs
 * GetPanel and then SetPanel, followed by DoLogic. OnDestroy hides the panel again. Jump state is
 * shared across all instances through static fields: a disabling stone saves the current
 * jump-count buff in oriJumpBuff, and a later enabling stone restores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TriggerStoneShow : MonoBehaviour
{
    public string babyText = string.Empty;
    public string tutorialText = string.Empty;
    public Vector3 tutorialPanelPosition = Vector3.zero;
    public Vector3 tutorialPanelScale = Vector3.one;
    public Vector3 tutorialHandRotation = Vector3.zero;
    public Vector3 tutorialTextPosition = Vector3.zero;
    /// <summary>
    /// Shared by every instance; set true by a disabling stone and false by an enabling one.
    /// </summary>
    public static bool forbidenJump = false;

    public bool enableJump;
    public bool disableJump;
    public bool showSkills;
    public bool showRainbowBar;

    /// <summary>
    /// int.MinValue means no buff has been saved; a disabling stone writes this value and an
    /// enabling stone reads it.
    /// </summary>
    public static int oriJumpBuff = int.MinValue;

    private GameObject tutorialPanelGo;
    private Transform tutorialHandTransform;
    private Transform tutorialTextTransform;
    private tk2dTextMesh tutorialTextLabel;
    private SpriteRenderer tutorialHandSprite;
    private Transform tutorialPanelParentTransfrom;
    /// <summary>
    /// Keeps the panel and DoLogic to a single run per instance, even if the Player leaves and
    /// re-enters.
    /// </summary>
    private bool _isTriggered = false;



    void Start()
    {
        if (UIGamePlay.instance)
        {
            // The cached anchor becomes the panel's parent in SetPanel; it stays null when no
            // UIGamePlay instance exists.
            tutorialPanelParentTransfrom = UIGamePlay.instance.transform.Find("Camera/AnchorCenter/");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !_isTriggered)
        {
            _isTriggered = true;

            ShowTutorialPanel();
            DoLogic();
        }
    }

    void OnDestroy()
    {
        HidePanel();
    }

    /// <summary>
    /// The checks run in source order, so a stone with both enableJump and disableJump set ends
    /// with jumping disabled. Example: the buff is 2. A disabling stone saves 2 and writes
    /// int.MinValue. A later enabling stone restores 2. If no stone has disabled jumping first, the
    /// enabling stone sets the buff to 0.
    /// </summary>
    protected virtual void DoLogic()
    {
        if (showSkills)
        {
            SkillManager.ShowSkillButtons();
        }
        if (!string.IsNullOrEmpty(babyText))
        {
            SpeechBubble.instance.DoBoySpeech(babyText);
        }
        if (enableJump)
        {
            MainCharacter.bc.canJump = true;
            if (TriggerStoneShow.oriJumpBuff != int.MinValue)
            {
                BuffManager.jumpCountBuff = TriggerStoneShow.oriJumpBuff;
            }
            else
            {
                BuffManager.jumpCountBuff = 0;
            }

            forbidenJump = false;

        }
        if (disableJump)
        {
            MainCharacter.bc.canJump = false;
            TriggerStoneShow.oriJumpBuff = BuffManager.jumpCountBuff;
            BuffManager.jumpCountBuff = int.MinValue;

            forbidenJump = true;
        }

        if (showRainbowBar)
        {
            UIGamePlay.ToggleRainbowBar(true);
        }

    }

    private IEnumerator HideCowText()
    {
        yield return new WaitForSeconds(3);
        CowSpeech.instance.HideText();
    }

    #region Tutorial Panel

    /// <summary>
    /// An empty tutorialText leaves the panel untouched, so the stone only runs DoLogic.
    /// </summary>
    void ShowTutorialPanel()
    {
        if (tutorialText != string.Empty)
        {
            GetPanel();
            SetPanel();
        }
    }

    /// <summary>
    /// Borrows the single shared TutorialPanel.panel and expects it to have children named Text and
    /// Hand. If there is no panel, tutorialPanelGo stays null, and SetPanel then logs an error and
    /// returns.
    /// </summary>
    void GetPanel()
    {
        if (TutorialPanel.panel == null)
        {
            Debug.Log(GetType()+"==> Can't find original tutorial panel object.");
            return;
        }
        tutorialPanelGo = TutorialPanel.panel;

        tutorialTextTransform = tutorialPanelGo.transform.Find("Text");
        tutorialHandTransform = tutorialPanelGo.transform.Find("Hand");
        tutorialTextLabel = tutorialTextTransform.GetComponent<tk2dTextMesh>();
        tutorialHandSprite = tutorialHandTransform.GetComponent<SpriteRenderer>();
    }

    void SetPanel()
    {
        if (tutorialPanelGo == null)
        {
            Debug.LogError(GetType()+"==> Didn't create tutorial panel object.");
            return;
        }

        // Turns the panel on and re-enables the hand sprite and the text object, which HidePanel
        // switches off.
        TutorialPanel.Toggle(true);

        if (!tutorialPanelGo.activeSelf)
        {
            tutorialPanelGo.SetActive(true);
        }

        if (tutorialHandSprite != null)
        {
            tutorialHandSprite.enabled = true;
        }

        if (tutorialTextLabel != null)
        {
            tutorialTextLabel.gameObject.SetActive(true);
        }

        if (tutorialPanelGo.transform != null)
        {
            tutorialPanelGo.transform.parent = tutorialPanelParentTransfrom;
        }
        else
        {
            tutorialPanelGo.transform.parent = UIGamePlay.instance.transform.Find("Camera/AnchorCenter/");
        }

        // Position and scale are local to the new parent; the hand rotation is given as Euler
        // angles in degrees; the text is localized before display.
        tutorialPanelGo.transform.localPosition = tutorialPanelPosition;
        tutorialPanelGo.transform.localScale = tutorialPanelScale;

        tutorialHandTransform.localRotation = Quaternion.Euler(tutorialHandRotation);

        tutorialTextTransform.localPosition = this.tutorialTextPosition;
        tutorialTextLabel.text = StringHelper.Localize(tutorialText);
    }

    /// <summary>
    /// Returns at once if this instance never took the panel. Otherwise it hides only the hand and
    /// the text, leaving the panel object active and parented.
    /// </summary>
    void HidePanel()
    {
        if (tutorialPanelGo == null)
        {
            return;
        }
        
        TutorialPanel.Toggle(false);

        if (tutorialHandSprite != null)
        {
            tutorialHandSprite.enabled = false;
        }

        if (tutorialTextLabel != null)
        {
            tutorialTextLabel.gameObject.SetActive(false);
        }
    }

    #endregion
}

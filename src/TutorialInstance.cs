/*
 * Runs one page of a step-by-step tutorial overlay. The page starts on Start, when a Player-tagged
 * object enters its collider, or when Update sees its trigger event match. It then resolves its
 * configured scene objects and raises the show target and end trigger above a shared mask by
 * changing camera and UI panel depths. It also disables competing input, shows a hand and text,
 * and attaches an end action to the end trigger. Ending undoes those changes through Reset, then
 * enables the next or skip page, or reports completion when there is none. Init must resolve the
 * objects before the toggle methods use them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TutorialInstance : MonoBehaviour
{
    /// <summary>
    /// Local z offset given to the mask panel after each reparent in ToggleBackgroundMaskAndMisc,
    /// together with a unit scale.
    /// </summary>
    private const float TUTORIAL_MASK_PANEL_Z_POS = 100;
    /// <summary>
    /// Depth given to the camera that renders the show target or the reward animation;
    /// ResetCameraDepth writes the saved depth back.
    /// </summary>
    private const int CAMERA_DEPTH_OF_TARGET = 99;
    /// <summary>
    /// Added to the highest UIPanel depth found under a root to place the show target, the end
    /// trigger, the helper and the dragged item above everything else there.
    /// </summary>
    private const int TARGET_PANEL_DEPTH_INCREASE = 2;
    /// <summary>
    /// Added to that highest depth for the mask panel, and on top of the target offset for the end
    /// trigger when a show target exists; ChangePanelDepthOnTargetAndMask traces the numbers.
    /// </summary>
    private const int TUTORIAL_MASK_PANEL_DEPTH_INCREASE = 1;

    /// <summary>
    /// Set in Start to the most recently started page. Start and Update read triggerEvent through
    /// it, so with several pages alive Update compares against the newest page's trigger, not
    /// necessarily this one's.
    /// </summary>
    public static TutorialInstance currentInstance;
    /// <summary>
    /// Mask objects shared by all pages, copied from TutorialMask in Start; each page reparents and
    /// toggles the same mask, so one page's settings replace the previous page's.
    /// </summary>
    public static Transform tutorialMaskPanel;
    public static Transform tutorialMaskColor;
    public static Transform tutorialMaskColider;

    [SerializeField] public CurrentGameState startInGameState = CurrentGameState.MainMenu;

    public string tutorialText;
    public bool DadText = true;
    public Vector3 tutorialPanelPosition;
    public Vector3 handRotation;
    public Vector3 textRotation;
    public Vector3 textPosition = new Vector3(60, 10, 0);
    public bool disableScroll = true;
    public bool disableDrag = true;
    /// <summary>
    /// Pipe-separated path resolved in Init: the first segment is found with GameObject.Find and
    /// the rest, joined with '/', under it. When empty, the mask's own collider becomes the end
    /// trigger.
    /// </summary>
    public string endTriggerName;
    public bool disableClickOnCardSlot = false;
    public bool destroyOnFinish = true;
    /// <summary>
    /// Same path format as endTriggerName; names the object lifted above the mask. Its colliders
    /// are switched off while the page runs.
    /// </summary>
    public string showTarget = string.Empty;
    public bool isHightLightShowTarget = true;
    public bool isAddOrChangePanel = true;
    public TutorialInstance nextTutorial;
    /// <summary>
    /// Enabled instead of nextTutorial when the object named by skipIfThisIsInactive was found and
    /// is inactive at the moment this page is destroyed.
    /// </summary>
    public TutorialInstance skipToTutorial;
    public string skipIfThisIsInactive;
    /// <summary>
    /// When false, UIPanels this page added stay in place and the added-panel flags are handed to
    /// the page that starts next, so that page's reset can remove them.
    /// </summary>
    public bool doDestoryPanelAtEnd = true;
    public bool hideHand;
    /// <summary>
    /// Looked up with a single GameObject.Find, not the pipe format; when found, the end trigger
    /// becomes a drag source handled by DragAndDropHandler.
    /// </summary>
    public string releaseAt = string.Empty;
    /// <summary>
    /// Routes the end action to the UICardLibrarySlot on the end trigger, which is disabled and
    /// given this page instead of a click handler.
    /// </summary>
    public bool pressHold;
    public string pointedTutorialMaskHolder;
    public string pointedTutorialPanelHolder;
    public bool showColoredMask = true;

    /// <summary>
    /// Holds the inspector prefab until Init replaces the field with an inactive clone, which
    /// SwipeArrowHandler shows and places and DestoryThisPage destroys.
    /// </summary>
    public GameObject tutorialHelper;
    public Vector3 tutorialHelpPosition;
    public Vector3 tutorialHelpRotation;
    public string helperOriginalHolder;
    public string helperFinalHolder;
    public string[] disableCollidersOn;

    public bool giveMoneyThisPage = false;
    /// <summary>
    /// Copied in Start from the current tutorial's coin amount; GainCoinsThenDestoryThisPage sets
    /// it back to zero, which changes the branch EndTutorial takes.
    /// </summary>
    [HideInInspector] public int giveMoneyAmount = 0;
    [HideInInspector] public int giveMoneyTutorialID = -1;
    /// <summary>
    /// Moves hiding the TutorialPanel from EndTutorial to DestoryThisPage.
    /// </summary>
    public bool doNotHidePanelUntilDestoried = false;

    public TutorialTriggerEvent triggerEvent;
    /// <summary>
    /// Nothing in this class assigns currentTrigger or currentEndTrigger; Update starts or ends the
    /// page when they equal triggerEvent or endTriggerEvent.
    /// </summary>
    [HideInInspector] public TutorialTriggerEvent currentTrigger;
    public TutorialEndTriggerEvent endTriggerEvent;
    [HideInInspector] public TutorialEndTriggerEvent currentEndTrigger;

    public TutorialCarryMessage carringMessage;

    public bool doForbidJump = false;

    /// <summary>
    /// Applied to the end trigger's UIPanel by DoPanelClip; the original clipping and offset are
    /// kept in the two private fields below and restored by ResetPanelClip.
    /// </summary>
    public bool isPanelClip = false;
    [SerializeField] public UIDrawCall.Clipping clippingType = UIDrawCall.Clipping.None;
    [SerializeField] public Vector2 panelClipOffset = Vector2.zero;
    private Vector2 oriPanelClipOffset = Vector2.zero;
    private UIDrawCall.Clipping oriClippingType;

    private GameObject pointedTutorialMaskHolderGo;
    private GameObject pointedTutorialPanelHolderGo;

    private GameObject tutHelperOriginalHolderGo;
    private GameObject tutHelpFinalHolderGo;

    private GameObject tutorialPanel;
    private SpriteRenderer tutorialHandSprite;
    private tk2dTextMesh tutorialTextLabel;
    private bool isRunning = false;
    private bool isGainingCoins = false;
    private GameObject showTargetGo;
    private Collider endTriggerCollider;
    private GameObject releaseAtGo;

    private GameObject skipIfThisIsInactiveGo;

    private Camera changedCamera;
    /// <summary>
    /// MinValue marks "nothing saved" for the camera depth and the panel depth fields, so restore
    /// code can tell an untouched value from a saved one.
    /// </summary>
    private float oriShowTargetCameraDepth = float.MinValue;
    private int maxPanelDepth = int.MinValue;
    private int oriPanelDepthOnShowTarget = int.MinValue;
    private int oriPanelDepthOnEndTrigger = int.MinValue;
    /// <summary>
    /// True only when this page added a UIPanel rather than changing an existing panel's depth;
    /// only added panels are destroyed at the end.
    /// </summary>
    private bool hasAddedPanelOnShowTarget = false;
    private bool hasAddedPanelOnEndTrigger = false;

    /// <summary>
    /// Colliders this page switched off, so ResetColliders turns just those back on; colliders that
    /// were already disabled are not recorded and stay off.
    /// </summary>
    private List<Collider> tempDisableColliders = new List<Collider>();
    /// <summary>
    /// Colliders gathered in Init from disableCollidersOn, including those on children of each
    /// named object.
    /// </summary>
    private List<Collider> disableColliders;
    private UILibraryDragDropSlot disabledDragAndDropSlot = null;
    private UIScrollView disabledScrollView = null;

    [SerializeField] public List<MonoBehaviour> assistScripts = new List<MonoBehaviour>();

    /// <summary>
    /// Turns the string settings into scene objects; it is called at the start of StartTutorial, so
    /// lookups happen when the page begins rather than when it loads.
    /// </summary>
    private void Init()
    {
        // The TutorialPanel is shown only when the page has text, an end trigger or a show target.
        if (tutorialText != string.Empty || endTriggerName != string.Empty || showTarget != string.Empty)
        {
            TutorialPanel.Toggle(true);
        }
        // If jumping is already off, doForbidJump is cleared so EndTutorial does not turn on
        // jumping that this page never turned off.
        if (doForbidJump)
        {
            if (!MainCharacter.bc.canJump)
            {
                doForbidJump = false;
            }
            else
            {
                MainCharacter.bc.canJump = false;
            }
        }
        if (showTarget != string.Empty)
        {
            // Example: if the segments come back as Root, Panel, Button, Root is found with
            // GameObject.Find and "Panel/Button" under it with Transform.Find; trailing spaces are
            // trimmed from the joined path.
            string[] objs = CSVHelper.GetStringArrayBy(showTarget, "|");
            if (objs.Length == 0)
            {
                Debug.Log("Warning: no show target object is found: " + showTarget + ".");
                return;
            }
            GameObject tempObj = GameObject.Find(objs[0]);
            if (tempObj == null)
            {
                Debug.LogError("Warning: no show target obj is found: " + showTarget + ".");
            }
            else
            {
                if (objs.Length > 1)
                {
                    string str = string.Join("/", objs, 1, objs.Length - 1);
                    str = str.TrimEnd(' ');
                    Transform temp2 = tempObj.transform.Find(str);
                    showTargetGo = temp2 != null ? temp2.gameObject : null;
                    if (showTargetGo == null)
                    {
                        Debug.LogError("Warning: no show target obj is found: " + showTarget + ".");
                    }
                }
                else
                {
                    showTargetGo = tempObj;
                }
            }
        }
        if (endTriggerName != string.Empty)
        {
            // Unlike the show-target lookup, which only logs, a failed end-trigger lookup returns
            // from Init, leaving endTriggerCollider and every setting resolved after it unset for
            // this run.
            string[] objs = CSVHelper.GetStringArrayBy(endTriggerName, "|");
            if (objs.Length == 0)
            {
                Debug.Log("Warning: no end trigger is found: " + endTriggerName + ".");
                return;
            }
            GameObject tempObj = GameObject.Find(objs[0]);
            GameObject endTrigger = null;
            if (tempObj == null)
            {
                Debug.Log("Warning: no end trigger is found: " + endTriggerName + ".");
                return;
            }
            else
            {
                if (objs.Length > 1)
                {
                    string str = string.Join("/", objs, 1, objs.Length - 1);
                    str = str.TrimEnd(' ');
                    Transform temp2 = tempObj.transform.Find(str);
                    endTrigger = temp2 != null ? temp2.gameObject : null;
                    if (endTrigger == null)
                    {
                        return;
                    }
                }
                else
                {
                    endTrigger = tempObj;
                }
            }
            if (endTrigger.collider == null)//the endTrigger has one or more script instead of collider script.
            {
                // Nothing in this class removes the added BoxCollider after the page ends.
                endTriggerCollider = endTrigger.AddComponent<BoxCollider>();
            }
            else
            {
                endTriggerCollider = endTrigger.collider;
            }
        }
        else
        {
            // With no named end trigger the mask's collider is the end trigger, so in click mode a
            // click on the mask ends the page.
            endTriggerCollider = tutorialMaskColider.collider;
        }
        if (!string.IsNullOrEmpty(skipIfThisIsInactive))
        {
            skipIfThisIsInactiveGo = GetObjectByPath(skipIfThisIsInactive);
        }
        if (pointedTutorialMaskHolder != string.Empty)
        {
            pointedTutorialMaskHolderGo = GetObjectByPath(pointedTutorialMaskHolder);
        }
        if (pointedTutorialPanelHolder != string.Empty)
        {
            pointedTutorialPanelHolderGo = GetObjectByPath(pointedTutorialPanelHolder);
        }
        if (releaseAt != string.Empty)
        {
            releaseAtGo = GameObject.Find(releaseAt);
        }
        // The clone stays hidden until SwipeArrowHandler activates it with the mask.
        if (tutorialHelper)
        {
            tutorialHelper = Instantiate(tutorialHelper) as GameObject;
            tutorialHelper.SetActive(false);
        }
        if (!string.IsNullOrEmpty(helperOriginalHolder))
        {
            tutHelperOriginalHolderGo = GetObjectByPath(helperOriginalHolder);
        }
        if (!string.IsNullOrEmpty(helperFinalHolder))
        {
            tutHelpFinalHolderGo = GetObjectByPath(helperFinalHolder);
        }
        // Entries use the same pipe format; a missing parent or child returns from Init, so the
        // remaining entries are not gathered.
        if (disableCollidersOn != null && disableCollidersOn.Length > 0)
        {
            disableColliders = new List<Collider>();
            foreach (string path in disableCollidersOn)
            {
                string[] paths = CSVHelper.GetStringArrayBy(path, "|");
                GameObject go = null;
                if (paths != null && paths.Length > 0)
                {
                    go = GameObject.Find(paths[0]);
                }
                GameObject tempDisableCollidersGo = null;
                if (go == null)
                {
                    Debug.Log("Warning: no collider object parent is found: " + path + ".");
                    return;
                }
                else
                {
                    if (paths.Length > 1)
                    {
                        string str = string.Join("/", paths, 1, paths.Length - 1);
                        str = str.TrimEnd(' ');
                        Transform temp2 = go.transform.Find(str);
                        tempDisableCollidersGo = temp2 != null ? temp2.gameObject : null;
                        if (tempDisableCollidersGo == null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        tempDisableCollidersGo = go;
                    }
                }
                // Called without includeInactive, so only colliders on active objects are
                // returned, the named object's own included.
                Collider[] disableCollidersFound = tempDisableCollidersGo.GetComponentsInChildren<Collider>();
                if (disableCollidersFound.Length > 0)
                {
                    disableColliders.AddRange(disableCollidersFound);
                }
            }
        }
    }

    /// <summary>
    /// Same lookup as the inline ones in Init: GameObject.Find on the first segment, then
    /// Transform.Find for the rest joined with '/'. Returns null when either step finds nothing,
    /// logging only when the first step fails.
    /// </summary>
    private GameObject GetObjectByPath(string nameOrPath)
    {
        string[] paths = CSVHelper.GetStringArrayBy(nameOrPath, "|");
        GameObject go = null;
        if (paths != null && paths.Length > 0)
        {
            go = GameObject.Find(paths[0]);
        }
        if (go == null)
        {
            Debug.Log("Warning: Can't find object name: " + paths[0] + ".");
            return go;
        }
        else
        {
            if (paths.Length > 1)
            {
                string str = string.Join("/", paths, 1, paths.Length - 1);
                str = str.TrimEnd(' ');
                Transform temp2 = go.transform.Find(str);
                if(temp2 == null)
                    return null;
                else
                    return temp2.gameObject;
            }
            else
            {
                return go;
            }
        }
    }

    /// <summary>
    /// Binds the shared mask and panel objects and starts at once only when the page has no trigger
    /// collider and no trigger event; otherwise OnTriggerEnter or Update starts it.
    /// </summary>
    private void Start()
    {
        currentInstance = this;
        tutorialMaskPanel = TutorialMask.tf;
        if (!tutorialMaskPanel.gameObject.activeSelf) //Activate TutorialMask
        {
            tutorialMaskPanel.gameObject.SetActive(true);
        }
        tutorialMaskColor = TutorialMask.maskColor;
        tutorialMaskColider = TutorialMask.maskColider;
        // The mask needs a UIPanel so ChangePanelDepthOnTargetAndMask can set its depth.
        if (tutorialMaskPanel.GetComponent<UIPanel>() == null) //Add Panel component if it is not there
        {
            tutorialMaskPanel.gameObject.AddComponent<UIPanel>(); 
        }
        tutorialPanel = TutorialPanel.panel;
        if (!hideHand)
        {
            // With hideHand the hand sprite is never fetched, so every later hand update is
            // skipped by its null check.
            tutorialHandSprite = tutorialPanel.transform.Find("Hand").GetComponent<SpriteRenderer>();
        }
        tutorialTextLabel = tutorialPanel.transform.Find("Text").GetComponent<tk2dTextMesh>();

        if (this.collider == null && currentInstance.triggerEvent == TutorialTriggerEvent.NONE)
            StartTutorial();
        // TutorialManager.currentTutorial must be set when this page starts, because the reward
        // amount and id are read from it here rather than when the page ends.
        if (giveMoneyThisPage)
        {
            giveMoneyAmount = TutorialManager.currentTutorial.getCoinAmount;
            giveMoneyTutorialID = TutorialManager.currentTutorial.id;
        }
    }

    /// <summary>
    /// Polls every frame. It ends the page while endTriggerEvent equals currentEndTrigger, so
    /// EndTutorial can run on consecutive frames. It starts the page once when the newest page's
    /// triggerEvent equals currentTrigger; isRunning blocks restarts.
    /// </summary>
    private void Update()
    {
        if (endTriggerEvent != TutorialEndTriggerEvent.NONE && endTriggerEvent == currentEndTrigger)
        {
            EndTutorial();
        }
        if ((triggerEvent != TutorialTriggerEvent.NONE) && currentInstance.triggerEvent == currentTrigger && isRunning == false)
            StartTutorial();
    }

    /// <summary>
    /// Only a Player-tagged object starts the page; the trigger collider is then disabled so it
    /// cannot fire again, and the end trigger object is activated in case it was hidden.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            StartTutorial();
            endTriggerCollider.gameObject.SetActive(true);
            collider.enabled = false;
        }
    }

    /// <summary>
    /// Turns the mask and the input restrictions on or off. On lifts the show target's camera and
    /// panels, disables competing colliders, scrolling and dragging, applies clipping, then
    /// attaches the end action. Off clears text and removes the attached UIButtonMessage. In both
    /// cases the mask is reparented and shown or hidden.
    /// </summary>
    private void ToggleBackgroundMaskAndMisc(bool toggle = true)
    {
        if (toggle)
        {
            //BackgroundMaskHandler
            if (!tutorialMaskPanel.gameObject.activeSelf)
            {
                tutorialMaskPanel.gameObject.SetActive(true);
            }

            if (endTriggerCollider != null && endTriggerCollider.collider != null)
            {
                endTriggerCollider.collider.enabled = true;
            }
            else
            {
                Debug.LogError("TutorialInstance::ToggleBackgroundMaskAndMisc() >> Can't find endTriggerCollider or it has no collider.");
            }

            if (showTargetGo != null)
            {
                ChangeCameraDepth(showTargetGo.transform);
            }
            if (isAddOrChangePanel)
            {
                ChangePanelDepthOnTargetAndMask();
            }
            DisableCollidersOnShowTarget();
            DisablePointedCollider();
            DisableScrollViewForEndTrigger();
            DisableDragAndDrop();
            DisableClickOnLibCardSlot();
            DoPanelClip();

            // A UIButtonMessage is added in all three modes, but only click mode configures it;
            // the off branch destroys it again.
            UIButtonMessage endTrigger = endTriggerCollider.gameObject.AddComponent<UIButtonMessage>();
            if (pressHold)
            {
                UICardLibrarySlot cardLibSlot = endTriggerCollider.gameObject.GetComponent<UICardLibrarySlot>();
                cardLibSlot.isEnabled = false;
                cardLibSlot.ti = this;
            }
            else if (releaseAtGo != null)
            {
                DragAndDropHandler();
            }
            else
            {
                // Click mode: clicking the end trigger sends EndTutorial to this page's
                // GameObject.
                endTrigger.trigger = UIButtonMessage.Trigger.OnClick;
                endTrigger.functionName = "EndTutorial";
                endTrigger.target = gameObject;
            }
        }
        else
        { //Disable the mask
            if (nextTutorial != null)
            {
                // Speech and label text are cleared when the next page has no text of its own, or
                // when this page used the label rather than speech.
                if (nextTutorial.tutorialText == string.Empty || !DadText)
                { //If there is no text specify in next page, or the next page use labelText, clear the text
                    //	hide game speech
                    DadSpeech.instance.HideText();
                    tutorialTextLabel.text = string.Empty;
                }
            }
            Destroy(endTriggerCollider.GetComponent<UIButtonMessage>());
        }

        //Set tutorial mask object's hierarchy
        if (pointedTutorialMaskHolderGo != null)
        {
            // Mask parent priority: the pointed holder's parent, then the end trigger's parent,
            // then the show target's parent, else the camera above the end trigger. If an
            // assignment throws, the camera found above that object is used instead.
            try
            {
                tutorialMaskPanel.parent = pointedTutorialMaskHolderGo.transform.parent;
            }
            catch
            {
                tutorialMaskPanel.parent = FindCamera(pointedTutorialMaskHolderGo.transform).transform;
            }
        }
        else if (endTriggerName != string.Empty)
        {
            try
            {
                tutorialMaskPanel.parent = endTriggerCollider.transform.parent;
            }
            catch
            {
                tutorialMaskPanel.parent = FindCamera(endTriggerCollider.transform).transform;
            }
        }
        else if (showTargetGo != null)
        {
            tutorialMaskPanel.parent = showTargetGo.transform.parent;
        }
        else
        {
            tutorialMaskPanel.parent = FindCamera(endTriggerCollider.transform).transform;
        }

        // Set after every reparent so the mask has the same local offset and scale under whichever
        // parent it got.
        tutorialMaskPanel.localPosition = Vector3.forward * TUTORIAL_MASK_PANEL_Z_POS;
        tutorialMaskPanel.localScale = Vector3.one;


        tutorialMaskColider.gameObject.SetActive(toggle);
        // The collider part follows the toggle alone; the coloured part also needs
        // showColoredMask, so a page can keep the mask's collider active with no visible colour.
        tutorialMaskColor.gameObject.SetActive(toggle && showColoredMask);
        SwipeArrowHandler(toggle);
    }

    #region Actions
    /// <summary>
    /// Shows, places and fills the hand-and-text panel. With false it only hides the hand and
    /// label, and only when tutorialPanelPosition is not zero.
    /// </summary>
    private void ToggleTutorialPanel(bool enabled = true)
    {
        if (tutorialPanelPosition != Vector3.zero)
        {
            if (tutorialHandSprite != null)
            {
                tutorialHandSprite.enabled = enabled;
            }
            tutorialTextLabel.gameObject.SetActive(enabled);
        }

        if (!enabled) return;

        // The panel is parented to the pointed holder or the end trigger and placed with local
        // values, so the hand follows that object. Example: tutorialPanelPosition (0, 50, 0) puts
        // the panel 50 units above the holder's origin in its local space.
        if (endTriggerCollider != null)
        {
            if (pointedTutorialPanelHolderGo != null) //The hand is atteched to specific gameobject by specifing tutorialPanel parent using pointedTutorialPanelHolder.
            {
                tutorialPanel.transform.parent = pointedTutorialPanelHolderGo.transform;
            }
            else //The hand is atteched to the endTrigerr object.
            {
                tutorialPanel.transform.parent = endTriggerCollider.transform;
            }
            tutorialPanel.transform.localPosition = tutorialPanelPosition;
            tutorialPanel.transform.localScale = Vector3.one;
            if (tutorialHandSprite != null)
            {
                tutorialHandSprite.transform.localRotation = Quaternion.Euler(handRotation);
            }
            tutorialTextLabel.transform.localRotation = Quaternion.Euler(textRotation);
            tutorialTextLabel.transform.localPosition = textPosition;
        }
        if (tutorialText != string.Empty)
        {
            // Speech and label are used one at a time: speech hides the label, and the label path
            // hides speech.
            if (DadText)
            {
                StartCoroutine(DadSpeech.instance.ShowText(tutorialText, -1, false, SpeechSpeaker.Dad));
                tutorialTextLabel.enabled = false;
            }
            else
            {
                DadSpeech.instance.HideText();
                tutorialTextLabel.enabled = true;
                tutorialTextLabel.text = StringHelper.Localize(tutorialText);
            }
        }
        else
        {
            tutorialTextLabel.enabled = false;
            DadSpeech.instance.HideText();
        }
    }

    /// <summary>
    /// Init must resolve the objects before ToggleBackgroundMaskAndMisc and ToggleTutorialPanel
    /// read them. The pause and the end action set up here are undone by Reset and by the off
    /// branch of the toggle.
    /// </summary>
    private void StartTutorial()
    {
        EventHolder.go.SetActive(true);
        if (UIStatusBar.instance != null && UIStatusBar.instance.gameObject.activeSelf)
        {
            UIStatusBar.ToggleMask(true);
        }
        Init();
        isRunning = true;
        ToggleBackgroundMaskAndMisc(true);
        // Only pages with their own collider pause the game; Reset unpauses under the same check.
        if (collider != null)
        {
            TimeManager.GamePauseToggle(true);
        }

        // Points UICamera's generic event handler at this page's GameObject for the rest of the
        // page.
        UICamera.genericEventHandler = gameObject;
      
        ToggleTutorialPanel();
        EnableAssistScripts();
    }

    /// <summary>
    /// Public so the UIButtonMessage, Update or other scripts can end the page. Example: with an
    /// amount of 50 the first call starts the reward coroutine and isGainingCoins blocks a second
    /// start. Once the coroutine sets the amount to 0, the next call takes the other branch and
    /// destroys the page.
    /// </summary>
    public void EndTutorial()
    {
        if (!doNotHidePanelUntilDestoried)
        {
            TutorialPanel.Toggle(false);
        }

        if (doForbidJump)
        {
            MainCharacter.bc.canJump = true;
        }

        if (giveMoneyThisPage && giveMoneyAmount > 0)
        {
            if (!isGainingCoins)
            {
                isGainingCoins = true;
                StartCoroutine(GainCoinsThenDestoryThisPage());
            }
        }
        else
        {
            DestoryThisPage();
            // The status bar mask turned on in StartTutorial is turned off only on this path.
            UIStatusBar.ToggleMask(false);
        }
    }

    /// <summary>
    /// In server mode the loading dialogue stays up until the post finishes; otherwise the post
    /// runs in the background while the reward plays.
    /// </summary>
    public IEnumerator GainCoinsThenDestoryThisPage()
    {
        if(ServerSettings.SERVER_MODE)
        {
            UILoadingDialogue.Show("TutorialInstance:GainCoinsThenDestoryThisPage");
            yield return StartCoroutine(ServerManager.instance.PostStartTutorial(giveMoneyTutorialID));
            UILoadingDialogue.Hide();
        }
        else
        {
            StartCoroutine(ServerManager.instance.PostStartTutorial(giveMoneyTutorialID));
        }
        GameAnalytics.BonusCoinTutorial(giveMoneyAmount);
        // Uses the same single saved camera slot as the show target, so Reset restores whichever
        // camera was changed last.
        ChangeCameraDepth(UIRewardAnimation.instance.transform.Find("RewardAnim"));
        UIRewardAnimation.Play(ShopItemType.Coin, giveMoneyAmount, -1, string.Empty, BonusClassify.Tutorial, waitForSeconds: 3);
        giveMoneyAmount = 0;
    }

    /// <summary>
    /// Tears the page down in order: deferred panel hide, helper clone, mask and restrictions, text
    /// panel, hand-off to the next page, card slot, restored scene state, and finally its own
    /// GameObject.
    /// </summary>
    public void DestoryThisPage(bool isForceDestory = false)
    {
        // Without force, the page stays open until the expected end event has been reached.
        // TutorialEndTriggerEvent.NONE places no such wait.
        if (!isForceDestory && endTriggerEvent != TutorialEndTriggerEvent.NONE && endTriggerEvent != currentEndTrigger)
        {
            return;
        }

        if (doNotHidePanelUntilDestoried)
        {
            TutorialPanel.Toggle(false);
        }

        if (tutorialHelper != null)
        {
            Destroy(tutorialHelper);
        }
        ToggleBackgroundMaskAndMisc(false);
        ToggleTutorialPanel(false);
        if (nextTutorial != null)
        {
            // The skip branch needs a skip page, a resolved skip object, and that object inactive;
            // otherwise nextTutorial runs. Enabling a component that has not started yet lets its
            // Start run.
            if (skipToTutorial != null && skipIfThisIsInactiveGo != null && skipIfThisIsInactiveGo.activeSelf == false)
            {
                skipToTutorial.enabled = true;
            }
            else
            {
                nextTutorial.enabled = true;
            }
            // When panels are kept, the flags move to the page enabled above, so its reset owns
            // destroying them.
            if(!doDestoryPanelAtEnd)
            {
                if (skipToTutorial != null && skipIfThisIsInactiveGo != null && skipIfThisIsInactiveGo.activeSelf == false)
                {
                    skipToTutorial.hasAddedPanelOnEndTrigger = this.hasAddedPanelOnEndTrigger;
                    skipToTutorial.hasAddedPanelOnShowTarget = this.hasAddedPanelOnShowTarget;
                }
                else
                {
                    nextTutorial.hasAddedPanelOnEndTrigger = this.hasAddedPanelOnEndTrigger;
                    nextTutorial.hasAddedPanelOnShowTarget = this.hasAddedPanelOnShowTarget;
                }
            }
        }
        else
        {
            //hide game speech
            DadSpeech.instance.HideText();

            // Last page: the shared mask is hidden and the manager is told the tutorial is done.
            tutorialMaskPanel.gameObject.SetActive(false);
            TutorialManager.instance.TutorialDone();
        }

        if (pressHold)
        {
            UICardLibrarySlot cardLibSlot = endTriggerCollider.gameObject.GetComponent<UICardLibrarySlot>();
            cardLibSlot.isEnabled = true;
        }

        // Reset restores depths, colliders, scroll, drag, clipping and pause whether or not
        // destroyOnFinish then removes the object.
        Reset();

        if (destroyOnFinish)
        {
            Destroy(gameObject);
        }
    }
    #endregion

    #region Instance Manipulation

    public static TutorialInstance CreateTutorialInstance(string name)
    {
        return CreateTutorialInstance(name, null, string.Empty);
    }

    public static TutorialInstance CreateTutorialInstance(string name, GameObject parent)
    {
        return CreateTutorialInstance(name, parent, string.Empty);
    }

    /// <summary>
    /// Loads the named prefab from the "tutorials" asset bundle and clones it. With an end trigger
    /// path, parent must be non-null and the path is searched under it; its collider is stored
    /// before Start. A missing path returns null without loading.
    /// </summary>
    public static TutorialInstance CreateTutorialInstance(string name, GameObject parent, string endTriggerPath)
    {
        GameObject inst = null;
        if (endTriggerPath != string.Empty)
        {
            Transform endTrig = parent.transform.Find(endTriggerPath);
            if (endTrig != null)
            {
                inst = Instantiate(AssetBundleManager.LoadPrefab("tutorials", name)) as GameObject;
                if (inst == null)
                {
                    return null;
                }
                inst.GetComponent<TutorialInstance>().endTriggerCollider = endTrig.collider;
            }
            else
            {
                Debug.Log("No end triggle is found. TutorialInstance is not created");
                return null;
            }
        }
        else
        {
            inst = Instantiate(AssetBundleManager.LoadPrefab("tutorials", name)) as GameObject;
            if (inst == null)
            {
                Debug.Log("No TutorialInstance is not found in Resource folder.");
                return null;
            }
        }
        if (parent != null)
        {
            inst.transform.parent = parent.transform;
        }

        // Renaming to the prefab name drops the "(Clone)" suffix Instantiate adds.
        inst.name = name;
        return inst.GetComponent<TutorialInstance>();
    }
    #endregion

    #region MiscActionsWhichIsNeededToRefactor
    /// <summary>
    /// Together with GetTextListIn and SetTextListIn, this takes a snapshot of label texts so
    /// AddPanel can restore them after toggling the object.
    /// </summary>
    private List<UILabel> GetUILabelsIn(Transform t)
    {
        List<UILabel> labelList = new List<UILabel>();
        UILabel[] labels = t.GetComponentsInChildren<UILabel>();
        if (labels.Length > 0)
        {
            for (int i = 0; i < labels.Length; i++)
            {
                labelList.Add(labels[i]);
            }
        }
        return labelList;
    }

    private List<string> GetTextListIn(List<UILabel> labelList)
    {
        List<string> textList = new List<string>();
        if (labelList.Count > 0)
        {
            for (int i = 0; i < labelList.Count; i++)
            {
                textList.Add(labelList[i].text);
            }
        }
        return textList;
    }

    /// <summary>
    /// Indexes textList by label position, which holds when both lists came from the same
    /// GetUILabelsIn call.
    /// </summary>
    private void SetTextListIn(List<UILabel> labelList, List<string> textList)
    {
        int labelCount = labelList.Count;
        if (textList != null && textList.Count > 0 && labelCount > 0)
        {
            for (int i = 0; i < labelCount; i++)
            {
                labelList[i].text = textList[i];
            }
        }
    }

    /// <summary>
    /// Walks up the parents until a transform with a Camera is found; returns null when even the
    /// root has none.
    /// </summary>
    private Camera FindCamera(Transform t)
    {
        if (t.camera != null)
        {
            return t.camera;
        }
        if (t.parent == null)
        {
            return null;
        }
        return FindCamera(t.parent);
    }

    /// <summary>
    /// Only one camera and depth are remembered; a second call before ResetCameraDepth replaces the
    /// saved pair with the second camera's.
    /// </summary>
    private void ChangeCameraDepth(Transform t)
    {
        Camera cam = FindCamera(t);

        if (cam == null) return;

        changedCamera = cam;
        oriShowTargetCameraDepth = cam.depth;
        cam.depth = CAMERA_DEPTH_OF_TARGET;
    }

    private void ResetCameraDepth()
    {
        if (oriShowTargetCameraDepth != float.MinValue && changedCamera != null)
        {
            changedCamera.depth = oriShowTargetCameraDepth;
            changedCamera = null;
            oriShowTargetCameraDepth = float.MinValue;
        }
    }

    /// <summary>
    /// Highest UIPanel depth anywhere under t's root, or int.MinValue when there is none; only
    /// active objects are scanned.
    /// </summary>
    private int GetMaxPanelDepthFromRoot(Transform transform)
    {
        int depth = int.MinValue;
        Transform root = transform.root;
        if (root == null)
        {
            return depth;
        }
        Transform[] trans = root.GetComponentsInChildren<Transform>();
        foreach (Transform tran in trans)
        {
            UIPanel panel = tran.GetComponent<UIPanel>();
            if (panel == null)
            {
                continue;
            }
            if (panel.depth > depth)
            {
                depth = panel.depth;
            }
        }
        return depth;
    }

    /// <summary>
    /// Adds a UIPanel at the given depth, then toggles the object off and on with its label texts
    /// saved and restored around the toggle.
    /// </summary>
    private void AddPanel(GameObject go, int depth)
    {
        UIPanel panel = go.AddComponent<UIPanel>();
        panel.depth = depth;
        List<string> textList = new List<string>();
        List<UILabel> labelList = new List<UILabel>();

        labelList = GetUILabelsIn(go.transform);
        textList = GetTextListIn(labelList);
        //The Following code is used for solving a NGUI bug. And it is not hurt by being called.
        go.SetActive(false);
        go.SetActive(true);
        SetTextListIn(labelList, textList);
    }

    /// <summary>
    /// Example with the constants: if the highest panel depth under the show target's root is 5,
    /// the target gets 7, the end trigger 8 and the mask 6. The mask then draws over the rest of
    /// that root, while the target and its trigger draw above the mask.
    /// </summary>
    private void ChangePanelDepthOnTargetAndMask()
    {
        //Force UIPanel to be added to showTargetGo
        if (showTargetGo != null)
        {
            maxPanelDepth = GetMaxPanelDepthFromRoot(showTargetGo.transform);
            // Nothing is lifted when that root has no panel or isHightLightShowTarget is false.
            if (maxPanelDepth != int.MinValue && isHightLightShowTarget)
            {
                UIPanel panel = showTargetGo.GetComponent<UIPanel>();

                if (panel == null)
                { //No Panel, we need to add panel
                    AddPanel(showTargetGo, maxPanelDepth + TARGET_PANEL_DEPTH_INCREASE);
                    hasAddedPanelOnShowTarget = true;
                }
                else
                {
                    oriPanelDepthOnShowTarget = panel.depth;
                    panel.depth = maxPanelDepth + TARGET_PANEL_DEPTH_INCREASE;
                }
                panel = endTriggerCollider.gameObject.GetComponent<UIPanel>();
                if (panel == null)
                {
                    AddPanel(endTriggerCollider.gameObject, maxPanelDepth + TARGET_PANEL_DEPTH_INCREASE + TUTORIAL_MASK_PANEL_DEPTH_INCREASE);
                    hasAddedPanelOnEndTrigger = true;
                }
                else
                {
                    oriPanelDepthOnEndTrigger = panel.depth;
                    panel.depth = maxPanelDepth + TARGET_PANEL_DEPTH_INCREASE + TUTORIAL_MASK_PANEL_DEPTH_INCREASE;
                }
            }
        }

        //Force UIPanel to be added to EndTriggerCollider
        if (endTriggerName != string.Empty)
        {
            // The end trigger's own root is scanned and maxPanelDepth only grows. When it shares a
            // root with the show target, the scan sees the depths just set above. Example with no
            // show target and a highest depth of 5: the end trigger gets 7 and the mask 6.
            int max = GetMaxPanelDepthFromRoot(endTriggerCollider.gameObject.transform);
            if (max > maxPanelDepth)
            {
                maxPanelDepth = max;
            }
            if (maxPanelDepth != int.MinValue)
            {
                UIPanel panel = endTriggerCollider.gameObject.GetComponent<UIPanel>();
                if (panel == null)
                {
                    AddPanel(endTriggerCollider.gameObject, maxPanelDepth + TARGET_PANEL_DEPTH_INCREASE);
                    hasAddedPanelOnEndTrigger = true;
                }
                else
                {
                    // Keeps a depth already saved by the show-target step, so the restore returns
                    // to the value from before this page.
                    if (oriPanelDepthOnEndTrigger == int.MinValue)
                        oriPanelDepthOnEndTrigger = panel.depth;
                    panel.depth = maxPanelDepth + TARGET_PANEL_DEPTH_INCREASE;
                }
            }
        }

        //Force UIPanel to be added on tutorialHelper
        if (tutorialHelper != null)
        {
            UIPanel panel = tutorialHelper.GetComponent<UIPanel>();
            if (panel == null)
            {
                AddPanel(tutorialHelper, maxPanelDepth + TARGET_PANEL_DEPTH_INCREASE);
            }
            else
            {
                panel.depth = maxPanelDepth + TARGET_PANEL_DEPTH_INCREASE;
            }
        }

        //Set MaskPanel Depth
        if (maxPanelDepth != int.MinValue)
        {
            tutorialMaskPanel.GetComponent<UIPanel>().depth = maxPanelDepth + TUTORIAL_MASK_PANEL_DEPTH_INCREASE;
        }
    }

    /// <summary>
    /// Undoes ChangePanelDepthOnTargetAndMask. Added panels are destroyed only when
    /// doDestoryPanelAtEnd is set, except on the EventHolder object, and saved depths are written
    /// back before the sentinels are reset.
    /// </summary>
    private void ResetRemovePanelDepthOnTargetAndMask()
    {
        if (hasAddedPanelOnEndTrigger && doDestoryPanelAtEnd)
        {
            if (endTriggerCollider.gameObject != EventHolder.go)
            {
                Destroy(endTriggerCollider.gameObject.GetComponent<UIPanel>());
            }
            hasAddedPanelOnEndTrigger = false;
        }
        if (oriPanelDepthOnEndTrigger != int.MinValue)
        {
            UIPanel panel = endTriggerCollider.gameObject.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.depth = oriPanelDepthOnEndTrigger;
            }
            oriPanelDepthOnEndTrigger = int.MinValue;
        }
        if (hasAddedPanelOnShowTarget && doDestoryPanelAtEnd)
        {
            if (showTargetGo.gameObject != EventHolder.go)
            {
                Destroy(showTargetGo.GetComponent<UIPanel>());
            }
            hasAddedPanelOnShowTarget = false;
        }
        if (oriPanelDepthOnShowTarget != int.MinValue)
        {
            UIPanel panel = showTargetGo.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.depth = oriPanelDepthOnShowTarget;
            }
            oriPanelDepthOnShowTarget = int.MinValue;
        }
    }

    /// <summary>
    /// Skipped when the show target is itself the end trigger object; otherwise the end trigger
    /// collider is spared even when it sits inside the target.
    /// </summary>
    private void DisableCollidersOnShowTarget() //Disable all colliders in the target(its' children included). So the user can't click them.
    {
        if (showTargetGo != null)
        {
            if (endTriggerCollider != null && showTargetGo == endTriggerCollider.gameObject)
            {
                return;
            }

            Transform[] allComs = showTargetGo.GetComponentsInChildren<Transform>();
            if (allComs.Length == 0)
            {
                return;
            }
            foreach (Transform go in allComs)
            {
                Collider col = go.GetComponent<Collider>();
                if (col != null && col != endTriggerCollider && col.enabled)
                {
                    col.enabled = false;
                    tempDisableColliders.Add(col);
                }
            }
        }
    }

    /// <summary>
    /// Same recording as DisableCollidersOnShowTarget, for the colliders gathered from
    /// disableCollidersOn.
    /// </summary>
    private void DisablePointedCollider()
    {
        if (disableColliders == null || disableColliders.Count == 0)
        {
            return;
        }
        foreach (Collider col in disableColliders)
        {
            if (col.enabled)
            {
                col.enabled = false;
                tempDisableColliders.Add(col);
            }
        }
    }

    /// <summary>
    /// Re-enables each recorded collider that still exists.
    /// </summary>
    private void ResetColliders()
    {
        if (tempDisableColliders.Count == 0)//If no collider, then return
        {
            return;
        }
        foreach (Collider col in tempDisableColliders)
        {
            if (col != null)
            {
                col.enabled = true;
            }
        }
    }

    /// <summary>
    /// Drag mode: passes the UILibraryDragDropSlot on the end trigger this page, the drop target,
    /// the item name and the helper arrow. The new depth matches the show target's, and the drop
    /// target's panel depth is passed when it has a panel.
    /// </summary>
    private void DragAndDropHandler()
    {
        GameObject endTrigger = endTriggerCollider.gameObject;
        if(endTrigger == null)
            return;

        UILibraryDragDropSlot dragDrop = endTrigger.GetComponent<UILibraryDragDropSlot>();
        if(dragDrop == null)
        {
            Debug.Log("==> TutorialInstance.cs: Assigned incorrect drag and drop feature script.");
            return;
        }
        dragDrop.ti = this;
        dragDrop.releaseAtGO = releaseAtGo;
        dragDrop.newPanelDepth = maxPanelDepth + TARGET_PANEL_DEPTH_INCREASE;
        dragDrop.dragItemName = endTriggerName;
        UIPanel panel = releaseAtGo.GetComponent<UIPanel>();
        if (panel != null)
        {
            dragDrop.oriPanelDepth = panel.depth;
        }
        if (tutorialHelper != null)
        {
            dragDrop.swipeArrow = tutorialHelper;
        }
    }

    /// <summary>
    /// Searches from the end trigger upward for the nearest UIScrollView, stopping before the root,
    /// and disables only that one; ResetScrollView enables it again.
    /// </summary>
    private void DisableScrollViewForEndTrigger()
    {
        if(endTriggerCollider == null || !disableScroll)
            return;
        Transform temp = endTriggerCollider.transform;     
        while (temp.transform.parent != null)                               
        {
            disabledScrollView = temp.GetComponent<UIScrollView>();
            if(disabledScrollView != null)
            {
                disabledScrollView.enabled = false;
                break;
            }
            temp = temp.parent;
        }
    }

    private void ResetScrollView()
    {
        if(disabledScrollView != null)
        {
            disabledScrollView.enabled = true;
        }
    }

    /// <summary>
    /// When disableDrag is set the end trigger's drag-drop slot is disabled; ResetDragAndDrop
    /// enables it again.
    /// </summary>
    private void DisableDragAndDrop()
    {
        if (endTriggerCollider == null || !disableDrag)
            return;
        disabledDragAndDropSlot = endTriggerCollider.gameObject.GetComponent<UILibraryDragDropSlot>();
        if(disabledDragAndDropSlot != null)
        {
            disabledDragAndDropSlot.enabled = false;
        }
    }

    /// <summary>
    /// Runs only when disableClickOnCardSlot is set and expects a UICardLibrarySlot on the end
    /// trigger; ResetClickOnLibCardSlot reverses it.
    /// </summary>
    private void DisableClickOnLibCardSlot()
    {
        if (disableClickOnCardSlot)
        {
            UICardLibrarySlot libCardSlot = endTriggerCollider.GetComponent<UICardLibrarySlot>();
            if (libCardSlot != null)
            {
                libCardSlot.isEnabled = false;
            }
            else
            {
                Debug.Log(this.GetType() + "==> Can't find component UILibraryDetailedSlot on " + endTriggerCollider.name);
            }
        }
    }

    private void ResetClickOnLibCardSlot()
    {
        if (disableClickOnCardSlot)
        {
            UICardLibrarySlot libCardSlot = endTriggerCollider.GetComponent<UICardLibrarySlot>();
            if (libCardSlot != null)
            {
                libCardSlot.isEnabled = true;
            }
            else
            {
                Debug.Log(this.GetType() + "TutorialInstance::ResetClickOnLibCardSlot()>>Can't find component UILibraryDetailedSlot on " + endTriggerCollider.name);
                Debug.Log(this.GetType() + "TutorialInstance::ResetClickOnLibCardSlot()>>This only works on buy card tutorial. Maybe don't need to tick 'Disable Click On Card Slot' in this tutorial?");
            }
        }
    }

    private void ResetDragAndDrop()
    {
        if(disabledDragAndDropSlot != null)
        {
            disabledDragAndDropSlot.enabled = true;
        }
    }

    /// <summary>
    /// Shows or hides the helper clone with the mask. In drag mode it is placed at its start
    /// holder, or at the mask's great-grandparent, then reparented to the final holder. Reparenting
    /// keeps world position, so it starts at the start holder but moves with the final one.
    /// Otherwise it sits under the mask.
    /// </summary>
    private void SwipeArrowHandler(bool isToggle)
    {
        if (tutorialHelper == null)
            return;
        if (tutorialHelper.activeSelf != isToggle)
        {
            tutorialHelper.SetActive(isToggle);
        }

        Transform temp = tutorialHelper.transform;
        if (releaseAtGo != null && endTriggerCollider != null)
        {
            //Set arrow's starting parent       
            if (tutHelperOriginalHolderGo != null)
            {
                temp.parent = tutHelperOriginalHolderGo.transform;
            }
            else
            {
                // Needs the mask panel to have at least three ancestors at this point.
                temp.parent = tutorialMaskPanel.parent.parent.parent;
            }
            temp.localPosition = Vector3.zero;
            temp.localScale = Vector3.one;
            //Set arrow's final parent
            if (tutHelpFinalHolderGo != null)
            {
                temp.parent = tutHelpFinalHolderGo.transform;
            }
            
            //Compare Screen Position
            if (releaseAtGo == null || endTriggerCollider == null)
                return;             
            Camera cam = releaseAtGo.transform.root.Find("Camera").GetComponent<Camera>();                     
            Vector3 releaseScreenPos = cam.WorldToScreenPoint(releaseAtGo.transform.position);
            Vector3 trigScreenPos = cam.WorldToScreenPoint(endTriggerCollider.transform.position);
        }
        else
        {
            temp.parent = tutorialMaskPanel;
            temp.localScale = Vector3.one;
            temp.localPosition = tutorialHelpPosition;
            // Rotation is set in world space, while the position is local to the mask.
            temp.rotation = Quaternion.Euler(tutorialHelpRotation);
        }
    }

    /// <summary>
    /// Needs a UIPanel on the end trigger, which ChangePanelDepthOnTargetAndMask adds or adjusts
    /// earlier in the same toggle. The offset is saved only when the panel was already clipping.
    /// </summary>
    private void DoPanelClip()
    {
        if (!isPanelClip)
            return;
        if (endTriggerCollider != null)
        {
            UIPanel panel = endTriggerCollider.GetComponent<UIPanel>();
            oriClippingType = panel.clipping;
            if (oriClippingType != UIDrawCall.Clipping.None)
            {
                oriPanelClipOffset = panel.clipOffset;
            }
            panel.clipping = clippingType;
            panel.clipOffset = panelClipOffset;
        }
    }

    /// <summary>
    /// Restores the clipping type, and the offset only when one was saved.
    /// </summary>
    private void ResetPanelClip()
    {
        if(!isPanelClip)
        {
            return;
        }
        if(endTriggerCollider != null)
        {
            UIPanel panel = endTriggerCollider.GetComponent<UIPanel>();
            panel.clipping = oriClippingType;
            if(oriClippingType != UIDrawCall.Clipping.None)
            {
                panel.clipOffset = oriPanelClipOffset;
            }
        }
    }
    #endregion

    #region Misc Actions

    public void RegisterAssitScripts(MonoBehaviour script) //Register scripts so the scripts can be enabled when the tutorial starts.
    {
        if (script == null)
        {
            return;
        }
        assistScripts.Add(script);
    }

    /// <summary>
    /// Called at the end of StartTutorial; nothing in this class disables the scripts again.
    /// </summary>
    private void EnableAssistScripts()
    {
        if (assistScripts == null || assistScripts.Count == 0)
        {
            return;
        }
        for (int i = 0; i < assistScripts.Count; ++i)
        {
            assistScripts[i].enabled = true;
        }
    }
    #endregion

    /// <summary>
    /// Runs the undo step for each change StartTutorial made; the pause is lifted under the same
    /// collider check that set it. Unity also calls a MonoBehaviour method named Reset in the
    /// editor when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        ResetCameraDepth();
        ResetRemovePanelDepthOnTargetAndMask();
        ResetColliders();
        ResetScrollView();
        ResetDragAndDrop();
        ResetPanelClip();
        ResetClickOnLibCardSlot();
        if (collider != null)
        {
            TimeManager.GamePauseToggle(false);
        }
    }
}

/*
 * Drives the front page chick: pressing both eyes plays sounds and an animation, then opens game
 * preparation, and its medal slots display obtained medals. Awake maps children named MedalN to
 * static slot arrays, which UpdateMedals fills from MedalDatabase.medalsObtained while hiding
 * unused slots and raising wing flags for larger collections. The eye toggles share two pressed
 * flags, and the game starts only once both are set, after the flags are reset.
 */
using UnityEngine;
using System.Collections;

public class UIChick : MonoBehaviour 
{
    /// <summary>
    /// Slot N-1 holds the texture of the child named MedalN; there are 32 slots, and slots without
    /// a matching child stay null.
    /// </summary>
    static UITexture[] medalTextures = new UITexture[32];
    static UITexture[] rankTextures = new UITexture[32];

    public static UIChick instance;

    public Transform bigChickTrans;
    public GameObject disablerGO; //Used to disable the chick from being pressed when the chick is animating

    private Transform eyeOpenLeftTrans;
    private Transform eyeOpenRightTrans;
    private Transform eyeClosedLeftTrans;
    private Transform eyeClosedRightTrans;
    private GameObject flagLeftDownGO;
    private GameObject flagRightDownGO;

    private Animation myAnim;

    private bool leftEyePressed = false;
    private bool rightEyePressed = false;

    void Awake()
    {
        instance = this;

        eyeOpenLeftTrans = bigChickTrans.Find("Eyes/EyeOpenLeft");
        eyeOpenRightTrans = bigChickTrans.Find("Eyes/EyeOpenRight");
        eyeClosedLeftTrans = bigChickTrans.Find("Eyes/EyeClosedLeft");
        eyeClosedRightTrans = bigChickTrans.Find("Eyes/EyeClosedRight");
        flagLeftDownGO = bigChickTrans.Find("wings/FlagLeftDown").gameObject;
        flagRightDownGO = bigChickTrans.Find("wings/FlagRightDown").gameObject;

        Transform[] children = bigChickTrans.GetComponentsInChildren<Transform>();

        myAnim = animation;

        foreach (Transform child in children) {
            // Any child whose name contains Medal must be Medal followed by an integer from 1 to
            // 32, or the parse or the array index throws; Medal3 fills slot 2.
            if (child.name.Contains("Medal")) {
             
                int index = int.Parse(child.name.Replace("Medal", string.Empty));
                medalTextures[index - 1] = child.GetComponent<UITexture>();
                
                var o = child.Find("Rank");
                if(o == null)  {
                    Debug.LogWarning("Medal" + index + " lack of Rank texture Object.");
                } else {
                    rankTextures[index-1] = o.GetComponent<UITexture>();
                }
                
            }
        }
    }

    void OnEnable()
    {
        transform.localPosition = Vector3.zero;
    }

    // Use this for initialization
    void Start()
    {
        UpdateMedals();
    }

    public void ToggleLeftEyes()
    {
        // The squish sound plays only on the first press of each eye until ResetEyes clears the
        // flag.
        if (!leftEyePressed) PlayUISoundEyesquish();

        leftEyePressed = true;

        eyeOpenLeftTrans.gameObject.SetActive(false);
        eyeClosedLeftTrans.gameObject.SetActive(true);

        ProcessStartGame();
    }

    public void ToggleRightEyes()
    {
        if (!rightEyePressed) PlayUISoundEyesquish();

        rightEyePressed = true;

        eyeOpenRightTrans.gameObject.SetActive(false);
        eyeClosedRightTrans.gameObject.SetActive(true);

        ProcessStartGame();
    }

    public void ResetEyes()
    {
        leftEyePressed = rightEyePressed = false;

        eyeOpenLeftTrans.gameObject.SetActive(true);
        eyeClosedLeftTrans.gameObject.SetActive(false);

        eyeOpenRightTrans.gameObject.SetActive(true);
        eyeClosedRightTrans.gameObject.SetActive(false);
    }

    void ProcessStartGame()
    {
        if (leftEyePressed && rightEyePressed)
        {
            // The eyes reset before the game starts, so a new pair of presses is needed to start
            // again.
            ResetEyes();
         
            StartGame();
        }
    }
    
    public void StartGame() {
        // When GameManager refuses the start, nothing happens, including the animation.
        if(!GameManager.CanStartGame(-1)) return;

        LandsGeneratorStageMode.instance.EnableEndlessMode();
        
        StartCoroutine(StartGameCoroutine());
    }

    IEnumerator StartGameCoroutine() {
        // The disabler blocks further chick presses while the StartGame animation plays for 1.5
        // seconds.
        disablerGO.SetActive(true);
        PlayUISoundMechabird();
        myAnim.Play("StartGame");

        UIFrontpage.ToggleDisableMask(true);

        yield return new WaitForSeconds(1.5f);

        myAnim.Stop();

        disablerGO.SetActive(false);
        GameManager.totalGamePlayed++;

        UIMenu.ToggleBackgroundMask(false);

        UIPrepareGame.Toggle(true);
        StageManager.SelectStage(new Vector3(99,99,99));
    }

    void PlayUISoundMechabird()
    {
        AudioManager.instance.PlayMechabird();
    }

    void PlayUISoundEyesquish()
    {
        AudioManager.instance.PlayEyesquish();
    }

    static bool AddMedalTextures(int index, Texture medalTexture, Texture rankTexture) {

        int countOfTexture = medalTextures.Length;
        // Skips null slots from index onward; for example, if slot 5 is empty and slot 6 is set,
        // slot 6 is filled. Returns false when no slot remains or the filled slot is the last one,
        // telling the caller to stop.
        while (medalTextures[index] == null) {
            if (index >= countOfTexture - 1)
                return false;
            index++;
        }
        
        medalTextures[index].enabled = true;
        medalTextures[index].mainTexture = medalTexture;
        medalTextures[index].MakePixelPerfect();
        // The medal is drawn at 1.25 times its pixel-perfect size, and the rank at its natural
        // size.
        medalTextures[index].transform.localScale = Vector3.one * 1.25f;

        if (rankTextures[index] != null) {
            rankTextures[index].enabled = true;
            rankTextures[index].mainTexture = rankTexture;
            rankTextures[index].MakePixelPerfect();
            rankTextures[index].transform.localScale = Vector3.one;
        }

        if (index >= countOfTexture-1)
            return false;

        return true;
    }

    public static void UpdateMedals() {
        int textureIndex = 0;

        foreach (Medal medal in MedalDatabase.medalsObtained) {
            if (AddMedalTextures(textureIndex, medal.texture, medal.rankTexture) == false)
                break;

            textureIndex++;
        }

        // textureIndex counts the medals placed, so the left flag appears from 14 medals and the
        // right flag from 15.
        instance.flagLeftDownGO.SetActive(textureIndex >= 14);
        instance.flagRightDownGO.SetActive(textureIndex >= 15);

        if (textureIndex <= medalTextures.Length - 1) {
            // Every slot from textureIndex to the end is hidden together with its rank, clearing
            // medals shown by an earlier call.
            for (; textureIndex <= medalTextures.Length - 1; textureIndex++) {
                if (medalTextures[textureIndex] != null)
                    medalTextures[textureIndex].enabled = false;
                if (rankTextures[textureIndex] != null)
                    rankTextures[textureIndex].enabled = false;
            }
        }

    }
}

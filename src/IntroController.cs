/*
 * Runs the intro scene: an Animator plays the story pages, subtitles are localized into a label,
 * and a color-pick step lets the player choose a color by clicking colliders or through the Set*
 * methods. isColorSelectable gates picking: StartFloating opens it and ColorConfirmed closes it
 * after saving the choice under "SelectedColor". LoadGameScene loads the "game" scene additively
 * once and sets isGameSceneLoaded when done. DoIntroAnimation waits on that flag, starts the logo
 * animation and then destroys this intro object. OnSkipIntroClick either jumps to the color pick
 * or starts that same load-and-finish path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroController : MonoBehaviour {

	public Animator animator;
	
	public UILabel subtitleLabel; 
	
	public TextFeeder textFeeder;

	public GameObject skipIntroButtonGO;
	
	public AudioListener audioListener;

	public GameObject colorIconWeakGO;
	
	public GameObject colorIconStrongGO;
	
	public Animation demoAnimRed;

	public Animation demoAnimGreen;

	public Animation demoAnimYellow;

	public Animation demoAnimBlue;

	public Animation demoAnimBlack;
	
	public Sprite buttonRedSprite;
	
	public Sprite buttonGreenSprite;
	
	public Sprite buttonYellowSprite;
	
	public Sprite buttonBlueSprite;
	
	public Sprite buttonBlackSprite;
	
	public Sprite iconRedSprite;
	
	public Sprite iconGreenSprite;
	
	public Sprite iconYellowSprite;
	
	public Sprite iconBlueSprite;
	
	public Sprite iconBlackSprite;
	
	private bool isGameSceneLoadStarted;

	private bool isGameSceneLoaded;
	
	private bool isSkipIntroEnabled = true;
	
	private bool isColorSelectable = false;
	
	private string colorSelected = string.Empty;
	
	void Awake() {
		// Restores normal time scale so the animator and the scaled WaitForSeconds in
		// DoIntroAnimation advance at normal speed.
		Time.timeScale = 1f;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		transform.Find("UI Root/Camera/Panel/Label").GetComponent<UILabel>().spacingX = 6;
	}
	
	void Start() {
		// The color pick is skipped unless GameManager reports a new install.
		animator.SetBool("SkipColorPick", !GameManager.isNewInstall);
	}
	
	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit hitInfo = new RaycastHit();
			// The hit collider's name is used directly as the color, so picker colliders must be
			// named like the switch cases in ShowColorDescription ("RED", "BLUE" and so on). The
			// confirm sprite is excluded so a confirm tap does not reselect. Clicks do nothing
			// until StartFloating has run.
			if (Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo)) {
				if (hitInfo.collider.name != "ConfirmSprite") {
					SetPlayerColor(hitInfo.collider.name);
				}
			}
		}
	}
	
	public void ChangeTxt(string txt) {
		subtitleLabel.text = StringHelper.Localize(txt);
	}

	/// <summary>
	/// This sets the bool on this object's own Animator component, which is not necessarily the
	/// animator field, and opens color selection.
	/// </summary>
	public void StartFloating() {
		gameObject.GetComponent<Animator>().SetBool("boy_floating", true);
		isColorSelectable = true;
	}
	
	public void SetBlue() {
		SetPlayerColor("BLUE");
	}

	public void SetYellow() {
		SetPlayerColor("YELLOW");
	}

	public void SetBlack() {
		SetPlayerColor("BLACK");
	}

	public void SetGreen() {
		SetPlayerColor("GREEN");
	}

	public void SetRed() {
		SetPlayerColor("RED");
	}

	/// <summary>
	/// Every child of "Colours" except "Title" has its "Selected" marker turned on only when its
	/// name equals the color. If no child matches, all markers end up off while colorSelected still
	/// holds the value.
	/// </summary>
	public void SetPlayerColor(string color) {
		if (!isColorSelectable) return;
		colorSelected = color;

		ShowColorDescription();
        
		GameObject coloursGO = GameObject.Find("Colours");
		foreach (Transform colorTransform in coloursGO.transform) {
			if (colorTransform.name == "Title") continue;
			if (colorTransform.name == color) 
			{
				colorTransform.Find("Selected").gameObject.SetActive(true);
			} else 
			{
				colorTransform.Find("Selected").gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// The left icons show the chosen color and the right icons show its paired colors. For
	/// example, "RED" puts blue in the weak right slot and green in the strong right slot. "BLACK"
	/// and "YELLOW" hide the weak group and pair with each other in the strong group. An unmatched
	/// color plays no animation, keeps the title key "Fire", leaves both groups' visibility
	/// unchanged and nulls every sprite.
	/// </summary>
	private void ShowColorDescription() {
		string titleStr = "Fire";

		Sprite colorIconWeakLeft = null;
		Sprite colorIconWeakRight = null;
		Sprite colorIconStrongLeft = null;
		Sprite colorIconStrongRight = null;
		Sprite colorIconWeakLeftElement = null;
		Sprite colorIconWeakRightElement = null;
		Sprite colorIconStrongLeftElement = null;
		Sprite colorIconStrongRightElement = null;

		switch (colorSelected) {
			case "BLACK":
				demoAnimBlack.Play();
				titleStr = "Dark";
				colorIconWeakLeft = buttonBlackSprite;
				colorIconStrongLeft = buttonBlackSprite;
				colorIconWeakLeftElement = iconBlackSprite;
				colorIconStrongLeftElement = iconBlackSprite;
				colorIconWeakGO.SetActive(false);
				colorIconWeakRight = null;
				colorIconWeakRightElement = null;
				colorIconStrongRight = buttonYellowSprite;
				colorIconStrongRightElement = iconYellowSprite;
				colorIconStrongGO.SetActive(true);
				break;
			case "YELLOW":
				titleStr = "Tech";
				demoAnimYellow.Play();
				colorIconWeakLeft = buttonYellowSprite;
				colorIconStrongLeft = buttonYellowSprite;
				colorIconWeakLeftElement = iconYellowSprite;
				colorIconStrongLeftElement = iconYellowSprite;
				colorIconWeakGO.SetActive(false);
				colorIconWeakRight = null;
				colorIconWeakRightElement = null;
				colorIconStrongRight = buttonBlackSprite;;
				colorIconStrongRightElement = iconBlackSprite;;
				colorIconStrongGO.SetActive(true);
				break;
			case "BLUE":
				titleStr = "Water";
				demoAnimBlue.Play();
				colorIconWeakLeft = buttonBlueSprite;
				colorIconStrongLeft = buttonBlueSprite;
				colorIconWeakLeftElement = iconBlueSprite;
				colorIconStrongLeftElement = iconBlueSprite;
				colorIconWeakGO.SetActive(true);
				colorIconWeakRight = buttonGreenSprite;;
				colorIconWeakRightElement = iconGreenSprite;
				colorIconStrongGO.SetActive(true);
				colorIconStrongRight = buttonRedSprite;;
				colorIconStrongRightElement = iconRedSprite;;
				break;
			case "RED":
				titleStr = "Fire";
				demoAnimRed.Play();
				colorIconWeakLeft = buttonRedSprite;
				colorIconStrongLeft = buttonRedSprite;
				colorIconWeakLeftElement = iconRedSprite;
				colorIconStrongLeftElement = iconRedSprite;
				colorIconWeakGO.SetActive(true);
				colorIconWeakRight = buttonBlueSprite;;
				colorIconWeakRightElement = iconBlueSprite;;
				colorIconStrongGO.SetActive(true);
				colorIconStrongRight = buttonGreenSprite;;
				colorIconStrongRightElement = iconGreenSprite;;
				break;
			case "GREEN":
				titleStr = "Wood";
				demoAnimGreen.Play();
				colorIconWeakLeft = buttonGreenSprite;
				colorIconStrongLeft = buttonGreenSprite;
				colorIconWeakLeftElement = iconGreenSprite;
				colorIconStrongLeftElement = iconGreenSprite;
				colorIconWeakGO.SetActive(true);
				colorIconWeakRight = buttonRedSprite;;
				colorIconWeakRightElement = iconRedSprite;;
				colorIconStrongGO.SetActive(true);
				colorIconStrongRight = buttonBlueSprite;;
				colorIconStrongRightElement = iconBlueSprite;;
				break;
			default:
				break;
		}
		
		string descriptionStr = string.Empty;
		
		// The description is the localized card text GameManager returns for the selected color.
		string cardStr = GameManager.GetCardsByColor(colorSelected);
		descriptionStr += StringHelper.Localize(cardStr);
		
		GameObject.Find("ColorDescription").GetComponent<UILabel>().text = descriptionStr;
		
		UILabel title = GameObject.Find("ColourPanelTitle").GetComponent<UILabel>();
		title.text = StringHelper.Localize(titleStr);
		title.color = GameManager.GetColorCodeByColor(colorSelected);

		colorIconWeakGO.transform.Find("IconLeft").GetComponent<SpriteRenderer>().sprite = colorIconWeakLeft;
		colorIconWeakGO.transform.Find("IconLeft/Element").GetComponent<SpriteRenderer>().sprite = colorIconWeakLeftElement;
		colorIconStrongGO.transform.Find("IconLeft").GetComponent<SpriteRenderer>().sprite = colorIconStrongLeft;
		colorIconStrongGO.transform.Find("IconLeft/Element").GetComponent<SpriteRenderer>().sprite = colorIconStrongLeftElement;
		
		// Right-hand sprites are assigned even when the weak group is hidden. Null values clear
		// any sprite left from an earlier pick.
		colorIconWeakGO.transform.Find("IconRight").GetComponent<SpriteRenderer>().sprite = colorIconWeakRight;
		colorIconWeakGO.transform.Find("IconRight/Element").GetComponent<SpriteRenderer>().sprite = colorIconWeakRightElement;
		colorIconStrongGO.transform.Find("IconRight").GetComponent<SpriteRenderer>().sprite = colorIconStrongRight;
		colorIconStrongGO.transform.Find("IconRight/Element").GetComponent<SpriteRenderer>().sprite = colorIconStrongRightElement;
	}
	
	/// <summary>
	/// An empty selection only shows a localized prompt. Otherwise the choice is saved for
	/// OnSkipIntroClick to check later, the phone sequence is triggered, picking is locked, and an
	/// analytics event is sent.
	/// </summary>
	public void ColorConfirmed() {
		if (colorSelected == string.Empty) {
			GameObject.Find("ColorDescription").GetComponent<UILabel>().text = StringHelper.Localize("Select a damn color...");
		} else {
			PlayerPrefs.SetString("SelectedColor", colorSelected);
			animator.SetTrigger("StartPhoneSeq");
			isColorSelectable = false;

			GameAnalytics.StartColorEvent(colorSelected);
		}
	}
	
	public void FeedText(string txt) {
		textFeeder.FeedText(txt);
	}
	
	public void LoadGameScene() {
		// The flag makes repeated calls, from the animation or from OnSkipIntroClick, start only
		// one load.
		if (!isGameSceneLoadStarted) {
			isGameSceneLoadStarted = true;
			StartCoroutine(LoadGameSceneCoroutine());
			
			// Move bgUnder to background for loading perf.
			transform.Find("bgUnder").GetComponent<SpriteRenderer>().sortingLayerName = "background";

			// Move page 3 black to background for loading perf.
			transform.Find("Page3/Black").GetComponent<SpriteRenderer>().sortingLayerName = "background";
		}
	}
	
	private IEnumerator LoadGameSceneCoroutine() {
		// Removing this scene's listener before the additive load keeps it from coexisting with
		// any listener the added scene brings.
		Destroy(audioListener);
		AsyncOperation async = Application.LoadLevelAdditiveAsync("game");
		yield return async;
		// Setting this flag releases any DoIntroAnimation loop, and the skip button appears only
		// once loading has finished.
		isGameSceneLoaded = true;
		ShowSkip();
	}
	
	public void StartLogoSeq() {
		StartCoroutine(DoIntroAnimation());
	}
	
	public IEnumerator DoIntroAnimation() {
		// This polls once per frame, so it only proceeds after LoadGameScene has been called and
		// finished. It relies on UIGamePlay.instance existing in the loaded scene. Destroying
		// gameObject removes the whole intro, including this controller.
		while (!isGameSceneLoaded) {
			yield return null;
		}
		
		UIGamePlay.instance.StartLogoAnimation();
		yield return new WaitForSeconds(0.6f);

		Destroy(gameObject);
	}
	
	public void OnSkipIntroClick() {
		if (isSkipIntroEnabled) {
			
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			// With no saved color and the animator's base layer on Page1 to Page3, a skip jumps to
			// the end of Page3, opens color picking and hides the button. isSkipIntroEnabled stays
			// true, so a later click can still skip the rest.
			if (!PlayerPrefs.HasKey("SelectedColor")) {
				if (stateInfo.IsName("Page1") || stateInfo.IsName("Page2") || stateInfo.IsName("Page3")) {
					// Layer -1 plays on the first layer that has this state, and normalizedTime 1
					// starts it at its end.
					animator.Play("Page3", -1, 1f);
					StartFloating();
					ChangeTxt(string.Empty);
					HideSkip();
					return;
				}
			}
			
			if (!isGameSceneLoadStarted) {
				LoadGameScene();
			}

			// Further skip clicks are ignored once the finishing coroutine starts.
			isSkipIntroEnabled = false;
			StartCoroutine(DoIntroAnimation());
		}
	}
	
	public void ShowSkip() {
		skipIntroButtonGO.SetActive(true);
	}
	
	public void HideSkip() {
		skipIntroButtonGO.SetActive(false);
	}
	
	public void BoySpeech() {	
		Transform speechTransform = transform.Find("MilkusDead/BoySpeechHolder/SpeechBubble");
		// Uses the legacy Animation component on the bubble, then sets its text mesh.
		speechTransform.animation.Play();
		speechTransform.transform.Find("Text").GetComponent<tk2dTextMesh>().text = "OK!!!";
	}
}

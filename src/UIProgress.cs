/*
 * Drives the in-game progress bar and score display through a static instance. Awake caches the
 * sprite, text and transforms; Start then hides the object, and every later activation through
 * Toggle runs OnEnable, which moves it into view and resets the bar to empty and the score to "0".
 * The layout methods choose which parts show and where the score sits for stage, endless or boss
 * play.
 */
using UnityEngine;

public class UIProgress : MonoBehaviour {
	public static UIProgress instance;
	public UISprite spriteProgress = null;
	public tk2dTextMesh scoreText = null;
	public GameObject bossHPGO;
	public Animation scoreAnim;
	Transform _myTF;
	GameObject _progressGO;
	GameObject _scoreGO;
	Transform _progressTF;
	Transform _scoreTF;
	static readonly Vector3 POS_SHOW = new Vector3(0, 340, 0);
	static readonly Vector3 POS_HIDE = new Vector3(0, 600, 0);
	static readonly Vector3 POS_SCORE_STAGE_MODE = new Vector3(-120, -30, 0);
	static readonly Vector3 POS_SCORE_ENDLESS_MODE = new Vector3(0, -30, 0);
	static readonly Vector3 POS_SCORE_BOSS = new Vector3(-140, -30, 0);
	const float SHOW_DELAY = 3;

	void Awake() {
		// instance is set only when Awake runs, so the static methods need the object to have been
		// active once; only UpdateScore and ToggleProgress check for null, and the rest throw
		// before then.
		instance = this;
		this._progressGO = this.spriteProgress.gameObject;
		this._scoreGO = this.scoreText.gameObject;
		this._myTF = this.transform;
		this._progressTF = this._progressGO.transform;
		this._scoreTF = this._scoreGO.transform;
		this._myTF.localPosition = POS_SHOW;
	}

	void OnEnable () {
		InitializeProgressBar();
	}

	void Start() {
		this.gameObject.SetActive(false);
	}

	public static void Toggle(bool isShown = true) {
		instance.gameObject.SetActive(isShown);
	}
	
	public void InitializeProgressBar() {
		this._myTF.localPosition = POS_SHOW;
		this.spriteProgress.fillAmount = 0;
		this.scoreText.text = "0";
	}

	public static void PlayScoreAnim() {
		instance.scoreAnim.Play();
	}

	public static void UpdateScore(int score) {
		if(instance == null) {
			return;
		}
		instance.scoreText.text = score+"";
	}

	public static void SetStageLayout() {
		UIProgress.ToggleScoreAndProgress(true);
		instance._scoreTF.localPosition = POS_SCORE_STAGE_MODE;
	}

	public static void SetEndlessLayout() {
		UIProgress.ToggleScore(true);
		UIProgress.ToggleProgress(false);
		instance._scoreTF.localPosition = POS_SCORE_ENDLESS_MODE;
	}

	public static void SetBossLayout() {
		UIProgress.ToggleScore(true);
		UIProgress.ToggleProgress(false);
		instance._scoreTF.localPosition = POS_SCORE_BOSS;
	}

	public static void SetToNormalLayout() {
		if(GameManager.isEndlessMode) {
			SetEndlessLayout();
		} else {
			SetStageLayout();
		}
	}

	public static void ToggleScoreAndProgress(bool show) {
		UIProgress.ToggleProgress(show);
		UIProgress.ToggleScore(show);
	}

	public static void ToggleProgress(bool show) {
		if(instance == null) {
			return;
		}
		instance._progressGO.SetActive(show);
	}

	public static void ToggleScore(bool show) {
		instance._scoreGO.SetActive(show);
	}

	public static void UpdateProgress(float percent) {
		// fillAmount is NGUI's 0 to 1 fill fraction, so half the bar is 0.5, not 50.
		instance.spriteProgress.fillAmount = percent;
	}
}

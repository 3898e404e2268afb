/*
 * Drives the top status bar: the stamina, coin and gem readouts and the buttons that open shops or
 * switch between story stages and endless mode. One static instance, set in Awake, backs the
 * static helpers, and the bar starts hidden. SwitchMode decides whether the bar's buttons respond.
 * While clicks are disabled, the back button shows and the up/down buttons hide, and the shop
 * buttons only work from an open shop without its confirm panel. On non-default screens the coin
 * and gem bars stretch to fill the extra width.
 */
using UnityEngine;

public class UIStatusBar : MonoBehaviour
{
    const int WIDTH_LEFT_BARS = 470;
    const int WIDTH_PADDING_BARS = 25;
    const int WIDTH_COIN_GEM_BAR_LOCAL = 310;
    const float SCALE_BAR = 1.2f;

    public static UIStatusBar instance;
    /// <summary>
    /// Cleared by SwitchMode(true); every Show* handler checks it first.
    /// </summary>
    public static bool isEnabled = true;

    public GameObject backBtnGO;
    public GameObject statusMaskGO;
    public GameObject upBtnGO;
    public GameObject downBtnGO;
    public Transform coinsBarTF;
    public Transform gemsBarTF;
    public UILabel staminaNumLabel;
    public UILabel coinsNumLabel;
    public UILabel gemsNumLabel;
    public Animation staminaAnim;
    public Animation coinsAnim;
    public Animation gemsAnim;
    public GameObject staminaHighlightGO;

    public UISprite staminaFillSprite;
    public UILabel staminaLabel;
    public GameObject upBtnLockGO;

    void Awake()
    {
        instance = this;
        // Reset here because a static flag keeps its value when the component is recreated.
        isEnabled = true;

        ScaleCoinGemBars();

        UIStatusBar.Toggle(false);
    }

    void OnEnable()
    {
        // Runs on each enable and again in Start, by which time StageManager.instance may exist.
        LockButtons();
    }

    void Start()
    {
        LockButtons();
    }

    void ScaleCoinGemBars()
    {
        if (UIHelper.isNotDefaultScreen)
        {
            // Example: a 1280-pixel screen gives extraWidth = floor((1280 − 470 − 62.5) / 2) = 373
            // and a bar width of floor(373 / 1.2) = 310, the bar's default, so the icons stay in
            // place.
            int extraWidth = Mathf.FloorToInt((UIHelper.screenWidthPixels - WIDTH_LEFT_BARS - WIDTH_PADDING_BARS * 2.5f) / 2f);
            int width = Mathf.FloorToInt(extraWidth/UIStatusBar.SCALE_BAR);

            coinsBarTF.localPosition = new Vector3(495 + extraWidth, coinsBarTF.localPosition.y, 0f);
            coinsBarTF.GetComponent<UISprite>().width = width;
            Transform iconTF = coinsBarTF.Find("IconTrans");
            // Icons shift left by however much the bar grew past 310; a width of 400 moves them 90
            // units.
            iconTF.localPosition = iconTF.localPosition - Vector3.right * (width - WIDTH_COIN_GEM_BAR_LOCAL);

            // The gem bar sits at the screen width less half the padding (12.5) and at the coin
            // bar's height.
            gemsBarTF.localPosition = new Vector3(UIHelper.screenWidthPixels - WIDTH_PADDING_BARS / 2f, coinsBarTF.localPosition.y, 0f);
            gemsBarTF.GetComponent<UISprite>().width = width;
            iconTF = gemsBarTF.Find("IconTrans");
            iconTF.localPosition = iconTF.localPosition - Vector3.right * (width - WIDTH_COIN_GEM_BAR_LOCAL);
        }      
    }

    public static void Toggle(bool isShown = true)
    {        
        instance.gameObject.SetActive(isShown);
    }

    public static void SwitchMode(bool isClickDisabled = true)
    {       
        UIStatusBar.instance.backBtnGO.SetActive(isClickDisabled);

        // isEnabled is the inverse of the argument. Re-enabling restores the up or the down button
        // to match the current menu.
        isEnabled = !isClickDisabled;

        if (isClickDisabled)
        {
            instance.upBtnGO.SetActive(false);
            instance.downBtnGO.SetActive(false);
        }
        else
        {
            SwitchUpDownButtons(UIWorldMap.isOnEndlessMenu);
        }
    }

    public static void PlayStaminaAnim()
    {
        instance.staminaAnim.Play();
    }

    public static void PlayCoinsAnim()
    {
        instance.coinsAnim.Play();
    }

    public static void PlayGemsAnim()
    {
        instance.gemsAnim.Play();
    }

    public void ShowEndlessChick()
    {
        if (!isEnabled) return;
        // During a tutorial, only the endless tutorial may open the endless view.
        if (TutorialManager.hasTutorialActive && !TutorialManager.isEndlessTutorialRunning) return;

        if (UIActiveManager.isAtGameStart) return;
     
		// While endless mode is locked, a notification replaces the switch.
		if (StageManager.instance && !StageManager.instance.canUnlcokEndless)
		{
			UIConfirm.ShowEndlessModeLockNotification ();
			return;
		}      
        
        UIFrontpage.ToggleBottomLeftButtons(false);
        UIWorldMap.ShowEndlessChick();
    }

    public void ShowStoryStages()
    {
        if (!isEnabled) return;
        if (TutorialManager.hasTutorialActive) return;

        if (UIActiveManager.isAtGameStart) return;

        UIWorldMap.ShowStoryStages();
        UIFrontpage.SetCharacterToFrontpage();

        UIFrontpage.ToggleBottomLeftButtons(true);
    }

    public void ShowStaminaShop()
    {
        if (LandsGenerator.endlessMode) return;

        // While disabled, it proceeds only from an open shop with no confirm panel, which lets one
        // shop switch to another.
        if (!isEnabled)
        {
            if (!UIShop.isShown || UIShop.isConfirmPanelShown) return;
        }
        if (TutorialManager.hasTutorialActive) return;

        if (UIActiveManager.isAtGameStart) return;

        DoShowStaminaShop();
    }

    public static void DoShowStaminaShop()
    {
        UIFrontpage.ToggleAll(false);
        SwitchMode(true);
        UIShop.ShowStaminaShop();
    }

    public void ShowCoinsShop()
    {
		if (LandsGenerator.endlessMode) return;

		// Same gate as the stamina shop.
		if (!isEnabled)
		{
			if (!UIShop.isShown || UIShop.isConfirmPanelShown) return;
		}
		if (TutorialManager.hasTutorialActive) return;

        if (UIActiveManager.isAtGameStart) return;

        DoShowCoinsShop();
    }

    public static void DoShowCoinsShop()
    {
        SwitchMode(true);
        UIFrontpage.ToggleAll(false);
        UIShop.ShowCoinsShop();
    }

    public void ShowGemsShop()
    {        
        if (LandsGenerator.endlessMode) return;

        // Same gate as the stamina shop.
        if (!isEnabled)
        {
            if (!UIShop.isShown || UIShop.isConfirmPanelShown) return;
        }
        if (TutorialManager.hasTutorialActive) return;

        if (UIActiveManager.isAtGameStart) return;

        DoShowGemsShop();
    }

    public static void DoShowGemsShop()
    {
        SwitchMode(true);
        UIFrontpage.ToggleAll(false);
        UIShop.ShowGemsShop();
    }
    
    public static void ToggleMask(bool isShown = true)
    {
        // The mask is optional, so a missing reference is skipped.
        if (instance.statusMaskGO != null) instance.statusMaskGO.SetActive(isShown);
    }

    public static void FeedStaminaText(string txt = "MAX")
    {
        instance.staminaNumLabel.text = txt;
    }

    public static void UpdateStaminaBar()
    {
        // Width maps stamina 0–10 onto 0–90 with a floor of 10: stamina 4 gives 36, stamina 0
        // gives 10, and anything above 10 caps at 90.
        int width = Mathf.RoundToInt(1f * Mathf.Min(10, StaminaManager.currentStamina) / 10f * 90f);
        width = Mathf.Max(10, width);
        instance.staminaFillSprite.width = width;
        // The label shows the raw stamina, even above 10.
        instance.staminaLabel.text = "" + StaminaManager.currentStamina;        
        // Centres the label on the fill, never left of x = 10; a width of 36 puts it at 18.
        instance.staminaLabel.transform.localPosition = Vector3.right * Mathf.Max(10f, 0.5f * width);
    }

    public static void ToggleStaminaHighlight(bool isShown = true)
    {
        instance.staminaHighlightGO.SetActive(isShown);
    }

    public static void SwitchUpDownButtons(bool isOnEndlessMenu)
    {
        // Exactly one of the up and down buttons is visible.
        instance.downBtnGO.SetActive(isOnEndlessMenu);
        instance.upBtnGO.SetActive(!isOnEndlessMenu);
    }

    void LockButtons()
    {
		// Without a StageManager yet, the lock icon stays as it is.
		if (StageManager.instance == null) return;

        // The lock icon shows while endless cannot be unlocked; SetActive is called only when its
        // state actually changes.
        if (!StageManager.instance.canUnlcokEndless)
        {
            if (upBtnLockGO != null && !upBtnLockGO.activeSelf)
                upBtnLockGO.SetActive(true);
        }
        else
        {
            if (upBtnLockGO != null && upBtnLockGO.activeSelf)
                upBtnLockGO.SetActive(false);
        }
    }
}

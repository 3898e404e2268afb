/*
 * Runs the lottery wheel screen. Each spin lands on the slot that matches the head of a static
 * queue of prizes the server drew in advance. LoadPrizes fills the wheel slots from
 * LotteryDatabase, SetDrawnLotteryItems fills the queue and GetNextPrize takes from it. A draw is
 * free when an earned free redraw is pending, or when 14400 seconds (four hours) of server time
 * have passed since the last free draw; otherwise it costs 10 gems. A click goes through
 * OnDrawButtonClick, Redraw and SpinRoulette, and StopRoulette follows a second click or the
 * auto-stop timer. DoneSpinning and PostSpinSequence then return the screen to idle, with
 * currentState gating clicks throughout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class UILottery : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake. The static members Hide, Toggle and hasFreeDraw read it, so they
    /// need this component to have woken first.
    /// </summary>
    public static UILottery instance;
    public GameObject btnExitGO;

    private Animation _myAnim;                              // animation compnent
    private Animation _buttonAnim;                          // animation compnent
    /// <summary>
    /// False while a spin is in progress. Hide does nothing until PostSpinSequence sets it back to
    /// true.
    /// </summary>
    bool _allowExit;
    /// <summary>
    /// Queue of results the server already decided, shared statically. Index 0 is the next result,
    /// and SetDrawnLotteryItems appends to the end.
    /// </summary>
    static List<RewardItem> preDrawnPrizes = new List<RewardItem>();

    /// <summary>
    /// Ready only with at least 10 database items and at least 5 queued results; Show won't open
    /// the wheel otherwise.
    /// </summary>
    public static bool isLotteryReady {
        get {
            if (LotteryDatabase.itemsTotal < 10)
                return false;
            if (preDrawnPrizes.Count < 5)
                return false;
            return true;
        }
    }

    const float AUTO_STOP_SECONDS = 3.0f;
    /// <summary>
    /// With this limit at zero, LoadPrizes goes straight to Hide on a slot count mismatch instead
    /// of starting ReloadPrizes.
    /// </summary>
    const int MAX_LOTTERY_RECONNECT = 0;
    const float ROTATION_SPEED = 300f;

    int lastUpdatedTime;
    int _reconnectCtr;
    [HideInInspector]
    public UILotteryPrize tgtPrize;                                   // target prize after spining
    public UIButton startLotteryBtn;                        // button to start lottery

    GameObject _rouletteMainGO;                             // roulette object, contains wheelholder and some effects
    GameObject _rouletteGO;                                 // roulette object
    [HideInInspector]
    public List<UILotteryPrize> uiLotteryPrizes = new List<UILotteryPrize>(); // list of lottery prizes
    UILabel _txtLabel;                                      // lottery status label
    GameObject _iconGO;                                     // lottery resource icon
    UILabel _txtAmount;                                     // lottery resource amount
    public Animation chickaAnim;                            // chicka animation

    UILotteryReceived uiLotteryReceived;                        // received lottery prizes
    /// <summary>
    /// Set when the wheel lands on a None prize and persisted by WriteFreeLotteryPrize.
    /// OnDrawButtonClick uses it before the timed free draw.
    /// </summary>
    bool _freeLottery;                                      // forFree lottery to draw
    /// <summary>
    /// Set by OnEnable or FixedUpdate once the four-hour wait is over, and cleared when that free
    /// draw is used.
    /// </summary>
    bool _timeGatedFreeLottery;                             // time gated free lottery to be unlocked
    /// <summary>
    /// None, Spinning or Stopping. OnDrawButtonClick uses it to decide whether a click starts a
    /// draw, stops the wheel or is ignored.
    /// </summary>
    LotteryState currentState;
    /// <summary>
    /// Seconds of server time since the last free draw. It stays 0 until the server time is known,
    /// so hasFreeDraw is false until then.
    /// </summary>
    long secondsPassed {
        get {
            if (ServerManager.isServerTimeObtained)
                return (long)(ServerManager.serverTime - lastFreeDrawTime).TotalSeconds;
            else
                return 0;
        }
    }
    public static bool hasFreeDraw {
        get {
            // 14400 seconds is four hours. Example: with the default stored time of five hours ago
            // from ReadLastFreeDrawTime, 18000 >= 14400 gives a free draw.
            return instance.secondsPassed >= 14400;
        }
    }
    public UILabel hoursText;
    public bool debugMode = false;

    /// <summary>
    /// Gates only the paid draw branch. RedrawCoroutine clears it when a spin begins, and
    /// PostSpinSequence, OnEnable and InitLottery set it again.
    /// </summary>
    bool enebleDrawButton = true;

    #region MonoBehaviour Methods

    //Lifecycle Call Order =====
    void Awake() {
        //Singleton
        instance = this;
        // The queue is static, so a new instance starts empty rather than with results left by an
        // earlier one.
        preDrawnPrizes.Clear();

        Transform myTrans = transform;
        myTrans.localPosition = Vector3.zero;
        _buttonAnim = GetComponent<Animation>();

        // These child paths must exist with exactly these names, or the lookups below fail.
        _rouletteMainGO = myTrans.Find("LotteryWheel").gameObject;
        _rouletteGO = myTrans.Find("LotteryWheel/WheelHolder").gameObject;
        UILotteryPrize[] prizes = myTrans.Find("LotteryWheel/WheelHolder/IconHolders").GetComponentsInChildren<UILotteryPrize>();
        uiLotteryReceived = myTrans.Find("PrizeIcon").GetComponent<UILotteryReceived>();
        _myAnim = myTrans.Find("LotteryWheel/ArrowHOlder").GetComponent<Animation>();
        _txtLabel = myTrans.Find("LotteryWheel/MidBallHolder/MidBall/Text").GetComponent<UILabel>();
        _iconGO = myTrans.Find("LotteryWheel/MidBallHolder/MidBall/Icon").gameObject;
        _txtAmount = myTrans.Find("LotteryWheel/MidBallHolder/MidBall/Icon/Amount").GetComponent<UILabel>();
        // Slot order follows GetComponentsInChildren. Online, LoadPrizes pairs database items with
        // slots in this order, and CheckTryCharacterPrize inspects the last entry.
        uiLotteryPrizes = new List<UILotteryPrize>(prizes);

        // Hidden until Show calls Toggle(true).
        Toggle(false);
    }

    void Start() {
        LoadPrizes();
    }

    /// <summary>
    /// Runs each time the screen is shown. It resets spin state, allows exit, and chooses between
    /// the free label and the countdown.
    /// </summary>
    void OnEnable() {
        uiLotteryReceived.gameObject.SetActive(false);
        currentState = LotteryState.None;
        btnExitGO.SetActive(true);
        _allowExit = true;

        if (hasFreeDraw) {
            _timeGatedFreeLottery = true;
        }
        else {
            hoursText.gameObject.SetActive(true);
            updateTimeLeft = true;
            _timeGatedFreeLottery = false;
        }

        // Restores any earned free redraw from PlayerPrefs before the button is drawn, so
        // LotteryButtonToIdle shows FREE for it.
        ReadLastFreeDrawPrize();
        LotteryButtonToIdle();
        _reconnectCtr = 0;
        // Reset so that FixedUpdate may idle the button when the countdown ends.
        _doneSpinning = true;

        enebleDrawButton = true;
        CheckTryCharacterPrize();
    }

    #endregion

    #region Unity Update Methods

    private bool updateTimeLeft = true;
    /// <summary>
    /// While updateTimeLeft is set, refreshes the countdown text every physics step. When the wait
    /// ends, it hides the countdown, unlocks the timed free draw and notifies the front page.
    /// Example: with secondsPassed at 10800, deltaTime is 3600 seconds still to wait.
    /// </summary>
    void FixedUpdate() {
        if (updateTimeLeft) {
            lastUpdatedTime = (int)Time.time;
            float deltaTime = 14400f - secondsPassed;

            if (!hasFreeDraw)
                hoursText.text = StringHelper.Localize("Next Free Draw:") + StringHelper.SecondsToHoursStr(deltaTime);
            else {
                hoursText.gameObject.SetActive(false);
                updateTimeLeft = false;
                _timeGatedFreeLottery = true;
                UIFrontpage.CheckNewLottery();
                // Idles the button only when no spin is running, so the button is not re-enabled
                // mid-spin.
                if (_doneSpinning)
                    LotteryButtonToIdle();
            }
        }
    }
    #endregion

    /// <summary>
    /// Check to see if try character was fully unlocked
    /// Change the try character prize to Free prize if it has been fully purchased
    /// </summary>
    void CheckTryCharacterPrize() {
        // Only the last wheel slot is checked; it is the slot that can hold a try character prize.
        UILotteryPrize prize = uiLotteryPrizes[uiLotteryPrizes.Count - 1];
        if (prize.item != null) {
            if (prize.item.prizeType == ShopItemType.TryCharacter) {
                bool isTryCharaterPrizeFullyUnlocked = false;
                // Scans the whole character list for the target id and requires that character to
                // be owned.
                foreach (Character character in CharacterDatabase.GetItems()) {
                    if (character.id == prize.item.prizeTargetId && character.owned) {
                        isTryCharaterPrizeFullyUnlocked = true;
                    }
                }

                // An owned target turns the slot into a free redraw (type None). Otherwise, if
                // CharacterManager.tryCharacterIndex is above 0, the slot is asked to restore its
                // original type.
                if (isTryCharaterPrizeFullyUnlocked) {
                    prize.ChangePrizeToFree();
                }
                else if (CharacterManager.tryCharacterIndex > 0) {
                    prize.ChangePrizeToOriginal();
                }
            }
        }
    }

    /// <summary>
    /// Set Lottery button to Idle form
    /// set Text to FREE if free draw
    /// </summary>
    void LotteryButtonToIdle() {
        // Re-enables the button that LotteryButtonToStopping disabled.
        startLotteryBtn.isEnabled = true;

        if (!chickaAnim.IsPlaying("IdleLotteryChicka"))
            chickaAnim.Play("IdleLotteryChicka");

        if (_timeGatedFreeLottery || _freeLottery) {
            _iconGO.gameObject.SetActive(false);
            _txtLabel.gameObject.SetActive(true);
            _txtLabel.text = StringHelper.Localize("FREE");
        }
        else {
            _txtLabel.gameObject.SetActive(false);
            // Resets the icon to local (-30, 0, 0). This also undoes the upward move that
            // LotteryButtonToSpinning gives it on a paid draw.
            _iconGO.transform.localPosition = Vector3.left * 30f;
            _iconGO.gameObject.SetActive(true);
            // Shows the paid draw price of 10 gems, the same amount checked and spent in the draw
            // flow.
            _txtAmount.text = string.Empty + 10;
        }
    }

    /// <summary>
    /// The button stays enabled here, so the next click reaches the Spinning branch of
    /// OnDrawButtonClick and stops the wheel.
    /// </summary>
    void LotteryButtonToSpinning(bool forFree = true) {
        chickaAnim.Play("SpinLotteryChicka");
        if (!forFree) {
            _iconGO.SetActive(true);
            // On a paid draw, the gem icon rises to local y 1000 over 0.5 seconds.
            iTween.MoveTo(_iconGO, iTween.Hash("y", 1000, "time", 0.5f, "isLocal", true, "easeType", "linear"));
        }
        else
            _iconGO.gameObject.SetActive(false);
        _txtLabel.gameObject.SetActive(true);
        _txtLabel.text = StringHelper.Localize("STOP");
    }

    void LotteryButtonToStopping() {
        // Disabled while the wheel slows down; LotteryButtonToIdle enables it again after the
        // spin.
        startLotteryBtn.isEnabled = false;
        chickaAnim.Play("StopLotteryChicka");
        // Queued, so the idle loop starts only after the stop clip ends.
        chickaAnim.PlayQueued("IdleLotteryChicka");

        if (_timeGatedFreeLottery || _freeLottery)
            _iconGO.gameObject.SetActive(false);
        _txtLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits for a fresh batch from the server, then fills the slots again.
    /// </summary>
    IEnumerator ReloadPrizes() {
        yield return StartCoroutine(ServerManager.instance.GetLotteryBatchPrizes());
        LoadPrizes();
    }

    public void LoadPrizes() {
        // Works on a copy, so the offline path can remove entries without changing
        // LotteryDatabase.items.
        List<RewardItem> items = new List<RewardItem>(LotteryDatabase.items);
        // Every slot needs exactly one item. On a mismatch the wheel is not filled.
        if (items.Count != uiLotteryPrizes.Count) {
            Debug.LogWarning(string.Format("UILottery:LoadPrizes - Number of prize items({0}) should be equal to the number of prizes({1}) on the wheel", items.Count, uiLotteryPrizes.Count));

            if (_reconnectCtr < MAX_LOTTERY_RECONNECT) {
                StartCoroutine(ReloadPrizes());
                _reconnectCtr += 1;
            }
            else {
                Debug.Log("Failed to get prizes from the server. Closing down the lottery.");
                Hide();
            }
        }
        else if (NetworkManager.isOffline) {
            int itemsExceed = 10 - items.Count;

            if (itemsExceed < 0) {
                for (int i = 0; i < itemsExceed; i++) {
                    int charIndex = UnityEngine.Random.Range(0, (items.Count - 2));
                    Debug.Log(items[charIndex].prizeType);
                    items.Remove(items[charIndex]);
                }
            }

            // Offline, each slot except the last takes a random remaining item, and that item is
            // removed once used. Integer Random.Range excludes its upper bound, so the list's last
            // item is never picked and always goes to the last slot. Example: with 10 items, slot
            // 0 picks from indices 0–8, then slot 1 picks from 0–7 of the 9 left.
            for (int iIndex = 0; iIndex < uiLotteryPrizes.Count; iIndex++) {
                UILotteryPrize prize = uiLotteryPrizes[iIndex];
                if (iIndex >= uiLotteryPrizes.Count - 1) {
                    RewardItem item = items[items.Count - 1];
                    prize.ChangePrize(item);
                }
                else {
                    int index = UnityEngine.Random.Range(0, (items.Count - 1));
                    RewardItem item = items[index];
                    prize.ChangePrize(item);
                    items.Remove(item);
                }
            }
        }
        else {
            // Online, slot i gets database item i, so the wheel layout follows the database order.
            for (int index = 0; index < uiLotteryPrizes.Count; index++) {
                RewardItem item = items[index];
                uiLotteryPrizes[index].ChangePrize(item);
            }
        }

        // Rechecks the try character slot once the items are in place.
        CheckTryCharacterPrize();
    }


    /// <summary>
    /// Get the target angle of the roulette
    /// </summary>
    float GetTargetAngle() {
        //Calculate relative vector between prize and roulette
        Vector3 tgtVector = tgtPrize.transform.position;
        Vector3 rouletteVector = _rouletteGO.transform.position;
        // Unit direction from the wheel centre to the target slot, in world space.
        Vector3 relativeVector = (tgtVector - rouletteVector).normalized;

        //Calculate it angle
        float _angle = Mathf.Atan2(relativeVector.y, relativeVector.x) * Mathf.Rad2Deg;
        // Atan2 measures from the +x axis; subtracting 90 measures from straight up instead. A
        // slot directly above the centre gives 0, and one directly to the right gives -90.
        _angle -= 90f;

        return _angle;
    }

    public void ReadLastFreeDrawTime() {
        // With no stored value, the default is five hours before server time, which is past the
        // 14400-second wait, so a new player starts with a free draw. The time is stored as the
        // string form of DateTime.ToBinary.
        lastFreeDrawTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LotteryFreeDrawTime", ServerManager.serverTime.AddHours(-5).ToBinary().ToString())));
        UIFrontpage.CheckNewLottery();
    }

    /// <summary>
    /// Stamps the free draw with server time and restarts the countdown in FixedUpdate.
    /// </summary>
    public void WriteLastFreeDrawTime() {
        updateTimeLeft = true;
        lastFreeDrawTime = ServerManager.serverTime;
        PlayerPrefs.SetString("LotteryFreeDrawTime", lastFreeDrawTime.ToBinary().ToString());
    }

    /// <summary>
    /// Persists _freeLottery as 1 or 0 so that ReadLastFreeDrawPrize can restore it.
    /// </summary>
    public void WriteFreeLotteryPrize() {
        if (_freeLottery)
            PlayerPrefs.SetInt("LotteryFreeDrawPrize", 1);    //true
        else
            PlayerPrefs.SetInt("LotteryFreeDrawPrize", 0);    //false
    }

    DateTime lastFreeDrawTime;

    #region ControlRelatedMethods
    /// <summary>
    /// Event called when the [DRAW] button is clicked
    /// </summary>
    public void OnDrawButtonClick() {
        //While in stopping state, ignore clicks
        if (currentState == LotteryState.Stopping) {
            return;
        }
        else if (currentState == LotteryState.Spinning) {
            // A click during the spin stops the wheel early.
            _buttonAnim.Play();
            StopRoulette();
        }

        else if (_freeLottery) {
            // An earned free redraw is used before the timed one, so the timed free draw stays
            // available. The flag is cleared and persisted straight away.
            _buttonAnim.Play();
            Redraw(true);
            _freeLottery = false;
            WriteFreeLotteryPrize();
        }
        else if (_timeGatedFreeLottery) {
            _buttonAnim.Play();
            // Recording the time first restarts the four-hour wait before the spin begins.
            WriteLastFreeDrawTime();
            Redraw(true);
            UIFrontpage.CheckNewLottery();
            _timeGatedFreeLottery = false;
        }
        else if (enebleDrawButton) {
            // Without 10 gems, the no-gems dialog offers the gems shop instead of a draw.
            if (!CoinsGemsManager.CheckGems(10)) {
                UIConfirm.ShowNoGems(ShowGemsShop, null, 10);
                return;
            }
            else {
                _buttonAnim.Play();
                Redraw(false);
            }
        }
    }

    public void ShowGemsShop() {
        Toggle(false);
        // Hides the lottery and opens the gems shop, passing UIFrontpage.instance.ShowLottery as
        // the shop's callback.
        UIShop.ShowGemsShop(UIFrontpage.instance.ShowLottery);
    }

    public void Redraw(bool forFree = true) {
        // Updates the button at once; the spin itself starts a frame later in RedrawCoroutine.
        LotteryButtonToSpinning(forFree);
        StartCoroutine(RedrawCoroutine(forFree));
    }

    IEnumerator RedrawCoroutine(bool isFree = true) {
        if (debugMode) {
            Debug.Log("UILottery:RedrawCoroutine(" + isFree + ")");
        }
        // Records mission progress for every draw, free or paid.
        MissionManager.DoMission(MissionExcuteKeyword.PlayLottery);
        // Waits one frame before spending gems and spinning.
        yield return null;

        if (!isFree) {
            CoinsGemsManager.SpendGems(10);
            GameAnalytics.PlayLotteryEvent(10);
        }
        enebleDrawButton = false;
        SpinRoulette();
        // Exit is blocked for the whole spin until PostSpinSequence restores it.
        btnExitGO.SetActive(false);
        _allowExit = false;
    }

    #endregion


    #region RouletteMethods
    /// <summary>
    /// Spin roulette
    /// </summary>
    public void SpinRoulette() {
        // The result comes from the pre-drawn queue, not from the spin; the animation is only
        // aimed at the matching slot.
        tgtPrize = GetNextPrize();

        // With no matching slot, the spin is skipped and the screen goes straight to the post-spin
        // reset.
        if (tgtPrize == null) {
            Debug.LogError("Prize is empty! Check LotteryDatabase.");
            ReceivedLotteryItem();
            return;
        }
        // Posts the drawn item's id through ServerManager before animating.
        ServerManager.StartPostLotteryDraw(tgtPrize.item.id);

        currentState = LotteryState.Spinning;
        _doneSpinning = false;

        if (tgtPrize == null)
            Debug.LogError("No prize was drawn!");

        //Calculate rotation angle
        _deltaAngleRotation -= GetTargetAngle();
        // _deltaAngleRotation holds the wheel's last resting z angle. Subtracting the slot's angle
        // from straight up gives the angle that turns that slot to the top. If the result is above
        // -500, an extra -360 adds a full turn without changing where the wheel stops. Example:
        // from -720 with a slot at 30, the target is -750 and stays; a target of -450 becomes
        // -810.
        if (_deltaAngleRotation > -500f)
            _deltaAngleRotation = _deltaAngleRotation - 360;

        //Spin!
        iTween.RotateBy(_rouletteGO, iTween.Hash("z", -6, "speed", 700, "easetype", "linear", "loopType", "loop"));

        //Animate the arrow
        _myAnim["LotteryArrowSwing"].speed = 1.5f;
        // The arrow swings fast while the wheel spins; ArrowSpinModulateCoroutine slows it later.
        _myAnim.Play();

        //Stop if not stopped after AUTO_STOP_SECONDS.
        StartCoroutine("StopRouletteCoroutine");
    }

    public UILotteryPrize GetNextPrize() {
        // When 5 or fewer results remain, requests another batch from the server before taking the
        // next one.
        if (preDrawnPrizes.Count <= 5) {
            ServerManager.StartGetLotteryBatchPrizes();
        }
        
        // Finds the slot whose item id equals the queue head. Only then is the head removed; if no
        // slot matches, it returns null and leaves the queue unchanged.
        foreach (UILotteryPrize uiPrize in uiLotteryPrizes) {
            RewardItem preItem = preDrawnPrizes[0];
            if (uiPrize.item.id == preDrawnPrizes[0].id) {
                preDrawnPrizes.Remove(preItem);
                return uiPrize;
            }
        }
        return null;
    }


    IEnumerator StopRouletteCoroutine() {
        // Stops the wheel automatically if no second click arrives within AUTO_STOP_SECONDS.
        yield return new WaitForSeconds(AUTO_STOP_SECONDS);
        StopRoulette();
    }

    /// <summary>
    /// Absolute z angle the wheel rests at after each stop. It starts at -720, and each spin moves
    /// it by the target slot's angle.
    /// </summary>
    private float _deltaAngleRotation = -720;
    /// <summary>
    /// Stop roulette
    /// </summary>
    public void StopRoulette() {
        // SpinRoulette started the auto-stop coroutine by name so it can be stopped by name here.
        // This keeps StopRoulette from running a second time after a manual stop.
        StopCoroutine("StopRouletteCoroutine");

        // In the Stopping state, OnDrawButtonClick ignores clicks until PostSpinSequence sets the
        // state to None.
        currentState = LotteryState.Stopping;

        LotteryButtonToStopping();

        const float rotateTime = 2f;

        //Stop roulette.
        iTween.Stop(_rouletteGO);
        // Eases from the looping spin to the target angle over rotateTime. iTween sends the
        // OnComplete message to the rotated wheel object, so a DoneSpinning forwarder has to sit
        // on that object.
        iTween.RotateTo(_rouletteGO, iTween.Hash("z", _deltaAngleRotation, "time", rotateTime, "easetype", "easeOutQuart", "OnComplete", "DoneSpinning"));

        //Slow down the arrow animation
        StartCoroutine(ArrowSpinModulateCoroutine(rotateTime));
    }

    /// <summary>
    /// 3 speeds baby
    /// </summary>
    IEnumerator ArrowSpinModulateCoroutine(float rotateTime) {
        // Splits rotateTime into thirds. With 2 seconds, the arrow runs at speed 1 for about 0.67
        // s, then at 0.25 for 0.67 s. It then stops and eases back to z 0 in 0.15 s, before the
        // wheel stops at 2 s.
        _myAnim["LotteryArrowSwing"].speed = 1f;

        float curTime = rotateTime / 3f;
        yield return new WaitForSeconds(curTime);
        _myAnim["LotteryArrowSwing"].speed = 0.25f;

        yield return new WaitForSeconds(curTime);
        _myAnim.Stop();
        iTween.RotateTo(_myAnim.gameObject, iTween.Hash("z", 0, "time", 0.15f, "easeType", "linear"));
    }

    /// <summary>
    /// On Spinning Complete, Give This item to player
    /// </summary>
    bool _doneSpinning = true;
    public void DoneSpinning() {
        // Lets FixedUpdate idle the button again if the timed free draw unlocks.
        _doneSpinning = true;
        _myAnim.Stop();
        _myAnim.Sample();

        // Try character and None prizes skip the reward animation and go straight to the post-spin
        // reset. All other prizes play UIRewardAnimation for the slot's item.
        if (NeedRewardCorrection()) {
            ReceivedLotteryItem();
        }
        else {
            UIRewardAnimation.Play(tgtPrize.item, BonusClassify.Lottery);
        }
    }

    /// <summary>
    /// Equivalent None to Free Prize Type
    /// </summary>
    bool NeedRewardCorrection() {
        if (tgtPrize.item.prizeType == ShopItemType.TryCharacter) {
            return true;
        }

        if (tgtPrize.item.prizeType == ShopItemType.None) {
            // A None (FREE) prize grants a free redraw, which PostSpinSequence persists through
            // WriteFreeLotteryPrize.
            _freeLottery = true;
            return true;
        }

        return false;
    }

    int _shuffleCount = 1;
    /// <summary>
    /// Get Received Item Animation & Save free lottery item
    /// </summary>
    public void ReceivedLotteryItem() {
        // Called from DoneSpinning, from SpinRoulette when no slot matches, and from the
        // received-prize popup's Hide.
        StartCoroutine(PostSpinSequence());
    }

    IEnumerator PostSpinSequence() {
        // Short pause before the screen returns to idle.
        yield return new WaitForSeconds(0.1f);
        btnExitGO.SetActive(true);
        _allowExit = true;

        enebleDrawButton = true;

        // If no timed free draw is pending, the countdown label and its updates come back.
        if (!_timeGatedFreeLottery) {
            if (!updateTimeLeft) {
                updateTimeLeft = true;
            }
            hoursText.gameObject.SetActive(true);
        }

        currentState = LotteryState.None;
        // Saves whether an earned free redraw is pending.
        WriteFreeLotteryPrize();
        LotteryButtonToIdle();
    }
    #endregion

    public static void CheckReadyToShow() {
        // Publishes readiness to GameManager; Show passes this to the need-internet dialog.
        GameManager.isInternetCheckSuccessReady = isLotteryReady;
    }

    public static void Show() {
        if (instance.debugMode) {
            Debug.Log("UILottery:Show()");
        }

        // If offline, or online without enough data, it requests whichever data is short, then
        // shows the need-internet dialog with Show as the retry. Otherwise the screen opens.
        if (NetworkManager.isOffline || !isLotteryReady) {
            if (!NetworkManager.isOffline) {
                if (LotteryDatabase.itemsTotal < 10) {
                    ServerManager.CheckLotteryDatabaseChecksums();
                }
                else if (preDrawnPrizes.Count < 5) {
                    ServerManager.StartGetLotteryBatchPrizes();
                }
            }
            UIConfirm.ShowNeedInternet(Show, CheckReadyToShow);
        }
        else {
            Toggle(true);
        }
    }

    public void DoHide() {
        Hide();
    }

    public static void Hide() {
        // Ignored during a spin. This also covers the background mask that Toggle sets up.
        if (!instance._allowExit)
            return;

        Toggle(false);
        UIActiveManager.OnLotteryHide();
    }

    public static void Toggle(bool isShown = true) {
        // Hiding only deactivates this object; the other screens are switched only when showing.
        instance.gameObject.SetActive(isShown);

        if (isShown) {
            GameState.SwitchState_Enter(CurrentGameState.Lottery);
            UIFrontpage.ToggleAll(false);

            UIStatusBar.Toggle(true);
            UIStatusBar.SwitchMode(true);
            // Tapping the background mask calls Hide.
            UIMenu.ToggleBackgroundMask(true, new EventDelegate.Callback(Hide));
        }
    }

    public void ReadLastFreeDrawPrize() {
        // Any stored value above 0 means an earned free redraw is pending.
        if (PlayerPrefs.GetInt("LotteryFreeDrawPrize", 0) > 0)
            _freeLottery = true;
        else
            _freeLottery = false;
    }

    public static void SetDrawnLotteryItems(Hashtable ht) {
        // Parses the comma-separated item ids under lottery_prizes and appends each looked-up item
        // to the queue in order. Example: "3,7,1" adds three entries, with 3 first.
        string[] items = ht["lottery_prizes"].ToString().Split(',');
        foreach (string item in items) {
            preDrawnPrizes.Add(LotteryDatabase.GetItem(CSVHelper.GetInt(item, 0)));
        }
    }

    public void InitLottery() {
        // Reopens the paid draw and shows the exit button.
        enebleDrawButton = true;
        btnExitGO.SetActive(true);
    }

    private enum LotteryState { None, Spinning, Stopping };
}

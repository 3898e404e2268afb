/*
 * Slides a menu bar between hidden, minimized and maximized positions with 0.3-second tweens.
 * Toggle switches between minimized and maximized and ignores taps while hidden. Maximizing plays
 * both wiper arm animations, and FixedUpdate replays them every five seconds while the bar stays
 * maximized. Each minimize or maximize also flips a flag that drives the logo animator's "InGame"
 * parameter.
 */
using UnityEngine;

public class UIMenuBar : MonoBehaviour
{
    public static UIMenuBar instance;
    /// <summary>
    /// The bar starts Minimized before Show is ever called.
    /// </summary>
    private State state = State.Minimized;
    private bool isHandOff;
    private Animation wipperLeftAnim;
    private Animation wipperRightAnim;
    private float timePassed;
    private const float WIPPER_ANIM_INTERBAL = 5;

    void Awake()
    {
        instance = this;

        wipperLeftAnim = transform.Find("WipperLeft/Arm").animation;
        wipperRightAnim = transform.Find("WipperRight/Arm").animation;
    }

    void FixedUpdate()
    {
        if (state == State.Maximized)
        {
            // Time only accumulates while maximized. PlayWipperAnim resets it, so the wipers
            // repeat about every five seconds.
            timePassed += Time.fixedDeltaTime;
            if (timePassed > WIPPER_ANIM_INTERBAL)
            {
                PlayWipperAnim();
            }
        }
    }

    void PlayWipperAnim()
    {
        ActiveAnimation.Play(wipperLeftAnim, AnimationOrTween.Direction.Forward);
        ActiveAnimation.Play(wipperRightAnim, AnimationOrTween.Direction.Forward);
        timePassed = 0;
    }

    /// <summary>
    /// With forceOn, the flag is set true and then flipped, so Show always leaves it false. Without
    /// forceOn, the value just inverts.
    /// </summary>
    void TogglePokeHand(bool forceOn = false)
    {
        if (forceOn)
        {
            isHandOff = true;
        }

        isHandOff = !isHandOff;
        UIGamePlay.logoAnimator.SetBool("InGame", isHandOff);
    }

    public void Toggle()
    {
        switch (state)
        {
            case State.Hide:
                break;
            case State.Minimized:
                state = State.Maximized;
                // Local offsets are +75 when maximized, -92 when minimized and -180 when hidden.
                FxAnimation.AnimateTo(gameObject, Vector3.up * 75f, 0.3f, iTween.EaseType.easeInOutBack);
                PlayWipperAnim();
                TogglePokeHand();
                break;
            case State.Maximized:
                state = State.Minimized;
                FxAnimation.AnimateTo(gameObject, -Vector3.up * 92f, 0.3f, iTween.EaseType.easeInQuad);
                TogglePokeHand();
                break;
        }
    }

    public void Show()
    {
        state = State.Minimized;
        FxAnimation.AnimateTo(gameObject, -Vector3.up * 92f, 0.3f, iTween.EaseType.easeInQuad);
        TogglePokeHand(true);
    }

    public void Hide()
    {
        state = State.Hide;
        FxAnimation.AnimateTo(gameObject, -Vector3.up * 180f, 0.3f, iTween.EaseType.easeInQuad);
    }

    public void ForceHideMenuBar()
    {
        state = State.Hide;
        // Jumps straight to the hidden offset with no tween.
        transform.localPosition = -Vector3.up * 180f;
    }

    public void ShowCardsShop()
    {
        UIShop.ShowCardsShop();
    }

    private enum State
    {
        Hide,
        Minimized,
        Maximized
    }
}

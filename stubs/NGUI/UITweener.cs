// Stands in for NGUI's tweening: UITweener (moves a value from its start to its end over
// `duration` seconds of real (unscaled) time on the frame loop, after `delay`, shaped by
// animationCurve, then runs onFinished), the TweenColor that the game uses, and ActiveAnimation
// (plays an Animation forwards or backwards and runs onFinished when it stops).
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public AnimationCurve animationCurve = Linear();
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	int mDirection = 1;
	bool mStarted;
	float mWait;
	float mLastTime;

	public void AddOnFinished(EventDelegate.Callback del) { onFinished.Add(new EventDelegate(del)); }

	// Runs on from where it is, towards the end (forward) or the start; the delay counts again.
	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		mStarted = false;
		mLastTime = Time.realtimeSinceStartup;
		enabled = true;
	}

	void OnEnable() { mLastTime = Time.realtimeSinceStartup; }

	void Update()
	{
		float now = Time.realtimeSinceStartup, dt = now - mLastTime;
		mLastTime = now;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f)
		{
			mWait -= dt;
			if (mWait > 0f) return;
			dt = -mWait;
		}
		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;
		bool finished = false;
		if (style == Style.Loop)
		{
			mFactor -= (float)System.Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1; }
		}
		else
		{
			mFactor = Mathf.Clamp01(mFactor);
			finished = mDirection > 0 ? mFactor >= 1f : mFactor <= 0f;
		}
		Sample(mFactor);
		if (!finished) return;
		// Off before the callbacks, so one of them may Begin this tween again.
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected void Sample(float factor)
	{
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor);
	}

	protected abstract void OnUpdate(float value);

	// The tween of that kind on go (added if missing), reset: once, linear, no delay, from the start.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T t = NGUIInternal.Get<T>(go);
		if (t == null) t = go.AddComponent<T>();
		t.style = Style.Once;
		t.animationCurve = Linear();
		t.delay = 0f;
		t.duration = duration;
		t.mFactor = 0f;
		t.mDirection = 1;
		t.mStarted = false;
		t.mLastTime = Time.realtimeSinceStartup;
		t.enabled = true;
		return t;
	}

	static AnimationCurve Linear()
	{
		Keyframe a = new Keyframe(0f, 0f), b = new Keyframe(1f, 1f);
		a.outTangent = 1f;
		b.inTangent = 1f;
		return new AnimationCurve(a, b);
	}
}

// Tweens the colour of the widget on its object (or the first one under it).
public class TweenColor : UITweener
{
	Color mFrom = Color.white, mTo = Color.white, mOwn = Color.white;

	UIWidget Widget()
	{
		UIWidget w = NGUIInternal.Get<UIWidget>(gameObject);
		return w != null ? w : gameObject.GetComponentInChildren<UIWidget>();
	}

	Color value
	{
		get { UIWidget w = Widget(); return w != null ? w.color : mOwn; }
		set { UIWidget w = Widget(); if (w != null) w.color = value; else mOwn = value; }
	}

	protected override void OnUpdate(float f) { value = Color.Lerp(mFrom, mTo, f); }

	// From the current colour to `color`; a duration of 0 sets it at once.
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor t = Begin<TweenColor>(go, duration);
		t.mFrom = t.value;
		t.mTo = color;
		if (duration <= 0f) { t.Sample(1f); t.enabled = false; }
		return t;
	}
}

public class ActiveAnimation : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	Animation mAnim;

	public static ActiveAnimation Play(Animation anim, Direction playDirection)
	{
		return Play(anim, null, playDirection);
	}

	// Plays the named clip (the default one when null) in that direction: Reverse runs it from
	// its end back to its start, Toggle the opposite way to its last run.
	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
	{
		if (anim == null) return null;
		ActiveAnimation aa = NGUIInternal.Get<ActiveAnimation>(anim.gameObject);
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.mAnim = anim;
		string clip = !string.IsNullOrEmpty(clipName) ? clipName : anim.clip != null ? anim.clip.name : null;
		AnimationState state = clip != null ? anim[clip] : null;
		if (state != null)
		{
			float speed = Mathf.Abs(state.speed);
			if (playDirection == Direction.Toggle) playDirection = state.speed < 0f ? Direction.Forward : Direction.Reverse;
			state.speed = playDirection == Direction.Reverse ? -speed : speed;
			if (!anim.IsPlaying(clip)) anim.Play(clip);
			if (playDirection == Direction.Reverse && state.time <= 0f) state.time = state.length;
			else if (playDirection == Direction.Forward && state.time >= state.length) state.time = 0f;
		}
		else anim.Play();
		aa.enabled = true;
		return aa;
	}

	void Update()
	{
		if (mAnim != null && mAnim.isPlaying) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}
}

// Stands in for NGUI's scrolling: UIScrollView (moves its panel over its content),
// SpringPanel (eases a panel to a position, then calls back), UICenterOnChild (springs the
// panel so a child sits at the centre) and UIDragScrollView (drags the scroll view above it).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	bool mPressed, mMoved;

	internal UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
	public bool isDragging { get { return mPressed && mMoved; } }

	internal bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	internal bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	// Moves the panel so the content's contentPivot point meets the same point of the clip area
	// (top-left content at the top-left of the view, and so on), along the axes it scrolls.
	public void ResetPosition()
	{
		UIPanel p = panel;
		Vector3 min, max;
		if (p == null || !NGUIInternal.Bounds(p.transform, transform, out min, out max)) return;
		int pv = (int)contentPivot;
		float fx = (pv % 3) * 0.5f, fy = 1f - (pv / 3) * 0.5f;
		Vector4 clip = p.baseClipRegion;
		Vector3 c = p.clipCenter;
		Vector3 viewPoint = new Vector3(c.x + (fx - 0.5f) * clip.z, c.y + (fy - 0.5f) * clip.w, 0f);
		Vector3 contentPoint = new Vector3(Mathf.Lerp(min.x, max.x, fx), Mathf.Lerp(min.y, max.y, fy), 0f);
		Vector3 delta = viewPoint - contentPoint;
		if (!canMoveHorizontally) delta.x = 0f;
		if (!canMoveVertically) delta.y = 0f;
		SpringPanel sp = NGUIInternal.Get<SpringPanel>(p.gameObject);
		if (sp != null) sp.enabled = false;
		p.MoveBy(delta);
	}

	internal void Press(bool pressed) { mPressed = pressed; mMoved = false; }

	internal void Drag(Vector2 delta)
	{
		if (!enabled) return;
		UIPanel p = panel;
		if (p == null) return;
		mMoved = true;
		p.MoveBy(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;
	Vector3 target;
	float strength = 10f;
	float mLastTime;

	// Springs the panel on go to the local position pos; a larger strength gets there sooner.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUIInternal.Get<SpringPanel>(go) ?? go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.mLastTime = Time.realtimeSinceStartup;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		UIPanel p = NGUIInternal.Get<UIPanel>(gameObject);
		Vector3 before = transform.localPosition;
		float now = Time.realtimeSinceStartup, dt = now - mLastTime;
		mLastTime = now;
		// Real time, so it moves while the game is paused.
		Vector3 next = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * dt));
		bool done = (next - target).magnitude < 0.01f;
		if (done) next = target;
		if (p != null) p.MoveBy(next - before); else transform.localPosition = next;
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;
	protected UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }

	// Centres on the active child nearest the middle of the view.
	public void Recenter()
	{
		UIPanel p = Panel();
		if (p == null) return;
		Vector3 center = p.clipCenter;
		Transform best = null;
		float bestDistance = float.MaxValue;
		foreach (Transform t in NGUIInternal.Active(transform))
		{
			float d = (p.transform.InverseTransformPoint(t.position) - center).magnitude;
			if (d < bestDistance) { bestDistance = d; best = t; }
		}
		if (best != null) CenterOn(best);
	}

	// Springs the panel so target sits at the centre of the view, then calls onFinished;
	// if it is centred already, nothing moves and nothing is called.
	public void CenterOn(Transform target)
	{
		UIPanel p = Panel();
		if (p == null || target == null) return;
		mCenteredObject = target.gameObject;
		Vector3 offset = p.transform.InverseTransformPoint(target.position) - p.clipCenter;
		if (!mScrollView.canMoveHorizontally) offset.x = 0f;
		if (!mScrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		if (offset.magnitude < 0.01f) return;
		SpringPanel.Begin(p.gameObject, p.transform.localPosition - offset, 8f).onFinished = onFinished;
	}

	UIPanel Panel()
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		return mScrollView != null ? mScrollView.panel : null;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	UIScrollView View()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		return scrollView;
	}

	void OnPress(bool pressed) { if (enabled && View() != null) scrollView.Press(pressed); }

	void OnDrag(Vector2 delta) { if (enabled && View() != null) scrollView.Drag(delta); }
}

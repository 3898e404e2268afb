// Stands in for NGUI's widgets: UIWidget and the drawn kinds UILabel, UISprite and UITexture.
// Nothing is drawn; a widget keeps what is set on it (size, pivot, depth, colour, text, sprite,
// texture, fill), which the game reads back and the start's `screen` prints.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;
	[SerializeField] float mAspectRatio = 1f;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// While not Free, a change of one side sets the other, keeping width / height as it was.
	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspectRatio; }
		set { mKeepAspectRatio = value; KeepRatio(); }
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = Mathf.Max(0, value);
			if (mKeepAspectRatio == AspectRatioSource.Free) KeepRatio();
			else if (mAspectRatio > 0f) mHeight = Mathf.RoundToInt(mWidth / mAspectRatio);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = Mathf.Max(0, value);
			if (mKeepAspectRatio == AspectRatioSource.Free) KeepRatio();
			else mWidth = Mathf.RoundToInt(mHeight * mAspectRatio);
		}
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = Mathf.Max(0, w);
		mHeight = Mathf.Max(0, h);
		KeepRatio();
	}

	void KeepRatio() { if (mHeight > 0) mAspectRatio = (float)mWidth / mHeight; }

	// The widget's own pixel size (a texture's size; others keep theirs), on whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}

	// The game's own helper: pixel-perfect, then shrunk (never enlarged) to fit within the box,
	// keeping the aspect ratio; e.g. 400x200 into 130x130 gives 130x65.
	public void MakePixelPerfect(int maxWidth, int maxHeight)
	{
		mKeepAspectRatio = AspectRatioSource.Free;
		MakePixelPerfect();
		if (mWidth <= 0 || mHeight <= 0) return;
		float scale = Mathf.Min(1f, Mathf.Min((float)maxWidth / mWidth, (float)maxHeight / mHeight));
		SetDimensions(Mathf.RoundToInt(mWidth * scale), Mathf.RoundToInt(mHeight * scale));
	}

	// The widget's corners (bottom-left, top-right) in its own space, by pivot and size.
	internal void LocalCorners(out Vector3 min, out Vector3 max)
	{
		int p = (int)mPivot;
		float px = (p % 3) * 0.5f, py = 1f - (p / 3) * 0.5f;
		min = new Vector3(-px * mWidth, -py * mHeight, 0f);
		max = new Vector3((1f - px) * mWidth, (1f - py) * mHeight, 0f);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] string mText = "";
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = new Vector2(1f, 1f);
	public int spacingX = 0;

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture == null) return;
		SetDimensions(mTexture.width, mTexture.height);
	}
}

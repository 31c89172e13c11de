// Stand-in for NGUI (third-party Unity asset): UIWidget keeps the color, alpha, size and depth it is given.
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	/// <summary>Called when the widget would be drawn; kept for the callers that set it.</summary>
	public UIDrawCall.OnRenderCallback onRender;

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); MarkAsChanged(); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); MarkAsChanged(); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual Texture mainTexture
	{
		get { return null; }
		set { }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	public virtual void MarkAsChanged() { }

	public virtual void MakePixelPerfect() { }
}

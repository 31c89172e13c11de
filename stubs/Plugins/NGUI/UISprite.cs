// Stand-in for NGUI (third-party Unity asset): UIBasicSprite, UISprite and UITexture keep the sprite
// name, atlas, fill amount, texture and UV rectangle they are given.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); MarkAsChanged(); }
	}
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; MarkAsChanged(); }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; MarkAsChanged(); }
	}

	/// <summary>Sizes the sprite to its atlas entry, as NGUI does.</summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sd == null) return;
		mWidth = Mathf.Max(2, sd.width);
		mHeight = Mathf.Max(2, sd.height);
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; MarkAsChanged(); }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; MarkAsChanged(); }
	}
}

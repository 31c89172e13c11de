// Stand-in for NGUI (third-party Unity asset): UISpriteAnimation steps its sprite through the atlas
// sprites whose name starts with the prefix, at mFPS frames per second in the player loop.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected bool mSnap = true;

	protected UISprite mSprite;
	protected float mDelta = 0f;
	protected int mIndex = 0;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || !Application.isPlaying || mFPS <= 0) return;
		mDelta += RealTime.deltaTime;
		float rate = 1f / mFPS;
		if (rate >= mDelta) return;
		mDelta = rate > 0f ? mDelta - rate : 0f;
		if (++mIndex >= mSpriteNames.Count)
		{
			mIndex = 0;
			mActive = mLoop;
		}
		if (mActive) ShowFrame();
	}

	void ShowFrame()
	{
		mSprite.spriteName = mSpriteNames[mIndex];
		if (mSnap) mSprite.MakePixelPerfect();
	}

	/// <summary>The atlas's sprites that start with the prefix, in name order.</summary>
	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null || mSprite.atlas.spriteList == null) return;
		List<UISpriteData> sprites = mSprite.atlas.spriteList;
		for (int i = 0; i < sprites.Count; ++i)
		{
			UISpriteData sd = sprites[i];
			if (sd != null && (string.IsNullOrEmpty(mPrefix) || sd.name.StartsWith(mPrefix))) mSpriteNames.Add(sd.name);
		}
		mSpriteNames.Sort();
	}

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mSpriteNames.Count > 0) ShowFrame();
	}
}

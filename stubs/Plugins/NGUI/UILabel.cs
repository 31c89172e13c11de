// Stand-in for NGUI (third-party Unity asset): UILabel keeps its text (null becomes empty, as in NGUI),
// font and line count.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	[SerializeField] protected Font mTrueTypeFont;
	[SerializeField] protected int mFontSize = 16;
	[SerializeField] protected int mMaxLineCount = 0;

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (mText == v) return;
			mText = v;
			MarkAsChanged();
		}
	}

	public Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set { mTrueTypeFont = value; MarkAsChanged(); }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Clamp(value, 0, 256); MarkAsChanged(); }
	}

	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = Mathf.Max(value, 0); MarkAsChanged(); }
	}
}

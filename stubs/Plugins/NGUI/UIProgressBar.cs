// Stand-in for NGUI (third-party Unity asset): UIProgressBar, UISlider and UIScrollBar keep their value
// (0..1) and bar size; a change of value runs onChange with UIProgressBar.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected float mValue = 1f;

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }
	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			ForceUpdate();
			UIProgressBar before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	/// <summary>The alpha of the bar's widgets.</summary>
	public float alpha
	{
		get
		{
			if (mFG != null) return mFG.alpha;
			return mBG != null ? mBG.alpha : 1f;
		}
		set
		{
			if (mFG != null) mFG.alpha = value;
			if (mBG != null) mBG.alpha = value;
		}
	}

	/// <summary>Brings the bar's look up to date with its value (nothing is drawn here).</summary>
	public virtual void ForceUpdate() { }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mSize == v) return;
			mSize = v;
			ForceUpdate();
		}
	}
}

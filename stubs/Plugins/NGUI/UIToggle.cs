// Stand-in for NGUI (third-party Unity asset): UIToggle keeps its checked state; a click flips it, and a
// change runs onChange with UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;

	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;

	void Awake() { mIsActive = startsActive; }

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			UIToggle before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	void OnClick() { if (enabled) value = !value; }
}
